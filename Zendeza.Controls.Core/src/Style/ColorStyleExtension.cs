using System.Windows.Media;

namespace Zendeza.Core.Style
{
    /// <summary>
    /// Colour helpers for drawing labels over coloured bands.
    /// </summary>
    public static class ColorStyleExtension
    {
        /// <summary>The same colour with the given opacity (0..1).</summary>
        public static Color SetAlpha(this Color color, double alpha) =>
            Color.FromArgb((byte)(System.Math.Max(0, System.Math.Min(1, alpha)) * 255 + 0.5), color.R, color.G, color.B);

        /// <summary>Black or white, whichever reads better over the colour.</summary>
        public static Color GetForegroundColor(this Color color) =>
            0.299 * color.R + 0.587 * color.G + 0.114 * color.B > 140 ? Colors.Black : Colors.White;
    }
}
