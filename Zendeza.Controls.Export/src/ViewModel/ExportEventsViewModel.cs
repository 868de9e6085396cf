/*
 * Exports event markers from the current visit to a text or Excel file, and estimates how many
 * events an export would contain. Both the estimate and the export build the same arguments from
 * the chosen marker definitions, sort mode, file type and interval mode, then call the export
 * service. Exports and estimates each run on a task chain kept in the base class, so they run one
 * after another. Progress and results go out through the messenger as start and result messages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

using DevExpress.Mvvm;

using Zendeza.Controls.Export.Messages;
using Zendeza.Domain.Entities;
using Zendeza.Services.Dto.Types;
using Zendeza.Services.Export;
using Zendeza.Controls.Core.Messages;
using Zendeza.Framework.BqCommunication.EventArguments;
using Zendeza.EegReviewX.Services;

namespace Zendeza.Controls.Export.ViewModel
{
    public sealed class ExportEventsViewModel : ExportViewModelBase
    {
        public ulong NumberOfEvents { get { return GetProperty(() => NumberOfEvents); } set { SetProperty(() => NumberOfEvents, value); } }

        public List<Tuple<Guid, string>> MarkerDefinitions { get { return GetProperty(() => MarkerDefinitions); } set { SetProperty(() => MarkerDefinitions, value); } }
        /// <summary>
        /// Any change to the selection or to the three settings below asks for a new estimate. The
        /// base class lets that request through only when every estimation flag is set.
        /// </summary>
        public List<Tuple<Guid, string>> SelectedMarkerDefinitions { get { return GetProperty(() => SelectedMarkerDefinitions); } set { SetProperty(() => SelectedMarkerDefinitions, value, ExecuteCommandEstimate); } }
        public ExportSortModes SortMode { get { return GetProperty(() => SortMode); } set { SetProperty(() => SortMode, value, ExecuteCommandEstimate); } }
        public ExportIntervalModes IntervalMode { get { return GetProperty(() => IntervalMode); } set { SetProperty(() => IntervalMode, value, ExecuteCommandEstimate); } }
        public ExportFileTypes FileType { get { return GetProperty(() => FileType); } set { SetProperty(() => FileType, value, ExecuteCommandEstimate); } }

        /// <summary>
        /// The base constructor has already called Reload by the time this body runs, so
        /// MarkerDefinitions is filled here.
        /// </summary>
        public ExportEventsViewModel(int windowId, int serviceId, object parentViewModel)
            : base(windowId, serviceId, parentViewModel)
        {
            try
            {
                // Selects every marker definition by default. Estimation is still disabled at this
                // point, so the setter's estimate request does nothing.
                if (MarkerDefinitions != null && MarkerDefinitions.Count > 0)
                    SelectedMarkerDefinitions = MarkerDefinitions;
            }
            catch (Exception) { }
            // Enabled only after construction, so setters called during construction don't queue
            // estimations.
            _enableEstimation = true;
        }

        /// <summary>
        /// Maps each event definition to a pair of its ID and the user-set description, for display
        /// and selection.
        /// </summary>
        internal override void Reload()
        {
            List<EventMarkerDefinition> defs = visitService.EventService.GetAllEventDefinitions();
            MarkerDefinitions = defs.Select(d => new Tuple<Guid, string>(d.ID, d.UserSetting.Description)).ToList();
        }

        /// <summary>
        /// Runs on a task, either directly or chained after an earlier export. A non-null msg means
        /// the export was queued, and a "queued" message has already been shown.
        /// </summary>
        internal override void ProcessTask(string filePath, ExportStartMessage msg = null)
        {
            EventExportArguments args = new EventExportArguments
            {
                FilePath = filePath,
                SortMode = SortMode,
                FileType = FileType,
                Intervals = new List<Zendeza.Services.Common.Interval>(),
                Service = visitService
            };
            // A null selection exports every definition. An empty selection gives an empty ID
            // list; it does not fall back to all definitions.
            if (SelectedMarkerDefinitions == null)
                args.DefinitionIDs = MarkerDefinitions.Select(t => t.Item1).ToList();
            else
                args.DefinitionIDs = SelectedMarkerDefinitions.Select(t => t.Item1).ToList();
            // Page mode exports one interval starting at pageBegin and lasting pageLength, both
            // tracked from navigation messages. For example, a page beginning at 10:00:00 with a
            // 10 s length gives 10:00:00–10:00:10. The other three modes all pass every section's
            // start and end, and this method does not tell them apart. Any other mode leaves
            // Intervals empty.
            switch (IntervalMode)
            {
                case ExportIntervalModes.Page:
                    args.Intervals = new List<Zendeza.Services.Common.Interval> { new Zendeza.Services.Common.Interval(pageBegin, pageBegin + pageLength) };
                    break;
                case ExportIntervalModes.All:
                case ExportIntervalModes.Individual:
                case ExportIntervalModes.Combined:
                    args.Intervals = new List<Zendeza.Services.Common.Interval>(visitService.SectionService.GetAllSections().ConvertAll(s => new Zendeza.Services.Common.Interval(s.StartTime, s.EndTime)));
                    break;
            }
            // An export started at once has had no message yet, so one is sent now. A queued
            // export reuses its "queued" message and relabels it as running, so listeners already
            // attached to it keep receiving progress.
            if (msg == null)
            {
                msg = new ExportStartMessage { Title = resMgr.GetString("ExportStrEvents"), Message = resMgr.GetString("ExportMessageStrRunning"), Icon = AlertMessageIcons.Information };
                Messenger.Default.Send(msg);
            }
            else
            {
                msg.Title = resMgr.GetString("ExportStrEvents");
                msg.Message = resMgr.GetString("ExportMessageStrRunning");
            }
            // Each progress report updates the bound Progress property and is also forwarded to
            // the start message's listeners.
            args.Progress = a => { Progress = a; msg.OnProgressChanged(a); };
            ExportResult result = ExportService.CreateEventFile(args);
            // Completion is signalled before the result is known, so the start message closes on
            // both success and failure.
            msg.OnCompleted();
            // On success, the result message carries the file path, and an audit entry records the
            // export along with that path.
            if (result.Successful)
            {
                Messenger.Default.Send(new ExportResultMessage { Title = resMgr.GetString("ExportStrEvents"), Icon = AlertMessageIcons.None, Message = resMgr.GetString("ExportMessageStrCompleted"), FilePath = args.FilePath });
                var text = $"Add Events {args.FilePath}";
                new AuditLogInfoEventArgs((int)BqAuditLogGroup.Export, text, "Export");
                Zendeza.EegReviewX.Services.AuditLogService.Instance.SendEvent((int)BqAuditLogGroup.Export, text, "Export");
            }
            else
            {
                // The failure text is looked up by the reason object's type name, appended to
                // "ExportMessageStr". A type with no matching resource gets a null lookup, which
                // falls back to the general exception text.
                string Reason = resMgr.GetString("ExportMessageStr" + result.Reasoning.GetType().Name);
                if (Reason == null) Reason = resMgr.GetString("ExportMessageStrGeneralException");
                // The chosen reason is inserted into the failure template.
                Reason = string.Format(resMgr.GetString("ExportMessageStrFailed"), Reason);
                Messenger.Default.Send(new ExportResultMessage { Title = resMgr.GetString("ExportStrEvents"), Icon = AlertMessageIcons.Error, Message = Reason });
            }
        }

        /// <summary>
        /// Builds the same arguments as ProcessTask, but without a file path, and asks the service
        /// for a count instead of a file. Calls are chained, so several requests made quickly run
        /// in order.
        /// </summary>
        internal override void EstimationTask()
        {
            EventExportArguments args = new EventExportArguments
            {
                SortMode = SortMode,
                FileType = FileType,
                Intervals = new List<Zendeza.Services.Common.Interval>(),
                Service = visitService
            };
            try
            {
                if (SelectedMarkerDefinitions == null)
                    args.DefinitionIDs = MarkerDefinitions.Select(t => t.Item1).ToList();
                else
                    args.DefinitionIDs = SelectedMarkerDefinitions.Select(t => t.Item1).ToList();
                switch (IntervalMode)
                {
                    case ExportIntervalModes.Page:
                        args.Intervals = new List<Zendeza.Services.Common.Interval> { new Zendeza.Services.Common.Interval(pageBegin, pageBegin + pageLength) };
                        break;
                    case ExportIntervalModes.All:
                    case ExportIntervalModes.Individual:
                    case ExportIntervalModes.Combined:
                        args.Intervals = new List<Zendeza.Services.Common.Interval>(visitService.SectionService.GetAllSections().ConvertAll(s => new Zendeza.Services.Common.Interval(s.StartTime, s.EndTime)));
                        break;
                }
                EstimationResult result = ExportService.EstimateEventFile(args);
                // Only the newest queued estimation publishes its count and clears Estimating.
                // Older runs in the chain finish silently, so a stale count never overwrites a
                // newer one.
                if (lastEstimationTask.Id == Task.CurrentId)
                {
                    // The estimate's sample count is shown as the number of events.
                    NumberOfEvents = result.NumberOfSamples;
                    Estimating = false;
                }
            }
            catch
            {
                // Any failure only clears the busy flag, and again only when this is the newest
                // estimation.
                if (lastEstimationTask != null && lastEstimationTask.Id == Task.CurrentId)
                    Estimating = false;
            }
        }

        /// <summary>
        /// Asks for a target file and then starts or queues the export.
        /// </summary>
        public override void ExecuteCommandProcess()
        {
            Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog
            {
                AddExtension = true,
                DefaultExt = ".txt",
                Filter = resMgr.GetString("ExportFileTypeStrText") + " (*.txt)|*.txt|" + resMgr.GetString("ExportFileTypeStrAll") + "|*.*",
                OverwritePrompt = true,
                RestoreDirectory = false
            };
            // The extension follows FileType. Excel gets the xlsx filter, and every other type
            // gets the text filter.
            string defaultExt = "txt";
            var sprDTFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            if (FileType == ExportFileTypes.ExcelFile)
            {
                dlg.Filter = resMgr.GetString("ExportFileTypeStrExcel") + " (*.xlsx)|*.xlsx|" + resMgr.GetString("ExportFileTypeStrAll") + "|*.*";
                defaultExt = "xlsx";
            }
            else
            {
                dlg.Filter = resMgr.GetString("ExportFileTypeStrText") + " (*.txt)|*.txt|" + resMgr.GetString("ExportFileTypeStrAll") + "|*.*";
                defaultExt = "txt";
            }
            // Proposes a file name built by the helper from the visit and the user's documents
            // folder. The dialog opens on that file's name and directory.
            var fileInfo = new System.IO.FileInfo(Zendeza.Controls.Core.Helpers.DataExportHelper.GetInstantFilePathForDataExporting(visitService, sprDTFolder, defaultExt));

            dlg.FileName = fileInfo.Name;
            dlg.InitialDirectory = fileInfo.DirectoryName;
            if (dlg.ShowDialog() == true)
            {
                // The first export runs at once. Later ones are chained after the last export, so
                // exports never overlap, and each queued export first shows its own "queued"
                // message.
                if (lastProcessTask == null)
                    lastProcessTask = Task.Run(() => ProcessTask(dlg.FileName));
                else
                {
                    ExportStartMessage msg = new ExportStartMessage
                    {
                        Icon = AlertMessageIcons.Information,
                        Title = resMgr.GetString("ExportStrEvents"),
                        Message = resMgr.GetString("ExportMessageQueued")
                    };
                    Messenger.Default.Send(msg);
                    lastProcessTask = lastProcessTask.ContinueWith(t => ProcessTask(dlg.FileName, msg));
                }
                // The visit service is given the chain's newest task.
                visitService.RunningTasks.Add(lastProcessTask);
            }
        }
    }
}
