/*
 * Marker graphic shapes; VerticalLine is zero, so it is the default.
 */
namespace Zendeza.Domain.Types
{
    public enum EventMarkerGraphicType 
    {
        VerticalLine,
        Underline,
        FillRectangle,
        EmptyRectangle,
        Icon,
        None,
    }
}
