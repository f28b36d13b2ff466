/*
 * Lists the operations a workplace offers at the kiosk, for callers with access to the workplace.
 * It keeps only those that Domain.Operation.IsValid accepts for the kiosk order source.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using QuariLio.UseCase.Operation.Model;
using QuariLio.UseCase.Operation.Port.Out;
using QuariLio.UseCase.Workplace;

namespace QuariLio.UseCase.Operation.Service
{
    public class KioskOperationService : IKioskOperationListingUseCase
    {
        private readonly IWorkplacePermissionsService _permissions;
        private readonly IOperationLoadPort _loadPort;

        public KioskOperationService(IWorkplacePermissionsService permissions, IOperationLoadPort loadPort)
        {
            _permissions = permissions;
            _loadPort = loadPort;
        }

        public async Task<IEnumerable<OperationModel>> GetForWorkplaceAsync(Guid workplaceId)
        {
            await _permissions.CheckAccessAsync(workplaceId);
            return (await _loadPort.GetForWorkplaceAsync(workplaceId))
                .Where(o => o.IsValid(Domain.Order.Source.Kiosk))
                .Select(OperationModel.FromDomain)
                .ToList();
        }
    }
}
