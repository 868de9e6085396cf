/*
 * Builds and runs a chain of signal filters. A notch filter always comes first, followed by either
 * a low-pass and high-pass pair or a single band-pass, chosen by FilterType. The constructor only
 * stores the settings. Initialize must run with the sampling frequency before any filtering
 * happens, and until it does, Process returns its input unchanged. Samples pass through the
 * filters in the order they were added. PreSamples and PostSamples report the largest margin any
 * filter in the chain needs.
 */
using Zendeza.Framework.Filtering;
using Zendeza.Framework.Filtering.Types;
using System.Collections.Generic;
using System.Linq;

namespace Zendeza.Domain.ComplexTypes
{
    public class Filters
    {
        public FilterType FilterType { get; }
        public decimal HighPassCutoffFrequency { get; }
        public decimal LowPassCutoffFrequency { get; }
        public NotchType NotchType { get; }
        private NotchFilter notchFilter;
        /// <summary>
        /// Filter chain in application order; it stays empty until Initialize runs, and Process and
        /// the margin properties test for that empty state.
        /// </summary>
        private List<IFilter> filters = new List<IFilter>();

        public Filters(FilterType filterType, decimal highPassCutoffFrequency, decimal lowPassCutoffFrequency, NotchType notchType)
        {
            this.FilterType = filterType;
            this.HighPassCutoffFrequency = highPassCutoffFrequency;
            this.LowPassCutoffFrequency = lowPassCutoffFrequency;
            this.NotchType = notchType;
        }

        public override string ToString()
        {
            return $"Filter type={FilterType}, HP={HighPassCutoffFrequency}Hz, LP={LowPassCutoffFrequency}Hz, Notch type={NotchType}";
        }

        public void Initialize(int samplingFrequency, double fNotch)
        {
            // Clearing first lets Initialize run again, for example with a new sampling frequency,
            // without keeping filters from an earlier call.
            filters.Clear();
            // The notch is added even when it will be turned off, so Process can switch it on each
            // call through Enabled instead of rebuilding the chain.
            this.notchFilter = new NotchFilter(samplingFrequency, fNotch);

            filters.Add(this.notchFilter);
            // A FilterType value the switch does not list leaves only the notch filter in the
            // chain.
            switch (FilterType)
            {
                case FilterType.Iir:
                    IFilter lowpass = new IirLowPass(samplingFrequency, (double)LowPassCutoffFrequency);
                    filters.Add(lowpass);
                    IFilter highpass = new IirHighPass(samplingFrequency, (double)HighPassCutoffFrequency);
                    filters.Add(highpass);
                    break;
                case FilterType.Butterworth:
                    IFilter lp = new ButterworthLowPass(samplingFrequency, (double)LowPassCutoffFrequency, 4);
                    filters.Add(lp);
                    IFilter hp = new ButterworthHighPass(samplingFrequency, (double)HighPassCutoffFrequency, 4);
                    filters.Add(hp);
                    break;
                case FilterType.KaiserFir:
                    // The band-pass receives HighPassCutoffFrequency before
                    // LowPassCutoffFrequency, the reverse of the order in which the other branches
                    // build their filters.
                    IFilter bandpass = new KaiserFir(samplingFrequency, (double)HighPassCutoffFrequency, (double)LowPassCutoffFrequency);
                    filters.Add(bandpass);
                    break;
            }
        }

        /// <summary>
        /// Feeds one sample through each filter in turn, each output becoming the next input. The
        /// Enabled flag stays on the shared notch instance, so it also holds for later calls.
        /// </summary>
        public double Process(double xn, bool applyNotch)
        {
            if (filters.Count == 0)
                return xn;
            notchFilter.Enabled = applyNotch;
            double res = xn;
            foreach (var filter in filters)
                res = filter.ProcessSample(res);
            return res;
        }

        /// <summary>
        /// Array form of Process: each filter's ProcessSamples result is the next filter's input.
        /// With an empty chain the same array instance is returned, not a copy.
        /// </summary>
        public double[] Process(double[] x, bool applyNotch)
        {
            if (filters.Count == 0)
                return x;
            notchFilter.Enabled = applyNotch;
            double[] res = x;
            foreach (var filter in filters)
                res = filter.ProcessSamples(res);
            return res;
        }

        /// <summary>
        /// Takes the largest PreSamples over the chain rather than the sum, and gives 0 before
        /// Initialize has filled the chain.
        /// </summary>
        public int PreSamples
        {
            get
            {
                if (this.filters.Count > 0)
                    return this.filters.Max(f => f.PreSamples);
                else
                    return 0;
            }
        }

        /// <summary>
        /// Uses the same maximum-over-chain rule as PreSamples, again giving 0 while the chain is
        /// empty.
        /// </summary>
        public int PostSamples
        {
            get
            {
                if (this.filters.Count > 0)
                    return this.filters.Max(f => f.PostSamples);
                else
                    return 0;
            }
        }
    }
}
