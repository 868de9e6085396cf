using System;
using System.Collections.Generic;

namespace Zendeza.Infrastructure.EegCommon.Analyser
{
    /// <summary>
    /// Value lists of the analyser views: the steps of the trend and CFM visual-range sliders (a slider position is an index
    /// into its list) and the page lengths offered for the analyser page.
    /// </summary>
    public static class Globals
    {
        public static List<double> TrendVisualRangeValues { get; } = new List<double>
        {
            0, 1, 2, 5, 10, 20, 50, 100, 200, 500, 1_000, 2_000, 5_000, 10_000, 20_000, 50_000, 100_000
        };

        public static List<double> CfmVisualRangeValues { get; } = new List<double>
        {
            0, 1, 2, 5, 10, 25, 50, 100, 200, 500
        };

        public static List<TimeSpan> PageLengthList { get; } = new List<TimeSpan>
        {
            TimeSpan.FromMinutes(5), TimeSpan.FromMinutes(10), TimeSpan.FromMinutes(15), TimeSpan.FromMinutes(30),
            TimeSpan.FromHours(1), TimeSpan.FromHours(2), TimeSpan.FromHours(4), TimeSpan.FromHours(8),
            TimeSpan.FromHours(12), TimeSpan.FromHours(24)
        };
    }
}
