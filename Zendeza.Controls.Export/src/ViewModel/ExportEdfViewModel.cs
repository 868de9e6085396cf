/*
 * View model that exports the open recording to an EDF file at 16 bits or a BDF file at 24 bits,
 * and shows before and after figures for the export. Reload reads source figures from the first
 * electrode and the trace data. Each user choice (interval mode, data mode, resolution, conversion
 * mode, custom range) reruns EstimationTask through the base class's ExecuteCommandEstimate, which
 * fills the Target properties. ExecuteCommandProcess asks for a path and starts ProcessTask, or
 * chains it after the previous export so exports run one at a time, tracking each run in
 * visitService.RunningTasks under a lock. Messenger handlers keep the montage id, matrix id,
 * montage lines and marker definitions current until UnregisterMessages drops them.
 */
using DevExpress.Mvvm;
using Zendeza.Controls.Core.Helpers;
using Zendeza.Controls.Core.Messages;
using Zendeza.Controls.Core.ViewModelContracts;
using Zendeza.Controls.Export.Messages;
using Zendeza.Domain.Core.Entities;
using Zendeza.Domain.Entities;
using Zendeza.Domain.Types;
using Zendeza.EegReviewX.Services;
using Zendeza.Services.Common;
using Zendeza.Services.Dto.Types;
using Zendeza.Services.Export;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Zendeza.Controls.Export.ViewModel
{
    public sealed class ExportEdfViewModel : ExportViewModelBase, ISupportParentViewModel, IFinalizeMessenger
    {
        /// <summary>
        /// Set by a SetSelectedMontageId message; passed as MontageID only in the SelectedLines and
        /// AllDerivation data modes.
        /// </summary>
        private Guid montageId;
        /// <summary>
        /// Last matrix id from a SrcMatrixMessage, passed unchanged into both estimate and export
        /// arguments.
        /// </summary>
        private Guid matrixID;
        /// <summary>
        /// Backing list for CustomRanges, created on first read and relabelled in place by the
        /// constructor.
        /// </summary>
        private List<Tuple<string, decimal>> customRanges;

        #region Properties

        public long SourceNumberOfSamples
        {
            get { return GetProperty(() => SourceNumberOfSamples); }
            set { SetProperty(() => SourceNumberOfSamples, value); }
        }

        public int SourceNumberOfSignals
        {
            get { return GetProperty(() => SourceNumberOfSignals); }
            set { SetProperty(() => SourceNumberOfSignals, value); }
        }

        public int SourceNumberOfSections
        {
            get { return GetProperty(() => SourceNumberOfSections); }
            set { SetProperty(() => SourceNumberOfSections, value); }
        }

        public decimal SourcePhysicalResolution
        {
            get { return GetProperty(() => SourcePhysicalResolution); }
            set { SetProperty(() => SourcePhysicalResolution, value); }
        }

        public int SourceDigitalResolution
        {
            get { return GetProperty(() => SourceDigitalResolution); }
            // Also copies the value into Resolution, whose setter reruns the estimate, so a 24-bit
            // source preselects the 24-bit path.
            set { SetProperty(() => SourceDigitalResolution, value, () => Resolution = value); }
        }

        public decimal SourcePhysicalRangeMax
        {
            get { return GetProperty(() => SourcePhysicalRangeMax); }
            set { SetProperty(() => SourcePhysicalRangeMax, value); }
        }

        public decimal SourcePhysicalRangeMin
        {
            get { return GetProperty(() => SourcePhysicalRangeMin); }
            set { SetProperty(() => SourcePhysicalRangeMin, value); }
        }

        public int SourceDigitalRangeMin
        {
            get { return GetProperty(() => SourceDigitalRangeMin); }
            set { SetProperty(() => SourceDigitalRangeMin, value); }
        }

        public int SourceDigitalRangeMax
        {
            get { return GetProperty(() => SourceDigitalRangeMax); }
            set { SetProperty(() => SourceDigitalRangeMax, value); }
        }

        public long SourceFileSize
        {
            get { return GetProperty(() => SourceFileSize); }
            set { SetProperty(() => SourceFileSize, value); }
        }

        public ulong TargetNumberOfSamples
        {
            get { return GetProperty(() => TargetNumberOfSamples); }
            set { SetProperty(() => TargetNumberOfSamples, value); }
        }

        public int TargetNumberOfSignals
        {
            get { return GetProperty(() => TargetNumberOfSignals); }
            set { SetProperty(() => TargetNumberOfSignals, value); }
        }

        public int TargetNumberOfSections
        {
            get { return GetProperty(() => TargetNumberOfSections); }
            set { SetProperty(() => TargetNumberOfSections, value); }
        }

        public decimal TargetPhysicalResolution
        {
            get { return GetProperty(() => TargetPhysicalResolution); }
            set { SetProperty(() => TargetPhysicalResolution, value); }
        }

        public int TargetDigitalResolution
        {
            get { return GetProperty(() => TargetDigitalResolution); }
            set { SetProperty(() => TargetDigitalResolution, value); }
        }

        public decimal TargetPhysicalRangeMax
        {
            get { return GetProperty(() => TargetPhysicalRangeMax); }
            set { SetProperty(() => TargetPhysicalRangeMax, value); }
        }

        public decimal TargetPhysicalRangeMin
        {
            get { return GetProperty(() => TargetPhysicalRangeMin); }
            set { SetProperty(() => TargetPhysicalRangeMin, value); }
        }

        public int TargetDigitalRangeMin
        {
            get { return GetProperty(() => TargetDigitalRangeMin); }
            set { SetProperty(() => TargetDigitalRangeMin, value); }
        }

        public int TargetDigitalRangeMax
        {
            get { return GetProperty(() => TargetDigitalRangeMax); }
            set { SetProperty(() => TargetDigitalRangeMax, value); }
        }

        public ulong TargetFileSize
        {
            get { return GetProperty(() => TargetFileSize); }
            set { SetProperty(() => TargetFileSize, value); }
        }

        /// <summary>
        /// Item1 is an event definition ID and Item2 its description, as built by
        /// LoadAllLineIntervalMarkerDefinitions.
        /// </summary>
        public List<Tuple<Guid, string>> AllLineIntervalMarkerDefinitions
        {
            get { return GetProperty(() => AllLineIntervalMarkerDefinitions); }
            set { SetProperty(() => AllLineIntervalMarkerDefinitions, value); }
        }

        /// <summary>
        /// In Sections mode, Item2 and Item3 are read as the start and end of each section.
        /// </summary>
        public List<Tuple<string, DateTime, DateTime>> AllSections
        {
            get { return GetProperty(() => AllSections); }
            set { SetProperty(() => AllSections, value); }
        }

        /// <summary>
        /// This and the other choice properties below pass ExecuteCommandEstimate as the change
        /// callback, so each change requests a fresh estimate.
        /// </summary>
        public ExportIntervalModes IntervalMode
        {
            get { return GetProperty(() => IntervalMode); }
            set { SetProperty(() => IntervalMode, value, ExecuteCommandEstimate); }
        }

        public Tuple<Guid, string> SelectedMarkerDefinition
        {
            get { return GetProperty(() => SelectedMarkerDefinition); }
            set { SetProperty(() => SelectedMarkerDefinition, value, ExecuteCommandEstimate); }
        }

        public List<Tuple<string, DateTime, DateTime>> SelectedSections
        {
            get { return GetProperty(() => SelectedSections); }
            set { SetProperty(() => SelectedSections, value, ExecuteCommandEstimate); }
        }

        /// <summary>
        /// Item1 is the derivation ID sent as a DerivationID, Item2 its label; filled from montage
        /// messages.
        /// </summary>
        public List<Tuple<long, string>> MontageLines
        {
            get { return GetProperty(() => MontageLines); }
            set { SetProperty(() => MontageLines, value); }
        }

        public ExportDataModes DataMode
        {
            get { return GetProperty(() => DataMode); }
            set { SetProperty(() => DataMode, value, ExecuteCommandEstimate); }
        }

        public List<Tuple<long, string>> SelectedLines
        {
            get { return GetProperty(() => SelectedLines); }
            set { SetProperty(() => SelectedLines, value, ExecuteCommandEstimate); }
        }

        /// <summary>
        /// Only the value 24 selects the 24-bit estimate, export and .bdf file; any other value
        /// uses the 16-bit calls.
        /// </summary>
        public int Resolution
        {
            get { return GetProperty(() => Resolution); }
            set { SetProperty(() => Resolution, value, ExecuteCommandEstimate); }
        }

        public ExportEdfConversionModes ConversionMode
        {
            get { return GetProperty(() => ConversionMode); }
            set { SetProperty(() => ConversionMode, value, ExecuteCommandEstimate); }
        }

        /// <summary>
        /// Item2 is a half-width in microvolts; the Item1 labels below are replaced in the
        /// constructor by a localized format.
        /// </summary>
        public List<Tuple<string, decimal>> CustomRanges
        {
            get
            {
                if (customRanges == null)
                {
                    customRanges = new List<Tuple<string, decimal>>
                        {
                            new Tuple<string, decimal>("±3200µV", 3200),
                            new Tuple<string, decimal>("±1600µV", 1600),
                            new Tuple<string, decimal>("±800µV", 800),
                            new Tuple<string, decimal>("±400µV", 400),
                            new Tuple<string, decimal>("±200µV", 200),
                            new Tuple<string, decimal>("±100µV", 100),
                            new Tuple<string, decimal>("±50µV", 50),
                            new Tuple<string, decimal>("±25µV", 25),
                        };
                }
                return customRanges;
            }
        }

        /// <summary>
        /// Chosen half-width from CustomRanges, passed as CustomRange in both estimate and export
        /// arguments.
        /// </summary>
        public decimal CustomRange
        {
            get
            {
                return GetProperty(() => CustomRange);
            }
            set
            {
                SetProperty(() => CustomRange, value, ExecuteCommandEstimate);
            }
        }

        #endregion Properties

        #region Constructor

        /// <summary>
        /// Sets defaults, relabels the range list, preselects marker and sections if loaded,
        /// registers for messages, and only then sets _enableEstimation to true.
        /// </summary>
        public ExportEdfViewModel(int windowId, int serviceId, object parentViewModel) : base(windowId, serviceId, parentViewModel)
        {
            // Defaults to the first and widest entry, 3200.
            CustomRange = CustomRanges[0].Item2;
            ConversionMode = ExportEdfConversionModes.EmpericalEegRange;
            DataMode = ExportDataModes.AllDerivation;
            string customRangeFormatString = resMgr.GetString("ExportPhysicalRangeCustomRangeFormatString");
            // Each label is rebuilt from the resource format with the negated and plain
            // half-width, e.g. arguments -3200 and 3200; entries are replaced by index so order
            // and values stay the same.
            for (int i = 0; i < CustomRanges.Count; i++)
            {
                CustomRanges[i] = new Tuple<string, decimal>(string.Format(customRangeFormatString, -CustomRanges[i].Item2, CustomRanges[i].Item2), CustomRanges[i].Item2);
            }
            // Any exception while preselecting is swallowed so construction still finishes and
            // registers its handlers.
            try
            {
                if (AllLineIntervalMarkerDefinitions != null && AllLineIntervalMarkerDefinitions.Count > 0)
                {
                    SelectedMarkerDefinition = AllLineIntervalMarkerDefinitions[0];
                }
                if (AllSections != null && AllSections.Count > 0)
                {
                    SelectedSections = AllSections;
                }
            }
            catch (Exception) { }
            // Montage and matrix messages are scoped to windowId, marking messages to serviceId;
            // UnregisterMessages must use the same tokens.
            Messenger.Default.Register<MontageMessage>(this, windowId, OnMontageMessage);
            Messenger.Default.Register<SrcMatrixMessage>(this, windowId, OnSrcMatrixMessage);
            Messenger.Default.Register<MarkingMessageType>(this, serviceId, OnMarkingMessage);
            _enableEstimation = true;
        }

        /// <summary>
        /// Removes the three registrations made in the constructor, then lets the base class drop
        /// its own.
        /// </summary>
        public override void UnregisterMessages()
        {
            Messenger.Default.Unregister<MontageMessage>(this, windowId, OnMontageMessage);
            Messenger.Default.Unregister<SrcMatrixMessage>(this, windowId, OnSrcMatrixMessage);
            Messenger.Default.Unregister<MarkingMessageType>(this, serviceId, OnMarkingMessage);
            base.UnregisterMessages();
        }

        #endregion Constructor

        #region Methods

        /// <summary>
        /// Refreshes marker definitions and sections, then derives all Source figures from the
        /// connection and trace data.
        /// </summary>
        internal override void Reload()
        {
            AllLineIntervalMarkerDefinitions = LoadAllLineIntervalMarkerDefinitions();
            // Keeps the current marker selection while its ID still exists; otherwise falls back
            // to the first definition, or leaves it as is when there are none.
            if (SelectedMarkerDefinition == null || !AllLineIntervalMarkerDefinitions.Any(d => d.Item1 == SelectedMarkerDefinition.Item1))
            {
                if (AllLineIntervalMarkerDefinitions != null && AllLineIntervalMarkerDefinitions.Count > 0)
                {
                    SelectedMarkerDefinition = AllLineIntervalMarkerDefinitions[0];
                }
            }
            AllSections = visitService.SectionService.GetAllSections().ToTuple();
            Connect connect = visitService.ConnectService.GetConnect();
            // The first electrode's values stand for every signal. A LogicMin of zero copies the
            // digital range as it is; any other value uses the expressions below.
            if (connect.Electrodes[0].LogicMin == 0)
            {
                SourceDigitalRangeMin = connect.Electrodes[0].LogicMin;
                SourceDigitalRangeMax = connect.Electrodes[0].LogicMax;
            }
            else
            {
                // This sum reduces to LogicGnd, e.g. LogicMin -32768 and LogicGnd 0 give 0.
                SourceDigitalRangeMin = connect.Electrodes[0].LogicMin + (connect.Electrodes[0].LogicGnd - connect.Electrodes[0].LogicMin);
                SourceDigitalRangeMax = connect.Electrodes[0].LogicMax + (connect.Electrodes[0].LogicGnd + connect.Electrodes[0].LogicMax);
            }
            SourceFileSize = visitService.GetTraceDataService(windowId).FileSize;
            SourceNumberOfSamples = visitService.GetTraceDataService(windowId).TotalSamples;
            SourceNumberOfSections = visitService.SectionService.GetAllSections().Count;
            SourceNumberOfSignals = connect.ActiveElectrodes.Count;
            // Multiplying by 10^-6 turns microvolts into volts, e.g. 3200 µV becomes 0.0032 V.
            SourcePhysicalRangeMax = connect.Electrodes[0].PhysicMax * (decimal)Math.Pow(10, -6); //from uV to V
            SourcePhysicalRangeMin = connect.Electrodes[0].PhysicMin * (decimal)Math.Pow(10, -6);  //from uV to V
            // Volts per digital step, from the sum of absolute bounds: ±0.0032 V over 0..65535
            // gives 0.0064 / 65535, about 9.77e-8 V. Decimal division throws if both digital
            // bounds are zero.
            SourcePhysicalResolution = (Math.Abs(SourcePhysicalRangeMax) + Math.Abs(SourcePhysicalRangeMin)) / (Math.Abs(SourceDigitalRangeMax) + Math.Abs(SourceDigitalRangeMin));
            // The setter also sets Resolution, which reruns the estimate.
            SourceDigitalResolution = visitService.GetMultiExamInfoTrace().ResolutionBits;
        }

        /// <summary>
        /// Runs on a worker task: builds the export arguments, reports progress through the start
        /// message, writes the file, removes its own task from RunningTasks, then sends a result
        /// message and, on success, an audit event.
        /// </summary>
        internal override void ProcessTask(string filePath, ExportStartMessage msg = null)
        {
            var args = new EdfExportArguments
            {
                FilePath = filePath,
                Intervals = new List<Interval>(),
                ConversionMode = ConversionMode,
                MatrixID = matrixID,
                Service = visitService,
                WindowID = windowId,
                CustomRange = CustomRange
            };
            switch (IntervalMode)
            {
                case ExportIntervalModes.Page:
                    // pageBegin and pageLength come from the base class and give the displayed
                    // page.
                    args.Intervals = new List<Interval>() { new Interval(pageBegin, pageBegin + pageLength) };
                    break;

                case ExportIntervalModes.Marker:
                    // With no marker definition selected, Intervals stays the empty list set
                    // above.
                    if (SelectedMarkerDefinition != null)
                    {
                        // One interval per event of the selected definition, looked up by its ID
                        // as a string.
                        args.Intervals = new List<Interval>(visitService.EventService.GetAllEvents(SelectedMarkerDefinition.Item1.ToString())
                            .ConvertAll(e => new Interval(e.Begin, e.End)));
                    }
                    break;

                case ExportIntervalModes.ExamComplete:
                    args.Intervals = new List<Interval>(visitService.SectionService.GetAllSections()
                        .ConvertAll(s => new Interval(s.StartTime, s.EndTime)));
                    break;

                case ExportIntervalModes.Sections:
                    // One interval per selected section, using its start and end times.
                    args.Intervals = SelectedSections
                        .Select(s => new Interval(s.Item2, s.Item3))
                        .ToList();
                    break;
            }
            switch (DataMode)
            {
                case ExportDataModes.SelectedLines:
                    args.MontageID = montageId;
                    // With no line selection, every montage line is exported.
                    if (SelectedLines != null)
                    {
                        args.DerivationIDs = SelectedLines
                            .Select(l => l.Item1)
                            .ToList();
                    }
                    else
                    {
                        args.DerivationIDs = MontageLines
                            .Select(l => l.Item1)
                            .ToList();
                    }
                    break;
                case ExportDataModes.AllDerivation:
                    args.MontageID = montageId;
                    args.DerivationIDs = MontageLines

                        .Select(l => l.Item1)
                        .ToList();
                    break;
                case ExportDataModes.RawData:
                    // Raw data sends no montage id and leaves DerivationIDs unset.
                    args.MontageID = null;
                    break;
            }
            // msg is null when the export starts at once; a queued export passes in the message
            // announced as queued, which is retitled here as running.
            if (msg == null)
            {
                msg = new ExportStartMessage
                {
                    Title = resMgr.GetString("ExportStrEDF"),
                    Message = resMgr.GetString("ExportMessageStrRunning"),
                    Icon = AlertMessageIcons.Loading,
                };
                Messenger.Default.Send(msg);
            }
            else
            {
                msg.Title = resMgr.GetString("ExportStrEDF");
                msg.Message = resMgr.GetString("ExportMessageStrRunning");
            }
            // Progress goes both to this view model's Progress and to the alert message.
            args.Progress = a =>
                            {
                                Progress = a;
                                msg.OnProgressChanged(a);
                            };
            ExportResult result;
            // Same resolution test as in EstimationTask and ExecuteCommandProcess, so the
            // estimate, the file format and the file extension agree.
            if (Resolution != 24)
            {
                result = ExportService.Create16EdfFile(args);
            }
            else
            {
                result = ExportService.Create24EdfFile(args);
            }
            // The start message is completed before the result is checked, on success and failure
            // alike.
            msg.OnCompleted();
            // Same lock as in ExecuteCommandProcess; removes the entry whose Id matches the
            // running task, which for a queued export is the continuation that was added.
            lock (visitService.RunningTasks)
            {
                visitService.RunningTasks.RemoveAll(e => Task.CurrentId == e.Id);
            }
            if (result.Successful)
            {
                Messenger.Default.Send(new ExportResultMessage
                {
                    Title = resMgr.GetString("ExportStrEDF"),
                    Icon = AlertMessageIcons.Ok,
                    Message = resMgr.GetString("ExportMessageStrCompleted"),
                    FilePath = args.FilePath
                });
                // The log text tells raw exports apart from montage exports.
                string logMessage = DataMode == ExportDataModes.RawData ? "Add EDF from Raw " + args.FilePath : "Add EDF+  " + args.FilePath;
                int Code = DataMode == ExportDataModes.RawData ? 34 : 34;
                AuditLogService.Instance.SendEvent(Code, logMessage, "Export");
            }
            else
            {
                // The resource key is built from the runtime type name of result.Reasoning, e.g. a
                // reason of type IOException looks up ExportMessageStrIOException;
                // ResourceManager.GetString returns null for a missing key, which falls back to
                // the general message.
                string message = resMgr.GetString("ExportMessageStr" + result.Reasoning.GetType().Name);
                if (message == null)
                {
                    message = resMgr.GetString("ExportMessageStrGeneralException");
                }
                // The specific or general reason is placed into the localized failure template.
                message = string.Format(resMgr.GetString("ExportMessageStrFailed"), message);
                Messenger.Default.Send(new ExportResultMessage
                {
                    Title = resMgr.GetString("ExportStrEDF"),
                    Icon = AlertMessageIcons.Error,
                    Message = message
                });
            }
        }

        /// <summary>
        /// Builds the same arguments as ProcessTask, without a file path, and asks the service for
        /// an estimate; any exception ends the estimate without changing the Target figures.
        /// </summary>
        internal override void EstimationTask()
        {
            var args = new EdfExportArguments
            {
                Intervals = new List<Interval>(),
                ConversionMode = ConversionMode,
                MatrixID = matrixID,
                Service = visitService,
                WindowID = windowId,
                CustomRange = CustomRange
            };
            try
            {
                switch (IntervalMode)
                {
                    case ExportIntervalModes.Page:
                        args.Intervals = new List<Interval>() { new Interval(pageBegin, pageBegin + pageLength) };
                        break;

                    case ExportIntervalModes.Marker:
                        if (SelectedMarkerDefinition != null)
                        {
                            args.Intervals = new List<Interval>(visitService.EventService.GetAllEvents(SelectedMarkerDefinition.Item1.ToString())
                                .ConvertAll(e => new Interval(e.Begin, e.End)));
                        }
                        break;

                    case ExportIntervalModes.ExamComplete:
                        args.Intervals = new List<Interval>(visitService.SectionService.GetAllSections()
                            .ConvertAll(s => new Interval(s.StartTime, s.EndTime)));
                        break;

                    case ExportIntervalModes.Sections:
                        args.Intervals = SelectedSections
                            .Select(s => new Interval(s.Item2, s.Item3))
                            .ToList();
                        break;
                }
                switch (DataMode)
                {
                    case ExportDataModes.SelectedLines:
                        args.MontageID = montageId;
                        if (SelectedLines != null)
                        {
                            args.DerivationIDs = SelectedLines
                                .Select(l => l.Item1)
                                .ToList();
                        }
                        else
                        {
                            args.DerivationIDs = MontageLines
                                .Select(l => l.Item1)
                                .ToList();
                        }
                        break;
                    case ExportDataModes.AllDerivation:
                        args.MontageID = montageId;
                        args.DerivationIDs = MontageLines
                            .Select(l => l.Item1)
                            .ToList();
                        break;
                    case ExportDataModes.RawData:
                        args.MontageID = null;
                        break;
                }
                EstimationResult result;
                if (Resolution != 24)
                {
                    result = ExportService.Estimate16EdfFile(args);
                }
                else
                {
                    result = ExportService.Estimate24EdfFile(args);
                }
                // Estimates can overlap; only the task still stored as lastEstimationTask writes
                // its figures, so an older, slower estimate cannot overwrite a newer one.
                if (lastEstimationTask.Id == Task.CurrentId)
                {
                    TargetDigitalRangeMax = result.DigitalRangeMax;
                    TargetDigitalRangeMin = result.DigitalRangeMin;
                    TargetFileSize = result.FileSize;
                    TargetNumberOfSamples = result.NumberOfSamples;
                    TargetNumberOfSections = result.NumberOfSections;
                    TargetNumberOfSignals = result.NumberOfSignals;
                    TargetPhysicalRangeMax = result.PhysicalRangeMax;
                    TargetPhysicalRangeMin = result.PhysicalRangeMin;
                    TargetPhysicalResolution = result.PhysicalResolution;
                    Estimating = false;
                }
            }
            catch
            {
                // A failed estimate clears Estimating only if it is still the latest, leaving a
                // newer running estimate shown as busy.
                if (lastEstimationTask != null && lastEstimationTask.Id == Task.CurrentId)
                    Estimating = false;
            }
        }

        /// <summary>
        /// Reloads the marker definition list only on Changed and MarkersChanged messages; the
        /// current selection is checked again only in Reload.
        /// </summary>
        private void OnMarkingMessage(MarkingMessageType messageType)
        {
            // Other marking message types are ignored.
            if (messageType != MarkingMessageType.Changed && messageType != MarkingMessageType.MarkersChanged) { return; }
            AllLineIntervalMarkerDefinitions = LoadAllLineIntervalMarkerDefinitions();
        }

        /// <summary>
        /// Tracks the selected montage id and, when lines arrive or content loads, resets the line
        /// choice.
        /// </summary>
        private void OnMontageMessage(MontageMessage message)
        {
            switch (message.MessageType)
            {
                case MontageMessageType.SetSelectedMontageId:
                    montageId = message.MontageID;
                    break;

                case MontageMessageType.SetMontageLines:
                case MontageMessageType.ContentLoaded:
                    // New montage lines switch back to exporting all derivations, and every line
                    // starts out selected.
                    DataMode = ExportDataModes.AllDerivation;
                    // MontageLines and SelectedLines are given the same list instance.
                    MontageLines = SelectedLines = message.MontageLines.Select(l => new Tuple<long, string>(l.ID, l.LabelDerivation)).ToList();
                    break;
            }
        }

        /// <summary>
        /// Stores the selected matrix id for the next estimate or export; it does not trigger an
        /// estimate itself.
        /// </summary>
        private void OnSrcMatrixMessage(SrcMatrixMessage message)
        {
            matrixID = message.SelectedMatrixId;
        }

        /// <summary>
        /// Yields one entry per distinct definition ID among interval events that reference all
        /// lines, in order of first appearance; definitions with no events do not appear.
        /// </summary>
        private List<Tuple<Guid, string>> LoadAllLineIntervalMarkerDefinitions()
        {
            return visitService.EventService.GetAllEvents()
                .FindAll(e => e.EventDefinition.DurationType == EventMarkerDurationType.Interval && e.EventDefinition.ReferenceType == EventMarkerReferenceType.AllLines)
                .GroupBy(e => e.EventDefinition.ID)
                .Select(g => g.First().EventDefinition)
                .ToList().Select(d => new Tuple<Guid, string>(d.ID, d.UserSetting.Description))
                .ToList();
        }

        /// <summary>
        /// Proposes a file name, asks the user for the target path and starts or queues the export.
        /// </summary>
        public override void ExecuteCommandProcess()
        {
            SaveFileDialog dialog = new SaveFileDialog
            {
                AddExtension = true,
                DefaultExt = ".edf",
                Filter = resMgr.GetString("ExportFileTypeStrEDF") + " (*.edf)|*.edf|" + resMgr.GetString("ExportFileTypeStrAll") + "|*.*",
                OverwritePrompt = true,
                RestoreDirectory = false
            };
            // The extension and filter follow Resolution: 24 gives .bdf, anything else gives .edf.
            string fileExtension = "edf";
            if (Resolution == 24)
            {
                dialog.Filter = resMgr.GetString("ExportFileTypeStrBDF") + " (*.bdf)|*.bdf|" + resMgr.GetString("ExportFileTypeStrAll") + "|*.*";
                fileExtension = "bdf";
            }
            else
            {
                dialog.Filter = resMgr.GetString("ExportFileTypeStrEDF") + " (*.edf)|*.edf|" + resMgr.GetString("ExportFileTypeStrAll") + "|*.*";
                fileExtension = "edf";
            }
            // The helper builds a default path under the user's Personal folder; FileInfo splits
            // it into the dialog's file name and start directory.
            FileInfo fileInfo = new FileInfo(DataExportHelper.GetInstantFilePathForDataExporting(visitService, Environment.GetFolderPath(Environment.SpecialFolder.Personal), fileExtension));
            dialog.FileName = fileInfo.Name;
            dialog.InitialDirectory = fileInfo.DirectoryName;
            // ShowDialog returns a nullable bool, so cancelling or closing the dialog starts
            // nothing.
            if (dialog.ShowDialog() == true)
            {
                lock (visitService.RunningTasks)
                {
                    // Only the first export on this instance starts directly; later ones are
                    // chained with ContinueWith and run after the previous one ends, whether it
                    // succeeded or failed.
                    if (lastProcessTask == null)
                    {
                        lastProcessTask = Task.Run(() => ProcessTask(dialog.FileName));
                    }
                    else
                    {
                        // The user is told at once that the export is queued; ProcessTask later
                        // retitles this same message as running.
                        ExportStartMessage msg = new ExportStartMessage
                        {
                            Icon = AlertMessageIcons.Loading,
                            Title = resMgr.GetString("ExportStrEDF"),
                            Message = resMgr.GetString("ExportMessageQueued"),
                        };
                        Messenger.Default.Send(msg);
                        // lastProcessTask becomes the continuation, so the next export chains
                        // after this one.
                        lastProcessTask = lastProcessTask.ContinueWith(t => ProcessTask(dialog.FileName, msg));
                    }
                    // The task added is the one ProcessTask later removes by matching
                    // Task.CurrentId.
                    visitService.RunningTasks.Add(lastProcessTask);
                }
            }
        }

        #endregion Methods
    }
}
