using System;

namespace Zendeza.Framework.Utility
{
    public static class Base2
    {
        /// <summary>
        /// Logarithm in base 2 (e.g. the resolution bits of a range of ADC values).
        /// </summary>
        public static double Log(long value)
        {
            return Math.Log(value, 2);
        }
    }
}
