/*
 * Gives a workplace's desktop account the doctor order operations without letting it name a
 * workplace. Each public method reads the caller's workplace from the application context and
 * passes it to the matching base-class overload. The CheckCallerAsync override accepts only that
 * same workplace. A caller that is not a computer account gets ForbiddenAccessException as soon as
 * WorkplaceId is read.
 */
using System;
using System.Threading.Tasks;
using QuariLio.Common.Exceptions;
using QuariLio.Context;
using QuariLio.LineLocker;
using QuariLio.UseCase.Line;
using QuariLio.UseCase.Line.Port;
using QuariLio.UseCase.Order.Port.Out;
using QuariLio.UseCase.Workplace;
using static QuariLio.UseCase.Order.IDoctorOrderUseCase;

namespace QuariLio.UseCase.Order.Service
{
    public class WpfOrderService : DoctorOrderService, IWpfOrderUseCase
    {
        private readonly IApplicationContext _context;

        public WpfOrderService(IApplicationContext context, IWorkplacePermissionsService permissions,
            ILineListingPort lineListingPort, IOrderLoadPort orderLoadPort, IOrderSavePort orderSavePort,
            IRealTimeDbSavePort realTimeDbPort, ILineLocker lineLocker, ILineAdjuster lineAdjuster)
            : base(permissions, lineListingPort, orderLoadPort, orderSavePort, realTimeDbPort, lineLocker, lineAdjuster)
        {
            _context = context;
        }

        /// <summary>
        /// This is a throw expression in a non-async method, so a mismatch throws
        /// ForbiddenAccessException at the call itself instead of returning a faulted Task.
        /// </summary>
        protected override Task CheckCallerAsync(Guid workplaceId)
            => WorkplaceId == workplaceId ? Task.CompletedTask : throw new ForbiddenAccessException();

        /// <summary>
        /// The workplace of the calling desktop account.
        /// </summary>
        private Guid WorkplaceId
        {
            get
            {
                // The value is computed on every read and never cached, so each call sees the
                // current caller.
                var caller = _context.RequireCaller();
                return caller.IsComputer() ? caller.GetWorkplaceId().Value : throw new ForbiddenAccessException();
            }
        }

        public Task<ProcessLineResult> FinishCurrentOrderAsync() => FinishCurrentOrderAsync(WorkplaceId);

        public Task<EnteringProcessLineResult> FinishCurrentAndTakeNextOrderAsync()
            => FinishCurrentAndTakeNextOrderAsync(WorkplaceId);

        public Task<EnteringProcessLineResult> FinishCurrentAndTakeOrderAsync(Guid orderId)
            => FinishCurrentAndTakeOrderAsync(WorkplaceId, orderId);

        public Task<ProcessLineResult> CancelAsync(Guid orderId) => CancelAsync(WorkplaceId, orderId);

        public Task<ProcessLineResult> CarryOutNowAsync(Guid orderId) => CarryOutNowAsync(WorkplaceId, orderId);
    }
}
