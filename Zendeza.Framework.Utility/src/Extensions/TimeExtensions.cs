using System;

namespace Zendeza.Framework.Utility
{
    /// <summary>
    /// Conversions between durations and sample counts.
    /// </summary>
    public static class TimeExtensions
    {
        public static long ToSamples(this TimeSpan time, long samplingFrequency)
        {
            return (long)Math.Round(time.Ticks * (double)samplingFrequency / TimeSpan.TicksPerSecond, MidpointRounding.AwayFromZero);
        }

        public static long ToSamples(this TimeSpan time, TimeSpan samplingPeriod)
        {
            return (long)Math.Round((double)time.Ticks / samplingPeriod.Ticks, MidpointRounding.AwayFromZero);
        }

        public static TimeSpan ToTimeSpan(this long samples, long samplingFrequency)
        {
            return TimeSpan.FromTicks((long)Math.Round(samples * (double)TimeSpan.TicksPerSecond / samplingFrequency, MidpointRounding.AwayFromZero));
        }

        public static TimeSpan ToTimeSpan(this int samples, long samplingFrequency)
        {
            return ((long)samples).ToTimeSpan(samplingFrequency);
        }

        public static TimeSpan ToTimeSpan(this long samples, TimeSpan samplingPeriod)
        {
            return TimeSpan.FromTicks(samples * samplingPeriod.Ticks);
        }

        /// <summary>
        /// Duration of a multiplexed buffer: its length divided by the bytes of one sample of all channels.
        /// </summary>
        public static TimeSpan ToTimeSpan(this byte[] buffer, int samplingFrequency, long multiplexer)
        {
            return (buffer.Length / multiplexer).ToTimeSpan(samplingFrequency);
        }

        /// <summary>
        /// Horizontal size, in pixels of a control width, of an interval on a page of the given length.
        /// </summary>
        public static double ToX(this TimeSpan time, double width, TimeSpan pageLength)
        {
            return pageLength.Ticks == 0 ? 0 : width * time.Ticks / pageLength.Ticks;
        }
    }
}
