/*
 * A weekly recurring block of time on one weekday, reserved for one operation category.
 */
using System;

namespace QuariLio.Domain.DoctorSchedule
{
    public class RegularScheduleEntry
    {
        public Operation.OperationCategory OperationCategory { get; set; }
        public DayOfWeek DayOfWeek { get; set; }
        public TimeRange TimeRange { get; set; }
    }
}
