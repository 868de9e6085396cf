namespace Zendeza.Domain.Types
{
    /// <summary>
    /// Analyser data file formats; Unknown is zero, so it is the default.
    /// </summary>
    public enum AnalyserDataFileType
    {
        Unknown,
        Analyser4,
    }
}
