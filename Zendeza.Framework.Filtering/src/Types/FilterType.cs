namespace Zendeza.Framework.Filtering.Types
{
    using System.ComponentModel;

    /// <summary>
    /// Type of filter.
    /// </summary>
    public enum FilterType
    {
        /// <summary>
        /// First order low pass or high pass IIR filter, no offset removal.
        /// </summary>
        /// <remarks>
        /// Disadvantages: Not a stable filter if many filters are cascaded or filtering relatively slow signals.
        /// If implemented in fixed point, may create &quot;limit cycle&quot; noise.
        /// Advantages: no FIR delay, simple implementation, can easily be implemented in fixed point math.
        /// </remarks>
        [Description("IIR")]
        Iir,

        /// <summary>
        /// Linear phase FIR filter. Kaiser window, with an optional &quot;DC&quot; notch.
        /// </summary>
        [Description("FIR")]
        KaiserFir,

        /// <summary>
        /// Stable IIR digital implementation of a low order Butterworth analogue filter.
        /// </summary>
        [Description("IIR-B")]
        Butterworth,

        /// <summary>
        /// No filter on the line.
        /// </summary>
        None,

        /// <summary>
        /// Filters chosen from the predefined cut-off lists.
        /// </summary>
        Predefined,

        /// <summary>
        /// Filters with user-defined cut-off frequencies.
        /// </summary>
        Custom,

        /// <summary>
        /// The signal was filtered outside (by the acquisition device).
        /// </summary>
        External
    }
}
