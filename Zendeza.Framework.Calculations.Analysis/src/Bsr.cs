using System;

namespace Zendeza.Framework.Calculations.Analysis
{
    /// <summary>
    /// Burst suppression ratio: the percentage of an epoch spent in suppression, a suppression
    /// being a run of at least a window of samples whose amplitude stays below the threshold.
    /// </summary>
    public class Bsr
    {
        private double threshold;
        private double windowSamples;

        public double Value { get; private set; }

        public void Init(double threshold, double windowSamples)
        {
            this.threshold = threshold;
            this.windowSamples = windowSamples;
            Value = 0;
        }

        public void Process(double[] x, int n)
        {
            if (n <= 0)
            {
                Value = 0;
                return;
            }
            int suppressed = 0, run = 0;
            for (int i = 0; i < n; i++)
            {
                if (Math.Abs(x[i]) < threshold)
                {
                    run++;
                }
                else
                {
                    suppressed += run >= windowSamples ? run : 0;
                    run = 0;
                }
            }
            suppressed += run >= windowSamples ? run : 0;
            Value = 100.0 * suppressed / n;
        }
    }
}
