/*
 * Marker duration kinds: ZeroDuration is zero, Interval is one.
 */
namespace Zendeza.Domain.Types
{
    public enum EventMarkerDurationType
    {
        ZeroDuration,
        Interval,
    }
}
