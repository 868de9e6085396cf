namespace Zendeza.Framework.Calculations.Analysis
{
    public static class Coherence
    {
        /// <summary>
        /// Mean, over the bins of the band [fLow, fHigh], of the magnitude-squared coherence
        /// |Sxy|^2 / (Sxx * Syy), from spectra averaged over epochs (0 .. 1).
        /// </summary>
        public static double Process(double[] psdX, double[] psdY, double[] psdXY, double df, double fLow, double fHigh)
        {
            int first = System.Math.Max(0, (int)System.Math.Ceiling(fLow / df - 1e-9));
            int last = System.Math.Min(psdXY.Length - 1, (int)System.Math.Floor(fHigh / df + 1e-9));
            double sum = 0;
            int count = 0;
            for (int k = first; k <= last; k++)
            {
                double denominator = psdX[k] * psdY[k];
                if (denominator > 0)
                {
                    sum += psdXY[k] * psdXY[k] / denominator;
                    count++;
                }
            }
            return count == 0 ? 0 : sum / count;
        }
    }
}
