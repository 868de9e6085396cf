using System;
using System.Windows.Media;

namespace Zendeza.Framework.Graphics.Extensions
{
    public static class ColorExtension
    {
        /// <summary>
        /// WPF colour of a 0xAARRGGBB value.
        /// </summary>
        public static Color ToWpfColor(this uint argb)
        {
            return Color.FromArgb((byte)(argb >> 24), (byte)(argb >> 16), (byte)(argb >> 8), (byte)argb);
        }

        /// <summary>
        /// GDI+ colour of a WPF colour.
        /// </summary>
        public static System.Drawing.Color ToGdiColor(this Color color)
        {
            return System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B);
        }

        /// <summary>
        /// GDI+ colour of a WPF colour with the given opacity (0..1) in place of its own.
        /// </summary>
        public static System.Drawing.Color ToGdiColorWithCustomOpacity(this Color color, double opacity)
        {
            return System.Drawing.Color.FromArgb((int)(Math.Max(0, Math.Min(1, opacity)) * 255 + 0.5), color.R, color.G, color.B);
        }
    }
}
