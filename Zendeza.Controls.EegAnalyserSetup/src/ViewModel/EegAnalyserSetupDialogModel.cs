/*
 * Loads every analyser setting list from the AnalyserService of the EEG service found for
 * serviceId and exposes them as bindable properties for the setup views. The views edit these
 * lists in place, so CommandSave passes the same list instances back to SaveAllSettings.
 * SelectedAnalyserProtocolID starts at the protocol passed in and is updated by the layout editor.
 * The column width properties carry splitter positions between the host and the views.
 */
using System;
using System.Collections.Generic;
using DevExpress.Mvvm;
using Zendeza.Domain.Entities;
using Zendeza.EegReviewX.Services;
using Zendeza.EegReviewX.Services.Services;
using Zendeza.Framework.Utility;

namespace Zendeza.Controls.EegAnalyserSetup.ViewModel
{
    /// <summary>
    /// Analyser setup dialog of the EEG window: the protocols, trends, channels, frequency bands, user indexes and
    /// alarms of the analyser, loaded through the AnalyserService, and CommandSave, which stores the edited lists.
    /// The grid column widths are handed in and read back by the host.
    /// </summary>
    public class EegAnalyserSetupDialogModel : ViewModelBase
    {
        private readonly AnalyserService analyserService;

        public EegAnalyserSetupDialogModel(int windowId, int serviceId, Guid protocolId)
        {
            // The EegService is resolved by serviceId from the IoC container, and the analyser
            // service taken from it is used for both loading and saving.
            var eegService = IocServiceContainer.GetService<EegService>(serviceId);
            analyserService = eegService.AnalyserService;

            AnalyserProtocolList = analyserService.GetAllAnalyserProtocols();
            AnalyserTrendDefinitionList = analyserService.GetAllTrendDefinitions();
            AnalyserIndexDefinitionList = analyserService.GetAllIndexDefinitions();
            AnalyserChannelList = analyserService.GetAllChannels();
            AnalyserFrequencyBands = analyserService.GetAllFrequencyBands();
            AnalyserAlarmDefinitionList = analyserService.GetAllAlarms();
            // Electrodes stays null when GetConnect returns null.
            Electrodes = eegService.ConnectService.GetConnect()?.Electrodes;
            SelectedAnalyserProtocolID = protocolId;
        }

        /// <summary>
        /// The width properties hold relative star weights, which the views write back through
        /// two-way binding after a splitter drag.
        /// </summary>
        public double LayoutsColumnWidth { get => GetProperty(() => LayoutsColumnWidth); set => SetProperty(() => LayoutsColumnWidth, value); }

        public double CellsColumnWidth { get => GetProperty(() => CellsColumnWidth); set => SetProperty(() => CellsColumnWidth, value); }

        public double CellLayoutsColumnWidth { get => GetProperty(() => CellLayoutsColumnWidth); set => SetProperty(() => CellLayoutsColumnWidth, value); }

        public double MonopolarChannelsColumnWidth { get => GetProperty(() => MonopolarChannelsColumnWidth); set => SetProperty(() => MonopolarChannelsColumnWidth, value); }

        public double GroupChannelsColumnWidth { get => GetProperty(() => GroupChannelsColumnWidth); set => SetProperty(() => GroupChannelsColumnWidth, value); }

        /// <summary>True once the settings were saved, so the host reloads the protocols.</summary>
        public bool HasChanged { get; private set; }

        public Guid SelectedAnalyserProtocolID { get => GetProperty(() => SelectedAnalyserProtocolID); set => SetProperty(() => SelectedAnalyserProtocolID, value); }

        public List<AnalyserProtocol> AnalyserProtocolList { get => GetProperty(() => AnalyserProtocolList); set => SetProperty(() => AnalyserProtocolList, value); }

        public List<AnalyserTrendDefinition> AnalyserTrendDefinitionList { get => GetProperty(() => AnalyserTrendDefinitionList); set => SetProperty(() => AnalyserTrendDefinitionList, value); }

        public List<AnalyserIndexDefinition> AnalyserIndexDefinitionList { get => GetProperty(() => AnalyserIndexDefinitionList); set => SetProperty(() => AnalyserIndexDefinitionList, value); }

        public List<AnalyserChannel> AnalyserChannelList { get => GetProperty(() => AnalyserChannelList); set => SetProperty(() => AnalyserChannelList, value); }

        public List<FrequencyBand> AnalyserFrequencyBands { get => GetProperty(() => AnalyserFrequencyBands); set => SetProperty(() => AnalyserFrequencyBands, value); }

        public List<AnalyserAlarmDefinition> AnalyserAlarmDefinitionList { get => GetProperty(() => AnalyserAlarmDefinitionList); set => SetProperty(() => AnalyserAlarmDefinitionList, value); }

        public List<Electrode> Electrodes { get => GetProperty(() => Electrodes); private set => SetProperty(() => Electrodes, value); }

        /// <summary>
        /// The getter builds a new command on each read. HasChanged is set only after
        /// SaveAllSettings returns, so a save that throws leaves it false.
        /// </summary>
        public DelegateCommand CommandSave => new DelegateCommand(() =>
        {
            analyserService.SaveAllSettings(AnalyserProtocolList, AnalyserTrendDefinitionList, AnalyserChannelList, AnalyserFrequencyBands, AnalyserIndexDefinitionList, AnalyserAlarmDefinitionList);
            HasChanged = true;
        });
    }
}
