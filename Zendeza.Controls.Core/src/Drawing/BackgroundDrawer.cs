using System;
using GDI = System.Drawing;
using System.Windows.Media;
using static Zendeza.Framework.Graphics.Extensions.ColorExtension;

namespace Zendeza.Controls.Core.Drawing
{
    /// <summary>
    /// This class contains functions to draw a grid on a WriteableBitmapExt. It is separated from the main classes
    /// because of the difficulty of handling certain parameters, such as color and line thickness. 
    /// </summary>
    public sealed class BackgroundDrawer
    {
        /// <summary>
        /// Draws a grid on the provided WriteableBitmapExt, using a specified color, time interval and offset. Optionally,
        /// it can also draw a secondary grid inside each main division. 
        /// </summary>
        public void DrawGrid(WriteableBitmapExt wpfBitmap, Color color, TimeSpan interval,
                             bool showSubGrid, int offset, bool showGridSeconds = false, int pageNumber = 0)
        {
            wpfBitmap.RenderOpen(false);


            GDI.Pen pen = null;
            GDI.Pen subPen = null;
            GDI.Font f = null;
            GDI.SolidBrush solidBrush = null;
            try
            {
                pen = new GDI.Pen(color.ToGdiColorWithCustomOpacity(1));
                pen.DashPattern = new[] {1.0f, 1.0f};

                subPen = new GDI.Pen(color.ToGdiColorWithCustomOpacity(0.5));
                subPen.DashPattern = new[] {1.0f, 5.0f};

                f = new GDI.Font("Arial", (float)(960.0d / wpfBitmap.GdiGraphics.DpiX));
                solidBrush = new GDI.SolidBrush(color.ToGdiColorWithCustomOpacity(1));

                wpfBitmap.Clear();

                double recordTotalSeconds = interval.TotalSeconds;

                // This here is some fixing for the cases where the task's time division interval is too large.
                // Notice that this logic and the one in TaskBaseGraphEngine.DrawBackGround() must be consistent, or
                // else the offset control lines will be out of sync with the grid...
                if (recordTotalSeconds >= 60)
                {
                    if (recordTotalSeconds < 10 * 60)
                    {
                        recordTotalSeconds /= 10;
                    }
                    else if (recordTotalSeconds < 60 * 100)
                    {
                        recordTotalSeconds /= 100;
                    }
                    else if (recordTotalSeconds < 60 * 1000)
                    {
                        recordTotalSeconds /= 1000;
                    }
                }

                // Number of pixels per second
                double px = wpfBitmap.Width / recordTotalSeconds;
                for (int i = 0; i < Math.Ceiling(recordTotalSeconds + 1); i++)
                {
                    int x = offset + (int)(i * px + 0.5);
                    if (x < wpfBitmap.Width)
                    {
                        wpfBitmap.GdiGraphics.DrawLine(pen, new GDI.Point(x, 0), new GDI.Point(x, wpfBitmap.Height));
                    }
                    if (showSubGrid)
                    {
                        int subx = 0;
                        for (int j = 0; j < 4 && subx < wpfBitmap.Width; j++)
                        {
                            subx = (int)(x + (j + 1) * px / 5 + 0.5);
                            if (subx < wpfBitmap.Width)
                            {
                                wpfBitmap.GdiGraphics.DrawLine(subPen, new GDI.Point(subx, 0), new GDI.Point(subx, wpfBitmap.Height));
                            }
                        }
                    }
                    if (showGridSeconds)
                    {
                        int seconds = pageNumber * (int)interval.TotalSeconds + (int)Math.Round(i * interval.TotalSeconds / recordTotalSeconds);
                        wpfBitmap.GdiGraphics.DrawString(string.Format("{0}", seconds), f, solidBrush, new GDI.PointF(x + 2, wpfBitmap.Height - 15));
                    }
                }
            }
            finally
            {
                pen?.Dispose();
                subPen?.Dispose();
                f?.Dispose();
                solidBrush?.Dispose();

                wpfBitmap.RenderClose();
            }
        }
    }
}
