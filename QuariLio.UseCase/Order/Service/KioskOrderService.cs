/*
 * Places walk-in orders from a workplace's kiosk into today's line and checks the birth numbers
 * typed there. The workplace is taken from the calling kiosk, because the commands carry none.
 * PlaceOrderAsync checks that the operation is offered at the kiosk and gets or creates the
 * workplace client. Under the workplace lock it then numbers and saves the order with an estimate
 * after the active ones, mirrors it, re-adjusts the line and reads the order back.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using QuariLio.Common;
using QuariLio.Common.Exceptions;
using QuariLio.Context;
using QuariLio.Domain.Predicates;
using QuariLio.LineLocker;
using QuariLio.UseCase.Line;
using QuariLio.UseCase.Operation.Port.Out;
using QuariLio.UseCase.Order.Port.Out;
using QuariLio.UseCase.WorkplaceClient;
using QuariLio.UseCase.WorkplaceClient.Port;
using static QuariLio.UseCase.Order.IKioskOrderUseCase;

namespace QuariLio.UseCase.Order.Service
{
    public class KioskOrderService : IKioskOrderUseCase
    {
        private readonly IApplicationContext _context;
        private readonly IOperationLoadPort _operationLoadPort;
        private readonly IWorkplaceClientLoadPort _workplaceClientLoadPort;
        private readonly IWorkplaceClientKioskUseCase _workplaceClientKioskUseCase;
        private readonly IOrderLoadPort _orderLoadPort;
        private readonly IOrderSavePort _orderSavePort;
        private readonly IRealTimeDbSavePort _realTimeDbPort;
        private readonly ILineLocker _lineLocker;
        private readonly ILineAdjuster _lineAdjuster;

        public KioskOrderService(IApplicationContext context, IOperationLoadPort operationLoadPort,
            IWorkplaceClientLoadPort workplaceClientLoadPort, IWorkplaceClientKioskUseCase workplaceClientKioskUseCase,
            IOrderLoadPort orderLoadPort, IOrderSavePort orderSavePort, IRealTimeDbSavePort realTimeDbPort,
            ILineLocker lineLocker, ILineAdjuster lineAdjuster)
        {
            _context = context;
            _operationLoadPort = operationLoadPort;
            _workplaceClientLoadPort = workplaceClientLoadPort;
            _workplaceClientKioskUseCase = workplaceClientKioskUseCase;
            _orderLoadPort = orderLoadPort;
            _orderSavePort = orderSavePort;
            _realTimeDbPort = realTimeDbPort;
            _lineLocker = lineLocker;
            _lineAdjuster = lineAdjuster;
        }

        public async Task<PlaceOrderResult> PlaceOrderAsync(PlaceOrderCommand command)
        {
            var workplaceId = KioskWorkplaceId();
            // The birth number is parsed before anything is loaded or created.
            var birthNumber = Validation.ParseBirthNumber(command.BirthNumber);
            var operation = await _operationLoadPort.GetByIdAsync(command.OperationId);
            // The operation must belong to the kiosk's workplace and be valid for the kiosk
            // source; no doctor is checked.
            if (operation == null || operation.WorkplaceId != workplaceId || !operation.IsValid(Domain.Order.Source.Kiosk))
                throw new InvalidOperationException("Úkon není v kiosku nabízen.");

            // The client is got or created outside the lock, so it exists even if saving the order
            // then fails.
            var client = await _workplaceClientKioskUseCase.GetOrCreateAsync(workplaceId, birthNumber);

            return await _lineLocker.RunLockedAsync(workplaceId, async () =>
            {
                // Today's orders are loaded inside the lock, so the index and estimate count every
                // order placed before this one.
                var today = await _orderLoadPort.GetTodayForWorkplaceAsync(workplaceId);
                var now = DateTime.UtcNow;
                // The index is one more than today's highest, or 1 on an empty day. The estimate
                // is the latest estimated finish among today's active orders, or now if that is
                // later, so active orders ending at 10:40 and 11:05 placed at 10:00 give 11:05.
                var order = await _orderSavePort.CreateAsync(new Domain.Order
                {
                    Index = today.Select(o => o.Index).DefaultIfEmpty(0).Max() + 1,
                    ClientId = client.ClientId,
                    WorkplaceId = workplaceId,
                    Operation = new Domain.Order.OperationInfo
                    {
                        Title = operation.Title,
                        Code = operation.Code,
                        StandardTime = operation.StandardTime
                    },
                    TimeRequested = now,
                    TimeEstimated = today.Where(OrderPredicate.ActiveOrders)
                        .Select(o => o.ComputeFinishTimeEstimation()).Append(now).Max()
                });
                // The new order is mirrored before the line is adjusted.
                await _realTimeDbPort.Add(order);
                await _lineAdjuster.AdjustAsync(workplaceId);

                // The order is read back after AdjustAsync, so the returned TimeEstimated is the
                // adjusted one, not the one computed above.
                var placed = await _orderLoadPort.GetByIdAsync(order.Id);
                return new PlaceOrderResult
                {
                    Id = placed.Id,
                    Index = placed.Index,
                    OperationTitle = placed.Operation.Title,
                    TimeEstimated = placed.TimeEstimated
                };
            });
        }

        public async Task<ValidateClientResult> ValidateClientAsync(ValidateClientRequest request)
        {
            var workplaceId = KioskWorkplaceId();
            // A number that does not parse gives IsValid false, and the lookup is skipped, so
            // IsKnown is false too.
            var birthNumber = BirthNumber.TryParse(request.BirthNumber);

            return new ValidateClientResult
            {
                IsValid = birthNumber != null,
                IsKnown = birthNumber != null &&
                          await _workplaceClientLoadPort.GetByBirthNumber(workplaceId, birthNumber) != null
            };
        }

        private Guid KioskWorkplaceId()
        {
            // Only a kiosk caller passes. The workplace id's Value is read directly, so a kiosk
            // caller without a workplace throws.
            var caller = _context.RequireCaller();
            if (!caller.IsKiosk())
                throw new ForbiddenAccessException();
            return caller.GetWorkplaceId().Value;
        }
    }
}
