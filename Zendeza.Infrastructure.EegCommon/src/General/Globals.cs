/*
 * Holds the fixed value tables the EEG code picks from: sampling-frequency bounds, header line
 * limits, display base times, gain steps per unit of measure, filter cut-off steps and trace
 * colours. The gain arrays feed the Gains dictionary and the time arrays feed BaseTimes, both
 * built once when the type is initialised. The filter tables back two decimal extension methods
 * that snap a value to a listed step. The arrays are public and not readonly, but later edits to
 * them do not reach Gains or BaseTimes, which were built from them earlier.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using Zendeza.Domain.ComplexTypes;
using Zendeza.Domain.Types;
using Zendeza.Framework.Graphics.Extensions;
using Zendeza.Framework.Utility;

namespace Zendeza.Infrastructure.EegCommon.General
{
    /// <summary>
    /// static values for the entire App/Domain
    /// </summary>
    public static class Globals
    {
        #region Const  
        /// <summary>
        /// Sampling frequencies run from 128 to 65536, and the default of 256 lies inside that
        /// range.
        /// </summary>
        public const int SamplingFrequencyMin = 128;

        public const int SamplingFrequencyMax = 65536;

        public const int SamplingFrequencyDefault = 256;

        /// <summary>
        /// maximumm number of definition lines for each signal present in header 4 (eeg file) filled in during the recording phase.         
        /// </summary>
        public const int MaxNumberOfLinesForEegHeader4 = 128;

        /// <summary>
        /// Header 4 and header 5 both allow 30 archived montages, alongside their line limits of
        /// 128 and 1024.
        /// </summary>
        public const int MaxNumberOfArchivedMontagesForEegHeader4 = 30;

        /// <summary>
        /// maximumm number of definition lines for each signal present in header 5 (eeg file) filled in during the analysis phase.
        /// the maximum value is equal to 1024
        /// </summary>
        public const int MaxNumberOfLinesForEegHeader5 = 1024;

        public const int MaxNumberOfArchivedMontagesForEegHeader5 = 30;

        #endregion

        #region Fields

        /// <summary>
        /// 47 ascending entries from 20 ms to 300 s. The static constructor turns them into
        /// BaseTime objects in this order, ahead of the page speeds, so entries 0 to 46 of
        /// BaseTimes follow this array.
        /// </summary>
        public static TimeSpan[] BaseTimesFixedInterval = new[]
        {
            TimeSpan.FromMilliseconds(20),
            TimeSpan.FromMilliseconds(50),
            TimeSpan.FromMilliseconds(100),
            TimeSpan.FromMilliseconds(200),
            TimeSpan.FromMilliseconds(300),
            TimeSpan.FromMilliseconds(500),
            TimeSpan.FromMilliseconds(800),
            TimeSpan.FromSeconds(1),
            TimeSpan.FromSeconds(1.5),
            TimeSpan.FromSeconds(2),
            TimeSpan.FromSeconds(3),
            TimeSpan.FromSeconds(4),
            TimeSpan.FromSeconds(5),
            TimeSpan.FromSeconds(6),
            TimeSpan.FromSeconds(7),
            TimeSpan.FromSeconds(8),
            TimeSpan.FromSeconds(9),
            TimeSpan.FromSeconds(10),
            TimeSpan.FromSeconds(11),
            TimeSpan.FromSeconds(12),
            TimeSpan.FromSeconds(13),
            TimeSpan.FromSeconds(14),
            TimeSpan.FromSeconds(15),
            TimeSpan.FromSeconds(16),
            TimeSpan.FromSeconds(17),
            TimeSpan.FromSeconds(18),
            TimeSpan.FromSeconds(19),
            TimeSpan.FromSeconds(20),
            TimeSpan.FromSeconds(21),
            TimeSpan.FromSeconds(22),
            TimeSpan.FromSeconds(23),
            TimeSpan.FromSeconds(24),
            TimeSpan.FromSeconds(25),
            TimeSpan.FromSeconds(26),
            TimeSpan.FromSeconds(27),
            TimeSpan.FromSeconds(28),
            TimeSpan.FromSeconds(29),
            TimeSpan.FromSeconds(30),
            TimeSpan.FromSeconds(35),
            TimeSpan.FromSeconds(40),
            TimeSpan.FromSeconds(50),
            TimeSpan.FromSeconds(60),
            TimeSpan.FromSeconds(90),
            TimeSpan.FromSeconds(120),
            TimeSpan.FromSeconds(150),
            TimeSpan.FromSeconds(180),
            TimeSpan.FromSeconds(300)            
        };

        /// <summary>
        /// These are added after the 47 fixed intervals through BaseTime's decimal constructor, so
        /// they become BaseTimes entries 47 and 48.
        /// </summary>
        public static decimal[] BaseTimesPageSpeed = new[] { 1.5m, 3.0m };

        /// <summary>
        /// --> before pass to interface use globals.ElectricGains.ToList()
        /// </summary>
        public static decimal[] ElectricGains =
        {
            1m, 2m, 5m, 10m, 20m, 30m, 40m, 50m, 60m, 70m, 80m, 90m,
            100m, 110m, 120m, 130m, 140m, 150m,
            200m, 250m, 300m, 350m, 400m, 450m,
            500m, 600m, 700m, 800m, 900m,
            1_000m, 1_200m, 1_400m, 1_500m, 1_600m,
            2_000m, 2_500m, 3_000m, 3_500m, 4_000m, 4_500m,
            5_000m, 10_000m, 20_000m, 50_000m, 70_000m,
            100_000m, 200_000m, 500_000m, 700_000m, 1_000_000m
        };

        /// <summary>
        /// --> before pass to interface use globals.AdmensionalGains.ToList()
        /// </summary>
        public static decimal[] AdimensionalGains =
        {
            1m, 2m, 5m, 10m, 20m, 30m, 40m, 50m, 60m, 70m, 80m, 90m,
            100m, 110m, 120m, 130m, 140m, 150m,
            200m, 250m, 300m, 350m, 400m, 450m,
            500m, 600m, 700m, 800m, 900m,
            1_000m
        };

        /// <summary>
        /// --> before pass to interface use globals.BpmGains.ToList()
        /// </summary>
        public static decimal[] BpmGains =
        {
            1m, 2m, 5m, 10m, 20m, 30m, 40m, 50m, 60m, 70m, 80m, 90m,
            100m, 110m, 120m, 130m, 140m, 150m,
            200m, 250m, 300m, 350m, 400m, 450m,
            500m, 600m, 700m, 800m, 900m,
            1_000m
        };

        /// <summary>
        /// --> before pass to interface use globals.PercentGains.ToList()
        /// </summary>
        public static decimal[] PercentGains =
        {
            1m, 2m, 5m, 10m, 20m, 30m, 40m, 50m, 60m, 70m, 80m, 90m,
            100m, 110m, 120m, 130m, 140m, 150m,
            200m, 250m, 300m, 350m, 400m, 450m,
            500m, 600m, 700m, 800m, 900m,
            1_000m
        };

        /// <summary>
        /// --> before pass to interface use globals.CmH2OGains.ToList()
        /// </summary>
        public static decimal[] CmH2OGains =
        {
            1m, 2m, 5m, 10m, 20m, 30m, 40m, 50m, 60m, 70m, 80m, 90m,
            100m, 110m, 120m, 130m, 140m, 150m,
            200m, 250m, 300m, 350m, 400m, 450m,
            500m, 600m, 700m, 800m, 900m,
            1_000m
        };

        /// <summary>
        /// --> before pass to interface use globals.MmHgGains.ToList()
        /// </summary>
        public static decimal[] MmHgGains =
        {
            1m, 2m, 5m, 10m, 20m, 30m, 40m, 50m, 60m, 70m, 80m, 90m,
            100m, 110m, 120m, 130m, 140m, 150m,
            200m, 250m, 300m, 350m, 400m, 450m,
            500m, 600m, 700m, 800m, 900m,
            1_000m
        };

        /// <summary>
        /// --> before pass to interface use globals.CelsiusDegreeGains.ToList()
        /// </summary>
        public static decimal[] CelsiusDegreeGains =
        {
            1m, 2m, 5m, 10m, 20m, 30m, 40m, 50m, 60m, 70m, 80m, 90m, 100m
        };

        #endregion

        #region Filters

        /// <summary>
        /// 49 ascending steps from 0.0 to 800.0. FindNearestHighPassFilter returns one of them.
        /// </summary>
        public static decimal[] HighPassFrequencies =
        {
            0.0m, 0.008m, 0.016m, 0.16m, 0.2m, 0.3m, 0.4m, 0.5m, 0.53m,
            0.6m, 0.7m, 0.8m, 0.9m, 1.0m, 1.2m, 1.4m, 1.6m, 1.8m, 2.0m, 2.5m,
            3.0m, 3.50m, 4.0m, 4.5m, 5.0m, 5.3m, 5.5m, 6.0m, 7.0m, 8.0m, 9.0m, 10.0m,
            16.0m, 20.0m, 30.0m, 40.0m, 50.0m, 53.0m, 80.0m, 100.0m, 150.0m,
            200.0m, 250.0m, 300.0m, 400.0m, 500.0m, 600.0m, 700.0m, 800.0m
        };

        /// <summary>
        /// 35 ascending steps from 0.0 to 1000.0, used by FindNearestLowPassFilter.
        /// </summary>
        public static decimal[] LowPassFrequencies =
        {
            0.0m, 1.0m, 2.0m, 3.0m, 5.0m, 10.0m, 15.0m, 20.0m, 30.0m, 40.0m, 50.0m, 60.0m,
            70.0m, 80.0m, 90.0m, 100.0m, 110.0m, 120.0m, 130.0m, 140.0m, 150.0m, 175.0m,
            200.0m, 225.0m, 250.0m, 300.0m, 350.0m, 400.0m, 450.0m, 500.0m, 600.0m,
            700.0m, 800.0m, 900.0m, 1_000.0m
        };

        /// <summary>
        /// As an extension on decimal, callers write value.FindNearestHighPassFilter(). The index
        /// from FindNearestIndex is read back from the same table, so the result is an entry of
        /// HighPassFrequencies and not the input itself.
        /// </summary>
        public static decimal FindNearestHighPassFilter(this decimal value)
        {
            var index = HighPassFrequencies.FindNearestIndex(value);

            return HighPassFrequencies[index];
        }

        /// <summary>
        /// Works the same way over LowPassFrequencies, so the result is one of its 35 steps.
        /// </summary>
        public static decimal FindNearestLowPassFilter(this decimal value)
        {
            var index = LowPassFrequencies.FindNearestIndex(value);

            return LowPassFrequencies[index];
        }

        #endregion

        #region Eeg Colors

        /// <summary>
        /// Every read returns the same list instance, so a change made through one caller is seen
        /// by all of them.
        /// </summary>
        public static List<Color> EegColors => EegColorList.Value;

        /// <summary>
        /// Keeping the list in a nested class leaves its building out of Globals' own type
        /// initializer. It is built when the nested class is initialised, at the latest on the
        /// first read of EegColors. Each row of EegTraceColors.ColorsRows becomes a WPF Color, in
        /// row order.
        /// </summary>
        private static class EegColorList
        {
            internal static readonly List<Color> Value = EegTraceColors.ColorsRows.Select(c => c.ToWpfColor()).ToList();
        }


        #endregion

        #region Gains, BaseTimes

        /// <summary>
        /// This initializer reads the gain arrays. That works because static field initializers run
        /// in textual order and the arrays are declared above it; moved above them, it would meet
        /// null arrays while the type is initialised. MicroVolt takes ElectricGains, 50 steps up to
        /// 1,000,000, and CelsiusDegree takes 13 steps up to 100. The other five units each get 30
        /// steps up to 1000. A unit with no key here makes the indexer throw KeyNotFoundException.
        /// </summary>
        public static Dictionary<UnitOfMeasure, List<Gain>> Gains { get; } =
            new Dictionary<UnitOfMeasure, List<Gain>>
            {
                {UnitOfMeasure.Adimensional, AdimensionalGains.Select(g => new Gain(g, UnitOfMeasure.Adimensional)).ToList()},
                {UnitOfMeasure.MicroVolt, ElectricGains.Select(g => new Gain(g, UnitOfMeasure.MicroVolt)).ToList()},
                {UnitOfMeasure.Percent, PercentGains.Select(g => new Gain(g, UnitOfMeasure.Percent)).ToList()},
                {UnitOfMeasure.BeatPerMinute, BpmGains.Select(g => new Gain(g, UnitOfMeasure.BeatPerMinute)).ToList()},
                {UnitOfMeasure.CmH2O, CmH2OGains.Select(g => new Gain(g, UnitOfMeasure.CmH2O)).ToList()},
                {UnitOfMeasure.MmHg, MmHgGains.Select(g => new Gain(g, UnitOfMeasure.MmHg)).ToList()},
                {UnitOfMeasure.CelsiusDegree, CelsiusDegreeGains.Select(g => new Gain(g, UnitOfMeasure.CelsiusDegree)).ToList()}                 
            };

        /// <summary>
        /// The initializer creates the empty list before the static constructor body runs, which
        /// lets the constructor add to it.
        /// </summary>
        public static List<BaseTime> BaseTimes { get; } = new List<BaseTime>();

        static Globals()
        {
            // The fixed intervals go first, giving 47 entries, and the two page speeds follow, for
            // 49 in all.
            foreach (var t in BaseTimesFixedInterval) BaseTimes.Add(new BaseTime(t));

            foreach (var t in BaseTimesPageSpeed) BaseTimes.Add(new BaseTime(t));
        }

        #endregion

    }
}
