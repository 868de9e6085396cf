namespace Zendeza.Framework.Calculations.Analysis
{
    public static class Detrending
    {
        /// <summary>
        /// Removes, in place, the least-squares straight line from the first n samples of x.
        /// </summary>
        public static void Process(double[] x, int n)
        {
            if (n < 2)
            {
                if (n == 1)
                {
                    x[0] = 0;
                }
                return;
            }
            double meanT = (n - 1) / 2.0;
            double meanX = 0;
            for (int i = 0; i < n; i++)
            {
                meanX += x[i];
            }
            meanX /= n;
            double covariance = 0, variance = 0;
            for (int i = 0; i < n; i++)
            {
                covariance += (i - meanT) * (x[i] - meanX);
                variance += (i - meanT) * (i - meanT);
            }
            double slope = covariance / variance;
            for (int i = 0; i < n; i++)
            {
                x[i] -= meanX + slope * (i - meanT);
            }
        }
    }
}
