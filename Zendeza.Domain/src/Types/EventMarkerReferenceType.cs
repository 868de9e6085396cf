/*
 * Marker reference scope; SingleLine is zero and None comes last.
 */
namespace Zendeza.Domain.Types
{
    public enum EventMarkerReferenceType
    {
        SingleLine,
        AllLines,
        None,
    }
}
