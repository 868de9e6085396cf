/*
 * Holds the file paths handed to a plugin run: trace, exchange trace and trend paths as lists, and
 * the event and report paths as single strings.
 */
using System.Collections.Generic;

namespace Zendeza.ExternalCalculation.Common.Dto
{
    public class PluginParametersDto
    {
        #region Communcation with software

        public List<string> TraceFilePathList { get; set; }
        public List<string> ExchangeTraceFilePathList { get; set; }
        public string ExchangeEventFilePath { get; set; }
        public string ExchangeReportFilePath { get; set; }
        public List<string> ExchangeTrendFilePathList { get; set; }
        #endregion
    }
}
