/*
 * Tests EEG reduction against an exam built by Exam(): a two-section trace holding notes at 0.75 s
 * and 1.75 s, and an .evt beside it with one note a second into the second section. The tests pick
 * a reducer for that pair, plan and run cuts of chosen intervals, and check the cut trace, its
 * markers and events, the video plan's naming, and the numeric codes carried by
 * EegReducerException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BravoRia;
using Xunit;
using Zendeza.Data.Event;
using Zendeza.Data.Eeg4;
using Zendeza.Domain.Core.Common.Types;
using Zendeza.Domain.Entities;
using Zendeza.Framework.Reduction;
using Zendeza.Framework.Utility;
using Zendeza.Infrastructure.EegCommon.Events;
using Zendeza.Services.Reduction;
using Zendeza.Tests.Data.Eeg;

namespace Zendeza.Tests.Services
{
    public class ReductionTests
    {
        private static readonly DateTime Start = TraceFixture.Start;
        private static readonly DateTime Second = TraceFixture.SecondSection;

        /// <summary>
        /// Builds an EEG interval; the optional start and end texts become notes at the cut's
        /// edges.
        /// </summary>
        private static ReductionInterval Interval(DateTime min, DateTime max, string start = "", string end = "") =>
            new ReductionInterval(new Range<DateTime>(min, max), IntervalDataTypes.EEG) { StartNote = start, EndNote = end };

        private static EventMarker Note(DateTime at, string text) =>
            new EventMarker(EventMarkerDefinitionPredefined.DefinitionNote, at, text) { EntityStatus = EntityStatus.New };

        private static (string eeg, string evt) Exam()
        {
            var dir = TraceFixture.NewDir();
            var eeg = TraceFixture.Create(dir);
            using (var context = new EegFileContext4(eeg, null, FileOpenMode.Edit))
            {
                context.EventMarkers.Add(Note(Start.AddSeconds(0.75), "inside"));
                // "outside" lies past the 0.5–1.5 s interval used below, so the reduction must
                // drop it.
                context.EventMarkers.Add(Note(Start.AddSeconds(1.75), "outside"));
                context.SaveChanges();
            }
            var evt = Path.Combine(dir, "eeg_0001.evt");
            using (var context = EventContextFactory.CreateNewEventContext(evt))
            {
                context.EventMarkers.Add(Note(Second.AddSeconds(1), "external"));
                context.SaveChanges();
            }
            return (eeg, evt);
        }

        [Fact]
        public async Task TraceIsReducedToTwoIntervalsWithTheirEventsAndNotes()
        {
            var (eeg, evt) = Exam();
            var reducers = new List<EegReducer> { new ZendezaEegType3Reducer(), new ZendezaEegType4Reducer() };
            // Of the two reducers, the type 4 one accepts this trace, as asserted below.
            var reducer = EegReducer.FindPlugin(reducers, eeg, evt);
            // The intervals are given out of time order; the reduced sections still come out in
            // time order.
            var plan = reducer.MakeEegPlan(eeg, evt, new string[0], new List<ReductionInterval>
            {
                Interval(Second.AddSeconds(0.5), Second.AddSeconds(1.5)),
                Interval(Start.AddSeconds(0.5), Start.AddSeconds(1.5), "from %st", "part %#"),
            });
            Assert.IsType<ZendezaEegType4Reducer>(reducer);
            // Two one-second intervals give 2 × Fs samples.
            Assert.Equal(2 * TraceFixture.Fs, plan.TotalSamples);
            var progress = new List<double>();

            await EegReducer.DoEegReductionAsync(plan, reducers, new ProgressWithState<double, int>(0, (p, s) => progress.Add(p)), CancellationToken.None);

            Assert.Equal(100, progress.Last(), 6);
            using (var reduced = new EegFileContext4(plan.DestinationEegPath))
            {
                Assert.Equal(new[] { Start.AddSeconds(0.5), Second.AddSeconds(0.5) }, reduced.Sections.Select(s => s.StartTime));
                Assert.Equal(2 * TraceFixture.Fs, reduced.TotalSamplesInFile);
                // The second section starts at sample Samples, so half a second into it at 256 Hz
                // is sample Samples + 128, read for 256 samples.
                Assert.Equal(TraceFixture.Data(TraceFixture.Samples + 128, 256), reduced.GetDecodedData(Second.AddSeconds(0.5), TimeSpan.FromSeconds(1)));
                var markers = reduced.EventMarkers.OrderBy(e => e.Begin).ToList();
                // "%st" became the interval start in short time format and "%#" became 0;
                // "outside" is gone and "inside" keeps its time.
                Assert.Equal(new[] { "from " + Start.AddSeconds(0.5).ToString("t"), "inside", "part 0" }, markers.Select(e => e.Text));
                // The start note lies within 10 ms of the interval start.
                Assert.InRange(markers[0].Begin, Start.AddSeconds(0.5), Start.AddSeconds(0.51));
                Assert.Equal(Start.AddSeconds(0.75), markers[1].Begin);
            }
            using (var events = EventContextFactory.GetEventFileContext4(plan.DestinationEvtPath))
                Assert.Equal(new[] { ("external", Second.AddSeconds(1)) }, events.EventMarkers.Select(e => (e.Text, e.Begin)));
        }

        [Fact]
        public void VideoPlanNamesTheCutOfAVideoWithoutExtensionBesideIt()
        {
            var path = Path.Combine(TraceFixture.NewDir(), "video");
            File.WriteAllBytes(path, new byte[1]);
            var video = new VideoInfo(Start, TimeSpan.FromSeconds(2), 1);
            video.Connect(new Uri(path));

            var plan = new VideoPlan(video, new Range<DateTime>(Start, Start.AddSeconds(1)));

            // With no extension on the video, the cut's name is the same path followed by a dot
            // and more text.
            Assert.StartsWith(path + ".", plan.DestinationPath);
        }

        [Fact]
        public async Task PlanningAndReductionErrorsKeepTheirCodes()
        {
            var (eeg, evt) = Exam();
            var reducer = new ZendezaEegType4Reducer();
            EegReducerException Code(Action a) => Assert.Throws<EegReducerException>(a);

            // Overlapping intervals give 101, a 3 s interval from the second section's start gives
            // 102, and a missing event file gives 104 with a message starting "Event file".
            Assert.Equal(101, Code(() => reducer.MakeEegPlan(eeg, evt, new string[0], new List<ReductionInterval>
                { Interval(Start, Start.AddSeconds(1)), Interval(Start.AddSeconds(0.5), Start.AddSeconds(1.5)) })).Data["code"]);
            Assert.Equal(102, Code(() => reducer.MakeEegPlan(eeg, evt, new string[0], new List<ReductionInterval>
                { Interval(Second, Second.AddSeconds(3)) })).Data["code"]);
            var missing = Code(() => reducer.MakeEegPlan(eeg, evt + "x", new string[0], new List<ReductionInterval>
                { Interval(Start, Start.AddSeconds(1)) }));
            Assert.Equal(104, missing.Data["code"]);
            Assert.StartsWith("Event file", missing.Message);

            var plan = reducer.MakeEegPlan(eeg, evt, new string[0], new List<ReductionInterval> { Interval(Start, Start.AddSeconds(1)) });
            // Planning succeeds, but writing into a folder that does not exist fails during the
            // run with code 111.
            plan.DestinationEegPath = Path.Combine(Path.GetDirectoryName(eeg), "missing", "eeg_0002.trc");
            var error = await Assert.ThrowsAsync<EegReducerException>(() =>
                EegReducer.DoEegReductionAsync(plan, new List<EegReducer> { reducer }, new ProgressWithState<double, int>(0), CancellationToken.None));
            Assert.Equal(111, error.Data["code"]);
        }
    }
}
