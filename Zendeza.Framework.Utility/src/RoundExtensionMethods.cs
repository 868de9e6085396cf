/*
 * Rounds decimal and double values to a given number of decimal places, with midpoints rounded
 * away from zero rather than by Math.Round's default to-even rule, so 2.5 gives 3 and -2.5 gives
 * -3.
 */
using System;

namespace Zendeza.Framework.Utility
{
    public static class RoundExtensionMethods
    {
        /// <summary>
        /// 新版四舍五入扩展方法
        /// </summary>
        /// <param name="value">要操作的值</param>
        /// <param name="decimals">保留小数位数</param>
        public static decimal Round(this decimal value, int decimals = 0)
        {
            return Math.Round(value, decimals, MidpointRounding.AwayFromZero);
        }
        /// <summary>
        /// 新版四舍五入扩展方法
        /// </summary>
        /// <param name="value">要操作的值</param>
        /// <param name="digits">保留小数位数</param>
        public static double Round(this double value, int digits = 0)
        {
            // A double such as 2.675 is not stored exactly, so it may round down despite the
            // midpoint rule.
            return Math.Round(value, digits, MidpointRounding.AwayFromZero);
        }
    }
}
