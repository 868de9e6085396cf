/*
 * Maps each trend type to the calculation family that computes it. Related statistics, such as the
 * three signal values or the six tachogram outputs, share one family.
 */
using Zendeza.Domain.Entities;
using Zendeza.Domain.Types;
using Zendeza.Services.Eeg.Analyser.Types;

namespace Zendeza.Services.Eeg.Analyser.AnalyserProcessors
{
    public static class AnalyserTrendExtension
    {
        /// <summary>
        /// Each case returns directly. No trend type maps to UserIndex or AverageCoherence's
        /// neighbours except where listed, and none maps to UserIndex here.
        /// </summary>
        public static AnalyserCalculationType GetCalculationType(this AnalyserTrendDefinition trendDefinition)
        {
            switch (trendDefinition.TrendType)
            {
                case AnalyserTrendType.Psd:
                    return AnalyserCalculationType.Psd;
                case AnalyserTrendType.Pf:
                case AnalyserTrendType.AbsolutePower:
                case AnalyserTrendType.RelativePower:
                case AnalyserTrendType.Sef:
                case AnalyserTrendType.Mdf:
                case AnalyserTrendType.Mf:
                    return AnalyserCalculationType.FrequencyParameters;
                case AnalyserTrendType.AverageCoherence:
                    return AnalyserCalculationType.AverageCoherence;
                case AnalyserTrendType.SignalValueMax:
                case AnalyserTrendType.SignalValueMin:
                case AnalyserTrendType.SignalValueMean:
                    return AnalyserCalculationType.Signal;
                case AnalyserTrendType.BsrMax:
                case AnalyserTrendType.BsrMin:
                case AnalyserTrendType.BsrMean:
                    return AnalyserCalculationType.Bsr;
                case AnalyserTrendType.TachogramMax_bpm:
                case AnalyserTrendType.TachogramMin_bpm:
                case AnalyserTrendType.TachogramMean_bpm:
                case AnalyserTrendType.TachogramMax_sec:
                case AnalyserTrendType.TachogramMin_sec:
                case AnalyserTrendType.TachogramMean_sec:
                    return AnalyserCalculationType.Tachogram;
                case AnalyserTrendType.Cfm:
                    return AnalyserCalculationType.Cfm;
                case AnalyserTrendType.NumericalValue:
                    return AnalyserCalculationType.NumericalValue;
                // Any trend type without its own case, including future enum values, is treated as
                // a Signal calculation.
                default:
                    return AnalyserCalculationType.Signal;
            }
        }
    }
}
