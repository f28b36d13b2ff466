/*
 * Reads one order by its id as a detail model.
 */
using System;
using System.Threading.Tasks;
using QuariLio.UseCase.Order.Model;

namespace QuariLio.UseCase.Order
{
    public interface IOrderListingUseCase
    {
        Task<OrderDetailModel> GetByIdAsync(Guid id);
    }
}
