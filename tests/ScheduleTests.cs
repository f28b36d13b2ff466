/*
 * Tests range arithmetic and the scheduling pipeline: hour ranges are subtracted and checked for
 * collision, a weekly schedule plus exclusions becomes a calendar of working days, and that
 * calendar is cut into half-hour slots. The last two tests share one calendar fixture, so changing
 * its entries or exclusions shifts the expected dates and times in both.
 */
using System;
using System.Linq;
using QuariLio.Domain.DoctorSchedule;
using Xunit;
using static QuariLio.Domain.Operation;

namespace QuariLio.Tests
{
    public class ScheduleTests
    {
        /// <summary>
        /// Whole-hour shorthand, so R(9, 12) means 09:00 to 12:00.
        /// </summary>
        private static TimeRange R(int start, int end) => TimeRange.Of(TimeSpan.FromHours(start), TimeSpan.FromHours(end));

        [Fact]
        public void Subtract_CutsTheMiddleOrAnEdgeAndKeepsWhatDoesNotOverlap()
        {
            // Removing 12–13 from 9–17 splits it into two pieces; a subtractor over one edge trims
            // it, a disjoint one leaves it whole, and an identical one leaves nothing.
            Assert.Equal(new[] { R(9, 12), R(13, 17) }, R(9, 17).Subtract(R(12, 13)));
            Assert.Equal(new[] { R(10, 17) }, R(9, 17).Subtract(R(8, 10)));
            Assert.Equal(new[] { R(9, 16) }, R(9, 17).Subtract(R(16, 18)));
            Assert.Equal(new[] { R(9, 17) }, R(9, 17).Subtract(R(18, 19)));
            Assert.Empty(R(9, 10).Subtract(R(9, 10)));
        }

        [Fact]
        public void SubtractAll_RemovesEverySubtractor()
        {
            var pieces = R(8, 17).SubtractAll(new[] { R(9, 10), R(12, 13) });

            // The pieces are sorted first so the test does not depend on the order SubtractAll
            // returns them in.
            Assert.Equal(new[] { R(8, 9), R(10, 12), R(13, 17) }, pieces.OrderBy(p => p.Start));
        }

        [Fact]
        public void CollidesWith_OverlapAndEqualityCollide_TouchingDoesNot()
        {
            Assert.True(R(9, 11).CollidesWith(R(10, 12)));
            Assert.True(R(9, 11).CollidesWith(R(9, 11)));
            Assert.True(R(9, 12).CollidesWith(R(10, 11)));
            // Ranges that only share the 10:00 boundary do not collide, so the end is treated as
            // exclusive.
            Assert.False(R(9, 10).CollidesWith(R(10, 11)));
        }

        // 2030-01-07 is a Monday.
        private static readonly DateTime Monday = new DateTime(2030, 1, 7);

        private static DoctorCalendar BuildCalendar() =>
            DoctorCalendarBuilder.FromSchedule(
                new[]
                {
                    new RegularScheduleEntry { DayOfWeek = DayOfWeek.Monday, OperationCategory = OperationCategory.Red, TimeRange = R(8, 12) },
                    new RegularScheduleEntry { DayOfWeek = DayOfWeek.Monday, OperationCategory = OperationCategory.Green, TimeRange = R(13, 15) }
                },
                new[]
                {
                    new Exclusion { Date = Monday, AllDay = true },
                    new Exclusion { Date = Monday.AddDays(7), Range = R(9, 10) }
                }).Build(Monday, 2, new[] { OperationCategory.Red });

        [Fact]
        public void Build_SkipsAllDayExclusionAndCutsPartialOne()
        {
            var days = BuildCalendar().WorkingDays;

            // The all-day exclusion drops the first Monday, so the two days are the next two
            // Mondays. Only Red ranges are kept, yet DayRange spans 8–15, covering the Green entry
            // too.
            Assert.Equal(new[] { Monday.AddDays(7), Monday.AddDays(14) }, days.Select(d => d.Date));
            Assert.Equal(new[] { R(8, 9), R(10, 12) }, days[0].TimeRanges.OrderBy(r => r.Start));
            Assert.Equal(new[] { R(8, 12) }, days[1].TimeRanges);
            Assert.Equal(R(8, 15), days[0].DayRange);
        }

        [Fact]
        public void FromCalendar_OffersHalfHourSlotsInsideRangesAndOutsideExclusions()
        {
            var secondDay = Monday.AddDays(14);
            var booked = new[] { new DateRange(secondDay.AddHours(10), secondDay.AddHours(10).AddMinutes(30)) };

            var times = OrderTime.FromCalendar(BuildCalendar(), 30, booked).ToList();
            var available = times.Where(t => t.IsAvailable).Select(t => t.Time).ToList();

            // The last slot starts at 14:30, since slots run to the 15:00 end of DayRange.
            Assert.Equal(secondDay.AddHours(14.5), times.Max(t => t.Time));
            Assert.Contains(Monday.AddDays(7).AddHours(8.5), available);
            Assert.DoesNotContain(Monday.AddDays(7).AddHours(9), available);
            // 13:00 lies only in the Green range, which was not requested, so it is unavailable.
            Assert.DoesNotContain(Monday.AddDays(7).AddHours(13), available);
            Assert.Contains(secondDay.AddHours(9.5), available);
            // The booked 10:00–10:30 slot is unavailable, while 9:30, which ends at 10:00, stays
            // open.
            Assert.DoesNotContain(secondDay.AddHours(10), available);
        }
    }
}
