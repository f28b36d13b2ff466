/*
 * Loads one workplace's orders for today; LineListingService sorts them itself.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using QuariLio.Domain;

namespace QuariLio.UseCase.Line.Port
{
    public interface ILineListingPort
    {
        Task<IEnumerable<WorkplaceOrder>> TodayLine(Guid workplaceId);
    }
}
