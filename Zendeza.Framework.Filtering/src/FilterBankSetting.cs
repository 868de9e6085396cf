using Zendeza.Framework.Filtering.Types;

namespace Zendeza.Framework.Filtering
{
    public sealed class FilterBankSetting
    {
        #region ReadOnly Properties
        public int SamplingFrequency { get { return samplingFrequency; } }

        public FilterType FilterType { get { return filterType; } }

        public double LowPassCutoffFrequency { get { return lowPassCutoffFrequency; } }

        public double HighPassCutoffFrequency { get { return highPassCutoffFrequency; } }

        public double NotchFrequency { get { return notchFrequency; } }

        public NotchType NotchType { get { return notchType; } }

        public bool IsNotchEnabled { get { return isNotchEnabled; } }
        #endregion

        #region Fields

        private readonly int samplingFrequency;

        private readonly FilterType filterType;

        private readonly double lowPassCutoffFrequency;

        private readonly double highPassCutoffFrequency;

        private readonly double notchFrequency;

        private readonly NotchType notchType;

        private readonly bool isNotchEnabled;

        #endregion

        #region Constructor
        /// <summary>
        /// This constructor is just needed to allow instanciate well formed default message parameters
        /// </summary>
        public FilterBankSetting()
        {
            this.samplingFrequency = 0;
            this.filterType = FilterType.Iir;
            this.lowPassCutoffFrequency = 0.0;
            this.highPassCutoffFrequency = 0.0;
            this.notchFrequency = 0.0;
            this.notchType = NotchType.Iir;
        }

        /// <summary>
        /// Initialize an instance of the FilterBankSetting Class
        /// </summary>
        /// <param name="samplingFrequency">the sampling frequency</param>
        /// <param name="filterType">the filter mode: IIR or FIR</param>
        /// <param name="lowPassCutoffFrequency">low pass cutoff frequency</param>
        /// <param name="highPassCutoffFrequency">high pass cutoff frequency</param>
        /// <param name="notchFrequency">notch filter primary frequency</param>
        /// <param name="notchType">notch type, usually double (fundamental + 1st harmonic</param>
        /// <param name="isNotchEnabled">flag for enable/disable the notch filter</param>
        public FilterBankSetting( int samplingFrequency, FilterType filterType, double lowPassCutoffFrequency, 
            double highPassCutoffFrequency, double notchFrequency, NotchType notchType, bool isNotchEnabled )
        {
            this.samplingFrequency = samplingFrequency;
            this.filterType = filterType;
            this.lowPassCutoffFrequency = lowPassCutoffFrequency;
            this.highPassCutoffFrequency = highPassCutoffFrequency;
            this.notchFrequency = notchFrequency;
            this.notchType = notchType;
            this.isNotchEnabled = isNotchEnabled;
        } 
        #endregion

        #region Comparer

        /// <summary>
        /// Check if the filter params are the same considering: filter type, sampling frequency. low/high pass cutoff frequencies and
        /// notch filter frequency and type
        /// </summary>
        /// <param name="other">the instance of an other filter parameters</param>
        /// <returns></returns>
        public bool HasSameFilterParameters( FilterBankSetting other )
        {
            if ( other == null )
            {
                return false;
            }
            return (this.filterType == other.filterType &&
                this.samplingFrequency == other.samplingFrequency &&
                this.lowPassCutoffFrequency == other.lowPassCutoffFrequency &&
                this.highPassCutoffFrequency == other.highPassCutoffFrequency &&
                this.notchFrequency == other.notchFrequency &&
                    this.notchType == other.notchType);
        } 
        #endregion
    }
}
