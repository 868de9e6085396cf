namespace Zendeza.Controls.Reporting.Objects
{
    /// <summary>
    /// Specialized data type for transfer window parameters
    /// </summary>
    public sealed class WindowParameter
    {
        /// <summary>
        /// Title of the window
        /// </summary>
        public string Title { set; get; }

        /// <summary>
        /// Enable save anamnesis item button
        /// </summary>
        public bool Enabled { set; get; }

        /// <summary>
        /// Tag Data for user need
        /// </summary>
        public int Tag { set; get; }
    }
}
