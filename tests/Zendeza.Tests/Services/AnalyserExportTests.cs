/*
 * Runs the analyser over exam traces through the review service and exports its results to text.
 * BandPower and SaveBandProtocol build a one-channel protocol with Alpha (8–12) and Delta (1–4)
 * absolute-power trends and save it as external settings. Each test archives the protocol into the
 * exam, runs the analysis and reads values back. One test compares band powers on a sine trace,
 * with and without an analysis file path. The other checks the export's header rows and that its
 * epoch row matches the stored values.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using Xunit;
using Zendeza.Domain.ComplexTypes;
using Zendeza.Domain.Core.Common.Types;
using Zendeza.Domain.Entities;
using Zendeza.Domain.Types;
using Zendeza.EegReviewX.Services;
using Zendeza.EegReviewX.Services.Services;
using Zendeza.Infrastructure.EegCommon;
using Zendeza.Services.Common;
using Zendeza.Services.Dto.Types;
using Zendeza.Services.Export;
using Zendeza.Tests.Data.Eeg;
using Zendeza.Tests.Services.EegReviewX;

namespace Zendeza.Tests.Services
{
    /// <summary>
    /// Tests in the EegReviewX collection run one after another, never in parallel with each other.
    /// </summary>
    [Collection("EegReviewX")]
    public class AnalyserExportTests
    {
        /// <summary>
        /// Every trend uses a 2 s FFT epoch and 0.5–30 filters. Only the name and band bounds
        /// change, and the name is what the tests look values up by.
        /// </summary>
        private static AnalyserTrendDefinition BandPower(AnalyserChannel channel, string band, decimal inf, decimal sup) => new AnalyserTrendDefinition
        {
            ID = Guid.NewGuid(), Name = band, TrendType = AnalyserTrendType.AbsolutePower, Channel = channel, EntityStatus = EntityStatus.New,
            CalculationParameters = new AnalyserCalculationParameters
            {
                EpochFft = TimeSpan.FromSeconds(2), ReferenceType = ReferenceType.G2, HighPassFilter = 0.5m, LowPassFilter = 30m,
                FrequencyBand = new FrequencyBand(band, inf, sup, true) { ID = Guid.NewGuid(), ArchivedStatusType = ArchivedStatusType.External, EntityStatus = EntityStatus.New }
            }
        };

        private static AnalyserProtocol SaveBandProtocol(AnalyserService analyser)
        {
            var channel = new AnalyserChannel(1) { ID = Guid.NewGuid(), Alias = "Fp1", ArchivedStatusType = ArchivedStatusType.External, EntityStatus = EntityStatus.New };
            var trends = new List<AnalyserTrendDefinition> { BandPower(channel, "Alpha", 8, 12), BandPower(channel, "Delta", 1, 4) };
            // The cell refers to trends by ID only, so those IDs must match the trend list passed
            // to SaveAllSettings.
            var cell = new AnalyserCellDefinition { ID = Guid.NewGuid(), TrendDefinitionIDs = trends.Select(t => t.ID).ToList(), IndexDefinitionIDs = new List<Guid>(), EntityStatus = EntityStatus.New };
            var protocol = new AnalyserProtocol { ID = Guid.NewGuid(), Name = "Bands", GrandEpochPeriod = TimeSpan.FromSeconds(2), PageLength = TimeSpan.FromMinutes(10), CellDefinitions = new List<AnalyserCellDefinition> { cell }, ArchivedStatusType = ArchivedStatusType.External, EntityStatus = EntityStatus.New };
            // Protocols, trends, channels, bands and index definitions are saved in one call, with
            // the bands taken from the trends.
            analyser.SaveAllSettings(new List<AnalyserProtocol> { protocol }, trends, new List<AnalyserChannel> { channel },
                trends.Select(t => t.CalculationParameters.FrequencyBand).ToList(), new List<AnalyserIndexDefinition>());
            return protocol;
        }

        // The analyser panel's process command on an exam without an analysis file: the visit leaves the path empty
        // (the viewer) or names a file that is not there yet.
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void AnalyserRunOnANewExamPutsASinesPowerInItsBand(bool analysisFileNamed)
        {
            using (var f = new ExamFixture())
            {
                // Two channels carrying the same sine, each 4 * Fs samples long, written into a
                // sine folder under the fixture directory.
                var trace = EegTrace.Create(Directory.CreateDirectory(Path.Combine(f.Dir, "sine")).FullName, EegTrace.Sine(10, 4 * EegTrace.Fs), EegTrace.Sine(10, 4 * EegTrace.Fs));
                // With true, the path names a .fft file beside the trace that does not exist yet.
                // With false, it is null.
                var exam = new ExamContext { PathFileEeg = trace, PathFileAnalysis = analysisFileNamed ? Path.ChangeExtension(trace, "fft") : null, ListPathFileVideo = new List<string>() };
                using (var service = new EegService(1, new VisitContext { ExamFiles = new List<ExamContext> { exam } }, FileOpenMode.Edit, f.SettingsFolder, BrainQuickType.BrainQuickViewer))
                {
                    var analyser = service.AnalyserService;
                    var archived = analyser.ArchiveProtocol(SaveBandProtocol(analyser).ID);
                    // Starts the analysis in the background with the same arguments the other test
                    // passes to the worker directly.
                    analyser.StartAnalyseData(archived.ID, Guid.Empty);
                    var deadline = DateTime.Now.AddSeconds(30);
                    // Polls every 50 ms until progress reaches 100 and the run has ended, for up
                    // to 30 s. Past the deadline, the asserts run on whatever was computed.
                    while ((analyser.Progress < 100 || analyser.IsRunning) && DateTime.Now < deadline)
                        System.Threading.Thread.Sleep(50);

                    var data = analyser.GetAnalyserData(archived.ID, EegTrace.Start.AddSeconds(2), TimeSpan.FromSeconds(2));
                    double Power(string band) => data.Single(d => d.TrendDefinition.Name == band).Values[0][0];
                    // The message prints both powers when the factor of 100 is not reached.
                    Assert.True(Power("Alpha") > 100 * Power("Delta"), $"alpha {Power("Alpha")}, delta {Power("Delta")}");
                }
            }
        }

        [Fact]
        public void ArchivedProtocolDataIsExportedOneColumnPerTrendOneRowPerEpoch()
        {
            using (var f = new ExamFixture())
            {
                var analyser = f.Service.AnalyserService;
                var archived = analyser.ArchiveProtocol(SaveBandProtocol(analyser).ID);
                // Calls the worker body directly on this thread, so the analysis has finished when
                // it returns and no polling is needed.
                analyser.AnalyserDoWork(null, new DoWorkEventArgs(new List<object> { archived.ID, Guid.Empty }));

                var path = Path.Combine(f.Dir, "analyser.txt");
                var start = TraceFixture.Start;
                var intervals = new List<Interval> { new Interval(start, start.AddSeconds(2)) };
                // The single interval limits the export to the first 2 s, one grand epoch, hence a
                // single data row.
                var r = ExportService.CreateAnalyserFile(new AnalyzerExportArguments { FilePath = path, Service = f.Service, FileType = ExportFileTypes.TxtFile, Intervals = intervals });
                Assert.True(r.Successful, r.Reasoning?.ToString());

                var lines = File.ReadAllLines(path).Select(l => l.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)).ToList();
                Assert.Equal(new[] { "AbsolutePower", "AbsolutePower" }, lines[0]);
                Assert.Equal(new[] { "Fp1", "Fp1" }, lines[1]);
                // Two header rows (trend type, then channel alias) and one data row.
                Assert.Equal(3, lines.Count);
                var data = analyser.GetAnalyserData(archived.ID, start, TimeSpan.FromSeconds(2));
                // Columns follow the order of trend IDs in the cell, so the names are read in that
                // order to build the expected row.
                var names = archived.CellDefinitions.Single().TrendDefinitionIDs.Select(id => data.Single(d => d.TrendDefinition.ID == id).TrendDefinition.Name);
                Assert.Equal(new[] { "Alpha", "Delta" }, names);
                // The row is the epoch start as HH:mm:ss, followed by each trend's value formatted
                // N2.
                Assert.Equal(new[] { start.ToString("HH:mm:ss") }.Concat(names.Select(n => data.Single(d => d.TrendDefinition.Name == n).Values[0][0].ToString("N2"))), lines[2]);
                // Alpha's printed value must be positive, so the row comparison cannot pass on an
                // analysis that produced zeros.
                Assert.True(double.Parse(lines[2][1]) > 0);

                // Without Intervals the export must still succeed. Only success is checked.
                var whole = ExportService.CreateAnalyserFile(new AnalyzerExportArguments { FilePath = Path.Combine(f.Dir, "whole.txt"), Service = f.Service, FileType = ExportFileTypes.TxtFile });
                Assert.True(whole.Successful, whole.Reasoning?.ToString());
            }
        }
    }
}
