using System;

namespace Zendeza.Framework.Graphics.Converters
{
    /// <summary>
    /// Converts between ADC values and physical values: a step of the logic range is
    /// (physicMax - physicMin) / (logicMax - logicMin + 1), and logicGnd is zero.
    /// </summary>
    public class SignalAdcConverter
    {
        private readonly int logicMin;
        private readonly int logicMax;
        private readonly int logicGnd;
        private readonly double step;

        public SignalAdcConverter(int logicMin, int logicMax, int logicGnd, decimal physicMin, decimal physicMax)
        {
            this.logicMin = logicMin;
            this.logicMax = logicMax;
            this.logicGnd = logicGnd;
            step = (double)((physicMax - physicMin) / ((long)logicMax - logicMin + 1));
        }

        /// <summary>
        /// ADC values of physical values, rounded and kept inside the logic range.
        /// </summary>
        public int[] ConvertBack(double[] values)
        {
            var result = new int[values.Length];
            for (int i = 0; i < values.Length; i++)
            {
                var raw = Math.Round(values[i] / step) + logicGnd;
                result[i] = (int)Math.Max(logicMin, Math.Min(logicMax, raw));
            }
            return result;
        }
    }
}
