namespace Zendeza.Services.Settings.Objects
{
    /// <summary>
    /// Column widths of the grids of the analyser setup dialog.
    /// </summary>
    public class AnalyserSetupGridsSetting
    {
        public double LayoutsColumnWidth { get; set; } = 200;
        public double CellsColumnWidth { get; set; } = 200;
        public double CellLayoutsColumnWidth { get; set; } = 200;
        public double MonopolarChannelsColumnWidth { get; set; } = 200;
        public double GroupChannelsColumnWidth { get; set; } = 200;
    }
}
