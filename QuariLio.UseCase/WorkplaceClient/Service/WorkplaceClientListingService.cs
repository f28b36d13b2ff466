using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using QuariLio.UseCase.Workplace;
using QuariLio.UseCase.WorkplaceClient.Port;
using static QuariLio.UseCase.WorkplaceClient.IWorkplaceClientListingUseCase;

namespace QuariLio.UseCase.WorkplaceClient.Service
{
    public class WorkplaceClientListingService : IWorkplaceClientListingUseCase
    {
        private readonly IWorkplacePermissionsService _permissions;
        private readonly IWorkplaceClientLoadPort _loadPort;

        public WorkplaceClientListingService(IWorkplacePermissionsService permissions, IWorkplaceClientLoadPort loadPort)
        {
            _permissions = permissions;
            _loadPort = loadPort;
        }

        public async Task<WorkplaceClientDetailModel> GetByIdAsync(Guid id)
        {
            var client = await _loadPort.GetByIdAsync(id);
            if (client == null)
                return null;

            await _permissions.CheckAccessAsync(client.WorkplaceId);
            var model = WorkplaceClientListingModel.FromDomain<WorkplaceClientDetailModel>(client);
            model.Note = client.Note;
            return model;
        }

        public async Task<IEnumerable<WorkplaceClientListingModel>> GetForWorkplaceAsync(Guid workplaceId)
        {
            await _permissions.CheckAccessAsync(workplaceId);

            return (await _loadPort.GetForWorkplaceAsync(workplaceId))
                .Select(WorkplaceClientListingModel.FromDomain<WorkplaceClientListingModel>)
                .ToList();
        }
    }
}
