/*
 * Draws a strip of colour bands for a chosen colour map, vertical or horizontal, as a GDI drawing
 * onto a bitmap that is shown in an image. A change of map type or band count rebuilds the GDI
 * brush table and redraws it, a change in the border's size only redraws it, and a change of
 * orientation only resets the size limits. The brush table and the bitmap are kept between draws,
 * and the old brushes are disposed each time the table is rebuilt.
 */
using Zendeza.Controls.Core;
using Zendeza.Controls.Core.Objects;
using Zendeza.Domain.Types;
using Zendeza.Framework.Graphics.Extensions;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Zendeza.Controls.EegAnalyser.InternalControls.Dsa
{
    /// <summary>
    /// Color Scale control
    /// </summary>
    public partial class ColorScale : UserControl
    {
        /// <summary>
        /// ColorScaleType Custom Component Property
        /// </summary>
        [System.ComponentModel.Category("Custom")]
        public ColorScaleType ColorScaleType
        {
            get { return (ColorScaleType)GetValue(ColorScaleTypeProperty); }
            set { SetValue(ColorScaleTypeProperty, value); }
        }

        /// <summary>
        /// ColorScaleType custom component property
        /// </summary>
        public static readonly DependencyProperty ColorScaleTypeProperty =
            DependencyProperty.Register("ColorScaleType", typeof(ColorScaleType), typeof(ColorScale),
                new PropertyMetadata(ColorScaleType.KBGRW, new PropertyChangedCallback((d, e) =>
                {
                    (d as ColorScale).UpdateColors();
                })));

        /// <summary>
        /// NumberOfColors custom component property
        /// </summary>
        [System.ComponentModel.Category("Custom")]
        public int NumberOfColors
        {
            get { return (int)GetValue(NumberOfColorsProperty); }
            set { SetValue(NumberOfColorsProperty, value); }
        }

        /// <summary>
        /// Coercion raises any count below 2 to 2, so asking for 0 colours draws two bands.
        /// </summary>
        public static readonly DependencyProperty NumberOfColorsProperty =
            DependencyProperty.Register("NumberOfColors", typeof(int), typeof(ColorScale),
                new PropertyMetadata(100, new PropertyChangedCallback((d, e) =>
                {
                    (d as ColorScale).UpdateColors();
                }), new CoerceValueCallback((d, value) => { return ((int)value) >= 2 ? value : 2; })));

        /// <summary>
        /// Orientation custom component property
        /// </summary>
        [System.ComponentModel.Category("Custom")]
        public Orientation Orientation
        {
            get { return (Orientation)GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }

        /// <summary>
        /// The callback only resets the size limits; the bands are redrawn when the resulting
        /// border resize raises SizeChanged.
        /// </summary>
        public static readonly DependencyProperty OrientationProperty =
            DependencyProperty.Register("Orientation", typeof(Orientation), typeof(ColorScale),
                new FrameworkPropertyMetadata(Orientation.Vertical, new PropertyChangedCallback((d, e) =>
                {
                    (d as ColorScale).UpdateOrientation();
                })));

        private void UpdateOrientation ()
        {
            if (Orientation == Orientation.Vertical)
            {
                // The thickness across the strip is fixed at 15 while its length can stretch
                // freely.
                MinWidth = MaxWidth = 15;
                MinHeight = 0;
                MaxHeight = Double.MaxValue;
            }
            else
            {
                MinHeight = MaxHeight = 15;
                MinWidth = 0;
                MaxWidth = Double.MaxValue;
            }
        }

        /// <summary>
        /// One bitmap object is kept for the life of the control and resized on each draw.
        /// </summary>
        private readonly WriteableBitmapExt wpfBitmap = new WriteableBitmapExt();

        /// <summary>
        /// Holds one brush per band, with index 0 drawn at the bottom or the left. It stays null
        /// until UpdateColors first runs, and DrawColorScale draws nothing while it is null.
        /// </summary>
        private System.Drawing.SolidBrush[] brushTable;

        /// <summary>
        /// Color Scale User Control constructor.
        /// </summary>
        public ColorScale()
        {
            InitializeComponent();

            // Before layout the border has zero size, so this call builds the brushes, and the
            // first visible draw comes from SizeChanged.
            UpdateColors();
        }

        private void border_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            DrawColorScale();
        }

        /// <summary>
        /// Measure the color scale control so that its minimum size is
        /// fixed according to orientation.
        /// Vertical -> 15x0
        /// Horizontal -> 0x15
        /// </summary>
        protected override Size MeasureOverride(Size constraint)
        {
            // The desired size is 15 thick and zero along the strip, so the length comes entirely
            // from the space the parent arranges.
            Size measureSize = new Size();
            if (Orientation == Orientation.Vertical)
            {
                measureSize.Width = 15;
            }
            else
            {
                measureSize.Height = 15;
            }

            return measureSize;
        }

        private void UpdateColors()
        {
            ColorTable colorTable = new ColorTable(NumberOfColors, ColorScaleType);
            // The previous GDI brushes are disposed before the table is replaced, so a rebuild
            // does not leave the old ones open.
            if (brushTable != null)
            {
                foreach (var oldBrush in brushTable)
                {
                    oldBrush?.Dispose();
                }
            }
            brushTable = new System.Drawing.SolidBrush[NumberOfColors];
            for (int i = 0; i < NumberOfColors; i++)
            {
                brushTable[i] = new System.Drawing.SolidBrush(colorTable.Colors[i].ToGdiColor());
            }

            DrawColorScale();
        }

        private void DrawColorScale()
        {
            double width = border.RenderSize.Width;
            double height = border.RenderSize.Height;

            // Drawing is skipped until the border has a real size and brushes exist.
            if (width == 0 || height == 0 || brushTable == null || brushTable.Length == 0)
            {
                return;
            }

            try
            {
                // The bitmap is matched to the border's current size and set as the image source
                // before drawing opens.
                imageScale.Source = wpfBitmap.CreateOrResize(border.RenderSize);
                wpfBitmap.RenderOpen(false);

                if (Orientation == Orientation.Vertical)
                {
                    // With a height of 200 and 100 colours, each band is 2 high; band 0 starts at
                    // y = 198 and band 99 at y = 0.
                    double dy = height / this.NumberOfColors;
                    for (int i = 0; i < NumberOfColors; i++)
                    {
                        var r = new System.Drawing.RectangleF(0, (float)(height - ((i + 1) * dy)), (float)width, (float)dy);
                        this.wpfBitmap.GdiGraphics.FillRectangle(brushTable[i], r);
                    }
                }
                else
                {
                    // With a width of 300 and 3 colours, the bands start at x = 0, 100 and 200,
                    // each 100 wide.
                    double dx = width / this.NumberOfColors;
                    for (int i = 0; i < NumberOfColors; i++)
                    {
                        var r = new System.Drawing.RectangleF((float)(i * dx), 0, (float)dx, (float)height);
                        this.wpfBitmap.GdiGraphics.FillRectangle(brushTable[i], r);
                    }
                }
            }
            finally
            {
                // Rendering is closed in finally, so the bitmap leaves drawing mode even if
                // filling a band throws.
                wpfBitmap.RenderClose();
            }
        }
    }
}
