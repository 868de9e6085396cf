using System.Windows;

namespace Zendeza.Controls.Core.Objects
{
    /// <summary>
    /// The areas of a drawn marker that the mouse can hit: the whole graphic, its two edges and its text.
    /// </summary>
    public class MarkerGraphic
    {
        public Marker Marker { get; set; }
        public Rect GraphicRect { get; set; } = Rect.Empty;
        public Rect LeftCaptureRect { get; set; } = Rect.Empty;
        public Rect RightCaptureRect { get; set; } = Rect.Empty;
        public Rect TextRect { get; set; } = Rect.Empty;
    }
}
