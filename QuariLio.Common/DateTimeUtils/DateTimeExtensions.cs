using System;

namespace QuariLio.Common.DateTimeUtils
{
    public enum DateTimePrecision
    {
        Minute
    }

    public static class DateTimeExtensions
    {
        /// <summary>
        /// Drops everything below the precision; the Kind stays.
        /// </summary>
        public static DateTime Trim(this DateTime value, DateTimePrecision precision)
        {
            var ticks = precision switch
            {
                DateTimePrecision.Minute => TimeSpan.TicksPerMinute,
                _ => throw new ArgumentOutOfRangeException(nameof(precision))
            };
            return new DateTime(value.Ticks - value.Ticks % ticks, value.Kind);
        }
    }

    public static class Time
    {
        public static TimeSpan At(int hours, int minutes) => new TimeSpan(hours, minutes, 0);
    }

    public static class DateTimeFactory
    {
        public static DateTime FromDateAndTime(DateTime date, TimeSpan time, DateTimeKind kind)
            => DateTime.SpecifyKind(date.Date.Add(time), kind);
    }
}
