/*
 * Lets a doctor move a workplace's line for today by finishing the order inside, letting the next
 * or a chosen waiting order in, cancelling one, or letting one in at once. Each line action goes
 * through ChangeLineAsync, which checks the caller and loads today's line under the workplace
 * lock. The action then sets timing fields on the in-memory orders. Only the orders whose entered,
 * finished or cancelled time changed are saved and mirrored, and the line is re-adjusted. AddNote
 * works outside that path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using QuariLio.Domain;
using QuariLio.Domain.Predicates;
using QuariLio.LineLocker;
using QuariLio.UseCase.Line;
using QuariLio.UseCase.Line.Port;
using QuariLio.UseCase.Order.Model;
using QuariLio.UseCase.Order.Port.Out;
using QuariLio.UseCase.Workplace;
using static QuariLio.UseCase.Order.IDoctorOrderUseCase;

namespace QuariLio.UseCase.Order.Service
{
    public class DoctorOrderService : IDoctorOrderUseCase
    {
        private readonly IWorkplacePermissionsService _permissions;
        private readonly ILineListingPort _lineListingPort;
        private readonly IOrderLoadPort _orderLoadPort;
        private readonly IOrderSavePort _orderSavePort;
        private readonly IRealTimeDbSavePort _realTimeDbPort;
        private readonly ILineLocker _lineLocker;
        private readonly ILineAdjuster _lineAdjuster;

        public DoctorOrderService(IWorkplacePermissionsService permissions, ILineListingPort lineListingPort,
            IOrderLoadPort orderLoadPort, IOrderSavePort orderSavePort, IRealTimeDbSavePort realTimeDbPort,
            ILineLocker lineLocker, ILineAdjuster lineAdjuster)
        {
            _permissions = permissions;
            _lineListingPort = lineListingPort;
            _orderLoadPort = orderLoadPort;
            _orderSavePort = orderSavePort;
            _realTimeDbPort = realTimeDbPort;
            _lineLocker = lineLocker;
            _lineAdjuster = lineAdjuster;
        }

        /// <summary>
        /// Whether the caller may move the workplace's line on.
        /// </summary>
        protected virtual Task CheckCallerAsync(Guid workplaceId) => _permissions.CheckDoctorAsync(workplaceId);

        public Task<ProcessLineResult> FinishCurrentOrderAsync(Guid workplaceId)
            => ChangeLineAsync(workplaceId, (line, now) =>
            {
                // When no one is inside, this throws before ChangeLineAsync saves anything, so the
                // line stays as it was.
                var inside = Inside(line) ?? throw new InvalidOperationException("V ordinaci nikdo není.");
                inside.TimeFinished = now;
                return new ProcessLineResult { Order = OrderDetailModel.FromDomain(inside) };
            });

        public Task<EnteringProcessLineResult> FinishCurrentAndTakeNextOrderAsync(Guid workplaceId)
            => ChangeLineAsync(workplaceId, (line, now) =>
            {
                // The waiting orders are sorted by DailyLineSort and the first one is let in. With
                // none waiting, next is null and only the order inside is finished.
                var next = line.Where(IsWaiting).DailyLineSort().FirstOrDefault();
                return FinishAndEnter(line, next, now);
            });

        public Task<EnteringProcessLineResult> FinishCurrentAndTakeOrderAsync(Guid workplaceId, Guid orderId)
            => ChangeLineAsync(workplaceId, (line, now) => FinishAndEnter(line, Waiting(line, orderId), now));

        public Task<ProcessLineResult> CancelAsync(Guid workplaceId, Guid orderId)
            => ChangeLineAsync(workplaceId, (line, now) =>
            {
                // Any unfinished order in today's line can be cancelled, whether it is waiting or
                // inside.
                var order = line.FirstOrDefault(o => o.Id == orderId && !o.IsFinished())
                            ?? throw new InvalidOperationException("Objednávka není v řadě.");
                order.TimeCancelled = now;
                return new ProcessLineResult { Order = OrderDetailModel.FromDomain(order) };
            });

        public Task<ProcessLineResult> CarryOutNowAsync(Guid workplaceId, Guid orderId)
            => ChangeLineAsync(workplaceId, (line, now) =>
            {
                // Waiting throws before anything changes if the order is not waiting. The order
                // inside, if any, is cancelled rather than finished.
                var order = Waiting(line, orderId);
                var inside = Inside(line);
                if (inside != null)
                    inside.TimeCancelled = now;
                order.TimeEntered = now;
                return new ProcessLineResult { Order = OrderDetailModel.FromDomain(order) };
            });

        public async Task AddNote(Guid id, AddNoteCommand command)
        {
            // This checks general access to the order's workplace, not the doctor check of the
            // line actions, and saves the note without the line lock.
            var order = await _orderLoadPort.GetByIdAsync(id) ?? throw new InvalidOperationException("Objednávka nebyla nalezena.");
            await _permissions.CheckAccessAsync(order.WorkplaceId);
            await _orderSavePort.AddNote(id, command.Note);
        }

        /// <summary>
        /// Runs the change on today's line under the workplace's lock, then saves and mirrors the
        /// orders it changed and re-estimates the line.
        /// </summary>
        private async Task<T> ChangeLineAsync<T>(Guid workplaceId, Func<List<WorkplaceOrder>, DateTime, T> change)
        {
            // The caller check runs before the lock is taken, and subclasses may replace it.
            await CheckCallerAsync(workplaceId);

            return await _lineLocker.RunLockedAsync(workplaceId, async () =>
            {
                var line = (await _lineListingPort.TodayLine(workplaceId)).ToList();
                // A snapshot of each order's three timing fields is how changed orders are found
                // afterwards. Finishing the order inside and letting the next one in changes two
                // orders, so only those two are saved and mirrored.
                var before = line.ToDictionary(o => o.Id, o => (o.TimeEntered, o.TimeFinished, o.TimeCancelled));

                // One UtcNow serves the whole change, so a finish and an enter in the same call
                // get equal times.
                var result = change(line, DateTime.UtcNow);

                // before[o.Id] needs the change to add no orders to the list, and ToDictionary
                // needs the ids to be unique.
                var changed = line.Where(o => before[o.Id] != (o.TimeEntered, o.TimeFinished, o.TimeCancelled)).ToList();
                // The bulk save gets the changed orders even when the list is empty. Each changed
                // order is then mirrored one by one.
                await _orderSavePort.UpdateTimingBulkAsync(changed);
                foreach (var order in changed)
                    await _realTimeDbPort.UpdateAsync(order);

                // The adjustment runs after the saves, still inside the lock.
                await _lineAdjuster.AdjustAsync(workplaceId);
                return result;
            });
        }

        private static EnteringProcessLineResult FinishAndEnter(List<WorkplaceOrder> line, WorkplaceOrder next, DateTime now)
        {
            var inside = Inside(line);
            // This fails only when no one is inside and no order is waiting; either one alone is
            // enough to go on.
            if (inside == null && next == null)
                throw new InvalidOperationException("V řadě nikdo nečeká.");

            if (inside != null)
                inside.TimeFinished = now;
            if (next != null)
                next.TimeEntered = now;

            return new EnteringProcessLineResult
            {
                Order = OrderDetailModel.FromDomain(inside),
                Entered = OrderDetailModel.FromDomain(next)
            };
        }

        /// <summary>
        /// The first order for which IsInside holds, or null when there is none.
        /// </summary>
        private static WorkplaceOrder Inside(IEnumerable<WorkplaceOrder> line) => line.FirstOrDefault(o => o.IsInside());

        /// <summary>
        /// An order is waiting when it has not yet entered and is not finished.
        /// </summary>
        private static bool IsWaiting(WorkplaceOrder order) => order.TimeEntered == null && !order.IsFinished();

        /// <summary>
        /// The same exception is thrown whether the id is unknown, already entered or finished.
        /// </summary>
        private static WorkplaceOrder Waiting(IEnumerable<WorkplaceOrder> line, Guid orderId)
            => line.FirstOrDefault(o => o.Id == orderId && IsWaiting(o))
               ?? throw new InvalidOperationException("Objednávka nečeká v řadě.");
    }
}
