using Zendeza.Domain.Entities;
using Zendeza.Domain.Types;
using Zendeza.Services.Eeg.Analyser.Types;

namespace Zendeza.Services.Eeg.Analyser.AnalyserProcessors
{
    public static class AnalyserTrendExtension
    {
        public static AnalyserCalculationType GetCalculationType(this AnalyserTrendDefinition trendDefinition)
        {
            switch (trendDefinition.TrendType)
            {
                case AnalyserTrendType.SpectrogramArea:
                    return AnalyserCalculationType.Psd;
                case AnalyserTrendType.PeakFrequency:
                case AnalyserTrendType.BandPower:
                case AnalyserTrendType.RelativeBandPower:
                case AnalyserTrendType.SpectralEdgeFrequency:
                case AnalyserTrendType.Theta1:
                case AnalyserTrendType.Theta2:
                    return AnalyserCalculationType.FrequencyParameters;
                case AnalyserTrendType.Coherence:
                    return AnalyserCalculationType.AverageCoherence;
                case AnalyserTrendType.Max:
                case AnalyserTrendType.Min:
                case AnalyserTrendType.Avg:
                    return AnalyserCalculationType.Signal;
                case AnalyserTrendType.Burst:
                case AnalyserTrendType.Suppression:
                case AnalyserTrendType.Suppression2:
                    return AnalyserCalculationType.Bsr;
                case AnalyserTrendType.HRMax:
                case AnalyserTrendType.HRMin:
                case AnalyserTrendType.HRAvg:
                case AnalyserTrendType.RRMax:
                case AnalyserTrendType.RRMin:
                case AnalyserTrendType.RRAvg:
                    return AnalyserCalculationType.Tachogram;
                case AnalyserTrendType.MedianFrequency:
                    return AnalyserCalculationType.Cfm;
                case AnalyserTrendType.NumericalValue:
                    return AnalyserCalculationType.NumericalValue;
                default:
                    return AnalyserCalculationType.Signal;
            }
        }
    }
}
