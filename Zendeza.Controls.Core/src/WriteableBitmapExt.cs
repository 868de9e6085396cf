/*
 * Lets GDI+ draw straight into a WPF WriteableBitmap's back buffer. CreateOrResize must run first
 * to allocate the bitmap. Each drawing pass then puts its GdiGraphics calls between RenderOpen and
 * RenderClose. RenderOpen locks the buffer and wraps it in a GDI+ Bitmap over the same memory.
 * RenderClose flushes, releases the wrappers, marks the whole bitmap dirty and unlocks it.
 * PersistToDrawingContext draws the result into a WPF DrawingContext.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using GDI = System.Drawing;

namespace Zendeza.Controls.Core
{
    /// <summary>
    /// A WPF WriteableBitmap with a GDI+ Graphics over its back buffer: draw with GdiGraphics between RenderOpen and
    /// RenderClose, then show the bitmap (as ImageSource or in a DrawingContext).
    /// </summary>
    public class WriteableBitmapExt
    {
        private WriteableBitmap bitmap;
        private GDI.Bitmap gdiBitmap;
        private double dpi = 96;

        public GDI.Graphics GdiGraphics { get; private set; }

        public int Width => bitmap?.PixelWidth ?? 0;

        public int Height => bitmap?.PixelHeight ?? 0;

        /// <summary>
        /// Makes the bitmap the given size (in device-independent units at the given dpi); returns null when the
        /// size is empty.
        /// </summary>
        public WriteableBitmap CreateOrResize(Size size, double dpi = 96)
        {
            if (size.IsEmpty)
                return null;
            // Device-independent units become pixels, rounded up: a width of 100.2 at 144 dpi
            // gives ceil(150.3) = 151 pixels.
            int width = (int)Math.Ceiling(size.Width * dpi / 96);
            int height = (int)Math.Ceiling(size.Height * dpi / 96);
            if (width <= 0 || height <= 0)
                return null;
            // A new bitmap is made only when the pixel size or dpi changes, so repeated calls at
            // the same size keep the existing buffer and its contents.
            if (bitmap == null || bitmap.PixelWidth != width || bitmap.PixelHeight != height || this.dpi != dpi)
            {
                bitmap = new WriteableBitmap(width, height, dpi, dpi, PixelFormats.Pbgra32, null);
                this.dpi = dpi;
            }
            return bitmap;
        }

        public void RenderOpen(bool highQuality)
        {
            bitmap.Lock();
            // Pbgra32 and Format32bppPArgb share the same premultiplied byte layout, so GDI+ can
            // write the back buffer directly using the WPF stride.
            gdiBitmap = new GDI.Bitmap(bitmap.PixelWidth, bitmap.PixelHeight, bitmap.BackBufferStride,
                GDI.Imaging.PixelFormat.Format32bppPArgb, bitmap.BackBuffer);
            gdiBitmap.SetResolution((float)dpi, (float)dpi);
            GdiGraphics = GDI.Graphics.FromImage(gdiBitmap);
            if (highQuality)
            {
                GdiGraphics.SmoothingMode = GDI.Drawing2D.SmoothingMode.AntiAlias;
                GdiGraphics.TextRenderingHint = GDI.Text.TextRenderingHint.AntiAliasGridFit;
            }
            else
            {
                GdiGraphics.SmoothingMode = GDI.Drawing2D.SmoothingMode.HighSpeed;
            }
        }

        public void RenderOpenHighQuality() => RenderOpen(true);

        public void RenderClose()
        {
            if (GdiGraphics == null)
                return;
            GdiGraphics.Flush();
            GdiGraphics.Dispose();
            GdiGraphics = null;
            gdiBitmap.Dispose();
            gdiBitmap = null;
            // The whole surface is marked dirty so WPF shows every GDI+ change once the lock is
            // released.
            bitmap.AddDirtyRect(new Int32Rect(0, 0, bitmap.PixelWidth, bitmap.PixelHeight));
            bitmap.Unlock();
        }

        public void Clear() => GdiGraphics.Clear(GDI.Color.Transparent);

        public void PersistToDrawingContext(DrawingContext drawingContext)
        {
            if (bitmap != null)
                drawingContext.DrawImage(bitmap, new Rect(0, 0, bitmap.Width, bitmap.Height));
        }

        public void PersistToDrawingContext(DrawingContext drawingContext, Rect area)
        {
            if (bitmap != null)
                drawingContext.DrawImage(bitmap, area);
        }
    }
}
