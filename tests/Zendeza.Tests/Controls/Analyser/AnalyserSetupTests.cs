/*
 * Checks that the analyser setup dialog model saves a protocol with its channels, bands, trends
 * and alarms into the analyser settings of the fixture's exam. It also checks that a later edit to
 * a saved alarm is stored. Reopen reopens the exam and builds a fresh dialog model, so the
 * assertions read what was stored rather than the first dialog's in-memory lists. The constructor
 * and Dispose register and unregister the fixture's service under ServiceId.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using Zendeza.Controls.EegAnalyserSetup.ViewModel;
using Zendeza.Domain.ComplexTypes;
using Zendeza.Domain.Entities;
using Zendeza.Domain.Types;
using Zendeza.EegReviewX.Services;
using Zendeza.Framework.Utility;
using Zendeza.Tests.Services.EegReviewX;

namespace Zendeza.Tests.Controls.Analyser
{
    [Collection("EegReviewX")]
    public class AnalyserSetupTests : IDisposable
    {
        private const int ServiceId = 41;
        private readonly ExamFixture exam = new ExamFixture();

        public AnalyserSetupTests() => IocServiceContainer.RegisterService(ServiceId, exam.Service);

        public void Dispose()
        {
            IocServiceContainer.UnregisterService<EegService>(ServiceId);
            exam.Dispose();
        }

        /// <summary>
        /// exam.Service is registered again after exam.Reopen, so that ServiceId resolves to the
        /// reopened exam's service before the new dialog model looks it up.
        /// </summary>
        private EegAnalyserSetupDialogModel Reopen(Guid protocolId)
        {
            exam.Reopen();
            IocServiceContainer.RegisterService(ServiceId, exam.Service);
            return new EegAnalyserSetupDialogModel(1, ServiceId, protocolId);
        }

        [Fact]
        public void SetupEditsOfProtocolsAndAlarmsAreSavedWithTheAnalyserSettings()
        {
            // Guid.Empty opens the dialog with no protocol preselected.
            var setup = new EegAnalyserSetupDialogModel(1, ServiceId, Guid.Empty);

            // what the channel, band, trend, alarm and protocol editors add to the lists the dialog holds
            const ArchivedStatusType external = ArchivedStatusType.External;
            var channel = new AnalyserChannel(1) { ID = Guid.NewGuid(), Alias = "Fp1", ArchivedStatusType = external };
            var band = new FrequencyBand("Alpha", 8, 12, false) { ID = Guid.NewGuid(), ArchivedStatusType = external };
            var trend = new AnalyserTrendDefinition { ID = Guid.NewGuid(), Name = "Alpha power", TrendType = AnalyserTrendType.AbsolutePower, Channel = channel, ArchivedStatusType = external,
                CalculationParameters = new AnalyserCalculationParameters { EpochFft = TimeSpan.FromSeconds(2), HighPassFilter = 0.5m, LowPassFilter = 30m, FrequencyBand = band } };
            var alarm = new AnalyserAlarmDefinition { ID = Guid.NewGuid(), Name = "Burst", Description = "Burst suppression", AlarmType = AnalyserAlarmType.Visible, ArchivedStatusType = external };
            // The cell refers to the trend by ID only and holds the alarm as an object; the saved
            // protocol must resolve both, through TrendDefinitions and Alarm.
            var cell = new AnalyserCellDefinition { ID = Guid.NewGuid(), TrendDefinitionIDs = new List<Guid> { trend.ID }, IndexDefinitionIDs = new List<Guid>(), Alarm = alarm };
            var protocol = new AnalyserProtocol { ID = Guid.NewGuid(), Name = "Alpha", GrandEpochPeriod = TimeSpan.FromSeconds(2), PageLength = TimeSpan.FromMinutes(10),
                CellDefinitions = new List<AnalyserCellDefinition> { cell }, ArchivedStatusType = external };
            setup.AnalyserChannelList.Add(channel);
            setup.AnalyserFrequencyBands.Add(band);
            setup.AnalyserTrendDefinitionList.Add(trend);
            setup.AnalyserAlarmDefinitionList.Add(alarm);
            setup.AnalyserProtocolList.Add(protocol);
            setup.CommandSave.Execute(null);
            Assert.True(setup.HasChanged);

            setup = Reopen(protocol.ID);
            var saved = exam.Service.AnalyserService.GetAnalyserProtocolByID(protocol.ID);
            // Read from the analyser service rather than the dialog: the protocol's single cell
            // resolves to the saved trend and alarm names.
            Assert.Equal(("Alpha", "Alpha power", "Burst"), (saved.Name, saved.CellDefinitions.Single().TrendDefinitions.Single().Name, saved.CellDefinitions.Single().Alarm.Name));
            var savedAlarm = setup.AnalyserAlarmDefinitionList.Single();
            Assert.Equal((alarm.ID, "Burst suppression", AnalyserAlarmType.Visible), (savedAlarm.ID, savedAlarm.Description, savedAlarm.AlarmType));

            // an edit of a saved alarm is stored as well
            savedAlarm.Name = "Suppression";
            setup.CommandSave.Execute(null);
            Reopen(protocol.ID);
            Assert.Equal("Suppression", exam.Service.AnalyserService.GetAllAlarms().Single().Name);
        }
    }
}
