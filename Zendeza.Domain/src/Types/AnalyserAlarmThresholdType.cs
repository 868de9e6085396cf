/*
 * Alarm threshold modes: off, inside the limits or outside them.
 */
namespace Zendeza.Domain.Types
{
    public enum AnalyserAlarmThresholdType
    {
        Off,
        InsideLimit,
        OutsideLimit,
    }
}
