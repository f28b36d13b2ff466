/*
 * Looks up one operation by id and converts it to an OperationModel.
 */
using System;
using System.Threading.Tasks;
using QuariLio.UseCase.Operation.Model;
using QuariLio.UseCase.Operation.Port.Out;

namespace QuariLio.UseCase.Operation.Service
{
    public class OperationListingService : IOperationListingUseCase
    {
        private readonly IOperationLoadPort _loadPort;

        public OperationListingService(IOperationLoadPort loadPort)
        {
            _loadPort = loadPort;
        }

        public async Task<OperationModel> GetOne(Guid id)
        {
            var operation = await _loadPort.GetByIdAsync(id);
            // A missing operation yields null rather than an exception, unlike
            // OperationManagementService, which throws.
            return operation == null ? null : OperationModel.FromDomain(operation);
        }
    }
}
