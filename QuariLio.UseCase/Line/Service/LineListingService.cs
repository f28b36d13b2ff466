/*
 * Lists a workplace's orders for today, in the order DailyLineSort gives, as OrderListingModel
 * items, for callers with access to that workplace.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using QuariLio.Context;
using QuariLio.Domain.Predicates;
using QuariLio.UseCase.Line.Port;
using QuariLio.UseCase.Order.Model;
using QuariLio.UseCase.Workplace;

namespace QuariLio.UseCase.Line.Service
{
    public class LineListingService : ILineListingUseCase
    {
        private readonly IApplicationContext _context;
        private readonly IWorkplacePermissionsService _permissions;
        private readonly ILineListingPort _lineListingPort;

        public LineListingService(IApplicationContext context, IWorkplacePermissionsService permissions,
            ILineListingPort lineListingPort)
        {
            _context = context;
            _permissions = permissions;
            _lineListingPort = lineListingPort;
        }

        public async Task<IEnumerable<OrderListingModel>> TodayLine(Guid workplaceId)
        {
            // Access is checked before any order is loaded.
            await _permissions.CheckAccessAsync(workplaceId);
            return (await _lineListingPort.TodayLine(workplaceId))
                .DailyLineSort()
                .Select(OrderListingModel.FromWorkplaceOrder)
                .ToList();
        }

        /// <summary>
        /// A caller whose context yields no workplace id gets UnauthorizedAccessException; any
        /// other caller goes through the same access check as an explicit id.
        /// </summary>
        public Task<IEnumerable<OrderListingModel>> TodayLine()
            => TodayLine(_context.RequireCaller().GetWorkplaceId() ?? throw new UnauthorizedAccessException());
    }
}
