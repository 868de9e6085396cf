/*
 * Defines the contract for a calculation plugin: identity from IPluginInfo, a Start that takes the
 * run's file paths and returns an integer result, and a Stop that reports whether a run was
 * stopped. It also declares flags for the inputs the plugin needs, plus events for completion,
 * cancellation, errors and progress.
 */
using Zendeza.ExternalCalculation.Common.Dto;
using System;

namespace Zendeza.ExternalCalculation.Common
{
    public interface IExternalCalculationPlugin : IPluginInfo
    {
        int Start(PluginParametersDto pluginParameters);
        bool Stop();

        bool NeedTraceFilePathList { get; }
        bool NeedExchangeTraceFilePathList { get; }
        bool NeedExchangeEventFilePath { get; }
        bool NeedExchangeReportFilePath { get; }
        bool NeedExchangeTrendFilePathList { get; }
        bool NeedFilteredData { get; }

        bool DerivationOptionEnabled { get; }
        bool TraceSelectionOptionEnabled { get; }

        #region Events
        event EventHandler Completed;
        event EventHandler Cancelled;
        event EventHandler<string> Error;
        event EventHandler<int> Progress;

        #endregion
    }
}
