/*
 * First-order IIR high-pass with one coefficient derived from the cutoff-to-sampling ratio.
 * ProcessSample and ProcessSamples share a one-sample input and output history, so blocks continue
 * seamlessly. A non-positive cutoff passes input through, and a cutoff above half the sampling
 * rate yields zeros.
 */
using System;

namespace Zendeza.Framework.Filtering
{
    public class IirHighPass : IFilter
    {
        #region Fields

        private double coeff_b;

        private double yn_1;

        private double xn_1;

        private readonly bool nyquistVerified;

        private readonly int preSamples;
        private readonly bool isEnabled;

        /// <summary>
        /// response vector y(n)
        /// </summary>
        private double[] output;

        private readonly double pi = Math.PI;
        #endregion

        #region Constructor

        public IirHighPass( double fSampling, double highPassCutoffFrequency )
        {
            isEnabled = highPassCutoffFrequency > 0;
            if ( isEnabled )
            {
                coeff_b = 0;
                nyquistVerified = highPassCutoffFrequency <= fSampling / 2;

                //N.B.: butterworth is not well defined for frequencies over fSampling / 2

                if ( nyquistVerified )
                {
                    // Since 2b - 1 = tmp, the update below is y[n] = b·(x[n] - x[n-1]) +
                    // tmp·y[n-1], with tmp as the pole. For fs=1200 and fc=100: ω0 = π/6, tmp ≈
                    // 0.577, b ≈ 0.789 and preSamples = round(8.4) = 8. Above Nyquist, preSamples
                    // stays 0.
                    var omega0 = 2 * pi * highPassCutoffFrequency / fSampling;
                    var tmp = ( 1 - Math.Abs( Math.Sin( omega0 ) ) ) / Math.Cos( omega0 );
                    coeff_b = ( 1 + tmp ) / 2;
                    preSamples = (int) Math.Round( 0.7 * fSampling / highPassCutoffFrequency, MidpointRounding.AwayFromZero );
                }
            }
        }
        #endregion

        #region IFilter Members

        public FilterBandType FilterBandType
        {
            get { return FilterBandType.HighPass; }
        }

        public double ProcessSample( double xn )
        {
            if ( !isEnabled )
            {
                return xn;
            }
            if ( !nyquistVerified )
            {
                return 0;
            }
            var yn = coeff_b * ( 2 * yn_1 + xn - xn_1 ) - yn_1;
            xn_1 = xn;
            yn_1 = yn;
            return yn;
        }
        #endregion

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

        /// <summary>
        /// x must hold at least one sample, because x[0] is read directly. The returned buffer is
        /// reused by later calls of the same length; above Nyquist it is never written and so holds
        /// zeros.
        /// </summary>
        public double[] ProcessSamples( double[] x )
        {
            if ( !isEnabled )
            {
                return x;
            }
            var nSamples = x.Length;
            if ( output == null || output.Length != nSamples )
            {
                output = new double[nSamples];
            }
            if ( nyquistVerified )
            {
                output[0] = coeff_b * ( 2 * yn_1 + x[0] - xn_1 ) - yn_1;
                // j trails i by one, so output[j] and x[j] are the previous output and input.
                for ( int i = 1, j = 0; i < nSamples; i++, j++ )
                {
                    output[i] = coeff_b * ( 2 * output[j] + x[i] - x[j] ) - output[j];
                }
                xn_1 = x[nSamples - 1];
                yn_1 = output[nSamples - 1];
            }
            return output;
        }

        public void Reset()
        {
            yn_1 = 0;
            xn_1 = 0;
        }
    }
}
