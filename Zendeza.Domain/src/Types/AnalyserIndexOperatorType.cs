namespace Zendeza.Domain.Types
{
    /// <summary>
    /// Analyser index operators; values run from 0 to 3 in declared order.
    /// </summary>
    public enum AnalyserIndexOperatorType
    {
        Multiplication,
        Addition,
        Subtraction,
        AbsoluteValueSubtraction,
    }
}
