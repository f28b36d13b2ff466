/*
 * Loads a workplace's orders for today into a Domain.Line and lets Adjust recompute them. It then
 * writes the orders the line reports in ToBeUpdated, first to the order store and then to the
 * real-time database.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using QuariLio.UseCase.Line.Port;
using QuariLio.UseCase.Order.Port.Out;

namespace QuariLio.UseCase.Line.Service
{
    public class LineAdjuster : ILineAdjuster
    {
        private readonly ILogger<LineAdjuster> _logger;
        private readonly ILineListingPort _lineListingPort;
        private readonly IOrderSavePort _orderSavePort;
        private readonly IRealTimeDbBulkUpdatePort _realTimeDbPort;

        public LineAdjuster(ILogger<LineAdjuster> logger, ILineListingPort lineListingPort,
            IOrderSavePort orderSavePort, IRealTimeDbBulkUpdatePort realTimeDbPort)
        {
            _logger = logger;
            _lineListingPort = lineListingPort;
            _orderSavePort = orderSavePort;
            _realTimeDbPort = realTimeDbPort;
        }

        public async Task AdjustAsync(Guid workplaceId)
        {
            var line = new Domain.Line<LineAdjuster>(_logger, await _lineListingPort.TodayLine(workplaceId));
            line.Adjust();

            // The changed orders are materialised once, so both writes receive the same orders.
            var changed = line.ToBeUpdated.ToArray();
            // When nothing has changed, both writes are skipped.
            if (changed.Length == 0)
                return;

            // The order store is written first, so if it throws, the real-time database is not
            // updated.
            await _orderSavePort.UpdateTimingBulkAsync(changed);
            await _realTimeDbPort.UpdateBulkAsync(changed);
        }
    }
}
