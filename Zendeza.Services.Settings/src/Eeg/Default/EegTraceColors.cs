using System.Collections.Generic;

namespace Zendeza.Services.Settings.Eeg.Default
{
    /// <summary>
    /// Default colours of the trace rows: those of Zendeza.Infrastructure.EegCommon.General.EegTraceColors.
    /// </summary>
    public static class EegTraceColors
    {
        public static List<uint> ColorsRows => Zendeza.Infrastructure.EegCommon.General.EegTraceColors.ColorsRows;
    }
}
