/*
 * Draws a list of value pairs as a strip of columns, where the first value of each pair sets the
 * column's bottom and the second sets its top. Values below a threshold are scaled linearly and
 * larger values logarithmically. OnRender reuses one offscreen bitmap: it sizes the bitmap to the
 * control, clears it, lets DrawLines paint through its GDI graphics, and then copies the result
 * into the WPF drawing context. All three properties affect rendering, so setting any of them
 * redraws the strip.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Zendeza.Controls.Core;
using System.Drawing;
using Zendeza.Framework.Graphics.Extensions;
using Brush = System.Drawing.Brush;
using Color = System.Windows.Media.Color;
using Colors = System.Windows.Media.Colors;
using Pen = System.Drawing.Pen;
using Point = System.Drawing.Point;
using Rectangle = System.Drawing.Rectangle;

namespace Zendeza.Controls.EegAnalyser.InternalControls.Cfm
{
    public partial class CfmPlotter : UserControl
    {        
        /// <summary>
        /// Height of the bar drawn on the bottom edge for an item whose two values are both 0.1.
        /// </summary>
        private const int zeroItemHeightPixels = 2;
        /// <summary>
        /// Kept for the control's lifetime and resized on each render instead of being recreated.
        /// </summary>
        private readonly WriteableBitmapExt wpfBitmap = new WriteableBitmapExt();

        public CfmPlotter()
        {
            this.InitializeComponent();
            // Stops columns that round past the edges from drawing outside the control.
            this.ClipToBounds = true;
        }

        /// <summary>
        /// Assigning a new list triggers a redraw, but changing the contents of the same list
        /// raises no property change and so does not.
        /// </summary>
        public static readonly DependencyProperty CfmDataProperty = DependencyProperty.Register(
             "CfmData", typeof(List<double[]>), typeof(CfmPlotter), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty GraphColorProperty = DependencyProperty.Register(
            nameof(GraphColor), typeof(Color), typeof(CfmPlotter), new FrameworkPropertyMetadata(Colors.Blue, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Top of the vertical scale: the plot threshold times log10 of this value maps to the full
        /// bitmap height.
        /// </summary>
        public static readonly DependencyProperty VisualRangeValueMaxProperty = DependencyProperty.Register(
            "VisualRangeValueMax", typeof(double), typeof(CfmPlotter), new FrameworkPropertyMetadata(500d, FrameworkPropertyMetadataOptions.AffectsRender));

        [Category("Custom")]
        public List<double[]> CfmData
        {
            get => (List<double[]>)this.GetValue(CfmDataProperty);
            set => this.SetValue(CfmDataProperty, value);
        }

        [Category("Custom")]
        public Color GraphColor
        {
            get => (Color)this.GetValue(GraphColorProperty);
            set => this.SetValue(GraphColorProperty, value);
        }
        
        [Category("Custom")]
        public double VisualRangeValueMax
        {
            get => (double)this.GetValue(VisualRangeValueMaxProperty);
            set => this.SetValue(VisualRangeValueMaxProperty, value);
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            // A size below one pixel truncates to zero and leaves no bitmap to draw into.
            if ((int)this.RenderSize.Width == 0 || (int)this.RenderSize.Height == 0)
            {
                return;
            }

            try
            {
                this.wpfBitmap.CreateOrResize(this.RenderSize);
                this.wpfBitmap.RenderOpen(true);
                this.wpfBitmap.Clear();

                if (this.CfmData != null && this.CfmData.Count > 0)
                {
                    this.DrawLines(this.wpfBitmap, this.CfmData, this.GraphColor);
                }

                this.wpfBitmap.PersistToDrawingContext(drawingContext);
            }
            finally
            {
                // Runs even when a drawing step throws, so the bitmap is not left open for the
                // next render.
                this.wpfBitmap.RenderClose();
            }
        }

        private void DrawLines(WriteableBitmapExt wpfGdiBitmap, List<double[]> data, Color color)
        {
            using (var fillBrush = new SolidBrush(color.ToGdiColor()))
            using (var pen = new Pen(color.ToGdiColor()))
            {
                // Scaled value of VisualRangeValueMax; a maximum of 1 gives log10 of zero and
                // stops drawing below.
                var tresholdInLogScale = CfmGraph.LinearPlotThreshold * Math.Log10(this.VisualRangeValueMax);

                if (tresholdInLogScale == 0)
                {
                    return;
                }

                // Pixels per scaled unit, so a value at the scaled maximum reaches the top edge.
                var k = wpfGdiBitmap.Height / tresholdInLogScale;

                if (k == 0)
                {
                    return;
                }

                var yBottom = wpfGdiBitmap.Height;
                // Worked example: a width of 100 and 3 items give 33.33 pixels each, so the column
                // edges fall at 33, 67 and 100.
                var singlePointWidth = (double)wpfGdiBitmap.Width / data.Count;
                var prevX = 0;

                for (var i = 0; i < data.Count; i++)
                {
                    // Each entry needs at least two values: the first sets the column's bottom and
                    // the second its top.
                    var sourceValue = data[i][0];
                    var destValue = data[i][1];

                    int yTop;
                    int yBottomLoc;

                    // This is an exact double comparison, so only pairs equal to 0.1 get the fixed
                    // thin bar at the bottom.
                    if (sourceValue == 0.1
                        && destValue == 0.1)
                    {
                        yTop = wpfGdiBitmap.Height - zeroItemHeightPixels;
                        yBottomLoc = wpfGdiBitmap.Height;
                    }
                    else
                    {
                        // Values under the threshold stay linear; any other value becomes the
                        // threshold times log10 of the value.
                        var sourceInLogScale = sourceValue < CfmGraph.LinearPlotThreshold ? sourceValue : CfmGraph.LinearPlotThreshold * Math.Log10(sourceValue);
                        var destInLogScale = destValue < CfmGraph.LinearPlotThreshold ? destValue : CfmGraph.LinearPlotThreshold * Math.Log10(destValue);
                        // Adding 0.5 before the int cast rounds non-negative positions to the
                        // nearest pixel; a top above the scaled maximum is clipped to the top
                        // edge.
                        yTop = (int)(yBottom - destInLogScale * k + 0.5);

                        if (yTop < 0)
                        {
                            yTop = 0;
                        }

                        yBottomLoc = (int)(yBottom - sourceInLogScale * k + 0.5);
                    }

                    var x = (int)((i + 1) * singlePointWidth + 0.5);
                    // One pixel is left between neighbouring columns, so in the example above the
                    // first column is 32 pixels wide.
                    var rectWidth = x - prevX - 1;

                    // When there are more items than pixels, a column collapses to a one-pixel
                    // vertical line at the previous edge.
                    if (rectWidth <= 0)
                    {
                        this.wpfBitmap.GdiGraphics.DrawLine(pen, prevX, yTop, prevX, yBottomLoc);
                    }
                    else
                    {
                        var rectangle = new Rectangle(prevX, yTop, rectWidth, Math.Abs(yBottomLoc - yTop));
                        wpfGdiBitmap.GdiGraphics.DrawRectangle(pen, rectangle);
                        wpfGdiBitmap.GdiGraphics.FillRectangle(fillBrush, rectangle);
                    }

                    // The next column starts where this one ended, so rounding errors do not add
                    // up across the strip.
                    prevX = x;
                }
            }
        }
    }
}
