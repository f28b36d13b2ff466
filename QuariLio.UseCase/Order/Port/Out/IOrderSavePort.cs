/*
 * Write side for orders. It creates one order and returns it, appends a note, and saves the timing
 * of one order or of many.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace QuariLio.UseCase.Order.Port.Out
{
    public interface IOrderSavePort
    {
        Task<Domain.Order> CreateAsync(Domain.Order order);
        Task AddNote(Guid orderId, string note);
        Task<Domain.Order> UpdateTimingAsync(Domain.Order order);
        Task UpdateTimingBulkAsync(IEnumerable<Domain.Order> orders);
    }
}
