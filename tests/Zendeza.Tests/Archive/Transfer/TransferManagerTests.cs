/*
 * Copies an archived exam to a resource on another database with TransferManager.CopyExamAsync and
 * checks the result. On the target, a patient with the same last name holds the exam and a
 * patient-marker file used by the target resource. The primary trace's bytes match the source and
 * lie under the target's path. The source exam is not left locked, and progress reached the
 * trace's byte length.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xunit;
using Zendeza.Data.Archive;
using Zendeza.Services.Archive.Managers;
using Zendeza.Tests.Archive.Core;

namespace Zendeza.Tests.Archive.Transfer
{
    public class TransferManagerTests
    {
        /// <summary>
        /// Keeps the largest byte count reported, using Interlocked so that reads from the test
        /// thread see the latest value.
        /// </summary>
        private sealed class Recorder : IProgress<Tuple<long, string>>
        {
            public long Copied;
            public void Report(Tuple<long, string> value) => Interlocked.Exchange(ref Copied, Math.Max(Interlocked.Read(ref Copied), value.Item1));
        }

        [Fact]
        public async Task Exam_is_copied_to_a_resource_on_another_database_with_progress()
        {
            var service = ArchiveDb.Service;
            var source = ArchiveDb.Main;
            // A resource on a separate database ("zendeza_test_copy"), so the copy crosses
            // databases.
            var dest = ArchiveDb.AddResource("zendeza_test_copy", "Copy target", true);
            var exam = service.GetExamById(source, ArchivedTrace.Add(source, "copied").ID);
            var sourcePath = exam.PrimaryFile.FullPath;
            var progress = new Recorder();

            bool copied;
            using (var sourceContext = new ArchiveContext(source.ConnectionString))
            {
                copied = await new TransferManager(null, null).CopyExamAsync(exam, source, dest, sourceContext, progress, CancellationToken.None);
            }

            Assert.True(copied);
            int destExamId;
            using (var destContext = new ArchiveContext(dest.ConnectionString))
            {
                var patient = destContext.Patients.Single(p => p.LastName == exam.Patient.LastName);
                destExamId = patient.Exams.Single(e => e.ExamFiles.Any(f => f.Comment == "copied")).ID;
                // The copy must also carry a patient-marker file whose UsedByResource names the
                // target resource.
                Assert.Contains(patient.Exams.SelectMany(e => e.ExamFiles), f => f.ExamFileType.IsPatientMarker() && f.UsedByResource == dest.Description);
            }
            var copy = service.GetExamById(dest, destExamId);
            Assert.Equal(File.ReadAllBytes(sourcePath), File.ReadAllBytes(copy.PrimaryFile.FullPath));
            Assert.StartsWith(dest.PathResource, copy.PrimaryFile.FullPath);
            // Read again from the database, the source exam must not stay locked after the copy.
            Assert.False(service.GetExamById(source, exam.ID).IsLocked);
            // Waits up to 5 seconds for the recorded count to equal the source trace's length.
            Assert.True(SpinWait.SpinUntil(() => Interlocked.Read(ref progress.Copied) == new FileInfo(sourcePath).Length, 5000));
        }
    }
}
