/*
 * Second-order IIR low-pass with a double real pole k solved from the cutoff. ProcessSample and
 * ProcessSamples share the last two outputs, so blocks continue seamlessly. A non-positive cutoff,
 * or one above half the sampling rate, leaves the input unchanged.
 */
using System;

namespace Zendeza.Framework.Filtering
{
    public class IirLowPass : IFilter
    {
        #region Fields

        private readonly double coeff_2_x_a;

        private readonly double coeff_a_x_a;

        private readonly bool nyquistVerified;

        private readonly int preSamples;

        /// <summary>
        /// Previous output y[n-1]; yn_2 is y[n-2].
        /// </summary>
        private double yn_1;
        private double yn_2;

        private readonly bool isEnabled;

        /// <summary>
        /// response vector y(n)
        /// </summary>
        private double[] output;

        private readonly double pi = Math.PI;
        #endregion

        #region Constructor


        public IirLowPass( double fSampling, double lowPassCutoffFrequency )
        {
            isEnabled = lowPassCutoffFrequency > 0;
            if ( isEnabled )
            {
                nyquistVerified = lowPassCutoffFrequency <= fSampling / 2;
                coeff_2_x_a = 0;
                coeff_a_x_a = 0;

                //N.B.: butterworth is not well defined for frequencies over fSampling / 2

                if ( nyquistVerified )
                {
                    // k is the smaller root of a·k² + b·k + a = 0. The roots are real, positive
                    // and multiply to 1, so k lies in (0, 1]. For fc = fs/4 the cosine is 0 and k
                    // ≈ 0.150.
                    var tmp_1 = Math.Sqrt( 2 );
                    var tmp_2 = Math.Cos( 2 * pi * lowPassCutoffFrequency / fSampling );
                    var a = tmp_1 - 1;
                    var b = 2 * ( tmp_2 - tmp_1 );
                    var c = a;
                    var k = ( -b - Math.Sqrt( b * b - 4 * a * c ) ) / ( 2 * a );

                    // The update expands to y[n] = (1-k)²·x[n] + 2k·y[n-1] - k²·y[n-2], which
                    // gives a DC gain of 1. With k ≈ 0.150 that is about 0.722·x + 0.299·y1 -
                    // 0.0224·y2.
                    coeff_2_x_a = 2 * k;
                    coeff_a_x_a = k * k;
                    // Settling window of fs/fc samples; it stays 0 above Nyquist.
                    preSamples = (int) Math.Round( 1 * fSampling / lowPassCutoffFrequency, MidpointRounding.AwayFromZero );
                }
            }
        }

        #endregion

        #region IFilter Members

        public FilterBandType FilterBandType
        {
            get { return FilterBandType.LowPass; }
        }

        public double ProcessSample( double xn )
        {
            if ( isEnabled )
            {
                if ( nyquistVerified )
                {
                    var yn = xn + ( coeff_2_x_a * ( yn_1 - xn ) ) + ( coeff_a_x_a * ( xn - yn_2 ) );
                    yn_2 = yn_1;
                    yn_1 = yn;
                    return yn;
                }
                return xn;
            }
            return xn;
        }

        #region Filtering windows

        public int PreSamples
        {
            get { return preSamples; }
        }

        public int PostSamples
        {
            get { return 0; }
        }

        #endregion

        #endregion

        public double[] ProcessSamples( double[] x )
        {
            if ( !isEnabled )
            {
                return x;
            }
            int nSamples = x.Length;
            if ( nyquistVerified )
            {
                if ( output == null || output.Length != nSamples )
                {
                    // Reused for blocks of the same length, so a returned array is overwritten by
                    // the next such call.
                    output = new double[nSamples];
                }
                // x must hold at least one sample; the first output uses both stored outputs.
                output[0] = x[0] + ( coeff_2_x_a * ( yn_1 - x[0] ) ) + ( coeff_a_x_a * ( x[0] - yn_2 ) );
                // A one-sample block only shifts the stored pair, since output[1] does not exist.
                if ( nSamples == 1 )
                {
                    yn_2 = yn_1;
                    yn_1 = output[0];
                    return output;
                }
                // The second output still takes yn_1 as y[n-2]. From index 2 on, both past outputs
                // come from this block, with j and k trailing i by one and two.
                output[1] = x[1] + ( coeff_2_x_a * ( output[0] - x[1] ) ) + ( coeff_a_x_a * ( x[1] - yn_1 ) );
                for ( int i = 2, j = 1, k = 0; i < nSamples; i++, j++, k++ )
                {
                    output[i] = x[i] + ( coeff_2_x_a * ( output[j] - x[i] ) ) + ( coeff_a_x_a * ( x[i] - output[k] ) );
                }
                // The last two outputs become the history for the next call.
                yn_2 = output[nSamples - 2];
                yn_1 = output[nSamples - 1];
                return output;
            }
            
            return x;
        }

        public void Reset()
        {
            yn_1 = 0;
            yn_2 = 0;
        }
    }
}
