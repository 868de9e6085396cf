namespace Zendeza.Framework.Filtering
{
    /// <summary>
    /// This interface defines how a filter works.
    /// </summary>
    public interface IFilter
    {
        /// <summary>
        /// Gets the type of the filter.
        /// </summary>
        /// <value>Filter band type.</value>
        FilterBandType FilterBandType { get; }

        /// <summary>
        /// Processes the sample.
        /// </summary>
        /// <param name="xn">The xn.</param>
        /// <returns>The result.</returns>
        double ProcessSample(double xn);

        /// <summary>
        /// Process an array of samples.
        /// </summary>
        /// <param name="x">The input signal.</param>
        /// <returns>Filtered signal.</returns>
        double[] ProcessSamples(double[] x);

        /// <summary>
        /// Gets the before samples.
        /// </summary>
        /// <value>Pre-samples.</value>
        int PreSamples { get; }

        /// <summary>
        /// Gets the after samples.
        /// </summary>
        /// <value>Post-samples.</value>
        int PostSamples { get; }

        /// <summary>
        /// Resets this instance.
        /// </summary>
        void Reset();
    }
}
