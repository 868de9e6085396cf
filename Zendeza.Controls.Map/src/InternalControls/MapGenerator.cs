/*
 * Turns a flat array of signal values into a coloured WPF bitmap. Each value's place in the array
 * gives its pixel, row by row with width pixels per row. Its value picks one of 512 colours from a
 * blue-to-red table that the constructor builds once. CreateMap first has eegData2ColorMap sort
 * pixel coordinates into one bucket per colour index. It then paints each bucket with its colour
 * and encodes the result as BMP so WPF can use it.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Media.Imaging;
using Brushes = System.Windows.Media.Brushes;

namespace Zendeza.Controls.Map.InternalControls
{
    internal class MapGenerator
    {
        private const int matrixSize = 512;
        private const int matrixMaxIndex = 511;

        /// <summary>
        /// Index 0 is the colour for the lowest value of the range and 511 the colour for the
        /// highest.
        /// </summary>
        private readonly Color[] colorMap;

        public MapGenerator()
        {
            colorMap = JetColorMap512();
        }

        public BitmapImage CreateMap(float[] eegPhysicalValues, int width, int height, float max = 0, float min = 0)
        {
            // Holds one list of x and one list of y coordinates per colour index; colorX[k][j] and
            // colorY[k][j] together give one pixel to paint with colour k.
            List<int>[] colorX = new List<int>[matrixSize];
            List<int>[] colorY = new List<int>[matrixSize];

            for (int i = 0; i < matrixSize; i++)
            {
                colorX[i] = new List<int>(matrixSize);
                colorY[i] = new List<int>(matrixSize);
            }

            eegData2ColorMap(colorX, colorY, eegPhysicalValues, width, max, min);

            // Every value's pixel must fall inside width by height, so the value array should hold
            // at most width times height entries; a longer array makes SetPixel throw for rows
            // past the bottom.
            using (Bitmap image = new Bitmap(width, height, PixelFormat.Format32bppArgb))
            {
                for (int i = 0; i < matrixSize; i++)
                {
                    Color color = colorMap[i];

                    for (int j = 0; j < colorX[i].Count; j++)
                    {
                        image.SetPixel(colorX[i][j], colorY[i][j], color);
                    }
                }

                return convertToBitmapImage(image);
            }
        }

        /// <summary>
        /// Maps each value to a colour index and records its pixel. Passing both bounds as zero
        /// means the data's own range is used; any other pair is used as given, and values outside
        /// it are clamped to the end colours.
        /// </summary>
        private void eegData2ColorMap(List<int>[] colorX, List<int>[] colorY, float[] eegPhysicalValues, int width, float max = 0, float min = 0)
        {
            if (max == 0 && min == 0)
            {
                // With the automatic range, an empty array makes Max throw.
                max = eegPhysicalValues.Max();
                min = eegPhysicalValues.Min();
            }

            for (int i = 0; i < eegPhysicalValues.Length; i++)
            {
                float normalizedValue = (eegPhysicalValues[i] - min) / (max - min);
                // Example: with min 10 and max 20, value 15 normalises to 0.5, and 511 times 0.5
                // is 255.5, truncated to index 255; value 25 gives 1.5, index 766, which is
                // clamped to 511.
                int colorIndex = (int)(matrixMaxIndex * normalizedValue);

                if (colorIndex < 0)
                {
                    colorIndex = 0;
                }
                else if (colorIndex > matrixMaxIndex)
                {
                    colorIndex = matrixMaxIndex;
                }

                // Array index i maps to column i modulo width and row i divided by width; with
                // width 128, index 300 is column 44 of row 2.
                colorX[colorIndex].Add(i % width);
                colorY[colorIndex].Add(i / width);
            }
        }

        /// <summary>
        /// Normal getmap 512 colormap
        /// </summary>
        private Color[] JetColorMap512()
        {
            // Five linear segments of 57, 130, 130, 130 and 65 entries fill all 512 slots, each
            // changing channel moving about 1.9649 per step.
            Color[] colorMap = new Color[matrixSize];
            int i = 0;
            // Indices 0 to 56: blue rises from 143 to 253 while red and green stay at zero; the
            // variable named r sets the blue channel.
            for (int j = 0; j < 57; j++)
            {
                int r = (int)(143.4375 + j * 1.9649);
                colorMap[i] = Color.FromArgb(0, 0, r);
                i++;
            }

            i = 57;

            // Indices 57 to 186: blue stays full while green rises from 0 to 253.
            for (int j = 0; j < 130; j++)
            {
                int g = (int)(0.4366 + j * 1.9649);
                int b = 255;

                colorMap[i] = Color.FromArgb(0, g, b);
                i++;
            }

            i = 187;

            // Indices 187 to 316: green stays full while red rises from 0 to 254 and blue falls
            // from 254 to 0.
            for (int j = 0; j < 130; j++)
            {
                int r = (int)(0.8733 + j * 1.9649);
                int g = 255;
                int b = (int)(254.1267 - j * 1.9649);

                colorMap[i] = Color.FromArgb(r, g, b);
                i++;
            }

            i = 317;

            // Indices 317 to 446: red stays full while green falls from 253 to 0.
            for (int j = 0; j < 130; j++)
            {
                int r = 255;
                int g = (int)(253.6901 - j * 1.9649);
                int b = 0;

                colorMap[i] = Color.FromArgb(r, g, b);
                i++;
            }

            i = 447;

            // Indices 447 to 511: red falls from 253 to 127, so the top of the scale is dark red.
            for (int j = 0; j < 65; j++)
            {
                int r = (int)(253.2534 - j * 1.9649);
                int g = 0;
                int b = 0;

                colorMap[i] = Color.FromArgb(r, g, b);
                i++;
            }

            return colorMap;
        }

        private BitmapImage convertToBitmapImage(Bitmap picture)
        {
            MemoryStream memory = new MemoryStream();

            picture.Save(memory, ImageFormat.Bmp);

            BitmapImage bitmapImage = new BitmapImage();
            bitmapImage.BeginInit();
            // Save leaves the stream positioned at its end; it must be rewound so that BitmapImage
            // reads the BMP from the first byte.
            memory.Seek(0, SeekOrigin.Begin);
            bitmapImage.StreamSource = memory;
            bitmapImage.EndInit();

            return bitmapImage;
        }
    }
}
