using System.Windows;
using System.Windows.Media;

namespace Zendeza.Controls.ReactionAnalyser.InternalControls
{
    /// <summary>
    /// Marks the baseline of the hovered channel: a small triangle whose tip lies at the control's top.
    /// </summary>
    public class Indicator : FrameworkElement
    {
        private const double size = 8;

        public Indicator()
        {
            Width = size;
            Height = size;
            IsHitTestVisible = false;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            var geometry = new StreamGeometry();
            using (var context = geometry.Open())
            {
                context.BeginFigure(new Point(0, -size / 2), true, true);
                context.LineTo(new Point(size, 0), true, false);
                context.LineTo(new Point(0, size / 2), true, false);
            }
            geometry.Freeze();
            drawingContext.DrawGeometry(Brushes.Red, null, geometry);
        }
    }
}
