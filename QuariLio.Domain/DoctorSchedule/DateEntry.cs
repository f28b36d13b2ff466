/*
 * One calendar day: its overall working span and the ranges offered that day.
 */
using System;

namespace QuariLio.Domain.DoctorSchedule
{
    public class DateEntry
    {
        public DateTime Date { get; set; }
        public TimeRange DayRange { get; set; }
        public TimeRange[] TimeRanges { get; set; }
    }
}
