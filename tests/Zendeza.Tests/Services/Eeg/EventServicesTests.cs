/*
 * Tests for event definitions and event markers. They cover upgrading an old definition setup
 * file, listing an exam's events by definition, subcategory and category, and choosing default
 * detection definitions in the Lanrelor settings. Setup writes a definitions file through the
 * project's settings context and points the process-wide EventDefinitionSetupService at it. The
 * static settings context is cleared before each Init, so the service reloads from disk instead of
 * reusing the previous test's data. Traces come from EegTrace.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;
using Zendeza.Data.Event4;
using Zendeza.Domain.ComplexTypes;
using Zendeza.Domain.Core.Common.Types;
using Zendeza.Domain.Entities;
using Zendeza.EegReviewX.Services;
using Zendeza.Infrastructure.EegCommon;
using Zendeza.Infrastructure.EegCommon.Events;
using Zendeza.Lanrelor.Common;
using Zendeza.Services.Eeg.Event;
using P = Zendeza.Infrastructure.EegCommon.Events.EventMarkerDefinitionPredefined;

namespace Zendeza.Tests.Services
{
    /// <summary>EventDefinitionSetupService is one instance per process: every test that sets it up runs in this collection.</summary>
    [Collection("EventDefinitionSetupService")]
    public class EventServicesTests
    {
        /// <summary>Writes the event-definition settings file with the project's own settings context and opens the service on it.</summary>
        private static string Setup(string dir, string version, List<EventMarkerDefinition> definitions)
        {
            // The file is first written with just a root element; the settings context then fills
            // it.
            var path = Path.Combine(dir, SettingsFiles.SystemEventDefinitions);
            File.WriteAllText(path, "<EventDefinitionSetup />");
            // Marked New so that SaveChanges writes every definition to the file.
            definitions.ForEach(d => d.EntityStatus = EntityStatus.New);
            new EventDefinitionSettingsContext4(path) { Version = version, EventMarkerDefinitions = definitions }.SaveChanges();
            // Drops the cached context so Init reads the file just written.
            EventDefinitionSetupService.eventDefinitionSettingsContext = null;
            EventDefinitionSetupService.Instance.Init(path);
            return path;
        }

        [Fact]
        public void SetupOfVersion100IsUpgradedTo101WithThePredefinedDefinitions()
        {
            var dir = EegTrace.NewDir();
            // A user-made definition that the upgrade must keep alongside the predefined ones.
            var user = new EventMarkerDefinition(Guid.NewGuid(), "Spindle", "Sleep spindle")
            {
                SubCategoryDefinition = new EventSubCategoryDefinition(Guid.NewGuid(), "Mine", "Mine") { CategoryDefinition = new EventCategoryDefinition(Guid.NewGuid(), "User", "User") },
                UserSetting = new EventMarkerUserSetting { Description = "Sleep spindle", FontFamily = "Segoe UI", FontSize = 11 }
            };
            var path = Setup(dir, "1.00", new List<EventMarkerDefinition> { user });
            // Cleared before the upgrade, and once more after it, so Init re-reads the upgraded
            // file.
            EventDefinitionSetupService.eventDefinitionSettingsContext = null;

            new InitializationService(dir).UpgradeSystemEventDefinitions();

            EventDefinitionSetupService.eventDefinitionSettingsContext = null;
            EventDefinitionSetupService.Instance.Init(path);
            var definitions = EventDefinitionSetupService.Instance.GetAllEventDefinitions();
            Assert.Equal("1.01", EventDefinitionSetupService.Instance.GetVersion());
            // The user definition plus every predefined one.
            Assert.Equal(1 + P.AllEventMarkerDefinitionPredefined.Count, definitions.Count);
            Assert.Equal("Sleep spindle", definitions.Single(d => d.ID == user.ID).UserSetting.Description);
            // Predefined definitions arrive with their subcategory, category and user setting.
            var eyesOpen = definitions.Single(d => d.ID == P.DefinitionEyesOpen.ID);
            Assert.Equal((P.SubCategoryObservation.ID, P.CategoryGeneral.ID), (eyesOpen.SubCategoryDefinition.ID, eyesOpen.SubCategoryDefinition.CategoryDefinition.ID));
            Assert.Equal(P.DefinitionEyesOpen.UserSetting.Description, eyesOpen.UserSetting.Description);
        }

        [Fact]
        public void EventsOfTheExamAreListedByDefinitionSubCategoryAndCategory()
        {
            var dir = EegTrace.NewDir();
            Setup(dir, "1.01", P.AllEventMarkerDefinitionPredefined.ToList());
            var trace = EegTrace.Create(dir, new double[4 * EegTrace.Fs], new double[4 * EegTrace.Fs]);
            var t = EegTrace.Start;
            var exam = EegTrace.Open(trace, FileOpenMode.Edit);
            // The note goes to the internal repository and the two observations to the external
            // one, added out of time order.
            exam.InternalEventRepository.Add(new EventMarker(P.DefinitionNote, t.AddSeconds(1), "note"));
            exam.ExternalEventRepository.Add(new EventMarker(P.DefinitionEyesOpen, t.AddSeconds(2), ""));
            exam.ExternalEventRepository.Add(new EventMarker(P.DefinitionEyesClosed, t.AddSeconds(0.5), ""));

            Assert.Equal("note", EventsManager.GetAllEventMarkers(exam, P.DefinitionNote).Single().Text);
            // Listed in time order: eyes closed at 0.5 s before eyes open at 2 s, although they
            // were added the other way round.
            Assert.Equal(new[] { P.DefinitionEyesClosed.ID, P.DefinitionEyesOpen.ID },
                EventsManager.GetAllEventMarkers(exam, P.SubCategoryObservation).Select(e => e.EventDefinition.ID));
            // A category query merges both repositories: 0.5 s, the note at 1 s, then 2 s.
            Assert.Equal(new[] { 0.5, 1, 2 }, EventsManager.GetAllEventMarkers(exam, P.CategoryGeneral).Select(e => (e.Begin - t).TotalSeconds));
            Assert.Contains(EventsManager.GetAllEventSubCategoryDefinitions(exam), s => s.ID == P.SubCategoryObservation.ID);
            // Inserting is allowed on an exam opened for editing and refused on a read-only one.
            Assert.True(EventsManager.CanInsertEventMarker(exam, null));
            // Disposed before the same trace is reopened read-only.
            exam.Dispose();

            var readOnly = EegTrace.Open(trace, FileOpenMode.ReadOnly);
            Assert.False(EventsManager.CanInsertEventMarker(readOnly, null));
            readOnly.Dispose();
        }

        [Fact]
        public void LanrelorSettingDefaultsToTheDetectionDefinitionsAndKeepsAValidChoice()
        {
            Setup(EegTrace.NewDir(), "1.01", P.AllEventMarkerDefinitionPredefined.ToList());

            // An empty setting falls back to the seizure, resolved-spike and spike-burst detection
            // definitions.
            var defaults = new LanrelorSettingViewModel(new LanrelorSetting());
            // A setting naming an existing definition keeps that choice.
            var kept = new LanrelorSettingViewModel(new LanrelorSetting { SeizureEventDefinitionID = P.DefinitionRhythmicBurstDetected.ID });

            Assert.Equal((P.DefinitionSeizureDetected.ID, P.DefinitionResolvedSpikeDetected.ID, P.DefinitionSpikeBurstDetected.ID),
                (defaults.SeizureEventDefinition.ID, defaults.SpikeEventDefinition.ID, defaults.SpikeBurstDetectionEventDefinition.ID));
            Assert.Equal(P.DefinitionRhythmicBurstDetected.ID, kept.SeizureEventDefinition.ID);
        }
    }
}
