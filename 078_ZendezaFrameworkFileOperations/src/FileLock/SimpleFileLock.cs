using System;
using System.IO;

namespace Zendeza.Framework.FileOperations.FileLock
{
    /// <summary>
    /// Lock file holding the owner (machine and process) and the time it was taken. A lock of
    /// another owner holds until it is older than the timeout.
    /// </summary>
    public class SimpleFileLock : IFileLock
    {
        private readonly TimeSpan timeout;
        private readonly string owner = Environment.MachineName + ":" + System.Diagnostics.Process.GetCurrentProcess().Id;

        private SimpleFileLock(string lockFilePath, TimeSpan timeout)
        {
            LockFilePath = lockFilePath;
            this.timeout = timeout;
        }

        public string LockFilePath { get; set; }

        public static SimpleFileLock Create(string lockFilePath, TimeSpan timeout)
        {
            return new SimpleFileLock(lockFilePath, timeout);
        }

        public bool TryAcquireLock()
        {
            try
            {
                if (File.Exists(LockFilePath))
                {
                    var lines = File.ReadAllLines(LockFilePath);
                    DateTime taken;
                    if (lines.Length >= 2 && lines[0] != owner
                        && DateTime.TryParse(lines[1], null, System.Globalization.DateTimeStyles.RoundtripKind, out taken)
                        && DateTime.UtcNow - taken < timeout)
                    {
                        return false;
                    }
                }
                File.WriteAllLines(LockFilePath, new[] { owner, DateTime.UtcNow.ToString("o") });
                return true;
            }
            catch (IOException)
            {
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
        }
    }
}
