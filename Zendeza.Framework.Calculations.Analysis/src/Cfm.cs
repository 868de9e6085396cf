using System;

namespace Zendeza.Framework.Calculations.Analysis
{
    /// <summary>
    /// Cerebral function monitor (amplitude-integrated EEG): the signal is cut into one-second
    /// segments and the peak-to-peak amplitude of each is taken; Min and Max are the lower and
    /// upper margins of those amplitudes. Segments above the threshold (artefacts) or not above
    /// the limit (flat, disconnected) are left out.
    /// </summary>
    public class Cfm
    {
        private double threshold;
        private double limit;
        private int segmentSamples = 1;

        public double Min { get; private set; }
        public double Max { get; private set; }

        public void Init(double threshold, double limit)
        {
            this.threshold = threshold;
            this.limit = limit;
            Min = 0;
            Max = 0;
        }

        public void Setup(int samplingFrequency)
        {
            segmentSamples = Math.Max(1, samplingFrequency);
        }

        public void Process(double[] x, int n)
        {
            double min = double.MaxValue, max = double.MinValue;
            for (int start = 0; start + segmentSamples <= n; start += segmentSamples)
            {
                double low = double.MaxValue, high = double.MinValue;
                for (int i = start; i < start + segmentSamples; i++)
                {
                    low = Math.Min(low, x[i]);
                    high = Math.Max(high, x[i]);
                }
                double amplitude = high - low;
                if (amplitude > threshold || amplitude <= limit && limit > 0)
                {
                    continue;
                }
                min = Math.Min(min, amplitude);
                max = Math.Max(max, amplitude);
            }
            Min = min == double.MaxValue ? 0 : min;
            Max = max == double.MinValue ? 0 : max;
        }
    }
}
