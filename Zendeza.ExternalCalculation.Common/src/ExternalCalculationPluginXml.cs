/*
 * Runs an external executable as a calculation plugin, passing it the run's file paths, and
 * reports the outcome through events. Start checks the isRunning flag so that only one run is
 * active at a time. It then calls runCommand, which blocks until the process exits. Afterwards it
 * clears the flag, raises Progress with 10 and raises Completed only when the exit code is 0. Stop
 * clears the flag and raises Cancelled but leaves the process running. Because Start blocks, Stop
 * sees a running state only when it is called from another thread during a run.
 */
using Zendeza.ExternalCalculation.Common.Dto;
using System;
using System.Diagnostics;
using System.Linq;

namespace Zendeza.ExternalCalculation.Common
{
    public class ExternalCalculationPluginXml : IExternalCalculationPlugin
    {
        private string exePath;
        private bool isRunning;
        private string mxtFile;
        private string evtFile;

        public Guid Guid { get; private set; }

        public string Name { get; private set; }

        public string Description { get; private set; }

        public string Author { get; private set; }

        public string Version { get; private set; }

        public bool NeedTraceFilePathList { get; private set; }

        public bool NeedExchangeTraceFilePathList { get; private set; }
        public bool NeedExchangeEventFilePath { get; private set; }
        public bool NeedExchangeReportFilePath { get; private set; }
        public bool NeedExchangeTrendFilePathList { get; private set; }
        public bool NeedFilteredData { get; private set; }

        public bool DerivationOptionEnabled { get; private set; }
        public bool TraceSelectionOptionEnabled { get; private set; }



        /// <summary>
        /// Passes the first ExchangeTraceFilePathList entry and then ExchangeEventFilePath as
        /// arguments, each wrapped in double quotes; for example, a.trc and b.evt become "a.trc"
        /// "b.evt". Calling First on an empty list throws. The method returns the process exit
        /// code.
        /// </summary>
        private int runCommand(string exeCommand, PluginParametersDto pluginParameters)
        {
            ProcessStartInfo processInfo = new ProcessStartInfo(exeCommand)
            {
                Arguments = "\"" + pluginParameters.ExchangeTraceFilePathList.First() + "\" \"" + pluginParameters.ExchangeEventFilePath + "\""
            };

            Process process = Process.Start(processInfo);
            process.WaitForExit();

            return (process.ExitCode);
        }

        #region Implementation of IExternalCalculationPlugin

        public int Start(PluginParametersDto pluginParameters)
        {
            // A second call while a run is active returns 1 without starting a process.
            if (isRunning)
            {
                return 1;
            }

            isRunning = true;
            int result;
            try
            {
                result = runCommand(exePath, pluginParameters);
            }
            catch (Exception)
            { 
                // Any exception, such as an empty path list or a failed launch, maps to 2, and no
                // Error event is raised.
                result = 2;
            }

            isRunning = false;
            // Progress 10 is raised after every run that passed the guard, whether or not it
            // succeeded.
            OnProgress(10);
            if (result == 0)
            {
                OnCompleted();
            }

            return result;
        }

        public bool Stop()
        {
            if (!isRunning)
            {
                return false;
            }

            isRunning = false;

            OnCancelled();

            return true;
        }

        #region Event handlers

        /// <summary>
        /// Each of these events is raised with null as its EventArgs.
        /// </summary>
        public event EventHandler Completed;
        protected void OnCompleted()
        {
            Completed?.Invoke(this, null);
        }

        public event EventHandler Cancelled;
        protected void OnCancelled()
        {
            Cancelled?.Invoke(this, null);
        }

        public event EventHandler<string> Error;
        protected void OnError(string e)
        {
            Error?.Invoke(this, e);
        }

        public event EventHandler<int> Progress;
        protected void OnProgress(int e)
        {
            Progress?.Invoke(this, e);
        }

        #endregion

        #endregion
    }
}
