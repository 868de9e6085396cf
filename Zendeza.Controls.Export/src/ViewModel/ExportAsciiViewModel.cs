/*
 * Lets the user export recorded trace data to an ASCII text file and shows figures for the source
 * recording next to an estimate for the chosen output. Reload fills the Source* properties and the
 * lists to choose from. Messenger handlers track the active montage, its lines and marker
 * clean-ups. Each change to an interval or channel choice re-runs the estimate through
 * ExecuteCommandEstimate, and EstimationTask writes the Target* properties. ExecuteCommandProcess
 * asks for a file name and runs ProcessTask in the background, chaining each new export after the
 * previous one so exports never overlap. ProcessTask reports progress and the outcome over the
 * messenger and sends an audit event when it succeeds.
 */
namespace Zendeza.Controls.Export.ViewModel
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Threading.Tasks;
    using Common.Logging;
    using Core.Helpers;
    using Core.Messages;
    using DevExpress.Mvvm;
    using Domain.Entities;
    using Domain.Types;
    using Framework.BqCommunication.EventArguments;
    using Messages;
    using Services.Common;
    using Services.Dto.Types;
    using Services.Export;
    using Microsoft.Win32;

    public sealed class ExportAsciiViewModel : ExportViewModelBase
    {
        private Guid matrixID = Guid.Empty;
        /// <summary>
        /// Holds the montage from the latest MontageMessageType.SetSelectedMontageId message and is passed as
        /// MontageID to both the export and the estimate; it stays Guid.Empty until such a message
        /// arrives.
        /// </summary>
        private Guid montageId = Guid.Empty;

        /// <summary>
        /// The Source* properties describe the recording and are only written by Reload; the
        /// setters are private and nothing here recalculates them on their own.
        /// </summary>
        public long SourceNumberOfSamples
        {
            get => GetProperty(() => SourceNumberOfSamples);

            private set => SetProperty(() => SourceNumberOfSamples, value);
        }

        public int SourceNumberOfSignals
        {
            get => GetProperty(() => SourceNumberOfSignals);

            private set => SetProperty(() => SourceNumberOfSignals, value);
        }

        public int SourceNumberOfSections
        {
            get => GetProperty(() => SourceNumberOfSections);

            private set => SetProperty(() => SourceNumberOfSections, value);
        }

        public decimal SourcePhysicalResolution
        {
            get => GetProperty(() => SourcePhysicalResolution);

            private set => SetProperty(() => SourcePhysicalResolution, value);
        }

        public int SourceDigitalResolution
        {
            get => GetProperty(() => SourceDigitalResolution);

            private set => SetProperty(() => SourceDigitalResolution, value);
        }

        public decimal SourcePhysicalRangeMax
        {
            get => GetProperty(() => SourcePhysicalRangeMax);

            set => SetProperty(() => SourcePhysicalRangeMax, value);
        }

        public decimal SourcePhysicalRangeMin
        {
            get => GetProperty(() => SourcePhysicalRangeMin);

            set => SetProperty(() => SourcePhysicalRangeMin, value);
        }

        public int SourceDigitalRangeMin
        {
            get => GetProperty(() => SourceDigitalRangeMin);

            set => SetProperty(() => SourceDigitalRangeMin, value);
        }

        public int SourceDigitalRangeMax
        {
            get => GetProperty(() => SourceDigitalRangeMax);

            set => SetProperty(() => SourceDigitalRangeMax, value);
        }

        public long SourceFileSize
        {
            get => GetProperty(() => SourceFileSize);

            set => SetProperty(() => SourceFileSize, value);
        }

        /// <summary>
        /// The Target* properties show the estimated output and are only written by EstimationTask,
        /// and only by the estimation task that was started last.
        /// </summary>
        public ulong TargetNumberOfSamples
        {
            get => GetProperty(() => TargetNumberOfSamples);

            set => SetProperty(() => TargetNumberOfSamples, value);
        }

        public int TargetNumberOfSignals
        {
            get => GetProperty(() => TargetNumberOfSignals);

            set => SetProperty(() => TargetNumberOfSignals, value);
        }

        public int TargetNumberOfSections
        {
            get => GetProperty(() => TargetNumberOfSections);

            set => SetProperty(() => TargetNumberOfSections, value);
        }

        public decimal TargetPhysicalResolution
        {
            get => GetProperty(() => TargetPhysicalResolution);

            set => SetProperty(() => TargetPhysicalResolution, value);
        }

        public int TargetDigitalResolution
        {
            get => GetProperty(() => TargetDigitalResolution);

            set => SetProperty(() => TargetDigitalResolution, value);
        }

        public decimal TargetPhysicalRangeMax
        {
            get => GetProperty(() => TargetPhysicalRangeMax);

            set => SetProperty(() => TargetPhysicalRangeMax, value);
        }

        public decimal TargetPhysicalRangeMin
        {
            get => GetProperty(() => TargetPhysicalRangeMin);

            set => SetProperty(() => TargetPhysicalRangeMin, value);
        }

        public int TargetDigitalRangeMin
        {
            get => GetProperty(() => TargetDigitalRangeMin);

            set => SetProperty(() => TargetDigitalRangeMin, value);
        }

        public int TargetDigitalRangeMax
        {
            get => GetProperty(() => TargetDigitalRangeMax);

            set => SetProperty(() => TargetDigitalRangeMax, value);
        }

        public ulong TargetFileSize
        {
            get => GetProperty(() => TargetFileSize);

            set => SetProperty(() => TargetFileSize, value);
        }

        /// <summary>
        /// Holds (definition ID, description) pairs, built by LoadAllLineIntervalMarkerDefinitions,
        /// for the MarkerDefinition interval mode.
        /// </summary>
        public List<Tuple<Guid, string>> AllLineIntervalMarkerDefinitions
        {
            get => GetProperty(() => AllLineIntervalMarkerDefinitions);

            set => SetProperty(() => AllLineIntervalMarkerDefinitions, value);
        }

        public List<Tuple<string, DateTime, DateTime>> AllSections
        {
            get => GetProperty(() => AllSections);

            set => SetProperty(() => AllSections, value);
        }

        /// <summary>
        /// This setter and the other selection setters below pass ExecuteCommandEstimate as the
        /// change callback, so every change of choice starts a new estimate.
        /// </summary>
        public ExportIntervalModes IntervalMode
        {
            get => GetProperty(() => IntervalMode);

            set => SetProperty(() => IntervalMode, value, ExecuteCommandEstimate);
        }

        public Tuple<Guid, string> SelectedMarkerDefinition
        {
            get => GetProperty(() => SelectedMarkerDefinition);

            set => SetProperty(() => SelectedMarkerDefinition, value, ExecuteCommandEstimate);
        }

        public List<Tuple<string, DateTime, DateTime>> SelectedSections
        {
            get => GetProperty(() => SelectedSections);

            set => SetProperty(() => SelectedSections, value, ExecuteCommandEstimate);
        }

        public List<Tuple<long, string>> MontageLines
        {
            get => GetProperty(() => MontageLines);

            set => SetProperty(() => MontageLines, value, ExecuteCommandEstimate);
        }

        public ExportDataModes DataMode
        {
            get => GetProperty(() => DataMode);

            set => SetProperty(() => DataMode, value, ExecuteCommandEstimate);
        }

        public List<Tuple<long, string>> SelectedLines
        {
            get => GetProperty(() => SelectedLines);

            set => SetProperty(() => SelectedLines, value, ExecuteCommandEstimate);
        }

        /// <summary>
        /// The initial choices pick the first marker definition and all sections only if those
        /// lists are already filled when the base constructor returns; any exception while doing so
        /// is swallowed, so construction never fails here.
        /// </summary>
        public ExportAsciiViewModel(int windowId, int serviceId, object parentViewModel)
            : base(windowId, serviceId, parentViewModel)
        {
            try
            {
                if (AllLineIntervalMarkerDefinitions != null && AllLineIntervalMarkerDefinitions.Count > 0)
                    SelectedMarkerDefinition = AllLineIntervalMarkerDefinitions[0];
                if (AllSections != null && AllSections.Count > 0)
                    SelectedSections = AllSections;
            }
            catch (Exception)
            {
            }

            // Montage and matrix messages are scoped by window ID and marking messages by service
            // ID; UnregisterMessages must use the same tokens.
            Messenger.Default.Register<MontageMessage>(this, this.windowId, OnMontageMessage);
            Messenger.Default.Register<SrcMatrixMessage>(this, this.windowId, OnSrcMatrixMessage);
            Messenger.Default.Register<MarkingMessageType>(this, this.serviceId, OnMarkingMessage);
            // Set only after the initial selections and the registrations are in place.
            _enableEstimation = true;
        }

        public override void UnregisterMessages()
        {
            // Mirrors the registrations in the constructor token for token, then lets the base
            // class release its own.
            Messenger.Default.Unregister<MontageMessage>(this, windowId, OnMontageMessage);
            Messenger.Default.Unregister<SrcMatrixMessage>(this, windowId, OnSrcMatrixMessage);
            Messenger.Default.Unregister<MarkingMessageType>(this, serviceId, OnMarkingMessage);

            base.UnregisterMessages();
        }

        /// <summary>
        /// Rebuilds the marker definition list and keeps the current selection only if its ID is
        /// still in the new list; otherwise it falls back to the first entry. If the new list is
        /// empty, the old selection is left as it is.
        /// </summary>
        internal override void Reload()
        {
            AllLineIntervalMarkerDefinitions = LoadAllLineIntervalMarkerDefinitions();
            if (SelectedMarkerDefinition == null || !AllLineIntervalMarkerDefinitions.Any(d => d.Item1 == SelectedMarkerDefinition.Item1))
            {
                if (AllLineIntervalMarkerDefinitions != null && AllLineIntervalMarkerDefinitions.Count > 0)
                    SelectedMarkerDefinition = AllLineIntervalMarkerDefinitions[0];
            }

            AllSections = visitService.SectionService.GetAllSections().ToTuple();

            // All range figures come from the first electrode only, so an empty electrode list
            // throws here.
            var connect = visitService.ConnectService.GetConnect();
            // When LogicMin is zero, the electrode's logic limits are used as they stand.
            if (connect.Electrodes[0].LogicMin == 0)
            {
                SourceDigitalRangeMin = connect.Electrodes[0].LogicMin;
                SourceDigitalRangeMax = connect.Electrodes[0].LogicMax;
            }
            else
            {
                SourceDigitalRangeMin = connect.Electrodes[0].LogicMin + (connect.Electrodes[0].LogicGnd - connect.Electrodes[0].LogicMin);
                SourceDigitalRangeMax = connect.Electrodes[0].LogicMax + (connect.Electrodes[0].LogicGnd + connect.Electrodes[0].LogicMax);
            }

            SourceFileSize = visitService.GetTraceDataService(windowId).FileSize;
            SourceNumberOfSamples = visitService.GetTraceDataService(windowId).TotalSamples;
            SourceNumberOfSections = visitService.SectionService.GetAllSections().Count;
            SourceNumberOfSignals = connect.ActiveElectrodes.Count;
            // The physical limits are scaled by 10^-6, so a PhysicMax of 3200 becomes 0.0032.
            SourcePhysicalRangeMax = connect.Electrodes[0].PhysicMax * (decimal)Math.Pow(10, -6);
            SourcePhysicalRangeMin = connect.Electrodes[0].PhysicMin * (decimal)Math.Pow(10, -6);
            // Resolution is the full physical span over the full digital span; for example,
            // ±0.0032 over a digital span of 32768 + 32767 gives 0.0064 / 65535. Both digital
            // limits at zero throw a DivideByZeroException for decimal.
            SourcePhysicalResolution = (Math.Abs(SourcePhysicalRangeMax) + Math.Abs(SourcePhysicalRangeMin)) / (Math.Abs(SourceDigitalRangeMax) + Math.Abs(SourceDigitalRangeMin));
            SourceDigitalResolution = visitService.GetMultiExamInfoTrace().ResolutionBits;
        }

        /// <summary>
        /// Runs on a background task and calls the export service synchronously. msg is null for a
        /// first export, and it is the "queued" message already shown when the export was chained
        /// after another one.
        /// </summary>
        internal override void ProcessTask(string filePath, ExportStartMessage msg = null)
        {
            var arguments = new AsciiExportArguments
            {
                FilePath = filePath,
                Intervals = new List<Interval>(),
                MatrixID = matrixID,
                Service = visitService,
                WindowID = windowId
            };

            switch (IntervalMode)
            {
                case ExportIntervalModes.CurrentPage:
                    // CurrentPage exports one interval from pageBegin spanning pageLength.
                    arguments.Intervals = new List<Interval> { new Interval(pageBegin, pageBegin + pageLength) };
                    break;
                case ExportIntervalModes.MarkerDefinition:
                    // With no marker definition selected, the interval list stays empty.
                    if (SelectedMarkerDefinition != null)
                    {
                        arguments.Intervals = visitService.EventService.GetAllEvents(SelectedMarkerDefinition.Item1.ToString()).ConvertAll(e => new Interval(e.Begin, e.End));
                    }
                    break;
                case ExportIntervalModes.SelectedSection:
                    // This mode takes every section the section service returns, not the
                    // SelectedSections list.
                    arguments.Intervals = visitService.SectionService.GetAllSections().ConvertAll(s => new Interval(s.StartTime, s.EndTime));
                    break;
                case ExportIntervalModes.SelectedSections:
                    arguments.Intervals = SelectedSections.Select(s => new Interval(s.Item2, s.Item3)).ToList();
                    break;
            }

            switch (DataMode)
            {
                // None falls through, so it exports every montage line just like AllChannels.
                case ExportDataModes.None:
                case ExportDataModes.AllChannels:
                    arguments.MontageID = montageId;
                    arguments.DerivationIDs = MontageLines.Select(l => l.Item1).ToList();
                    break;
                case ExportDataModes.SelectedChannels:
                    arguments.MontageID = montageId;
                    // A null selection falls back to every montage line.
                    if (SelectedLines != null)
                    {
                        arguments.DerivationIDs = SelectedLines.Select(l => l.Item1).ToList();
                    }
                    else
                    {
                        arguments.DerivationIDs = MontageLines.Select(l => l.Item1).ToList();
                    }

                    break;
            }

            // A new export announces itself here. A queued one reuses the message the user already
            // saw and switches its text from queued to running.
            if (msg == null)
            {
                msg = new ExportStartMessage
                {
                    Title = resMgr.GetString("ExportStrASCII"),
                    Message = resMgr.GetString("ExportMessageStrRunning"),
                    Icon = AlertMessageIcons.Information
                };
                Messenger.Default.Send(msg);
            }
            else
            {
                msg.Title = resMgr.GetString("ExportStrASCII");
                msg.Message = resMgr.GetString("ExportMessageStrRunning");
            }

            // Progress goes both to this view model's Progress property and to the start message,
            // so both the panel and the alert follow the export.
            arguments.Progress = (a) =>
            {
                Progress = a;
                msg.OnProgressChanged(a);
            };

            ExportResult result = ExportService.CreateAsciiFile(arguments);

            // Called on success and on failure, so the running alert always ends before the result
            // message is sent.
            msg.OnCompleted();

            if (result.Successful)
            {
                Messenger.Default.Send(new ExportResultMessage
                {
                    Title = resMgr.GetString("ExportStrASCII"),
                    Icon = AlertMessageIcons.Success,
                    Message = resMgr.GetString("ExportMessageStrCompleted"),
                    FilePath = arguments.FilePath
                });
                string xAdditionalData1 = "Add Ascii " + arguments.FilePath;
                new AuditLogInfoEventArgs(34, xAdditionalData1, "Export");
                // The audit entry records the chosen file path and is sent only after a successful
                // export.
                EegReviewX.Services.AuditLogService.Instance.SendEvent(34, xAdditionalData1, "Export");
                return;
            }

            // The failure text is looked up by the type name of result.Reasoning. For example, an
            // IOException looks up "ExportMessageStrIOException", and a missing key falls back to
            // the general exception text before being placed in the "failed" template.
            var reason = resMgr.GetString("ExportMessageStr" + result.Reasoning.GetType().Name);
            if (reason == null)
            {
                reason = resMgr.GetString("ExportMessageStrGeneralException");
            }

            reason = string.Format(resMgr.GetString("ExportMessageStrFailed"), reason);
            Messenger.Default.Send(new ExportResultMessage
            {
                Title = resMgr.GetString("ExportStrASCII"),
                Icon = AlertMessageIcons.Error,
                Message = reason
            });
        }

        /// <summary>
        /// Builds the same arguments as ProcessTask, without a file path, and asks the service for
        /// an estimate. Any exception is swallowed, leaving the Target* values and Estimating as
        /// they were.
        /// </summary>
        internal override void EstimationTask()
        {
            var arguments = new AsciiExportArguments
            {
                Intervals = new List<Interval>(),
                MatrixID = matrixID,
                Service = visitService,
                WindowID = windowId
            };

            try
            {
                switch (IntervalMode)
                {
                    case ExportIntervalModes.CurrentPage:
                        arguments.Intervals = new List<Interval> { new Interval(pageBegin, pageBegin + pageLength) };
                        break;
                    case ExportIntervalModes.MarkerDefinition:
                        if (SelectedMarkerDefinition != null)
                            arguments.Intervals = visitService.EventService.GetAllEvents(SelectedMarkerDefinition.Item1.ToString()).ConvertAll(e => new Interval(e.Begin, e.End));
                        break;
                    case ExportIntervalModes.SelectedSection:
                        arguments.Intervals = visitService.SectionService.GetAllSections().ConvertAll(s => new Interval(s.StartTime, s.EndTime));
                        break;
                    case ExportIntervalModes.SelectedSections:
                        arguments.Intervals = SelectedSections.Select(s => new Interval(s.Item2, s.Item3)).ToList();
                        break;
                }

                // Unlike ProcessTask, DataMode None has no case here, so MontageID and
                // DerivationIDs are not set for the estimate.
                switch (DataMode)
                {
                    case ExportDataModes.AllChannels:
                        arguments.MontageID = montageId;
                        arguments.DerivationIDs = MontageLines.Select(l => l.Item1).ToList();
                        break;
                    case ExportDataModes.SelectedChannels:
                        arguments.MontageID = montageId;
                        if (SelectedLines != null)
                        {
                            arguments.DerivationIDs = SelectedLines.Select(l => l.Item1).ToList();
                        }
                        else
                        {
                            arguments.DerivationIDs = MontageLines.Select(l => l.Item1).ToList();
                        }
                        break;
                }

                EstimationResult estimation = ExportService.EstimateAsciiFile(arguments);

                // Estimates can overlap because every selection change starts one. Only the task
                // stored in lastEstimationTask may publish results, so a slower, older estimate
                // cannot overwrite a newer one.
                if (lastEstimationTask.Id == Task.CurrentId)
                {
                    TargetDigitalRangeMax = estimation.DigitalRangeMax;
                    TargetDigitalRangeMin = estimation.DigitalRangeMin;
                    TargetFileSize = estimation.FileSize;
                    TargetNumberOfSamples = estimation.NumberOfSamples;
                    TargetNumberOfSections = estimation.NumberOfSections;
                    TargetNumberOfSignals = estimation.NumberOfSignals;
                    TargetPhysicalRangeMax = estimation.PhysicalRangeMax;
                    TargetPhysicalRangeMin = estimation.PhysicalRangeMin;
                    TargetPhysicalResolution = estimation.PhysicalResolution;

                    // Cleared only by the estimate that was started last, so the indicator stays
                    // on while a newer estimate is still pending.
                    Estimating = false;
                }
            }
            catch
            {
                if (lastEstimationTask != null && lastEstimationTask.Id == Task.CurrentId)
                    Estimating = false;
            }
        }

        /// <summary>
        /// After the markers change, the definition list is rebuilt from the remaining events.
        /// The current selection is not re-checked here, only in Reload.
        /// </summary>
        private void OnMarkingMessage(MarkingMessageType messageType)
        {
            switch (messageType)
            {
                case MarkingMessageType.Changed:
                case MarkingMessageType.MarkersChanged:
                    AllLineIntervalMarkerDefinitions = LoadAllLineIntervalMarkerDefinitions();
                    break;
            }
        }

        /// <summary>
        /// SetSelectedMontageId only records the montage ID. SetMontageLines resets the channel mode to all channels
        /// and puts the same new list instance into both MontageLines and SelectedLines. Each of
        /// these setters triggers another estimate.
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
                    DataMode = ExportDataModes.AllChannels;
                    MontageLines = SelectedLines = message.MontageLines.Select(l => new Tuple<long, string>(l.ID, l.LabelDerivation)).ToList();
                    break;
            }
        }

        /// <summary>
        /// Stores the selected matrix ID from the window's source matrix message.
        /// </summary>
        private void OnSrcMatrixMessage(SrcMatrixMessage message)
        {
            matrixID = message.SelectedMatrixId;
        }

        /// <summary>
        /// Collects definitions only from existing events, keeping those with Interval duration and
        /// AllLines reference. Grouping by definition ID keeps one entry per definition, so a
        /// definition used by five events appears once, and a definition with no events does not
        /// appear at all.
        /// </summary>
        private List<Tuple<Guid, string>> LoadAllLineIntervalMarkerDefinitions()
        {
            return visitService.EventService.GetAllEvents().FindAll(e => e.EventDefinition.DurationType == EventMarkerDurationType.Interval
                                                                         && e.EventDefinition.ReferenceType == EventMarkerReferenceType.AllLines)
                                                           .GroupBy(e => e.EventDefinition.ID)
                                                           .Select(g => g.First().EventDefinition)
                                                           .ToList()
                                                           .ConvertAll(d => new Tuple<Guid, string>(d.ID,
                                                                                                    d.UserSetting.Description));
        }

        /// <summary>
        /// Proposes a file name in the user's Personal folder, and nothing happens unless the save
        /// dialog is confirmed.
        /// </summary>
        public override void ExecuteCommandProcess()
        {
            FileInfo fileInfo = new FileInfo(DataExportHelper.GetInstantFilePathForDataExporting(visitService, Environment.GetFolderPath(Environment.SpecialFolder.Personal), "txt"));

            SaveFileDialog dialog = new SaveFileDialog
            {
                FileName = fileInfo.Name,
                AddExtension = true,
                DefaultExt = ".txt",
                Filter = resMgr.GetString("ExportFileTypeStrText") + " (*.txt)|*.txt|" +
                         resMgr.GetString("ExportFileTypeStrAll") + "|*.*",
                OverwritePrompt = true,
                InitialDirectory = fileInfo.DirectoryName,
                RestoreDirectory = false
            };

            if (dialog.ShowDialog() == true)
            {
                if (lastProcessTask == null)
                {
                    // With no earlier export, the new one starts at once on the thread pool.
                    lastProcessTask = Task.Run(() => ProcessTask(dialog.FileName));
                }
                else
                {
                    // Otherwise the user is told the export is queued. The same message is passed
                    // to ProcessTask, which later updates it rather than sending a second start
                    // message.
                    ExportStartMessage msg = new ExportStartMessage { Icon = AlertMessageIcons.Information, Title = resMgr.GetString("ExportStrASCII"), Message = resMgr.GetString("ExportMessageQueued") };
                    DevExpress.Mvvm.Messenger.Default.Send(msg);
                    // ContinueWith with default options runs after the previous export finishes
                    // however it ended, so a failed export does not block the ones queued behind
                    // it. lastProcessTask always points to the end of the chain.
                    lastProcessTask = lastProcessTask.ContinueWith(t => ProcessTask(dialog.FileName, msg));
                }

                // The newest task or continuation is registered with the visit service's running
                // tasks.
                visitService.RunningTasks.Add(lastProcessTask);
            }
        }
    }
}
