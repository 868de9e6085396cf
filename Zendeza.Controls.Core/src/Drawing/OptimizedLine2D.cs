using System;
using System.Collections.Generic;
using GDI = System.Drawing;

namespace Zendeza.Controls.Core.Drawing
{
    /// <summary>
    /// Turns a data series into the points of a polyline across a width, keeping at most the minimum and maximum of
    /// the values that fall into one pixel column.
    /// </summary>
    public class OptimizedLine2D
    {
        /// <summary>
        /// y = height * yOffsetFactor - value * yScale; x runs from x0 over width. NaN values are left out.
        /// </summary>
        public GDI.Point[] GetPoints(double[] data, double yScale, double yOffsetFactor, int x0, int width, int height)
        {
            var points = new List<GDI.Point>();
            if (data == null || data.Length == 0 || width <= 0)
                return points.ToArray();

            double step = data.Length > 1 ? (double)(width - 1) / (data.Length - 1) : 0;
            int column = int.MinValue;
            double min = 0, max = 0;
            bool minFirst = true;
            for (int i = 0; i <= data.Length; i++)
            {
                int x = i < data.Length ? x0 + (int)(i * step + 0.5) : int.MaxValue;
                if (x != column && column != int.MinValue)
                {
                    int yMin = ToY(min, yScale, yOffsetFactor, height), yMax = ToY(max, yScale, yOffsetFactor, height);
                    points.Add(new GDI.Point(column, minFirst ? yMin : yMax));
                    if (yMin != yMax)
                        points.Add(new GDI.Point(column, minFirst ? yMax : yMin));
                    column = int.MinValue;
                }
                if (i == data.Length || double.IsNaN(data[i]))
                    continue;
                if (column == int.MinValue)
                {
                    column = x;
                    min = max = data[i];
                    minFirst = true;
                }
                else
                {
                    if (data[i] < min) { min = data[i]; minFirst = false; }
                    if (data[i] > max) { max = data[i]; minFirst = true; }
                }
            }
            return points.ToArray();
        }

        private static int ToY(double value, double yScale, double yOffsetFactor, int height) =>
            (int)Math.Round(height * yOffsetFactor - value * yScale);
    }
}
