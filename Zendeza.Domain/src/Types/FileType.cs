/*
 * File kinds with explicit, non-sequential codes; no member has the value zero.
 */
namespace Zendeza.Domain.Types
{
    public enum FileType
    {
        EventsFile = 21,
        AnalyserFile = 93,
        EegFile = 1,
        ReportFile = 11,
        ReportHedFile = 20,
        AnamnesisFile = 24
    }
}
