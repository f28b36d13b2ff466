/*
 * Write side of operation storage; CreateAsync returns the stored operation, and the services hand
 * back its Id.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace QuariLio.UseCase.Operation.Port.Out
{
    public interface IOperationSavePort
    {
        Task<Domain.Operation> CreateAsync(Domain.Operation operation);
        Task UpdateAsync(Guid id, Domain.Operation operation);
        Task UpdatePositionAsync(IEnumerable<Domain.Operation> operations);
        Task DeleteAsync(Guid id);
    }
}
