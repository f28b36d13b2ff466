/*
 * An order in a workplace's line: a snapshot of the operation, the requested and estimated times,
 * and timestamps for entering, finishing and cancelling that define its state. Cancellation
 * outranks the other timestamps in IsInside, IsFinished and DisplayTime.
 */
using System;
using QuariLio.Common;
using QuariLio.Common.DateTimeUtils;

namespace QuariLio.Domain
{
    public class Order
    {
        public Guid Id { get; set; }
        public int Index { get; set; }
        public Guid ClientId { get; set; }
        public BirthNumber BirthNumber { get; set; }
        public Guid WorkplaceId { get; set; }
        public OperationInfo Operation { get; set; }
        
        public DateTime TimeRequested { get; set; }
        public bool IsTimeFixed { get; set; } // request to entering at predefined time
        public DateTime TimeEstimated { get; set; }
        public DateTime? TimeEntered { get; set; }
        public DateTime? TimeFinished { get; set; }
        public DateTime? TimeCancelled { get; set; }
        
        public enum Source
        {
            Kiosk,
            Web
        }

        public bool IsInside()
        {
            if (TimeCancelled != null) return false;
            return TimeEntered != null && TimeFinished == null;
        }

        public bool IsFinished()
        {
            return TimeCancelled != null || TimeFinished != null;
        }

        /// <summary>
        /// Shows the cancellation time if cancelled, otherwise the entry time, otherwise the
        /// estimate.
        /// </summary>
        public DateTime DisplayTime =>
            TimeCancelled ?? TimeEntered ?? TimeEstimated;

        /// <summary>
        /// Adds the standard time to baseTime at minute precision and never returns a time before
        /// the current minute: with base 9:00, 20 minutes and now 9:45, 9:20 is past, so 9:46 is
        /// returned.
        /// </summary>
        public DateTime ComputeFinishTimeEstimation(DateTime baseTime)
        {
            var newFinish = baseTime
                .AddMinutes(Operation.StandardTime)
                .Trim(DateTimePrecision.Minute);

            if (newFinish < DateTime.UtcNow.Trim(DateTimePrecision.Minute))
                return DateTime
                    .UtcNow
                    .AddMinutes(1)
                    .Trim(DateTimePrecision.Minute);

            return newFinish;
        }

        /// <summary>
        /// Throws for a cancelled order and returns the real finish once it is known; otherwise it
        /// estimates from the entry time or, before entry, from the estimated start.
        /// </summary>
        public DateTime ComputeFinishTimeEstimation()
        {
            if (TimeCancelled != null)
                throw new InvalidOperationException("Cannot compute cancelled order finish time.");

            if (TimeFinished != null)
                return TimeFinished.Value;

            var baseTime = TimeEntered ?? TimeEstimated;
            return ComputeFinishTimeEstimation(baseTime);
        }

        public class OperationInfo
        {
            public string Title { get; set; }
            public string Code { get; set; }
            public int StandardTime { get; set; }

            /// <summary>
            /// Builds info carrying only a standard time, leaving title and code null.
            /// </summary>
            public static OperationInfo WithTime(int standardTime)
            {
                return new OperationInfo { StandardTime = standardTime };
            }
        }
    }
}
