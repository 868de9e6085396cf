namespace Zendeza.Framework.Filtering
{
    using System;
    using Types;

    /// <summary>
    /// Second order notch filter.
    /// Notch at fNotch with bandWidth attenuation. f-bandWidth and f+bandWidth are attenuated 3dB.
    /// </summary>
    /// <remarks>Implements recursive notch filter with two zeros at fNotch frequency, plus two poles to
    /// define attenuation. Generally, you should notch fNotch and the remaining harmonics 2*fNotch etc.
    /// up to 100Hz.</remarks>
    public class NotchFilter : IFilter
    {
        /// <summary>
        /// The default notch bandwidth, in Hz.
        /// </summary>
        private const double defaultNotchBandwidth = 2.0;

        /// <summary>
        /// The notch frequency.
        /// </summary>
        private readonly double fNotch;

        /// <summary>
        /// The coefficient b1.
        /// </summary>
        private readonly double b1;

        /// <summary>
        /// The coefficient a1.
        /// </summary>
        private readonly double a1;

        /// <summary>
        /// The coefficient a2.
        /// </summary>
        private readonly double a2;

        /// <summary>
        /// The x(n - 1) part of the IIR filter.
        /// </summary>
        private double xn_1;

        /// <summary>
        /// The x(n - 2) part of the IIR filter.
        /// </summary>
        private double xn_2;

        /// <summary>
        /// The y(n - 1) part of the IIR filter.
        /// </summary>
        private double yn_1;

        /// <summary>
        /// The y(n - 2) part of the IIR filter.
        /// </summary>
        private double yn_2;

        /// <summary>
        /// A gain coefficient.
        /// </summary>
        private readonly double g = 1.0;

        /// <summary>
        /// If true, the Nyquist criterion has already been referred.
        /// </summary>
        /// <remarks>If false, then all gains g will become equal to 1.</remarks>
        private readonly bool nyquistVerified;

        /// <summary>
        /// The pre-samples.
        /// </summary>
        private readonly int preSamples;

        /// <summary>
        /// Reference output samples array.
        /// </summary>
        private double[] output;

        /// <summary>
        /// Gets the pre samples.
        /// </summary>
        public int PreSamples
        {
            get
            {
                return this.Enabled ? this.preSamples : 0;
            }
        }

        /// <summary>
        /// Gets the post samples.
        /// </summary>
        public int PostSamples
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether enabled.
        /// </summary>
        /// <value>
        /// <c>true</c> if enabled; otherwise, <c>false</c>.
        /// </value>
        public bool Enabled { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="NotchFilter"/> class.
        /// </summary>
        /// <param name="fSampling">The sampling frequency.</param>
        /// <param name="fNotch">The notch frequency.</param>
        public NotchFilter(double fSampling, double fNotch)
            : this(fSampling, fNotch, defaultNotchBandwidth)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NotchFilter"/> class.
        /// </summary>
        /// <param name="fSampling">The sampling frequency.</param>
        /// <param name="fNotch">The notch frequency.</param>
        /// <param name="bandWidth">The notch bandwidth.</param>
        public NotchFilter(double fSampling, double fNotch, double bandWidth)
        {
            if (fSampling <= 0)
            {
                throw new ArgumentException("fSampling must be positive");
            }

            if (fNotch < 0)
            {
                throw new ArgumentException("fNotch must not be negative");
            }

            if (bandWidth <= 0)
            {
                throw new ArgumentException("bandWidth must be positive");
            }

            this.fNotch = fNotch;

            this.xn_1 = 0.0;
            this.xn_2 = 0.0;
            this.yn_1 = 0.0;
            this.yn_2 = 0.0;

            this.nyquistVerified = fNotch > 0 && fNotch < fSampling / 2;

            if (this.nyquistVerified && (fNotch > 0.0))
            {
                var K = Math.Cos(2 * Math.PI * fNotch / fSampling);

                // Radius of poles: 3dB attenuation is reached f-bandWidth/2 or f+bandWidth/2
                var R = 2 * Math.PI * bandWidth / fSampling;
                var R1 = 1 - (3 * R);

                // Coefficient b1 = -2 * K for a numerator of 1.0 + b1*z^(-1) + z^(-2)
                this.b1 = -K * 2;
                this.a1 = -2 * R1 * K;
                this.a2 = R1 * R1;

                this.g = (1 + this.a1 + this.a2) / (2 + this.b1);
            }
            else
            {
                this.b1 = 0.0;
                this.a1 = 0.0;
                this.a2 = 0.0;
                this.g = 1.0;
            }

            // Half a second of settling time
            this.preSamples = (int)(0.5 * fSampling);
        }

        /// <summary>
        /// Gets the type of the filter.
        /// </summary>
        /// <value>Filter band type.</value>
        public FilterBandType FilterBandType
        {
            get
            {
                return FilterBandType.Notch;
            }
        }

        /// <summary>
        /// Processes the sample.
        /// </summary>
        /// <param name="xn">The xn.</param>
        /// <returns>Processed sample.</returns>
        public double ProcessSample(double xn)
        {
            if (this.Enabled && this.nyquistVerified)
            {
                var yn = (this.g * (xn + (this.b1 * this.xn_1) + this.xn_2)) - (this.a1 * this.yn_1) - (this.a2 * this.yn_2);

                this.yn_2 = this.yn_1;
                this.yn_1 = yn;

                this.xn_2 = this.xn_1;
                this.xn_1 = xn;

                return yn;
            }

            return xn;
        }

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            return this.fNotch + "Hz, enabled=" + this.Enabled;
        }

        /// <summary>
        /// Process an array of samples.
        /// </summary>
        /// <param name="x">The input signal.</param>
        /// <returns>Filtered signal.</returns>
        public double[] ProcessSamples(double[] x)
        {
            if (this.Enabled && this.nyquistVerified)
            {
                var L = x.Length;

                if (this.output == null || this.output.Length != L)
                {
                    this.output = new double[L];
                }

                if (L == 1)
                {
                    this.output[0] = this.ProcessSample(x[0]);
                    return this.output;
                }

                this.output[0] = (this.g * (x[0] + (this.b1 * this.xn_1) + this.xn_2)) - (this.a1 * this.yn_1) - (this.a2 * this.yn_2);
                this.output[1] = (this.g * (x[1] + (this.b1 * x[0]) + this.xn_1)) - (this.a1 * this.output[0]) - (this.a2 * this.yn_1);

                var j = 2;
                var k = 1;
                var l = 0;

                while (j < L)
                {
                    this.output[j] = (this.g * (x[j] + (this.b1 * x[k]) + x[l])) - (this.a1 * this.output[k]) - (this.a2 * this.output[l]);
                    j++;
                    k++;
                    l++;
                }

                this.yn_2 = this.output[L - 2];
                this.yn_1 = this.output[L - 1];

                this.xn_2 = x[L - 2];
                this.xn_1 = x[L - 1];
                return this.output;
            }

            return x;
        }

        /// <summary>
        /// Resets this instance.
        /// </summary>
        public void Reset()
        {
            this.xn_1 = 0.0;
            this.xn_2 = 0.0;
            this.yn_1 = 0.0;
            this.yn_2 = 0.0;
        }
    }
}
