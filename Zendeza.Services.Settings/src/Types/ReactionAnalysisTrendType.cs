namespace Zendeza.Services.Settings.Types
{
    /// <summary>
    /// Which band parameter the reaction analysis compares before and after the reaction, in the order of the
    /// items of FrequencyParameters.Process.
    /// </summary>
    public enum ReactionAnalysisTrendType
    {
        DeltaBands,
        ThetaBands,
        AlphaBands,
        BetaBands,
        GammaBands,
        Total
    }
}
