namespace Zendeza.Domain.Types
{
    /// <summary>
    /// Analyser channel kinds: monopolar, derivation or group; Monopolar is zero.
    /// </summary>
    public enum AnalyserChannelType
    {
        Monopolar,
        Derivation,
        Group,
    }
}
