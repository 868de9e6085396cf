using Zendeza.Domain.Types;

namespace Zendeza.Controls.MontageManagement.Objects
{
    /// <summary>An electrode as an input of a derivation: the one clicked on the brain picture.</summary>
    public class InputChannel
    {
        public long ID { get; set; }
        public bool Active { get; set; }
        public ElectrodeType Type { get; set; }
        public bool IsInverting { get; set; }
        public string Label { get; set; }
    }
}
