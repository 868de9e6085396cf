/*
 * Computes the length-n DFT of real samples for one n fixed at construction. The constructor
 * builds the twiddle table for the working length m. When n is not a power of two, it also builds
 * the chirp and the transformed chirp filter. DftOttimaTab then only runs Transform over buffers,
 * which serves both the radix-2 and the Bluestein path.
 */
using System;
using System.Numerics;

namespace Zendeza.Framework.Calculations.Fourier
{
    /// <summary>
    /// Discrete Fourier transform of real signals of a fixed length, with the twiddle factors
    /// computed once. Lengths that are powers of two use a radix-2 FFT; other lengths use
    /// Bluestein's chirp transform over a power-of-two FFT.
    /// </summary>
    public class Fft
    {
        private readonly int n;
        /// <summary>
        /// Working FFT length: n itself for a power of two, otherwise the smallest power of two at
        /// least 2n - 1 (n = 5 gives 16), so the circular convolution cannot wrap onto the n
        /// outputs.
        /// </summary>
        private readonly int m;
        private readonly Complex[] twiddles;
        /// <summary>
        /// Left null for a power of two; DftOttimaTab tests it to choose the direct path.
        /// </summary>
        private readonly Complex[] chirp;
        private readonly Complex[] chirpFilterSpectrum;

        public Fft(int n)
        {
            if (n <= 0)
            {
                throw new ArgumentOutOfRangeException("n");
            }
            this.n = n;
            if (IsPowerOfTwo(n))
            {
                m = n;
                twiddles = Twiddles(n);
                return;
            }

            m = 1;
            while (m < 2 * n - 1)
            {
                m <<= 1;
            }
            twiddles = Twiddles(m);
            chirp = new Complex[n];
            for (int k = 0; k < n; k++)
            {
                // exp(-i*pi*k^2/n), with k^2 taken modulo 2n to keep the angle exact
                double angle = Math.PI * ((long)k * k % (2L * n)) / n;
                chirp[k] = new Complex(Math.Cos(angle), -Math.Sin(angle));
            }
            var filter = new Complex[m];
            // Index 0 is set apart because its mirror m - 0 lies outside the buffer.
            filter[0] = Complex.Conjugate(chirp[0]);
            for (int k = 1; k < n; k++)
            {
                filter[k] = Complex.Conjugate(chirp[k]);
                // The filter exp(i*pi*k^2/n) is stored at k and at m - k, so the circular
                // convolution sees the negative lags; slots from n to m - n stay zero.
                filter[m - k] = Complex.Conjugate(chirp[k]);
            }
            // Transformed once here, so each call only multiplies by the stored spectrum.
            Transform(filter, false);
            chirpFilterSpectrum = filter;
        }

        /// <summary>
        /// X(k) = sum x(j) exp(-2 pi i j k / n), k = 0 .. n-1, of the first n samples of x.
        /// </summary>
        public Complex[] DftOttimaTab(double[] x)
        {
            if (chirp == null)
            {
                var data = new Complex[n];
                for (int i = 0; i < n; i++)
                {
                    data[i] = new Complex(x[i], 0);
                }
                Transform(data, false);
                return data;
            }

            var a = new Complex[m];
            for (int i = 0; i < n; i++)
            {
                a[i] = x[i] * chirp[i];
            }
            Transform(a, false);
            for (int i = 0; i < m; i++)
            {
                a[i] *= chirpFilterSpectrum[i];
            }
            // The inverse is unscaled, so the division by m below completes it.
            Transform(a, true);
            var result = new Complex[n];
            for (int k = 0; k < n; k++)
            {
                result[k] = a[k] / m * chirp[k];
            }
            return result;
        }

        private static bool IsPowerOfTwo(int value)
        {
            // Holds for a positive power of two (8 & 7 = 0) and fails otherwise (6 & 5 = 4); zero
            // never reaches it because the constructor rejects it.
            return (value & (value - 1)) == 0;
        }

        private static Complex[] Twiddles(int size)
        {
            // Half a circle of factors exp(-2*pi*i*k/size) is enough, as a butterfly of span
            // length only uses k < length/2.
            var result = new Complex[size / 2];
            for (int i = 0; i < result.Length; i++)
            {
                double angle = -2 * Math.PI * i / size;
                result[i] = new Complex(Math.Cos(angle), Math.Sin(angle));
            }
            return result;
        }

        /// <summary>
        /// In-place iterative radix-2 transform of a buffer of length m (unscaled when inverse).
        /// </summary>
        private void Transform(Complex[] data, bool inverse)
        {
            int size = data.Length;
            // j is kept as the bit reversal of i by adding one from the top bit down; for size 8,
            // i = 1, 2, 3 give j = 4, 2, 6.
            for (int i = 1, j = 0; i < size; i++)
            {
                int bit = size >> 1;
                for (; (j & bit) != 0; bit >>= 1)
                {
                    j ^= bit;
                }
                j ^= bit;
                // Swapping only when i < j exchanges each pair once; a second swap would undo it.
                if (i < j)
                {
                    var tmp = data[i];
                    data[i] = data[j];
                    data[j] = tmp;
                }
            }
            for (int length = 2; length <= size; length <<= 1)
            {
                int half = length / 2;
                // Stride into the table built for m, so data must have length m or the wrong
                // factors are picked.
                int step = size / length;
                for (int start = 0; start < size; start += length)
                {
                    for (int k = 0; k < half; k++)
                    {
                        var w = twiddles[k * step];
                        if (inverse)
                        {
                            w = Complex.Conjugate(w);
                        }
                        var u = data[start + k];
                        var v = data[start + k + half] * w;
                        data[start + k] = u + v;
                        data[start + k + half] = u - v;
                    }
                }
            }
        }
    }
}
