/*
 * Two read services for orders that share the same load port and permission service. GetByIdAsync
 * loads the order first and checks access against the workplace the order belongs to.
 * ListForDateAsync checks access against the requested workplace before it loads anything.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using QuariLio.Domain.Predicates;
using QuariLio.UseCase.Order.Model;
using QuariLio.UseCase.Order.Port.Out;
using QuariLio.UseCase.Workplace;

namespace QuariLio.UseCase.Order.Service
{
    public class OrderListingService : IOrderListingUseCase
    {
        private readonly IWorkplacePermissionsService _permissions;
        private readonly IOrderLoadPort _loadPort;

        public OrderListingService(IWorkplacePermissionsService permissions, IOrderLoadPort loadPort)
        {
            _permissions = permissions;
            _loadPort = loadPort;
        }

        public async Task<OrderDetailModel> GetByIdAsync(Guid id)
        {
            // Loading comes first because the workplace to check is only known from the order; an
            // unknown id returns null without any permission check.
            var order = await _loadPort.GetByIdAsync(id);
            if (order == null)
                return null;

            await _permissions.CheckAccessAsync(order.WorkplaceId);
            return OrderDetailModel.FromDomain(order);
        }
    }

    public class OrderHistoryService : IOrderHistoryUseCase
    {
        private readonly IWorkplacePermissionsService _permissions;
        private readonly IOrderLoadPort _loadPort;

        public OrderHistoryService(IWorkplacePermissionsService permissions, IOrderLoadPort loadPort)
        {
            _permissions = permissions;
            _loadPort = loadPort;
        }

        public async Task<IEnumerable<OrderListingModel>> ListForDateAsync(Guid workplaceId, DateTime date)
        {
            // ToList materializes the sorted, mapped sequence once, before the result is returned.
            await _permissions.CheckAccessAsync(workplaceId);
            return (await _loadPort.GetForWorkplaceAsync(workplaceId, date))
                .DailyLineSort()
                .Select(OrderListingModel.FromWorkplaceOrder)
                .ToList();
        }
    }
}
