/*
 * Blocks a time range on one date, or the whole date when AllDay.
 */
using System;

namespace QuariLio.Domain.DoctorSchedule
{
    public class Exclusion
    {
        public DateTime Date { get; set; }
        public TimeRange Range { get; set; }
        public bool AllDay { get; set; }
    }
}
