using System;

namespace Zendeza.Framework.Calculations.Analysis
{
    public static class Tapering
    {
        /// <summary>
        /// Multiplies, in place, the first n samples of x by a Hann window.
        /// </summary>
        public static void Process(double[] x, int n)
        {
            if (n < 2)
            {
                return;
            }
            for (int i = 0; i < n; i++)
            {
                x[i] *= 0.5 * (1 - Math.Cos(2 * Math.PI * i / (n - 1)));
            }
        }
    }
}
