/*
 * Exports analyser data for the current visit to a text or Excel file the user picks, and
 * re-estimates the export whenever its settings change. Setting IntervalMode or FileType triggers
 * the base class's estimate, which runs EstimationTask. ExecuteCommandProcess asks for a path and
 * runs ProcessTask in the background, chaining each new export after the previous one so exports
 * run in order. ProcessTask turns the interval mode into a list of time intervals, passes progress
 * to a start message and ends by sending a success or failure result message.
 */
namespace Zendeza.Controls.Export.ViewModel
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Zendeza.Controls.Core.Helpers;
    using Zendeza.Controls.Core.Messages;
    using Zendeza.Controls.Export.Messages;
    using Zendeza.Domain.Entities;
    using Zendeza.EegReviewX.Services;
    using Zendeza.Framework.BqCommunication.EventArguments;
    using Zendeza.Services.Common;
    using Zendeza.Services.Dto.Types;
    using Zendeza.Services.Export;
    using DevExpress.Mvvm;
    using Microsoft.Win32;
    using System.IO;

    public sealed class ExportAnalyserDataViewModel : ExportViewModelBase
    {
        public ExportAnalyserDataViewModel(int windowId, int serviceId, object parentViewModel) : base(windowId, serviceId, parentViewModel)
        {
            // Turns on the inherited estimation flag for this view model.
            _enableEstimation = true;
        }

        public ExportIntervalModes IntervalMode
        {
            get => GetProperty(() => IntervalMode);
            // Each new value reruns the estimate through ExecuteCommandEstimate, passed here as
            // the change callback.
            set => SetProperty(() => IntervalMode, value, ExecuteCommandEstimate);
        }

        public ExportFileTypes FileType
        {
            get => GetProperty(() => FileType);
            set => SetProperty(() => FileType, value, ExecuteCommandEstimate);
        }

        internal override void Reload()
        {
        }

        internal override void ProcessTask(string filePath, ExportStartMessage msg = null)
        {
            var arguments = new AnalyzerExportArguments
            {
                FilePath = filePath,
                FileType = FileType,
                Intervals = new List<Interval>(),
                Service = visitService,
            };

            // CurrentPage gives one interval, e.g. pageBegin 120 and pageLength 10 give 120 to
            // 130. The three section modes all take every section from the section service, so
            // visible and hidden sections are not told apart here. Any other mode keeps the empty
            // list.
            switch (IntervalMode)
            {
                case ExportIntervalModes.CurrentPage:
                    arguments.Intervals = new List<Interval>
                    {
                        new Interval(pageBegin, pageBegin + pageLength),
                    };
                    break;
                case ExportIntervalModes.WholeRecord:
                case ExportIntervalModes.VisibleSections:
                case ExportIntervalModes.HiddenSections:
                    arguments.Intervals = new List<Interval>(visitService.SectionService.GetAllSections().ConvertAll(s => new Interval(s.StartTime, s.EndTime)));
                    break;
            }

            // A null message means this export was not queued, so a new running alert is sent. A
            // queued export reuses the alert sent when it was queued and switches its text from
            // queued to running.
            if (msg == null)
            {
                msg = new ExportStartMessage
                {
                    Title = resMgr.GetString("ExportStrAnalyser"),
                    Message = resMgr.GetString("ExportMessageStrRunning"),
                    Icon = AlertMessageIcons.Loading,
                };
                Messenger.Default.Send(msg);
            }
            else
            {
                msg.Title = resMgr.GetString("ExportStrAnalyser");
                msg.Message = resMgr.GetString("ExportMessageStrRunning");
            }

            // Progress goes both to this view model's Progress property and to the alert.
            arguments.Progress = a =>
            {
                Progress = a;
                msg.OnProgressChanged(a);
            };

            var result = ExportService.CreateAnalyserFile(arguments);

            // The alert is completed before the result is checked, so the loading state ends on
            // success and failure alike.
            msg.OnCompleted();

            if (result.Successful)
            {
                Messenger.Default.Send(new ExportResultMessage
                {
                    Title = resMgr.GetString("ExportStrAnalyser"),
                    Icon = AlertMessageIcons.Completed,
                    Message = resMgr.GetString("ExportMessageStrCompleted"),
                    FilePath = arguments.FilePath,
                });

                var notify = "Add Analyser  " + filePath;
                new AuditLogInfoEventArgs(34, notify, "Export");
                // Records the finished export in the audit log with the exported file path.
                AuditLogService.Instance.SendEvent(34, notify, "Export");
            }
            else
            {
                // The message key is built from the failure's type name, e.g. a reason of type
                // IOException looks up "ExportMessageStrIOException". If that lookup gives null,
                // the general exception text is used. The chosen text is then placed into the
                // failed-message format string.
                var reason = resMgr.GetString("ExportMessageStr" + result.Reasoning.GetType().Name) ?? resMgr.GetString("ExportMessageStrGeneralException");
                reason = string.Format(resMgr.GetString("ExportMessageStrFailed"), reason);

                Messenger.Default.Send(new ExportResultMessage
                {
                    Title = resMgr.GetString("ExportStrAnalyser"),
                    Icon = AlertMessageIcons.Error,
                    Message = reason,
                });
            }
        }

        internal override void EstimationTask()
        {
            var arguments = new AnalyzerExportArguments
            {
                FileType = FileType,
                Intervals = new List<Interval>(),
                Service = visitService,
            };

            switch (IntervalMode)
            {
                case ExportIntervalModes.CurrentPage:
                    arguments.Intervals = new List<Interval>
                    {
                        new Interval(pageBegin, pageBegin + pageLength),
                    };
                    break;
                case ExportIntervalModes.WholeRecord:
                case ExportIntervalModes.VisibleSections:
                case ExportIntervalModes.HiddenSections:
                    arguments.Intervals = new List<Interval>(visitService.SectionService.GetAllSections().ConvertAll(s => new Interval(s.StartTime, s.EndTime)));
                    break;
            }

            try
            {
                // Any exception from the estimate is discarded, so the Estimating flag below is
                // still cleared.
                ExportService.EstimateAnalyserFile(arguments);
            }
            catch
            {
            }

            // Only the most recently started estimation clears Estimating. An older estimate that
            // finishes late leaves the flag set for the newer one.
            if (lastEstimationTask.Id == Task.CurrentId)
            {
                Estimating = false;
            }
        }

        public override void ExecuteCommandProcess()
        {
            var dialog = new SaveFileDialog
            {
                AddExtension = true,
                DefaultExt = ".txt",
                Filter = resMgr.GetString("ExportFileTypeStrText") + " (*.txt)|*.txt|" + resMgr.GetString("ExportFileTypeStrAll") + "|*.*",
                OverwritePrompt = true,
                RestoreDirectory = false,
            };

            var ext = "txt";

            // Excel exports get an .xlsx filter and extension, and every other file type gets
            // .txt.
            switch (FileType)
            {
                case ExportFileTypes.ExcelFile:
                    dialog.Filter = resMgr.GetString("ExportFileTypeStrExcel") + " (*.xlsx)|*.xlsx|" + resMgr.GetString("ExportFileTypeStrAll") + "|*.*";
                    ext = "xlsx";
                    break;

                default:
                    dialog.Filter = resMgr.GetString("ExportFileTypeStrText") + " (*.txt)|*.txt|" + resMgr.GetString("ExportFileTypeStrAll") + "|*.*";
                    ext = "txt";
                    break;
            }

            // The suggested path is built under the user's Documents folder. It is split into a
            // file name and a directory so the dialog can open there.
            var info = new FileInfo(DataExportHelper.GetInstantFilePathForDataExporting(visitService, Environment.GetFolderPath(Environment.SpecialFolder.Personal), ext));
            dialog.FileName = info.Name;
            dialog.InitialDirectory = info.DirectoryName;

            if (dialog.ShowDialog() == true)
            {
                // The first export starts at once. Later ones send a queued alert now and are
                // chained with ContinueWith. They run after the previous export ends, however it
                // ended, and reuse that alert.
                if (lastProcessTask == null)
                {
                    lastProcessTask = Task.Run(() =>
                    {
                        this.ProcessTask(dialog.FileName);
                    });
                }
                else
                {
                    var msg = new ExportStartMessage
                    {
                        Icon = AlertMessageIcons.Loading,
                        Title = resMgr.GetString("ExportStrAnalyser"),
                        Message = resMgr.GetString("ExportMessageQueued"),
                    };

                    Messenger.Default.Send(msg);

                    lastProcessTask = lastProcessTask.ContinueWith(t =>
                    {
                        this.ProcessTask(dialog.FileName, msg);
                    });
                }

                // The latest task in the chain is registered with the visit's running tasks.
                visitService.RunningTasks.Add(lastProcessTask);
            }
        }
    }
}
