/*
 * Marker display modes: text, graphic, or both; Text is zero.
 */
namespace Zendeza.Domain.Types
{
    public enum EventMarkerVisualizationType
    {
        Text,
        Graphic,
        TextAndGraphic
    }
}
