/*
 * Chains a notch filter with band stages chosen by filter type and runs samples or blocks through
 * them in list order. Initialize rebuilds the chain only when filter parameters change, then sets
 * the notch on or off. It takes the largest stage windows as settling time and delay, and resets
 * every stage. Until a setting with a non-zero sampling frequency arrives, the chain is empty and
 * input passes through.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zendeza.Framework.Filtering.Types;
using Zendeza.Framework.Utility;

namespace Zendeza.Framework.Filtering
{
    public sealed class FilterBank
    {
        #region Properties

        /// <summary>
        /// Reads the last setting that caused a rebuild, so it is 0 before the first one.
        /// </summary>
        public int SamplingFrequency
        {
            get { return filterSetting.SamplingFrequency; }
        }

        public int PreSamples
        {
            get { return preSamples; }
        }

        public int PostSamples
        {
            get { return postSamples; }
        }

        public TimeSpan FiltersDelay
        {
            get { return filtersDelay; }
        }

        public TimeSpan FiltersSettlingTime
        {
            get { return filtersSettlingTime; }
        }
        #endregion

        #region Fields

        private FilterBankSetting filterSetting;

        private List<IFilter> filters;

        /// <summary>
        /// Kept across rebuilds, so it can be reused when the notch and sampling frequencies are
        /// unchanged.
        /// </summary>
        private NotchFilter notchFilter;

        private int preSamples;

        private int postSamples;

        private TimeSpan filtersDelay;

        private TimeSpan filtersSettlingTime;

        #endregion

        #region Constructor
        public FilterBank()
        {
            filters = new List<IFilter>();
            filterSetting = new FilterBankSetting();
            preSamples = 0;
            postSamples = 0;
            filtersSettlingTime = TimeSpan.Zero;
            filtersDelay = TimeSpan.Zero;
        }
        #endregion

        #region Methods

        #region Initialization

        public void Initialize( FilterBankSetting setting )
        {
            // IsNotchEnabled is not compared here, so toggling the notch alone keeps the existing
            // stages and their state.
            if ( !filterSetting.HasSameFilterParameters( setting ) )
            {
                Initialize( setting.SamplingFrequency, setting.FilterType, setting.LowPassCutoffFrequency,
                    setting.HighPassCutoffFrequency, setting.NotchFrequency, setting.NotchType  );
                // Stored only after the rebuild, because the private Initialize compares the new
                // frequencies against the previous setting.
                filterSetting = setting;
            }
            // An empty chain (sampling frequency 0) returns here, before notchFilter, which may
            // never have been built, is used.
            if ( filters.Count == 0 )
            {
                preSamples = 0;
                postSamples = 0;
                filtersSettlingTime = TimeSpan.Zero;
                filtersDelay = TimeSpan.Zero;
                return;
            }
            notchFilter.Enabled = setting.IsNotchEnabled;

            //Compute filter settling time and delay
            if ( filters.Count > 0 )
            {
                // The slowest stage sets the window. For the Butterworth pair at fs=1000, low-pass
                // fc=40 gives 25 and high-pass fc=0.5 gives 1400.
                preSamples = filters.Max( f => f.PreSamples );
                postSamples = filters.Max( f => f.PostSamples );
            }
            else
            {
                preSamples = 0;
                postSamples = 0;
            }
            filtersSettlingTime = preSamples.ToTimeSpan( setting.SamplingFrequency );
            filtersDelay = postSamples.ToTimeSpan( setting.SamplingFrequency );

            //Reset filters context
            foreach ( var item in filters )
            {
                // Runs on every call, rebuilt or not, so samples from before this call do not feed
                // later outputs.
                item.Reset();
            }
        }

        private void Initialize( int samplingFrequency, FilterType filterType, double lowPassCutoffFrequency,
            double highPassCutoffFrequency, double notchFrequency, NotchType notchType )
        {
            // Cleared first, so a sampling frequency of 0 leaves an empty chain.
            filters.Clear();

            if ( samplingFrequency == 0 )
            {
                return;
            }

            //Notch filter:
            if ( notchFrequency != filterSetting.NotchFrequency || samplingFrequency != filterSetting.SamplingFrequency )
            {
                notchFilter = new NotchFilter( samplingFrequency, notchFrequency );
            }
            filters.Add( notchFilter );

            // A type matching none of these cases leaves only the notch.
            switch ( filterType )
            {
                case FilterType.Iir:
                    IFilter lowPass = new IirLowPass( samplingFrequency, lowPassCutoffFrequency );
                    filters.Add( lowPass );

                    IFilter highPass = new IirHighPass( samplingFrequency, highPassCutoffFrequency );
                    filters.Add( highPass );

                    break;
                case FilterType.KaiserFir:
                    IFilter kaiserFilter = new KaiserFir( samplingFrequency, highPassCutoffFrequency, lowPassCutoffFrequency );
                    filters.Add( kaiserFilter );

                    break;
                case FilterType.Butterworth:
                    filters.Add( new ButterworthLowPass( samplingFrequency, lowPassCutoffFrequency, 4 ) );
                    filters.Add( new ButterworthHighPass( samplingFrequency, highPassCutoffFrequency, 4 ) );
                    break;
            }
        }
        #endregion

        #region Methods
        public void Reset()
        {
            foreach ( var item in filters )
            {
                item.Reset();
            }
        }
        public double Process(double xn)
        {
            if ( filters.Count == 0 )
            {
                return xn;
            }

            double yn = xn;
            foreach ( var currentFilter in filters )
            {
                yn = currentFilter.ProcessSample( yn );
            }

            return yn;
        }

        /// <summary>
        /// The result may be the caller's own array (stages that pass through) or a buffer that a
        /// stage reuses on its next call of the same length. Copy it before calling again if it
        /// must be kept.
        /// </summary>
        public double[] Process(double[] x)
        {
            if ( filters.Count == 0 )
            {
                return x;
            }

            double[] y = x;
            foreach ( var currentFilter in filters )
            {
                y = currentFilter.ProcessSamples( y );
            }

            return y;
        }
        #endregion

        #endregion
    }
}
