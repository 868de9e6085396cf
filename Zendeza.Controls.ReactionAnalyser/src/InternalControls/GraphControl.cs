/*
 * Draws a fixed-size graph of two value series on one vertical scale. OnRender always paints the
 * frame and the Derivation title, then stops if GraphData is null. Otherwise it finds one maximum
 * over both arrays and passes it to DrawCurve for each array, so the curves can be compared.
 * Setting either property re-renders through AffectsRender.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace Zendeza.Controls.ReactionAnalyser.InternalControls
{
    /// <summary>
    /// Spectrum of the hovered channel: the spectrum before the reaction (GraphData.Item1) and after it
    /// (GraphData.Item2) drawn as two curves on one scale, with the derivation's name above them.
    /// </summary>
    public class GraphControl : FrameworkElement
    {
        /// <summary>
        /// Only a new tuple triggers a render. Changing values inside the existing arrays does not.
        /// </summary>
        public static readonly DependencyProperty GraphDataProperty = DependencyProperty.Register(
            "GraphData", typeof(Tuple<double[], double[]>), typeof(GraphControl),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty DerivationProperty = DependencyProperty.Register(
            "Derivation", typeof(string), typeof(GraphControl),
            new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Frozen static pens shared by all instances.
        /// </summary>
        private static readonly Pen borderPen = CreatePen(Colors.Gray);
        private static readonly Pen prePen = CreatePen(Colors.Blue);
        private static readonly Pen postPen = CreatePen(Colors.Red);

        public GraphControl()
        {
            // Fixed size. Hit testing is off, so mouse input passes to what lies below.
            Width = 200;
            Height = 120;
            IsHitTestVisible = false;
        }

        public Tuple<double[], double[]> GraphData
        {
            get { return (Tuple<double[], double[]>)GetValue(GraphDataProperty); }
            set { SetValue(GraphDataProperty, value); }
        }

        public string Derivation
        {
            get { return (string)GetValue(DerivationProperty); }
            set { SetValue(DerivationProperty, value); }
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            var bounds = new Rect(0, 0, ActualWidth, ActualHeight);
            drawingContext.DrawRectangle(Brushes.White, borderPen, bounds);

            var text = new FormattedText(Derivation ?? string.Empty, CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                new Typeface("Segoe UI"), 11, Brushes.Black, 1.0);
            drawingContext.DrawText(text, new Point(4, 2));

            var data = GraphData;
            if (data == null)
            {
                return;
            }

            // The plot area sits below the title with a 4-pixel margin, and Math.Max keeps its
            // size at 0 or more in a small control. For example, 200×120 with a title 15 high
            // gives x 4, y 19, width 192, height 97.
            var plot = new Rect(4, text.Height + 4, Math.Max(0, ActualWidth - 8), Math.Max(0, ActualHeight - text.Height - 8));
            // Null or empty arrays are skipped, and the result is 0 when neither has values.
            // DrawCurve then draws nothing.
            double max = new[] { data.Item1, data.Item2 }.Where(a => a != null && a.Length > 0).Select(a => a.Max()).DefaultIfEmpty(0).Max();
            DrawCurve(drawingContext, data.Item1, plot, max, prePen);
            DrawCurve(drawingContext, data.Item2, plot, max, postPen);
        }

        private static void DrawCurve(DrawingContext drawingContext, double[] values, Rect plot, double max, Pen pen)
        {
            // Two points are needed because x divides by Length - 1, and max must be positive
            // because y divides by it.
            if (values == null || values.Length < 2 || max <= 0)
            {
                return;
            }

            var geometry = new StreamGeometry();
            using (var context = geometry.Open())
            {
                for (int i = 0; i < values.Length; i++)
                {
                    // x steps evenly across the width and y rises from the bottom in proportion to
                    // value/max. For example, 5 values over width 192 step 48 apart, and a value
                    // equal to max lies on the top edge.
                    var point = new Point(plot.Left + plot.Width * i / (values.Length - 1), plot.Bottom - plot.Height * values[i] / max);
                    if (i == 0)
                    {
                        // Not filled and not closed, so the figure is an open polyline.
                        context.BeginFigure(point, false, false);
                    }
                    else
                    {
                        context.LineTo(point, true, false);
                    }
                }
            }
            // Frozen so the geometry cannot change after it is passed to DrawGeometry.
            geometry.Freeze();
            drawingContext.DrawGeometry(null, pen, geometry);
        }

        private static Pen CreatePen(Color color)
        {
            var pen = new Pen(new SolidColorBrush(color), 1);
            pen.Freeze();
            return pen;
        }
    }
}
