/*
 * Turns a doctor calendar into a grid of bookable start times, each marked available or not. Every
 * working day is sliced from the earliest start to the latest finish found across all days, so all
 * days share the same grid. A slot is available only when it lies inside one of that day's time
 * ranges, starts after the current UTC time and overlaps none of the given exclusions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuariLio.Common.DateTimeUtils;

namespace QuariLio.Domain.DoctorSchedule
{
    public class OrderTime
    {
        public DateTime Time { get; set; }
        public bool IsAvailable { get; set; }

        public static IEnumerable<OrderTime> FromCalendar(
            DoctorCalendar calendar, 
            int operationStandardTime,
            DateRange[] exclusions)
        {
            var result = new List<OrderTime>();

            // The calendar must have at least one working day; Min and Max throw on an empty
            // sequence.
            var firstStarting = calendar.WorkingDays.Min(r => r.DayRange.Start);
            var lastFinishing = calendar.WorkingDays.Max(r => r.DayRange.End);
                    
            foreach (var wd in calendar.WorkingDays)
            {
                var dayStart = DateTimeFactory.FromDateAndTime(wd.Date, firstStarting, DateTimeKind.Utc);
                var dayEnd = DateTimeFactory.FromDateAndTime(wd.Date, lastFinishing, DateTimeKind.Utc);
                
                // Each step adds the duration and then rounds up to the next :00 or :30. With 20
                // minutes: 8:00, then 8:20 rounds to 8:30, then 8:50 rounds to 9:00. A slot may end
                // at dayEnd.
                for (var startTime = _adjustTime(dayStart); startTime.AddMinutes(operationStandardTime) <= dayEnd; 
                    startTime = _adjustTime(startTime.AddMinutes(operationStandardTime)))
                {
                    var proposedDateSpan = new DateRange(startTime, startTime.AddMinutes(operationStandardTime));
                    
                    var isAvailable =
                        proposedDateSpan.MatchRanges(wd.TimeRanges) &&
                        proposedDateSpan.Start > DateTime.UtcNow &&
                        !proposedDateSpan.HasCollision(exclusions);

                    result.Add(new OrderTime
                    {
                        Time = startTime,
                        IsAvailable = isAvailable
                    });
                }
            }

            return result.Distinct();
        }

        /// <summary>
        /// Rounds a time up to the next full or half hour and leaves times already on :00 or :30
        /// untouched; 10:05 becomes 10:30 and 10:45 becomes 11:00. Seconds are dropped only when
        /// rounding happens, and the result is marked UTC.
        /// </summary>
        private static DateTime _adjustTime(DateTime time)
        {
            var marks = new[] {0, 30};
            if (marks.Contains(time.Minute)) return time;

            var nextMark = marks.FirstOrDefault(i => i > time.Minute);
            if (!marks.Contains(nextMark)) nextMark = marks[0];

            var hour = time.Hour;
            var minute = nextMark;
            if (minute == 0) hour++;

            return new DateTime(time.Year, time.Month, time.Day, hour, minute, 0, DateTimeKind.Utc);
        }
    }
}
