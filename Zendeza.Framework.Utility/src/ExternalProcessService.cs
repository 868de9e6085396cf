using System.Diagnostics;
using System.IO;
using System.Linq;

namespace Zendeza.Framework.Utility
{
    public static class ExternalProcessService
    {
        /// <summary>
        /// True when another process with the given name (path or extension allowed) is running.
        /// </summary>
        public static bool IsPrevInstanceRunning(string applicationName)
        {
            var name = Path.GetFileNameWithoutExtension(applicationName);
            var current = Process.GetCurrentProcess();
            return Process.GetProcessesByName(name).Any(p => p.Id != current.Id);
        }

        /// <summary>
        /// Opens a document, program or address through the shell.
        /// </summary>
        public static Process Start(string urlOrPath, bool waitForExit)
        {
            var process = Process.Start(new ProcessStartInfo(urlOrPath) { UseShellExecute = true });
            if (waitForExit && process != null)
            {
                process.WaitForExit();
            }
            return process;
        }
    }
}
