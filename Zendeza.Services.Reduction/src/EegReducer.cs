using Zendeza.Framework.Reduction;
using Zendeza.Framework.Utility;
using NLog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace Zendeza.Services.Reduction
{
    /// <summary>
    /// EEG Reduction plugin interface
    /// </summary>
    public abstract class EegReducer
    {
        /// <summary>
        /// EEG logger
        /// </summary>
        public static readonly Logger LOG = LogManager.GetLogger("eeg");
        /// <summary>
        /// System logger
        /// </summary>
        private static readonly Logger sysLOG = LogManager.GetLogger("system");

        /// <summary>
        /// Plugin display name
        /// </summary>
        public abstract string Name { get; }

        /// <summary>
        /// Query if the reducer supports a given EEG type by its file paths
        /// </summary>
        /// <param name="eegPath">Source EEG file name</param>
        /// <param name="evtPath">Source Event file name</param>
        /// <returns>True if the reducer supports the given EEG format</returns>
        public abstract bool IsSupported(string eegPath, string evtPath);

        /// <summary>
        /// Generates a reduction plan that the EEG reducer can use
        /// </summary>
        /// <param name="eegPath">Path to the source EEG file</param>
        /// <param name="evtPath">Path to the source EVT file</param>
        /// <param name="videoPaths">Path to the source video files</param>
        /// <param name="intervals">A list of intervals to be reduced (if both lists intercept they will be merged in one single interval)</param>
        /// <returns>A reduction plan for the given files</returns>
        /// <exception cref="EegReducerException">The location and description of the exception will vary depending on the error occurred</exception>
        public abstract EegFilePlan MakeEegPlan(string eegPath, string evtPath, string[] videoPaths, List<ReductionInterval> intervals);
        /// <summary>
        /// Execute the EEG file creation process
        /// </summary>
        /// <param name="plan">File reduction options</param>
        /// <param name="progress">Progress tracker</param>
        /// <param name="token">Cancellation token</param>
        /// <exception cref="EegReducerException">The location and description of the exception will vary depending on the error occurred</exception>
        public abstract bool ExecuteEegPlan(EegFilePlan plan, ProgressWithState<double, int> progress, CancellationToken token);

        /// <summary>
        /// Finds the plugin capable of handling the data and return it
        /// </summary>
        /// <param name="eegReducers">List of available plugins</param>
        /// <param name="eegPath">path of the EEG source file</param>
        /// <param name="evtPath">path of the Event source file</param>
        /// <returns></returns>
        /// <exception cref="EegReducerException">No plugin found</exception>
        public static EegReducer FindPlugin(List<EegReducer> eegReducers, string eegPath, string evtPath)
        {
            EegReducer plugin = null;

            eegReducers.ForEach(r=> {
                if (r.IsSupported(eegPath, evtPath)){
                    sysLOG.Debug(r.Name + ".IsSupported = true");
                    if (plugin == null)
                        plugin = r;
                }
                else
                    sysLOG.Debug(r.Name + ".IsSupported = false");
            });

            if (plugin == null)
            {
                sysLOG.Error("No plugin found.");
                throw NoPluginFound(eegPath);
            }
            return plugin;
        }

        /// <summary>
        /// Runs a single EEG reduction
        /// </summary>
        /// <param name="plan">A batch of intervals to be crushed</param>
        /// <param name="eegReducers">List of EEG reduction plugins</param>
        /// <param name="progress">Progress handler between 80-100</param>
        /// <param name="token">Task cancellation token</param>
        /// <returns></returns>
        /// <exception cref="EegReducerException">TaskCanceled: Task was canceled</exception>
        /// <exception cref="EegReducerException">UnknownReductionError: EEG Task failed due to an unknown error</exception>
        /// <exception cref="EegReducerException">All other codes depends on the error that occurred during the task</exception>
        public static async Task DoEegReductionAsync(EegFilePlan plan, List<EegReducer> eegReducers, ProgressWithState<double, int> progress, CancellationToken token)
        {
            var eegProgress = new ProgressWithState<double, int>(0, (p, o) => progress.Report((80.0 + (20.0 * p / 100.0))));
            var eegReducer = EegReducer.FindPlugin(eegReducers, plan.SourceEegPath, plan.SourceEventPath);
            var eegTask = new Task<bool>(() => {
                bool r = false;
                EegReducer.sysLOG.Info(eegReducer.Name + " Execute Plan Start");
                EegReducer.sysLOG.Info("     Src EEG Path: " + plan.SourceEegPath);
                EegReducer.sysLOG.Info("     Src Event Path: " + plan.SourceEventPath);
                EegReducer.sysLOG.Info("     Des EEG Path: " + plan.DestinationEegPath);
                EegReducer.sysLOG.Info("     Des Event Path: " + plan.DestinationEvtPath);
                EegReducer.sysLOG.Info("     Intervals:");
                foreach(var p in plan.Plans) EegReducer.sysLOG.Info(string.Format("           {0}-{1}", p.Source.Range.Min, p.Source.Range.Max));
                try
                {
                    r = eegReducer.ExecuteEegPlan(plan, eegProgress, token);
                    return r;
                }
                finally
                {
                    EegReducer.sysLOG.Info(string.Format("{0} Execute Plan End = {1}", eegReducer.Name, r));
                }
            });

            eegTask.Start();
            try { await eegTask; } catch { }
            if (eegTask.IsFaulted || !eegTask.Result)
            {
                if (token.IsCancellationRequested)
                    throw new TaskCanceledException();
                else if (eegTask.Exception == null)
                    throw EegReducer.UnknownReductionError();
                else
                {
                    Exception exception = eegTask.Exception.Flatten().InnerException;
                    if (exception.GetType() != typeof(EegReducerException))
                        exception = EegReducer.UnknownReductionError(exception);

                    throw exception;
                }
            }
        }

        /// <summary>
        /// Runs video plan tasks
        /// </summary>
        /// <param name="plan">File reduction plan holding the video plans to be performed</param>
        /// <param name="videoReducers">List of present video plugins</param>
        /// <param name="progress">Progress handler, goes from 0-80</param>
        /// <param name="token">Task cancellation token</param>
        /// <returns></returns>
        /// <exception cref="EegReducerException">TaskCanceled: Task was canceled</exception>
        /// <exception cref="EegReducerException">UnknownReductionError: EEG Task failed due to an unknown error</exception>
        /// <exception cref="EegReducerException">All other codes depends on the error that occurred during the task</exception>
        public static async Task DoVideoReductionAsync(EegFilePlan plan, List<VideoReducer> videoReducers, ProgressWithState<double, int> progress, CancellationToken token)
        {
            var videoTasks = plan.Plans.SelectMany(i => i.VideoPlans).ToList();
            var videoProgress = new double[videoTasks.Count];
            var tasks = new Task<bool>[videoTasks.Count];

            for (int i = 0; i < videoTasks.Count;i++) {
                var videoPlan = videoTasks[i];
                var vidProgress = new ProgressWithState<double, int>(i, (p, o) =>
                {
                    videoProgress[o] = p;
                    progress.Report(videoProgress.Sum(p2 => (80.0 / videoProgress.Length * p2 / 100.0)));
                });
                var videoReducer = VideoReducer.FindPlugin(videoReducers, videoPlan.Source.Source.LocalPath);
                var task = new Task<bool>(() => {
                    bool r = false;
                    sysLOG.Info(videoReducer.Name + " Execute Plan Start");
                    sysLOG.Info("     Src Path: " + videoPlan.Source.Source.LocalPath);
                    sysLOG.Info(string.Format("     Range:{0}-{1}", videoPlan.Range.Min, videoPlan.Range.Max));
                    sysLOG.Info("     Des Path: " + videoPlan.DestinationPath);
                    try
                    {
                        r = videoReducer.ExecuteVideoPlan(videoPlan, vidProgress, token);
                        return r;
                    }
                    finally
                    {
                        sysLOG.Info(string.Format("{0} Execute Plan End = {1}", videoReducer.Name, r));
                    }
                });
                task.Start();

                tasks[i] = task;
            };

            try { await Task.WhenAll(tasks); } catch { }
            var processFailed = tasks.FirstOrDefault(t => t.IsFaulted || !t.Result);
            if (processFailed != null)
            {
                if (token.IsCancellationRequested)
                    throw new TaskCanceledException();
                else if (processFailed.Exception == null)
                    throw VideoReducer.UnknownReductionError();
                else
                {
                    Exception exception = processFailed.Exception.Flatten().InnerException;
                    if (exception.GetType() != typeof(EegReducerException))
                        exception = VideoReducer.UnknownReductionError(exception);

                    throw exception;
                }
            }
        }

        /// <summary>
        /// Uppdates the EEG file to match the content of video files. 
        /// </summary>
        /// <param name="plan">File reduction options</param>
        /// <returns>True if successfull</returns>
        /// <exception cref="EegReducerException">The location and description of the exception will vary depending on the error occurred</exception>
        public static bool DoVideoPointerUpdate(EegFilePlan plan, List<EegReducer> eegReducers)
        {
            var eegReducer = FindPlugin(eegReducers, plan.SourceEegPath, plan.SourceEventPath);
            return eegReducer.UpdateVideoPointers(plan);
        }

        /// <summary>
        /// Updates the EEG file to match the content of video files. 
        /// </summary>
        /// <param name="plan">File reduction options</param>
        /// <returns>True if successfull</returns>
        /// <exception cref="EegReducerException">The location and description of the exception will vary depending on the error occurred</exception>
        public abstract bool UpdateVideoPointers(EegFilePlan plan);

        /// <summary>
        /// EEGReducer Exception for an unknown error (codes of the EEG Reducer plugin: 100-499)
        /// </summary>
        /// <param name="inner">Inner exception</param>
        /// <returns></returns>
        public static EegReducerException UnknownError(Exception inner = null) {
            return new EegReducerException(100, "Unknown EEG Reducer Error" + (inner == null ? "" : ":" +inner.Message));
        }

        /// <summary>
        /// Intervals overlap errors
        /// </summary>
        /// <returns></returns>
        public static EegReducerException IntervalsOverlap() {
            return new EegReducerException(101, "Intervals overlap");
        }

        /// <summary>
        /// Last interval is past total recording
        /// </summary>
        /// <returns></returns>
        public static EegReducerException LastIntervalLater() {
            return new EegReducerException(102, "Last interval is past the recording end");
        }

        /// <summary>
        /// First interval is before the recording start
        /// </summary>
        /// <returns></returns>
        public static EegReducerException FirstIntervalBefore() {
            return new EegReducerException(105, "First interval is before the recording start");
        }

        /// <summary>
        /// EEG Trace missing
        /// </summary>
        /// <param name="path">File Path</param>
        /// <returns></returns>
        public static EegReducerException TraceFileNotFound(string path)
        {
            return new EegReducerException(103, "Trace file (\"" + path + "\") not found");
        }

        /// <summary>
        /// Event file missing
        /// </summary>
        /// <param name="path">File Path</param>
        /// <returns></returns>
        public static EegReducerException EventFileNotFound(string path)
        {
            return new EegReducerException(104, "Event file (\"" + path + "\") not found");
        }

        /// <summary>
        /// No plug-in found
        /// </summary>
        /// <param name="path">File Path</param>
        /// <returns></returns>
        public static EegReducerException NoPluginFound(string path)
        {
            return new EegReducerException(108, "No EEG Reducer plug-in for file \"" + path + "\" was found");
        }

        /// <summary>
        /// Video structure mismatch
        /// </summary>
        /// <returns></returns>
        public static EegReducerException VideoStructureInvalid() {
            return new EegReducerException(109, "Trace header and video files differ");
        }

        /// <summary>
        /// Planning error
        /// </summary>
        /// <param name="inner"></param>
        /// <returns></returns>
        public static EegReducerException UnknownPlanningError(Exception inner = null) {
            return new EegReducerException(110, "An unknown error has occured during the planning phase" + (inner == null ? "" : ": " + inner.Message));
        }
        /// <summary>
        /// EEG reduction error
        /// </summary>
        /// <param name="inner"></param>
        /// <returns></returns>
        public static EegReducerException UnknownReductionError(Exception inner = null) {
            return new EegReducerException(111, "An unknown error has occured during the EEG reduction phase" + (inner == null ? "" : ": " + inner.Message));
        }

        /// <summary>
        /// Video pointer update error
        /// </summary>
        /// <param name="inner"></param>
        /// <returns></returns>
        public static EegReducerException UnknownPointerUpdateError(Exception inner = null) {
            return new EegReducerException(112, "An unknown error has occured during the video pointer update phase" + (inner == null ? "" : ": " + inner.Message));
        }
        
        /// <summary>
        /// Translates parameters in a given note
        /// </summary>
        /// <param name="input">Input string</param>
        /// <param name="intervalIndex">index of the interval the token belongs to</param>
        /// <param name="intervalStart">Start date of the interval</param>
        /// <param name="intervalEnd">End date of the interval</param>
        /// <returns></returns>
        public static string HandleNoteTokens(string input, int intervalIndex, DateTime intervalStart, DateTime intervalEnd)
        {
            string ris = Regex.Replace(input, @"(?<!\/)(%#)", intervalIndex.ToString());
            ris = Regex.Replace(ris, @"(?<!\/)(%sd)", intervalStart.ToString("d"));
            ris = Regex.Replace(ris, @"(?<!\/)(%st)", intervalStart.ToString("t"));
            ris = Regex.Replace(ris, @"(?<!\/)(%ed)", intervalEnd.ToString("d"));
            ris = Regex.Replace(ris, @"(?<!\/)(%et)", intervalEnd.ToString("t"));
            return ris;
        }
    }
}
