using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using QuariLio.UseCase.Operation.Model;

namespace QuariLio.UseCase.Operation
{
    public interface IKioskOperationListingUseCase
    {
        /// <summary>
        /// The workplace's operations offered at the kiosk.
        /// </summary>
        Task<IEnumerable<OperationModel>> GetForWorkplaceAsync(Guid workplaceId);
    }
}
