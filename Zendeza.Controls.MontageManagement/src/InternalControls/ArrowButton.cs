using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Zendeza.Controls.MontageManagement.InternalControls
{
    /// <summary>
    /// Arrow of one derivation, drawn from its top-left corner (the centre of the inverting electrode) along its
    /// Width (the distance to the non-inverting electrode) and turned by Angle. Threshold keeps both ends outside
    /// the electrode buttons. Foreground colours it; HiliteBrush replaces it while hilited; selected arrows are thicker.
    /// </summary>
    public class ArrowButton : Control
    {
        private readonly RotateTransform rotation = new RotateTransform();
        private bool isHilited;
        private bool isSelected;
        private double angle;

        public ArrowButton()
        {
            Height = 0;
            RenderTransform = rotation;
            IsHitTestVisible = false;
        }

        public int LineIndex { get; set; }

        public long InvertingId { get; set; }

        public long NotInvertingId { get; set; }

        public double Threshold { get; set; }

        public Brush HiliteBrush { get; set; }

        /// <summary>Direction in degrees, clockwise from the x axis.</summary>
        public double Angle
        {
            get => angle;
            set
            {
                angle = value;
                rotation.Angle = value;
            }
        }

        public bool IsHilited
        {
            get => isHilited;
            set { isHilited = value; InvalidateVisual(); }
        }

        public bool IsSelected
        {
            get => isSelected;
            set { isSelected = value; InvalidateVisual(); }
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            double start = Threshold;
            double end = ActualWidth - Threshold;
            if (end <= start)
            {
                return;
            }

            var brush = IsHilited && HiliteBrush != null ? HiliteBrush : Foreground;
            var pen = new Pen(brush, IsSelected ? 3 : 1.5);
            double head = Math.Min(6, (end - start) / 2);

            drawingContext.DrawLine(pen, new Point(start, 0), new Point(end, 0));
            drawingContext.DrawLine(pen, new Point(end, 0), new Point(end - head, -head / 2));
            drawingContext.DrawLine(pen, new Point(end, 0), new Point(end - head, head / 2));
        }
    }
}
