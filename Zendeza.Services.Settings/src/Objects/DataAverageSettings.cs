/*
 * Holds the last choices of the data average panel as plain properties, with defaults for the
 * trigger window, response time, rejection threshold and gain that a new instance starts with.
 */
using System;

namespace Zendeza.Services.Settings.Objects
{
    /// <summary>
    /// Last choices of the data average (ERP) panel. DigitalTriggers holds the chosen trigger values
    /// separated by commas.
    /// </summary>
    public class DataAverageSettings
    {
        public bool UseDigitalTrigger { get; set; }
        public string AnalogTriggerChannel { get; set; }
        public string DigitalTriggers { get; set; }
        /// <summary>
        /// The default window around each trigger is 100 ms before plus 500 ms after, 600 ms of
        /// data in all.
        /// </summary>
        public TimeSpan PreTriggerInterval { get; set; } = TimeSpan.FromMilliseconds(100);
        public TimeSpan PostTriggerInterval { get; set; } = TimeSpan.FromMilliseconds(500);
        public bool ApplyPatientResponse { get; set; }
        public string CorrectPatientResponseTrigger { get; set; }
        public string WrongPatientResponseTrigger { get; set; }
        public TimeSpan MaxPatientResponseTime { get; set; } = TimeSpan.FromSeconds(1);
        public bool SuppressAnalogTriggerArtifact { get; set; }
        /// <summary>
        /// No initializer, so both filter frequencies start at 0 on a new instance.
        /// </summary>
        public decimal HighPassFilter { get; set; }
        public decimal LowPassFilter { get; set; }
        public bool ApplyNotch { get; set; }
        public bool ApplyRectify { get; set; }
        public bool ApplyRejection { get; set; }
        public decimal RejectionThreshold { get; set; } = 100m;
        public bool ApplyOffsetCorrection { get; set; }
        public decimal MasterGain { get; set; } = 100m;
        public string AnalysisTitle { get; set; }
        public decimal SelectedWindow { get; set; }
        public bool ApplyWindowToPolygraphic { get; set; }
    }
}
