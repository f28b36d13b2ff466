using System.Threading.Tasks;
using QuariLio.UseCase.Client.Port.Out;
using QuariLio.UseCase.Workplace;
using QuariLio.UseCase.WorkplaceClient.Port;
using static QuariLio.UseCase.WorkplaceClient.IWorkplaceClientCreateUseCase;

namespace QuariLio.UseCase.WorkplaceClient.Service
{
    public class WorkplaceClientManagementService : IWorkplaceClientCreateUseCase
    {
        private readonly IWorkplacePermissionsService _permissions;
        private readonly IClientLoadPort _clientLoadPort;
        private readonly IClientSavePort _clientSavePort;
        private readonly IWorkplaceClientSavePort _savePort;

        public WorkplaceClientManagementService(IWorkplacePermissionsService permissions,
            IClientLoadPort clientLoadPort, IClientSavePort clientSavePort, IWorkplaceClientSavePort savePort)
        {
            _permissions = permissions;
            _clientLoadPort = clientLoadPort;
            _clientSavePort = clientSavePort;
            _savePort = savePort;
        }

        public async Task<CreateOrUpdateWorkplaceClientResult> CreateOrUpdateAsync(CreateOrUpdateWorkplaceClientCommand command)
        {
            await _permissions.CheckAccessAsync(command.WorkplaceId);
            var birthNumber = Validation.ParseBirthNumber(command.BirthNumber);

            var client = await _clientLoadPort.GetByBirthNumberAsync(birthNumber)
                         ?? await _clientSavePort.CreateAsync(new Domain.Client
                         {
                             BirthNumber = birthNumber,
                             FirstName = command.FirstName,
                             LastName = command.LastName
                         });

            var (workplaceClient, created) = await _savePort.UpsertAsync(new Domain.WorkplaceClient
            {
                WorkplaceId = command.WorkplaceId,
                ClientId = client.Id,
                FirstName = command.FirstName,
                LastName = command.LastName,
                Note = command.Note,
                IsRegistered = command.IsRegistered
            });

            return new CreateOrUpdateWorkplaceClientResult { Id = workplaceClient.Id, Created = created };
        }
    }
}
