#region

using System;

#endregion

namespace Zendeza.Infrastructure.EegCommon.General
{
    /// <summary>
    ///     Methods that deal especially with Baselines
    /// </summary>
    public static class BaselineHelper
    {
        /// <summary>
        ///     Calculates the offset between 0 (0%) and 1 (100%)
        /// </summary>
        /// <param name="index">Index of baseline (beginning at 0)</param>
        /// <param name="numberOfLines">Total number of Baselines on trace row</param>
        /// <param name="equallySpaced">
        ///     OPTIONAL: if set to true, baselines will start and end on the borders (0% and 100%) and
        ///     will be equally spaced between those two, so the 1st will be located where the 2ns usually would, see
        ///     <see cref="BaselineDistance" />. If false, this will behave like it did for optimized, but will result in baselines
        ///     not being equally spaced.
        /// </param>
        /// <returns>
        ///     Offset relative between 0% and 100%
        /// </returns>
        public static double CalculateOffsetRelative(int index, int numberOfLines, bool equallySpaced = true)
        {
            if (!(numberOfLines > 0))
                throw new ArgumentException("numberOfLines must > 0");

            if (index < 0 || index >= numberOfLines)
                throw new ArgumentException(string.Format("index must be between 0 and {0}", numberOfLines));

            if (equallySpaced)
                return (index + 1.0) / (numberOfLines + 1.0);

            return (index + 0.5) / numberOfLines;
        }

        /// <summary>
        ///     Returns the distance between two baselines
        /// </summary>
        /// <param name="numberOfLines">Number of baselines on one row</param>
        /// <param name="equallySpaced">
        ///     OPTIONAL: if set to true, the calculated distance will make all baselines equally spaced and
        ///     start and end on the top/bottom border of their row. If false, this will create baselines that are in the middle
        ///     of slices *not* taking into the middle of their row.
        /// </param>
        /// <returns>Relative distance between two baselines</returns>
        public static double BaselineDistance(int numberOfLines, bool equallySpaced = true)
        {
            if (numberOfLines <= 1) return 0;
            if (equallySpaced)
                return (1.0 / (numberOfLines + 1));
            return 1.0 / numberOfLines;
        }
    }
}
