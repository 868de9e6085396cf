/*
 * Plots each series in TrendData as a polyline on an off-screen bitmap, then copies that bitmap
 * into the WPF drawing context on every render. Every dependency property is registered with
 * AffectsRender, so assigning any of them schedules a redraw. OnRender resizes and clears the
 * shared bitmap, draws the series in list order, persists the result and always closes the bitmap.
 * DrawLines maps the VisualRangeValueMin to VisualRangeValueMax band onto the bitmap height and
 * spreads the points across its full width.
 */
using Zendeza.Controls.Core.Drawing;
using Zendeza.Controls.Core;
using Zendeza.Framework.Graphics.Extensions;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Zendeza.Controls.EegAnalyser.InternalControls.Trend
{
    public partial class TrendPlotter : UserControl
    {
        
        /// <summary>
        /// Reused across renders and resized to RenderSize each time, so drawing does not allocate
        /// a new bitmap per frame.
        /// </summary>
        private readonly WriteableBitmapExt wpfBitmap = new WriteableBitmapExt();
        private readonly OptimizedLine2D optimizedLine2D = new OptimizedLine2D();

        #region Dependency Properties

        /// <summary>
        /// Each tuple's array is one series; its Guid is not read here. Adding items to the same
        /// list does not trigger a redraw, because only assigning the property does.
        /// </summary>
        [System.ComponentModel.Category("Custom")]
        public List<Tuple<Guid, double[]>> TrendData
        {
            get => (List<Tuple<Guid, double[]>>)GetValue(TrendDataProperty);
            set => SetValue(TrendDataProperty, value);
        }

        public static readonly DependencyProperty TrendDataProperty =
            DependencyProperty.Register(nameof(TrendData), typeof(List<Tuple<Guid, double[]>>), typeof(TrendPlotter),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        [System.ComponentModel.Category("Custom")]
        public List<Color> TrendColors
        {
            get => (List<Color>)GetValue(TrendColorsProperty);
            set => SetValue(TrendColorsProperty, value);
        }

        /// <summary>
        /// This default list is one object shared by every instance that does not set its own.
        /// Series beyond four reuse colours from the start of the list.
        /// </summary>
        public static readonly DependencyProperty TrendColorsProperty =
            DependencyProperty.Register(nameof(TrendColors), typeof(List<Color>), typeof(TrendPlotter),
                new FrameworkPropertyMetadata(new List<Color>
                {
                    Colors.Blue,
                    Colors.OrangeRed,
                    Colors.Green,
                    Colors.Sienna
                }, FrameworkPropertyMetadataOptions.AffectsRender));

        [System.ComponentModel.Category("Custom")]
        public double VisualRangeValueMax
        {
            get => (double)GetValue(VisualRangeValueMaxProperty);
            set => SetValue(VisualRangeValueMaxProperty, value);
        }

        /// <summary>
        /// Upper edge of the plotted value band, 500 by default; together with the minimum it sets
        /// the vertical scale.
        /// </summary>
        public static readonly DependencyProperty VisualRangeValueMaxProperty =
            DependencyProperty.Register("VisualRangeValueMax", typeof(double), typeof(TrendPlotter), new FrameworkPropertyMetadata(500.0, FrameworkPropertyMetadataOptions.AffectsRender));

        [System.ComponentModel.Category("Custom")]
        public double VisualRangeValueMin
        {
            get => (double)GetValue(VisualRangeValueMinProperty);
            set => SetValue(VisualRangeValueMinProperty, value);
        }

        public static readonly DependencyProperty VisualRangeValueMinProperty =
            DependencyProperty.Register("VisualRangeValueMin", typeof(double), typeof(TrendPlotter), new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender));

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="TrendPlotter"/> class.
        /// </summary>
        public TrendPlotter()
        {
            InitializeComponent();
            ClipToBounds = true;
        }

        /// <summary>
        /// When overridden in a derived class, participates in rendering
        /// operations that are directed by the layout system.
        /// </summary>
        /// <param name="drawingContext">The drawing instructions for a specific element.
        /// This context is provided to the layout system.
        /// </param>
        protected override void OnRender(DrawingContext drawingContext)
        {
            // The casts truncate, so a size under one pixel in either direction also skips
            // drawing.
            if ((int)RenderSize.Width == 0 || (int)RenderSize.Height == 0)
            {
                return;
            }

            try
            {
                // RenderOpen must follow the resize, and the finally block below closes the bitmap
                // even when a step throws.
                wpfBitmap.CreateOrResize(RenderSize);

                wpfBitmap.RenderOpen(true);
                wpfBitmap.Clear();

                // Colour index: the fifth series (index 4) takes 4 % 4 = 0, which is Blue by
                // default. Null entries are skipped but still hold their index, and IndexOf gives
                // an equal duplicate tuple the colour of the first one.
                if (TrendData != null && TrendData.Count > 0)
                    foreach (var data in TrendData)
                        if (data != null)
                            DrawLines(wpfBitmap, data.Item2, TrendColors[TrendData.IndexOf(data) % TrendColors.Count]);

                wpfBitmap.PersistToDrawingContext(drawingContext);
            }
            finally
            {
                wpfBitmap.RenderClose();
            }
        }

        private void DrawLines(WriteableBitmapExt wpfGdiBitmap, double[] data, Color color)
        {
            // Each series is drawn 1 px wide at 0.75 opacity.
            System.Drawing.Color gdiColor = color.ToGdiColorWithCustomOpacity(0.75);
            using (var pen = new System.Drawing.Pen(gdiColor, 1))
            {
                // An empty band would divide by zero below, so that series is not drawn.
                var dif = VisualRangeValueMax - VisualRangeValueMin;
                if (dif == 0)
                    return;

                // Pixels per data unit, e.g. height 250 over the default band of 500 gives 0.5.
                var y_scale = wpfGdiBitmap.Height / dif;
                // Offset from the band minimum relative to its span, e.g. 1 for 0 to 500 and 0.5
                // for -100 to 100.
                var y_offset_factor = 1 + VisualRangeValueMin / dif;

                var plottingPoints = optimizedLine2D.GetPoints(data, y_scale, y_offset_factor,
                        0, wpfGdiBitmap.Width, wpfGdiBitmap.Height);
                // An exception while drawing one series is caught here, so OnRender goes on to
                // draw the remaining series.
                try
                {
                    wpfGdiBitmap.GdiGraphics.DrawLines(pen, plottingPoints);
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
