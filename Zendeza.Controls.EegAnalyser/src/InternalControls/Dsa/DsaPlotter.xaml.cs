/*
 * Renders DsaData as a colour bitmap shown in a fill-stretched Image child. DsaData holds one
 * double array per column, with bins spanning 0 to NyquistFrequency. Changing NumberOfColors or
 * ColorScaleType rebuilds the ColorTable. Properties marked AffectsRender cause OnRender to run,
 * and OnRender calls DrawDsa. DrawDsa turns VisualFrequencyMin/Max into a bin range and builds a
 * bitmap whose height is that range. It uses one column per array, or merges groups of arrays by
 * per-bin maximum when there are at least as many arrays as pixels. DrawSlice maps each value to a
 * colour index scaled by GainScale.
 */
using Zendeza.Controls.Core;
using Zendeza.Controls.Core.Objects;
using Zendeza.Domain.Types;
using Zendeza.Framework.Utility;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Zendeza.Controls.EegAnalyser.InternalControls.Dsa
{
    public sealed partial class DsaPlotter : UserControl
    {
        public static readonly DependencyProperty NyquistFrequencyProperty = DependencyProperty.Register(
                "NyquistFrequency",
                typeof(decimal),
                typeof(DsaPlotter),
                new PropertyMetadata((decimal)128.0));

        public static readonly DependencyProperty VisualFrequencyMinProperty = DependencyProperty.Register(
                "VisualFrequencyMin",
                typeof(double),
                typeof(DsaPlotter),
                new FrameworkPropertyMetadata(
                        0.0,
                        FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty VisualFrequencyMaxProperty = DependencyProperty.Register(
                "VisualFrequencyMax",
                typeof(double),
                typeof(DsaPlotter),
                new FrameworkPropertyMetadata(
                        30.0,
                        FrameworkPropertyMetadataOptions.AffectsRender));
        /// <summary>
        /// Values below 2 are coerced to 2. Any change rebuilds the colour table through
        /// UpdateColors.
        /// </summary>
        public static readonly DependencyProperty NumberOfColorsProperty = DependencyProperty.Register(
                "NumberOfColors",
                typeof(int),
                typeof(DsaPlotter),
                new PropertyMetadata(100,
                    new PropertyChangedCallback(OnNumberOfColorsChanged),
                    new CoerceValueCallback(OnNumberOfColorsCoerce)));

        public static readonly DependencyProperty ColorScaleTypeProperty =
                DependencyProperty.Register("ColorScaleType", typeof(ColorScaleType),
                typeof(DsaPlotter),
                new FrameworkPropertyMetadata(
                        ColorScaleType.GrayScale,
                        FrameworkPropertyMetadataOptions.AffectsRender,
                        new PropertyChangedCallback(OnColorScaleTypeChanged)));


        /// <summary>
        /// Sets the data value that reaches the top colour. With 100 colours and a gain of 1500, a
        /// value of 750 maps to index (int)(100 / 1500 * 750 + 0.5) = 50.
        /// </summary>
        public static readonly DependencyProperty GainScaleProperty =
                 DependencyProperty.Register("GainScale",
                 typeof(double),
                 typeof(DsaPlotter),
                 new FrameworkPropertyMetadata(
                         1500.0,
                         FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// The length of the first array sets the bin count used for frequency mapping and for
        /// merging. The other arrays are indexed with that length.
        /// </summary>
        public static readonly DependencyProperty DsaDataProperty =
               DependencyProperty.Register(
                       "DsaData",
                       typeof(List<double[]>),
                       typeof(DsaPlotter),
                       new FrameworkPropertyMetadata(null,
                       FrameworkPropertyMetadataOptions.AffectsRender)
               );


        /// <summary>
        /// Receives each generated bitmap. Stretch.Fill lets a bitmap of any pixel size cover the
        /// whole control.
        /// </summary>
        private readonly Image imageDsa;
        private ColorTable colorTable;

        public DsaPlotter()
        {
            InitializeComponent();

            this.imageDsa = new Image
            {
                IsHitTestVisible = false,
                Stretch = Stretch.Fill,
                StretchDirection = StretchDirection.Both
            };

            AddChild(this.imageDsa);

            // Builds the initial table from the default property values, because change callbacks
            // do not fire for defaults.
            UpdateColors();
        }

        [Category("Custom")]
        public decimal NyquistFrequency
        {
            get { return (decimal)this.GetValue(NyquistFrequencyProperty); }
            set { this.SetValue(NyquistFrequencyProperty, value); }
        }

        [Category("Custom")]
        public double VisualFrequencyMin
        {
            get { return (double)this.GetValue(VisualFrequencyMinProperty); }
            set { this.SetValue(VisualFrequencyMinProperty, value); }
        }

        [Category("Custom")]
        public double VisualFrequencyMax
        {
            get { return (double)this.GetValue(VisualFrequencyMaxProperty); }
            set { this.SetValue(VisualFrequencyMaxProperty, value); }
        }

        [Category("Custom")]
        public int NumberOfColors
        {
            get { return (int)this.GetValue(NumberOfColorsProperty); }
            set { this.SetValue(NumberOfColorsProperty, value); }
        }

        [Category("Custom")]
        public ColorScaleType ColorScaleType
        {
            get { return (ColorScaleType)this.GetValue(ColorScaleTypeProperty); }
            set { this.SetValue(ColorScaleTypeProperty, value); }
        }


        [Category("Custom")]
        public double GainScale
        {
            get { return (double)this.GetValue(GainScaleProperty); }
            set { this.SetValue(GainScaleProperty, value); }
        }

        [Category("Custom")]
        public List<double[]> DsaData
        {
            get { return (List<double[]>)this.GetValue(DsaDataProperty); }
            set { this.SetValue(DsaDataProperty, value); }
        }

        private static void OnNumberOfColorsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as DsaPlotter).UpdateColors();
        }

        private static object OnNumberOfColorsCoerce(DependencyObject d, object value)
        {
            // For example, 0 or 1 becomes 2.
            return (int)value >= 2 ? value : 2;
        }

        private static void OnColorScaleTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as DsaPlotter).UpdateColors();
        }

        private void UpdateColors()
        {
            colorTable = new ColorTable(NumberOfColors, ColorScaleType);
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            DrawDsa();
        }

        private void DrawDsa()
        {
            if ((int)RenderSize.Width == 0 || (int)RenderSize.Height == 0)
            {
                return;
            }
            // Guards the divisions by NyquistFrequency when bin indices are computed below.
            if (NyquistFrequency == 0)
            {
                return;
            }
            if (colorTable == null || colorTable.Colors.Length == 0)
            {
                return;
            }
            if (DsaData == null || DsaData.Count == 0)
            {
                // Clears any previously drawn image when there is no data.
                imageDsa.Source = null;
                return;
            }

            // Converts frequencies to bin indices in proportion to the Nyquist frequency. For
            // example, with 256 bins, Nyquist 128, min 0 and max 30, start is 0 and stop is
            // (int)(256 * 30 / 128) = 60. Stop is capped at the array length.
            var startIndexF = (int)(DsaData[0].Length * VisualFrequencyMin / (double)NyquistFrequency);
            var stopIndexF = Math.Min((int)(DsaData[0].Length * VisualFrequencyMax / (double)NyquistFrequency), DsaData[0].Length);

            var pixelHeightLengthForVisualization = stopIndexF - startIndexF;
            // A zero-height bitmap cannot be built, so an empty range draws nothing.
            if (pixelHeightLengthForVisualization == 0)
            {
                return;
            }


            BitmapPixelMakerBgra32 m_bpm32;

            // With fewer arrays than horizontal pixels, each array gets its own bitmap column. The
            // Image stretches the result to fill the width.
            if (DsaData.Count < RenderSize.Width)
            {
                m_bpm32 = new BitmapPixelMakerBgra32(DsaData.Count, pixelHeightLengthForVisualization);

                for (int x = 0; x < DsaData.Count; x++)
                {
                    DrawSlice(m_bpm32, DsaData[x], startIndexF, stopIndexF, x);
                }
            }
            else
            {
                // Groups consecutive arrays into one column each. For example, 1000 arrays at
                // width 300 give ceil(3.33) = 4 arrays per column and (1000 + 3) / 4 = 250
                // columns. The last group may be shorter.
                var linesForSlice = (int)Math.Ceiling(DsaData.Count / RenderSize.Width);
                var bitmapWidth = (DsaData.Count + linesForSlice - 1) / linesForSlice;
                m_bpm32 = new BitmapPixelMakerBgra32(bitmapWidth, pixelHeightLengthForVisualization);

                for (int x = 0; x < bitmapWidth; x++)
                {
                    var slice = GetMaxSliceData(DsaData, x, linesForSlice);
                    DrawSlice(m_bpm32, slice, startIndexF, stopIndexF, x);
                }
            }
            // The 96 DPI setting only affects the bitmap's nominal size, since the Image fills the
            // control regardless.
            imageDsa.Source = m_bpm32.MakeBitmap(96, 96);
        }

        /// <summary>
        /// Builds one column by taking, for each bin, the largest value among the arrays in group
        /// index. The inner loop stops at the list end, so a partial last group works.
        /// </summary>
        private double[] GetMaxSliceData(List<double[]> dsaData, int index, int linesForSlice)
        {
            var startLine = index * linesForSlice;

            var lengthForOut = dsaData.First().Length;
            var res = new double[lengthForOut];

            for (int j = 0; j < lengthForOut; j++)
            {
                // Starting at 0 means that negative values and NaN (which never compares greater)
                // yield 0, which DrawSlice paints with colour index 0.
                double max = 0;

                for (int i = startLine; i < startLine + linesForSlice && i < dsaData.Count; i++)
                {
                    if (max < dsaData[i][j])
                    {
                        max = dsaData[i][j];
                    }
                }

                res[j] = max;
            }

            return res;
        }

        /// <summary>
        /// Writes rows bottom-up: row j of the range lands at y = Height - (j + 1), so the lowest
        /// frequency is drawn at the bottom of the bitmap.
        /// </summary>
        private void DrawSlice(BitmapPixelMakerBgra32 bpm32, double[] sliceData, int indexFrequencyMin, int indexFrequencyMax, int x)
        {
            if (indexFrequencyMin == indexFrequencyMax)
            {
                return;
            }

            Color[] nativeColorTableColors = colorTable.Colors;

            double indexForColorCoeff = NumberOfColors / (double)GainScale;

            int i = indexFrequencyMin, j = 0;
            while (i < indexFrequencyMax)
            {
                int iColorTable = 0;
                var y = bpm32.Height - (j + 1);

                // NaN and non-positive values keep colour index 0.
                if (!double.IsNaN(sliceData[i]))
                {
                    if (sliceData[i] > 0)
                    {
                        // Rounds to the nearest index, then coerces it into 0 to NumberOfColors -
                        // 1 before the int cast. Values at or above GainScale therefore saturate
                        // at the last colour.
                        iColorTable = (int)(indexForColorCoeff * sliceData[i] + 0.5).CoerceValue(0.0, NumberOfColors - 1);
                    }
                }

                bpm32.SetPixel(x, y, nativeColorTableColors[iColorTable]);

                i++; j++;
            }
        }
    }
}
