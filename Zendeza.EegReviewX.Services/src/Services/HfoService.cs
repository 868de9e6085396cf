/*
 * Turns user-created event markers over chosen time intervals into per-minute rate statistics for
 * selected montage lines. Process fetches markers for each interval, keeps those created by the
 * listed users, splits them into four lists by event definition ID and sums the interval lengths.
 * For each requested EEG line it then keeps the markers whose electrode pair matches the line and
 * hands them to ProcessLine. ProcessLine runs each configured statistic through a static table of
 * strategy objects. Each strategy counts events, in some cases only those that do or do not
 * overlap (via Intersect) an event of another kind, and divides the count by the total minutes.
 */
using Common.Logging;
using Zendeza.Domain.Entities;
using Zendeza.Domain.Types;
using Zendeza.Infrastructure.EegCommon.Events;
using Zendeza.Services.Settings.Objects;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zendeza.EegReviewX.Services.Services
{
    public class HfoService
    {
        /// <summary>
        /// Logger named "filelogger", written to only when Process catches an exception.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger("filelogger");
        /// <summary>
        /// Supplies the per-window montage service and the event service; Process calls it for the
        /// montage and for each interval's markers.
        /// </summary>
        private readonly EegService visitService;

        public HfoService(EegService visitService)
        {
            this.visitService = visitService;
        }

        /// <summary>
        /// Derivations are indices into the montage's lines, and intervals are (start, end) pairs.
        /// Returns one entry per EEG line in derivation order, so a repeated index yields a
        /// repeated entry and non-EEG lines yield none. If an exception is thrown, only the entries
        /// added before it are returned.
        /// </summary>
        public List<HfoAnalysisData> Process(EegHfoStatisticsSetting setting, int windowId, Guid montageID, List<int> derivations, List<Tuple<DateTime, DateTime>> processingIntervals, List<string> users)
        {
            List<HfoAnalysisData> result = new List<HfoAnalysisData>();
            // Runs before the try block, so a failure to get the montage or its lines reaches the
            // caller instead of being logged.
            List<MontageLine> montageLines = this.visitService.GetMontageService(windowId).GetMontage(montageID).MontageLines;
            try
            {
                List<EventMarker> allSpikes = new List<EventMarker>();
                List<EventMarker> allGammas = new List<EventMarker>();
                List<EventMarker> allRipples = new List<EventMarker>();
                List<EventMarker> allFastRipples = new List<EventMarker>();
                // Sum of the interval lengths, not the span from first start to last end.
                // Intervals 10:00–10:05 and 10:20–10:30 give 15 minutes, and overlapping intervals
                // are counted twice.
                TimeSpan fullInterval = TimeSpan.Zero;
                foreach (var interval in processingIntervals)
                {
                    var events = this.visitService.EventService.GetEventsByInterval(montageID, interval.Item1, interval.Item2 - interval.Item1);
                    // Keeps only markers whose CreatedBy is in the users list. An empty list
                    // leaves nothing, so every rate is zero when the total time is positive.
                    events = events.FindAll(m => users.Contains(m.CreatedBy));
                    // Guid.Parse runs once per marker tested. Markers whose definition ID matches
                    // none of the four constants are dropped.
                    allSpikes.AddRange(events.FindAll(m => m.EventDefinition.ID == Guid.Parse(Zendeza.Infrastructure.EegCommon.Events.EventMarkerDefinitionGuids.HfoSpike)));
                    allGammas.AddRange(events.FindAll(m => m.EventDefinition.ID == Guid.Parse(Zendeza.Infrastructure.EegCommon.Events.EventMarkerDefinitionGuids.HfoGamma)));
                    allRipples.AddRange(events.FindAll(m => m.EventDefinition.ID == Guid.Parse(Zendeza.Infrastructure.EegCommon.Events.EventMarkerDefinitionGuids.HfoRipple)));
                    allFastRipples.AddRange(events.FindAll(m => m.EventDefinition.ID == Guid.Parse(Zendeza.Infrastructure.EegCommon.Events.EventMarkerDefinitionGuids.HfoFastRipple)));
                    // Added after the marker lists, so the total covers exactly the intervals
                    // whose markers were gathered.
                    fullInterval = fullInterval.Add(interval.Item2 - interval.Item1);
                }

                foreach (var derivation in derivations)
                {
                    // Checks only the upper bound. A negative index still throws from the list
                    // indexer, and both cases land in the catch below.
                    if (derivation >= montageLines.Count)
                    {
                        throw new ArgumentOutOfRangeException("derivation index out of montage lines count");
                    }
                    var montageLine = montageLines[derivation];
                    // Lines of any other channel type are skipped without adding an entry.
                    if (montageLine.ChannelType == ChannelType.Eeg)
                    {
                        // A marker belongs to the line when its first and second electrode IDs
                        // equal the line's in the same positions, so a marker with the pair
                        // reversed does not match. The same test is used for all four categories.
                        var spikes = allSpikes.FindAll(m => m.InvNotInvElectrodeIDs.Item1 == montageLine.InvNotInvElectrodeIDs.Item1 && m.InvNotInvElectrodeIDs.Item2 == montageLine.InvNotInvElectrodeIDs.Item2);
                        var gammas = allGammas.FindAll(m => m.InvNotInvElectrodeIDs.Item1 == montageLine.InvNotInvElectrodeIDs.Item1 && m.InvNotInvElectrodeIDs.Item2 == montageLine.InvNotInvElectrodeIDs.Item2);
                        var ripples = allRipples.FindAll(m => m.InvNotInvElectrodeIDs.Item1 == montageLine.InvNotInvElectrodeIDs.Item1 && m.InvNotInvElectrodeIDs.Item2 == montageLine.InvNotInvElectrodeIDs.Item2);
                        var fastRipples = allFastRipples.FindAll(m => m.InvNotInvElectrodeIDs.Item1 == montageLine.InvNotInvElectrodeIDs.Item1 && m.InvNotInvElectrodeIDs.Item2 == montageLine.InvNotInvElectrodeIDs.Item2);

                        // Labels the entry with the line's derivation label and attaches one
                        // (type, value) pair per configured statistic.
                        HfoAnalysisData analysisData = new HfoAnalysisData()
                        {
                            Derivation = montageLine.LabelDerivation,
                            AnalysisElementList = ProcessLine(setting, spikes, gammas, ripples, fastRipples, fullInterval)
                        };
                        result.Add(analysisData);
                    }
                }

            }
            catch (Exception ex)
            {
                // The full exception text goes only to the log. The caller gets a list that may be
                // empty or partial, with no failure flag.
                log.Warn("Process failed: " + ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// Shared by all instances and calls. The strategy classes hold no fields, so one object
        /// per type serves every line. A type missing from the table makes the lookup in
        /// ProcessLine throw, and Process catches that.
        /// </summary>
        static Dictionary<HfoStatisticAnalysisType, IHfoAnalysisProcessStrategy> hfoAnalysisProcessStrategies = new Dictionary<HfoStatisticAnalysisType, IHfoAnalysisProcessStrategy>()
        {
            {HfoStatisticAnalysisType.R_min, new R_min() },
            {HfoStatisticAnalysisType.RwSp_min, new RwSp_min() },
            {HfoStatisticAnalysisType.RoutSp_min, new RoutSp_min() },
            {HfoStatisticAnalysisType.FR_min, new FR_min() },
            {HfoStatisticAnalysisType.FRwSp_min, new FRwSp_min() },
            {HfoStatisticAnalysisType.FRoutSp_min, new FRoutSp_min() },
            {HfoStatisticAnalysisType.FRwSpwR_min, new FRwSpwR_min() },
            {HfoStatisticAnalysisType.FRwSpoutR_min, new FRwSpoutR_min() },
            {HfoStatisticAnalysisType.Sp_min, new Sp_min() },
            {HfoStatisticAnalysisType.SpwR_min, new SpwR_min() },
            {HfoStatisticAnalysisType.SpwFR_min, new SpwFR_min() },
            {HfoStatisticAnalysisType.RwSpoutFR_min, new RwSpoutFR_min() },
            {HfoStatisticAnalysisType.RoutSpoutFR_min, new RoutSpoutFR_min() },
            {HfoStatisticAnalysisType.RoutFR_min, new RoutFR_min() },
            {HfoStatisticAnalysisType.FRoutR_min, new FRoutR_min() },
            {HfoStatisticAnalysisType.FRoutSpoutR_min, new FRoutSpoutR_min() },
        };

        /// <summary>
        /// Builds one (type, value) pair per entry in setting.ProcessingList, in list order. A
        /// repeated type is computed again, and an empty list gives an empty result. The capacity
        /// is set to that count up front.
        /// </summary>
        List<Tuple<HfoStatisticAnalysisType, decimal>> ProcessLine(EegHfoStatisticsSetting setting, List<EventMarker> spikes, List<EventMarker> gammas, List<EventMarker> ripples, List<EventMarker> fastRipples, TimeSpan interval)
        {
            List<Tuple<HfoStatisticAnalysisType, decimal>> result = new List<Tuple<HfoStatisticAnalysisType, decimal>>(setting.ProcessingList.Count);
            foreach (var processStrategyType in setting.ProcessingList)
            {
                // The dictionary indexer throws KeyNotFoundException for a type with no strategy,
                // which ends processing of every remaining line.
                result.Add(new Tuple<HfoStatisticAnalysisType, decimal>(processStrategyType, hfoAnalysisProcessStrategies[processStrategyType].Process(spikes, gammas, ripples, fastRipples, interval)));
            }

            return result;
        }

        #region Analysis algorithms

        /// <summary>
        /// Each strategy gets one line's four marker lists and the summed interval, and returns
        /// events per minute as a decimal.
        /// </summary>
        interface IHfoAnalysisProcessStrategy
        {
            decimal Process(List<EventMarker> spikes, List<EventMarker> gammas, List<EventMarker> ripples, List<EventMarker> fastRipples, TimeSpan interval);
        }

        /// <summary>
        /// Ripple count per minute. For example, 6 ripples over a 15-minute total give 6 / 15 =
        /// 0.4.
        /// </summary>
        private class R_min : IHfoAnalysisProcessStrategy
        {
            decimal IHfoAnalysisProcessStrategy.Process(List<EventMarker> spikes, List<EventMarker> gammas, List<EventMarker> ripples, List<EventMarker> fastRipples, TimeSpan interval)
            {
                // Guards against dividing by zero when there are no intervals or they sum to zero.
                // A negative total also yields zero. Every strategy repeats this check.
                if (interval <= TimeSpan.Zero)
                {
                    return decimal.Zero;
                }
                // TotalMinutes is a double, and the cast makes the division a decimal one, so
                // fractional rates are kept.
                return ripples.Count / (decimal)interval.TotalMinutes;
            }
        }

        /// <summary>
        /// Counts ripples that overlap at least one spike. A ripple overlapping several spikes
        /// still counts once, because Find stops at the first match.
        /// </summary>
        private class RwSp_min : IHfoAnalysisProcessStrategy
        {
            decimal IHfoAnalysisProcessStrategy.Process(List<EventMarker> spikes, List<EventMarker> gammas, List<EventMarker> ripples, List<EventMarker> fastRipples, TimeSpan interval)
            {
                if (interval <= TimeSpan.Zero)
                {
                    return decimal.Zero;
                }
                int matchesCount = 0;
                foreach (var ripple in ripples)
                {
                    // Find returns the first marker for which the ripple's Intersect is true, or
                    // null if there is none. Only whether it is null matters here.
                    if (spikes.Find(e => ripple.Intersect(e)) != null)
                    {
                        matchesCount++;
                    }
                }
                return matchesCount / (decimal)interval.TotalMinutes;
            }
        }

        /// <summary>
        /// Counts ripples that overlap no spike. Together with RwSp_min, every ripple is counted
        /// exactly once, so the two rates add up to R_min.
        /// </summary>
        private class RoutSp_min : IHfoAnalysisProcessStrategy
        {
            decimal IHfoAnalysisProcessStrategy.Process(List<EventMarker> spikes, List<EventMarker> gammas, List<EventMarker> ripples, List<EventMarker> fastRipples, TimeSpan interval)
            {
                if (interval <= TimeSpan.Zero)
                {
                    return decimal.Zero;
                }
                int matchesCount = 0;
                foreach (var ripple in ripples)
                {
                    if (spikes.Find(e => ripple.Intersect(e)) == null)
                    {
                        matchesCount++;
                    }
                }
                return matchesCount / (decimal)interval.TotalMinutes;
            }
        }

        /// <summary>
        /// Fast-ripple count per minute, with no overlap test.
        /// </summary>
        private class FR_min : IHfoAnalysisProcessStrategy
        {
            decimal IHfoAnalysisProcessStrategy.Process(List<EventMarker> spikes, List<EventMarker> gammas, List<EventMarker> ripples, List<EventMarker> fastRipples, TimeSpan interval)
            {
                if (interval <= TimeSpan.Zero)
                {
                    return decimal.Zero;
                }
                return fastRipples.Count / (decimal)interval.TotalMinutes;
            }
        }

        /// <summary>
        /// Counts fast ripples that overlap at least one spike, each counted once however many
        /// spikes it touches.
        /// </summary>
        private class FRwSp_min : IHfoAnalysisProcessStrategy
        {
            decimal IHfoAnalysisProcessStrategy.Process(List<EventMarker> spikes, List<EventMarker> gammas, List<EventMarker> ripples, List<EventMarker> fastRipples, TimeSpan interval)
            {
                if (interval <= TimeSpan.Zero)
                {
                    return decimal.Zero;
                }
                int matchesCount = 0;
                foreach (var fastRipple in fastRipples)
                {
                    if (spikes.Find(e => fastRipple.Intersect(e)) != null)
                    {
                        matchesCount++;
                    }
                }
                return matchesCount / (decimal)interval.TotalMinutes;
            }
        }

        /// <summary>
        /// Counts fast ripples that overlap no spike, the complement of FRwSp_min over the same
        /// fast-ripple list.
        /// </summary>
        private class FRoutSp_min : IHfoAnalysisProcessStrategy
        {
            decimal IHfoAnalysisProcessStrategy.Process(List<EventMarker> spikes, List<EventMarker> gammas, List<EventMarker> ripples, List<EventMarker> fastRipples, TimeSpan interval)
            {
                if (interval <= TimeSpan.Zero)
                {
                    return decimal.Zero;
                }
                int matchesCount = 0;
                foreach (var fastRipple in fastRipples)
                {
                    if (spikes.Find(e => fastRipple.Intersect(e)) == null)
                    {
                        matchesCount++;
                    }
                }
                return matchesCount / (decimal)interval.TotalMinutes;
            }
        }

        /// <summary>
        /// Counts fast ripples that overlap both a spike and a ripple. The ripple search runs only
        /// when a spike was found, because &amp;&amp; short-circuits.
        /// </summary>
        private class FRwSpwR_min : IHfoAnalysisProcessStrategy
        {
            decimal IHfoAnalysisProcessStrategy.Process(List<EventMarker> spikes, List<EventMarker> gammas, List<EventMarker> ripples, List<EventMarker> fastRipples, TimeSpan interval)
            {
                if (interval <= TimeSpan.Zero)
                {
                    return decimal.Zero;
                }
                int matchesCount = 0;
                foreach (var fastRipple in fastRipples)
                {
                    if (spikes.Find(e => fastRipple.Intersect(e)) != null &&
                        ripples.Find(e => fastRipple.Intersect(e)) != null)
                    {
                        matchesCount++;
                    }
                }
                return matchesCount / (decimal)interval.TotalMinutes;
            }
        }

        /// <summary>
        /// Counts fast ripples that overlap a spike but no ripple. This, FRwSpwR_min and
        /// FRoutSp_min split the fast ripples into three disjoint groups, so the three counts add
        /// up to FR_min's count.
        /// </summary>
        private class FRwSpoutR_min : IHfoAnalysisProcessStrategy
        {
            decimal IHfoAnalysisProcessStrategy.Process(List<EventMarker> spikes, List<EventMarker> gammas, List<EventMarker> ripples, List<EventMarker> fastRipples, TimeSpan interval)
            {
                if (interval <= TimeSpan.Zero)
                {
                    return decimal.Zero;
                }
                int matchesCount = 0;
                foreach (var fastRipple in fastRipples)
                {
                    if (spikes.Find(e => fastRipple.Intersect(e)) != null &&
                        ripples.Find(e => fastRipple.Intersect(e)) == null)
                    {
                        matchesCount++;
                    }
                }
                return matchesCount / (decimal)interval.TotalMinutes;
            }
        }

        /// <summary>
        /// Spike count per minute.
        /// </summary>
        private class Sp_min : IHfoAnalysisProcessStrategy
        {
            decimal IHfoAnalysisProcessStrategy.Process(List<EventMarker> spikes, List<EventMarker> gammas, List<EventMarker> ripples, List<EventMarker> fastRipples, TimeSpan interval)
            {
                if (interval <= TimeSpan.Zero)
                {
                    return decimal.Zero;
                }
                return spikes.Count / (decimal)interval.TotalMinutes;
            }
        }

        /// <summary>
        /// Iterates spikes, so it counts spikes that overlap a ripple, with the spike as the
        /// Intersect receiver. This can differ from RwSp_min: one spike overlapping two ripples
        /// gives 1 here and 2 there.
        /// </summary>
        private class SpwR_min : IHfoAnalysisProcessStrategy
        {
            decimal IHfoAnalysisProcessStrategy.Process(List<EventMarker> spikes, List<EventMarker> gammas, List<EventMarker> ripples, List<EventMarker> fastRipples, TimeSpan interval)
            {
                if (interval <= TimeSpan.Zero)
                {
                    return decimal.Zero;
                }
                int matchesCount = 0;
                foreach (var spike in spikes)
                {
                    if (ripples.Find(e => spike.Intersect(e)) != null)
                    {
                        matchesCount++;
                    }
                }
                return matchesCount / (decimal)interval.TotalMinutes;
            }
        }

        /// <summary>
        /// Counts spikes that overlap at least one fast ripple, each spike once.
        /// </summary>
        private class SpwFR_min : IHfoAnalysisProcessStrategy
        {
            decimal IHfoAnalysisProcessStrategy.Process(List<EventMarker> spikes, List<EventMarker> gammas, List<EventMarker> ripples, List<EventMarker> fastRipples, TimeSpan interval)
            {
                if (interval <= TimeSpan.Zero)
                {
                    return decimal.Zero;
                }
                int matchesCount = 0;
                foreach (var spike in spikes)
                {
                    if (fastRipples.Find(e => spike.Intersect(e)) != null)
                    {
                        matchesCount++;
                    }
                }
                return matchesCount / (decimal)interval.TotalMinutes;
            }
        }

        /// <summary>
        /// Counts ripples that overlap a spike but no fast ripple. The fast-ripple search runs only
        /// when a spike match was found.
        /// </summary>
        private class RwSpoutFR_min : IHfoAnalysisProcessStrategy
        {
            decimal IHfoAnalysisProcessStrategy.Process(List<EventMarker> spikes, List<EventMarker> gammas, List<EventMarker> ripples, List<EventMarker> fastRipples, TimeSpan interval)
            {
                if (interval <= TimeSpan.Zero)
                {
                    return decimal.Zero;
                }
                int matchesCount = 0;
                foreach (var ripple in ripples)
                {
                    if (spikes.Find(e => ripple.Intersect(e)) != null &&
                        fastRipples.Find(e => ripple.Intersect(e)) == null)
                    {
                        matchesCount++;
                    }
                }
                return matchesCount / (decimal)interval.TotalMinutes;
            }
        }

        /// <summary>
        /// Counts ripples that overlap neither a spike nor a fast ripple. The fast-ripple search is
        /// skipped as soon as a spike overlap is found.
        /// </summary>
        private class RoutSpoutFR_min : IHfoAnalysisProcessStrategy
        {
            decimal IHfoAnalysisProcessStrategy.Process(List<EventMarker> spikes, List<EventMarker> gammas, List<EventMarker> ripples, List<EventMarker> fastRipples, TimeSpan interval)
            {
                if (interval <= TimeSpan.Zero)
                {
                    return decimal.Zero;
                }
                int matchesCount = 0;
                foreach (var ripple in ripples)
                {
                    if (spikes.Find(e => ripple.Intersect(e)) == null &&
                        fastRipples.Find(e => ripple.Intersect(e)) == null)
                    {
                        matchesCount++;
                    }
                }
                return matchesCount / (decimal)interval.TotalMinutes;
            }
        }

        /// <summary>
        /// Counts ripples that overlap no fast ripple, regardless of spikes.
        /// </summary>
        private class RoutFR_min : IHfoAnalysisProcessStrategy
        {
            decimal IHfoAnalysisProcessStrategy.Process(List<EventMarker> spikes, List<EventMarker> gammas, List<EventMarker> ripples, List<EventMarker> fastRipples, TimeSpan interval)
            {
                if (interval <= TimeSpan.Zero)
                {
                    return decimal.Zero;
                }
                int matchesCount = 0;
                foreach (var ripple in ripples)
                {
                    if (fastRipples.Find(e => ripple.Intersect(e)) == null)
                    {
                        matchesCount++;
                    }
                }
                return matchesCount / (decimal)interval.TotalMinutes;
            }
        }

        /// <summary>
        /// Counts fast ripples that overlap no ripple, regardless of spikes. The overlap is tested
        /// with the fast ripple as the Intersect receiver.
        /// </summary>
        private class FRoutR_min : IHfoAnalysisProcessStrategy
        {
            decimal IHfoAnalysisProcessStrategy.Process(List<EventMarker> spikes, List<EventMarker> gammas, List<EventMarker> ripples, List<EventMarker> fastRipples, TimeSpan interval)
            {
                if (interval <= TimeSpan.Zero)
                {
                    return decimal.Zero;
                }
                int matchesCount = 0;
                foreach (var fastRipple in fastRipples)
                {
                    if (ripples.Find(e => fastRipple.Intersect(e)) == null)
                    {
                        matchesCount++;
                    }
                }
                return matchesCount / (decimal)interval.TotalMinutes;
            }
        }

        /// <summary>
        /// Counts fast ripples that overlap neither a spike nor a ripple. The ripple search runs
        /// only when no spike overlap was found.
        /// </summary>
        private class FRoutSpoutR_min : IHfoAnalysisProcessStrategy
        {
            decimal IHfoAnalysisProcessStrategy.Process(List<EventMarker> spikes, List<EventMarker> gammas, List<EventMarker> ripples, List<EventMarker> fastRipples, TimeSpan interval)
            {
                if (interval <= TimeSpan.Zero)
                {
                    return decimal.Zero;
                }
                int matchesCount = 0;
                foreach (var fastRipple in fastRipples)
                {
                    if (spikes.Find(e => fastRipple.Intersect(e)) == null &&
                        ripples.Find(e => fastRipple.Intersect(e)) == null)
                    {
                        matchesCount++;
                    }
                }
                return matchesCount / (decimal)interval.TotalMinutes;
            }
        }

        #endregion
    }
}
