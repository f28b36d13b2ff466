using System;
using System.Threading.Tasks;
using QuariLio.Common;

namespace QuariLio.UseCase.WorkplaceClient
{
    public interface IWorkplaceClientKioskUseCase
    {
        /// <summary>
        /// The workplace's client with this birth number; an unknown one is created on the spot.
        /// </summary>
        Task<Domain.WorkplaceClient> GetOrCreateAsync(Guid workplaceId, BirthNumber birthNumber);
    }
}
