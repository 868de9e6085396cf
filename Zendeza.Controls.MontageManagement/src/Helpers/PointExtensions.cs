using System;
using System.Windows;

namespace Zendeza.Controls.MontageManagement.Helpers
{
    public static class PointExtensions
    {
        public static double Distance(Point from, Point to)
        {
            return (to - from).Length;
        }

        /// <summary>Direction from one point to the other in degrees (screen axes: clockwise from x).</summary>
        public static double Angle(Point from, Point to)
        {
            return Math.Atan2(to.Y - from.Y, to.X - from.X) * 180 / Math.PI;
        }
    }
}
