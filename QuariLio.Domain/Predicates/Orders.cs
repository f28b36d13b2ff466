/*
 * Reusable filters and ordering for order queries.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace QuariLio.Domain.Predicates
{
    public static class OrderPredicate
    {
        public static readonly Func<Order, bool> ActiveOrders = (Order o) =>
            o.TimeFinished == null && o.TimeCancelled == null;

        /// <summary>
        /// Same test as Order.IsInside: entered, not finished, not cancelled.
        /// </summary>
        public static readonly Func<Order, bool> Inside = o =>
            o.TimeEntered != null && o.TimeFinished == null && o.TimeCancelled == null;

        public static readonly Func<Order, bool> Waiting = o =>
            o.TimeEntered == null && o.TimeCancelled == null;
    }

    public static class OrderSort
    {
        /// <summary>
        /// Sorts by estimated time and breaks ties by Index; two orders estimated at 10:00 with
        /// indexes 3 and 1 come out 1 then 3.
        /// </summary>
        public static IEnumerable<T> DailyLineSort<T>(this IEnumerable<T> orders)
            where T : Order
        {
            return orders
                .OrderBy(o => o.TimeEstimated)
                .ThenBy(o => o.Index);
        }
    }
}
