/*
 * Families of analyser calculations that trend types are grouped into.
 */
namespace Zendeza.Services.Eeg.Analyser.Types
{
    public enum AnalyserCalculationType
    {
        Psd,
        Signal,
        AverageCoherence,
        Bsr,
        Tachogram,
        Cfm,
        FrequencyParameters,
        UserIndex,
        NumericalValue,
    }
}
