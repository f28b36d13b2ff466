/*
 * Read side of operation storage, which returns domain operations for the use-case services to
 * filter and convert.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace QuariLio.UseCase.Operation.Port.Out
{
    public interface IOperationLoadPort
    {
        /// <summary>
        /// The services in this document treat a null result as an operation that does not exist.
        /// </summary>
        Task<Domain.Operation> GetByIdAsync(Guid id);
        Task<IEnumerable<Domain.Operation>> GetUnassignedAsync();
        Task<IEnumerable<Domain.Operation>> GetForWorkplaceAsync(Guid workplaceId);
        Task<IEnumerable<Domain.Operation>> GetForDoctorOnWorkplaceAsync(Guid doctorId, Guid workplaceId);
        Task<IEnumerable<Domain.Operation>> GetMissingForDoctorOnWorkplaceAsync(Guid doctorId, Guid workplaceId);
    }
}
