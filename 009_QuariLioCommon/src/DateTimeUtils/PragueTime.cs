using System;

namespace QuariLio.Common.DateTimeUtils
{
    /// <summary>
    /// Times of day between Europe/Prague and UTC, at today's offset.
    /// </summary>
    public static class PragueTime
    {
        private static readonly TimeZoneInfo Prague = TimeZoneInfo.FindSystemTimeZoneById("Europe/Prague");

        private static TimeSpan Offset => Prague.GetUtcOffset(DateTime.UtcNow);

        public static TimeSpan FromPragueToUtc(this TimeSpan time) => Wrap(time - Offset);

        public static TimeSpan FromUtcToPrague(this TimeSpan time) => Wrap(time + Offset);

        private static TimeSpan Wrap(TimeSpan time)
            => TimeSpan.FromTicks(((time.Ticks % TimeSpan.TicksPerDay) + TimeSpan.TicksPerDay) % TimeSpan.TicksPerDay);
    }
}
