using System;
using Microsoft.Extensions.Logging.Abstractions;
using QuariLio.Common.DateTimeUtils;
using QuariLio.Domain;
using Xunit;

namespace QuariLio.Tests
{
    public class LineTests
    {
        private static Order NewOrder(DateTime estimated, int minutes, bool isFixed) => new Order
        {
            Id = Guid.NewGuid(),
            TimeRequested = estimated,
            TimeEstimated = estimated,
            IsTimeFixed = isFixed,
            Operation = Order.OperationInfo.WithTime(minutes)
        };

        [Fact]
        public void Adjust_PutsShortFloatingOrderBeforeFixedOneAndLongOneAfterIt()
        {
            var now = DateTime.UtcNow.Trim(DateTimePrecision.Minute);
            var shortFloating = NewOrder(now.AddMinutes(-30), 10, false);
            var longFloating = NewOrder(now.AddMinutes(-20), 100, false);
            var fixedOrder = NewOrder(now.AddMinutes(60), 10, true);

            var line = new Line<LineTests>(NullLogger<LineTests>.Instance, new[] { fixedOrder, longFloating, shortFloating });
            line.Adjust();
            var clock = shortFloating.TimeEstimated;

            Assert.InRange(clock, now, now.AddMinutes(1));
            Assert.Equal(now.AddMinutes(60), fixedOrder.TimeEstimated);
            Assert.Equal(fixedOrder.TimeEstimated.AddMinutes(10), longFloating.TimeEstimated);
            Assert.Equal(new[] { shortFloating, longFloating }, line.ToBeUpdated);

            var delayedFixed = NewOrder(now.AddMinutes(30), 10, true);
            delayedFixed.TimeEstimated = now.AddMinutes(50);
            new Line<LineTests>(NullLogger<LineTests>.Instance, new[] { delayedFixed }).Adjust();
            Assert.Equal(now.AddMinutes(30), delayedFixed.TimeEstimated);
        }
    }
}
