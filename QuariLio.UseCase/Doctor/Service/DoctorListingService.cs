/*
 * Serves doctor listings by loading domain doctors through the port and mapping each one to
 * DoctorDetailModel. Only the listing for the current user needs a signed-in person.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using QuariLio.Context;
using QuariLio.UseCase.Doctor.Port.Out;
using static QuariLio.UseCase.Doctor.IDoctorListingUseCase;

namespace QuariLio.UseCase.Doctor.Service
{
    public class DoctorListingService : IDoctorListingUseCase
    {
        private readonly IApplicationContext _context;
        private readonly IDoctorLoadPort _loadPort;

        public DoctorListingService(IApplicationContext context, IDoctorLoadPort loadPort)
        {
            _context = context;
            _loadPort = loadPort;
        }

        /// <summary>
        /// Unlike GetByCurrentUserAsync, this uses no caller, and an unknown id gives null.
        /// </summary>
        public async Task<DoctorDetailModel> GetByIdAsync(Guid id)
        {
            var doctor = await _loadPort.GetByIdAsync(id);
            return doctor == null ? null : DoctorDetailModel.FromDomain(doctor);
        }

        /// <summary>
        /// Each listing is turned into a list with ToList before it is returned.
        /// </summary>
        public async Task<IEnumerable<DoctorDetailModel>> GetAllAsync()
            => (await _loadPort.GetAll()).Select(DoctorDetailModel.FromDomain).ToList();

        /// <summary>
        /// The workplace id is passed to the port unchanged.
        /// </summary>
        public async Task<IEnumerable<DoctorDetailModel>> GetByWorkplaceIdAsync(Guid workplaceId)
            => (await _loadPort.GetByWorkplaceIdAsync(workplaceId)).Select(DoctorDetailModel.FromDomain).ToList();

        /// <summary>
        /// RequirePerson runs before the load, so an anonymous caller gets
        /// UnauthorizedAccessException and a service account gets ForbiddenAccessException instead
        /// of a list.
        /// </summary>
        public async Task<IEnumerable<DoctorDetailModel>> GetByCurrentUserAsync()
            => (await _loadPort.GetByAccountIdAsync(_context.RequirePerson().AccountId))
                .Select(DoctorDetailModel.FromDomain).ToList();
    }
}
