/*
 * Marker insertion modes: one click, click and drag, or two clicks.
 */
namespace Zendeza.Domain.Types
{
    public enum EventMarkerInsertionType
    {
        OneClick,
        ClickAndDrag,
        TwoClicks,
    }
}
