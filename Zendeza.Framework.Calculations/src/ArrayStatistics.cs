using System;

namespace Zendeza.Framework.Calculations
{
    public static class ArrayStatistics
    {
        /// <summary>
        /// Largest, smallest and mean value of a signal (zeros for an empty one).
        /// </summary>
        public static (double max, double min, double avg) MaxMinAvg(this double[] values)
        {
            if (values == null || values.Length == 0)
            {
                return (0, 0, 0);
            }
            double max = double.MinValue, min = double.MaxValue, sum = 0;
            foreach (var value in values)
            {
                max = Math.Max(max, value);
                min = Math.Min(min, value);
                sum += value;
            }
            return (max, min, sum / values.Length);
        }
    }
}
