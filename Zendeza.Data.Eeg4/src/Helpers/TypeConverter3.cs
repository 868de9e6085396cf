/*
 * Translates version-3 header values into current types: a color index becomes a 32-bit packed
 * color value by way of an intermediate enum, and a reference byte becomes a ReferenceType.
 * Unrecognized inputs fall back to fixed defaults instead of throwing.
 */
using Zendeza.Data.Common4.Types;
using Zendeza.Domain.Types;

namespace Zendeza.Data.Eeg4.Helpers
{
    public static class TypeConverter3
    {
        /// <summary>
        /// The result is a uint, not the enum; the enum serves only as a lookup step.
        /// </summary>
        public static uint ToMontageColor(int color3)
        {
            // Array position is the incoming index, so reordering entries changes which color
            // every stored index maps to.
            Montage4ColorType[] conversionArray = {
                Montage4ColorType.Blue, Montage4ColorType.Spring, Montage4ColorType.Klein, Montage4ColorType.Periwinkle,
                Montage4ColorType.DarkGreen, Montage4ColorType.Ligh, Montage4ColorType.Ivy, Montage4ColorType.Red,
                Montage4ColorType.Espresso, Montage4ColorType.Khaki, Montage4ColorType.Rosewood, Montage4ColorType.Lilac,
                Montage4ColorType.Brown, Montage4ColorType.YellowGreen, Montage4ColorType.Jade, Montage4ColorType.Black
            };

            Montage4ColorType montage4Color = Montage4ColorType.Unknown;
            // Negative or too-large indices leave the value at Unknown. Example: 7 selects Red and
            // returns 0xFFC0C0C0, while 16 or -1 stay Unknown.
            if (color3 >= 0 && color3 < conversionArray.Length)
                montage4Color = conversionArray[color3];

            switch (montage4Color)
            {
                case Montage4ColorType.Black:
                    return 0xFFFFFFFF;

                case Montage4ColorType.Blue:
                    return 0xFF404040;

                case Montage4ColorType.Red:
                    return 0xFFC0C0C0;

                case Montage4ColorType.Espresso:
                    return 0xFF808080;

                case Montage4ColorType.DarkGreen:
                    return 0xFF800000;

                case Montage4ColorType.Ivy:
                    return 0xFF808000;

                case Montage4ColorType.Rosewood:
                    return 0xFF00FF00;

                case Montage4ColorType.Klein:
                    return 0xFF008000;

                case Montage4ColorType.Spring:
                    return 0xFF000080;

                case Montage4ColorType.Brown:
                    return 0xFFFF0000;

                case Montage4ColorType.Lilac:
                    return 0xFF00FFFF;

                case Montage4ColorType.Periwinkle:
                    return 0xFF008080;

                case Montage4ColorType.Jade:
                    return 0xFFFFFF00;

                case Montage4ColorType.Ligh:
                    return 0xFF800080;

                case Montage4ColorType.YellowGreen:
                    return 0xFFFF00FF;

                case Montage4ColorType.Khaki:
                    return 0xFF0000FF;

                default:
                    break;
            }

            // Unknown and any enum value the switch does not name end up here, so every
            // out-of-range index gives 0xFF000000.
            return 0xFF000000;

        }

        /// <summary>
        /// Only bytes 0 to 3 are recognized; the default branch returns G2 just as 0 does, so
        /// afterwards an unknown byte cannot be told apart from 0.
        /// </summary>
        public static ReferenceType ToReferenceType(byte referenceType3)
        {
            switch (referenceType3)
            {
                case 0:
                    return ReferenceType.G2;

                case 1:
                    return ReferenceType.Ipsilaterale;

                case 2:
                    return ReferenceType.Controlaterale;

                case 3:
                    return ReferenceType.AVG;

                default:
                    return ReferenceType.G2;
            }
        }
    }
}
