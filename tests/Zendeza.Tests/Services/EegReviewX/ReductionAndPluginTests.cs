/*
 * Tests that reduction conditions select the expected ranges on a fixture exam, that reduction
 * protocols survive a save and load, and that the external-calculation plug-in is discovered,
 * merges exchanged events and can be started again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;
using Zendeza.Data.Event;
using Zendeza.Data.Event.Repositories;
using Zendeza.ExternalCalculation.Common.Dto;
using Zendeza.Domain.Core.Common.Types;
using Zendeza.Domain.Entities;
using Zendeza.ExternalCalculation.MicHfoExternalCalculation;
using Zendeza.Infrastructure.EegCommon;
using Zendeza.Infrastructure.EegCommon.Events;
using Zendeza.Infrastructure.Reduction;
using Zendeza.Infrastructure.Reduction.Conditions;
using Zendeza.Service.ExternalCalculation.Services;
using Zendeza.Tests.Data.Eeg;

namespace Zendeza.Tests.Services.EegReviewX
{
    /// <summary>
    /// The fixture registers services in the static IoC container, so these tests share a
    /// collection that xUnit does not run in parallel.
    /// </summary>
    [Collection("EegReviewX")]
    public class ReductionAndPluginTests
    {
        [Fact]
        public void PeriodicAndTextConditionsSelectOnTheExam()
        {
            using (var f = new ExamFixture())
            {
                // The tagged note lies one second into the second section; the "other" note at the
                // trace start must not match the text condition.
                var note = TraceFixture.SecondSection.AddSeconds(1);
                f.Service.EventService.AddEvent(new EventMarker(EventMarkerDefinitionPredefined.DefinitionEyesOpen, note, "spike left"));
                f.Service.EventService.AddEvent(new EventMarker(EventMarkerDefinitionPredefined.DefinitionEyesOpen, TraceFixture.Start, "other"));

                // the tick at +30 s falls in the pause between the two sections
                var periodic = new PeriodicCondition { Interval = TimeSpan.FromSeconds(30), Duration = TimeSpan.FromSeconds(1) };
                // With a 30 s interval and 1 s duration, the selections are the first second of
                // each section and nothing at +30 s.
                Assert.Equal(new[] { (TraceFixture.Start, TraceFixture.Start.AddSeconds(1)), (TraceFixture.SecondSection, TraceFixture.SecondSection.AddSeconds(1)) },
                    periodic.MakeSelections(f.Service).Select(s => (s.Range.Min, s.Range.Max)));

                // "SPIKE*" selects the note whose text is "spike left" but not "other", so here
                // the simple match ignores case and the star stands for the rest of the text.
                var text = new TextCondition { Text = "SPIKE*", MatchMode = TextMatchModes.Simple, Before = TimeSpan.FromSeconds(2), After = TimeSpan.FromSeconds(3) };
                var selection = Assert.Single(text.MakeSelections(f.Service));
                // The range runs from Before ahead of the note to After past it: note −2 s to note
                // +3 s, with the note's text as the trigger.
                Assert.Equal((note.AddSeconds(-2), note.AddSeconds(3), "spike left"), (selection.Range.Min, selection.Range.Max, selection.Trigger));

                var protocol = new ReductionProtocol { Name = "p", Conditions = { periodic, text } };
                // A null protocol list yields no selections rather than an exception.
                Assert.Empty(ReductionTaskHelper.MakeSelections(f.Service, null));
                var task = ReductionTaskHelper.CreateReductionTask("user1", f.Service, new List<ReductionProtocol> { protocol });
                // One group holds three intervals, two periodic and one text, even though the text
                // range (second section −1 s to +4 s) overlaps the periodic one at the second
                // section's start.
                Assert.Equal(3, task.Groups.Single().Intervals.Length);
                // the events added went into the visit's .evt, which follows its trace
                Assert.Equal(new[] { f.TracePath, f.Visit.ExamFiles[0].PathFileEvents }, task.Files);
            }
        }

        /// <summary>
        /// The protocol file WindowsManager writes when the protocol dialog ends with OK is read back at the next start,
        /// conditions included; the shipped file still loads.
        /// </summary>
        [Fact]
        public void ProtocolsWithAnIntervalEventConditionRoundTripThroughTheFile()
        {
            string dir = TraceFixture.NewDir();
            string path = Path.Combine(dir, SettingsFiles.ReducionProtocols);
            // The shipped protocol file loads as an empty list.
            Assert.Empty(ReductionProtocol.Load(Path.Combine(ExamFixture.DefaultSettingsFolder(), SettingsFiles.ReducionProtocols)));

            var definition = Guid.NewGuid();
            var protocol = new ReductionProtocol { Name = "spikes", Conditions = { new IntervalEventMarkerCondition { DefinitionID = definition, Before = TimeSpan.FromSeconds(5), After = TimeSpan.FromSeconds(10) } } };
            ReductionProtocol.Save(path, new[] { protocol });

            var loaded = Assert.Single(ReductionProtocol.Load(path));
            // The loaded protocol keeps the ID it was saved with, not a new one.
            Assert.Equal((protocol.ID, "spikes"), (loaded.ID, loaded.Name));
            // The concrete condition type comes back from the file, not only the base type.
            var condition = Assert.IsType<IntervalEventMarkerCondition>(Assert.Single(loaded.Conditions));
            Assert.Equal((definition, TimeSpan.FromSeconds(5), TimeSpan.FromSeconds(10)), (condition.DefinitionID, condition.Before, condition.After));
            Directory.Delete(dir, true);
        }

        [Fact]
        public void PluginIsListedAndItsEventsAreMergedWithoutDuplicates()
        {
            // The plug-in assembly is copied into a "Plugins" folder beside the service's
            // assembly, where the service finds it; overwrite is allowed so a copy left by an
            // earlier run does not fail the test.
            string plugins = Path.Combine(Path.GetDirectoryName(typeof(ExternalCalculationService).Assembly.Location), "Plugins");
            Directory.CreateDirectory(plugins);
            string pluginPath = typeof(MicHfoPlugin).Assembly.Location;
            File.Copy(pluginPath, Path.Combine(plugins, Path.GetFileName(pluginPath)), true);
            try
            {
                var service = new ExternalCalculationService();
                // Exactly one plug-in is listed, and its Guid matches the copied one.
                Assert.Equal(new MicHfoPlugin().Guid, service.GetExternalCalculationPlugin().Single().Guid);

                using (var f = new ExamFixture())
                {
                    var definition = EventMarkerDefinitionPredefined.DefinitionHfoRipple;
                    // This ripple already exists in the exam and is duplicated in the exchange
                    // file below.
                    f.Service.EventService.AddEvent(new EventMarker(definition, TraceFixture.Start, TraceFixture.Start.AddSeconds(1)));

                    string exchange = Path.Combine(f.Dir, "exchange.evt");
                    // The exchange event file spans from the trace start to two seconds into the
                    // second section, covering both ripples written into it.
                    using (var context = new MultiEventContext(new[] { Tuple.Create(exchange, false, TraceFixture.Start, TraceFixture.SecondSection.AddSeconds(2)) }, FileOpenMode.Edit))
                    {
                        var repository = new ExternalEventRepository(context);
                        repository.Add(new EventMarker(definition, TraceFixture.Start, TraceFixture.Start.AddSeconds(1)));
                        repository.Add(new EventMarker(definition, TraceFixture.SecondSection, TraceFixture.SecondSection.AddSeconds(1)));
                        context.SaveChanges();
                    }

                    service.MergeEvents(f.Service, exchange);

                    var ripples = f.Service.EventService.GetAllEvents().Where(e => e.EventDefinition.ID == definition.ID).OrderBy(e => e.Begin).ToList();
                    // The ripple the exam already had stays and is not external; only the new one
                    // at the second section is added, marked external.
                    Assert.Equal(new[] { (TraceFixture.Start, false), (TraceFixture.SecondSection, true) }, ripples.Select(e => (e.Begin, e.IsExternal)));
                }
            }
            finally
            {
                // Removing the folder in finally keeps the plug-in from being listed by other
                // tests.
                Directory.Delete(plugins, true);
            }
        }

        [Fact]
        public void PluginRunsAgainAfterAFinishedRun()
        {
            var plugin = new MicHfoPlugin();
            var parameters = new PluginParametersDto { ExchangeTraceFilePathList = new List<string> { "trace.mxt" }, ExchangeEventFilePath = "events.evt" };

            // no detector beside the plug-in here: each run fails to start it (2) instead of being refused as busy (1)
            Assert.Equal(2, plugin.Start(parameters));
            // A second call that again returns 2 shows a failed run does not leave the plug-in
            // marked as running.
            Assert.Equal(2, plugin.Start(parameters));
        }
    }
}
