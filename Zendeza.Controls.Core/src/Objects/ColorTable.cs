/*
 * Builds the palette by spacing the requested colours evenly along the scale's key colours and
 * blending linearly between the keys on either side of each one. Scale types without their own
 * case fall back to black-to-white.
 */
using System.Windows.Media;
using Zendeza.Domain.Types;

namespace Zendeza.Controls.Core.Objects
{
    /// <summary>
    /// Palette of n colours running through the key colours of a colour scale (linear steps between them).
    /// </summary>
    public class ColorTable
    {
        public ColorTable(int numberOfColors, ColorScaleType colorScaleType)
        {
            Color[] keys = KeyColors(colorScaleType);
            Colors = new Color[numberOfColors];
            for (int i = 0; i < numberOfColors; i++)
            {
                // Maps index i onto the key list. With 6 keys and 11 colours, i=3 gives 3*5/10 =
                // 1.5, halfway between keys 1 and 2. A single colour sits at 0, the first key.
                double position = numberOfColors > 1 ? (double)i * (keys.Length - 1) / (numberOfColors - 1) : 0;
                int k = (int)position;
                // The final index lands exactly on the last key, where k+1 would be out of range,
                // so it takes that key directly.
                if (k >= keys.Length - 1)
                {
                    Colors[i] = keys[keys.Length - 1];
                    continue;
                }
                double f = position - k;
                Color a = keys[k], b = keys[k + 1];
                Colors[i] = Color.FromRgb(Mix(a.R, b.R, f), Mix(a.G, b.G, f), Mix(a.B, b.B, f));
            }
        }

        public Color[] Colors { get; }

        /// <summary>
        /// Rounds to the nearest value by adding 0.5 before truncating, e.g. from 0 to 255 at f=0.5
        /// gives 128.
        /// </summary>
        private static byte Mix(byte a, byte b, double f) => (byte)(a + (b - a) * f + 0.5);

        private static Color[] KeyColors(ColorScaleType type)
        {
            Color k = System.Windows.Media.Colors.Black, w = System.Windows.Media.Colors.White;
            Color b = Color.FromRgb(0, 0, 255), c = Color.FromRgb(0, 255, 255), g = Color.FromRgb(0, 255, 0);
            Color y = Color.FromRgb(255, 255, 0), r = Color.FromRgb(255, 0, 0), m = Color.FromRgb(255, 0, 255);
            switch (type)
            {
                case ColorScaleType.BCGYRM: return new[] { b, c, g, y, r, m };
                case ColorScaleType.BGR: return new[] { b, g, r };
                case ColorScaleType.KBGRW: return new[] { k, b, g, r, w };
                case ColorScaleType.KCMYW: return new[] { k, c, m, y, w };
                case ColorScaleType.CMY: return new[] { c, m, y };
                default: return new[] { k, w };
            }
        }
    }
}
