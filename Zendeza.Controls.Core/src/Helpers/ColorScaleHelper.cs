/*
 * Converts between HSL and WPF Color values, with every component a fraction from 0 to 1; RGB2HSL
 * produces hue, saturation and lightness in the form HSL2RGB accepts back.
 */
using System;
using System.Linq;
using System.Windows.Media;


namespace Zendeza.Controls.Core.Helpers
{
    public static class ColorScaleHelper
    {
        public static Color HSL2RGB(double h, double sl, double l)
        {
            double v;
            double r, g, b;
            r = l;   // default to gray
            g = l;
            b = l;
            // v is the largest channel and m below is the smallest; e.g. l=0.5, sl=1 gives v=1 and
            // m=0, while v=0 (black) skips the block and keeps the gray default.
            v = (l <= 0.5) ? (l * (1.0 + sl)) : (l + sl - l * sl);
            if (v > 0)
            {
                double m;
                double sv;
                int sextant;
                double fract, vsf, mid1, mid2;

                m = l + l - v;
                sv = (v - m) / v;
                // Hue is scaled to six sextants and wraps, so h=1.0 becomes sextant 0; with the
                // numbers above, h=0.5 gives sextant 3 and fract 0, so r=0, g=1, b=1. A negative h
                // gives a negative sextant that matches no case, leaving the gray default.
                h = (h * 6.0) % 6.0;
                sextant = (int)h;
                fract = h - sextant;
                vsf = v * sv * fract;
                mid1 = m + vsf;
                mid2 = v - vsf;
                switch (sextant)
                {
                    case 0:
                        r = v;
                        g = mid1;
                        b = m;
                        break;
                    case 1:
                        r = mid2;
                        g = v;
                        b = m;
                        break;
                    case 2:
                        r = m;
                        g = v;
                        b = mid1;
                        break;
                    case 3:
                        r = m;
                        g = mid2;
                        b = v;
                        break;
                    case 4:
                        r = mid1;
                        g = m;
                        b = v;
                        break;
                    case 5:
                        r = v;
                        g = m;
                        b = mid2;
                        break;
                }
            }

            // Convert.ToByte rounds to the nearest integer and throws OverflowException when a
            // channel falls outside 0..255, so the components must stay within 0..1.
            return Color.FromArgb((byte)255, Convert.ToByte(r * 255.0f), Convert.ToByte(g * 255.0f), Convert.ToByte(b * 255.0f));
        }

        public static void RGB2HSL(Color rgb, out double h, out double s, out double l)
        {
            double r = rgb.R / 255.0;
            double g = rgb.G / 255.0;
            double b = rgb.B / 255.0;
            double v;
            double m;
            double vm;
            double r2, g2, b2;

            h = 0;       // default to black
            s = 0;
            l = 0;
            v = Math.Max(r, g);
            v = Math.Max(v, b);
            m = Math.Min(r, g);
            m = Math.Min(m, b);
            l = (m + v) / 2.0;
            // Black returns early with all zeros, and a gray (vm=0) returns below with hue and
            // saturation 0.
            if (l <= 0.0)
                return;
            vm = v - m;
            s = vm;
            if (s > 0.0)
                s /= (l <= 0.5) ? (v + m) : (2.0 - v - m);
            else
                return;
            r2 = (v - r) / vm;
            g2 = (v - g) / vm;
            b2 = (v - b) / vm;
            // Pure red (255,0,0) gives v=1, m=0 and b2=1, so h=5+1=6 and h/6=1.0 rather than 0;
            // HSL2RGB wraps that back to red.
            if (r == v)
                h = (g == m ? 5.0 + b2 : 1.0 - g2);
            else if (g == v)
                h = (b == m ? 1.0 + r2 : 3.0 - b2);
            else
                h = (r == m ? 3.0 + g2 : 5.0 - r2);
            h /= 6.0;
        }
    }
}
