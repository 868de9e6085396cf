/*
 * Closed intervals that sort by Min and then by Max. Clamp gives the overlap of two ranges, and
 * Invert uses Clamp and that sort order to list the gaps a set of ranges leaves inside an overall
 * range.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Zendeza.Framework.Utility
{
    /// <summary>
    /// Closed interval [Min, Max].
    /// </summary>
    [DataContract]
    public class Range<T> : IComparable<Range<T>> where T : IComparable<T>
    {
        public Range(T min, T max)
        {
            Min = min;
            Max = max;
        }

        [DataMember]
        public T Min { get; private set; }

        [DataMember]
        public T Max { get; private set; }

        /// <summary>
        /// The part of this range that lies inside other, or null when they do not overlap.
        /// </summary>
        public Range<T> Clamp(Range<T> other)
        {
            if (other == null)
            {
                return null;
            }
            // The overlap takes the larger of the two minimums and the smaller of the two
            // maximums. For example, [2,8] clamped to [5,10] gives [5,8], while [2,4] and [5,10]
            // give min 5 above max 4, so the result is null.
            var min = Min.CompareTo(other.Min) >= 0 ? Min : other.Min;
            var max = Max.CompareTo(other.Max) <= 0 ? Max : other.Max;
            return min.CompareTo(max) <= 0 ? new Range<T>(min, max) : null;
        }

        public int CompareTo(Range<T> other)
        {
            if (other == null)
            {
                // A null range sorts before any other range.
                return 1;
            }
            var result = Min.CompareTo(other.Min);
            return result != 0 ? result : Max.CompareTo(other.Max);
        }

        public override string ToString()
        {
            return string.Format("{0} - {1}", Min, Max);
        }
    }

    public static class RangeExtensions
    {
        /// <summary>
        /// The parts of overall that none of the ranges covers.
        /// </summary>
        public static IEnumerable<Range<T>> Invert<T>(this IEnumerable<Range<T>> ranges, Range<T> overall) where T : IComparable<T>
        {
            var current = overall.Min;
            // Ranges outside overall clamp to null and are dropped. In the sorted walk, current
            // holds the furthest end covered so far, so an overlapping or nested range never moves
            // it back. For example, overall [0,10] with [2,4] and [3,6] yields [0,2] and then
            // [6,10].
            foreach (var range in ranges.Select(r => r.Clamp(overall)).Where(r => r != null).OrderBy(r => r))
            {
                if (range.Min.CompareTo(current) > 0)
                {
                    yield return new Range<T>(current, range.Min);
                }
                if (range.Max.CompareTo(current) > 0)
                {
                    current = range.Max;
                }
            }
            if (current.CompareTo(overall.Max) < 0)
            {
                yield return new Range<T>(current, overall.Max);
            }
        }
    }
}
