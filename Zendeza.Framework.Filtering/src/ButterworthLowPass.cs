/*
 * Direct-form IIR Butterworth low-pass, built like the high-pass but with poles scaled by k and
 * all zeros at z = -1. The coefficients feed a difference equation whose input and output
 * histories ProcessSample and ProcessSamples share, so calls continue where the last one stopped.
 * A non-positive cutoff, or one above half the sampling rate, leaves the input unchanged.
 */
using System;
using System.Linq;
using System.Numerics;

namespace Zendeza.Framework.Filtering
{
    public class ButterworthLowPass : IFilter
    {
        #region Fields

        private int N;

        private readonly bool nyquistVerified;

        private readonly int preSamples;

        private readonly bool isEnabled;

        private double[] coeffNum;

        private double[] coeffDen;

        private double[] xPrec;

        private double[] yPrec;
        #endregion

        #region Constructor

        public ButterworthLowPass( double fSampling, double lowPassCutoffFrequency, int lowPassOrder )
        {
            isEnabled = lowPassCutoffFrequency > 0;
            if ( isEnabled )
            {
                // If this fails, N stays 0 with no coefficients, and both processing methods pass
                // input through.
                nyquistVerified = lowPassCutoffFrequency <= fSampling / 2;
                if ( nyquistVerified )
                {
                    N = lowPassOrder;
                    this.CalculateCoefficients( fSampling, lowPassCutoffFrequency, lowPassOrder );
                    xPrec = new double[N];
                    yPrec = new double[N];
                    this.Reset();
                }
                // Settling window of fs/fc samples; fs=1000 and fc=40 give 25.
                preSamples = (int) Math.Round( 1 * fSampling / lowPassCutoffFrequency, MidpointRounding.AwayFromZero );
            }
        }

        public ButterworthLowPass( double fSampling, double lowPassCutoffFrequency )
            : this( fSampling, lowPassCutoffFrequency, 5 )
        { }

        #endregion

        #region IFilter Members

        public FilterBandType FilterBandType
        {
            get { return FilterBandType.LowPass; }
        }

        #endregion

        /// <summary>
        /// Pre-warps to K = tan(π·fc/fs), scales each pole by K and returns K^N as the gain. For
        /// N=1 the pole -1 becomes -K, with gain K.
        /// </summary>
        private void TransformationIntoAnalogLowPassFilter( int N, double fc, double fs, out double coeffH,
            Complex[] s )
        {
            var K = Math.Tan( Math.PI * fc / fs );
            coeffH = Math.Pow( K, N );
            for ( var i = 0; i < N; i++ )
            {
                s[i] = K * s[i];
            }
        }

        /// <summary>
        /// Poles map through (1+s)/(1-s), and all N zeros sit at z = -1, which gives a Nyquist gain
        /// of 0. The gain H0·(-1)^N/∏(1-s) is negative for odd N: N=1 gives -K/(1+K).
        /// </summary>
        private void BilinearTransformationLowPass( int N, double H0, Complex[] s, Complex[] z, Complex[] p,
            out double coeff )
        {
            int i;
            for ( i = 0; i < N; i++ )
            {
                p[i] = ( Complex.One + s[i] ) / ( Complex.One - s[i] );
            }
            var a = new Complex( -1, 0 );
            for ( i = 0; i < N; i++ )
            {
                z[i] = a;
            }
            var p_poddenm = Complex.One;
            foreach ( var p_podden in s )
            {
                p_poddenm = Complex.Multiply( p_poddenm, Complex.One - p_podden );
            }
            var p_podden1 = H0 * Math.Pow( -1, N ) * Complex.Reciprocal( p_poddenm );
            coeff = p_podden1.Real;
        }

        private void CalculateCoefficients( double fs, double fc, int N )
        {
            var pa = new Complex[N];
            var pz = new Complex[N];
            var pp = new Complex[N];
            ButterworthHelper.ButterworthReferenceAnalogPrototypeFilter( N, pa );
            double K1;
            this.TransformationIntoAnalogLowPassFilter( N, fc, fs, out K1, pa );
            double K2;
            this.BilinearTransformationLowPass( N, K1, pa, pz, pp, out K2 );
            ButterworthHelper.CalculateFdtCoefficients( N, K2, pz, pp, out coeffNum, out coeffDen );
            // For odd N this cancels the sign from (-1)^N. With N=1, fs=1000 and fc=250 (K=1), the
            // numerator becomes [0.5, 0.5] and the denominator [1, 0], so y[n] = 0.5·x[n] +
            // 0.5·x[n-1] with a DC gain of 1.
            if ( N % 2 != 0 )
            {
                for ( var i = 0; i < coeffNum.Count(); i++ )
                {
                    coeffNum[i] = -coeffNum[i];
                }
            }
        }

        public double ProcessSample( double xn )
        {
            if ( !isEnabled || !nyquistVerified )
            {
                return xn;
            }
            // Same recurrence as the high-pass: coeffDen[0] is 1 and is left out, and history
            // index i-1 is the sample i steps back.
            var yn = coeffNum[0] * xn;
            for(int i=1;i<=N;i++)
            {
                yn += coeffNum[i] * xPrec[i - 1] - coeffDen[i] * yPrec[i - 1];
            }
            // Shift from the top down so that no value is overwritten before it is copied.
            for(int i=N-1;i>0;i--)
            {
                xPrec[i] = xPrec[i - 1];
                yPrec[i] = yPrec[i - 1];
            }
            xPrec[0] = xn;
            yPrec[0] = yn;
            return yn;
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

        public double[] ProcessSamples( double[] x )
        {
            // Otherwise the caller's own array is returned; this branch returns a new one.
            if ( isEnabled && nyquistVerified )
            {
                int i;
                // Local N is the block length; the order is this.N.
                var N = x.Length;
                var y = new double[N];
                for ( var n = 0; n < N; n++ )
                {
                    y[n] = coeffNum[0] * x[n];
                    for ( i = 1; i <= this.N; i++ )
                    {
                        y[n] += coeffNum[i] * xPrec[i - 1] - coeffDen[i] * yPrec[i - 1];
                    }
                    for ( i = this.N - 1; i > 0; i-- )
                    {
                        xPrec[i] = xPrec[i - 1];
                        yPrec[i] = yPrec[i - 1];
                    }
                    xPrec[0] = x[n];
                    yPrec[0] = y[n];
                }
                return y;
            }
            return x;
        }

        /// <summary>
        /// With N at 0 nothing is cleared, and the unallocated arrays are not read.
        /// </summary>
        public void Reset()
        {
            for ( var i = 0; i < N; i++ )
            {
                xPrec[i] = 0;
                yPrec[i] = 0;
            }
        }
    }
}
