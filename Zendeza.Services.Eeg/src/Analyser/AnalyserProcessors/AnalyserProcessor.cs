/*
 * Runs every trend and user index of an analyser protocol over one period of electrode data. The
 * constructor builds a processor pool once: it chooses a processor class for each trend definition
 * by trend type and channel type, then adds one AnalyserUserIndexProcessor per index definition.
 * ProcessPeriod calls each pooled processor, in pool order, on the same electrode data list and
 * collects the results, logging and skipping any processor that throws.
 */
using Common.Logging;
using Zendeza.Domain.ComplexTypes;
using Zendeza.Domain.Entities;
using Zendeza.Domain.Types;
using Zendeza.Services.Eeg.ComplexType;
using System;
using System.Collections.Generic;

namespace Zendeza.Services.Eeg.Analyser.AnalyserProcessors
{
    /// <summary>
    /// The analyser processor class.
    /// </summary>
    public class AnalyserProcessor
    {
        /// <summary>
        /// Errors from individual processors are written to the logger named filelogger.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger("filelogger");

        private AnalyserProtocol analyserProtocol;

        /// <summary>
        /// Trend definitions come first, then index definitions, and ProcessPeriod reports results
        /// in this order.
        /// </summary>
        private List<IAnalyserTrendProcessor> analyserTrendProcessorPool = new List<IAnalyserTrendProcessor>();

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="AnalyserProcessor"/> class.
        /// </summary>
        /// <param name="analyserProtocol">The analyser protocol.</param>
        /// <param name="srcMatrix">The src matrix.</param>
        /// <param name="notchFilterFrequency">The notch filter frequency.</param>
        public AnalyserProcessor(AnalyserProtocol analyserProtocol, SrcMatrix srcMatrix, double notchFilterFrequency)
        {
            this.analyserProtocol = analyserProtocol;

            // Only definitions in TrendDefinitionsInCellTrendType get a trend processor.
            foreach (AnalyserTrendDefinition analyserTrendDefinition in analyserProtocol.TrendDefinitionsInCellTrendType)
            {
                IAnalyserTrendProcessor analyserTrendProcessor =
                    GetAnalyserTrendProcessor(analyserTrendDefinition, analyserProtocol.GrandEpochPeriod, srcMatrix, notchFilterFrequency);
                analyserTrendProcessorPool.Add(analyserTrendProcessor);
            }

            // Index processors receive the same grand epoch period, SRC matrix and notch frequency
            // as the trend processors.
            foreach (AnalyserIndexDefinition analyserIndexDefinition in analyserProtocol.AllIndexDefinitions)
            {
                IAnalyserTrendProcessor analyserTrendProcessor =
                    new AnalyserUserIndexProcessor(analyserIndexDefinition, analyserProtocol.GrandEpochPeriod, srcMatrix, notchFilterFrequency);
                analyserTrendProcessorPool.Add(analyserTrendProcessor);
            }
        }

        /// <summary>
        /// Gets the analyser trend processor.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="grandEpoch">The grand epoch.</param>
        /// <param name="srcMatrix">The src matrix.</param>
        /// <param name="notchFilterFrequency">The notch filter frequency.</param>
        /// <returns></returns>
        public static IAnalyserTrendProcessor GetAnalyserTrendProcessor(AnalyserTrendDefinition item, TimeSpan grandEpoch, SrcMatrix srcMatrix, double notchFilterFrequency)
        {
            IAnalyserTrendProcessor analyserTrendProcessor = null;

            // A trend type not listed here leaves the result null, and the constructor still adds
            // that value to the pool.
            switch (item.TrendType)
            {
                case AnalyserTrendType.Psd:
                case AnalyserTrendType.AbsolutePower:
                case AnalyserTrendType.Pf:
                case AnalyserTrendType.Mf:
                case AnalyserTrendType.Sef:
                case AnalyserTrendType.Mdf:
                case AnalyserTrendType.RelativePower:
                    {
                        // Derivation channels use the two-electrode difference processor; every
                        // other channel type uses the per-electrode processor.
                        if(item.Channel.ChannelType == AnalyserChannelType.Derivation)
                        {
                            analyserTrendProcessor = new AnalyserFrequencyAnalysisDerivationProcessor(item, grandEpoch, srcMatrix, notchFilterFrequency);
                        }
                        else
                        {
                            analyserTrendProcessor = new AnalyserFrequencyAnalysisProcessor(item, grandEpoch, srcMatrix, notchFilterFrequency);
                        }
                        break;
                    }
                case AnalyserTrendType.AverageCoherence:
                    {
                        analyserTrendProcessor = new AnalyserAverageCoherenceProcessor(item, grandEpoch, srcMatrix, notchFilterFrequency);
                        break;
                    }
                case AnalyserTrendType.BsrMax:
                case AnalyserTrendType.BsrMin:
                case AnalyserTrendType.BsrMean:
                    {
                        analyserTrendProcessor = new AnalyserBsrProcessor(item, grandEpoch, srcMatrix, notchFilterFrequency);
                        break;
                    }
                case AnalyserTrendType.SignalValueMax:
                case AnalyserTrendType.SignalValueMin:
                case AnalyserTrendType.SignalValueMean:
                    {
                        analyserTrendProcessor = new AnalyserSignalProcessor(item, grandEpoch, srcMatrix, notchFilterFrequency);
                        break;
                    }
                case AnalyserTrendType.TachogramMax_bpm:
                case AnalyserTrendType.TachogramMin_bpm:
                case AnalyserTrendType.TachogramMean_bpm:
                case AnalyserTrendType.TachogramMax_sec:
                case AnalyserTrendType.TachogramMin_sec:
                case AnalyserTrendType.TachogramMean_sec:
                    {
                        // Tachogram processors take no SRC matrix, Cfm takes no notch frequency,
                        // and the numerical-value processor takes neither.
                        analyserTrendProcessor = new AnalyserTachogramProcessor(item, grandEpoch, notchFilterFrequency);
                        break;
                    }
                case AnalyserTrendType.Cfm:
                    {
                        analyserTrendProcessor = new AnalyserCfmProcessor(item, grandEpoch, srcMatrix);
                        break;
                    }
                case AnalyserTrendType.NumericalValue:
                    {
                        analyserTrendProcessor = new AnalyserNumericalValueProcessor(item, grandEpoch);
                        break;
                    }
            }

            return analyserTrendProcessor;

        }

        #endregion

        /// <summary>
        /// Processes the period.
        /// </summary>
        /// <param name="electrodeDataList">The electrode data list.</param>
        /// <returns></returns>
        public List<AnalyserTrendData> ProcessPeriod(List<ElectrodeData> electrodeDataList)
        {
            List<AnalyserTrendData> analyserTrendDataList = new List<AnalyserTrendData>();

            foreach (IAnalyserTrendProcessor item in analyserTrendProcessorPool)
            {
                // Each processor has its own try, so one failure does not stop the rest.
                try
                {
                    AnalyserTrendData analyserTrendData = item.Process(electrodeDataList);
                    analyserTrendDataList.Add(analyserTrendData);
                }
                catch (Exception ex)
                {
                    // A failed processor adds no entry, so the returned list can be shorter than
                    // the pool and its positions may not line up with the definitions.
                    log.Error("ProcessPeriod failed: " + ex.Message, ex);
                }
            }

            return analyserTrendDataList;
        }
    }
}
