using System;
using System.Collections.Generic;

namespace Zendeza.Domain.Entities
{
    /// <summary>The electrode impedances measured at one moment of the recording.</summary>
    public class ImpedanceCheck
    {
        public DateTime CheckTime { get; set; }
        public List<LineImpedance> Impedances { get; set; } = new List<LineImpedance>();
    }

    /// <summary>Impedance of an electrode's positive and negative input (-1 when not measured).</summary>
    public class LineImpedance
    {
        public Electrode Electrode { get; set; }
        public int Positive { get; set; }
        public int Negative { get; set; }
    }
}
