/*
 * Flattens every working day's time ranges into absolute DateRanges, adding each range's start and
 * end offsets to that day's date.
 */
using System.Collections.Generic;
using System.Linq;

namespace QuariLio.Domain.DoctorSchedule
{
    public static class DoctorCalendarExtensions
    {
        public static IEnumerable<DateRange> GetTimeRangesAsDateTime(this DoctorCalendar calendar) =>
            calendar.WorkingDays.SelectMany(day => day.TimeRanges,
                (day, r) => new DateRange(day.Date.Add(r.Start), day.Date.Add(r.End)));
    }
}
