/*
 * Recomputes estimated start times for a line of orders. ActiveOrdersIterator sorts the
 * unfinished, uncancelled orders into the one inside, fixed-time orders and floating orders, and
 * hands them out one at a time. Adjust runs a clock from the current minute through them, setting
 * each estimate to the clock and moving the clock to that order's estimated finish. Orders whose
 * estimate changed collect in ToBeUpdated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuariLio.Common.DateTimeUtils;
using Microsoft.Extensions.Logging;

namespace QuariLio.Domain
{
    public class Line<T>
    {
        private readonly ILogger<T> _logger;
        private readonly Order[] _line;
        private readonly ActiveOrdersIterator _lineIterator;

        private readonly List<Order> _toBeUpdated = new List<Order>();
        public IEnumerable<Order> ToBeUpdated => _toBeUpdated.ToArray();

        public Line(ILogger<T> logger, IEnumerable<Order> line)
        {
            _logger = logger;
            _line = line.ToArray();
            _lineIterator = new ActiveOrdersIterator(_line);
        }

        /// <summary>
        /// Example: at 10:00, an order entered at 9:50 taking 20 minutes moves the clock to 10:10;
        /// a floating order estimated 10:30 taking 15 minutes is then set to 10:10, and the clock
        /// moves to 10:25.
        /// </summary>
        public void Adjust()
        {
            if (_line.Length == 0) return;

            var clock = DateTime.UtcNow.Trim(DateTimePrecision.Minute);
            while (true)
            {
                var current = _lineIterator.ReadNext(clock);
                if (current == null)
                    break;

                if (current.IsInside())
                {
                    clock = current.ComputeFinishTimeEstimation();
                    continue;
                }

                // A fixed-time order never starts before its requested time.
                var newTime = current.IsTimeFixed && clock < current.TimeRequested ? current.TimeRequested : clock;
                _logger.LogInformation($"Computed new estimation for {current.Id} to {newTime}.");
                // Nothing is written if the estimate is unchanged.
                if (current.TimeEstimated == newTime)
                {
                    clock = current.ComputeFinishTimeEstimation();
                    continue;
                }

                _logger.LogInformation($"Assigning new estimation for order {current.Id}.");
                current.TimeEstimated = newTime;
                _toBeUpdated.Add(current);

                clock = current.ComputeFinishTimeEstimation();
            }
        }
    }

    public class ActiveOrdersIterator
    {
        private readonly List<Order> _inside;
        private readonly List<Order> _fixedOrders;
        private readonly List<Order> _floatingOrders;

        public ActiveOrdersIterator(IEnumerable<Order> orders)
        {
            var list = orders
                .Where(o => !o.TimeFinished.HasValue &&
                            !o.TimeCancelled.HasValue)
                .ToList();

            _inside = list.Where(o => o.TimeEntered.HasValue).ToList();
            // At most one order may be inside at a time.
            if (_inside?.Count > 1)
                throw new InvalidOperationException("Only one order should be inside.");

            _fixedOrders = list
                .Where(o => !o.TimeEntered.HasValue && o.IsTimeFixed)
                .OrderBy(o => o.TimeEstimated)
                .ToList();

            _floatingOrders = list.Where(o => !o.TimeEntered.HasValue && !o.IsTimeFixed)
                .OrderBy(o => o.TimeEstimated).ToList();
        }

        /// <summary>
        /// Hands out the inside order first. After that, the earliest floating order goes before
        /// the earliest fixed one only if, started at prevFinishEstimation, it finishes before the
        /// fixed order's estimate: with prev 10:00 and fixed at 10:30, a 20-minute order (10:20)
        /// goes first and a 40-minute one doesn't. Without a floating order the lifted comparison
        /// is false and the fixed one comes out; null means none are left.
        /// </summary>
        public Order ReadNext(DateTime prevFinishEstimation)
        {
            if (_inside?.Count > 0)
                return _inside.PopFirst();

            var nextFixed = _fixedOrders.FirstOrDefault();
            if (nextFixed == null)
                return _floatingOrders.PopFirst();

            var floatingOrder = _floatingOrders.FirstOrDefault();
            var proposedEstimate = floatingOrder?.ComputeFinishTimeEstimation(prevFinishEstimation);
            if (proposedEstimate < nextFixed.TimeEstimated)
                return _floatingOrders.PopFirst();

            return _fixedOrders.PopFirst();
        }
    }

    internal static class OrderListExtensions
    {
        /// <summary>
        /// Null for a null or empty list; otherwise removes and returns the first order.
        /// </summary>
        public static Order PopFirst(this List<Order> orders)
        {
            var first = orders?.FirstOrDefault();
            if (first == null)
                return null;

            orders.RemoveAt(0);
            return first;
        }
    }
}
