using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using QuariLio.Common;

namespace QuariLio.UseCase.WorkplaceClient.Port
{
    public interface IWorkplaceClientLoadPort
    {
        Task<Domain.WorkplaceClient> GetByIdAsync(Guid id);
        Task<Domain.WorkplaceClient> GetByBirthNumber(Guid workplaceId, BirthNumber birthNumber);
        Task<IEnumerable<Domain.WorkplaceClient>> GetForWorkplaceAsync(Guid workplaceId);
    }
}
