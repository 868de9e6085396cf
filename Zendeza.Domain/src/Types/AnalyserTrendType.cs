namespace Zendeza.Domain.Types
{
    /// <summary>
    /// Analyser trend kinds. Values run from 0 to 7 up to AverageCoherence. BsrMax is then fixed at
    /// 9, so 8 is unused, and each later member counts up from there, ending with External at 23.
    /// </summary>
    public enum AnalyserTrendType
    {
        Psd,
        AbsolutePower,
        RelativePower,
        Sef,
        Pf,
        Mdf,
        Mf,
        AverageCoherence,
        BsrMax = 9,
        BsrMin,
        BsrMean,
        SignalValueMax,
        SignalValueMin,
        SignalValueMean,
        TachogramMax_bpm,
        TachogramMin_bpm,
		TachogramMean_bpm,
        TachogramMax_sec,
        TachogramMin_sec,
        TachogramMean_sec,
        Cfm,
        NumericalValue,
        Default,
        External
    }
}
