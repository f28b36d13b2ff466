/*
 * Expands a weekly schedule into concrete working days. Build walks forward one day at a time from
 * the start date, keeps that weekday's entries in the requested categories and hands them to
 * BuildDateEntry, which drops the day or returns its bookable ranges after applying that date's
 * exclusions. Days that yield nothing are skipped, so the returned calendar holds exactly wantDays
 * entries.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

namespace QuariLio.Domain.DoctorSchedule
{
    public class DoctorCalendarBuilder
    {
        private readonly RegularScheduleEntry[] _schedule;
        private readonly Exclusion[] _exclusions;

        private DoctorCalendarBuilder(RegularScheduleEntry[] schedule, Exclusion[] exclusions)
        {
            _schedule = schedule;
            _exclusions = exclusions;
        }

        public static DoctorCalendarBuilder FromSchedule(RegularScheduleEntry[] schedule)
        {
            return new DoctorCalendarBuilder(schedule, new Exclusion[] { });
        }

        public static DoctorCalendarBuilder FromSchedule(RegularScheduleEntry[] schedule, Exclusion[] exclusions)

        {
            return new DoctorCalendarBuilder(schedule, exclusions);
        }

        /// <summary>
        /// Returns null when no entry matches the categories or an all-day exclusion covers the
        /// date. Exclusions match by exact DateTime equality, so their time of day must equal that
        /// of the dates Build produces.
        /// </summary>
        private DateEntry BuildDateEntry(ImmutableArray<RegularScheduleEntry> scheduleEntries,
            DateTime date, ImmutableArray<TimeRange> dailyRanges)
        {
            if (scheduleEntries.Length == 0)
                return null;
            
            var exclusions = _exclusions
                .Where(e => e.Date == date)
                .ToImmutableArray();

            if (exclusions.Any(e => e.AllDay)) return null;

            var partialExclusions = exclusions.Where(e => !e.AllDay).ToImmutableArray();

            var ranges = scheduleEntries
                .Select(d => d.TimeRange)
                .ToImmutableArray();

            var timeRanges = new List<TimeRange>();
            // Each scheduled range is replaced by the pieces SubtractAll leaves after removing
            // every partial exclusion; with none, ranges stay whole.
            if (partialExclusions.Length > 0)
            {
                foreach (var timeRange in ranges)
                {
                    timeRanges.AddRange(timeRange
                        .SubtractAll(partialExclusions.Select(e => e.Range).ToArray()));
                }
            }
            else
            {
                timeRanges.AddRange(ranges);
            }

            // DayRange spans the earliest start to the latest end over all of the weekday's
            // entries, whatever their category; dailyRanges is never empty here since the matched
            // entries were drawn from it.
            return new DateEntry
            {
                Date = date,
                DayRange = TimeRange.Of(dailyRanges.Min(d => d.Start), dailyRanges.Max(d => d.End)),
                TimeRanges = timeRanges.Distinct().ToArray()
            };
        }

        /// <summary>
        /// Example: Red entries on Monday and Wednesday, categories [Red], wantDays 3, starting on
        /// a Monday: the calendar holds that Monday, Wednesday and the next Monday.
        /// </summary>
        public DoctorCalendar Build(DateTime startDate, int wantDays, Operation.OperationCategory[] categories)
        {
            var dateEntries = new List<DateEntry>();
            
            int i = 0;
            while (true)
            {
                var currentDate = startDate.AddDays(i);
                var dayOfWeek = currentDate.DayOfWeek;
                
                var day = _schedule.Where(s => s.DayOfWeek == dayOfWeek).ToImmutableArray();

                var dayRanges = day.Select(d => d.TimeRange).ToImmutableArray();
                var categoryEntries = day
                    .Where(s => categories.Contains(s.OperationCategory))
                    .ToImmutableArray();

                var dateEntry = BuildDateEntry(categoryEntries, currentDate, dayRanges);
                if (dateEntry != null)
                {
                    dateEntries.Add(dateEntry);
                }

                if (dateEntries.Count == wantDays)
                {
                    break;
                }

                ++i;
            }

            return DoctorCalendar.Create(dateEntries.ToArray());
        }
    }
}
