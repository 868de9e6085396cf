using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using Xunit;
using Zendeza.Data.Analyser.Data;
using Zendeza.Domain.ComplexTypes;
using Zendeza.Domain.Core.Common.Types;
using Zendeza.Domain.Entities;
using Zendeza.Domain.Types;
using Zendeza.Services.Common;
using Zendeza.Services.Dto.Types;
using Zendeza.Services.Export;
using Zendeza.Tests.Data.Eeg;
using Zendeza.Tests.Services.EegReviewX;

namespace Zendeza.Tests.Services
{
    [Collection("EegReviewX")]
    public class AnalyserExportTests
    {
        private static AnalyserTrendDefinition BandPower(AnalyserChannel channel, string band, decimal inf, decimal sup) => new AnalyserTrendDefinition
        {
            ID = Guid.NewGuid(), Name = band, TrendType = AnalyserTrendType.AbsolutePower, Channel = channel, EntityStatus = EntityStatus.New,
            CalculationParameters = new AnalyserCalculationParameters
            {
                EpochFft = TimeSpan.FromSeconds(2), ReferenceType = ReferenceType.G2, HighPassFilter = 0.5m, LowPassFilter = 30m,
                FrequencyBand = new FrequencyBand(band, inf, sup, true) { ID = Guid.NewGuid(), ArchivedStatusType = ArchivedStatusType.External, EntityStatus = EntityStatus.New }
            }
        };

        [Fact]
        public void ArchivedProtocolDataIsExportedOneColumnPerTrendOneRowPerEpoch()
        {
            using (var f = new ExamFixture())
            {
                var analyser = f.Service.AnalyserService;
                var channel = new AnalyserChannel(1) { ID = Guid.NewGuid(), Alias = "Fp1", ArchivedStatusType = ArchivedStatusType.External, EntityStatus = EntityStatus.New };
                var trends = new List<AnalyserTrendDefinition> { BandPower(channel, "Alpha", 8, 12), BandPower(channel, "Delta", 1, 4) };
                var cell = new AnalyserCellDefinition { ID = Guid.NewGuid(), TrendDefinitionIDs = trends.Select(t => t.ID).ToList(), IndexDefinitionIDs = new List<Guid>(), EntityStatus = EntityStatus.New };
                var protocol = new AnalyserProtocol { ID = Guid.NewGuid(), Name = "Bands", GrandEpochPeriod = TimeSpan.FromSeconds(2), PageLength = TimeSpan.FromMinutes(10), CellDefinitions = new List<AnalyserCellDefinition> { cell }, ArchivedStatusType = ArchivedStatusType.External, EntityStatus = EntityStatus.New };
                analyser.SaveAllSettings(new List<AnalyserProtocol> { protocol }, trends, new List<AnalyserChannel> { channel },
                    trends.Select(t => t.CalculationParameters.FrequencyBand).ToList(), new List<AnalyserIndexDefinition>());
                var archived = analyser.ArchiveProtocol(protocol.ID);
                // the archive connector that names a new analysis file is not here: the archived protocol goes into the exam's file with the data writer
                var trace = f.Service.GetMultiExamInfoTrace();
                using (var file = new AnalyserDataContext4(f.Visit.ExamFiles[0].PathFileAnalysis, FileOpenMode.CreateNewTempFile, trace.RecordingBegin, trace.RecordingEnd))
                {
                    archived.EntityStatus = EntityStatus.New;
                    file.AnalyserProtocols = new List<AnalyserProtocol> { archived };
                    Assert.True(file.SaveChanges());
                }
                f.Reopen();
                analyser = f.Service.AnalyserService;
                archived = analyser.GetAllAnalyserProtocols().Single(p => p.ArchivedStatusType == ArchivedStatusType.Archived);
                analyser.AnalyserDoWork(null, new DoWorkEventArgs(new List<object> { archived.ID, Guid.Empty }));

                var path = Path.Combine(f.Dir, "analyser.txt");
                var start = TraceFixture.Start;
                var intervals = new List<Interval> { new Interval(start, start.AddSeconds(2)) };
                var r = ExportService.CreateAnalyserFile(new AnalyzerExportArguments { FilePath = path, Service = f.Service, FileType = ExportFileTypes.TxtFile, Intervals = intervals });
                Assert.True(r.Successful, r.Reasoning?.ToString());

                var lines = File.ReadAllLines(path).Select(l => l.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)).ToList();
                Assert.Equal(new[] { "AbsolutePower", "AbsolutePower" }, lines[0]);
                Assert.Equal(new[] { "Fp1", "Fp1" }, lines[1]);
                Assert.Equal(3, lines.Count);
                var data = analyser.GetAnalyserData(archived.ID, start, TimeSpan.FromSeconds(2));
                var names = archived.CellDefinitions.Single().TrendDefinitionIDs.Select(id => data.Single(d => d.TrendDefinition.ID == id).TrendDefinition.Name);
                Assert.Equal(new[] { "Alpha", "Delta" }, names);
                Assert.Equal(new[] { start.ToString("HH:mm:ss") }.Concat(names.Select(n => data.Single(d => d.TrendDefinition.Name == n).Values[0][0].ToString("N2"))), lines[2]);
                Assert.True(double.Parse(lines[2][1]) > 0);

                var whole = ExportService.CreateAnalyserFile(new AnalyzerExportArguments { FilePath = Path.Combine(f.Dir, "whole.txt"), Service = f.Service, FileType = ExportFileTypes.TxtFile });
                Assert.True(whole.Successful, whole.Reasoning?.ToString());
            }
        }
    }
}
