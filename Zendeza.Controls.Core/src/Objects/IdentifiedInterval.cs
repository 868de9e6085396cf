using System;

namespace Zendeza.Controls.Core.Objects
{
    /// <summary>
    /// A time interval of the recording (e.g. one recorded block).
    /// </summary>
    public class IdentifiedInterval
    {
        public DateTime Begin { get; set; }
        public DateTime End { get; set; }
    }
}
