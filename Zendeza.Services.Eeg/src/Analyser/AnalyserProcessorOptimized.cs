/*
 * Works out, for a protocol's trend definitions, which electrodes need analysing and which kinds
 * of computation each one needs, producing one AnalyserChannelData record per distinct electrode.
 * CreateMonopolarChannelDataList walks every trend definition and every electrode of that
 * definition's channel. It reuses the record when the electrode was already seen, and otherwise
 * creates one. It then turns on enable flags according to the trend type. Flags are only ever set
 * to true, so a record ends up with the union of the needs of all trends that touch its electrode.
 */
using Zendeza.Domain.ComplexTypes;
using Zendeza.Domain.Entities;
using Zendeza.Domain.Types;
using Zendeza.Services.Eeg.ComplexType;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;

namespace Zendeza.Services.Eeg.Analyser
{
    public static class AnalyserProcessorOptimized
    {
        #region Private Method

        /// <summary>
        /// Example: a Psd trend on a channel with electrodes A and B, plus a BsrMean trend on a
        /// channel with electrode B, gives two records in order of first appearance: A with
        /// PsdEnabled, and B with PsdEnabled and BsrEnabled.
        /// </summary>
        private static List<AnalyserChannelData> CreateMonopolarChannelDataList(AnalyserProtocol analyserProtocol)
        {
            List<AnalyserChannelData> monopolarChannelDataList = new List<AnalyserChannelData>();

            foreach (AnalyserTrendDefinition trendDefinition in analyserProtocol.AllTrendDefinitions)
            {
                foreach (Electrode electrode in trendDefinition.Channel.Electrodes)
                {
                    // Linear search over the records built so far, matching through each record's
                    // channel electrodes, which keeps one record per electrode; it relies on
                    // Electrode equality as Contains uses it.
                    AnalyserChannelData analyserforMonoChannel =
                        monopolarChannelDataList.FirstOrDefault(d => d.AnalyserChannel.Electrodes.Contains(electrode));
                    if (analyserforMonoChannel == null)
                    {
                        analyserforMonoChannel = new AnalyserChannelData(electrode);
                        monopolarChannelDataList.Add(analyserforMonoChannel);
                    }

                    // A trend type not listed here still leaves a record for its electrodes, with
                    // that record's flags unchanged.
                    switch (trendDefinition.TrendType)
                    {
                        case AnalyserTrendType.Psd:
                            analyserforMonoChannel.PsdEnabled = true;
                            break;

                        case AnalyserTrendType.AbsolutePower:
                        case AnalyserTrendType.RelativePower:
                        case AnalyserTrendType.Mdf:
                        case AnalyserTrendType.Mf:
                        case AnalyserTrendType.Sef:
                        case AnalyserTrendType.Pf:
                            // Frequency parameters are derived from the spectrum, so these trend
                            // types turn PSD on as well.
                            analyserforMonoChannel.PsdEnabled = true;
                            analyserforMonoChannel.FrequencyParametersEnabled = true;
                            break;

                        case AnalyserTrendType.SignalValueMax:
                        case AnalyserTrendType.SignalValueMin:
                        case AnalyserTrendType.SignalValueMean:
                            analyserforMonoChannel.SignalEnabled = true;
                            break;

                        case AnalyserTrendType.BsrMean:
                        case AnalyserTrendType.BsrMax:
                        case AnalyserTrendType.BsrMin:
                            analyserforMonoChannel.BsrEnabled = true;
                            break;

                        case AnalyserTrendType.TachogramMean_sec:
                        case AnalyserTrendType.TachogramMax_sec:
                        case AnalyserTrendType.TachogramMin_sec:
                        case AnalyserTrendType.TachogramMean_bpm:
                        case AnalyserTrendType.TachogramMax_bpm:
                        case AnalyserTrendType.TachogramMin_bpm:
                            analyserforMonoChannel.TachogramEnabled = true;
                            break;

                        case AnalyserTrendType.Cfm:
                            analyserforMonoChannel.CfmEnabled = true;
                            break;
                    }
                }
            }
            // Empty when the protocol has no trend definitions.
            return monopolarChannelDataList;
        }
        #endregion

        #region Public method

        public static List<AnalyserTrendData> ProcessPeriod(AnalyserProtocol analyserProtocol, List<ElectrodeData> electrodeDataList)
        {
            return null;
        }

        private static List<AnalyserChannelData> ProcessEpochInPeriod(int epochNumber, List<ElectrodeData> electrodeDataList,
            AnalyserCalculationParameters calculationParameters, List<AnalyserChannelData> channelDataList)
        {
            return null;
        }

        private static void ProcessPeriodFromEpochs(List<AnalyserChannelData> monopolarChannelDataList, AnalyserCalculationParameters calculationParameters, int numEpoch)
        {
        }

        private static List<AnalyserTrendData> ConvertToAnalyserTrendData(List<AnalyserTrendDefinition> trendDefinitions, List<AnalyserChannelData> processDatas)
        {
            return null;
        }
        #endregion
    }
}
