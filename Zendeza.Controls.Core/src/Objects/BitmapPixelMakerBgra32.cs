/*
 * Keeps a flat buffer of four bytes per pixel, stored row by row, which SetPixel fills and
 * MakeBitmap wraps into a frozen WPF bitmap.
 */
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Zendeza.Controls.Core.Objects
{
    /// <summary>
    /// Builds a BGRA32 bitmap pixel by pixel.
    /// </summary>
    public class BitmapPixelMakerBgra32
    {
        private readonly byte[] pixels;

        public BitmapPixelMakerBgra32(int width, int height)
        {
            Width = width;
            Height = height;
            pixels = new byte[width * height * 4];
        }

        public int Width { get; }
        public int Height { get; }

        public void SetPixel(int x, int y, Color color)
        {
            // Row-major offset with a stride of Width*4: for Width 10, pixel (3,2) starts at
            // (2*10+3)*4 = 92. The B,G,R,A byte order matches PixelFormats.Bgra32.
            int i = (y * Width + x) * 4;
            pixels[i] = color.B;
            pixels[i + 1] = color.G;
            pixels[i + 2] = color.R;
            pixels[i + 3] = color.A;
        }

        public ImageSource MakeBitmap(double dpiX, double dpiY)
        {
            var bitmap = BitmapSource.Create(Width, Height, dpiX, dpiY, PixelFormats.Bgra32, null, pixels, Width * 4);
            bitmap.Freeze();
            return bitmap;
        }
    }
}
