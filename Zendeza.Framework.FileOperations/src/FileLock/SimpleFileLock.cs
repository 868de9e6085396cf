/*
 * Keeps an advisory lock as a two-line text file: the owner string, then the UTC time in
 * round-trip format. Acquiring overwrites the file unless a fresh entry of another owner is there.
 * Releasing deletes it only when this instance wrote it.
 */
using System;
using System.IO;
using System.Linq;

namespace Zendeza.Framework.FileOperations.FileLock
{
    /// <summary>
    /// Lock file holding the owner (machine, process and lock instance) and the time it was taken. A lock of
    /// another owner holds until it is older than the timeout.
    /// </summary>
    public class SimpleFileLock : IFileLock
    {
        private readonly TimeSpan timeout;
        /// <summary>
        /// A new Guid per instance means two locks in the same process on the same path count as
        /// different owners.
        /// </summary>
        private readonly string owner = Environment.MachineName + ":" + System.Diagnostics.Process.GetCurrentProcess().Id + ":" + Guid.NewGuid();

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
                    // Only a parsable entry of another owner younger than the timeout blocks. A
                    // short, unparsable or stale file, or this instance's own entry, is taken over
                    // with its time refreshed.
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
                // Errors reading or writing the file mean failure to acquire; other exception
                // types reach the caller.
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
        }

        /// <summary>Deletes the lock file if this lock holds it.</summary>
        public void ReleaseLock()
        {
            try
            {
                // An entry rewritten by another owner is left in place; read and delete errors are
                // ignored.
                if (File.Exists(LockFilePath) && File.ReadAllLines(LockFilePath).FirstOrDefault() == owner)
                    File.Delete(LockFilePath);
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
        }
    }
}
