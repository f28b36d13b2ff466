using System;
using System.Threading.Tasks;
using QuariLio.Common;
using QuariLio.UseCase.Client.Port.Out;

namespace QuariLio.UseCase.WorkplaceClient.Service
{
    public class WorkplaceClientKioskService : IWorkplaceClientKioskUseCase
    {
        private readonly IClientLoadPort _clientLoadPort;
        private readonly IClientSavePort _clientSavePort;
        private readonly IWorkplaceClientWebUseCase _workplaceClientWebUseCase;

        public WorkplaceClientKioskService(IClientLoadPort clientLoadPort, IClientSavePort clientSavePort,
            IWorkplaceClientWebUseCase workplaceClientWebUseCase)
        {
            _clientLoadPort = clientLoadPort;
            _clientSavePort = clientSavePort;
            _workplaceClientWebUseCase = workplaceClientWebUseCase;
        }

        public async Task<Domain.WorkplaceClient> GetOrCreateAsync(Guid workplaceId, BirthNumber birthNumber)
        {
            var client = await _clientLoadPort.GetByBirthNumberAsync(birthNumber)
                         ?? await _clientSavePort.CreateAsync(new Domain.Client { BirthNumber = birthNumber });

            return await _workplaceClientWebUseCase.GetOrJoinAsync(workplaceId, client);
        }
    }
}
