/*
 * Creates each brush or pen the first time a colour, or a colour and thickness, is requested,
 * freezes it, and returns the same instance on later calls. Each pen reuses the cached brush of
 * its colour.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;

namespace Zendeza.Controls.Core.Objects
{
    /// <summary>
    /// Cache of frozen brushes and pens by colour (and thickness).
    /// </summary>
    public class PenBrushHolder
    {
        private readonly Dictionary<Color, Brush> brushes = new Dictionary<Color, Brush>();
        private readonly Dictionary<Tuple<Color, double>, Pen> pens = new Dictionary<Tuple<Color, double>, Pen>();

        public Brush GetBrush(Color color)
        {
            if (!brushes.TryGetValue(color, out Brush brush))
            {
                brush = new SolidColorBrush(color);
                brush.Freeze();
                brushes[color] = brush;
            }
            return brush;
        }

        public Pen GetPen(Color color) => GetPen(color, 1.0);

        public Pen GetPen(Color color, double thickness)
        {
            // Thickness is part of the key, so one colour at 1.0 and at 2.0 gives two distinct
            // pens; GetPen(color) shares the 1.0 entry.
            var key = Tuple.Create(color, thickness);
            if (!pens.TryGetValue(key, out Pen pen))
            {
                pen = new Pen(GetBrush(color), thickness);
                pen.Freeze();
                pens[key] = pen;
            }
            return pen;
        }
    }
}
