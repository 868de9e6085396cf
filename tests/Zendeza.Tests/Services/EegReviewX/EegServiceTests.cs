/*
 * Integration tests of the EegReviewX exam service on a fixture exam with two sections and
 * electrodes Fp1 and Fp2. They cover trace info, sections, connect, decoded data, events,
 * montages, frequency maps and montage export. Each test opens its own ExamFixture and disposes
 * it, and Reopen is used to check what was written to the files. Montage and trace-data services
 * must be created for an ID with CreateMontageAndTraceDataService before GetMontageService or
 * GetTraceDataService is called with that ID.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;
using Zendeza.Data.Event;
using Zendeza.Domain;
using Zendeza.Domain.Entities;
using Zendeza.Domain.Types;
using Zendeza.EegReviewX.Services;
using Zendeza.EegReviewX.Services.DirectServices;
using Zendeza.Infrastructure.EegCommon.Events;
using Zendeza.Services.Settings.Objects;
using Zendeza.Tests.Data.Eeg;

namespace Zendeza.Tests.Services.EegReviewX
{
    /// <summary>
    /// Tests in the same xUnit collection never run in parallel with each other.
    /// </summary>
    [Collection("EegReviewX")]
    public class EegServiceTests
    {
        [Fact]
        public void OpensTheExamAndItsServicesAnswer()
        {
            using (var f = new ExamFixture())
            {
                var eeg = f.Service;
                var trace = eeg.GetMultiExamInfoTrace();
                Assert.Equal(TraceFixture.Start, trace.RecordingBegin);
                // The recording ends two seconds after the second section starts.
                Assert.Equal(TraceFixture.SecondSection.AddSeconds(2), trace.RecordingEnd);
                Assert.Equal(new[] { TraceFixture.Start, TraceFixture.SecondSection }, eeg.SectionService.GetAllSections().Select(s => s.StartTime));
                Assert.Equal(new[] { "Fp1", "Fp2" }, eeg.ConnectService.GetConnect().ActiveElectrodes.Select(e => e.NotInvertingInputLabel));
                Assert.Empty(eeg.EventService.GetEventsByInterval(TraceFixture.Start, TimeSpan.FromMinutes(2)));

                // The same ID, 7, must be used to fetch the services created here.
                eeg.CreateMontageAndTraceDataService(7);
                Assert.Contains(eeg.GetMontageService(7).GetAllMontages(), m => m.MontageType == MontageType.Raw);
                // One second of decoded data per electrode; channel 1 must match the fixture's
                // samples within one least significant bit.
                var raw = eeg.GetTraceDataService(7).GetDecodedData(TraceFixture.Start, TimeSpan.FromSeconds(1));
                Assert.Equal(2, raw.Count);
                Assert.Equal(TraceFixture.Data(0, TraceFixture.Fs)[1], raw[1], new Tolerance(TraceFixture.Lsb));
            }
        }

        [Fact]
        public void EventsAreAddedUpdatedListedAndDeletedInTheEventFile()
        {
            using (var f = new ExamFixture())
            {
                var events = f.Service.EventService;
                var open = events.AddEvent(new EventMarker(EventMarkerDefinitionPredefined.DefinitionEyesOpen, TraceFixture.Start.AddSeconds(1), "open"));
                // The artefact spans one second from the start of the second section.
                var artefact = events.AddEvent(new EventMarker(EventMarkerDefinitionPredefined.DefinitionArtefact,
                    TraceFixture.SecondSection, TraceFixture.SecondSection.AddSeconds(1)));

                // A copy of the stored marker with new text; UpdateEvent takes the new marker and
                // the one it replaces.
                var changed = new EventMarker(open) { Text = "eyes open" };
                events.UpdateEvent(changed, open);
                Assert.Equal(new[] { "eyes open" }, events.GetEventsByInterval(TraceFixture.Start, TimeSpan.FromSeconds(30)).Select(e => e.Text));

                // After the artefact is deleted, the event file itself must hold only the updated
                // marker.
                events.DeleteEvent(artefact);
                string evt = f.Visit.ExamFiles[0].PathFileEvents;
                var stored = EventContextFactory.GetEventFileContext4(evt).EventMarkers;
                Assert.Equal(new[] { ("eyes open", EventMarkerDefinitionPredefined.DefinitionEyesOpen.ID) },
                    stored.Select(e => (e.Text, e.EventDefinition.ID)));

                // Reading back after reopening shows the change reached the file, not only the
                // service.
                f.Reopen();
                Assert.Equal(new[] { "eyes open" }, f.Service.EventService.GetAllEvents().Select(e => e.Text));
            }
        }

        [Fact]
        public void MasterGainChangeIsSavedAsAnArchivedMontage()
        {
            using (var f = new ExamFixture())
            {
                f.Service.CreateMontageAndTraceDataService(1);
                var montages = f.Service.GetMontageService(1);
                var raw = montages.GetAllMontages().First(m => m.MontageType == MontageType.Raw);
                // The raw montage is archived first, and the gain is changed on the archived copy.
                var archived = montages.ArchiveMontage(raw.ID);
                montages.ModifyMasterGain(archived.ID, 150m);
                // A modified montage stays flagged as changed until SaveMontage stores it.
                Assert.True(montages.IsMontageChanged(archived.ID));
                montages.SaveMontage(archived.ID);
                Assert.False(montages.IsMontageChanged(archived.ID));

                f.Reopen();
                f.Service.CreateMontageAndTraceDataService(1);
                // After reopening there is exactly one archived montage, carrying the saved gain
                // of 150.
                var reread = f.Service.GetMontageService(1).GetAllMontages().Single(m => m.MontageType == MontageType.Archived);
                Assert.Equal(150m, reread.MasterGain);
                // Lines linked to the master gain take its value; other lines are not checked.
                Assert.All(reread.MontageLines.Where(l => l.IsLinkedToMasterGain), l => Assert.Equal(150m, l.Gain));
            }
        }

        [Fact]
        public void EventOnAllLinesIsListedForTheMontage()
        {
            using (var f = new ExamFixture())
            {
                f.Service.CreateMontageAndTraceDataService(1);
                var raw = f.Service.GetMontageService(1).GetAllMontages().First(m => m.MontageType == MontageType.Raw);
                // DerivationAll places the event on every line, so it is listed under the raw
                // montage's ID.
                f.Service.EventService.AddEvent(new EventMarker(EventMarkerDefinitionPredefined.DefinitionEyesOpen, TraceFixture.Start.AddSeconds(1), "open")
                    { InvNotInvElectrodeIDs = Globals.DerivationAll });
                Assert.Equal(new[] { "open" }, f.Service.EventService.GetEventsByInterval(raw.ID, TraceFixture.Start, TimeSpan.FromSeconds(30)).Select(e => e.Text));
            }
        }

        [Fact]
        public void FrequencyMapAtHalfHertzResolutionGivesTheBandPowers()
        {
            using (var f = new ExamFixture())
            {
                f.Service.CreateMontageAndTraceDataService(1);
                // Every active electrode is put in the map, so the power array has one value for
                // each.
                f.Service.ConnectService.GetConnect().ActiveElectrodes.ForEach(e => e.IsInMap = true);
                var map = new MapService(f.Service, 1);
                map.InitializeFrequencyMapFilters(new MapFrequencySettings());
                // One 2-second interval and one 1–30 Hz band at 0.5 Hz resolution with the G2
                // reference; Result blocks until the task ends.
                var bands = map.CalculatePsdPowerInBandsAsync(
                    new List<Tuple<DateTime, DateTime>> { Tuple.Create(TraceFixture.Start, TraceFixture.Start.AddSeconds(2)) },
                    new List<Tuple<decimal, decimal>> { Tuple.Create(1m, 30m) }, 0.5m, ReferenceType.G2, Guid.Empty,
                    false, false, null, CancellationToken.None).Result;
                // One band gives one array, with two values for Fp1 and Fp2.
                Assert.Equal(2, bands.Single().Length);
                // Each band power must be positive and finite.
                Assert.All(bands.Single(), p => Assert.True(p > 0 && !float.IsInfinity(p)));
            }
        }

        [Fact]
        public void ExportedMontageIsImportedWithItsLines()
        {
            using (var f = new ExamFixture())
            {
                f.Service.CreateMontageAndTraceDataService(1);
                var raw = f.Service.GetMontageService(1).GetAllMontages().First(m => m.MontageType == MontageType.Raw);
                var path = Path.Combine(f.Dir, "exported.mtg");
                var service = new MontageImportExportService();
                service.ExportMontage(path, raw);
                var imported = service.ImportMontage(path);
                Assert.Equal(raw.Name, imported.Name);
                // Lines are compared by their electrode ID pairs, in order.
                Assert.Equal(raw.MontageLines.Select(l => l.InvNotInvElectrodeIDs), imported.MontageLines.Select(l => l.InvNotInvElectrodeIDs));
            }
        }

        /// <summary>
        /// Compares doubles within a fixed absolute tolerance. GetHashCode returns 0, so values
        /// that compare equal never fall into different hash buckets.
        /// </summary>
        private sealed class Tolerance : IEqualityComparer<double>
        {
            private readonly double tolerance;
            public Tolerance(double tolerance) { this.tolerance = tolerance; }
            public bool Equals(double x, double y) => Math.Abs(x - y) <= tolerance;
            public int GetHashCode(double obj) => 0;
        }
    }
}
