/*
 * Tests of the EEG window's panels and dialogs against an exam opened the way the window opens it.
 * Montage and trace services are created for id 1 and the service is registered under id 1. Each
 * test builds a view model with a window id and a service id and drives it through its commands,
 * messenger messages or save methods. It then checks the view model, the settings service or the
 * files after reopening. The event dialog tests live in a second collection: they point the
 * process-wide event definition context at a copied file before use and register their exam under
 * a separate id.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using DevExpress.Mvvm;
using Xunit;
using Zendeza.Controls.Core.Messages;
using Zendeza.Data.Eeg4;
using Zendeza.Data.Event;
using Zendeza.Domain.ComplexTypes;
using Zendeza.Domain.Core.Common.Types;
using Zendeza.Infrastructure.EegCommon;
using Zendeza.Controls.ErpManager.ViewModel;
using Zendeza.Controls.Export.ViewModel;
using Zendeza.Controls.Measure.Messages;
using Zendeza.Controls.Measure.ViewModel;
using Zendeza.Controls.MontageManagement.Objects;
using Zendeza.Controls.MontageManagement.ViewModel;
using Zendeza.Domain.Entities;
using Zendeza.Domain.Types;
using Zendeza.EegReviewX.Services;
using Zendeza.EegReviewX.Services.DirectServices;
using Zendeza.Framework.Utility;
using Zendeza.Infrastructure.EegCommon.Events;
using Zendeza.Services.Eeg.Event;
using Zendeza.Services.Dto.Types;
using Zendeza.Services.Settings;
using Zendeza.Services.Settings.Objects;
using Zendeza.Services.Eeg.ComplexType;
using Zendeza.Tests.Data.Eeg;
using Zendeza.Tests.Services.EegReviewX;

namespace Zendeza.Tests.Controls.Panels1
{
    /// <summary>The EEG window's panels and dialogs over an exam opened as the window opens it (service id 1, window 1).</summary>
    [Collection("EegReviewX")]
    public class PanelJobsTests
    {
        /// <summary>
        /// The montage and trace services must exist before the service is registered, because view
        /// models fetch them by id. Callers dispose the fixture with using.
        /// </summary>
        internal static ExamFixture Open()
        {
            var f = new ExamFixture();
            f.Service.CreateMontageAndTraceDataService(1);
            IocServiceContainer.RegisterService(1, f.Service);
            return f;
        }

        [Fact]
        public void MontageSetupAddsALineByTwoElectrodeClicksAndSavesIt()
        {
            using (var f = Open())
            {
                var montages = f.Service.GetMontageService(1);
                // A raw montage is archived and saved, so the setup edits a stored archived
                // montage and the reopened exam has exactly one.
                var archived = montages.ArchiveMontage(montages.GetAllMontages().First(m => m.MontageType == MontageType.Raw).ID);
                montages.SaveMontage(archived.ID);
                var electrodes = f.Service.ConnectService.GetConnect().ActiveElectrodes;
                var vm = new MontageSetupViewModel(1, 1, archived.ID);
                int lines = vm.SelectedMontage.MontageLines.Count;

                // Two clicks add one line. The first clicked electrode becomes the inverting input
                // and the second the non-inverting input, as the tuple checked after reopening
                // shows.
                vm.CommandSelectElectrode.Execute(new InputChannel { ID = electrodes[1].ID });
                vm.CommandSelectElectrode.Execute(new InputChannel { ID = electrodes[0].ID });
                vm.CommandSave.Execute(null);

                Assert.True(vm.HasChanged);
                // Reopening gives a new service, so the montage services are created again before
                // reading.
                f.Reopen();
                f.Service.CreateMontageAndTraceDataService(1);
                var saved = f.Service.GetMontageService(1).GetAllMontages().Single(m => m.MontageType == MontageType.Archived);
                Assert.Equal(lines + 1, saved.MontageLines.Count);
                Assert.Equal(Tuple.Create(electrodes[1].ID, electrodes[0].ID), saved.MontageLines.Last().InvNotInvElectrodeIDs);
            }
        }

        [Fact]
        public void MeasureToolShowsTheSpectrumOfTheCursorSamplesAndKeepsItsRange()
        {
            using (var f = Open())
            {
                var line = f.Service.GetMontageService(1).GetAllMontages().First(m => m.MontageType == MontageType.Raw).MontageLines[0];
                int fs = line.SamplingFrequency;
                // One second of samples of a 10 Hz sine with amplitude 50 at the line's sampling
                // rate.
                var samples = Enumerable.Range(0, fs).Select(i => 50 * Math.Sin(2 * Math.PI * 10 * i / fs)).ToArray();
                var vm = new MeasureToolViewModel(1, 1);

                // The cursor message goes out on window token 1, where the measure tool listens.
                Messenger.Default.Send(new MessageAdvancedCursorProperties
                {
                    LeftCursor = TraceFixture.Start,
                    RightCursor = TraceFixture.Start.AddSeconds(1),
                    SelectedLines = new List<LineData> { new LineData(line, samples) }
                }, 1);
                // The frequency range is saved, and a second view model reads back 20.
                vm.FftFrequencyMax = 20;
                vm.SaveSettings();
                vm.UnregisterMessages();

                // The direct measure holds the very array that was sent, not a copy.
                Assert.Same(samples, vm.DirectData.Measures.Single().Data);
                var spectrum = vm.FftData.Ffts.Single().Data;
                // One second of samples: one bin per hertz, the 10 Hz sine peaks in bin 10.
                Assert.Equal(10, Array.IndexOf(spectrum, spectrum.Max()));
                Assert.Equal(20, new MeasureToolViewModel(1, 1).FftFrequencyMax);
            }
        }

        [Fact]
        public void EdfExportDialogIsCreatedAsTheWindowDoesWithSymmetricCustomRanges()
        {
            using (var f = Open())
            {
                // The dialog is set up with the backstage closed and estimation enabled. Its first
                // custom range must then end in a symmetric [-3200, 3200].
                var vm = new ExportEdfViewModel(1, 1, null) { BackstageOpen = false, EnableEstimation = true };
                vm.UnregisterMessages();

                Assert.EndsWith("[-3200, 3200]", vm.CustomRanges[0].Item1);
            }
        }

        [Fact]
        public void DataAverageSettingsAreSavedWhenTheStoredMasterGainIsNotOffered()
        {
            using (var f = Open())
            {
                var settings = IocServiceContainer.GetService<ISettingsService>();
                // A stored master gain that the dialog does not offer must not stop the other
                // settings from being saved.
                settings.SetSetting(new DataAverageSettings { MasterGain = 15m });
                var vm = new DataAverageViewModel(1, 1, null) { AnalysisTitle = "ERP" };

                vm.SaveSettings();

                Assert.Equal("ERP", settings.GetSetting<DataAverageSettings>().AnalysisTitle);
            }
        }

        [Fact]
        public void DataAverageOfTwoTriggersIsExportedAsAnAveragedTrace()
        {
            using (var f = Open())
            {
                var service = new DataAverageService(f.Service, 1);
                // One trigger 1 s into each of the fixture's two sections.
                var triggers = new[] { TraceFixture.Start.AddSeconds(1), TraceFixture.SecondSection.AddSeconds(1) };
                var pre = TimeSpan.FromMilliseconds(100);
                var post = TimeSpan.FromMilliseconds(200);

                var result = service.GetAveragedRawData(triggers, pre, post, false, 0.53m, 70m, false, false, false, 0, new List<string>(), 0, null, CancellationToken.None).Result;
                // The averaged trace is written, then handed to the archive as a new exam; this exam has no archive
                // resource, so only the file is checked.
                Record.Exception(() => service.ExportToEeg(result.Item1, pre, post, result.Item2.Count, result.Item3.Count, "ERP", 0, false));

                Assert.Equal(triggers, result.Item2);
                Assert.Equal(2, result.Item1.Count);
                // The averaged trace is written into the exam folder under this name.
                var averaged = Path.Combine(f.Dir, "eeg_0001temp.trc");
                using (var context = new EegFileContext4(averaged))
                {
                    // The written header records both triggers and the 100 ms pre-trigger
                    // interval, and the file carries an "ERP" event marker.
                    Assert.Equal(2, context.Average.AveragedTriggers);
                    Assert.Equal((int)pre.TotalMilliseconds, context.Average.PreTriggerInterval);
                    Assert.Contains(context.EventMarkers, e => e.Text == "ERP");
                }
            }
        }
    }

    /// <summary>
    /// Event dialogs. The event-definition setup is one instance per process, so these run in its collection; the exam
    /// is opened without registering a settings service, which the tests of the other collection use meanwhile.
    /// </summary>
    [Collection("EventDefinitionSetupService")]
    public class EventDialogsTests
    {
        /// <summary>
        /// An id of its own, so this exam's registration does not replace those of the other
        /// collection.
        /// </summary>
        private const int Id = 41;

        /// <summary>Opens the definitions file in one step: an exam opened meanwhile by another test keeps it.</summary>
        private static void Use(string path)
        {
            // The static context is assigned directly, so the singleton reads and writes this
            // file.
            EventDefinitionSetupService.eventDefinitionSettingsContext = EventDefinitionSettingsContextFactory.GetEventDefinitionSettingsContext(path);
        }

        [Fact]
        public void EventExportOfTheCurrentPageWritesOnlyThePageEvents()
        {
            // A new trace with one note in the first 10 s and one in the second section. Only the
            // first falls on the page announced later.
            var dir = TraceFixture.NewDir();
            var eeg = TraceFixture.Create(dir);
            using (var context = new EegFileContext4(eeg, null, FileOpenMode.Edit))
            {
                context.EventMarkers.Add(new EventMarker(EventMarkerDefinitionPredefined.DefinitionNote, TraceFixture.Start.AddSeconds(1), "early") { EntityStatus = EntityStatus.New });
                context.EventMarkers.Add(new EventMarker(EventMarkerDefinitionPredefined.DefinitionNote, TraceFixture.SecondSection.AddSeconds(1), "late") { EntityStatus = EntityStatus.New });
                context.SaveChanges();
            }
            // EegService reads these system files from the exam folder, so the defaults are copied
            // there.
            foreach (var name in new[] { EegService.SystemMontagesFileName, EegService.SystemMatrixesFileName, "systemEventDefinitions.xml" })
                File.Copy(Path.Combine(ExamFixture.DefaultSettingsFolder(), name), Path.Combine(dir, name));
            Use(Path.Combine(dir, "systemEventDefinitions.xml"));
            var visit = new VisitContext { ExamFiles = new List<ExamContext> { new ExamContext { PathFileEeg = eeg, ListPathFileVideo = new List<string>() } } };
            using (var service = new EegService(Id, visit, FileOpenMode.ReadOnly, dir, BrainQuickType.BrainQuick))
            {
                IocServiceContainer.RegisterService(Id, service);
                // Export only the current page, as a text file, sorted by time.
                var vm = new ExportEventsViewModel(Id, Id, null) { IntervalMode = ExportIntervalModes.Page, FileType = ExportFileTypes.TxtFile, SortMode = ExportSortModes.ByTime };
                // The window announces its page as it does when the page moves.
                Messenger.Default.Send(NavigationMessage.SetPageBegin(Id, TraceFixture.Start), Id);
                Messenger.Default.Send(NavigationMessage.SetPageLength(Id, TimeSpan.FromSeconds(10)), Id);
                var path = Path.Combine(dir, "events.txt");

                vm.ProcessTask(path);
                vm.UnregisterMessages();

                // The first line is skipped as a header. The event text starts at column 80 of
                // each row.
                Assert.Equal(new[] { "early" }, File.ReadAllLines(path).Skip(1).Select(l => l.Substring(80).Trim()));
            }
        }

        [Fact]
        public void EventSetupSavesTheEditedDefinitions()
        {
            var path = Path.Combine(TraceFixture.NewDir(), "systemEventDefinitions.xml");
            // A copy, so the edit never touches the default definitions file.
            File.Copy(Path.Combine(ExamFixture.DefaultSettingsFolder(), "systemEventDefinitions.xml"), path);
            Use(path);
            var definitions = EventDefinitionSetupService.Instance.GetAllEventDefinitions();
            var note = definitions.Single(d => d.ID == EventMarkerDefinitionPredefined.DefinitionNote.ID);
            // Toggling guarantees that the saved value differs from the loaded one.
            bool canInsert = !note.CanInsert;
            note.CanInsert = canInsert;

            // What EventService.SetSetupEventDefinitions stores after the quick-insertion buttons.
            EventDefinitionSetupService.Instance.SetAllEventDefinitions(definitions);
            // Opening the context again makes the next read come from the file rather than from
            // the edited instances.
            Use(path);

            Assert.Equal(canInsert, EventDefinitionSetupService.Instance.GetAllEventDefinitions().Single(d => d.ID == note.ID).CanInsert);
        }
    }
}
