/*
 * Computes one Bsr statistic per call: the max, min or mean of per-epoch Bsr values, chosen by the
 * trend type. The constructor caches the epoch sample count and sampling frequency, then builds
 * matching lists of filters and Bsr calculators. A derivation channel gets one of each; any other
 * channel gets one per electrode, in Channel.Electrodes order. Process re-references the data and
 * walks the epochs of the grand period. A derivation subtracts its second electrode from its first
 * before filtering, while monopolar and group channels filter and evaluate each electrode
 * separately. The same filter and Bsr instances are reused on every call.
 */
using Zendeza.Domain.ComplexTypes;
using Zendeza.Domain.Entities;
using Zendeza.Domain.Types;
using Zendeza.Framework.Calculations.Analysis;
using Zendeza.Services.Eeg.Analyser.Types;
using Zendeza.Services.Eeg.ComplexType;
using Zendeza.Services.Eeg.Reference;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zendeza.Services.Eeg.Analyser.AnalyserProcessors
{
    /// <summary>
    /// Processor for Bsr.
    /// </summary>
    internal class AnalyserBsrProcessor : IAnalyserTrendProcessor
    {
        private AnalyserTrendDefinition trendDefinition;
        private TimeSpan grandEpochPeriod;
        private SrcMatrix srcMatrix;
        /// <summary>
        /// Samples per epoch, passed to GetEpochData to cut each epoch.
        /// </summary>
        private Int32 N;
        private Int32 fSampling;
        private Int32 currentSample;

        private List<Bsr> bsrList;
        private List<Zendeza.Domain.ComplexTypes.Filters> filtersList;

        private AnalyserCalculationType calculationType;
        /// <summary>
        /// Static, so the mock counter is shared by every instance of this processor.
        /// </summary>
        private static Double val;

        public AnalyserBsrProcessor(AnalyserTrendDefinition trendDefinition, TimeSpan grandEpochPeriod, Zendeza.Domain.Entities.SrcMatrix srcMatrix, Double notchFilterFrequency)
        {
            this.trendDefinition = trendDefinition;
            this.grandEpochPeriod = grandEpochPeriod;
            this.srcMatrix = srcMatrix;
            this.N = trendDefinition.NumberOfSamplesInEpoch;
            // Assigned before the Bsr list is built, because InitializeBsr reads fSampling to
            // convert the duration into samples.
            this.fSampling = trendDefinition.Channel.SamplingFrequency;
            this.currentSample = 0;
            this.filtersList = this.InitializeFilters(trendDefinition, notchFilterFrequency);
            this.bsrList = this.InitializeBsrList(trendDefinition);
        }

        private List<Bsr> InitializeBsrList(AnalyserTrendDefinition trendDefinition)
        {
            var result = new List<Bsr>();

            // The list shape mirrors InitializeFilters, so index k of bsrList pairs with index k
            // of filtersList.
            if (trendDefinition.Channel.ChannelType == AnalyserChannelType.Derivation)
            {
                var bsr = this.InitializeBsr(trendDefinition);
                result.Add(bsr);
            }
            else
            {
                foreach (var electrode in trendDefinition.Channel.Electrodes)
                {
                    var bsr = this.InitializeBsr(trendDefinition);
                    result.Add(bsr);
                }
            }

            return result;
        }

        private Bsr InitializeBsr(AnalyserTrendDefinition trendDefinition)
        {
            var bsr = new Bsr();
            var threshold = trendDefinition.CalculationParameters.BsrThreshold;

            // Thresholds outside 5 to 50 are replaced by 5 rather than clamped, so 60 becomes 5,
            // not 50.
            if (threshold < 5 || threshold > 50)
            {
                threshold = 5;
            }

            var duration = trendDefinition.CalculationParameters.BsrDuration.TotalMilliseconds;
            // Durations outside 200 to 750 ms fall back to 500 ms.
            if (duration < 200 || duration > 750)
            {
                duration = 500;
            }

            // Converts milliseconds to samples: 500 ms at 256 Hz gives 128.0, and fractional
            // results are kept as they are.
            double durationWindow = duration * fSampling / 1000.0;

            bsr.Init(threshold, durationWindow);

            return bsr;
        }

        /// <summary>
        /// Build input filter for trend calculation (one filter for a derivation, one per electrode otherwise)
        /// </summary>
        /// <param name="trendDefinition"></param>
        /// <returns></returns>
        private List<Zendeza.Domain.ComplexTypes.Filters> InitializeFilters(AnalyserTrendDefinition trendDefinition, Double notchFilterFrequency)
        {
            var result = new List<Zendeza.Domain.ComplexTypes.Filters>();

            if (trendDefinition.Channel.ChannelType == AnalyserChannelType.Derivation)
            {
                var filter = new Zendeza.Domain.ComplexTypes.Filters(Zendeza.Framework.Filtering.Types.FilterType.None, trendDefinition.CalculationParameters.HighPassFilter, trendDefinition.CalculationParameters.LowPassFilter, Zendeza.Framework.Filtering.Types.NotchType.None);
                filter.Initialize(trendDefinition.Channel.SamplingFrequency, notchFilterFrequency);
                result.Add(filter);
            }
            else
            {
                foreach (var electrode in trendDefinition.Channel.Electrodes)
                {
                    var filter = new Zendeza.Domain.ComplexTypes.Filters(Zendeza.Framework.Filtering.Types.FilterType.None, trendDefinition.CalculationParameters.HighPassFilter, trendDefinition.CalculationParameters.LowPassFilter, Zendeza.Framework.Filtering.Types.NotchType.None);
                    filter.Initialize(trendDefinition.Channel.SamplingFrequency, notchFilterFrequency);
                    result.Add(filter);
                }
            }

            return result;
        }

        public AnalyserTrendData Process(List<ElectrodeData> electrodeDataList)
        {
            // Precedence makes this: inactive, or SRC with no matrix. Either case yields a single
            // zero value.
            if (!this.trendDefinition.IsActive || trendDefinition.CalculationParameters.ReferenceType == Zendeza.Domain.Types.ReferenceType.SRC && this.srcMatrix == null)
            {
                return new AnalyserTrendData(this.trendDefinition, new Double[1]);
            }

            double result;

            if (trendDefinition.Channel.ChannelType == AnalyserChannelType.Derivation)
            {
                result = this.ProcessDerivation(electrodeDataList);
            }
            else
            {
                result = this.ProcessMonopolarAndGroup(electrodeDataList);
            }

            return new AnalyserTrendData(this.trendDefinition, new Double[] { result });
        }

        private double ProcessMonopolarAndGroup(List<ElectrodeData> electrodeDataList)
        {
            electrodeDataList = ReferenceCalculator.ProcessReference(trendDefinition.CalculationParameters.ReferenceType, electrodeDataList, this.srcMatrix?.ID ?? Guid.Empty);

            int numberOfEpochs = trendDefinition.CalculationParameters.EpochsInPeriod((int)this.grandEpochPeriod.TotalSeconds);
            int channelCount = trendDefinition.Channel.Electrodes.Count();

            // Each electrode's extremes start at the opposite extreme. An electrode that
            // contributes no epoch keeps double.MinValue as its max and double.MaxValue as its
            // min.
            double[] bsrMax = Enumerable.Repeat(double.MinValue, channelCount).ToArray();
            double[] bsrMin = Enumerable.Repeat(double.MaxValue, channelCount).ToArray();
            double[] bsrSum = Enumerable.Repeat(0.0, channelCount).ToArray();

            // r counts every electrode-epoch value added to bsrSum, so the mean is taken over all
            // of them together; two electrodes over three full epochs give r = 6.
            var r = 0;
            for (int i = 0; i < numberOfEpochs; i++)
            {
                foreach (var electrode in trendDefinition.Channel.Electrodes)
                {
                    var electrodeData = electrodeDataList.FirstOrDefault(e => e.Electrode == electrode);

                    if (electrodeData == null)
                    {
                        // break leaves only the electrode loop, so the remaining electrodes of
                        // this epoch are skipped, but the next epoch is still tried.
                        break;
                    }

                    var epochData = electrodeData.GetEpochData(i, N);

                    if (epochData == null)
                    {
                        break;
                    }

                    // IndexOf gives the electrode's position in the channel, which selects its own
                    // filter and Bsr calculator.
                    var index = trendDefinition.Channel.Electrodes.IndexOf(electrode);
                    var filteredData = filtersList.ElementAt(index).Process(epochData, trendDefinition.CalculationParameters.NotchFilter);
                    // Value is read right after the epoch is processed and feeds the min, max and
                    // sum for this electrode.
                    bsrList[index].Process(filteredData, filteredData.Length);
                    bsrMin[index] = Math.Min(bsrMin[index], bsrList[index].Value);
                    bsrMax[index] = Math.Max(bsrMax[index], bsrList[index].Value);
                    bsrSum[index] += bsrList[index].Value;
                    r++;
                }
            }

            var result = 0.0;

            // Monopolar reports only the first electrode. Group reduces across electrodes, taking
            // the largest max, the smallest min, or the total sum divided by r. Any other trend
            // type gives 0, and with r at zero the double division for the mean yields NaN.
            switch (this.trendDefinition.Channel.ChannelType)
            {
                case AnalyserChannelType.Monopolar:
                    switch (this.trendDefinition.TrendType)
                    {
                        case AnalyserTrendType.BsrMax:
                            return bsrMax[0];
                        case AnalyserTrendType.BsrMin:
                            return bsrMin[0];
                        case AnalyserTrendType.BsrMean:
                            return bsrSum[0] / r;
                        default:
                            return 0;
                    }
                case AnalyserChannelType.Group:
                    switch (this.trendDefinition.TrendType)
                    {
                        case AnalyserTrendType.BsrMax:
                            return bsrMax.Max();
                        case AnalyserTrendType.BsrMin:
                            return bsrMin.Min();
                        case AnalyserTrendType.BsrMean:
                            return bsrSum.Sum() / r;
                        default:
                            return 0;
                    }
            }

            // Reached only for a channel type other than Monopolar or Group, returning 0.
            return result;
        }

        private double ProcessDerivation(List<ElectrodeData> electrodeDataList)
        {
            electrodeDataList = ReferenceCalculator.ProcessReference(trendDefinition.CalculationParameters.ReferenceType, electrodeDataList, this.srcMatrix?.ID ?? Guid.Empty);

            int numberOfEpochs = trendDefinition.CalculationParameters.EpochsInPeriod((int)this.grandEpochPeriod.TotalSeconds);

            double bsrMax = double.MinValue;
            double bsrMin = double.MaxValue;
            double bsrMean = 0;

            var r = 0;
            for (int i = 0; i < numberOfEpochs; i++)
            {
                // The same two electrodes are looked up on every epoch. Here break ends the whole
                // epoch loop, so no later epoch is processed once one is missing.
                var derivationFirstElectrodeData = electrodeDataList.FirstOrDefault(e => e.Electrode == trendDefinition.Channel.Electrodes.ElementAt(0));
                var derivationSecondElectrodeData = electrodeDataList.FirstOrDefault(e => e.Electrode == trendDefinition.Channel.Electrodes.ElementAt(1));

                if (derivationFirstElectrodeData == null || derivationSecondElectrodeData == null)
                {
                    break;
                }

                var firstElectrodeDataEpoch = derivationFirstElectrodeData.GetEpochData(i, N);
                var secondElectrodeDataEpoch = derivationSecondElectrodeData.GetEpochData(i, N);

                if (firstElectrodeDataEpoch == null || secondElectrodeDataEpoch == null)
                {
                    break;
                }

                // The derivation signal is first minus second, sample by sample, truncated by Zip
                // to the shorter epoch; only this difference is filtered.
                var epochData = firstElectrodeDataEpoch.Zip(secondElectrodeDataEpoch, (a, b) => a - b).ToArray();
                var filteredData = this.filtersList.First().Process(epochData, trendDefinition.CalculationParameters.NotchFilter);
                bsrList[0].Process(filteredData, filteredData.Length);
                bsrMax = Math.Max(bsrMax, bsrList[0].Value);
                bsrMin = Math.Min(bsrMin, bsrList[0].Value);
                bsrMean += bsrList[0].Value;
                r++;
            }

            // Same selection as the group path, but over a single series. With no processed epoch,
            // max stays double.MinValue, min stays double.MaxValue and the mean is NaN.
            double result;
            switch (this.trendDefinition.TrendType)
            {
                case AnalyserTrendType.BsrMax:
                    result = bsrMax;
                    break;
                case AnalyserTrendType.BsrMin:
                    result = bsrMin;
                    break;
                case AnalyserTrendType.BsrMean:
                    result = bsrMean / r;
                    break;
                default:
                    return 0;
            }

            return result;
        }

        public AnalyserTrendData ProcessMock()
        {
            // Cycles through 1 to 127 then 0 across calls, independent of any input.
            val = (val + 1.0) % 128;
            return new AnalyserTrendData(this.trendDefinition, new Double[] { val });
        }
    }
}
