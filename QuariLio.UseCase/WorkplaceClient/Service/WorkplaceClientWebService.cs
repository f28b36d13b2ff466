using System;
using System.Threading.Tasks;
using QuariLio.UseCase.WorkplaceClient.Port;

namespace QuariLio.UseCase.WorkplaceClient.Service
{
    public class WorkplaceClientWebService : IWorkplaceClientWebUseCase
    {
        private readonly IWorkplaceClientLoadPort _loadPort;
        private readonly IWorkplaceClientSavePort _savePort;

        public WorkplaceClientWebService(IWorkplaceClientLoadPort loadPort, IWorkplaceClientSavePort savePort)
        {
            _loadPort = loadPort;
            _savePort = savePort;
        }

        public async Task<Domain.WorkplaceClient> GetOrJoinAsync(Guid workplaceId, Domain.Client client)
            => await _loadPort.GetByBirthNumber(workplaceId, client.BirthNumber)
               ?? await _savePort.CreateAsync(new Domain.WorkplaceClient
               {
                   WorkplaceId = workplaceId,
                   ClientId = client.Id,
                   FirstName = client.FirstName,
                   LastName = client.LastName,
                   BirthNumber = client.BirthNumber
               });
    }
}
