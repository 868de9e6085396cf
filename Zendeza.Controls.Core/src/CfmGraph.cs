namespace Zendeza.Controls.Core
{
    /// <summary>
    /// Scale of the CFM (amplitude-integrated EEG) graph: linear below the threshold (µV), logarithmic above.
    /// </summary>
    public static class CfmGraph
    {
        public const double LinearPlotThreshold = 10.0;
    }
}
