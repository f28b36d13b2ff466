using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using QuariLio.Common.Exceptions;
using QuariLio.Context;
using QuariLio.UseCase.Workplace.Port.Out;
using static QuariLio.UseCase.Workplace.IWorkplaceListingUseCase;

namespace QuariLio.UseCase.Workplace.Service
{
    public class WorkplaceService : IWorkplaceCreateUseCase, IWorkplaceListingUseCase
    {
        private readonly IApplicationContext _context;
        private readonly IWorkplaceSavePort _workplaceSavePort;
        private readonly IWorkplaceLoadPort _workplaceLoadPort;

        public WorkplaceService(IApplicationContext context, IWorkplaceSavePort workplaceSavePort,
            IWorkplaceLoadPort workplaceLoadPort)
        {
            _context = context;
            _workplaceSavePort = workplaceSavePort;
            _workplaceLoadPort = workplaceLoadPort;
        }

        public async Task<IWorkplaceCreateUseCase.CreateWorkplaceResult> CreateWorkplaceAsync(
            IWorkplaceCreateUseCase.CreateWorkplaceCommand command)
        {
            if (!_context.RequireCaller().IsGivenDoctor(command.DoctorId))
                throw new ForbiddenAccessException();

            var workplace = await _workplaceSavePort.CreateAsync(new Domain.Workplace
            {
                Street = command.Street,
                HouseNr = command.HouseNr,
                City = command.City,
                ZIP = command.ZIP
            });
            await _workplaceSavePort.AssignDoctorAsync(command.DoctorId, workplace.Id);

            return new IWorkplaceCreateUseCase.CreateWorkplaceResult { Id = workplace.Id };
        }

        public async Task<WorkplaceDetailModel> GetByIdAsync(Guid id)
        {
            var workplace = await _workplaceLoadPort.GetByIdAsync(id);
            return workplace == null ? null : WorkplaceListingModel.FromDomain<WorkplaceDetailModel>(workplace);
        }

        public async Task<IEnumerable<WorkplaceListingModel>> GetForDoctorAsync(Guid doctorId)
            => (await _workplaceLoadPort.GetByDoctorIdAsync(doctorId))
                .Select(WorkplaceListingModel.FromDomain<WorkplaceListingModel>)
                .ToList();
    }
}
