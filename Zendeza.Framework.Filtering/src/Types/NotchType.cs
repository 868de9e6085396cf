namespace Zendeza.Framework.Filtering.Types
{
    /// <summary>
    /// Type of notch filter.
    /// </summary>
    public enum NotchType
    {
        /// <summary>
        /// First and harmonics of defined frequency.
        /// </summary>
        Iir,

        /// <summary>
        /// No notch filter.
        /// </summary>
        None
    }
}
