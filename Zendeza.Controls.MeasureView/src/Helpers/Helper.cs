/*
 * Maps between sample indices and times over an interval, spacing the samples evenly with both
 * ends included, and formats a measured value followed by its unit text.
 */
using System;
using Zendeza.Domain.ExtensionMethods;
using Zendeza.Domain.Types;

namespace Zendeza.Controls.Measure.Helpers
{
    public enum VoltageUnitDivisor
    {
        MicroVolt
    }

    public static class Helper
    {
        /// <summary>Time of sample index of count samples spread evenly from left to right (both included).</summary>
        public static DateTime IndexToPosition(DateTime left, DateTime right, int index, int count)
        {
            // With fewer than two samples there is no spacing, so every index maps to left.
            if (count < 2)
            {
                return left;
            }
            // Ticks are multiplied before dividing to keep precision; e.g. left..left+1 s with 5
            // samples puts index 2 at left+0.5 s.
            return left + TimeSpan.FromTicks((right - left).Ticks * index / (count - 1));
        }

        /// <summary>Nearest sample index of time t; the inverse of IndexToPosition.</summary>
        public static int PositionToIndex(DateTime left, DateTime right, DateTime t, int count)
        {
            long span = (right - left).Ticks;
            if (count < 2 || span <= 0)
            {
                return 0;
            }
            // Rounds to the nearest sample; the clamp maps times outside the interval to the first
            // or last index.
            var index = (int)Math.Round((double)(t - left).Ticks * (count - 1) / span);
            return Math.Max(0, Math.Min(count - 1, index));
        }

        public static string FormatValue(double value, UnitOfMeasure unitOfMeasure)
        {
            return $"{value:0.##} {UnitOfMeasureToString(unitOfMeasure, VoltageUnitDivisor.MicroVolt)}";
        }

        public static string UnitOfMeasureToString(UnitOfMeasure unitOfMeasure, VoltageUnitDivisor divisor)
        {
            return unitOfMeasure.GetString();
        }
    }
}
