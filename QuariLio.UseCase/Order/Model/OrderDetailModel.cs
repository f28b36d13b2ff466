/*
 * Flat view of a domain order. It holds the order's id, its index in the day's line and a copy of
 * the operation's title, code and standard time. It also holds the requested, estimated, entered,
 * finished and cancelled times.
 */
using System;

namespace QuariLio.UseCase.Order.Model
{
    public class OrderDetailModel
    {
        public Guid Id { get; set; }
        public int Index { get; set; }
        public Guid WorkplaceId { get; set; }
        public string OperationTitle { get; set; }
        public string OperationCode { get; set; }
        public int OperationStandardTime { get; set; }
        public DateTime TimeRequested { get; set; }
        public bool IsTimeFixed { get; set; }
        public DateTime TimeEstimated { get; set; }
        public DateTime? TimeEntered { get; set; }
        public DateTime? TimeFinished { get; set; }
        public DateTime? TimeCancelled { get; set; }

        /// <summary>
        /// The method is generic so subclasses such as the listing model can fill the shared fields
        /// and add their own. It reads order directly, so a null order throws.
        /// </summary>
        public static T FromDomain<T>(Domain.Order order) where T : OrderDetailModel, new()
            => new T
            {
                Id = order.Id,
                Index = order.Index,
                WorkplaceId = order.WorkplaceId,
                OperationTitle = order.Operation?.Title,
                OperationCode = order.Operation?.Code,
                OperationStandardTime = order.Operation?.StandardTime ?? 0,
                TimeRequested = order.TimeRequested,
                IsTimeFixed = order.IsTimeFixed,
                TimeEstimated = order.TimeEstimated,
                TimeEntered = order.TimeEntered,
                TimeFinished = order.TimeFinished,
                TimeCancelled = order.TimeCancelled
            };

        /// <summary>
        /// A null order gives a null model, so callers can pass an order that may be absent, as
        /// when no one is inside.
        /// </summary>
        public static OrderDetailModel FromDomain(Domain.Order order) => order == null ? null : FromDomain<OrderDetailModel>(order);
    }
}
