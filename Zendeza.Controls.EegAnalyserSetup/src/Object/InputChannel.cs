using Zendeza.Domain.Types;

namespace Zendeza.Controls.EegAnalyserSetup.Object
{
    /// <summary>An electrode input offered to the channel editor (one entry per inverting or non-inverting input).</summary>
    public class InputChannel
    {
        public long ID { get; set; }
        public bool Active { get; set; }
        public ElectrodeType Type { get; set; }
        public bool IsInverting { get; set; }
        public string Label { get; set; }
    }
}
