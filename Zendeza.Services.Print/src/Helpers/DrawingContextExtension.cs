using System.Windows;
using System.Windows.Media;

namespace Zendeza.Services.Print.Helpers
{
    internal static class DrawingContextExtension
    {
        /// <summary>
        /// Draws the text turned by angle degrees about the anchor point; the alignment places the text's
        /// top, middle or bottom (before turning) on the anchor.
        /// </summary>
        public static void DrawText(this DrawingContext drawingContext, FormattedText text, double angle, Point anchor,
            VertAlignment alignment)
        {
            double offsetY = alignment == VertAlignment.Top ? 0 : alignment == VertAlignment.Middle ? -text.Height / 2 : -text.Height;
            drawingContext.PushTransform(new RotateTransform(angle, anchor.X, anchor.Y));
            drawingContext.DrawText(text, new Point(anchor.X, anchor.Y + offsetY));
            drawingContext.Pop();
        }
    }
}
