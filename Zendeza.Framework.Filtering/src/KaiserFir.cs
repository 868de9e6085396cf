/*
 * Windowed-sinc FIR filter that acts as low-pass, high-pass or band-pass, depending on which
 * cutoffs are positive and below half the sampling rate. The constructor turns the ripple into
 * attenuation, and the attenuation plus the transition width into an even order and a window
 * shape. It stores only the left half of the symmetric Kaiser-windowed impulse response, plus its
 * centre tap. ProcessSample and ProcessSamples run the same folded convolution over a shared
 * circular input buffer, so samples and blocks can be mixed. Degenerate settings make the filter
 * pass input through or output zeros.
 */
using System;

/*
     * Generates a KaiserFir LowPass/HighPass/BandPass filter. 
     * Values in window are only calculated for half of window, 
     * since window is symmetrical. (Kaiser 
     * window uses Bessel function which works with symmetry about 0).
     * 
     * Parameters:
     * t_win = window domain
     * t_filt = filter domain
     * wn = array containing window samples (symmetric so more samples are redundant)
     * hn = array containing FIR samples (symmetric so more samples are redundant)
     * ripple = how much ripple is allowed in both stopband and passband of the filter
     */

namespace Zendeza.Framework.Filtering
{
    public class KaiserFir : IFilter
    {
        #region Fields

        private double fSampling;

        private double highPassCutoffFrequencyRadiant;

        private double lowPassCutoffFrequencyRadiant;

        private double transitionBandRadiant;

        private double ripple;

        /// <summary>
        /// Set when no band can pass: both cutoffs are off, the low-pass cutoff is not above the
        /// high-pass cutoff minus the transition band, or the high-pass cutoff is above Nyquist.
        /// </summary>
        private bool isAllStopFilter;

        /// <summary>
        /// Both flags are true when neither cutoff is positive. The processing methods test this
        /// one first, so that case passes input through.
        /// </summary>
        private bool isAllPassFilter;

        private bool nyquistLowPassVerified;

        private bool nyquistHighPassVerified;

        /// <summary>
        /// Always even, so the kernel has order + 1 taps around a single centre tap at index
        /// order/2.
        /// </summary>
        private int order;

        /// <summary>
        /// Impulse response vector of the filter half window
        /// </summary>
        private double[] h;

        /// <summary>
        /// Input vector
        /// </summary>
        private double[] x;

        /// <summary>
        /// Input contextual shift
        /// </summary>
        private int currentPosition;

        /// <summary>
        /// Output response vector
        /// </summary>
        private double[] output;

        private const double TransitionBandRadiantMin = 2 * Math.PI / 1000.0;

        private const double TransitionBandRadiantMax = 2 * Math.PI / 10.0;

        private const double RippleMin = 0.000001;

        private const double RippleMax = 0.1;

        private const double OrderFirMin = 8;

        #endregion

        #region Constructor

        public KaiserFir( double fSampling, double highPassCutoffFrequency, double lowPassCutoffFrequency,
            double transitionBand, double ripple )
        {
            var highPassActive = highPassCutoffFrequency > 0;
            var lowPassActive = lowPassCutoffFrequency > 0;

            this.fSampling = fSampling;
            // Frequencies become radians per sample: ω = 2π·f/fs.
            this.highPassCutoffFrequencyRadiant = highPassCutoffFrequency / fSampling * Math.PI * 2;
            this.lowPassCutoffFrequencyRadiant = lowPassCutoffFrequency / fSampling * 2 * Math.PI;
            this.transitionBandRadiant = transitionBand / fSampling * Math.PI * 2;
            this.ripple = ripple;

            nyquistLowPassVerified = lowPassCutoffFrequency <= fSampling / 2;
            nyquistHighPassVerified = highPassCutoffFrequency <= fSampling / 2;

            isAllStopFilter = (!lowPassActive && !highPassActive) ||
                (lowPassActive && lowPassCutoffFrequency <= highPassCutoffFrequency - transitionBand) ||
                !nyquistHighPassVerified;

            isAllPassFilter = !highPassActive && (!lowPassActive || !nyquistLowPassVerified);

            if ( isAllStopFilter || isAllPassFilter )
            {
                return;
            }
            // Attenuation in dB; the default ripple of 0.001 gives A = 60. With the default
            // transition band of 0.01·fs (Δω ≈ 0.0628), this leads to order 364 and beta ≈ 5.653.
            var A = -20 * Math.Log10( ripple );
            order = CalculateOrderEven( A, transitionBandRadiant );
            var beta = CalculateBeta( A );
            var wn = CalculateHalfKaiserWindow( order / 2, beta );
            x = new double[order + 1];
            // A low-pass cutoff above Nyquist is ignored, so the high-pass kernel is used whenever
            // only the high-pass side is usable. Both sides usable gives the band-pass kernel.
            if ( nyquistLowPassVerified && lowPassActive && !highPassActive )
            {
                h = CalculateHalfImpulseResponseLowPass( wn, order / 2, lowPassCutoffFrequencyRadiant );
            }
            else if ( ( !lowPassActive || !nyquistLowPassVerified ) && highPassActive )
            {
                h = CalculateHalfImpulseResponseHighPass( wn, order / 2, highPassCutoffFrequencyRadiant );
            }
            else
            {
                h = CalculateHalfImpulseResponse( wn, order / 2, highPassCutoffFrequencyRadiant,
                    lowPassCutoffFrequencyRadiant );
            }
        }

        public KaiserFir( double fSampling, double highPassCutoffFrequency, double lowPassCutoffFrequency )
            : this( fSampling, highPassCutoffFrequency, lowPassCutoffFrequency, 0.01 * fSampling, 0.001 )
        { }
        #endregion

        #region IFilter Members

        public FilterBandType FilterBandType
        {
            get { return FilterBandType.BandPass; }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// sin(π·t) is 0 at integer t apart from rounding, so the side taps are minus a low-pass
        /// kernel. The centre 1 - ωHP/π adds a unit impulse, which turns the low-pass into a
        /// high-pass.
        /// </summary>
        private double[] CalculateHalfImpulseResponseHighPass(double[] wn, int halfOrder, double wHP)
        {
            var hn = new double[halfOrder + 1];
            double N = halfOrder; //for eliminating casting in everu loop
            for ( var i = 0; i < halfOrder; i++ )
            {
                var t_filt = i - N;
                hn[i] = wn[i] * ( Math.Sin( Math.PI * t_filt ) - Math.Sin( wHP * t_filt ) ) / ( t_filt * Math.PI );
            }
            hn[halfOrder] = 1 - wHP / Math.PI;
            return hn;
        }

        /// <summary>
        /// Sinc sin(ωLP·t)/(π·t) for t = -N .. -1, with its t = 0 limit ωLP/π at index N; ωLP = π/2
        /// gives a centre tap of 0.5.
        /// </summary>
        private double[] CalculateHalfImpulseResponseLowPass(double[] wn, int halfOrder, double wLP)
        {
            var hn = new double[halfOrder + 1];
            double N = halfOrder; //for eliminating casting in everu loop
            for ( var i = 0; i < halfOrder; i++ )
            {
                var t_filt = i - N;
                hn[i] = wn[i] * Math.Sin( wLP * t_filt ) / ( t_filt * Math.PI );
            }
            hn[halfOrder] = wLP / Math.PI;
            return hn;
        }

        /// <summary>
        /// Difference of two low-pass sincs, so frequencies between ωHP and ωLP pass.
        /// </summary>
        private double[] CalculateHalfImpulseResponse(double[] wn, int halfOrder, double wHP, double wLP)
        {
            var hn = new double[halfOrder + 1];
            double N = halfOrder; //for eliminating casting in everu loop
            for ( var i = 0; i < halfOrder; i++ )
            {
                var t_filt = i - N;
                hn[i] = wn[i] * ( Math.Sin( wLP * t_filt ) - Math.Sin( wHP * t_filt ) ) / ( t_filt * Math.PI );
            }
            hn[halfOrder] = ( wLP - wHP ) / Math.PI;
            return hn;
        }

        /// <summary>
        /// Covers t_win from -1 to -1/halfOrder. The centre value would be 1 and is not stored,
        /// which is why the centre tap in h carries no window factor.
        /// </summary>
        private double[] CalculateHalfKaiserWindow(int halfOrder, double beta)
        {
            var wn = new double[halfOrder];
            double N = halfOrder; //for eliminating casting in everu loop
            var denom = ButterworthHelper.BesselJ0( beta );
            for ( var i = 0; i < halfOrder; i++ )
            {
                var t_win = ( i - N ) / N;
                wn[i] = ButterworthHelper.BesselJ0( beta * Math.Sqrt( 1 - Math.Pow( t_win, 2 ) ) ) / denom;
            }
            return wn;
        }

        /// <summary>
        /// Calculate Kaiser window beta parameter
        /// </summary>
        /// <param name="A"></param>
        /// <returns></returns>
        private double CalculateBeta(double A)
        {
            // A = 60 takes the last branch: 0.1102·(60 - 8.7) ≈ 5.653. Below 21 dB, beta 0 makes
            // every window value 1.
            if ( A < 21 )
            {
                return 0;
            }
            else if ( A <= 50 )
            {
                return 0.5842 * Math.Pow( A - 21, 0.4 ) + 0.07886 * ( A - 21 );
            }
            return 0.1102 * ( A - 8.7 );
        }

        /// <summary>
        /// Calculate the filter order
        /// </summary>
        /// <param name="A"></param>
        /// <param name="deltaW"></param>
        /// <returns></returns>
        private int CalculateOrderEven(double A, double deltaW)
        {
            // Defaults: (60 - 8)/(2.285·0.0628) ≈ 362.2, ceiling 363, made even 364. An even order
            // gives a whole-sample delay of order/2.
            var order = (int) Math.Ceiling( ( A - 8 ) / ( 2.285 * deltaW ) );
            if ( order % 2 != 0 )
            {
                order++;
            }
            return order;
        }
        #endregion

        public double ProcessSample( double xn )
        {
            if ( isAllPassFilter )
            {
                return xn;
            }
            if ( isAllStopFilter )
            {
                return 0;
            }
            var yn = 0d;
            var N = order / 2;
            // x is a circular buffer of order + 1 samples: currentPosition receives the newest,
            // and the slot after it (wrapping) holds the oldest.
            x[currentPosition] = xn;
            var j = 0; //the position inside filter window
            // i walks back from the newest sample and k forward from the oldest, so each h[j]
            // multiplies the two samples that are symmetric about the centre. With order 4 and
            // position 0: (x0 + x1)·h0, then i wraps to 4 for (x4 + x2)·h1, and k ends on x3.
            var i = currentPosition;
            var k = i + 1;
            if ( i < N )
            {
                while ( i >= 0 )
                {
                    yn += ( x[i--] + x[k++] ) * h[j++];
                }
                i = order;
                while ( j < N )
                {
                    yn += ( x[i--] + x[k++] ) * h[j++];
                }
            }
            else
            {
                // Here k reaches the buffer end first and wraps to 0, while i keeps walking back.
                while ( k <= order )
                {
                    yn += ( x[i--] + x[k++] ) * h[j++];
                }
                k = 0;
                while ( j < N )
                {
                    yn += ( x[i--] + x[k++] ) * h[j++];
                }
            }
            // After N pairs, k sits on the sample N steps old, which takes the centre tap.
            yn += x[k] * h[N];
            currentPosition++;
            if ( currentPosition > order )
            {
                currentPosition = 0;
            }
            return yn;
        }

        #region Filtering windows
        public int PreSamples
        {
            get
            {
                if ( isAllStopFilter || isAllPassFilter )
                {
                    return 0;
                }
                else
                {
                    // Equal to the delay: 182 samples for the defaults.
                    return order / 2;
                }
            }
        }

        public int PostSamples
        {
            get
            {
                if ( isAllStopFilter || isAllPassFilter )
                {
                    return 0;
                }
                else
                {
                    return order / 2;

                }
            }
        }
        #endregion

        public double[] ProcessSamples( double[] xInput )
        {
            if ( isAllPassFilter )
            {
                return xInput;
            }
            int nSamples = xInput.Length;
            // Reused for equal-length blocks, so a returned array is overwritten by the next such
            // call. In the all-stop case it is never written and holds zeros.
            if ( output == null || output.Length != nSamples )
            {
                output = new double[nSamples];
            }
            if ( isAllStopFilter )
            {
                return output;
            }
            // Same folded convolution as ProcessSample, sharing its buffer and position.
            var N = order / 2;
            for ( int i = 0; i < nSamples; i++ )
            {
                var yn = 0d;
                x[currentPosition] = xInput[i];
                var j = 0; //the position inside filter window
                var m = currentPosition;
                var k = m + 1;
                if ( m < N )
                {
                    while ( m >= 0 )
                    {
                        yn += ( x[m--] + x[k++] ) * h[j++];
                    }
                    m = order;
                    while ( j < N )
                    {
                        yn += ( x[m--] + x[k++] ) * h[j++];
                    }
                }
                else
                {
                    while ( k <= order )
                    {
                        yn += ( x[m--] + x[k++] ) * h[j++];
                    }
                    k = 0;
                    while ( j < N )
                    {
                        yn += ( x[m--] + x[k++] ) * h[j++];
                    }
                }
                yn += x[k] * h[N];
                output[i] = yn;
                currentPosition++;
                if ( currentPosition > order )
                {
                    currentPosition = 0;
                }
            }
            return output;
        }

        public void Reset()
        {
            // Degenerate filters have no input buffer.
            if ( x != null )
            {
                Array.Clear( x, 0, x.Length );
            }
            currentPosition = 0;
        }
    }
}
