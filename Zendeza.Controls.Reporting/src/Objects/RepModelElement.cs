using Zendeza.Controls.Reporting.Types;

namespace Zendeza.Controls.Reporting.Objects
{
    /// <summary>
    /// Specialized class for medical context model element
    /// </summary>
    public sealed class RepModelElement
    {
        /// <summary>
        /// File name of element
        /// </summary>
        public string FilePath { get; set; }

        /// <summary>
        /// elemet representation
        /// </summary>
        public RepModelType RepModelType { get; set; }
    }
}
