// The standard brain picture is not in this tree: the default image is drawn here as a plain head outline
// (head, nose and ears, seen from above) and encoded as PNG, as the stored brain images are.
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Zendeza.Domain.Entities;

namespace Zendeza.EegReviewX.Objects
{
    /// <summary>
    /// The standard brain image, offered when an exam has none of its own and used (with its header cleared)
    /// to clear an exam's image.
    /// </summary>
    public sealed class BrainImageDefault : BrainImage
    {
        private const int Size = 400;

        public BrainImageDefault()
        {
            ImageData = Draw();
            FrameOffsetX = 0;
            FrameOffsetY = 0;
            FrameRatioX = 1;
            FrameRatioY = 1;
        }

        private static byte[] Draw()
        {
            var visual = new DrawingVisual();
            using (var dc = visual.RenderOpen())
            {
                var pen = new Pen(Brushes.Black, 3);
                dc.DrawRectangle(Brushes.White, null, new Rect(0, 0, Size, Size));
                dc.DrawEllipse(null, pen, new Point(Size / 2.0, Size / 2.0), Size * 0.42, Size * 0.42);
                dc.DrawLine(pen, new Point(Size * 0.46, Size * 0.09), new Point(Size / 2.0, Size * 0.02));
                dc.DrawLine(pen, new Point(Size / 2.0, Size * 0.02), new Point(Size * 0.54, Size * 0.09));
                dc.DrawEllipse(null, pen, new Point(Size * 0.06, Size / 2.0), Size * 0.02, Size * 0.06);
                dc.DrawEllipse(null, pen, new Point(Size * 0.94, Size / 2.0), Size * 0.02, Size * 0.06);
            }

            var bitmap = new RenderTargetBitmap(Size, Size, 96, 96, PixelFormats.Pbgra32);
            bitmap.Render(visual);
            var encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(bitmap));
            using (var stream = new MemoryStream())
            {
                encoder.Save(stream);
                return stream.ToArray();
            }
        }
    }
}
