/*
 * Carries a plugin's name, Guid and the flags saying which paths and options it needs, as a plain
 * data holder with no logic.
 */
using System;

namespace Zendeza.ExternalCalculation.Common.Dto
{
    public class PluginDto
    {
        public string Name { get; set; }
        public Guid Guid { get; set; }
        public bool NeedTraceFilePathList { get; set; }
        public bool NeedExchangeTraceFilePathList { get; set; }
        public bool NeedExchangeEventFilePath { get; set; }
        public bool NeedExchangeReportFilePath { get; set; }
        public bool NeedExchangeTrendFilePathList { get; set; }
        public bool NeedFilteredData { get; set; }
        public bool DerivationOptionEnabled { get; set; }
        public bool TraceSelectionOptionEnabled { get; set; }

        /// <summary>
        /// Returns Name so string conversion and display of the object show the plugin name; a null
        /// Name gives null.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
