using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Zendeza.Framework.Utility
{
    public static class ArrayExtensions
    {
        /// <summary>
        /// Index of the element nearest to value (the first one on a tie), or -1 for an empty array.
        /// </summary>
        public static int FindNearestIndex(this decimal[] values, decimal value)
        {
            int result = -1;
            decimal best = decimal.MaxValue;
            for (int i = 0; i < values.Length; i++)
            {
                var distance = Math.Abs(values[i] - value);
                if (distance < best)
                {
                    best = distance;
                    result = i;
                }
            }
            return result;
        }

        /// <summary>
        /// Difference between the largest and the smallest of count samples from start.
        /// </summary>
        public static double PeakToPeak(this double[] data, int start, int count)
        {
            if (count <= 0)
            {
                return 0;
            }
            double min = double.MaxValue, max = double.MinValue;
            for (int i = start; i < start + count; i++)
            {
                min = Math.Min(min, data[i]);
                max = Math.Max(max, data[i]);
            }
            return max - min;
        }

        /// <summary>
        /// Appends, channel by channel, the samples of other to those of first.
        /// </summary>
        public static List<int[]> ConcatenateArrays(this List<int[]> first, List<int[]> other)
        {
            return first.Select((a, i) => a.Concat(other[i]).ToArray()).ToList();
        }

        public static List<double[]> ConcatenateArrays(this List<double[]> first, List<double[]> other)
        {
            return first.Select((a, i) => a.Concat(other[i]).ToArray()).ToList();
        }

        public static T[][] ConcatenateArrayOfArrays<T>(this T[][] first, T[][] other)
        {
            return first.Select((a, i) => a.Concat(other[i]).ToArray()).ToArray();
        }

        /// <summary>
        /// ANSI bytes of text, cut or padded with NUL to length.
        /// </summary>
        public static byte[] TrimStringToAnsiByteArray(this string text, int length)
        {
            var result = new byte[length];
            var bytes = Encoding.Default.GetBytes(text ?? string.Empty);
            Array.Copy(bytes, result, Math.Min(bytes.Length, length));
            return result;
        }

        /// <summary>
        /// ANSI text up to the first NUL, trimmed.
        /// </summary>
        public static string AnsiByteArrayToString(this byte[] buffer)
        {
            int end = Array.IndexOf(buffer, (byte)0);
            return Encoding.Default.GetString(buffer, 0, end < 0 ? buffer.Length : end).Trim();
        }
    }
}
