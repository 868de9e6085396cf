/*
 * Reduces type-3 EEG recordings to a set of chosen time intervals. IsSupported accepts only files
 * whose header reports the Header3 type. MakeEegPlan validates and sorts the intervals, then
 * records each interval's sample count and the recorded videos that overlap it. ExecuteEegPlan
 * reads that plan and writes a new file: it copies the data in one-minute chunks, then adds video
 * entries, source event markers clipped to each interval, and optional start and end notes.
 * UpdateVideoPointers then rewrites the video file numbers in the destination header, so
 * ExecuteEegPlan must already have created that file.
 */
using System;
using System.Threading;
using System.IO;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using Zendeza.Domain.Core.Entities;
using Zendeza.Domain.Entities;
using Zendeza.Domain.Types;
using Zendeza.Domain.Core.Common.Types;
using Zendeza.Data.Common;
using Zendeza.Data.Event;
using Zendeza.Data.Event4;
using Zendeza.Data.Eeg4;
using Zendeza.Framework.Reduction;
using Zendeza.Framework.Utility;
using Zendeza.Services.Reduction;

namespace BravoRia
{
    public class ZendezaEegType3Reducer : EegReducer
    {
        #region Properties

        #region Implementation of ReducerBase
        /// <summary>
        /// Fixed display name with no dependence on the file.
        /// </summary>
        public override string Name
        {
            get { return "Zendeza Type 3 EEG Reducer"; }
        }
        #endregion

        #endregion

        #region Methods

        #region Implementation of ReducerBase
        /// <summary>
        /// Any exception while the header is parsed is swallowed and reported as not supported, so
        /// callers never see it.
        /// </summary>
        public override bool IsSupported(string eegPath, string evtPath)
        {
            LOG.Trace("Begin");
            try
            {
                EegFileInfo efi = new EegFileInfo(eegPath);
                if (!efi.IsValid)
                {
                    LOG.Warn(string.Format("{0} is not a valid EEG file.", eegPath));
                    return false;
                }

                LOG.Debug(string.Format("EegFileInfo(\"{0}\").FileType = {1}", eegPath, efi.FileType));
                switch (efi.FileType)
                {
                    case EegFileType.Header3:
                        return true;
                    default:
                        return false;
                }
            }
            catch
            {
                return false;
            }
            finally
            {
                LOG.Trace("End");
            }
        }

        public override EegFilePlan MakeEegPlan(string eegPath, string evtPath, string[] videoPaths, List<ReductionInterval> intervals)
        {
            LOG.Trace("Begin");

            IEegDataContext src = null;
            try
            {
                // The comparer collapses intervals that it treats as equal, and any drop in count
                // throws. An empty list passes this check but later fails in Last().
                if (intervals.Distinct(new IntervalIntersectsComparer()).ToList().Count != intervals.Count)
                {
                    throw IntervalsOverlap();
                }

                // This sorts the caller's list in place. Once overlaps are ruled out, sorted order
                // lets the first and last interval alone stand for the bounds checked against the
                // recording.
                intervals.Sort();

                FileInfo fi = new FileInfo(eegPath);
                if (!fi.Exists)
                {
                    throw TraceFileNotFound(eegPath);
                }

                // The source is opened read-only only for its bounds and video list, and the
                // finally block disposes it even when a check throws.
                src = new EegFileContext3(fi.FullName, videoPaths, FileOpenMode.ReadOnly);

                if (intervals.Last().Range.Max > src.RecordingEnd)
                {
                    throw LastIntervalLater();
                }

                if (intervals.First().Range.Min < src.RecordingBegin)
                {
                    throw FirstIntervalBefore();
                }


                EegFilePlan plan = new EegFilePlan(eegPath, null, videoPaths, src.RecordingBegin, src.RecordingEnd);

                foreach (ReductionInterval interval in intervals)                    
                {
                    // Interval plans are added in sorted order, which ExecuteEegPlan and
                    // UpdateVideoPointers both depend on for their indexing.
                    plan.Plans.Add(MakeEegPlan(src, interval));
                }
                
                return plan;
            }
            finally
            {
                if (src != null)
                {
                    src.Dispose();
                }
                LOG.Trace("End");
            }
        }

        private EegIntervalPlan MakeEegPlan(IEegDataContext eeg, ReductionInterval interval)
        {
            EegIntervalPlan plan = new EegIntervalPlan(interval);

            EegFileInfo  fi = new EegFileInfo(eeg.FilePath);
            // The cast truncates toward zero. For example, 500 Hz × 2.0035 s = 1001.75, which
            // becomes 1001 samples.
            plan.Samples = (Int64)(fi.SamplingFrequency * ((interval.Range.Max) - (interval.Range.Min)).TotalSeconds);
            plan.VideoPlans.AddRange(this.MakeVideoPlan(eeg, interval));

            return plan;
        }

        private List<VideoPlan> MakeVideoPlan(IEegDataContext eeg, ReductionInterval interval)
        {
            List<VideoPlan> result = new List<VideoPlan>();
            // Every video interval is tried against every recorded video, and a null clamp (no
            // overlap) is skipped. A recorded video that two video intervals hit yields two plans.
            foreach (var video in interval.VideoIntervals)
            {
                foreach (VideoInfo videoEntity in eeg.Videos)
                {
                    var range = new Range<DateTime>(videoEntity.Begin, videoEntity.End);
                    var vrange = video.Clamp(range);
                    if (vrange != null)
                    {
                        result.Add(new VideoPlan(videoEntity, vrange));
                    }
                }
            }
            return result;
        }

        public override bool ExecuteEegPlan(EegFilePlan plan, ProgressWithState<double, int> progress, CancellationToken token)
        {
            LOG.Trace("Begin");

            // Cancellation is checked only here, before any file is opened, so once copying starts
            // it runs through to the end.
            if (token.IsCancellationRequested)
            {
                return false;
            }

            IEegDataContext src = null;
            IEegDataContext dst = null;
            IEventContext ev = null;
            try
            {
                FileInfo fi = new FileInfo(plan.SourceEegPath);
                if (!fi.Exists)
                {
                    throw TraceFileNotFound(plan.SourceEegPath);
                }

                src = new EegFileContext3(fi.FullName, plan.SourceVideoPaths, FileOpenMode.ReadOnly);

                dst = src.CreateDuplicatedHeader(plan.DestinationEegPath, FileOpenMode.CreateNew);
                ev = EventContextFactory.CreateNewEventContext(plan.DestinationEvtPath);

                // Each source video enters the destination as a clone marked Deleted. The
                // Separated clones for each interval are added after its data.
                dst.Videos.Clear();
                foreach (var video in src.Videos)
                {
                    var clonedvideo = (new VideoInfo(video));
                    clonedvideo.EntityStatus = Zendeza.Domain.Core.Common.Types.EntityStatus.Deleted;
                    dst.Videos.Add(clonedvideo);
                }

                dst.EventMarkers.Clear();
                // This commits the duplicated header, with the old markers removed, before any
                // data is appended.
                dst.SaveChanges(false, false);

                // One slot per interval, each running from 0 to 100.
                var intervalProgress = new double[plan.Plans.Count];

                for (int pindex = 0; pindex < plan.Plans.Count; pindex++)
                {
                    var iplan = plan.Plans[pindex];

                    // A new section starts at the interval's own start time, so the gaps between
                    // intervals are not filled.
                    dst.AppendSection(iplan.Source.Range.Min);

                    double duration = (iplan.Source.Range.Max - iplan.Source.Range.Min).TotalSeconds;
                    // The data is copied in one-minute chunks, with the last chunk shortened to
                    // what remains. An interval of 2 min 30 s copies 1 min, 1 min, then 30 s. A
                    // zero-length interval skips the loop, so duration is never divided by zero.
                    for (DateTime current = iplan.Source.Range.Min; current < iplan.Source.Range.Max;)
                    {
                        TimeSpan span = TimeSpan.FromMinutes(1);
                        if (iplan.Source.Range.Max.Subtract(current).TotalMinutes <= TimeSpan.FromMinutes(1).TotalMinutes)
                        {
                            span = iplan.Source.Range.Max.Subtract(current);
                        }
                        byte[] buffer = src.GetDataBuffer(current, span);
                        dst.AppendDataBuffer(buffer);
                        current = current.Add(span);

                        intervalProgress[pindex] = 100.0 * (current - iplan.Source.Range.Min).TotalSeconds / duration;

                        // The sum works out to the mean of the slots. With two intervals, one done
                        // (100) and one at 50, the report is (50 + 25) = 75.
                        progress.Report(+intervalProgress.Sum(p2 => ((100.0 / intervalProgress.Length) * p2) / 100));
                    }

                    // Each video clone takes its timing from the clamped range and its source from
                    // the planned destination path. new Uri throws if that path is not absolute.
                    foreach (var vid in iplan.VideoPlans)
                    {
                        VideoInfo clonedvideo= (new VideoInfo(vid.Source));
                        clonedvideo.EntityStatus = Zendeza.Domain.Core.Common.Types.EntityStatus.Separated;
                        clonedvideo.Source = new Uri(vid.DestinationPath);
                        clonedvideo.Begin = vid.Range.Min;
                        clonedvideo.Duration = vid.Range.Max - vid.Range.Min;

                        dst.Videos.Add(clonedvideo);
                    }
                }

                // Each source marker is tried against each interval and cloned once per overlap,
                // so a marker that spans two intervals appears twice. Ends that land on an
                // interval boundary are moved 1 ms inward. For example, a marker from 9:58 to
                // 10:02 in an interval from 10:00 to 10:05 becomes 10:00:00.001 to 10:02.
                foreach (var range in plan.Plans.Select(i => i.Source.Range))
                {
                    foreach (EventMarker evtMarker in src.EventMarkers)
                    {
                        EventMarker clonedMarker = (new EventMarker(evtMarker));

                        var evtRange = new Range<DateTime>(clonedMarker.Begin, clonedMarker.End);
                        var srange = evtRange.Clamp(range);
                        if (srange != null)
                        {
                            if (srange.Min == range.Min)
                            {
                                clonedMarker.Begin = srange.Min + TimeSpan.FromMilliseconds(1);
                            }
                            else
                            {
                                clonedMarker.Begin = srange.Min;
                            }
                            
                            if (srange.Max == range.Max)
                            {
                                clonedMarker.End = srange.Max - TimeSpan.FromMilliseconds(1);
                            }
                            else
                            {
                                clonedMarker.End = srange.Max;
                            }

                            clonedMarker.EntityStatus = EntityStatus.Separated;
                            dst.EventMarkers.Add(clonedMarker);
                        }
                    }
                }

                // Notes that are blank or whitespace are skipped. The others have their tokens
                // expanded with the interval's index and bounds, and are placed 1 ms inside the
                // interval's start or end.
                for (int i = 0; i < plan.Plans.Count; i++)
                {
                    ReductionInterval r = plan.Plans[i].Source;

                    if (!string.IsNullOrWhiteSpace(r.StartNote))
                    {
                        string myStartNote = HandleNoteTokens(r.StartNote, i, r.Range.Min, r.Range.Max);
                        EventMarker mark = new EventMarker(
                            Zendeza.Infrastructure.EegCommon.Events.EventMarkerDefinitionPredefined.DefinitionNote,
                            r.Range.Min + TimeSpan.FromMilliseconds(1),
                            myStartNote);

                        mark.EntityStatus = EntityStatus.Separated;
                        dst.EventMarkers.Add(mark);
                    }

                    if (!string.IsNullOrWhiteSpace(r.EndNote))
                    {
                        string myEndNote = HandleNoteTokens(r.EndNote, i, r.Range.Min, r.Range.Max);
                        EventMarker mark = new EventMarker(
                            Zendeza.Infrastructure.EegCommon.Events.EventMarkerDefinitionPredefined.DefinitionNote,
                            r.Range.Max - TimeSpan.FromMilliseconds(1),
                            myEndNote);

                        mark.EntityStatus = EntityStatus.Separated;
                        dst.EventMarkers.Add(mark);

                    }
                }

                dst.SaveChanges(false, false);
                ev.SaveChanges(false, false);

                return true;

            }
            finally
            {
                // All three contexts are disposed here whether the method returns or throws.
                if (src != null)
                {
                    src.Dispose();
                }
                if (dst != null)
                {
                    dst.Dispose();
                }
                if (ev != null)
                {
                    ev.Dispose();
                }
                LOG.Trace("End");
            }
        }

        public override bool UpdateVideoPointers(EegFilePlan plan)
        {
            LOG.Trace("Begin");

            // The file numbers are read from the destination header that ExecuteEegPlan wrote.
            // Their count must equal the total number of video plans, or the method throws.
            List<int> fileIds = Zendeza.Data.Eeg.EegHeader.ReadVideoFileNumbers(plan.DestinationEegPath);

            IEnumerable<VideoPlan> videoIds = plan.Plans.SelectMany(s => s.VideoPlans);
            if (fileIds.Count != videoIds.Count())
            {
                throw VideoStructureInvalid();
            }

            List<int> vfileIds = new List<int>();
            // DestinationId values are taken in interval order and then in each interval's video
            // order, and they replace the header's numbers position by position.
            foreach (VideoPlan t in videoIds)
            {
                vfileIds.Add(t.DestinationId);
            }

            Zendeza.Data.Eeg.EegHeader.WriteVideoFileNumbers(plan.DestinationEegPath, vfileIds);

            LOG.Trace("End");
            return true;
        }


        #endregion

        #endregion
    }
}
