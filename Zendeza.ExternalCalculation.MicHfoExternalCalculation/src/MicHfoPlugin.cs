/*
 * Runs an external HFO automatic detection executable as a host plugin. Start finds the program in
 * an HFO folder beside this assembly and passes it the first exchange trace file path and the
 * exchange event file path. It waits for the program to finish and returns its exit code, or its
 * own status code. A shared isRunning flag makes a second Start return at once while a run is in
 * progress. Stop clears that flag and raises Cancelled.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using Zendeza.ExternalCalculation.Common;
using Zendeza.ExternalCalculation.Common.Dto;

namespace Zendeza.ExternalCalculation.MicHfoExternalCalculation
{
    public class MicHfoPlugin : IExternalCalculationPlugin, IPluginInfo
    {
        /// <summary>
        /// Set for the length of the blocking run in Start; while set, Start returns 1 and Stop
        /// returns true.
        /// </summary>
        private bool isRunning;

        private string mxtFile;
        private string evtFile;

        public Guid Guid { get; private set; }
        public string Name { get; private set; }
        public string Description { get; private set; }
        public string Author { get; private set; }
        public string Version { get; private set; }

        public MicHfoPlugin()
        {
           Guid = Guid.Parse("EA167BF6-EB83-4E7C-828B-AA439C95CC36");
           Name = "Zendeza Hfo Automatic Detection";
           Description = "Zendeza Hfo Automatic Detection plugin";
           Author = "Zendeza";

            // The version reported is the file version of the assembly file that is currently
            // loaded.
            FileVersionInfo fileVersionInfo = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
            this.Version = fileVersionInfo.FileVersion;
        }

        private void runCommandTest(string exeCommand)
        {
            ProcessStartInfo pi = new ProcessStartInfo(exeCommand);
            pi.Arguments = "";
            Process c = Process.Start(pi);
            c.WaitForExit();
        }

        private int runCommand(string exeCommand, PluginParametersDto pluginParameters)
        {
            ProcessStartInfo pi = new ProcessStartInfo(exeCommand);
            // Each path is wrapped in double quotes so paths with spaces stay one argument; only
            // the first trace path is passed, and an empty list makes First throw, which Start
            // turns into 2.
            pi.Arguments = "\"" + pluginParameters.ExchangeTraceFilePathList.First<string>() + "\" \"" + pluginParameters.ExchangeEventFilePath + "\"";
            Process c = Process.Start(pi);
            // Blocks the calling thread until the child exits, so Start is synchronous.
            c.WaitForExit();
            return c.ExitCode;           
        }

        public int Start(PluginParametersDto pluginParameters)
        {
            if (isRunning)
                return 1;

            isRunning = true;
            int result;

            try
            {
                // Resolved from the assembly's own folder; a plugin loaded from folder P runs
                // P\HFO\ZendezaHFOAutomaticDetection.exe.
                string assemblyDirectoryPath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "HFO");
                string executableCommandPath = Path.Combine(assemblyDirectoryPath, "ZendezaHFOAutomaticDetection.exe");
                result = runCommand(executableCommandPath, pluginParameters);                
            }
            catch (Exception)
            {
                // Any exception, such as a missing executable or an empty trace list, gives 2,
                // kept apart from 1 for busy; every other value is the program's exit code.
                result = 2;
            }

            isRunning = false;
            // Raised on both success and failure, after the flag is cleared.
            OnProgress(100);

            return result;
        }

        public bool Stop()
        {
            if (!isRunning)
                return false;

            isRunning = false;
            OnCancelled();

            return true;
        }

        #region IExternalCalculationPlugin Events

        public event EventHandler Completed;
        protected void OnCompleted()
        {
            // Copying the delegate first means a handler removed between the check and the call
            // cannot cause a null invocation.
            var handler = Completed;
            handler?.Invoke(this, null);
        }

        public event EventHandler Cancelled;
        protected void OnCancelled()
        {
            var handler = Cancelled;
            handler?.Invoke(this, null);
        }

        public event EventHandler<string> Error;
        protected void OnError(string e)
        {
            var handler = Error;
            handler?.Invoke(this, e);
        }

        public event EventHandler<int> Progress;
        protected void OnProgress(int e)
        {
            var handler = Progress;
            handler?.Invoke(this, e);
        }

        #endregion

        #region IPluginInfo properties

        /// <summary>
        /// Tells the host which inputs to prepare; the exchange trace list and event path are the
        /// ones runCommand reads.
        /// </summary>
        public bool NeedTraceFilePathList => false;
        public bool NeedExchangeTraceFilePathList => true;
        public bool NeedExchangeEventFilePath => true;
        public bool NeedExchangeReportFilePath => false;
        public bool NeedExchangeTrendFilePathList => false;
        public bool NeedFilteredData => true;
        public bool DerivationOptionEnabled => true;
        public bool TraceSelectionOptionEnabled => true;

        #endregion
    }
}
