/*
 * Turns one block of electrode samples into a single signal-amplitude trend value. Process returns
 * zero for an inactive trend or an SRC reference with no matrix, and otherwise takes the
 * derivation path or the monopolar/group path. Both paths re-reference the data through
 * ReferenceCalculator, filter it with IIR filters built once in the constructor, reduce it with
 * MaxMinAvg, and pick max, min or mean by trend type. Filters are looked up by an electrode's
 * position in the channel, so filtersList has to stay in step with Channel.Electrodes.
 */
using Zendeza.Domain.ComplexTypes;
using Zendeza.Domain.Entities;
using Zendeza.Domain.Types;
using Zendeza.Framework.Calculations;
using Zendeza.Framework.Filtering.Types;
using Zendeza.Services.Eeg.ComplexType;
using Zendeza.Services.Eeg.Reference;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zendeza.Services.Eeg.Analyser.AnalyserProcessors
{
    internal class AnalyserSignalProcessor : IAnalyserTrendProcessor
    {
        private AnalyserTrendDefinition trendDefinition;
        private TimeSpan grandEpochPeriod;
        private int fSampling;
        private List<double[]> calculatedValuesList;
        private SrcMatrix srcMatrix;

        /// <summary>
        /// Monopolar and group channels get one filter per channel electrode, in the same order. A
        /// derivation gets a single filter, which is applied to the difference signal.
        /// </summary>
        private List<Zendeza.Domain.ComplexTypes.Filters> filtersList;

        public AnalyserSignalProcessor(AnalyserTrendDefinition trendDefinition, TimeSpan grandEpochPeriod, SrcMatrix srcMatrix, double notchFilterFrequency)
        {
            this.trendDefinition = trendDefinition;
            this.grandEpochPeriod = grandEpochPeriod;
            this.srcMatrix = srcMatrix;
            fSampling = trendDefinition.Channel.SamplingFrequency;

            filtersList = InitializeFilters(trendDefinition, notchFilterFrequency);
        }

        /// <summary>
        /// Each filter takes the trend's high-pass and low-pass settings with no notch type, then
        /// is initialised with the channel sampling frequency and the given notch frequency.
        /// Whether the notch is applied is chosen on each call through
        /// CalculationParameters.NotchFilter.
        /// </summary>
        private List<Filters> InitializeFilters(AnalyserTrendDefinition trendDefinition, double notchFilterFrequency)
        {
            var filterList = new List<Filters>();

            if (trendDefinition.Channel.ChannelType == AnalyserChannelType.Derivation)
            {
                Zendeza.Domain.ComplexTypes.Filters f = new Filters(FilterType.Iir, trendDefinition.CalculationParameters.HighPassFilter, trendDefinition.CalculationParameters.LowPassFilter, NotchType.None);
                f.Initialize(trendDefinition.Channel.SamplingFrequency, notchFilterFrequency);
                filterList.Add(f);
            }
            else
            {
                foreach (var e in trendDefinition.Channel.Electrodes)
                {
                    Zendeza.Domain.ComplexTypes.Filters f = new Filters(FilterType.Iir, trendDefinition.CalculationParameters.HighPassFilter, trendDefinition.CalculationParameters.LowPassFilter, NotchType.None);
                    f.Initialize(trendDefinition.Channel.SamplingFrequency, notchFilterFrequency);
                    filterList.Add(f);
                }
            }

            return filterList;
        }

        public AnalyserTrendData Process(List<ElectrodeData> electrodeDataList)
        {
            // An inactive trend, or an SRC reference with no matrix to apply, yields a single zero
            // instead of being processed.
            if (!trendDefinition.IsActive || (trendDefinition.CalculationParameters.ReferenceType == ReferenceType.SRC && srcMatrix == null))
            {
                return new AnalyserTrendData(trendDefinition, new double[] { 0 });
            }

            double value = 0;

            if (trendDefinition.Channel.ChannelType == AnalyserChannelType.Derivation)
            {
                value = ProcessDerivation(electrodeDataList);
            }
            else
            {
                value = ProcessMonopolarAndGroup(electrodeDataList);
            }

            return new AnalyserTrendData(trendDefinition, new double[] { value });
        }

        private double ProcessMonopolarAndGroup(List<ElectrodeData> electrodeDataList)
        {
            // Reference processing runs before filtering, so the filters see re-referenced
            // samples. The SRC matrix ID is passed when a matrix is set.
            electrodeDataList = ReferenceCalculator.ProcessReference(trendDefinition.CalculationParameters.ReferenceType, electrodeDataList, srcMatrix?.ID ?? Guid.Empty);

            double max = double.MinValue;
            double min = double.MaxValue;
            double avg = 0;
            int count = 0;

            // Electrodes missing from the block are skipped and not counted toward the mean. If
            // none are found, max stays double.MinValue, min stays double.MaxValue, and the mean
            // is 0 divided by 0, which is NaN.
            foreach (var el in trendDefinition.Channel.Electrodes)
            {
                var electrodeData = electrodeDataList.FirstOrDefault(e => e.Electrode == el);

                if (electrodeData == null)
                {
                    continue;
                }

                double[] samples = electrodeData.Data;


                // IndexOf returns the first match, so an electrode listed twice uses the filter at
                // its first position.
                var index = trendDefinition.Channel.Electrodes.IndexOf(el);

                var (elMax, elMin, elAvg) = filtersList.ElementAt(index).Process(samples, trendDefinition.CalculationParameters.NotchFilter).MaxMinAvg();

                max = Math.Max(max, elMax);
                min = Math.Min(min, elMin);
                // The result is the mean of per-electrode averages: averages 2 and 4 give 6 / 2 =
                // 3, whatever each electrode's sample count.
                avg += elAvg;
                count++;
            }

            double value;

            switch (trendDefinition.TrendType)
            {
                case AnalyserTrendType.SignalValueMax:
                    value = max;
                    break;
                case AnalyserTrendType.SignalValueMin:
                    value = min;
                    break;
                case AnalyserTrendType.SignalValueMean:
                    value = avg / count;
                    break;
                // Trend types other than the three signal values give 0.
                default:
                    return 0;
            }

            return value;
        }

        private double ProcessDerivation(List<ElectrodeData> electrodeDataList)
        {
            electrodeDataList = ReferenceCalculator.ProcessReference(trendDefinition.CalculationParameters.ReferenceType, electrodeDataList, srcMatrix?.ID ?? Guid.Empty);

            double max = double.MinValue;
            double min = double.MaxValue;
            double avg = 0;

            // Take(1) makes the body run at most once. The pair is always electrodes 0 and 1 of
            // the channel, so the channel must list at least two.
            foreach (var el in trendDefinition.Channel.Electrodes.Take(1))
            {
                var electrodeData1 = electrodeDataList.FirstOrDefault(e => e.Electrode == trendDefinition.Channel.Electrodes.ElementAt(0));
                var electrodeData2 = electrodeDataList.FirstOrDefault(e => e.Electrode == trendDefinition.Channel.Electrodes.ElementAt(1));

                // If either electrode is missing, the extremes keep their start values and the
                // mean stays 0.
                if (electrodeData1 == null)
                {
                    break;
                }
                if (electrodeData2 == null)
                {
                    break;
                }

                double[] samples1 = electrodeData1.Data;
                double[] samples2 = electrodeData2.Data;

                // Zip stops at the shorter array: [3,5,7] minus [1,2] gives [2,3].
                var diff = samples1.Zip(samples2, (a, b) => a - b).ToArray();

                var (elMax, elMin, elAvg) = filtersList.First().Process(diff, trendDefinition.CalculationParameters.NotchFilter).MaxMinAvg();

                max = Math.Max(max, elMax);
                min = Math.Min(min, elMin);
                avg += elAvg;
            }

            double value;

            switch (trendDefinition.TrendType)
            {
                case AnalyserTrendType.SignalValueMax:
                    value = max;
                    break;
                case AnalyserTrendType.SignalValueMin:
                    value = min;
                    break;
                case AnalyserTrendType.SignalValueMean:
                    // With a single pass, the accumulated average is already the mean, so no
                    // division is needed.
                    value = avg;
                    break;
                default:
                    return 0;
            }

            return value;
        }

        /// <summary>
        /// The counter is static, so one counter is shared by every instance of this class.
        /// Successive calls return 1, 2, …, 127, then 0, and the cycle repeats.
        /// </summary>
        static double val = 0;
        public AnalyserTrendData ProcessMock()
        {
            val = (val + 1) % 128;

            return new AnalyserTrendData(trendDefinition, new double[] { val });
        }
    }
}
