using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using QuariLio.UseCase.Order.Model;

namespace QuariLio.UseCase.Line
{
    public interface ILineListingUseCase
    {
        /// <summary>
        /// The workplace's orders of today in the order they are served.
        /// </summary>
        Task<IEnumerable<OrderListingModel>> TodayLine(Guid workplaceId);

        /// <summary>
        /// Today's line of the calling service account's workplace.
        /// </summary>
        Task<IEnumerable<OrderListingModel>> TodayLine();
    }
}
