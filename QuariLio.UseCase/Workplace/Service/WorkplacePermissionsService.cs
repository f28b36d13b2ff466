using System;
using System.Linq;
using System.Threading.Tasks;
using QuariLio.Common.Exceptions;
using QuariLio.Context;
using QuariLio.UseCase.Doctor.Port.Out;

namespace QuariLio.UseCase.Workplace.Service
{
    public class WorkplacePermissionsService : IWorkplacePermissionsService
    {
        private readonly IApplicationContext _context;
        private readonly IDoctorLoadPort _doctorLoadPort;

        public WorkplacePermissionsService(IApplicationContext context, IDoctorLoadPort doctorLoadPort)
        {
            _context = context;
            _doctorLoadPort = doctorLoadPort;
        }

        public async Task CheckDoctorAsync(Guid workplaceId)
        {
            if (!await IsDoctorOfWorkplaceAsync(workplaceId))
                throw new ForbiddenAccessException();
        }

        public async Task CheckAccessAsync(Guid workplaceId)
        {
            if (_context.RequireCaller().GetWorkplaceId() == workplaceId)
                return;

            await CheckDoctorAsync(workplaceId);
        }

        private async Task<bool> IsDoctorOfWorkplaceAsync(Guid workplaceId)
        {
            var doctorIds = _context.RequireCaller().GetDoctorIds().ToList();
            if (doctorIds.Count == 0)
                return false;

            var doctors = await _doctorLoadPort.GetByWorkplaceIdAsync(workplaceId);
            return doctors.Any(d => doctorIds.Contains(d.Id));
        }
    }
}
