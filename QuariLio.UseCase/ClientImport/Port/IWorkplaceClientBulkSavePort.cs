/*
 * Bulk writes of a workplace's client records: create and update records, and delete them by
 * workplace-client id.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace QuariLio.UseCase.ClientImport.Port
{
    public interface IWorkplaceClientBulkSavePort
    {
        Task CreateBulkAsync(IEnumerable<Domain.WorkplaceClient> clients);
        Task UpdateBulkAsync(IEnumerable<Domain.WorkplaceClient> clients);
        Task DeleteBulkAsync(IEnumerable<Guid> workplaceClientIds);
    }
}
