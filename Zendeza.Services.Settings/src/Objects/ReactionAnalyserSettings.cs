using System;
using Zendeza.Services.Settings.Types;

namespace Zendeza.Services.Settings.Objects
{
    /// <summary>
    /// Settings of the reaction analysis: intervals around the reaction and the five frequency bands with
    /// their thresholds (percent).
    /// </summary>
    public class ReactionAnalyserSettings
    {
        public TimeSpan PreAnalysisInterval { get; set; } = TimeSpan.FromSeconds(10);
        public TimeSpan PostAnalysisInterval { get; set; } = TimeSpan.FromSeconds(10);
        public TimeSpan RejectInterval { get; set; } = TimeSpan.FromSeconds(2);
        public ReactionAnalysisTrendType ReactionAnalysisTrendType { get; set; }
        public bool[] BandVisible { get; set; } = { true, true, true, true, true };
        public string[] BandName { get; set; } = { "Delta", "Theta", "Alpha", "Beta", "Gamma" };
        public decimal[] BandStart { get; set; } = { 0.5m, 4m, 8m, 13m, 30m };
        public decimal[] BandStop { get; set; } = { 4m, 8m, 13m, 30m, 45m };
        public int[] BandThreshold { get; set; } = { 50, 50, 50, 50, 50 };
    }
}
