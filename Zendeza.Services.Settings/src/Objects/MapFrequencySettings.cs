/*
 * Holds the frequency map options; the eight-entry band arrays run in parallel, so index i of
 * BandVisible, BandName, BandStart, BandStop and the two scale arrays together describe one band.
 */
using Zendeza.Domain.Types;

namespace Zendeza.Services.Settings.Objects
{
    /// <summary>
    /// Settings of the frequency maps: filters, reference, processing and the eight frequency bands.
    /// </summary>
    public class MapFrequencySettings
    {
        public decimal HighPassFilter { get; set; } = 0.53m;
        public decimal LowPassFilter { get; set; } = 70m;
        public bool UseNotchFilter { get; set; } = true;
        public int MatrixSize { get; set; } = 64;
        public MapInterpolationType MapInterpolationType { get; set; }
        public ReferenceType Reference { get; set; }
        public bool UseTapering { get; set; } = true;
        public bool UseDetrending { get; set; } = true;
        public bool AutoFit { get; set; } = true;
        public bool ShowElectrodes { get; set; } = true;
        public decimal FrequencyResolution { get; set; } = 0.5m;
        /// <summary>
        /// Only the first four bands are visible by default; bands 6 to 8 start at 1 to 2 Hz.
        /// </summary>
        public bool[] BandVisible { get; set; } = { true, true, true, true, false, false, false, false };
        public string[] BandName { get; set; } = { "Delta", "Theta", "Alpha", "Beta", "Band 5", "Band 6", "Band 7", "Band 8" };
        /// <summary>
        /// Band 5 covers 30 to 45 Hz, which lies inside the 70 Hz low-pass default above.
        /// </summary>
        public decimal[] BandStart { get; set; } = { 0.5m, 4m, 8m, 13m, 30m, 1m, 1m, 1m };
        public decimal[] BandStop { get; set; } = { 4m, 8m, 13m, 30m, 45m, 2m, 2m, 2m };
        public decimal[] BandMaxScaleValue { get; set; } = { 100m, 100m, 100m, 100m, 100m, 100m, 100m, 100m };
        public decimal[] BandMinScaleValue { get; set; } = { 0m, 0m, 0m, 0m, 0m, 0m, 0m, 0m };
    }
}
