/*
 * An absolute start and end used to test booking slots against a day's time ranges and against
 * slots already taken. Overlap tests use strict comparisons, while containment in FitsIn includes
 * both ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace QuariLio.Domain.DoctorSchedule
{
    public class DateRange
    {
        public DateRange(DateTime start, DateTime end)
        {
            Start = start;
            End = end;
        }

        public DateTime Start { get; }
        public DateTime End { get; }

        /// <summary>
        /// Returns every range that overlaps this one; null input yields an empty sequence.
        /// Touching ranges don't overlap: 9:00–9:30 against 9:30–10:00 fails o.Start &lt; End.
        /// </summary>
        public IEnumerable<DateRange> FindCollisions(IEnumerable<DateRange> other)
        {
            if (other != null) return other.Where(o => o.End > Start && o.Start < End);
            return new DateRange[] {};
        }

        public bool HasCollision(IEnumerable<DateRange> other) => FindCollisions(other).Any();

        /// <summary>
        /// Places each time range on this range's date and reports whether this range lies wholly
        /// inside any of them; only valid when start and end share a date.
        /// </summary>
        public bool MatchRanges(IEnumerable<TimeRange> ranges)
        {
            if (!IsSingleDayRange)
                throw new InvalidOperationException(
                    "Cannot determine TimeRange matching on multi-day DateRange.");

            return ranges.Select(ApplyTimeRange).Any(FitsIn);
        }

        public bool IsSingleDayRange => Start.Date.Equals(End.Date);

        public DateRange ApplyTimeRange(TimeRange r)
        {
            var start = Start.Date.Add(r.Start);
            return new DateRange(start, Start.Date.Add(r.End));
        }

        public override bool Equals(object obj)
        {
            var r = obj as DateRange;
            if (r == null) return false;

            if (r.Start.Equals(Start)) return r.End.Equals(End);

            return false;
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(Start, End);
        }

        public bool FitsIn(DateRange other)
        {
            return Start >= other.Start && End <= other.End;
        }
    }
}
