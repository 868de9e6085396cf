namespace Zendeza.Services.Settings.Objects
{
    /// <summary>
    /// Screen calibration: pixels per centimetre in each direction (96 dpi by default).
    /// </summary>
    public class MonitorCalibrationSettings
    {
        public bool SizeInInches { get; set; }
        public double PixelPerCmX { get; set; } = 96 / 2.54;
        public double PixelPerCmY { get; set; } = 96 / 2.54;
    }
}
