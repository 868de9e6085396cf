namespace Zendeza.Services.Settings.Objects
{
    /// <summary>
    /// Layout of the montage setup dialog.
    /// </summary>
    public class MontageSetupLayoutSetting
    {
        public double MontageColumnWidth { get; set; } = 300;
        public double BrainColumnWidth { get; set; } = 400;
        public double BrainRowHeight { get; set; } = 400;
    }
}
