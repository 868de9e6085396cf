using System;

namespace Zendeza.Framework.Calculations.Analysis
{
    public static class Rectify
    {
        /// <summary>
        /// New array with the absolute values of the first n samples of x.
        /// </summary>
        public static double[] Process(double[] x, int n)
        {
            var result = new double[n];
            for (int i = 0; i < n; i++)
            {
                result[i] = Math.Abs(x[i]);
            }
            return result;
        }
    }
}
