/*
 * Analyser alarm kinds: acoustic, visible, mail and TCP; Acoustic is zero.
 */
namespace Zendeza.Domain.Types
{
    public enum AnalyserAlarmType
    {
        Acoustic,
        Visible,
        Mail,
        Tcp,
    }
}
