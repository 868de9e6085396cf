using System;
using System.Collections.Generic;
using Zendeza.Domain.Types;

namespace Zendeza.EegReviewX.Services.Services
{
    /// <summary>
    /// The HFO statistics of one derivation: each requested analysis with its value.
    /// </summary>
    public class HfoAnalysisData
    {
        public string Derivation { get; set; }
        public List<Tuple<HfoStatisticAnalysisType, decimal>> AnalysisElementList { get; set; }
    }
}
