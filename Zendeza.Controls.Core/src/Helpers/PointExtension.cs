using System.Windows;
using PointConvert = System.Drawing.Point;

namespace Zendeza.Controls.Core.Helpers
{
    /// <summary>
    /// This class contains extension methods for System.Windows.Point, with the aim of converting between Windows
    /// and GDI Points.
    /// </summary>
    public static class PointExtension
    {
        /// <summary>
        /// Converts a WPF point into a GDI Point.
        /// </summary>
        /// <param name="p"></param>
        public static PointConvert ToGdiPoint(this Point p)
        {
            return new PointConvert((int)p.X, (int)p.Y);
        }
    }
}
