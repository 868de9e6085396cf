/*
 * Holds the user's display settings for an event marker, with plain settable properties and no
 * validation. These cover a description, text and graphic colors, graphic shape, text position,
 * visualization mode and font.
 */
using Zendeza.Domain.Types;

namespace Zendeza.Domain.ComplexTypes
{
    public class EventMarkerUserSetting
    {
        public string Description { get; set; }
        /// <summary>
        /// Colors are stored as 32-bit unsigned ARGB values; this class does no packing or
        /// checking.
        /// </summary>
        public uint TextArgbColor { get; set; }
        public uint GraphicArgbColor { get; set; }
        public EventMarkerGraphicType GraphicType { get; set; }
        public VerticalAlignmentType TextPositionType { get; set; }
        public EventMarkerVisualizationType VisualizationType { get; set; }
        public string FontFamily { get; set; }
        public double FontSize { get; set; }
        public bool FontItalic { get; set; }
        public bool FontBold { get; set; }
    }
}
