using System;
using System.Collections.Generic;
using System.Linq;

namespace Zendeza.Framework.Utility
{
    public static class ValueExtensions
    {
        public static T CoerceValue<T>(this T value, T min, T max) where T : IComparable<T>
        {
            if (value.CompareTo(min) < 0)
            {
                return min;
            }
            return value.CompareTo(max) > 0 ? max : value;
        }

        /// <summary>
        /// Bounds a pixel size or position to [0, max].
        /// </summary>
        public static T CoerceValue<T>(this T value, T max) where T : IComparable<T>
        {
            return value.CoerceValue(default(T), max);
        }

        /// <summary>
        /// True when value lies in the closed interval [min, max].
        /// </summary>
        public static bool BetweenClose<T>(this T value, T min, T max) where T : IComparable<T>
        {
            return value.CompareTo(min) >= 0 && value.CompareTo(max) <= 0;
        }

        public static bool In<T>(this T value, params T[] values)
        {
            return values.Contains(value);
        }
    }
}
