/*
 * Analyser cell kinds; Undefined is zero, so an unset value reads Undefined.
 */
namespace Zendeza.Domain.Types
{
    public enum AnalyserCellType
    {
        Undefined,
        Dsa,
        Trends,
        Cfm,
        UserIndex
    }
}
