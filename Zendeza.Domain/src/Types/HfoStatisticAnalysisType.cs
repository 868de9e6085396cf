/*
 * HFO statistic kinds, sixteen members each ending in _min; values run from 0 to 15 in declared
 * order, with R_min as zero.
 */
namespace Zendeza.Domain.Types
{
    public enum HfoStatisticAnalysisType
    {
        R_min,
        RwSp_min,
        RoutSp_min,
        FR_min,
        FRwSp_min,
        FRoutSp_min,
        FRwSpwR_min,
        FRwSpoutR_min,
        Sp_min,
        SpwR_min,
        SpwFR_min,
        RwSpoutFR_min,
        RoutSpoutFR_min,
        RoutFR_min,
        FRoutR_min,
        FRoutSpoutR_min,
    }
}
