/*
 * Drives the reduction queue server end to end on trace files made by the fixtures. NewTask builds
 * a task that cuts one second of EEG from the fixture's second section. ReduceDirectly runs the
 * queue in process, waits for either the completed or the error event, then asserts success. The
 * tests reduce a file task together with an external event file, hand two tasks to the server
 * through the network client, and reduce an exam taken from the archive database into a new exam
 * of the same patient.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ReductionService;
using Xunit;
using Zendeza.Data.Eeg4;
using Zendeza.Data.Event;
using Zendeza.Domain.Core.Common.Types;
using Zendeza.Domain.Entities;
using Zendeza.Framework.Reduction;
using Zendeza.Framework.Reduction.WCF;
using Zendeza.Framework.Utility;
using Zendeza.Infrastructure.EegCommon.Events;
using Zendeza.Tests.Archive.Core;
using Zendeza.Tests.Archive.Transfer;
using Zendeza.Tests.Data.Eeg;

namespace Zendeza.Tests.Links
{
    public class ReductionServiceTests
    {
        /// <summary>
        /// A null destination means the group names no destination archive. The interval runs from
        /// 0.5 s to 1.5 s after SecondSection, and StartNote keeps its %st placeholder as written,
        /// which is checked on the server's copy.
        /// </summary>
        private static ReductionTask NewTask(string eeg, ArchiveParameters destination = null)
        {
            var range = new Range<DateTime>(TraceFixture.SecondSection.AddSeconds(0.5), TraceFixture.SecondSection.AddSeconds(1.5));
            var task = new ReductionTask("nurse")
            {
                Groups = new[]
                {
                    new ReductionIntervalGroup
                    {
                        ProtocolName = "p", DestinationArchiveParameters = destination,
                        Intervals = new[] { new ReductionInterval(range, IntervalDataTypes.EEG) { StartNote = "from %st" } }
                    }
                }
            };
            task.Files.Add(eeg);
            return task;
        }

        /// <summary>The queue run directly: the task is added and reduced; it must complete.</summary>
        private static async Task ReduceDirectly(ReductionTask task)
        {
            var server = new ReductionQueueServer();
            var ended = new TaskCompletionSource<ReductionTask>();
            // Both events complete the same source, so the wait ends on either outcome, and the
            // status assert afterwards tells which one happened.
            server.TaskCompleted += (s, t) => ended.TrySetResult(t);
            server.TaskError += (s, t) => ended.TrySetResult(t);
            var stop = new CancellationTokenSource();
            // RunAsync is started without being awaited, and cancelling stop's token is the way to
            // end it.
            var queue = server.RunAsync(stop.Token);

            Assert.True(server.TryAddTask(task));

            // WhenAny returns whichever task finishes first. If that is the 30-second delay, the
            // reduction never reported and the test fails.
            Assert.Same(ended.Task, await Task.WhenAny(ended.Task, Task.Delay(30000)));
            stop.Cancel();
            // Compared as one tuple so a failure shows status, progress and message together.
            // Success means Completed, 100 and an empty message.
            Assert.Equal((ReductionStatus.Completed, 100.0, ""), (task.Status, task.Progress, task.ErrorMessage));
        }

        /// <summary>
        /// A file-based task as the viewer makes it lists the trace's event file after the trace: the reduced
        /// event file carries its events.
        /// </summary>
        [Fact]
        public async Task FileTaskIsReducedWithTheEventFileListedAfterItsTrace()
        {
            var dir = TraceFixture.NewDir();
            var eeg = TraceFixture.Create(dir);
            // The same name appears again below in the pattern ext_remarks.*.evt, which finds the
            // reduced copy of this file.
            var evt = Path.Combine(dir, "ext_remarks.evt");
            using (var context = EventContextFactory.CreateNewEventContext(evt))
            {
                // The marker sits 1 s after SecondSection, inside the 0.5 s to 1.5 s interval, so
                // it falls within the reduced range.
                context.EventMarkers.Add(new EventMarker(EventMarkerDefinitionPredefined.DefinitionNote, TraceFixture.SecondSection.AddSeconds(1), "external") { EntityStatus = EntityStatus.New });
                context.SaveChanges();
            }
            var task = NewTask(eeg);
            task.Files.Add(evt);

            await ReduceDirectly(task);

            // Single fails if the reduction wrote no event file or more than one.
            using (var events = EventContextFactory.GetEventFileContext4(Directory.GetFiles(dir, "ext_remarks.*.evt").Single()))
                Assert.Equal(new[] { "external" }, events.EventMarkers.Select(e => e.Text));
        }

        /// <summary>
        /// Over NetTcp on this machine (the configuration file's address): the client hands in two tasks, the
        /// server reduces both; the one whose destination archive no plug-in serves ends with the archive's code.
        /// </summary>
        [Fact]
        public async Task ServiceReducesTheTasksTheClientHandsIn()
        {
            var dir = TraceFixture.NewDir();
            var eeg = TraceFixture.Create(dir);
            var reduce = NewTask(eeg);
            // Both tasks cut the same trace, which is why two reduced files are expected at the
            // end even though this one ends in error.
            var archive = NewTask(eeg, new ArchiveParameters { ResourceName = "local", Provider = "JET" });
            var server = new ReductionQueueServer();
            var stop = new CancellationTokenSource();
            // Start opens the server's endpoint for the client before RunAsync begins processing
            // what arrives.
            server.Start();
            var queue = server.RunAsync(stop.Token);
            try
            {
                // not disposed: under Mono closing the duplex session waits a minute
                var client = new ReductionClient(new ClientLogin("nurse"));
                // RunContinuationsAsynchronously keeps the awaiting test code from running inline
                // on the thread that raises the client's callback.
                var completed = new TaskCompletionSource<ReductionTask>(TaskCreationOptions.RunContinuationsAsynchronously);
                var errored = new TaskCompletionSource<ReductionTask>(TaskCreationOptions.RunContinuationsAsynchronously);
                client.OnTaskCompleted += (s, t) => completed.TrySetResult(t);
                client.OnTaskErrored += (s, t) => errored.TrySetResult(t);
                Assert.True(client.Connect());

                // the synchronous operation: Mono's WCF never completes the contract's Task-based ones
                Assert.True(client.TryAddTask(reduce));
                Assert.True(client.TryAddTask(archive));

                // Waits for one task to complete and the other to error. The 30 s delay guards
                // against a callback that never comes.
                var both = Task.WhenAll(completed.Task, errored.Task);
                Assert.Same(both, await Task.WhenAny(both, Task.Delay(30000)));
                var done = await completed.Task;
                Assert.Equal((reduce.ID, ReductionStatus.Completed, 100.0, ""), (done.ID, done.Status, done.Progress, done.ErrorMessage));
                var failed = await errored.Task;
                Assert.Equal((archive.ID, ReductionStatus.Error, 1008), (failed.ID, failed.Status, failed.ErrorCode));
                // The server keeps its own copy of the task received over the connection, so it is
                // a different object with the same owner, file, note and interval.
                Assert.True(server.TryGetTask(reduce.ID, out ReductionTask held));
                Assert.NotSame(reduce, held);
                Assert.Equal((reduce.Owner.ID, "nurse", eeg, "from %st"), (held.Owner.ID, held.Owner.Username, held.Files.Single(), held.Groups[0].Intervals[0].StartNote));
                // CompareTo returns 0 when the two intervals compare equal, showing the range
                // crossed the connection intact.
                Assert.Equal(0, reduce.Groups[0].Intervals[0].CompareTo(held.Groups[0].Intervals[0]));
                client.Disconnect();
            }
            finally
            {
                // Cancelled and stopped in finally so a failed assert does not leave the queue
                // running or the endpoint open.
                stop.Cancel();
                server.Stop();
            }
            // Each task leaves one reduced trace whose name adds a part between the source name
            // and .trc, so two files match.
            var reduced = Directory.GetFiles(dir, "eeg_0001.*.trc");
            Assert.Equal(2, reduced.Length);
            foreach (var path in reduced)
                using (var context = new EegFileContext4(path))
                {
                    Assert.Equal(TraceFixture.Fs, context.TotalSamplesInFile);
                    // The decoded second starting 0.5 s after SecondSection must equal the
                    // fixture's generated samples at the matching offset.
                    Assert.Equal(TraceFixture.Data(TraceFixture.Samples + 128, 256), context.GetDecodedData(TraceFixture.SecondSection.AddSeconds(0.5), TimeSpan.FromSeconds(1)));
                }
        }

        /// <summary>
        /// The queue run directly: an exam of the MariaDB archive is reduced and the reduced exam is added to the
        /// archive, with the date and comment the group's modes choose.
        /// </summary>
        [Fact]
        public async Task ArchivedExamIsReducedIntoANewExamOfItsPatient()
        {
            var resource = ArchiveDb.Main;
            var source = ArchivedTrace.Add(resource, "whole recording");
            // A local function, so the source and the destination get separate objects that carry
            // the same connection, exam and file.
            ArchiveParameters Parameters() => new ArchiveParameters
            {
                ResourceName = resource.Description, DatabaseName = resource.DatabaseName, BasePath = resource.PathResource, ServerName = resource.ServerName,
                UserName = resource.User, Password = resource.Password, UseSqlAuth = true, Provider = resource.Provider,
                PatientID = source.PatientID, ExamID = source.ID, FileID = source.PrimaryFile.ID
            };
            // NewTask(null) adds a null entry, which Clear removes. The source is then only the
            // archived exam named in SourceArchiveParameters.
            var task = NewTask(null, Parameters());
            task.Files.Clear();
            task.Groups[0].SourceArchiveParameters = Parameters();
            // With Real, the new file's date comes from the recording time, checked below against
            // SecondSection.
            task.Groups[0].ExamDateTimeMode = ExamDateTimeModes.Real;

            await ReduceDirectly(task);

            // The new exam is the one that is not the source and has EEG files. Single fails if
            // the reduction added none or more than one.
            var exam = ArchiveDb.Service.GetAllExamsInPatient(resource.ID, source.PatientID).Single(e => e.ID != source.ID && e.GetEegExamFiles().Any());
            var reduced = ArchiveDb.Service.GetPrimaryFileByIdExam(resource, exam.ID);
            Assert.Equal(("p", TraceFixture.SecondSection), (reduced.Comment, reduced.Date));   // the database keeps whole seconds
            using (var context = new EegFileContext4(reduced.FullPath))
                Assert.Equal(TraceFixture.Fs, context.TotalSamplesInFile);
        }
    }
}
