/*
 * Works on the analyser settings file and montage storage at the data layer, without the review
 * service. The first test seeds a settings file with a shipped protocol and saves a Bands protocol
 * through the protocol manager. It then loads that protocol connected to the exam, runs the
 * processor over each grand epoch and archives it into the exam. The second test stores one
 * montage in the exam and one in an external file. It then checks that the manager resolves the
 * archived ID, the external ID and the all-recorded-electrodes ID, and returns null for an unknown
 * one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;
using Zendeza.Data.Analyser.Settings;
using Zendeza.Data.Exam;
using Zendeza.Domain.ComplexTypes;
using Zendeza.Domain.Core.Common.Types;
using Zendeza.Domain.Entities;
using Zendeza.Domain.Types;
using Zendeza.Infrastructure.EegCommon.Montages;
using Zendeza.Services.Eeg.Analyser;
using Zendeza.Services.Eeg.Analyser.AnalyserProcessors;
using Zendeza.Services.Eeg.Reference;

namespace Zendeza.Tests.Services
{
    public class EegServicesFileTests
    {
        /// <summary>
        /// Same trend as in the export tests, except that the band carries no archived status.
        /// </summary>
        private static AnalyserTrendDefinition BandPower(AnalyserChannel channel, string band, decimal inf, decimal sup) => new AnalyserTrendDefinition
        {
            ID = Guid.NewGuid(), Name = band, TrendType = AnalyserTrendType.AbsolutePower, Channel = channel, EntityStatus = EntityStatus.New,
            CalculationParameters = new AnalyserCalculationParameters
            {
                EpochFft = TimeSpan.FromSeconds(2), ReferenceType = ReferenceType.G2, HighPassFilter = 0.5m, LowPassFilter = 30m,
                FrequencyBand = new FrequencyBand(band, inf, sup, true) { ID = Guid.NewGuid(), EntityStatus = EntityStatus.New }
            }
        };

        [Fact]
        public void AnalyserProtocolSavedInTheSettingsRunsOverTheRecording()
        {
            var dir = EegTrace.NewDir();
            // Channel 1 carries the sine and channel 2 is all zeros, 4 * Fs samples each. The
            // analyser channel is 1, aliased Fp1.
            var trace = EegTrace.Create(dir, EegTrace.Sine(10, 4 * EegTrace.Fs), new double[4 * EegTrace.Fs]);
            var setup = Path.Combine(dir, "analyserSetup.prg");
            var channel = new AnalyserChannel(1) { ID = Guid.NewGuid(), Alias = "Fp1", EntityStatus = EntityStatus.New };
            var alpha = BandPower(channel, "Alpha", 8, 12);
            var beta = BandPower(channel, "Beta", 18, 25);
            // Here the cell holds the trend objects themselves rather than their IDs.
            var cell = new AnalyserCellDefinition { ID = Guid.NewGuid(), TrendDefinitions = new List<AnalyserTrendDefinition> { alpha, beta }, IndexDefinitions = new List<AnalyserIndexDefinition>(), EntityStatus = EntityStatus.New };
            var protocol = new AnalyserProtocol { ID = Guid.NewGuid(), Name = "Bands", GrandEpochPeriod = TimeSpan.FromSeconds(2), PageLength = TimeSpan.FromMinutes(10), CellDefinitions = new List<AnalyserCellDefinition> { cell }, ArchivedStatusType = ArchivedStatusType.External };
            // The settings file is created first with one shipped protocol and every other list
            // empty, so the manager writes into an existing file.
            using (var shipped = new AnalyserSettingsContext4(setup))
            {
                shipped.AnalyserProtocols = new List<AnalyserProtocol> { new AnalyserProtocol { ID = Guid.NewGuid(), Name = "Shipped", GrandEpochPeriod = TimeSpan.FromSeconds(2), CellDefinitions = new List<AnalyserCellDefinition>(), EntityStatus = EntityStatus.New } };
                shipped.AnalyserTrendDefinitions = new List<AnalyserTrendDefinition>();
                shipped.AnalyserChannels = new List<AnalyserChannel>();
                shipped.AnalyserFrequencyBands = new List<FrequencyBand>();
                shipped.AnalyserIndexDefinitions = new List<AnalyserIndexDefinition>();
                shipped.AnalyserAlarms = new List<AnalyserAlarmDefinition>();
                shipped.SaveChanges();
            }
            var exam = EegTrace.Open(trace, FileOpenMode.Edit);
            using (var settings = new AnalyserSettingsUnitOfWork(setup))
            {
                // Protocol, trends, channel, bands and index definitions are set on one unit of
                // work and written by the single Commit below.
                ConnectedAnalyserProtocolManager.SetAllAnalyserProtocols(settings, exam, new List<AnalyserProtocol> { protocol });
                ConnectedAnalyserProtocolManager.SetAllExternalTrendDefinitions(settings, new List<AnalyserTrendDefinition> { alpha, beta });
                ConnectedAnalyserProtocolManager.SetAllExternalChannels(settings, new List<AnalyserChannel> { channel });
                ConnectedAnalyserProtocolManager.SetAllExternalFrequencyBands(settings, new List<FrequencyBand> { alpha.CalculationParameters.FrequencyBand, beta.CalculationParameters.FrequencyBand });
                ConnectedAnalyserProtocolManager.SetAllExternalUserIndexDefinitions(settings, new List<AnalyserIndexDefinition>());
                settings.Commit();
            }

            using (var settings = new AnalyserSettingsUnitOfWork(setup))
            {
                // Single with the name Bands shows the shipped protocol is not among the external
                // protocols returned after the set.
                Assert.Equal("Bands", ConnectedAnalyserProtocolManager.GetAllExternalConnectedAnalyserProtocol(exam, settings).Single().Name);
                var loaded = ConnectedAnalyserProtocolManager.GetConnectedAnalyserProtocolByID(protocol.ID, exam, settings);
                // The channel's alias has been resolved to the exam's electrode labelled Fp1.
                Assert.Equal("Fp1", loaded.TrendDefinitionsInCellTrendType[0].Channel.Electrodes.Single().NotInvertingInputLabel);

                var analyser = new AnalyserProcessor(loaded, null, 50);
                var electrodes = exam.ConnectRepository.Get().ActiveElectrodes;
                var periods = new List<List<AnalyserTrendData>>();
                // Steps through the recording one grand epoch at a time. Each period's raw data is
                // decoded, mapped onto the active electrodes and processed.
                for (var t = exam.MultiExamInfoTrace.RecordingBegin; t < exam.MultiExamInfoTrace.RecordingEnd; t += loaded.GrandEpochPeriod)
                    periods.Add(analyser.ProcessPeriod(RawDataConverter.MakeElectrodeData(electrodes, exam.RawDataRepository.GetDecodedByInterval(t, loaded.GrandEpochPeriod))));

                Assert.Equal(2, periods.Count);
                // In every period, Alpha must exceed Beta by a factor of 1000.
                Assert.All(periods, p => Assert.True(p.Single(v => v.TrendDefinition.Name == "Alpha").Values[0][0] > 1000 * p.Single(v => v.TrendDefinition.Name == "Beta").Values[0][0]));

                // Archiving writes the protocol into the exam. The Commit stores it before its
                // status is read back as Archived.
                ConnectedAnalyserProtocolManager.SetArchivedAnalyserProtocol(exam, loaded);
                exam.Commit();
                Assert.Equal(ArchivedStatusType.Archived, ConnectedAnalyserProtocolManager.GetAllArchivedConnectedAnalyserProtocol(exam).Single(p => p.ID == protocol.ID).ArchivedStatusType);
            }
            exam.Dispose();
        }

        [Fact]
        public void ConnectedMontageIsArchivedThenExternalThenAllRecordedElectrodes()
        {
            var dir = EegTrace.NewDir();
            var trace = EegTrace.Create(dir, new double[EegTrace.Fs], new double[EegTrace.Fs]);
            // Each montage has one line with electrode 2 as inverting and 1 as not inverting,
            // which read back as Fp2 and Fp1.
            Montage Bipolar(string name)
            {
                var m = new Montage { ID = Guid.NewGuid(), Name = name, BaseTime = new BaseTime(TimeSpan.FromSeconds(10)), MasterGain = 70 };
                m.MontageLines.Add(new MontageLine { InvNotInvElectrodeIDs = Tuple.Create(2L, 1L), Gain = 70 });
                return m;
            }
            var archived = Bipolar("Archived");
            var external = Bipolar("External");
            var montages = Path.Combine(dir, "systemMontages.xml");
            // An empty montage document with a version and a new Guid, so the unit of work has a
            // file to open.
            File.WriteAllText(montages, "<Montages Version=\"1.00\" Guid=\"" + Guid.NewGuid() + "\" />");
            using (var externalMontages = new ExternalMontageUnitOfWork(montages))
            {
                // CommitTemporary followed by Commit stores the external montage in the file.
                externalMontages.CommitTemporary(new List<Montage> { external });
                externalMontages.Commit();
            }
            var exam = EegTrace.Open(trace, FileOpenMode.Edit);
            exam.ArchivedMontageRepository.Add(archived);
            exam.Commit();
            // Disposed and reopened read-only, so the lookups below read what was saved rather
            // than in-memory state.
            exam.Dispose();

            exam = EegTrace.Open(trace, FileOpenMode.ReadOnly);
            using (var externalMontages = new ExternalMontageUnitOfWork(montages))
            {
                // the trace header keeps no montage ID: each reading gives the archived montage a new one
                var fromExam = ConnectedMontageManager.GetConnectedMontageByID(exam.ArchivedMontageRepository.GetAll().Single().ID, exam, externalMontages);
                var fromSettings = ConnectedMontageManager.GetConnectedMontageByID(external.ID, exam, externalMontages);
                // The fixed Guid asks for the montage built from every recorded electrode rather
                // than a stored one.
                var all = ConnectedMontageManager.GetConnectedMontageByID(MontageDefinitionGuids.AllRecordedElectrodesGuid, exam, externalMontages);

                Assert.Equal(("Archived", "Fp2", "Fp1"), (fromExam.Name, fromExam.MontageLines[0].ElectrodeInv.NotInvertingInputLabel, fromExam.MontageLines[0].ElectrodeNotInv.NotInvertingInputLabel));
                Assert.True(fromSettings.IsConnected && fromSettings.Name == "External");
                // One line per recorded electrode, in order: Fp1, then Fp2.
                Assert.Equal(new[] { "Fp1", "Fp2" }, all.MontageLines.Select(l => l.ElectrodeInv.NotInvertingInputLabel));
                // An ID found in neither store and not a fixed one gives null rather than an
                // exception.
                Assert.Null(ConnectedMontageManager.GetConnectedMontageByID(Guid.NewGuid(), exam, externalMontages));
            }
            exam.Dispose();
        }
    }
}
