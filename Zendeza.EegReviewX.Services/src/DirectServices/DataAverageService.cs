/*
 * Finds analog trigger pulses in raw EEG samples, averages filtered EEG windows around chosen
 * trigger times, and writes the average out as a new EEG file. The constructor takes the trace
 * data service, sampling frequency, active electrodes and notch frequency for one window, and
 * every method works from these. FindAnalogTriggersAsync scans raw data in one-minute segments and
 * returns trigger times per channel index. GetAveragedRawData first initializes the shared filter
 * bank. It then fetches, optionally cleans, filters, rectifies and screens each trigger window,
 * and sums the accepted windows before dividing. ExportToEeg takes that average and its counts and
 * saves them with a copied header into a temporary file.
 */
using Zendeza.Data.Eeg4;
using Zendeza.Domain.Core.Common.Types;
using Zendeza.Domain.Core.Entities;
using Zendeza.Domain.Entities;
using Zendeza.Domain.Types;
using Zendeza.EegReviewX.Services.Services;
using Zendeza.Framework.Filtering;
using Zendeza.Framework.Filtering.Types;
using Zendeza.Framework.Utility;
using Zendeza.Infrastructure.EegCommon.Events;
using Zendeza.Services.Common;
using Zendeza.Services.Settings;
using Zendeza.Services.Settings.Objects;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Zendeza.EegReviewX.Services.DirectServices
{
    public class DataAverageService
    {
        private readonly EegService eegService;
        private readonly TraceDataService traceDataService;
        /// <summary>
        /// Re-initialized on every GetAveragedRawData call, with one setting per active electrode;
        /// its TotalFiltersSettlingTime widens each fetched window so that filter start-up happens
        /// before the kept data.
        /// </summary>
        private readonly MultiLineFilterBank preProcessingMultiLineFilterBank;
        public double NotchFilterFrequency { get; set; }
        private NotchType notchType;
        private readonly List<Electrode> activeElectrodes;
        private readonly int samplingFrequency;
        /// <summary>
        /// Passed back into GetDecodedData for every trigger so the call can reuse the previous
        /// buffers; it holds the most recently fetched window between calls.
        /// </summary>
        private List<double[]> dataCache;

        /// <summary>
        /// Sampling frequency, active electrodes and notch frequency are read once here, so this
        /// instance keeps using these values even if the settings or connection change later.
        /// </summary>
        public DataAverageService(EegService eegService, int windowId)
        {
            this.eegService = eegService;
            traceDataService = eegService.GetTraceDataService(windowId);
            preProcessingMultiLineFilterBank = new MultiLineFilterBank();
            var systemSettings = IocServiceContainer.GetService<ISettingsService>().GetSetting<OptionsSystemSettings>();
            NotchFilterFrequency = systemSettings.NotchFilterFrequency;
            samplingFrequency = eegService.GetMultiExamInfoTrace().MainSamplingFrequency;
            activeElectrodes = eegService.ConnectService.GetConnect().ActiveElectrodes;
        }

        /// <summary>
        /// Returns trigger times keyed by active-electrode index; a key exists only for channels
        /// with at least one detected trigger. A null interval list is replaced by all sections of
        /// the recording.
        /// </summary>
        public async Task<SortedDictionary<int, List<DateTime>>> FindAnalogTriggersAsync(List<Interval> intervals, IProgress<int> progress, CancellationToken cancellationToken)
        {
            return await Task.Factory.StartNew(() =>
            {
                Stopwatch sw = Stopwatch.StartNew();
                SortedDictionary<int, List<DateTime>> analogTriggerPositions = new SortedDictionary<int, List<DateTime>>();
                TimeSpan segmentDuration = TimeSpan.FromMinutes(1.0);
                if (intervals == null)
                {
                    var sections = eegService.SectionService.GetAllSections();
                    intervals = sections.Select(s=>new Interval(s.StartTime, s.EndTime)).ToList();
                }
                // The sum of all interval lengths, used only as the denominator for progress.
                TimeSpan totalTargetInterval = TimeSpan.FromTicks(intervals.Sum(i=>i.Duration.Ticks));
                TimeSpan totalElapsedTimeInterval = TimeSpan.Zero;
                // These two histories per channel carry over from one segment and interval to the
                // next, so a pulse split across a segment boundary is still found; starting them
                // at LogicGnd keeps the first samples from matching.
                var previousLineValues = new int[activeElectrodes.Count];
                var lowerValuesBeforePrevious = new int[activeElectrodes.Count];
                for (int i = 0; i < activeElectrodes.Count; i++)
                {
                    previousLineValues[i] = lowerValuesBeforePrevious[i] = activeElectrodes[i].LogicGnd;
                }

                foreach (var interval in intervals)
                {
                    if (cancellationToken.IsCancellationRequested)
                    {
                        // Cancelling reports 100 and stops; the triggers found so far are still
                        // returned.
                        progress?.Report(100);
                        break;
                    }

                    DateTime segmentStart = interval.Start;
                    while (true)
                    {
                        // The last segment is cut at the interval end: a 2.5-minute interval gives
                        // 1, 1 and 0.5 minutes, while a 2-minute interval ends with a zero-length
                        // segment that is skipped.
                        TimeSpan actualSegmentDuration = segmentStart + segmentDuration <= interval.End ? segmentDuration : interval.End - segmentStart;
                        if (actualSegmentDuration > TimeSpan.Zero)
                        {
                            if (cancellationToken.IsCancellationRequested)
                            {
                                progress?.Report(100);
                                // This break leaves only the segment loop; the outer loop checks
                                // the token again and stops before the next interval.
                                break;
                            }
                            List<int[]> rawData = traceDataService.GetRawData(segmentStart, actualSegmentDuration);
                            for (int traceIndex = 0; traceIndex < activeElectrodes.Count; traceIndex++)
                            {
                                var electrode = activeElectrodes[traceIndex];
                                var maxLogic = electrode.LogicMax;
                                // Integer truncation: a LogicMax of 1000 gives a threshold of 900.
                                var maxLogicAt90Percent = (int)(maxLogic * 0.9);
                                var traceRawData = rawData[traceIndex];
                                for (int j = 0; j < traceRawData.Length; j++)
                                {
                                    // A trigger is a single sample at exactly LogicMax with
                                    // samples below 90% on both sides. Its time is that of sample
                                    // j-1, so when j is 0 the pulse sample came from the previous
                                    // segment and lies one sample before segmentStart.
                                    if (previousLineValues[traceIndex] == maxLogic && lowerValuesBeforePrevious[traceIndex] < maxLogicAt90Percent && traceRawData[j] < maxLogicAt90Percent)
                                    {
                                        if (!analogTriggerPositions.ContainsKey(traceIndex))
                                        {
                                            analogTriggerPositions[traceIndex] = new List<DateTime>();
                                        }
                                        DateTime foundTriggerPosition = segmentStart + (j - 1).ToTimeSpan(samplingFrequency);
                                        analogTriggerPositions[traceIndex].Add(foundTriggerPosition);
                                    }

                                    // The history shifts only after the test, so the current
                                    // sample is next compared as the "previous" one.
                                    lowerValuesBeforePrevious[traceIndex] = previousLineValues[traceIndex];
                                    previousLineValues[traceIndex] = traceRawData[j];
                                }
                            }

                            totalElapsedTimeInterval += actualSegmentDuration;
                            // The check on the total guards against dividing by zero when all
                            // intervals are empty.
                            if (progress != null && totalTargetInterval.Ticks > 0)
                            {
                                progress.Report((int)(100.0 * totalElapsedTimeInterval.Ticks / totalTargetInterval.Ticks));
                            }
                        }

                        // A segment shorter than a full minute means the interval end has been
                        // reached.
                        if (actualSegmentDuration < segmentDuration)
                        {
                            break;
                        }

                        segmentStart += segmentDuration;
                    }
                }

                return analogTriggerPositions;
            });
        }

        /// <summary>
        /// Returns the per-channel average, the accepted triggers and the rejected triggers. An
        /// empty trigger array gives a null average, and a null array throws.
        /// </summary>
        public async Task<Tuple<List<double[]>, List<DateTime>, List<DateTime>>> GetAveragedRawData(DateTime[] triggerArray, TimeSpan preTriggerInterval, TimeSpan postTriggerInterval, bool suppressAnalogTriggerArtifact, decimal highPassFilter, decimal lowPassFilter, bool applyNotchFilter, bool applyRectify, bool applyRejection, double rejectionThreshold, List<string> selectedRejectionChannels, int analogTriggeChannelIndex, IProgress<int> progress, CancellationToken cancellationToken)
        {
            if (triggerArray == null)
            {
                throw new ArgumentNullException(nameof(triggerArray));
            }

            var stopwath = Stopwatch.StartNew();
            var averagedTriggers = new List<DateTime>();
            var rejectedTriggers = new List<DateTime>();
            if (triggerArray.Length == 0)
            {
                progress?.Report(100);
                return new Tuple<List<double[]>, List<DateTime>, List<DateTime>>(null, averagedTriggers, rejectedTriggers);
            }

            // The window spans pre plus post interval plus one sample period, rounded to ticks
            // (10,000,000 per second). At 500 Hz that adds 20,000 ticks, or 2 ms, so 100 ms pre
            // and 400 ms post give 502 ms.
            TimeSpan duration = postTriggerInterval + preTriggerInterval + TimeSpan.FromTicks((long)(10_000_000.0 / samplingFrequency + 0.5));
            // This sample count sizes each per-channel accumulator, so every filtered line added
            // into it must be no longer than this.
            long interpolatedData = duration.ToSamples(samplingFrequency);
            List<double[]> averagedRawData = new List<double[]>();
            for (var i = 0; i < activeElectrodes.Count; i++)
            {
                averagedRawData.Add(new double[interpolatedData]);
            }

            // Every electrode gets the same IIR band-pass and notch setting; the decimal cut-offs
            // are converted to double here.
            var channelFilterSettings = activeElectrodes.Select(electrode => new FilterBankSetting(samplingFrequency, FilterType.Iir, (double)lowPassFilter, (double)highPassFilter, NotchFilterFrequency, notchType, applyNotchFilter)).ToList();
            preProcessingMultiLineFilterBank.Initialize(channelFilterSettings);
            await Task.Factory.StartNew(() =>
            {
                for (int i = 0; i < triggerArray.Length; i++)
                {
                    if (cancellationToken.IsCancellationRequested)
                    {
                        progress?.Report(100);
                        break;
                    }

                    bool rejected = false;
                    // The fetch starts earlier by the filters' settling time and is longer by the
                    // same amount, so ProcessWithSettlingTime can settle its filters on data
                    // before the window.
                    dataCache = traceDataService.GetDecodedData(triggerArray[i] - preTriggerInterval - preProcessingMultiLineFilterBank.TotalFiltersSettlingTime, duration + preProcessingMultiLineFilterBank.TotalFiltersSettlingTime, dataCache);
                    
                    if (suppressAnalogTriggerArtifact)
                    {
                        // The trigger's sample index in the fetched buffer is the pre-trigger
                        // interval plus settling time. On the trigger channel only, that sample is
                        // replaced by the mean of its two neighbours to flatten the one-sample
                        // pulse before filtering.
                        int analogPosition = (int)(preTriggerInterval + preProcessingMultiLineFilterBank.TotalFiltersSettlingTime).ToSamples(samplingFrequency);
                        foreach (var lineData in dataCache)
                        {
                            if (dataCache.IndexOf(lineData) == analogTriggeChannelIndex)
                            {
                                lineData[analogPosition] = (lineData[analogPosition - 1] + lineData[analogPosition + 1]) / 2.0;
                            }
                        }
                    }
                    
                    var filterBankOutput = preProcessingMultiLineFilterBank.ProcessWithSettlingTime(dataCache);

                    // Rectification works in place on the filter output, so both rejection and
                    // averaging see absolute values.
                    if (applyRectify)
                    {
                        foreach (var filteredData in filterBankOutput)
                        {
                            for (int j = 0; j < filteredData.Length; j++)
                            {
                                if (filteredData[j] < 0)
                                {
                                    filteredData[j] = -filteredData[j];
                                }
                            }
                        }
                    }

                    // A trigger is rejected when any sample on a selected channel, matched by
                    // NotInvertingInputLabel and never the trigger channel, lies outside
                    // ±threshold. With a threshold of 100, a sample of -120 rejects it. The inner
                    // break ends only that channel's scan.
                    if (applyRejection)
                    {
                        foreach (var filteredData in filterBankOutput)
                        {
                            var channelIndex = filterBankOutput.IndexOf(filteredData);
                            if (channelIndex != analogTriggeChannelIndex && selectedRejectionChannels.Contains(activeElectrodes[channelIndex].NotInvertingInputLabel))
                            {
                                for (int j = 0; j < filteredData.Length; j++)
                                {
                                    if (filteredData[j] < -rejectionThreshold || filteredData[j] > rejectionThreshold)
                                    {
                                        rejected = true;
                                        break;
                                    }
                                }
                            }
                        }
                    }

                    // Rejected windows add nothing to the sums and are only listed.
                    if (rejected)
                    {
                        rejectedTriggers.Add(triggerArray[i]);
                    }
                    else
                    {
                        for (int j = 0; j < filterBankOutput.Count; j++)
                        {
                            var filteredData = filterBankOutput[j];
                            var averageRawData = averagedRawData[j];
                            for (int k = 0; k < filteredData.Length; k++)
                            {
                                averageRawData[k] += filteredData[k];
                            }
                        }

                        averagedTriggers.Add(triggerArray[i]);
                    }

                    progress?.Report((int)(100.0 * (i + 1) / triggerArray.Length));
                }

                // The sums become means by dividing by the accepted count. If every trigger was
                // rejected, zero-filled arrays are returned instead of null.
                if (averagedTriggers.Count > 0)
                {
                    var triggerCount = (double)averagedTriggers.Count;
                    for (int j = 0; j < averagedRawData.Count; j++)
                    {
                        var averageRawData = averagedRawData[j];
                        for (int k = 0; k < averageRawData.Length; k++)
                        {
                            averageRawData[k] /= triggerCount;
                        }
                    }
                }
            });

            return new Tuple<List<double[]>, List<DateTime>, List<DateTime>>(averagedRawData, averagedTriggers, rejectedTriggers);
        }

        /// <summary>
        /// The average passed in must not be null, which is the case GetAveragedRawData returns for
        /// an empty trigger list.
        /// </summary>
        public void ExportToEeg(List<double[]> averagedRawData, TimeSpan preTriggerInterval, TimeSpan postTriggerInterval, int averagedTriggersCount, int rejectedTriggersCount, string analysisTitle, decimal outputWindow, bool applyWindowToPolygraphic)
        {
            DateTime date = eegService.GetMultiExamInfoTrace().RecordingDate;

            var originalFile = eegService.EegFilePaths.First();
            // The last four characters of the first EEG path are dropped and "temp.trc" is
            // appended, so "rec.trc" becomes "rectemp.trc".
            var tempFile = originalFile.Substring(0, originalFile.Length - 4) + "temp.trc";
            var target = (EegFileContext4)new EegFileContext4(originalFile).CreateDuplicatedHeader(tempFile);

            target.CreateNewSerializerForDataAverage(outputWindow, applyWindowToPolygraphic);
            // The averaged samples are appended after the copied header at the end of the stream.
            target.Stream.Seek(0L, SeekOrigin.End);
            target.AppendDecodedData(averagedRawData);
            // The copied markers are cleared, and two notes are placed at recording date plus
            // pre-trigger interval, which is the trigger position in the averaged data.
            target.EventMarkers.Clear();
            target.EventMarkers.Add(new EventMarker(EventMarkerDefinitionPredefined.DefinitionNote, date + preTriggerInterval, analysisTitle)
            {
                EntityStatus = EntityStatus.New
            });
            target.EventMarkers.Add(new EventMarker(EventMarkerDefinitionPredefined.DefinitionNote, date + preTriggerInterval, string.Format("Averaged {0}{1}Rejected {2}", averagedTriggersCount, Environment.NewLine, rejectedTriggersCount))
            {
                EntityStatus = EntityStatus.New
            });
            // Pre- and post-trigger intervals are stored as whole milliseconds, truncated.
            target.Average = new AverageInfo
            {
                AveragedTriggers = averagedTriggersCount,
                AveragedFiles = 1,
                PreTriggerInterval = (int)preTriggerInterval.TotalMilliseconds,
                PostTriggerInterval = (int)postTriggerInterval.TotalMilliseconds,
                AverageType = AverageType.Normal,
                EntityStatus = EntityStatus.New,
                CreatedBy = IocServiceContainer.GetService<UserManagerService>().Username,
                CreatedDate = DateTime.UtcNow
            };
            target.SaveChanges();
            // The file is saved and disposed before listeners are told about it, so they receive a
            // finished file.
            target.Dispose();
            eegService.OnCreatedDataAverage(tempFile, analysisTitle);
        }
    }
}
