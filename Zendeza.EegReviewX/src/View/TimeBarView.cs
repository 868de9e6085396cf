/*
 * Draws a TimeBarViewModel as a horizontal strip, where x grows linearly with time from ExamBegin
 * to ExamEnd. When the DataContext changes, the element moves its PropertyChanged subscription to
 * the new model, and any property change redraws the whole strip. OnRender paints the background,
 * then the three bands, then the markers, the overview frame and the page line, so later items
 * cover earlier ones. A left click runs the model's Go To Time command.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Zendeza.EegReviewX.ViewModel;

namespace Zendeza.EegReviewX.View
{
    /// <summary>
    /// The exam overview of a TimeBarViewModel (its DataContext) drawn along the whole exam: sections in the
    /// top band, videos in the middle band, the reduction preview in the bottom band, markers as thin lines,
    /// the overview interval as a frame and the page start as a red line. A click opens Go To Time.
    /// </summary>
    internal sealed class TimeBarView : FrameworkElement
    {
        /// <summary>
        /// Brushes and pens are shared by every instance, so no new ones are made per render.
        /// </summary>
        private static readonly Brush SectionBrush = Brushes.SteelBlue;
        private static readonly Brush VideoBrush = Brushes.DarkOrange;
        private static readonly Brush PreviewBrush = Brushes.SeaGreen;
        private static readonly Pen MarkerPen = new Pen(Brushes.Black, 1);
        private static readonly Pen OverviewPen = new Pen(Brushes.DimGray, 1);
        private static readonly Pen PagePen = new Pen(Brushes.Red, 2);

        public TimeBarView()
        {
            DataContextChanged += (s, e) =>
            {
                // Unsubscribing from the old model stops it from invalidating this element after
                // it has been replaced.
                if (e.OldValue is INotifyPropertyChanged oldModel)
                    oldModel.PropertyChanged -= Model_PropertyChanged;
                if (e.NewValue is INotifyPropertyChanged newModel)
                    newModel.PropertyChanged += Model_PropertyChanged;
                InvalidateVisual();
            };
        }

        private void Model_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            InvalidateVisual();
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            drawingContext.DrawRectangle(Brushes.WhiteSmoke, null, new Rect(RenderSize));
            var model = DataContext as TimeBarViewModel;
            // An empty or inverted exam range would make the divisor in ToX zero or negative, so
            // only the background is drawn then.
            if (model == null || model.ExamEnd <= model.ExamBegin)
                return;

            // For a height of 60, sections fill 0 to 20, videos 20 to 40 and the reduction preview
            // 40 to 60.
            double band = RenderSize.Height / 3;
            if (model.Sections != null)
                foreach (var section in model.Sections)
                    DrawRange(drawingContext, model, SectionBrush, null, section.StartTime, section.EndTime, 0, band);
            if (model.Videos != null)
                foreach (var video in model.Videos)
                    DrawRange(drawingContext, model, VideoBrush, null, video.Begin, video.End, band, band);
            if (model.ShowReductionPreview && model.ReductionPreviewRanges != null)
                foreach (var interval in model.ReductionPreviewRanges)
                    DrawRange(drawingContext, model, PreviewBrush, null, interval.Range.Min, interval.Range.Max, 2 * band, band);
            // Markers span the full height with an outline only, so a zero-length marker still
            // shows as a vertical line.
            if (model.Markers != null)
                foreach (var marker in model.Markers)
                    DrawRange(drawingContext, model, null, MarkerPen, marker.Begin, marker.End, 0, RenderSize.Height);
            // The frame starts at OverviewBegin and spans TimebarOverviewInterval, over all bands.
            DrawRange(drawingContext, model, null, OverviewPen, model.OverviewBegin, model.OverviewBegin + model.TimebarOverviewInterval, 0, RenderSize.Height);
            double x = ToX(model, model.PageBegin);
            drawingContext.DrawLine(PagePen, new Point(x, 0), new Point(x, RenderSize.Height));
        }

        private void DrawRange(DrawingContext drawingContext, TimeBarViewModel model, Brush brush, Pen pen, DateTime begin, DateTime end, double top, double height)
        {
            double left = ToX(model, begin);
            // The width is clamped at zero because Rect throws on a negative width, which an end
            // before its begin would give.
            drawingContext.DrawRectangle(brush, pen, new Rect(left, top, Math.Max(ToX(model, end) - left, 0), height));
        }

        private double ToX(TimeBarViewModel model, DateTime time)
        {
            // For a 10-minute exam drawn 600 px wide, a time 2 minutes after ExamBegin maps to 600
            // * 120 / 600 = 120 px. Times outside the exam give x below 0 or beyond the width.
            return RenderSize.Width * (time - model.ExamBegin).TotalSeconds / (model.ExamEnd - model.ExamBegin).TotalSeconds;
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            // The click position is not used, so any left click on the strip opens the dialog, and
            // nothing happens without a TimeBarViewModel.
            base.OnMouseLeftButtonUp(e);
            // The same mode as the ribbon's Go To Time button.
            (DataContext as TimeBarViewModel)?.CommandGotoTime.Execute(1);
        }
    }
}
