/*
 * Exercises the lock file placed beside an opened report. Two locks built on one path compete for
 * that file, and the holder may acquire again. Only the holder's release deletes the file. The
 * report service moves a held lock to a new report's path, and a lock older than a newcomer's
 * period is taken over.
 */
using System;
using System.IO;
using System.Threading;
using Xunit;
using Zendeza.EegReviewX.Services;
using Zendeza.Framework.FileOperations.FileLock;
using Zendeza.Services.Dto.Types;

namespace Zendeza.Tests.Controls.Reporting
{
    /// <summary>
    /// The lock the report editor takes beside an opened report: &lt;name&gt;.lock, held for two minutes.
    /// </summary>
    public class ReportLockTests : IDisposable
    {
        /// <summary>
        /// Each test instance gets its own temporary folder, so a lock file left by one test cannot
        /// refuse a lock in another; Dispose deletes the folder with its contents.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "ReportLockTests_" + Guid.NewGuid().ToString("N"));

        public ReportLockTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        [Fact]
        public void SecondEditorIsRefusedWhileTheFirstHoldsTheReport()
        {
            string lockPath = Path.Combine(folder, "report.lock");
            IFileLock first = SimpleFileLock.Create(lockPath, TimeSpan.FromMinutes(2));
            IFileLock second = SimpleFileLock.Create(lockPath, TimeSpan.FromMinutes(2));

            Assert.True(first.TryAcquireLock());
            // Acquiring again while already holding the lock still returns true.
            Assert.True(first.TryAcquireLock());
            Assert.False(second.TryAcquireLock());

            // Releasing a lock that was never acquired leaves the holder's file on disk.
            second.ReleaseLock();
            Assert.True(File.Exists(lockPath));

            first.ReleaseLock();
            Assert.False(File.Exists(lockPath));
            Assert.True(second.TryAcquireLock());
        }

        [Fact]
        public void LockFollowsANewReportToItsFinalPath()
        {
            IFileLock first = SimpleFileLock.Create(Path.Combine(folder, "temp.lock"), TimeSpan.FromMinutes(2));
            Assert.True(first.TryAcquireLock());

            string finalPath = Path.Combine(folder, "final.docx");
            // Moving the lock to final.docx makes it final.lock beside the report, as the checks
            // below show; the .pdf call that follows maps to the same lock name and changes
            // nothing.
            new ReportService(ReportOperation.DEPLOYMENT).AdjustReportLock(first, finalPath);
            // a path whose lock has the same name keeps the lock where it is
            new ReportService(ReportOperation.DEPLOYMENT).AdjustReportLock(first, Path.ChangeExtension(finalPath, ".pdf"));

            string finalLock = Path.Combine(folder, "final.lock");
            Assert.False(File.Exists(Path.Combine(folder, "temp.lock")));
            // A fresh lock on final.lock is refused because first now holds it, and first's
            // release deletes that file.
            Assert.False(SimpleFileLock.Create(finalLock, TimeSpan.FromMinutes(2)).TryAcquireLock());
            first.ReleaseLock();
            Assert.False(File.Exists(finalLock));
        }

        [Fact]
        public void ExpiredLockIsTakenOver()
        {
            string lockPath = Path.Combine(folder, "report.lock");
            Assert.True(SimpleFileLock.Create(lockPath, TimeSpan.FromMinutes(2)).TryAcquireLock());
            Thread.Sleep(50);

            // The new lock's 10 ms period is shorter than the 50 ms wait, which is enough to take
            // over even though the holder asked for two minutes.
            Assert.True(SimpleFileLock.Create(lockPath, TimeSpan.FromMilliseconds(10)).TryAcquireLock());
        }
    }
}
