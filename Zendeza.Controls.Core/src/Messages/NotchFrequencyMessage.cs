namespace Zendeza.Controls.Core.Messages
{
    /// <summary>
    /// New mains (notch) frequency chosen in the options.
    /// </summary>
    public class NotchFrequencyMessage
    {
        public NotchFrequencyMessage(double notchFrequency)
        {
            NotchFrequency = notchFrequency;
        }

        public double NotchFrequency { get; }
    }
}
