/*
 * Round-trips analyser configuration and analysed data through their files. A protocol graph
 * written table by table with AnalyserSettingsContext4 must come back whole through
 * AnalyserSettingsUnitOfWork, and an index must come back linked to its trend. Trend values
 * appended epoch by epoch to a data file must be read back by time window. Protocol builds the
 * graph each test saves, and each test instance uses a fresh folder that Dispose removes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;
using Zendeza.Data.Analyser.Data;
using Zendeza.Data.Analyser.Settings;
using Zendeza.Data.Exam;
using Zendeza.Domain.ComplexTypes;
using Zendeza.Domain.Core.Common.Types;
using Zendeza.Domain.Entities;
using Zendeza.Domain.Types;

namespace Zendeza.Tests.Data.Analyser
{
    public class AnalyserFileTests : IDisposable
    {
        private readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "fft" + Guid.NewGuid().ToString("N"))).FullName;

        public void Dispose() => Directory.Delete(dir, true);

        /// <summary>
        /// Builds one protocol whose single cell, at row 1 and column 2, holds one trend on channel
        /// 3 with an Alpha band from 8 to 12.5 and a Low alarm. Every object gets a fresh ID and
        /// EntityStatus.New.
        /// </summary>
        private static AnalyserProtocol Protocol()
        {
            var band = new FrequencyBand("Alpha", 8m, 12.5m, true) { ID = Guid.NewGuid(), EntityStatus = EntityStatus.New };
            var trend = new AnalyserTrendDefinition
            {
                ID = Guid.NewGuid(),
                Name = "Alpha power",
                TrendType = AnalyserTrendType.NumericalValue,
                UnitOfMeasure = "uV",
                Channel = new AnalyserChannel(3) { ID = Guid.NewGuid(), Alias = "C3" },
                CalculationParameters = new AnalyserCalculationParameters { EpochFft = TimeSpan.FromSeconds(2), HighPassFilter = 0.5m, LowPassFilter = 30m, NotchFilter = true, FrequencyBand = band },
                EntityStatus = EntityStatus.New
            };
            var alarm = new AnalyserAlarmDefinition { ID = Guid.NewGuid(), Name = "Low", EntityStatus = EntityStatus.New };
            var cell = new AnalyserCellDefinition { ID = Guid.NewGuid(), Row = 1, Column = 2, TrendDefinitions = new List<AnalyserTrendDefinition> { trend }, IndexDefinitions = new List<AnalyserIndexDefinition>(), Alarm = alarm, EntityStatus = EntityStatus.New };
            return new AnalyserProtocol { ID = Guid.NewGuid(), Name = "EEG trend", GrandEpochPeriod = TimeSpan.FromSeconds(1), PageLength = TimeSpan.FromMinutes(10), CellDefinitions = new List<AnalyserCellDefinition> { cell }, EntityStatus = EntityStatus.New };
        }

        [Fact]
        public void AnalyserSettingsFileRoundTrip()
        {
            var path = Path.Combine(dir, "analyserSetup.prg");
            var protocol = Protocol();
            var trend = protocol.CellDefinitions[0].TrendDefinitions[0];
            // Each table list is set separately and holds the same instances the protocol graph
            // points to; the index list is set even when it is empty.
            using (var context = new AnalyserSettingsContext4(path))
            {
                context.AnalyserProtocols = new List<AnalyserProtocol> { protocol };
                context.AnalyserTrendDefinitions = new List<AnalyserTrendDefinition> { trend };
                context.AnalyserChannels = new List<AnalyserChannel> { trend.Channel };
                context.AnalyserFrequencyBands = new List<FrequencyBand> { trend.CalculationParameters.FrequencyBand };
                context.AnalyserIndexDefinitions = new List<AnalyserIndexDefinition>();
                context.AnalyserAlarms = new List<AnalyserAlarmDefinition> { protocol.CellDefinitions[0].Alarm };
                context.SaveChanges();
            }

            using (var unitOfWork = new AnalyserSettingsUnitOfWork(path))
            {
                // On read the unit of work rebuilds the graph: the cell comes back with its alarm,
                // and the trend with its channel, frequency band and calculation parameters.
                var loaded = unitOfWork.AnalyserProtocolRepository.GetAll().Single();
                Assert.Equal((protocol.ID, "EEG trend", TimeSpan.FromSeconds(1)), (loaded.ID, loaded.Name, loaded.GrandEpochPeriod));
                var cell = loaded.CellDefinitions.Single();
                Assert.Equal((1, 2, "Low"), (cell.Row, cell.Column, cell.Alarm.Name));
                var loadedTrend = cell.TrendDefinitions.Single();
                Assert.Equal(("Alpha power", "C3", "Alpha", 12.5m, true, 30m), (loadedTrend.Name, loadedTrend.Channel.Alias, loadedTrend.CalculationParameters.FrequencyBand.Name,
                    loadedTrend.CalculationParameters.FrequencyBand.Sup, loadedTrend.CalculationParameters.NotchFilter, loadedTrend.CalculationParameters.LowPassFilter));
                // The channel built as AnalyserChannel(3) comes back with 3 as its single ID.
                Assert.Equal(new[] { 3L }, unitOfWork.AnalyserChannelRepository.GetAll().Single().IDs);
            }
        }

        [Fact]
        public void SavedIndexIsReadBackWithItsTrend()
        {
            var path = Path.Combine(dir, "analyserSetup.prg");
            var protocol = Protocol();
            var cell = protocol.CellDefinitions[0];
            var trend = cell.TrendDefinitions[0];
            // The index refers to the trend both as an object and by TrendAId; the read-back
            // checks that the object link is restored.
            var index = new AnalyserIndexDefinition { ID = Guid.NewGuid(), Name = "Ratio", K = 1m, TrendA = trend, TrendAId = trend.ID, EntityStatus = EntityStatus.New };
            cell.IndexDefinitions.Add(index);
            using (var context = new AnalyserSettingsContext4(path))
            {
                context.AnalyserProtocols = new List<AnalyserProtocol> { protocol };
                context.AnalyserTrendDefinitions = new List<AnalyserTrendDefinition> { trend };
                context.AnalyserChannels = new List<AnalyserChannel> { trend.Channel };
                context.AnalyserFrequencyBands = new List<FrequencyBand> { trend.CalculationParameters.FrequencyBand };
                context.AnalyserIndexDefinitions = new List<AnalyserIndexDefinition> { index };
                context.AnalyserAlarms = new List<AnalyserAlarmDefinition> { cell.Alarm };
                context.SaveChanges();
            }

            using (var unitOfWork = new AnalyserSettingsUnitOfWork(path))
            {
                Assert.Equal("Alpha power", unitOfWork.AnalyserIndexDefinitionRepository.GetAll().Single().TrendA?.Name);
            }
        }

        [Fact]
        public void AnalyserDataIsAppendedAndReadByInterval()
        {
            var path = Path.Combine(dir, "ext_temp.fft");
            var begin = new DateTime(2020, 1, 1, 10, 0, 0);
            var protocol = Protocol();
            var trend = protocol.CellDefinitions[0].TrendDefinitions[0];
            string created = null;
            // The file is created as a temporary file spanning one hour; FileCreated reports its
            // path, which is checked after the context is disposed.
            using (var context = new AnalyserDataContext4(path, FileOpenMode.CreateNewTempFile, begin, begin.AddHours(1)))
            {
                context.FileCreated += (s, p) => created = p;
                context.AnalyserProtocols = new List<AnalyserProtocol> { protocol };
                // The protocol is saved before any data is appended.
                Assert.True(context.SaveChanges());
                for (var epoch = 0; epoch < 4; epoch++)
                {
                    // Four epochs one second apart, at seconds 0 to 3, with values 0, 1.5, 3 and
                    // 4.5.
                    context.Append(begin.AddSeconds(epoch), new List<AnalyserTrendData> { new AnalyserTrendData(trend, new[] { epoch * 1.5 }) });
                }
            }
            Assert.Equal(path, created);

            using (var context = new AnalyserDataContext4(path, FileOpenMode.ReadOnly, begin, begin.AddHours(1)))
            {
                Assert.Equal("Alpha power", context.AnalyserProtocols.Single().CellDefinitions.Single().TrendDefinitions.Single().Name);
                // A two-second window starting at second 1 returns the epochs at seconds 1, 2 and
                // 3, so both ends of the window are included.
                var data = context.GetAnalysedData(begin.AddSeconds(1), TimeSpan.FromSeconds(2)).Single();
                Assert.Equal(new[] { 1.5, 3.0, 4.5 }, data.Values.Select(v => v.Single()));
                // The analysed time reaches one second past the last appended epoch at second 3.
                Assert.Equal(begin.AddSeconds(4), context.GetAlreadyAnalysedTime());
            }
        }
    }
}
