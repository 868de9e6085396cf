/*
 * Drives a dialog that runs an external calculation plugin against the current EEG recording and
 * reports how the run ended. The constructor loads the plugin list, the montage lines and the
 * distinct interval marker definitions. It also subscribes to the calculation service's progress,
 * error, completion and cancel events, which only update the status text and the progress bar.
 * Starting a run checks the options, builds the plugin parameters (exporting exchange trace files
 * to a temporary folder when the plugin asks for them), calls the service, merges returned events,
 * writes an audit entry and deletes the temporary files. The isRunning flag, set and cleared by
 * the commands, decides which commands are enabled.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Security.AccessControl;
using System.Windows;
using System.Windows.Input;
using Common.Logging;

using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;

using Zendeza.Controls.Core.ViewModelContracts;
using Zendeza.Domain.Entities;
using Zendeza.Domain.Types;
using Zendeza.EegReviewX.Services;
using Zendeza.Framework.BqCommunication.EventArguments;
using Zendeza.Framework.FileOperations;
using Zendeza.Framework.Utility;
using Zendeza.Services.Common;
using Zendeza.Services.Export;
using Zendeza.ExternalCalculation.Common.Dto;
using Zendeza.Service.ExternalCalculation.Services;

namespace Zendeza.Controls.PluginsManagement.ViewModel {
    /// <summary>
    /// Also supplies fixed window settings through IDialogOption, so the hosting dialog opens in
    /// normal state, cannot be resized and is sized to its content.
    /// </summary>
    public sealed class ExternalCalculationViewModel : ViewModelBase, IDialogOption {
        private static readonly ILog log = LogManager.GetLogger("filelogger");
        private readonly Guid matrixID;
        private readonly Guid montageId;
        private readonly List<PluginDto> plugins;
        private readonly int serviceId;
        private readonly int windowId;
        /// <summary>
        /// True while a run counts as in progress; Start and Ok are enabled only when it is false,
        /// Stop and Cancel only when it is true.
        /// </summary>
        private bool isRunning;
        private EegService visitService;
        /// <summary>
        /// Created per view model. Its events are wired in the constructor, and it is also asked
        /// for the plugin list and to start, stop and merge events.
        /// </summary>
        private ExternalCalculationService externalCalculationService;

        public ExternalCalculationViewModel(int serviceId, int windowId, Guid montageId, Guid matrixID) {
            this.serviceId = serviceId;
            this.windowId = windowId;
            this.montageId = montageId;
            this.matrixID = matrixID;
            // The EEG service is resolved by serviceId and supplies the montages, events, sections
            // and trace file info used by the rest of the class.
            this.visitService = IocServiceContainer.GetService<EegService>(serviceId);
            this.externalCalculationService = new ExternalCalculationService();
            // The full plugin list is kept so that later lookups by Guid can read each plugin's
            // flags; PluginList carries only the Guid and name for display.
            this.plugins = this.externalCalculationService.GetExternalCalculationPlugin();

            PluginList = plugins.Select(p => new Tuple<Guid, string>(p.Guid, p.Name)).ToList();
            // With no plugins this is null. Otherwise, assigning the first plugin runs
            // LoadPluginLayout for it through the SelectedPlugin setter.
            SelectedPlugin = PluginList.FirstOrDefault();

            //subscribe to events
            this.externalCalculationService.Cancelled += this.externalCalculationService_Cancelled;
            this.externalCalculationService.Completed += this.externalCalculationService_Completed;
            this.externalCalculationService.Error += this.externalCalculationService_Error;
            this.externalCalculationService.Progress += this.externalCalculationService_Progress;

            TextMessage = "...";
            ProgressValue = 0;
            var montageService = this.visitService.GetMontageService(windowId);
            // Both properties start as the same list, so the selected-lines choice defaults to
            // every line of the montage; each tuple holds the line ID and its derivation label.
            MontageLines = SelectedLines = montageService
                .GetMontage(montageId)
                .MontageLines
                .Select(l => new Tuple<long, string>(l.ID, l.LabelDerivation)).ToList();

            AllLineIntervalMarkerDefinitions = LoadAllLineIntervalMarkerDefinitions();

            IsOptionAllMontageLines = true;
            IsOptionWholeTrace = true;
            // Guarded because First throws on an empty list; with no plugins, both selection flags
            // keep their default of false.
            if (plugins.Count > 0) {
                IsLineSelectionEnabled = plugins.First().DerivationOptionEnabled;
                IsIntervalSelectionEnabled = plugins.First().TraceSelectionOptionEnabled;
            }

            // Start and Stop take CancelEventArgs so their handlers can set Cancel and keep the
            // dialog open; Cancel is the dialog's cancel button and Ok its default button. The
            // last constructor argument lets the WPF CommandManager requery CanExecute, so the
            // isRunning checks take effect without manual notifications.
            CommandStart = new UICommand {
                Caption = "Start",
                IsCancel = false,
                IsDefault = false,
                Command = new DelegateCommand<CancelEventArgs>(ExecuteCommandStart, CanExecuteCommandStart, true)
            };
            CommandStop = new UICommand {
                Caption = "Stop",
                IsCancel = false,
                IsDefault = false,
                Command = new DelegateCommand<CancelEventArgs>(ExecuteCommandStop, CanExecuteCommandStop, true)
            };
            CommandCancel = new UICommand {
                Caption = "Cancel",
                IsCancel = true,
                IsDefault = false,
                Command = new DelegateCommand(ExecuteCommandCancel, CanExecuteCommandCancel, true)
            };
            CommandOk = new UICommand {
                Caption = "Ok",
                IsCancel = false,
                IsDefault = true,
                Command = new DelegateCommand(ExecuteCommandOk, CanExecuteCommandOk, true)
            };
        }

        public WindowState WindowState => WindowState.Normal;

        public ResizeMode ResizeMode => ResizeMode.NoResize;

        public WindowStyle WindowStyle => WindowStyle.SingleBorderWindow;

        public SizeToContent SizeToContent => SizeToContent.WidthAndHeight;

        /// <summary>
        /// Width and Height return 0 while SizeToContent asks for sizing by content.
        /// </summary>
        public double Width => 0;

        public double Height => 0;

        public UICommand CommandStart { get; private set; }

        public UICommand CommandStop { get; private set; }

        public UICommand CommandCancel { get; private set; }

        public UICommand CommandOk { get; private set; }

        public List<Tuple<Guid, string>> PluginList {
            get { return GetProperty(() => PluginList); }
            set { SetProperty(() => PluginList, value); }
        }

        public Tuple<Guid, string> SelectedPlugin {
            get { return GetProperty(() => SelectedPlugin); }
            // The callback runs only when the value changes; it refreshes which option areas the
            // newly chosen plugin allows.
            set { SetProperty(() => SelectedPlugin, value, () => LoadPluginLayout(value.Item1)); }
        }

        public string TextMessage {
            get { return GetProperty(() => TextMessage); }
            set { SetProperty(() => TextMessage, value); }
        }

        public int ProgressValue {
            get { return GetProperty(() => ProgressValue); }
            set { SetProperty(() => ProgressValue, value); }
        }

        public List<Tuple<long, string>> MontageLines {
            get { return GetProperty(() => MontageLines); }
            set { SetProperty(() => MontageLines, value); }
        }

        public bool IsLineSelectionEnabled {
            get { return GetProperty(() => IsLineSelectionEnabled); }
            set { SetProperty(() => IsLineSelectionEnabled, value); }
        }

        public bool IsOptionAllMontageLines {
            get { return GetProperty(() => IsOptionAllMontageLines); }
            set { SetProperty(() => IsOptionAllMontageLines, value); }
        }

        public bool IsOptionSelectedLines {
            get { return GetProperty(() => IsOptionSelectedLines); }
            set { SetProperty(() => IsOptionSelectedLines, value); }
        }

        public List<Tuple<long, string>> SelectedLines {
            get { return GetProperty(() => SelectedLines); }
            set { SetProperty(() => SelectedLines, value); }
        }

        /// <summary>
        /// Distinct interval marker definitions that span all lines, offered when the run should
        /// use marked intervals.
        /// </summary>
        public List<Tuple<Guid, string>> AllLineIntervalMarkerDefinitions {
            get { return GetProperty(() => AllLineIntervalMarkerDefinitions); }
            set { SetProperty(() => AllLineIntervalMarkerDefinitions, value); }
        }

        public Tuple<Guid, string> SelectedMarkerDefinition {
            get { return GetProperty(() => SelectedMarkerDefinition); }
            set { SetProperty(() => SelectedMarkerDefinition, value); }
        }

        public bool IsIntervalSelectionEnabled {
            get { return GetProperty(() => IsIntervalSelectionEnabled); }
            set { SetProperty(() => IsIntervalSelectionEnabled, value); }
        }

        public bool IsOptionWholeTrace {
            get { return GetProperty(() => IsOptionWholeTrace); }
            set { SetProperty(() => IsOptionWholeTrace, value); }
        }

        public bool IsOptionCurrentPage {
            get { return GetProperty(() => IsOptionCurrentPage); }
            set { SetProperty(() => IsOptionCurrentPage, value); }
        }

        public bool IsOptionSelectedInterval {
            get { return GetProperty(() => IsOptionSelectedInterval); }
            set { SetProperty(() => IsOptionSelectedInterval, value); }
        }

        /// <summary>
        /// Looks up the plugin in the cached list by Guid and copies its two option flags, which
        /// enable the line selection and interval selection areas.
        /// </summary>
        private void LoadPluginLayout(Guid id) {
            if (plugins.Count == 0) {
                return;
            }

            PluginDto currentPlug = plugins.Find(p => p.Guid == id);
            IsLineSelectionEnabled = currentPlug.DerivationOptionEnabled;
            IsIntervalSelectionEnabled = currentPlug.TraceSelectionOptionEnabled;
        }

        private List<Tuple<Guid, string>> LoadPlugins() {
            return this.externalCalculationService.GetExternalCalculationPlugin()
                .Select(p => new Tuple<Guid, string>(p.Guid, p.Name)).ToList();
        }

        /// <summary>
        /// Service events only rewrite the status text or the progress value; here e carries the
        /// error text.
        /// </summary>
        private void externalCalculationService_Error(object sender, string e) {
            TextMessage = e;
        }

        private void externalCalculationService_Progress(object sender, int e) {
            ProgressValue = e;
        }

        private void externalCalculationService_Completed(object sender, EventArgs e) {
            TextMessage = "Completed";
        }

        private void externalCalculationService_Cancelled(object sender, EventArgs e) {
            TextMessage = "Cancelled";
        }

        /// <summary>
        /// Keeps the events whose definition is an interval covering all lines, groups them by
        /// definition ID and takes the first event's definition from each group, so each definition
        /// appears once. For example, three matching events from two definitions yield two entries,
        /// each holding the definition ID and its user description.
        /// </summary>
        private List<Tuple<Guid, string>> LoadAllLineIntervalMarkerDefinitions() {
            return this.visitService.EventService.GetAllEvents().FindAll(e =>
                e.EventDefinition.DurationType == EventMarkerDurationType.Interval
                && e.EventDefinition.ReferenceType == EventMarkerReferenceType.AllLines)
                .GroupBy(e => e.EventDefinition.ID)
                .Select(g => g.First().EventDefinition)
                .ToList()
                .Select(d => new Tuple<Guid, string>(d.ID, d.UserSetting.Description)).ToList();
        }

        /// <summary>
        /// Runs the whole calculation on the calling thread behind a wait cursor. The finally block
        /// restores the previous cursor and clears isRunning even when a step returns early or
        /// throws.
        /// </summary>
        private void ExecuteCommandStart(CancelEventArgs e) {
            var currentMouseIcon = Mouse.OverrideCursor;
            try {
                System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
                // Cancelling the event keeps the dialog open after Start, so the result message
                // stays visible.
                e.Cancel = true;
                if (PluginList != null) {
                    TextMessage = "Start";
                    this.isRunning = true;
                    var selectedPlugin = plugins.Find(p => p.Guid == SelectedPlugin.Item1);
                    // A plugin that needs exchange trace files cut by marked intervals cannot run
                    // without a marker definition, so the run stops here with a message.
                    if (selectedPlugin.NeedExchangeTraceFilePathList && IsOptionSelectedInterval && SelectedMarkerDefinition == null) {
                        TextMessage = "No marker definition selected!";
                        return;
                    }
                    PluginParametersDto pluginParametersDto = this.CreatePluginParameters(selectedPlugin);
                    if (pluginParametersDto == null) {
                        TextMessage = "Error creating exchange trace files!";
                        return;
                    }
                    // Start returns a code: -1 is reported as no event found, -2 as an .mxt read
                    // error, and any other value as finished.
                    var result = this.externalCalculationService.Start(SelectedPlugin.Item1, pluginParametersDto);
                    if (result == -1) {
                        TextMessage = "No event found!";
                    } else if (result == -2) {
                        TextMessage = "Error reading .mxt file!";
                    } else {
                        TextMessage = "Calculation finished";
                    }

                    // Events are merged back before DeleteTemporaryFiles removes the event
                    // exchange file. The merge happens whatever code Start returned.
                    if (selectedPlugin.NeedExchangeEventFilePath) {
                        this.externalCalculationService.MergeEvents(this.visitService,
                            pluginParametersDto.ExchangeEventFilePath);
                    }

                    if (selectedPlugin.NeedExchangeReportFilePath) {
                        this.AddReportToArchive(pluginParametersDto);
                    }

                    DeleteTemporaryFiles(selectedPlugin, pluginParametersDto);

                    isRunning = false;
                    string eventMessageDescription = "Perform  " + selectedPlugin.Name;
                    AuditLogInfoEventArgs auditLogInfoEventArgs = new AuditLogInfoEventArgs(31, eventMessageDescription,
                        "Perform External Calculation");
                    // Each pass that gets this far writes an audit entry naming the plugin.
                    AuditLogService.Instance.SendEvent(31, eventMessageDescription,
                        "Perform External Calculation");
                }
            } finally {
                this.isRunning = false;
                Mouse.OverrideCursor = currentMouseIcon;
            }

        }

        private void AddReportToArchive(PluginParametersDto pluginParametersDto) {
        }

        /// <summary>
        /// Requires an idle state and a chosen plugin, so ExecuteCommandStart can read
        /// SelectedPlugin.Item1.
        /// </summary>
        private bool CanExecuteCommandStart(CancelEventArgs e) {
            return !this.isRunning && SelectedPlugin != null;
        }

        /// <summary>
        /// Asks the service to stop the selected plugin and clears isRunning, so Start and Ok
        /// become available again; setting Cancel keeps the dialog open.
        /// </summary>
        private void ExecuteCommandStop(CancelEventArgs e) {
            e.Cancel = true;
            if (PluginList != null) {
                this.isRunning = false;
                this.externalCalculationService.Stop(SelectedPlugin.Item1);
            }
        }

        private bool CanExecuteCommandStop(CancelEventArgs e) {
            return this.isRunning;
        }

        /// <summary>
        /// Sends the same stop request as Stop. Unlike Stop, it receives no CancelEventArgs, so it
        /// cannot hold the dialog open.
        /// </summary>
        private void ExecuteCommandCancel() {
            if (PluginList != null) {
                this.isRunning = false;
                this.externalCalculationService.Stop(SelectedPlugin.Item1);
            }
        }

        private bool CanExecuteCommandCancel() {
            return this.isRunning;
        }

        /// <summary>
        /// Marks the view model as running, which disables Start and Ok and enables Stop and Cancel
        /// through their CanExecute checks.
        /// </summary>
        private void ExecuteCommandOk() {
            if (PluginList != null) {
                this.isRunning = true;
            }
        }

        private bool CanExecuteCommandOk() {
            return !this.isRunning;
        }

        /// <summary>
        /// Returns the montage line IDs to export: all montage lines or only the selected ones,
        /// depending on the option. It returns an empty list when the list in use is null.
        /// </summary>
        private List<long> GetSelectedLineIndexes() {
            var ret = new List<long>();
            if (IsOptionAllMontageLines) {
                if (MontageLines != null) {
                    return MontageLines.Select(l => l.Item1).ToList();
                }
            } else if (SelectedLines != null) {
                return SelectedLines.Select(l => l.Item1).ToList();
            }

            return ret;
        }

        /// <summary>
        /// Deletes only the exchange files that the plugin's flags say were used. One try block
        /// covers all the deletions, so an exception is logged and ends the pass.
        /// </summary>
        private static void DeleteTemporaryFiles(PluginDto plugin, PluginParametersDto pluginParametersDto) {
            try {
                if (plugin.NeedExchangeTraceFilePathList) {
                    foreach (var filePath in pluginParametersDto.ExchangeTraceFilePathList) {
                        FileOperation.DeleteIfExists(filePath);
                    }
                }

                if (plugin.NeedExchangeEventFilePath) {
                    FileOperation.DeleteIfExists(pluginParametersDto.ExchangeEventFilePath);
                }

                if (plugin.NeedExchangeReportFilePath) {
                    FileOperation.DeleteIfExists(pluginParametersDto.ExchangeReportFilePath);
                }

                if (plugin.NeedExchangeTrendFilePathList) {
                    foreach (var filePath in pluginParametersDto.ExchangeTrendFilePathList){
                        FileOperation.DeleteIfExists(filePath);
                    }
                }
            } catch (Exception e) {
                log.ErrorFormat("ExternalCalculationViewModel->DeleteTemporaryFiles failed: {0}", e.ToString());
            }
        }

        /// <summary>
        /// Builds the argument set from the plugin's flags: the original trace paths, the exported
        /// exchange trace files, and new random paths for the event and report exchange files. It
        /// returns null only when the trace export throws.
        /// </summary>
        private PluginParametersDto CreatePluginParameters(PluginDto plugin) {
            PluginParametersDto pluginParameters = new PluginParametersDto();

            // get the original trace file full path
            if (plugin.NeedTraceFilePathList) {
                // Only the first item of each trace file info tuple, the path, is passed on.
                pluginParameters.TraceFilePathList = this.visitService.GetMultiExamInfoTrace().TraceFileInfoList
                    .Select(d => d.Item1).ToList();
            }

            // get the temporary tfa file 
            string exchangeTraceFileDirectoryFolder = @"c:\system98\temp";
            // CreateDirectory does nothing when the folder already exists.
            Directory.CreateDirectory(exchangeTraceFileDirectoryFolder);
            if (plugin.NeedExchangeTraceFilePathList) {
                var lineIds = GetSelectedLineIndexes();
                var intervals = new List<Interval>();
                // Intervals come from every event of the selected marker definition, looked up by
                // its ID as text. Otherwise they come from every section of the recording, which
                // covers the whole trace.
                if (IsOptionSelectedInterval) {
                    this.visitService.EventService.GetAllEvents(SelectedMarkerDefinition.Item1.ToString()).ForEach(
                        m => { intervals.Add(new Interval(m.Begin, m.End));});
                } else {
                    this.visitService.SectionService.GetAllSections().ForEach(
                        s => { intervals.Add(new Interval(s.StartTime, s.EndTime)); });
                }

                try {
                    // Exports the chosen lines over the chosen intervals, filtered when the plugin
                    // asks for it, and returns the paths of the written files.
                    var exportResult = ExportService.CreateExchangeTraceFileList(new ExchangeExportArguments {
                        DerivationIDs = lineIds,
                        FolderPath = exchangeTraceFileDirectoryFolder,
                        Intervals = intervals,
                        MatrixID = this.matrixID,
                        MontageID = this.montageId,
                        NeedsDataFiltering = plugin.NeedFilteredData,
                        Service = this.visitService,
                        WindowID = windowId
                    });
                    pluginParameters.ExchangeTraceFilePathList = exportResult.Files;
                }catch (Exception e) {
                    log.ErrorFormat("ExternalCalculationViewModel->CreatePluginParameters failed: {0}", e.ToString());
                    // A null result makes the caller show an export error and skip the run.
                    return null;
                }
            }

            ProgressValue = 50;
            // Invoking an empty action at Background priority lets the dispatcher first process
            // higher-priority work such as rendering. As a result, the 50 percent progress shows
            // before the call to Start.
            Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background,
                new Action(() => { }));

            if (plugin.NeedExchangeEventFilePath) {
                // Random names keep separate runs from sharing a file; only the paths are set
                // here, and no file is created.
                pluginParameters.ExchangeEventFilePath =
                    Path.Combine(exchangeTraceFileDirectoryFolder, "EXT_" + Path.GetRandomFileName() + ".evt");
            }

            if (plugin.NeedExchangeReportFilePath) {
                pluginParameters.ExchangeReportFilePath = Path.Combine(exchangeTraceFileDirectoryFolder,
                    "REP_" + Path.GetRandomFileName() + ".doc");
            }

            return pluginParameters;
        }
    }
}
