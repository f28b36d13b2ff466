using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using QuariLio.UseCase.Order.Model;

namespace QuariLio.UseCase.Order
{
    public interface IOrderHistoryUseCase
    {
        /// <summary>
        /// The workplace's orders requested on the date.
        /// </summary>
        Task<IEnumerable<OrderListingModel>> ListForDateAsync(Guid workplaceId, DateTime date);
    }
}
