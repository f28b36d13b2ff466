/*
 * Read side for orders. It loads one order by id, today's orders overall or for one workplace as
 * WorkplaceOrder, one workplace's orders on a date, or those between two dates.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using QuariLio.Domain;

namespace QuariLio.UseCase.Order.Port.Out
{
    public interface IOrderLoadPort
    {
        Task<Domain.Order> GetByIdAsync(Guid id);
        Task<IEnumerable<Domain.Order>> GetTodayAsync();
        Task<IEnumerable<WorkplaceOrder>> GetTodayForWorkplaceAsync(Guid workplaceId);
        Task<IEnumerable<WorkplaceOrder>> GetForWorkplaceAsync(Guid workplaceId, DateTime date);
        Task<IEnumerable<Domain.Order>> AtWorkplaceByDateRange(Guid workplaceId, DateTime startDate, DateTime endDate);
    }
}
