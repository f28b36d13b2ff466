using System;

namespace QuariLio.Common.DateTimeUtils
{
    /// <summary>
    /// Times between Europe/Prague and UTC; times of day at today's offset.
    /// </summary>
    public static class PragueTime
    {
        private static readonly TimeZoneInfo Prague = TimeZoneInfo.FindSystemTimeZoneById("Europe/Prague");

        private static TimeSpan Offset => Prague.GetUtcOffset(DateTime.UtcNow);

        public static TimeSpan FromPragueToUtc(this TimeSpan time) => Wrap(time - Offset);

        public static TimeSpan FromUtcToPrague(this TimeSpan time) => Wrap(time + Offset);

        public static DateTime FromUtcToPrague(this DateTime time)
            => TimeZoneInfo.ConvertTimeFromUtc(DateTime.SpecifyKind(time, DateTimeKind.Utc), Prague);

        private static TimeSpan Wrap(TimeSpan time)
            => TimeSpan.FromTicks(((time.Ticks % TimeSpan.TicksPerDay) + TimeSpan.TicksPerDay) % TimeSpan.TicksPerDay);
    }
}
