/*
 * Keeps every task it is given in one list protected by a lock. A semaphore counts the additions,
 * and RunAsync waits on it, takes the first Queued task, marks it Reducing and awaits ReduceAsync
 * with a new cancellation source. TryCancelTask cancels that source to stop the running task.
 * ReduceAsync gathers one source per group and trace file, reduces video and then EEG for each
 * source, and archives the result when the group names a destination. All status and progress
 * changes reach clients through the base class's NotifyTaskChanged, NotifyTaskCompleted and
 * NotifyTaskErrored.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using BravoRia;
using Zendeza.Framework.Reduction;
using Zendeza.Framework.Reduction.WCF;
using Zendeza.Services.Archive.Common;
using Zendeza.Services.Reduction;

namespace ReductionService
{
    /// <summary>
    /// The reduction service: the tasks handed in through the service contract wait in one queue and are
    /// reduced one at a time with the EEG and video reducers. A group whose task names a source archive
    /// takes its exam from it, otherwise each trace file of the task's files is reduced with the event file
    /// and videos listed after it; a group that names a destination archive gets its reduced exam added
    /// there, otherwise the reduced files stay beside their sources.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class ReductionQueueServer : ReductionServer
    {
        /// <summary>
        /// Tasks are never removed from this list; only TryPromoteTask moves them. Completed,
        /// cancelled and failed tasks remain, so GetQueueAsync keeps returning them and their IDs
        /// are refused if added again.
        /// </summary>
        private readonly List<ReductionTask> queue = new List<ReductionTask>();
        /// <summary>
        /// Released once per added task. The count can exceed the number of Queued tasks after
        /// cancellations, and RunAsync then simply finds nothing to do.
        /// </summary>
        private readonly SemaphoreSlim queued = new SemaphoreSlim(0);
        /// <summary>
        /// Replaced under the lock each time a task starts, so it always belongs to the task that
        /// is currently Reducing.
        /// </summary>
        private CancellationTokenSource reducing = new CancellationTokenSource();

        /// <summary>
        /// FileSources uses these reducers' IsSupported to tell trace files from the files that
        /// follow them. EegReducer.FindPlugin chooses among them for each source.
        /// </summary>
        private readonly List<EegReducer> eegReducers = new List<EegReducer> { new ZendezaEegType3Reducer(), new ZendezaEegType4Reducer() };
        private readonly List<VideoReducer> videoReducers = new List<VideoReducer>
        {
            new AVIVideoReducer(), new MPEG1VideoReducer(), new MPEG2VideoReducer(), new MPEG4VideoReducer(), new MVCVideoReducer(), new VC1VideoReducer()
        };
        /// <summary>
        /// ArchiveBase.FindPlugin chooses from this list both for reading source exams and for
        /// adding reduced exams.
        /// </summary>
        private readonly List<ArchiveBase> archives = new List<ArchiveBase> { new SPESQLPlugin.SPESQLPlugin() };

        #region Queue

        public override Task<ReductionTask[]> GetQueueAsync()
        {
            // ToArray copies the list under the lock, but the task objects are shared and their
            // status and progress keep changing.
            lock (queue)
                return Task.FromResult(queue.ToArray());
        }

        public override bool TryAddTask(ReductionTask task)
        {
            lock (queue)
            {
                // A null task is refused, and so is a duplicate ID, even when the earlier task
                // with that ID has already finished.
                if (task == null || queue.Any(t => t.ID == task.ID))
                    return false;
                // Whatever status and progress the caller sent are replaced with Queued and 0.
                task.Status = ReductionStatus.Queued;
                task.Progress = 0;
                queue.Add(task);
            }
            // The semaphore is released and the change is reported only after the lock has been
            // left.
            queued.Release();
            NotifyTaskChanged(task);
            return true;
        }

        public override Task<bool> AddTaskAsync(ReductionTask task) => Task.FromResult(TryAddTask(task));

        /// <summary>
        /// Moves a waiting task before every other waiting task.
        /// </summary>
        public override bool TryPromoteTask(Guid ID)
        {
            lock (queue)
            {
                // Only a task that is still Queued can be moved; running and finished tasks are
                // left where they are.
                var task = queue.FirstOrDefault(t => t.ID == ID && t.Status == ReductionStatus.Queued);
                if (task == null)
                    return false;
                queue.Remove(task);
                // Finds the first waiting task after the removal. For example, promoting C in [A
                // done, B queued, C queued] gives [A, C, B]; with no other waiting task, the
                // promoted task goes to the end. The semaphore count is left unchanged because the
                // number of waiting tasks does not change.
                int first = queue.FindIndex(t => t.Status == ReductionStatus.Queued);
                queue.Insert(first < 0 ? queue.Count : first, task);
                return true;
            }
        }

        public override Task<bool> PromoteTaskAsync(Guid ID) => Task.FromResult(TryPromoteTask(ID));

        /// <summary>
        /// A waiting task is cancelled at once, the running one stops at its reducers' next check.
        /// </summary>
        public override bool TryCancelTask(Guid ID)
        {
            ReductionTask task;
            lock (queue)
            {
                task = queue.FirstOrDefault(t => t.ID == ID);
                // Tasks that have completed, failed or been cancelled cannot be cancelled and
                // return false.
                if (task == null || (task.Status != ReductionStatus.Queued && task.Status != ReductionStatus.Reducing))
                    return false;
                if (task.Status == ReductionStatus.Queued)
                    task.Status = ReductionStatus.Cancelled;
                else
                {
                    task.Status = ReductionStatus.Cancelling;
                    // Only one task is Reducing at a time, so the current source belongs to this
                    // task. RunAsync later changes its status from Cancelling to Cancelled.
                    reducing.Cancel();
                }
            }
            NotifyTaskChanged(task);
            return true;
        }

        public override Task<bool> CancelTaskAsync(Guid ID) => Task.FromResult(TryCancelTask(ID));

        public override bool TryGetTask(Guid ID, out ReductionTask task)
        {
            lock (queue)
                task = queue.FirstOrDefault(t => t.ID == ID);
            return task != null;
        }

        public override Task<ReductionTask> GetTaskAsync(Guid ID)
        {
            TryGetTask(ID, out ReductionTask task);
            return Task.FromResult(task);
        }

        /// <summary>
        /// Reduces the queued tasks in their order until stop is cancelled.
        /// </summary>
        public async Task RunAsync(CancellationToken stop)
        {
            // The stop token is checked only while waiting. Cancelling it makes WaitAsync throw
            // OperationCanceledException, which ends RunAsync; stop does not cancel a reduction
            // already in progress.
            while (true)
            {
                await queued.WaitAsync(stop);
                ReductionTask task;
                lock (queue)
                {
                    task = queue.FirstOrDefault(t => t.Status == ReductionStatus.Queued);
                    // This happens when a release belonged to a task that has since been
                    // cancelled. The continue statement leaves the lock and goes back to waiting.
                    if (task == null)
                        continue;
                    task.Status = ReductionStatus.Reducing;
                    // A new source for each task means a cancellation of an earlier task cannot
                    // carry over to this one.
                    reducing = new CancellationTokenSource();
                }
                NotifyTaskChanged(task);
                try
                {
                    await ReduceAsync(task, reducing.Token);
                    task.Status = ReductionStatus.Completed;
                    NotifyTaskCompleted(task);
                }
                catch (OperationCanceledException)
                {
                    task.Status = ReductionStatus.Cancelled;
                    NotifyTaskChanged(task);
                }
                catch (Exception ex)
                {
                    task.Status = ReductionStatus.Error;
                    // The error code is used only if the exception's Data holds a boxed int under
                    // "code"; otherwise it is 0.
                    task.ErrorCode = ex.Data["code"] as int? ?? 0;
                    task.ErrorMessage = ex.Message;
                    NotifyTaskErrored(task);
                }
            }
        }

        #endregion

        #region Reduction

        private async Task ReduceAsync(ReductionTask task, CancellationToken token)
        {
            // Each entry holds the group, the source exam (null for file-based groups), the trace
            // path, the event path and the video paths.
            var sources = new List<Tuple<ReductionIntervalGroup, GetExamResult, string, string, string[]>>();
            foreach (var group in task.Groups)
            {
                if (group.SourceArchiveParameters == null)
                {
                    // Each file-based group takes every trace of the task's files, so 2 groups and
                    // 3 traces give 6 sources.
                    sources.AddRange(FileSources(task.Files).Select(f => Tuple.Create(group, (GetExamResult)null, f.Item1, f.Item2, f.Item3)));
                    continue;
                }
                var p = group.SourceArchiveParameters;
                var arguments = new GetExamArguments
                {
                    ResourceName = p.ResourceName, DatabaseName = p.DatabaseName, BasePath = p.BasePath, Password = p.Password, UserName = p.UserName,
                    UseSqlAuth = p.UseSqlAuth, ServerName = p.ServerName, Provider = p.Provider, PatientID = p.PatientID, ExamID = p.ExamID, FileID = p.FileID
                };
                // The exam read from the archive supplies the paths that are reduced, and it is
                // kept so that Archive can copy its date, comment and staff ids.
                var exam = ArchiveBase.FindPlugin(archives, arguments).GetExam(arguments);
                sources.Add(Tuple.Create(group, exam, exam.EEGPath, exam.EventPath, exam.VideoPaths));
            }

            for (int i = 0; i < sources.Count; i++)
            {
                var group = sources[i].Item1;
                var exam = sources[i].Item2;
                // The current index is the state n. Overall progress is (n·100 + p)/count: with 4
                // sources, the third (n = 2) at p = 50 gives (200 + 50)/4 = 62.5.
                var progress = new ProgressWithState<double, int>(i, (p, n) =>
                {
                    task.Progress = (n * 100 + p) / sources.Count;
                    NotifyTaskChanged(task);
                });
                // A null list of video paths becomes an empty array before the plan is made.
                var plan = EegReducer.FindPlugin(eegReducers, sources[i].Item3, sources[i].Item4)
                    .MakeEegPlan(sources[i].Item3, sources[i].Item4, sources[i].Item5 ?? new string[0], group.Intervals.ToList());
                // The video reduction runs before the EEG reduction for each source, and both
                // report through the same progress object.
                await EegReducer.DoVideoReductionAsync(plan, videoReducers, progress, token);
                await EegReducer.DoEegReductionAsync(plan, eegReducers, progress, token);
                // Without a destination archive, the reduced files are left where the plan put
                // them.
                if (group.DestinationArchiveParameters != null)
                    Archive(plan, group, exam);
            }
        }

        /// <summary>
        /// The trace files of a file-based task, each with the event file and the videos listed after it.
        /// </summary>
        private List<Tuple<string, string, string[]>> FileSources(List<string> files)
        {
            var traces = new List<Tuple<string, List<string>>>();
            foreach (var file in files)
            {
                // The first file always starts a trace, even if no reducer supports it. For
                // example, with a.x and b.x supported, [a.x, a.evt, a.avi, b.x] gives (a.x,
                // [a.evt, a.avi]) and (b.x, []).
                if (traces.Count == 0 || eegReducers.Any(r => r.IsSupported(file, null)))
                    traces.Add(Tuple.Create(file, new List<string>()));
                else
                    traces.Last().Item2.Add(file);
            }
            // The extension test ignores case. Only the first .evt after a trace becomes its event
            // file; any further .evt files are dropped, and every other file becomes a video.
            bool IsEvents(string file) => string.Equals(Path.GetExtension(file), ".evt", StringComparison.OrdinalIgnoreCase);
            return traces.Select(t => Tuple.Create(t.Item1, t.Item2.FirstOrDefault(IsEvents), t.Item2.Where(f => !IsEvents(f)).ToArray())).ToList();
        }

        /// <summary>
        /// Adds the reduced exam to the destination archive, gives each video plan the id the archive
        /// gave its file and writes those ids into the archived trace.
        /// </summary>
        private void Archive(EegFilePlan plan, ReductionIntervalGroup group, GetExamResult source)
        {
            var d = group.DestinationArchiveParameters;
            var videoPlans = plan.Plans.SelectMany(p => p.VideoPlans).ToList();
            var first = group.Intervals.OrderBy(i => i.Range.Min).First();
            // The interval with the earliest start supplies the real date and the trigger; First
            // throws when a group has no intervals. The exam date is the current time for Now, the
            // first interval's start for Real or when there is no source exam, and otherwise the
            // source exam's date. Staff ids fall back to -1 when there is no source exam.
            var arguments = new AddExamArguments
            {
                ResourceName = d.ResourceName, DatabaseName = d.DatabaseName, BasePath = d.BasePath, Password = d.Password, UserName = d.UserName,
                UseSqlAuth = d.UseSqlAuth, ServerName = d.ServerName, Provider = d.Provider, PatientID = d.PatientID,
                ExamDateTime = group.ExamDateTimeMode == ExamDateTimeModes.Now ? DateTime.Now
                    : group.ExamDateTimeMode == ExamDateTimeModes.Real || source == null ? first.Range.Min : source.ExamDateTime,
                ExamComment = group.ExamCommentMode == ExamCommentModes.ProtocolName ? group.ProtocolName
                    : group.ExamCommentMode == ExamCommentModes.Original ? source?.ExamComment ?? ""
                    : group.ExamCommentMode == ExamCommentModes.Trigger ? first.Trigger ?? "" : "",
                EegPath = plan.DestinationEegPath,
                EventPath = plan.DestinationEvtPath,
                Videos = videoPlans.Select(v => Tuple.Create(v.Range.Min, v.DestinationPath)).ToList(),
                TechnicianID = source?.TechnicianID ?? -1,
                DoctorID = source?.DoctorID ?? -1,
                ReqDoctorID = source?.ReqDoctorID ?? -1,
                HospitalDepartmentID = source?.HospitalDepartmentID ?? -1
            };
            var result = ArchiveBase.FindPlugin(archives, arguments).AddExam(arguments);
            // IDs are assigned by position, in the order of result.Videos' keys. If there are
            // fewer keys than video plans, ArgumentOutOfRangeException is thrown.
            var ids = result.Videos.Keys.ToList();
            for (int i = 0; i < videoPlans.Count; i++)
                videoPlans[i].DestinationId = ids[i];
            // The archive's own path replaces the destination path so that the pointer update
            // writes the video ids into the archived trace.
            plan.DestinationEegPath = result.EegPath;
            EegReducer.DoVideoPointerUpdate(plan, eegReducers);
        }

        #endregion
    }
}
