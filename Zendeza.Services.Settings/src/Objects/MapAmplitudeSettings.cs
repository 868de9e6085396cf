/*
 * Holds the amplitude map options with their defaults: one map on a matrix size of 64, a 0.53 to
 * 30 Hz band with notch, and a -100 to 100 scale fitted automatically.
 */
using Zendeza.Domain.Types;

namespace Zendeza.Services.Settings.Objects
{
    /// <summary>
    /// Settings of the amplitude maps.
    /// </summary>
    public class MapAmplitudeSettings
    {
        public int NumberOfAmplitudeMaps { get; set; } = 1;
        public int MatrixSize { get; set; } = 64;
        public decimal HighPassFilter { get; set; } = 0.53m;
        public decimal LowPassFilter { get; set; } = 30m;
        public bool UseNotchFilter { get; set; } = true;
        /// <summary>
        /// No initializer, so this starts at the zero value of MapInterpolationType.
        /// </summary>
        public MapInterpolationType MapInterpolationType { get; set; }
        public bool AutoFit { get; set; } = true;
        public decimal MaxScaleValue { get; set; } = 100m;
        public decimal MinScaleValue { get; set; } = -100m;
        public bool ShowElectrodes { get; set; } = true;
    }
}
