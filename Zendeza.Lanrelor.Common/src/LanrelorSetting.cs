/*
 * Holds the options for seizure, spike and spike-burst detection, each as an enabled flag plus a
 * Guid event definition, along with the acquisition mode, the alarm flag and the display flag. The
 * SettingType attribute marks the class with SettingType.File.
 */
using Zendeza.Domain;
using Zendeza.Framework.DataSettings;
using System;

namespace Zendeza.Lanrelor.Common
{
    [SettingType(SettingType = SettingType.File)]
    public class LanrelorSetting
    {
        public LanrelorSetting()
        {
        }

        /// <summary>
        /// Copies each property of source in turn; a null source throws NullReferenceException.
        /// </summary>
        public LanrelorSetting(LanrelorSetting source)
        {
            this.SeizureDetectionEnabled = source.SeizureDetectionEnabled;
            this.SeizureEventDefinitionID = source.SeizureEventDefinitionID;
            this.SpikeDetectionEnabled = source.SpikeDetectionEnabled;
            this.SpikeEventDefinitionID = source.SpikeEventDefinitionID;
            this.SpikeBurstDetectionEnabled = source.SpikeBurstDetectionEnabled;
            this.SpikeBurstDetectionEventDefinitionID = source.SpikeBurstDetectionEventDefinitionID;
            this.ShowOnNewAcquisition = source.ShowOnNewAcquisition;
            this.AcquisitionMode = source.AcquisitionMode;
            this.EnableSeizureDetectionAlarm = source.EnableSeizureDetectionAlarm;
        }

        public bool SeizureDetectionEnabled { get; set; }

        public Guid SeizureEventDefinitionID { get; set; }

        public bool SpikeDetectionEnabled { get; set; }

        public Guid SpikeEventDefinitionID { get; set; }


        public bool SpikeBurstDetectionEnabled { get; set; }

        public Guid SpikeBurstDetectionEventDefinitionID { get; set; }

        public bool ShowOnNewAcquisition { get; set; }

        /// <summary>
        /// Is Prompt, the zero value, on an instance built with the parameterless constructor.
        /// </summary>
        public LanrelorAcquisitionModes AcquisitionMode { get; set; }

        public bool EnableSeizureDetectionAlarm { get; set; }

    }

    /// <summary>
    /// Explicit values tie each mode to a fixed integer, so reordering the members does not change
    /// their values.
    /// </summary>
    public enum LanrelorAcquisitionModes
    {
        Prompt = 0,
        AutomaticWhenEnabled = 1,
        Automatic = 2,
        None = 3
    }
}
