using Zendeza.Domain.Types;

namespace Zendeza.Controls.Core.Objects
{
    /// <summary>
    /// Measure-cursor result of one line: its derivation and the peak-to-peak value between the cursors.
    /// </summary>
    public class MeasureInfo
    {
        public DerivationLabel Derivation { get; set; }
        public double PeakToPeakValue { get; set; }
        public UnitOfMeasure UnitOfMeasure { get; set; }
    }
}
