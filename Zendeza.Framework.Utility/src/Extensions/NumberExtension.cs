using System;

namespace Zendeza.Framework.Utility
{
    /// <summary>
    /// Bounds for pixel values, times and intervals, as the trace view and its drawers use them.
    /// </summary>
    public static class NumberExtension
    {
        /// <summary>The value held within [min, max].</summary>
        public static double CoerceValue(double value, double min, double max)
        {
            return value < min ? min : value > max ? max : value;
        }

        /// <summary>The value held within [0, max].</summary>
        public static double CoerceValue(double value, double max)
        {
            return CoerceValue(value, 0, max);
        }

        /// <summary>True when the time lies in [begin, end].</summary>
        public static bool Inside(this DateTime value, DateTime begin, DateTime end)
        {
            return value >= begin && value <= end;
        }

        /// <summary>
        /// The begin of an interval of the given length moved so that the whole interval lies within [min, max]
        /// (at min when the interval is longer than that range).
        /// </summary>
        public static DateTime CoerceInterval(this DateTime begin, TimeSpan length, DateTime min, DateTime max)
        {
            if (begin > max - length)
                begin = max - length;
            return begin < min ? min : begin;
        }

        public static TimeSpan Divide(this TimeSpan value, double divisor)
        {
            return TimeSpan.FromTicks((long)(value.Ticks / divisor));
        }

        /// <summary>The time span without its fraction of a second (rounded down).</summary>
        public static TimeSpan FloorToSecond(this TimeSpan value)
        {
            return TimeSpan.FromSeconds(Math.Floor(value.TotalSeconds));
        }
    }
}
