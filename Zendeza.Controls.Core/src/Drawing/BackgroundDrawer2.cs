using System;
using GDI = System.Drawing;
using System.Windows;
using System.Windows.Media;
using static Zendeza.Framework.Graphics.Extensions.ColorExtension;

namespace Zendeza.Controls.Core.Drawing
{
    // At least for now, this class is pretty much a copy of BackgroundDrawer.cs, extended with the ability to draw
    // the timestamps in every vertical line...
    public sealed class BackgroundDrawer2
    {
        /// <summary>
        /// Draws a grid on the provided WriteableBitmapExt, using a specified color, time interval and offset. Optionally,
        /// it can also draw a secondary grid inside each main division. 
        /// </summary>
        public void DrawGrid(WriteableBitmapExt wpfBitmap, Color color, DateTime begin, TimeSpan interval,
                             bool showSubGrid, bool showGridSeconds = false)
        {
            GDI.Pen pen = new GDI.Pen(color.ToGdiColorWithCustomOpacity(1));
            pen.DashPattern = new[] { 1.0f, 1.0f };

            GDI.Pen subPen = new GDI.Pen(color.ToGdiColorWithCustomOpacity(0.5));
            subPen.DashPattern = new[] { 1.0f, 4.0f };

            GDI.Font f = new GDI.Font("Arial", 10);
            GDI.SolidBrush solidBrush = new GDI.SolidBrush(color.ToGdiColorWithCustomOpacity(1));

            wpfBitmap.RenderOpenHighQuality();
            try
            {
                wpfBitmap.Clear();

                double recordTotalSeconds = interval.TotalSeconds;
                double key = 1;

                // This here is some fixing for the cases where the task's time division interval is too large.
                // Notice that this logic and the one in TaskBaseGraphEngine.DrawBackGround() must be consistent, or
                // else the offset control lines will be out of sync with the grid...
                if (recordTotalSeconds >= 60)
                {
                    if (recordTotalSeconds < 10 * 60)
                    {
                        key = 10;
                    }
                    else if (recordTotalSeconds < 60 * 100)
                    {
                        key = 100;
                    }
                    else if (recordTotalSeconds < 60 * 1000)
                    {
                        key = 1000;
                    }
                }
                recordTotalSeconds /= key;

                // Number of pixels per second
                double px = wpfBitmap.Width / recordTotalSeconds;
                Size labelsRenderedRectangle = new Size(0, wpfBitmap.Height);
                for (int i = 0; i < Math.Ceiling(recordTotalSeconds); i++)
                {
                    int x = (int)(i * px + 0.5);
                    wpfBitmap.GdiGraphics.DrawLine(pen, new GDI.Point(x, 0), new GDI.Point(x, wpfBitmap.Height));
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
                        var label = begin.Add(TimeSpan.FromSeconds(i * key));
                        var labelSize = wpfBitmap.GdiGraphics.MeasureString($"{label.Second}", f, new GDI.PointF(x + 2, wpfBitmap.Height - 15), GDI.StringFormat.GenericDefault);
                        var labelRectangle = new Rect(x + 2, wpfBitmap.Height - 15, labelSize.Width, labelSize.Height);
                        var renderedRectangle = new Rect(new Point(0, 0), labelsRenderedRectangle);
                        if (!renderedRectangle.IntersectsWith(labelRectangle))
                        {
                            wpfBitmap.GdiGraphics.DrawString($"{label.Second}", f, solidBrush, new GDI.PointF(x + 2, wpfBitmap.Height - 15));
                            labelsRenderedRectangle.Width += x + 2 - labelsRenderedRectangle.Width + labelSize.Width;
                        }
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
