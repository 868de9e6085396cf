/*
 * Computes a Cfm minimum and maximum per call and returns them as a two-value trend, minimum
 * first. The constructor builds one Cfm calculator for a derivation channel or one per electrode
 * otherwise. Each calculator gets a validated threshold and is set up for the channel sampling
 * frequency. Process re-references the incoming data and hands each electrode's whole buffer, or
 * the first-minus-second difference for a derivation, to its calculator in one call. There is no
 * epoch split and no band filter. The calculator instances are kept and reused across calls.
 */
using Zendeza.Domain.ComplexTypes;
using Zendeza.Domain.Entities;
using Zendeza.Domain.Types;
using Zendeza.Framework.Calculations.Analysis;
using Zendeza.Services.Eeg.ComplexType;
using Zendeza.Services.Eeg.Reference;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zendeza.Services.Eeg.Analyser.AnalyserProcessors
{
    /// <summary>
    /// Processor for Cfm.
    /// </summary>
    internal class AnalyserCfmProcessor : IAnalyserTrendProcessor
    {
        private AnalyserTrendDefinition trendDefinition;
        private TimeSpan grandEpochPeriod;
        private SrcMatrix srcMatrix;
        /// <summary>
        /// Read by InitializeCfm, so it is set before the list is built.
        /// </summary>
        private Int32 fSampling;

        private List<Cfm> cfmList;

        /// <summary>
        /// Static, so the mock counter is shared by every instance of this processor.
        /// </summary>
        private static Double val;

        public AnalyserCfmProcessor(AnalyserTrendDefinition trendDefinition, TimeSpan grandEpochPeriod, Zendeza.Domain.Entities.SrcMatrix srcMatrix)
        {
            this.trendDefinition = trendDefinition;
            this.grandEpochPeriod = grandEpochPeriod;
            this.srcMatrix = srcMatrix;
            this.fSampling = trendDefinition.Channel.SamplingFrequency;
            this.cfmList = this.InitializeCfmList(trendDefinition);
        }

        private List<Cfm> InitializeCfmList(AnalyserTrendDefinition trendDefinition)
        {
            var result = new List<Cfm>();

            if (trendDefinition.Channel.ChannelType == AnalyserChannelType.Derivation)
            {
                var bsr = this.InitializeCfm(trendDefinition);
                result.Add(bsr);
            }
            else
            {
                foreach (var electrode in trendDefinition.Channel.Electrodes)
                {
                    var bsr = this.InitializeCfm(trendDefinition);
                    result.Add(bsr);
                }
            }

            return result;
        }

        private Cfm InitializeCfm(AnalyserTrendDefinition trendDefinition)
        {
            var cfm = new Cfm();
            var threshold = trendDefinition.CalculationParameters.CfmThreshold;

            // Thresholds outside 10 to 300 fall back to 110, so 5 and 400 both become 110.
            if (threshold < 10 || threshold > 300)
            {
                threshold = 110;
            }

            double limit = 0;

            // Init receives the threshold and a limit of 0; Setup is given the sampling frequency
            // afterwards.
            cfm.Init(threshold, limit);
            cfm.Setup(fSampling);

            return cfm;
        }

        public AnalyserTrendData Process(List<ElectrodeData> electrodeDataList)
        {
            // Inactive, or SRC with no matrix: both the minimum and maximum slots are zero.
            if (!this.trendDefinition.IsActive || trendDefinition.CalculationParameters.ReferenceType == Zendeza.Domain.Types.ReferenceType.SRC && this.srcMatrix == null)
            {
                return new AnalyserTrendData(this.trendDefinition, new Double[2]);
            }

            Tuple<double, double> result;

            if (trendDefinition.Channel.ChannelType == AnalyserChannelType.Derivation)
            {
                result = this.ProcessDerivation(electrodeDataList);
            }
            else
            {
                result = this.ProcessMonopolarAndGroup(electrodeDataList);
            }

            return new AnalyserTrendData(this.trendDefinition, new double[] { result.Item1, result.Item2 });
        }

        private Tuple<double, double> ProcessMonopolarAndGroup(List<ElectrodeData> electrodeDataList)
        {
            electrodeDataList = ReferenceCalculator.ProcessReference(trendDefinition.CalculationParameters.ReferenceType, electrodeDataList, this.srcMatrix?.ID ?? Guid.Empty);

            int channelCount = trendDefinition.Channel.Electrodes.Count();

            // These sentinels mean an electrode without data keeps double.MinValue as its max and
            // double.MaxValue as its min. They drop out of the group Max and Min as long as
            // another electrode contributed.
            double[] cfmMax = Enumerable.Repeat(double.MinValue, channelCount).ToArray();
            double[] cfmMin = Enumerable.Repeat(double.MaxValue, channelCount).ToArray();

            foreach (var electrode in trendDefinition.Channel.Electrodes)
            {
                var electrodeData = electrodeDataList.FirstOrDefault(e => e.Electrode == electrode);

                if (electrodeData == null)
                {
                    // continue skips just the missing electrode and goes on with the rest.
                    continue;
                }

                var electrodeSamples = electrodeData.Data;

                var electrodeIndex = trendDefinition.Channel.Electrodes.IndexOf(electrode);
                // The whole buffer goes through in one call. Each comparison is against a
                // sentinel, so the stored extremes equal the calculator's Min and Max after this
                // call.
                this.cfmList[electrodeIndex].Process(electrodeSamples, electrodeSamples.Length);
                cfmMax[electrodeIndex] = Math.Max(cfmMax[electrodeIndex], this.cfmList[electrodeIndex].Max);
                cfmMin[electrodeIndex] = Math.Min(cfmMin[electrodeIndex], this.cfmList[electrodeIndex].Min);
            }

            // Monopolar reports the first electrode; Group reports the lowest min and highest max
            // over all electrodes; other types give (0, 0).
            switch (this.trendDefinition.Channel.ChannelType)
            {
                case AnalyserChannelType.Monopolar:
                    return new Tuple<double, double>(cfmMin[0], cfmMax[0]);
                case AnalyserChannelType.Group:
                    return new Tuple<double, double>(cfmMin.Min(), cfmMax.Max());
                default:
                    return new Tuple<double, double>(0, 0);
            }
        }

        private Tuple<double, double> ProcessDerivation(List<ElectrodeData> electrodeDataList)
        {
            electrodeDataList = ReferenceCalculator.ProcessReference(trendDefinition.CalculationParameters.ReferenceType, electrodeDataList, this.srcMatrix?.ID ?? Guid.Empty);

            var derivationFirstElectrodeData = electrodeDataList.FirstOrDefault(e => e.Electrode == trendDefinition.Channel.Electrodes.ElementAt(0));
            var derivationSecondElectrodeData = electrodeDataList.FirstOrDefault(e => e.Electrode == trendDefinition.Channel.Electrodes.ElementAt(1));
            // A missing electrode gives (0, 0) without touching the calculator.
            if (derivationFirstElectrodeData == null || derivationSecondElectrodeData == null)
            {
                return new Tuple<double, double>(0, 0); ;
            }

            var electrodeSamples = derivationFirstElectrodeData.Data;
            var referenceSamples = derivationSecondElectrodeData.Data;
            // Zip truncates the difference to the shorter of the two buffers.
            var derivationSamples = electrodeSamples.Zip(referenceSamples, (a, b) => a - b).ToArray();
            this.cfmList[0].Process(derivationSamples, derivationSamples.Length);
            return new Tuple<double, double>(this.cfmList[0].Min, this.cfmList[0].Max); ;
        }

        public AnalyserTrendData ProcessMock()
        {
            val = (val + 1.0) % 128;
            // Advances the shared counter but returns the fixed pair 10, 100, in minimum, maximum
            // order.
            return new AnalyserTrendData(this.trendDefinition, new Double[] { 10, 100 });
        }
    }
}
