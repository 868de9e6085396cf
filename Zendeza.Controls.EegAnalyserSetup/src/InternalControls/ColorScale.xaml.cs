/// Zendeza.Controls.EegAnalyserSetup/InternalControls/ColorScale.xaml.cs
using Zendeza.Controls.Core;
using Zendeza.Controls.Core.Objects;
using Zendeza.Domain.Types;
using Zendeza.Framework.Graphics.Extensions;
using System.ComponentModel;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Zendeza.Controls.EegAnalyserSetup.InternalControls
{
    public partial class ColorScale : UserControl
    {
        /// <summary>
        /// Color table built from the current map type and band count; it stays null until
        /// UpdateColors first runs, and DrawColorScale draws nothing while it is null.
        /// </summary>
        private ColorTable colorScale;
        /// <summary>
        /// One bitmap object is kept for the life of the control and resized on each redraw, so it
        /// is not recreated on every draw.
        /// </summary>
        private readonly WriteableBitmapExt wpfBitmap = new WriteableBitmapExt();

        [Category("Custom")]
        public ColorScaleType ColorScaleType
        {
            get => (ColorScaleType)GetValue(ColorScaleTypeProperty);
            set => SetValue(ColorScaleTypeProperty, value);
        }

        [Category("Custom")]
        public int NumberOfColors
        {
            get => (int)GetValue(NumberOfColorsProperty);
            set => SetValue(NumberOfColorsProperty, value);
        }

        [Category("Custom")]
        public Orientation Orientation
        {
            get => (Orientation)GetValue(OrientationProperty);
            set => SetValue(OrientationProperty, value);
        }

        public static readonly DependencyProperty ColorScaleTypeProperty = DependencyProperty.Register(nameof(ColorScaleType), typeof(ColorScaleType), typeof(ColorScale), new PropertyMetadata(ColorScaleType.KBGRW, (d, e) => (d as ColorScale).UpdateColors()));
        /// <summary>
        /// Values below 2 are coerced up to 2 before the change callback runs, so a request for 0
        /// colors rebuilds the table with 2 bands.
        /// </summary>
        public static readonly DependencyProperty NumberOfColorsProperty = DependencyProperty.Register(nameof(NumberOfColors), typeof(int), typeof(ColorScale), new PropertyMetadata(100, (d, e) => (d as ColorScale).UpdateColors(), (d, value) => (int)value < 2 ? 2 : value));
        /// <summary>
        /// A change of orientation only resets the size limits; the bands are redrawn when the
        /// border's resulting size change raises SizeChanged.
        /// </summary>
        public static readonly DependencyProperty OrientationProperty = DependencyProperty.Register(nameof(Orientation), typeof(Orientation), typeof(ColorScale), new FrameworkPropertyMetadata(Orientation.Vertical, (d, e) => (d as ColorScale).UpdateOrientation()));

        public ColorScale()
        {
            InitializeComponent();
            // The border has zero size before layout, so this call only builds the table, and the
            // first visible draw comes from SizeChanged.
            UpdateColors();
        }

        private void UpdateOrientation()
        {
            if (Orientation == Orientation.Vertical)
            {
                // Thickness is pinned to 15 across the strip while its length is left free to
                // stretch.
                this.MinWidth = this.MaxWidth = 15;
                this.MinHeight = 0;
                this.MaxHeight = double.MaxValue;
            }
            else
            {
                this.MinHeight = this.MaxHeight = 15;
                this.MinWidth = 0;
                this.MaxWidth = double.MaxValue;
            }
        }

        private void border_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            DrawColorScale();
        }

        protected override System.Windows.Size MeasureOverride(System.Windows.Size constraint)
        {
            // The desired size is 15 thick and zero along the strip, so the length comes entirely
            // from the space the parent arranges.
            System.Windows.Size size = new System.Windows.Size();

            if (Orientation == Orientation.Vertical)
            {
                size.Width = 15;
            }
            else
            {
                size.Height = 15;
            }

            return size;
        }

        private void UpdateColors()
        {
            this.colorScale = new ColorTable(NumberOfColors, ColorScaleType);
            DrawColorScale();
        }

        private void DrawColorScale()
        {
            double widthPx = border.RenderSize.Width;
            double heightPx = border.RenderSize.Height;

            // Drawing is skipped until the border has a real size and a color table exists.
            if (widthPx == 0 || heightPx == 0 || this.colorScale == null) return;

            // One GDI brush per band is created up front and released in the finally block.
            SolidBrush[] brushes = new SolidBrush[NumberOfColors];
            try
            {
                for (int i = 0; i < NumberOfColors; i++)
                    brushes[i] = new SolidBrush(colorScale.Colors[i].ToGdiColor());

                // The bitmap is sized to match the border's current render size and shown as the
                // image source before drawing opens.
                this.imageScale.Source = wpfBitmap.CreateOrResize(border.RenderSize);
                wpfBitmap.RenderOpen(false);

                if (Orientation == Orientation.Vertical)
                {
                    // Band 0 is at the bottom. With a height of 200 and 100 colors, each band is 2
                    // high: band 0 starts at y=198 and band 99 at y=0.
                    double rectHeight = heightPx / NumberOfColors;
                    for (var rectY = 0; rectY < NumberOfColors; rectY++)
                    {
                        var rect = new RectangleF(0, (float)(heightPx - (rectY + 1) * rectHeight), (float)widthPx, (float)rectHeight);
                        wpfBitmap.GdiGraphics.FillRectangle(brushes[rectY], rect);
                    }
                }
                else
                {
                    // Band 0 is at the left. With a width of 300 and 3 colors, the bands start at
                    // x=0, 100 and 200, each 100 wide.
                    double rectWidth = widthPx / NumberOfColors;
                    for (var rectX = 0; rectX < NumberOfColors; rectX++)
                    {
                        var rect = new RectangleF((float)(rectX * rectWidth), 0, (float)rectWidth, (float)heightPx);
                        wpfBitmap.GdiGraphics.FillRectangle(brushes[rectX], rect);
                    }
                }
            }
            finally
            {
                for (int i = 0; i < NumberOfColors; i++)
                    brushes[i].Dispose();

                // Rendering is closed here so the bitmap is released from drawing even if filling
                // a band throws.
                wpfBitmap.RenderClose();
            }
        }
    }
}
