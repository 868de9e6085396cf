using System.Collections.Generic;
using Zendeza.Domain.Types;

namespace Zendeza.Services.Settings.Objects
{
    /// <summary>
    /// The HFO statistics the user chose to compute.
    /// </summary>
    public class EegHfoStatisticsSetting
    {
        public List<HfoStatisticAnalysisType> ProcessingList { get; set; } = new List<HfoStatisticAnalysisType>();
    }
}
