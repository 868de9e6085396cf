using System.Windows.Media;

namespace Zendeza.Framework.Graphics.Extensions
{
    public static class ColorExtensions
    {
        /// <summary>
        /// WPF colour of a 0xAARRGGBB value.
        /// </summary>
        public static Color ToWpfColor(this uint argb)
        {
            return Color.FromArgb((byte)(argb >> 24), (byte)(argb >> 16), (byte)(argb >> 8), (byte)argb);
        }
    }
}
