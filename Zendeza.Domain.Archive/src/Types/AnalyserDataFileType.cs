/*
 * Unknown is 0, so default(AnalyserDataFileType) is Unknown.
 */
namespace Zendeza.Domain.Archive.Types
{
    public enum AnalyserDataFileType
    {
        Unknown = 0,
        Analyser4 = 1,
    }
}
