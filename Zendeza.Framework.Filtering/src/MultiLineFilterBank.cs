namespace Zendeza.Framework.Filtering
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Zendeza.Framework.Utility;

    /// <summary>
    /// Used to manage filtering of multi line input signal.
    /// </summary>
    public sealed class MultiLineFilterBank
    {
        /// <summary>
        /// Contains all <see cref="FilterBank"/> for multi line signal.
        /// </summary>
        private readonly List<FilterBank> multiLineFilterBank;

        /// <summary>
        /// Store reference output data array for filter; used to avoid memory allocation.
        /// </summary>
        private List<double[]> output;

        /// <summary>
        /// Gets the total filters delay.
        /// </summary>
        public TimeSpan TotalFiltersDelay { get; private set; }

        /// <summary>
        /// Gets the total filters settling time.
        /// </summary>
        public TimeSpan TotalFiltersSettlingTime { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="MultiLineFilterBank"/> class.
        /// </summary>
        public MultiLineFilterBank()
        {
            this.multiLineFilterBank = new List<FilterBank>();
            this.TotalFiltersDelay = TimeSpan.Zero;
            this.TotalFiltersSettlingTime = TimeSpan.Zero;
        }

        /// <summary>
        /// Initializes all <see cref="FilterBank"/> for multi line signal using <paramref name="settings"/>.
        /// </summary>
        /// <param name="settings">Filter settings.</param>
        public void Initialize(List<FilterBankSetting> settings)
        {
            if (this.multiLineFilterBank.Count < settings.Count)
            {
                for (var i = settings.Count - this.multiLineFilterBank.Count; i > 0; i--)
                {
                    this.multiLineFilterBank.Add(new FilterBank());
                }
            }
            else if (this.multiLineFilterBank.Count > settings.Count)
            {
                this.multiLineFilterBank.RemoveRange(
                    settings.Count,
                    this.multiLineFilterBank.Count - settings.Count);
            }

            for (var i = 0; i < settings.Count; i++)
            {
                this.multiLineFilterBank[i].Initialize(settings[i]);
            }

            this.TotalFiltersDelay = this.multiLineFilterBank.Max(m => m.FiltersDelay);
            this.TotalFiltersSettlingTime = this.multiLineFilterBank.Max(m => m.FiltersSettlingTime);
        }

        /// <summary>
        /// Resets all single line filter bank.
        /// </summary>
        public void Reset()
        {
            foreach (var filterBank in this.multiLineFilterBank)
            {
                filterBank.Reset();
            }
        }

        /// <summary>
        /// Processes the multi line signal.
        /// </summary>
        /// <param name="input">Input signal.</param>
        /// <returns>Filtered signal.</returns>
        public List<double[]> ProcessWithSettlingTime(List<double[]> input)
        {
            if (this.output == null || this.output.Count != this.multiLineFilterBank.Count)
            {
                this.output = new List<double[]>(this.multiLineFilterBank.Count);
                for (var c = 0; c < this.multiLineFilterBank.Count; c++)
                {
                    this.output.Add(null);
                }
            }

            // Adding parallelization to this multi-line process speeds up operation quite a lot!
            Parallel.For(
                0,
                this.multiLineFilterBank.Count,
                i =>
                    {
                        if (input[i].Length == 0)
                        {
                            this.output[i] = input[i];
                            return;
                        }

                        // The filters will provide settling
                        var filtered = this.multiLineFilterBank[i].Process(input[i]);

                        var fSample = this.multiLineFilterBank[i].SamplingFrequency;
                        var settlingSamples = this.TotalFiltersSettlingTime.ToSamples(fSample);

                        // The output leaves out the settling time and the delay samples
                        var outputSamples =
                            input[i].Length - (this.TotalFiltersSettlingTime + this.TotalFiltersDelay).ToSamples(fSample);

                        if (this.output[i] == null || this.output[i].Length != outputSamples)
                        {
                            // Only allocate memory if different size than before
                            this.output[i] = new double[outputSamples];
                        }

                        Array.Copy(
                            filtered,
                            this.multiLineFilterBank[i].PostSamples + settlingSamples,
                            this.output[i],
                            0,
                            outputSamples);
                    });

            return this.output;
        }

        /// <summary>
        /// Processes the multi line signal without settling time (the most recent samples that are not counted).
        /// </summary>
        /// <param name="input">Input signal.</param>
        /// <returns>Filtered signal.</returns>
        public List<double[]> ProcessWithoutSettlingTime(List<double[]> input)
        {
            if (this.output == null || this.output.Count != this.multiLineFilterBank.Count)
            {
                this.output = new List<double[]>(this.multiLineFilterBank.Count);
                for (var c = 0; c < this.multiLineFilterBank.Count; c++)
                {
                    this.output.Add(null);
                }
            }

            // Adding parallelization to this multi-line process speeds up operation quite a lot!
            Parallel.For(
                0,
                this.multiLineFilterBank.Count,
                i =>
                {

                    if (input[i].Length == 0)
                    {
                        this.output[i] = input[i];
                        return;
                    }

                    // The filters will provide settling
                    // Check if we can save memory allocation
                    if (this.output[i] == null || this.output[i].Length != input[i].Length)
                    {
                        // Only allocate memory if different size than before
                        this.output[i] = new double[input[i].Length];
                    }

                    this.output[i] = this.multiLineFilterBank[i].Process(input[i]);
                });

            return this.output;
        }
    }
}
