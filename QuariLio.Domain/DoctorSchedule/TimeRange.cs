using System;
using System.Collections.Generic;
using System.Linq;

namespace QuariLio.Domain.DoctorSchedule
{
    /// <summary>
    /// Value object based range representation. This is to prevent any alterations after the object is created
    /// </summary>
    public class TimeRange
    {
        /// <summary>
        /// This constructor leaves both bounds at TimeSpan.Zero and skips the start-before-end
        /// check that Of enforces.
        /// </summary>
        public TimeRange()
        {
            
        }
        
        /// <summary>
        /// Gets the start of the time frame
        /// </summary>
        public TimeSpan Start { get; private set; }
        
        /// <summary>
        /// Gets the end of the time frame
        /// </summary>
        public TimeSpan End { get; private set; }
        
        /// <summary>
        /// Creates a new TimeRange instance
        /// </summary>
        /// <param name="start">Start of the range</param>
        /// <param name="end">End of the range</param>
        /// <returns>New time range</returns>
        public static TimeRange Of(TimeSpan start, TimeSpan end)
        {
            // Ranges must be non-empty, so start must be strictly before end. Equal or reversed
            // bounds produce null instead of throwing, and callers have to handle that.
            if (start >= end)
            {
                return null;
            }
            
            // The object initializer can set the private setters only from inside this class, so
            // after this point the bounds cannot change.
            return new TimeRange
            {
                Start = start,
                End = end
            };
        }
        
        /// <summary>
        /// Takes a service time, and provides the remaining available times accordingly
        /// </summary>
        /// <param name="other">The dr. service time to remove</param>
        /// <returns>The available times for a doctor or resource</returns>
        public TimeRange[] Subtract(TimeRange other)
        {
            // Our value is totally consumed by "other"
            if (Start > other.Start && End < other.End)
            {
                return new TimeRange[] { };
            }
            
            // The time frames are not conflicting, don't change the result
            if (End < other.Start || Start > other.End)
            {
                // Ranges that only touch fall through to the later branches, where Of can return
                // null for a zero-length piece.
                return new[] { Of(Start, End) };
            }
            
            // Re-arrange the schedule accordingly
            if (Start < other.Start && End > other.End)
            {
                // When other lies inside this range, two pieces remain. For 09:00-17:00 minus
                // 12:00-13:00 the result is 09:00-12:00 and 13:00-17:00.
                return new[] { Of(Start, other.Start), Of(other.End, End) }; // One free append the other part
            }
            // If we are consumed from one side, return only a single value
            else if (Start >= other.Start)
            {
                // Other covers our start. When both ends coincide, nothing remains on the right
                // side.
                if (other.End != End) // Some dates are left from our original schedule, return the right side
                {
                    return new[] {Of(other.End, End)}; // One free append the other part
                }

                return new TimeRange[] { }; // We are completely free appended :(
            }
         
            // The schedule overlaps the end of our event, yield everything on the left side.
            return new[] { Of(Start, other.Start) };
        }
        
        /// <summary>
        /// Checks whether a  timerange collides with another one
        /// </summary>
        /// <param name="other">Range to check</param>
        /// <returns>Result</returns>
        public bool CollidesWith(TimeRange other)
        {
            // This condition holds when our start lies strictly inside other.
            if (Start > other.Start && Start < other.End)
            {
                return true;
            }
            
            if (End > other.Start && End < other.End)
            {
                return true;
            }
            
            // Containment uses inclusive bounds, so equal ranges count as colliding.
            if (Start <= other.Start && End >= other.End)
            {
                return true;
            }
            
            if (Start > other.Start && End < other.End)
            {
                return true;
            }

            return false;
        }

        public TimeRange[] SubtractAll(TimeRange[] subtractors)
        {
            // Start by inserting the whole range as an array.
            var ranges = new List<TimeRange>
            {
                Of(Start, End)
            }; 
            
         
            // Repeat until no conflicts are left
            var foundConflicts = true;
            
            // Each pass splits at most one range, and the loop repeats until no remaining range
            // collides with any subtractor.
            while (foundConflicts)
            {
                foundConflicts = false;
                foreach (var availValue in ranges)
                {
                    foreach (var scheduleValue in subtractors)
                    {
                        // Do the calculations only if they're colliding
                        if (availValue.CollidesWith(scheduleValue))
                        {
                            // The list is modified inside the foreach, so both loops must exit
                            // before enumeration continues. Otherwise the enumerator throws.
                            foundConflicts = true;
                            
                            // Remove the main item
                            ranges.Remove(availValue); // Remove the existing schedule
                            // Of may yield null for zero-length pieces, so nulls are filtered out
                            // before they are added.
                            ranges.AddRange(availValue.Subtract(scheduleValue).Where(s => s != null));
                            
                            // Break is necessary because we'd rather calculate & write range by range instead of many
                            break;
                        }
                    }

                    if (foundConflicts)
                    {
                        // Break on the outer foreach if we still found conflicts
                        break;
                    }
                }
            }
            
            // Pieces come out in the order they were produced, not sorted by start.
            return ranges.ToArray();
        }

        public override bool Equals(object? obj)
        {
            if (obj is TimeRange t)
            {
                // Ranges are compared by value, meaning two ranges are equal when both bounds
                // match.
                return Start.Equals(t.Start) && End.Equals(t.End);
            }
            return false;
        }

        protected bool Equals(TimeRange other)
        {
            return Start.Equals(other.Start) && End.Equals(other.End);
        }

        public override int GetHashCode()
        {
            // The hash is built from the same two fields as Equals, so equal ranges produce equal
            // hashes.
            return HashCode.Combine(Start, End);
        }
    }
}
