namespace Zendeza.Framework.Filtering
{
    /// <summary>
    /// Band type of a filter.
    /// </summary>
    public enum FilterBandType
    {
        /// <summary>
        /// High pass filter.
        /// </summary>
        HighPass = 0,

        /// <summary>
        /// Low pass filter.
        /// </summary>
        LowPass = 1,

        /// <summary>
        /// Band pass filter.
        /// </summary>
        BandPass = 2,

        /// <summary>
        /// Notch filter.
        /// </summary>
        Notch = 3
    }
}
