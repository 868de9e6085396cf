/*
 * Keeps the open visits and their windows for the reviewer. Each opened visit gets an EegService
 * registered in the service container under a new service id; each window gets a new window id, a
 * WindowEegModel and a WindowEeg, and joins the navigation synchroniser of its service. Windows talk
 * back through Messenger.Default without a token: closing, duplicating, tiling, activating, lock-down,
 * user switch, reduction and report requests arrive here and are turned into window work or into
 * the events the reviewer re-raises to its host. The host queries identify an open exam by the
 * ExamFileId of its exam context.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using CommunityToolkit.Mvvm.DependencyInjection;
using DevExpress.Mvvm;
using Microsoft.Extensions.DependencyInjection;
using Zendeza.Controls.Reporting;
using Zendeza.Controls.Reporting.Objects;
using Zendeza.Controls.Reporting.Types;
using Zendeza.Controls.Settings.Options;
using Zendeza.Controls.Settings.ViewModel;
using Zendeza.Domain.ComplexTypes;
using Zendeza.Domain.Core.Common.Types;
using Zendeza.Domain.Entities;
using Zendeza.Domain.Types;
using Zendeza.EegReviewX.DataContext;
using Zendeza.EegReviewX.Messages;
using Zendeza.EegReviewX.Services;
using Zendeza.EegReviewX.View;
using Zendeza.EegReviewX.ViewModel;
using Zendeza.EegReviewX.ViewModelContracts;
using Zendeza.Framework.BqCommunication.EventArguments;
using Zendeza.Framework.Reduction;
using Zendeza.Framework.Utility;
using Zendeza.Infrastructure.EegCommon;
using Zendeza.Infrastructure.Reduction;
using Zendeza.Services.Dto;
using Zendeza.Services.Dto.Types;
using Zendeza.Services.Settings;

namespace Zendeza.EegReviewX
{
    /// <summary>
    /// The windows and services of the open visits.
    /// </summary>
    internal sealed class WindowsManager
    {
        /// <summary>
        /// The window list sent to the windows has eight slots.
        /// </summary>
        private const int MaxListedWindows = 8;

        /// <summary>
        /// One named logger shared by every instance; the catch blocks that log write only the
        /// exception message, not its stack trace.
        /// </summary>
        private static readonly global::Common.Logging.ILog log = global::Common.Logging.LogManager.GetLogger("filelogger");
        /// <summary>
        /// Static so that the container is configured once per process, however many managers are
        /// built; see ConfigureIoc.
        /// </summary>
        private static bool iocConfigured;

        /// <summary>
        /// Each EEG window is added here when opened and removed when closed; RemoveWindow's result
        /// tells OnCloseWindow which service, if any, to release.
        /// </summary>
        private readonly EegNavigationSynchronyzer synchronizer = new EegNavigationSynchronyzer();
        /// <summary>
        /// Open visits by service id; an entry lives from OpenEeg until ReleaseService, and several
        /// windows can point to one entry.
        /// </summary>
        private readonly Dictionary<int, EegService> eegServices = new Dictionary<int, EegService>();
        /// <summary>
        /// EEG windows by window id; the model in each DataContext holds the service id that links
        /// the window to eegServices.
        /// </summary>
        private readonly Dictionary<int, WindowEeg> eegWindows = new Dictionary<int, WindowEeg>();
        /// <summary>
        /// Report editor and report model windows, keyed by ids from the same counter as the EEG
        /// windows, so an id never names two windows.
        /// </summary>
        private readonly Dictionary<int, Window> reportWindows = new Dictionary<int, Window>();
        /// <summary>
        /// The report service behind each report window, disposed when a WindowReport close message
        /// with that id arrives.
        /// </summary>
        private readonly Dictionary<int, ReportService> reportServices = new Dictionary<int, ReportService>();
        /// <summary>
        /// Visit of a report model window opened from an EEG window; it is used up by the first
        /// model selection in that window.
        /// </summary>
        private readonly Dictionary<int, VisitContext> reportModelVisits = new Dictionary<int, VisitContext>();
        /// <summary>
        /// One collection handed to every window model and saved whole whenever any window reports
        /// a change.
        /// </summary>
        private readonly ObservableCollection<ReductionProtocol> reductionProtocols;
        /// <summary>
        /// Both counters start at zero and are pre-incremented, so the first id is 1 and no id is
        /// reused; lastServiceId is also spent on the temporary services of
        /// CreateReductionTaskAsync.
        /// </summary>
        private int lastServiceId;
        private int lastWindowId;
        /// <summary>
        /// 0 means no active EEG window, since real window ids start at 1; GetIDsActiveTrace then
        /// finds no service.
        /// </summary>
        private int activeWindowId;

        /// <summary>
        /// NewFileCreated, NewExamCreated and ArchiveChanged relay events of the EEG and report
        /// services with this manager as sender; the other events are raised from window messages.
        /// </summary>
        public event EventHandler<NewFileCreatedEventArgs> NewFileCreated;
        public event EventHandler<NewExamCreatedEventArgs> NewExamCreated;
        public event EventHandler LockDownExecuted;
        public event EventHandler SwitchUserExecuted;
        public event EventHandler ArchiveChanged;
        public event EventHandler<ClosedEegEventArgs> EegClosed;
        /// <summary>
        /// Awaited by OnRunReduction; when no handler is attached, reduction requests are dropped.
        /// </summary>
        public event RunReductionDelegate RunReduction;

        public WindowsManager()
        {
            // Runs before any window model exists, because the models resolve their option pages
            // from Ioc.Default.
            ConfigureIoc();
            // Loaded once; later edits change this collection in place, and it is written back on
            // MessageReductionProtocolsChanged.
            reductionProtocols = new ObservableCollection<ReductionProtocol>(LoadReductionProtocols());

            // Registered without a token, so every message of these types, from any window or
            // report editor, reaches this manager.
            Messenger.Default.Register<MessageCloseWindow>(this, OnCloseWindow);
            Messenger.Default.Register<MessageCloseEegReview>(this, m => EegClosed?.Invoke(this, new ClosedEegEventArgs(m.VisitContext)));
            Messenger.Default.Register<MessageDuplicateEeg>(this, OnDuplicateEeg);
            Messenger.Default.Register<MessageWindowsTileType>(this, TileWindows);
            // An activated window only updates activeWindowId and rebroadcasts the list; the
            // window itself is not touched.
            Messenger.Default.Register<MessageActivatedWindow>(this, m => SendWindowList(m.WindowId));
            Messenger.Default.Register<MessagePrimaryWindows>(this, OnPrimaryWindows);
            Messenger.Default.Register<MessageLockDown>(this, m => LockDownExecuted?.Invoke(this, EventArgs.Empty));
            Messenger.Default.Register<MessageSwitchUser>(this, m => SwitchUserExecuted?.Invoke(this, EventArgs.Empty));
            Messenger.Default.Register<MessageRunReduction>(this, OnRunReduction);
            Messenger.Default.Register<MessageReductionProtocolsChanged>(this, m => SaveReductionProtocols(reductionProtocols));
            Messenger.Default.Register<MessageOpenCreateReport>(this, OnOpenCreateReport);
            Messenger.Default.Register<MessageCopyToReport>(this, OnCopyToReport);
            Messenger.Default.Register<MessageReportModelSelected>(this, OnReportModelSelected);
            // Both messages carry the editor's ID, which SetUpEditor set to the report window's
            // id, so NotifyNewFileCreated finds the right service.
            Messenger.Default.Register<Zendeza.Controls.Reporting.Messages.MessageCreateNewReport>(this, m => NotifyNewFileCreated(m.ID));
            Messenger.Default.Register<Zendeza.Controls.Reporting.Messages.MessageCreateNewAnamnesis>(this, m => NotifyNewFileCreated(m.ID));
        }

        /// <summary>
        /// The editor the report windows use, set by the host before it opens a report.
        /// </summary>
        public string Editor { get; set; }

        /// <summary>
        /// Exposes the same shared collection, not a copy.
        /// </summary>
        public IEnumerable<ReductionProtocol> ReductionProtocols => reductionProtocols;

        #region EEG windows

        /// <summary>
        /// Opens the visit in a new window. openMode is the FileOpenMode of its files; the window starts
        /// maximized when asked.
        /// </summary>
        public bool OpenEeg(int openMode, VisitContext visitContext, bool maximized)
        {
            // A visit without exam files is refused up front; this is the only false return, and
            // other failures throw to the caller.
            if (visitContext == null || visitContext.ExamFiles == null || visitContext.ExamFiles.Count == 0)
            {
                log.Error("WindowsManager.OpenEeg: no exam to open");
                return false;
            }

            int serviceId = ++lastServiceId;
            var settingsService = IocServiceContainer.GetService<ISettingsService>();
            var eegService = new EegService(serviceId, visitContext, (FileOpenMode)openMode,
                settingsService.CurrentUserPathUnitsComputerNameSettings, EegReviewer.BrainQuickType);
            // Re-raised with this manager as sender; the service as original sender is not passed
            // on.
            eegService.ArchiveChanged += (s, e) => ArchiveChanged?.Invoke(this, e);
            eegService.NewFileCreated += (s, e) => NewFileCreated?.Invoke(this, e);
            eegService.NewExamCreated += (s, e) => NewExamCreated?.Invoke(this, e);
            IocServiceContainer.RegisterService(serviceId, eegService);
            eegServices[serviceId] = eegService;

            // The service is already in the container and in eegServices here; if the window fails
            // to open, ReleaseService takes it out of both and disposes it before the exception
            // goes on.
            try
            {
                OpenWindow(serviceId, maximized ? WindowState.Maximized : WindowState.Normal);
            }
            catch
            {
                ReleaseService(serviceId);
                throw;
            }
            return true;
        }

        private WindowEegModel OpenWindow(int serviceId, WindowState windowState)
        {
            // Window ids come from the counter shared with report windows.
            int windowId = ++lastWindowId;
            // The windows share the protocol list: a protocol edited in one is offered in all.
            var model = new WindowEegModel(windowId, serviceId) { ReductionProtocols = reductionProtocols };
            // The requested state travels in Tag; the window is stored and joined to the
            // synchronizer before Show.
            var window = new WindowEeg { DataContext = model, Tag = windowState };
            eegWindows[windowId] = window;
            synchronizer.AddWindow(window);
            window.Show();
            // Returned so OnDuplicateEeg can set the page and montage of the new window after it
            // is shown.
            return model;
        }

        private void OnDuplicateEeg(MessageDuplicateEeg message)
        {
            // A duplicate request for a service already released is ignored.
            if (!eegServices.ContainsKey(message.ServiceId))
                return;

            // Opens on the same service id, so the new window shares the visit, files and service
            // of the source instead of opening them again.
            var model = OpenWindow(message.ServiceId, WindowState.Normal);
            var document = model.EegDocumentViewModel;
            // The montage is matched by ID among the new window's montages; when none matches, the
            // window keeps its own selection.
            var montage = document.Montages.FirstOrDefault(m => m.ID == message.MontageId);
            if (montage != null)
                document.SelectedMontage = montage;
            document.PageBegin = message.PageBegin;
            document.VideoPosition = message.VideoPosition;
            // The source window is auto-scrolling and the new one follows its pages, so the new one's
            // own auto-scroll is locked until the source stops (the synchronizer then unlocks it).
            if (message.AutoScroll)
                model.TimeBarViewModel.SetAutoScrollDisabled(true);
        }

        private void OnCloseWindow(MessageCloseWindow message)
        {
            switch (message.MessageType)
            {
                case MessageCloseWindowType.WindowEeg:
                    // A second close of the same window finds nothing and stops, so its service is
                    // released at most once from here.
                    if (!eegWindows.Remove(message.WindowId))
                        return;
                    // A non-negative result is the id of a service that lost its last window,
                    // which is then released; a negative one keeps the service.
                    int serviceId = synchronizer.RemoveWindow(message.WindowId);
                    if (serviceId >= 0)
                        ReleaseService(serviceId);
                    if (activeWindowId == message.WindowId)
                        activeWindowId = eegWindows.Keys.LastOrDefault();
                    // Sent even when another window was active, so every window drops the closed
                    // one from its list.
                    SendWindowList(activeWindowId);
                    break;
                case MessageCloseWindowType.WindowReport:
                    // Report editors and model windows both come here; a service is disposed only
                    // when one is stored under that id.
                    reportWindows.Remove(message.WindowId);
                    if (reportServices.TryGetValue(message.WindowId, out ReportService reportService))
                    {
                        reportServices.Remove(message.WindowId);
                        reportService.Dispose();
                    }
                    break;
            }
        }

        private void ReleaseService(int serviceId)
        {
            // Removes from the map and the container, then disposes; an id already released
            // returns at once, so CloseTrc and CloseAllDocuments can call it after the close path
            // has run.
            if (!eegServices.TryGetValue(serviceId, out EegService eegService))
                return;
            eegServices.Remove(serviceId);
            IocServiceContainer.UnregisterService<EegService>(serviceId);
            eegService.Dispose();
        }

        /// <summary>
        /// Closes every window; the services go with their last window.
        /// </summary>
        public async Task CloseAllDocuments()
        {
            // Running tasks are collected before any window closes, because closing can release a
            // service and take it out of eegServices.
            var runningTasks = eegServices.Values.SelectMany(s => s.RunningTasks).ToArray();
            // ToList takes a copy: a closed report window sends MessageCloseWindow, whose handler
            // removes it from reportWindows during this loop.
            foreach (var window in reportWindows.Values.ToList())
            {
                // Set before Close so the window already carries the mark while it closes.
                if (window is IReport report)
                    report.IsClosedFromMainProgram = true;
                window.Close();
            }
            foreach (var window in eegWindows.Values.ToList())
                window.Close();
            // The services are released only after the collected tasks end; a fault in any task
            // surfaces here and skips the releases below.
            await Task.WhenAll(runningTasks).ConfigureAwait(false);
            // Releases the services that no window close released; ToList because ReleaseService
            // removes from eegServices.
            foreach (var serviceId in eegServices.Keys.ToList())
                ReleaseService(serviceId);
        }

        private void OnPrimaryWindows(MessagePrimaryWindows message)
        {
            // Only ActivateWindow requests for a known EEG window are handled; the
            // ChangedActiveWindow broadcasts this manager sends itself, and unknown ids, are
            // ignored.
            if (message.MessageType == MessagePrimaryWindowsType.ActivateWindow &&
                eegWindows.TryGetValue(message.ActiveWindow, out WindowEeg window))
            {
                // A minimized window is restored first, so Activate brings it into view.
                if (window.WindowState == WindowState.Minimized)
                    window.WindowState = WindowState.Normal;
                window.Activate();
            }
        }

        /// <summary>
        /// Tells every window which one is active and which windows are open.
        /// </summary>
        private void SendWindowList(int activeId)
        {
            // The id is stored as given, whether or not such a window exists.
            activeWindowId = activeId;
            // At most eight windows are listed, in the dictionary's enumeration order; windows
            // past that stay open but are left out of the list.
            var windows = eegWindows.Take(MaxListedWindows)
                .Select(w => Tuple.Create(((WindowEegModel)w.Value.DataContext).WindowTitle, w.Key))
                .ToList();
            Messenger.Default.Send(new MessagePrimaryWindows
            {
                MessageType = MessagePrimaryWindowsType.ChangedActiveWindow,
                Windows = windows,
                ActiveWindow = activeId
            });
        }

        /// <summary>
        /// Shares the work area among the windows: side by side (vertical) or one above the other
        /// (horizontal), on the primary screen or spread over all screens.
        /// </summary>
        private void TileWindows(MessageWindowsTileType tileType)
        {
            // Snapshot of the EEG windows only; report windows are not tiled.
            var windows = eegWindows.Values.ToList();
            if (windows.Count == 0)
                return;

            // Any tile type other than the four named here falls to horizontal tiling on the
            // primary work area.
            bool multiScreen = tileType == MessageWindowsTileType.TileVerticalMultiScreen || tileType == MessageWindowsTileType.TileHorizontalMultiScreen;
            bool vertical = tileType == MessageWindowsTileType.TileVertical || tileType == MessageWindowsTileType.TileVerticalMultiScreen;
            // Each screen's WorkingArea leaves out its taskbar; single-screen tiling uses the
            // primary screen's work area.
            var areas = multiScreen
                ? System.Windows.Forms.Screen.AllScreens.Select(s => new Rect(s.WorkingArea.X, s.WorkingArea.Y, s.WorkingArea.Width, s.WorkingArea.Height)).ToList()
                : new List<Rect> { SystemParameters.WorkArea };

            for (int a = 0; a < areas.Count; a++)
            {
                // Windows are dealt out to the screens in turn, then tiled on each.
                var onArea = windows.Where((w, i) => i % areas.Count == a).ToList();
                // With five windows and two screens, indices 0, 2 and 4 go to the first screen and
                // 1 and 3 to the second; vertical tiling on a 1920-wide area then makes three
                // 640-wide windows at left offsets 0, 640 and 1280.
                for (int i = 0; i < onArea.Count; i++)
                {
                    var area = areas[a];
                    var window = onArea[i];
                    // Restored to Normal first, so the sizes below apply to the shown window
                    // rather than to its restore bounds.
                    window.WindowState = WindowState.Normal;
                    if (vertical)
                    {
                        window.Width = area.Width / onArea.Count;
                        window.Height = area.Height;
                        window.Left = area.Left + i * window.Width;
                        window.Top = area.Top;
                    }
                    else
                    {
                        window.Width = area.Width;
                        window.Height = area.Height / onArea.Count;
                        window.Left = area.Left;
                        window.Top = area.Top + i * window.Height;
                    }
                }
            }
        }

        #endregion

        #region Reduction

        /// <summary>
        /// An async void handler: an exception leaving it would be rethrown on the captured
        /// synchronization context, so the whole await is wrapped and a failure is only logged.
        /// </summary>
        private async void OnRunReduction(MessageRunReduction message)
        {
            var eegService = GetServiceOfWindow(message.WindowId);
            // Nothing happens for a window without a live service, or when the host attached no
            // handler.
            if (eegService == null || RunReduction == null)
                return;
            try
            {
                await RunReduction(eegService.VisitContext, message.Task);
            }
            catch (Exception ex)
            {
                log.ErrorFormat("WindowsManager.RunReduction failed: {0}", ex.Message);
            }
        }

        /// <summary>
        /// A reduction task of the visit with one protocol. A visit that is not open is opened read-only
        /// for the time it takes.
        /// </summary>
        public Task<ReductionTask> CreateReductionTaskAsync(VisitContext visitContext, ReductionProtocol protocol, string username)
        {
            // Matched by reference, not by ids: the same visit held in another VisitContext object
            // is not found and gets a temporary service.
            var openService = eegServices.Values.FirstOrDefault(s => ReferenceEquals(s.VisitContext, visitContext));
            if (openService != null)
                return Task.FromResult(ReductionTaskHelper.CreateReductionTask(username, openService, new List<ReductionProtocol> { protocol }));

            // Read on the calling thread before Task.Run, so the background work does not touch
            // the container.
            var settingsFolder = IocServiceContainer.GetService<ISettingsService>().CurrentUserPathUnitsComputerNameSettings;
            // The id is spent but never registered in the container or eegServices; the service
            // exists only inside the task.
            int serviceId = ++lastServiceId;
            return Task.Run(() =>
            {
                // Opened read-only and disposed by using once the task is built, whether or not
                // CreateReductionTask throws; an exception faults the returned task.
                using (var eegService = new EegService(serviceId, visitContext, FileOpenMode.ReadOnly, settingsFolder, EegReviewer.BrainQuickType))
                {
                    return ReductionTaskHelper.CreateReductionTask(username, eegService, new List<ReductionProtocol> { protocol });
                }
            });
        }

        /// <summary>
        /// The protocols stored in the settings folder, none when there is no file.
        /// </summary>
        private static List<ReductionProtocol> LoadReductionProtocols()
        {
            // Any exception from Load is logged and an empty list returned, so the manager still
            // starts, with no protocols.
            try
            {
                return ReductionProtocol.Load(ReductionProtocolsPath());
            }
            catch (Exception ex)
            {
                log.ErrorFormat("WindowsManager.LoadReductionProtocols failed: {0}", ex.Message);
            }
            return new List<ReductionProtocol>();
        }

        /// <summary>
        /// Stores the protocols, with their conditions, in the settings folder for the next start.
        /// </summary>
        private static void SaveReductionProtocols(IEnumerable<ReductionProtocol> protocols)
        {
            // A failed save is only logged; the protocols stay in memory and the next change
            // writes them all again.
            try
            {
                ReductionProtocol.Save(ReductionProtocolsPath(), protocols);
            }
            catch (Exception ex)
            {
                log.ErrorFormat("WindowsManager.SaveReductionProtocols failed: {0}", ex.Message);
            }
        }

        private static string ReductionProtocolsPath()
        {
            var settingsService = IocServiceContainer.GetService<ISettingsService>();
            // The per-user settings folder joined with the protocols file name, read anew on each
            // load and save.
            return Path.Combine(settingsService.CurrentUserPathUnitsComputerNameSettings, SettingsFiles.ReducionProtocols);
        }

        #endregion

        #region Reports

        /// <summary>
        /// Opens in COMPOSITION mode with openMode passed through; when OpenReport fails no window
        /// is made and false is returned.
        /// </summary>
        public bool OpenReportWindow(int openMode, string editor, ExamFileTypeIdDto fileType, VisitContext visitContext)
        {
            var reportService = new ReportService(ReportOperation.COMPOSITION);
            if (!reportService.OpenReport(openMode, EegReviewer.DefaultSettingsPath, fileType, visitContext))
                return false;
            ShowReportWindow(reportService, RepOperation.OpenReport);
            return true;
        }

        /// <summary>
        /// MANAGEMENT mode with a destination path; the editor runs in CreateReport mode, and a
        /// failed CreateNewReport leaves no window.
        /// </summary>
        public bool CreateNewReportWindow(string editor, string destinationPath, VisitContext visitContext)
        {
            var reportService = new ReportService(ReportOperation.MANAGEMENT);
            if (!reportService.CreateNewReport(EegReviewer.DefaultSettingsPath, destinationPath, visitContext))
                return false;
            ShowReportWindow(reportService, RepOperation.CreateReport);
            return true;
        }

        /// <summary>
        /// Same path as a new report, through CreateNewAnamnesis; the editor also runs in
        /// CreateReport mode.
        /// </summary>
        public bool CreateNewAnamnesiWindow(string editor, string destinationPath, VisitContext visitContext)
        {
            var reportService = new ReportService(ReportOperation.MANAGEMENT);
            if (!reportService.CreateNewAnamnesis(EegReviewer.DefaultSettingsPath, destinationPath, visitContext))
                return false;
            ShowReportWindow(reportService, RepOperation.CreateReport);
            return true;
        }

        /// <summary>
        /// Opens the report editor on the report models and blocks of the folder, to open, duplicate,
        /// rename, delete and create them.
        /// </summary>
        public bool OpenManageModels(string pathModels)
        {
            // ManageModels mode makes SetUpEditor stop before it reads any report list.
            var reportService = new ReportService(ReportOperation.MANAGEMENT);
            if (!reportService.OpenModels(pathModels))
                return false;
            ShowReportWindow(reportService, RepOperation.ManageModels);
            return true;
        }

        /// <summary>
        /// Opens the model picker, not the editor: it gets the model list and its own service under
        /// a new window id, so a WindowReport close message with that id disposes the service.
        /// </summary>
        private bool OpenModelsWindow(string pathModels, ReportOperation operation, VisitContext visitContext)
        {
            var reportService = new ReportService(operation);
            if (!reportService.OpenModels(pathModels))
                return false;
            int id = ++lastWindowId;
            var model = new WindowReportModel { ReportModelElements = reportService.GetReportModels(), ReportOperation = operation };
            var window = new WindowReportModels(id, reportService, model);
            reportServices[id] = reportService;
            reportWindows[id] = window;
            // Kept only when a visit is given, so OnReportModelSelected can make a report for it
            // from the chosen model.
            if (visitContext != null)
                reportModelVisits[id] = visitContext;
            window.Show();
            return true;
        }

        private WindowReport ShowReportWindow(ReportService reportService, RepOperation operation)
        {
            int id = ++lastWindowId;
            // CreatedNewAnamnesis maps to NewExamCreated, since a new anamnesis is a new exam for
            // the host.
            reportService.CreatedNewReport += (s, e) => NewFileCreated?.Invoke(this, e);
            reportService.CreatedNewAnamnesis += (s, e) => NewExamCreated?.Invoke(this, e);
            var window = new WindowReport { Tag = WindowState.Normal };
            // The id is captured so the close message names this window; OnCloseWindow then
            // removes it and disposes its service.
            window.Closed += (s, e) => Messenger.Default.Send(new MessageCloseWindow { MessageType = MessageCloseWindowType.WindowReport, WindowId = id });
            // Stored before SetUpEditor and Show, so messages the editor sends with its ID already
            // find the service.
            reportServices[id] = reportService;
            reportWindows[id] = window;
            SetUpEditor(window.Editor, id, reportService, operation);
            window.Show();
            return window;
        }

        /// <summary>
        /// Hands the report service's documents, models, blocks and merge fields to the editor, mode first
        /// (the lists and the selected report are read in that mode).
        /// </summary>
        private static void SetUpEditor(Editor editor, int id, ReportService reportService, RepOperation operation)
        {
            editor.ID = id;
            editor.Operation = operation;
            editor.ResourceConnectionString = reportService.GetResourceConnectionString();
            var visit = reportService.VisitContext;
            // Patient ids and merge fields need a visit; a service opened on models alone leaves
            // them unset.
            if (visit != null)
            {
                editor.ResourceID = visit.ResourceId;
                editor.PatientID = visit.PatientId;
                editor.Fields = ToRepFields(reportService.GetFields());
            }
            if (reportService.GetReportModels() != null)
                editor.ReportModelList = reportService.GetReportModels().Select(m => new RepModelElement
                {
                    FilePath = m.FilePath,
                    RepModelType = m.ModelType == ReportModelType.User ? RepModelType.User : RepModelType.WholeUsers
                }).ToList();
            if (reportService.GetReportBlocks() != null)
                editor.ReportBlockList = reportService.GetReportBlocks().Select(b => new RepBlockElement
                {
                    FilePath = b.FilePath,
                    RepBlockType = b.BlockType == ReportBlockType.User ? RepBlockType.User : RepBlockType.WholeUsers
                }).ToList();
            // Model management has no report to edit, so the report list and selection stay unset.
            if (operation == RepOperation.ManageModels)
                return;
            editor.ReportList = reportService.GetReports().Select(ToRepElement).ToList();
            editor.SelectedReport = ToRepElement(reportService.GetSelectedReport());
        }

        private static RepElement ToRepElement(ReportElement report)
        {
            RepExamFileCanModify modifiable;
            // Enum.TryParse goes by name: a value whose name exists in both enums carries over;
            // otherwise No becomes ReadOnlyFileSystem and anything else Yes.
            if (!Enum.TryParse(report.Modifiable.ToString(), out modifiable))
                modifiable = report.Modifiable == ExamFileCanModifyDto.No ? RepExamFileCanModify.ReadOnlyFileSystem : RepExamFileCanModify.Yes;
            // Anamnesis and None become Anamnesis and Unknown; every other report type is shown as
            // a plain report.
            RepType type = report.ReportType == ReportType.Anamnesis ? RepType.Anamnesis
                : report.ReportType == ReportType.None ? RepType.Unknown : RepType.Report;
            return new RepElement(report.FilePath, null, type, modifiable);
        }

        private static RepFields ToRepFields(ReportFields f)
        {
            // Field-by-field copy into the editor's type; only Sex changes form, true giving the
            // localized male string and false the female one.
            return new RepFields
            {
                FirstName = f.FirstName, LastName = f.LastName, BirthDate = f.BirthDate, Info = f.Info, Maiden = f.Maiden,
                Street = f.Street, City = f.City, Province = f.Province, Country = f.Country, Zip = f.Zip,
                TelephoneHome = f.TelephoneHome, TelephoneWork = f.TelephoneWork,
                Sex = f.Sex ? Resources.EegReviewXResource.StrMale : Resources.EegReviewXResource.StrFemale,
                Height = f.Height, Weight = f.Weight, InsuranceNumber = f.InsuranceNumber, InsuranceCompany = f.InsuranceCompany,
                Doctor = f.Doctor, Hospital = f.Hospital, Marker = f.Marker, ID1 = f.ID1, ID2 = f.ID2,
                ExamCode = f.ExamCode, ExamDoctor = f.ExamDoctor, ExamTechnician = f.ExamTechnician, ExamRequiring = f.ExamRequiring,
                ExamHospital = f.ExamHospital, ExamComment = f.ExamComment, ExamRecordingDate = f.ExamRecordingDate,
                PatientComment = f.PatientComment, ExamMarker = f.ExamMarker
            };
        }

        private void OnOpenCreateReport(MessageOpenCreateReport message)
        {
            var eegService = GetServiceOfWindow(message.WindowId);
            if (eegService == null)
                return;
            // Only the first exam with a report path counts; if that file is gone, the model
            // picker opens even when a later exam has a report.
            var exam = eegService.VisitContext.ExamFiles.FirstOrDefault(e => !string.IsNullOrEmpty(e.PathFileReport));
            // An existing report opens editable as Odt with the editor the host set; otherwise the
            // models of the default settings folder open in DEPLOYMENT mode for this visit.
            if (exam != null && File.Exists(exam.PathFileReport))
                OpenReportWindow((int)ExamFileCanModifyDto.Yes, Editor, ExamFileTypeIdDto.Odt, eegService.VisitContext);
            else
                OpenModelsWindow(EegReviewer.DefaultSettingsPath, ReportOperation.DEPLOYMENT, eegService.VisitContext);
        }

        /// <summary>The editor of that window saved its new report or anamnesis for the first time.</summary>
        private void NotifyNewFileCreated(int windowId)
        {
            // An id without a report service, such as that of a closed window, is ignored.
            if (reportServices.TryGetValue(windowId, out ReportService reportService))
                reportService.NotifyNewFileCreated();
        }

        /// <summary>
        /// OfType skips the model pickers; with several report editors open, the first in the
        /// dictionary's order gets the focus, and with none nothing happens.
        /// </summary>
        private void OnCopyToReport(MessageCopyToReport message)
        {
            // The page is on the clipboard: bring the open report forward to paste it.
            reportWindows.Values.OfType<WindowReport>().FirstOrDefault()?.Activate();
        }

        /// <summary>
        /// A new report of the visit the model window was opened for, made from the chosen model and
        /// written next to the first EEG file (as OpenXml, what the editor saves).
        /// </summary>
        private void OnReportModelSelected(MessageReportModelSelected message)
        {
            // message.Id is the model window's id; a window opened without a visit, or one already
            // used, has no entry and is ignored.
            if (message.Item == null || !reportModelVisits.TryGetValue(message.Id, out VisitContext visitContext))
                return;
            // Removed before creating, so a second selection in the same window does nothing, even
            // when this creation fails.
            reportModelVisits.Remove(message.Id);
            var eegPath = visitContext.ExamFiles[0].PathFileEeg;
            // The report takes the EEG file's folder and name with .docx: folder/rec.eeg gives
            // folder/rec.docx. ExamFiles[0] exists because the visit came from a service OpenEeg
            // accepted.
            var destination = Path.Combine(Path.GetDirectoryName(eegPath), Path.GetFileNameWithoutExtension(eegPath) + ".docx");
            var reportService = new ReportService(ReportOperation.DEPLOYMENT);
            // DEPLOYMENT mode; when CreateNewReport fails no editor opens, and the visit entry is
            // already gone.
            if (!reportService.CreateNewReport(EegReviewer.DefaultSettingsPath, destination, visitContext))
                return;
            // The editor fills the chosen model with the visit's fields and writes it to the destination on save.
            ShowReportWindow(reportService, RepOperation.CreateReport).Editor.ViewModel.OpenDocument(message.Item);
        }

        /// <summary>
        /// Moves the report written to a temporary file of that exam to its final path.
        /// </summary>
        public void FinalizeTempFile(FileType fileType, Guid resourceId, int patientId, int examId, int examFileId, string finalPath)
        {
            // Only report files are handled; any other file type returns at once.
            if (fileType != FileType.ReportFile)
                return;
            foreach (var entry in reportServices)
            {
                var reportService = entry.Value;
                var visit = reportService.VisitContext;
                // A service is a candidate only when its visit has the same resource and patient;
                // more than one can match, and each match is moved.
                if (visit == null || visit.ResourceId != resourceId || visit.PatientId != patientId)
                    continue;
                // Only a new report or anamnesis still at its temporary path; a new report belongs to an exam of the
                // visit (the file id is the new report's own), a new anamnesis is a new exam.
                string tempPath = reportService.GetTempFullPath();
                if (tempPath == null || !string.Equals(reportService.GetSelectedReport()?.FilePath, tempPath, StringComparison.OrdinalIgnoreCase))
                    continue;
                // A report needs an exam of its visit with that exam id; an anamnesis skips the
                // check.
                if (reportService.ReportTypeId != ExamFileTypeIdDto.Anamnesis && !visit.ExamFiles.Any(e => e.ExamId == examId))
                    continue;
                // The service learns the new path first, then the open editor moves its file; a
                // model window under that id is not a WindowReport and is skipped.
                reportService.UpdateReportFilePath(tempPath, finalPath);
                if (reportWindows.TryGetValue(entry.Key, out Window window) && window is WindowReport reportWindow)
                    reportWindow.Editor.MoveReportFile(reportService, finalPath);
            }
        }

        #endregion

        #region Host queries

        private EegService GetServiceOfWindow(int windowId)
        {
            if (!eegWindows.TryGetValue(windowId, out WindowEeg window))
                return null;
            // Window id to the model's ServiceId to the service; null when the window is unknown
            // or its service was already released.
            return eegServices.TryGetValue(((WindowEegModel)window.DataContext).ServiceId, out EegService service) ? service : null;
        }

        /// <summary>
        /// The open visit holding the exam file with that id.
        /// </summary>
        private EegService GetServiceOfFile(int fileId)
        {
            // Linear search over the open visits; if two open visits hold the same file id, the
            // first one enumerated wins.
            return eegServices.Values.FirstOrDefault(s => s.VisitContext.ExamFiles.Any(e => e.ExamFileId == fileId));
        }

        /// <summary>
        /// Moves the windows of the file to that many seconds from its start; the position set, or -1
        /// when the file is not open.
        /// </summary>
        public int EegTraceMove(int fileId, int position)
        {
            var eegService = GetServiceOfFile(fileId);
            if (eegService == null)
                return -1;
            var trace = eegService.GetMultiExamInfoTrace();
            // Every window of that service moves, not only the active one.
            var models = eegWindows.Values.Select(w => (WindowEegModel)w.DataContext).Where(m => m.ServiceId == eegService.Id).ToList();
            foreach (var model in models)
            {
                var document = model.EegDocumentViewModel;
                // The asked second is added to the recording begin and passed through CoerceValue
                // with the begin and the end less one page as bounds.
                document.PageBegin = trace.RecordingBegin.AddSeconds(position).CoerceValue(trace.RecordingBegin, trace.RecordingEnd - document.PageLength);
            }
            // Read back from the first window and truncated to whole seconds, so it gives the
            // begin actually set rather than the asked position; -1 when the service has no
            // window.
            return models.Count == 0 ? -1 : (int)(models[0].EegDocumentViewModel.PageBegin - trace.RecordingBegin).TotalSeconds;
        }

        public int GetNumberOfEegTraces()
        {
            // Counts exam files over all open visits, not windows: two windows on one three-file
            // visit count 3.
            return eegServices.Values.Sum(s => s.VisitContext.ExamFiles.Count);
        }

        public int[] GetIDsTraces()
        {
            // Ids in the order of the visits and their files; a file id held by two open visits
            // appears twice.
            return eegServices.Values.SelectMany(s => s.VisitContext.ExamFiles.Select(e => e.ExamFileId)).ToArray();
        }

        public int[] GetIDsActiveTrace()
        {
            var eegService = GetServiceOfWindow(activeWindowId);
            // Empty when activeWindowId is 0 or names a closed window.
            return eegService == null ? new int[0] : eegService.VisitContext.ExamFiles.Select(e => e.ExamFileId).ToArray();
        }

        /// <summary>
        /// The events of the file whose definition is the eventType-th one the event service lists.
        /// </summary>
        private List<EventMarker> GetEventsOfType(int fileId, int eventType)
        {
            // null only when the file is not open; the callers turn that into -1 or an empty
            // array.
            var eegService = GetServiceOfFile(fileId);
            if (eegService == null)
                return null;
            var definitions = eegService.EventService.GetAllEventDefinitions();
            // eventType is an index into the definition list, so an index out of range gives an
            // empty list, unlike a file that is not open.
            if (eventType < 0 || eventType >= definitions.Count)
                return new List<EventMarker>();
            var definition = definitions[eventType];
            // Events are matched by definition ID, not by reference; events without a definition
            // never match.
            return eegService.EventService.GetAllEvents().Where(e => e.EventDefinition != null && e.EventDefinition.ID == definition.ID).ToList();
        }

        public int GetNumEvents(int fileId, int eventType)
        {
            var events = GetEventsOfType(fileId, eventType);
            return events == null ? -1 : events.Count;
        }

        public DateTime[] GetEvents(int fileId, short eventType)
        {
            var events = GetEventsOfType(fileId, eventType);
            // The short eventType widens to int for the shared lookup; a file that is not open
            // gives an empty array, not null.
            return events == null ? new DateTime[0] : events.Select(e => e.Begin).ToArray();
        }

        /// <summary>
        /// The length of the recording in seconds, -1 when the file is not open.
        /// </summary>
        public int GetLenTrc(int fileId)
        {
            var eegService = GetServiceOfFile(fileId);
            if (eegService == null)
                return -1;
            var trace = eegService.GetMultiExamInfoTrace();
            // Whole seconds, truncated toward zero: a recording of 125.9 s gives 125.
            return (int)(trace.RecordingEnd - trace.RecordingBegin).TotalSeconds;
        }

        public DateTime GetDateTimeFromSeconds(int fileId, int sec)
        {
            var eegService = GetServiceOfFile(fileId);
            // DateTime.MinValue marks a file that is not open.
            return eegService == null ? DateTime.MinValue : eegService.GetMultiExamInfoTrace().RecordingBegin.AddSeconds(sec);
        }

        public int GetSecondFromDateTime(int fileId, DateTime d)
        {
            var eegService = GetServiceOfFile(fileId);
            // Truncated toward zero; a time before the recording begin gives a negative number.
            return eegService == null ? -1 : (int)(d - eegService.GetMultiExamInfoTrace().RecordingBegin).TotalSeconds;
        }

        /// <summary>
        /// Closes the windows of the file; 0 when done, -1 when the file is not open.
        /// </summary>
        public int CloseTrc(int fileId)
        {
            var eegService = GetServiceOfFile(fileId);
            if (eegService == null)
                return -1;
            // Copied with ToList so closing does not run while eegWindows is being enumerated.
            foreach (var window in eegWindows.Values.Where(w => ((WindowEegModel)w.DataContext).ServiceId == eegService.Id).ToList())
                window.Close();
            // Released even if the close handling already did it; ReleaseService returns at once
            // for a missing id.
            ReleaseService(eegService.Id);
            return 0;
        }

        #endregion

        /// <summary>
        /// The container the window models resolve their option pages from (Ioc.Default can be set once).
        /// </summary>
        private static void ConfigureIoc()
        {
            if (iocConfigured)
                return;
            // Set before building, so a second manager skips the whole setup even if this one
            // throws part way through.
            iocConfigured = true;
            var services = new ServiceCollection();
            services.AddOptions();
            // ParametersConfiguration carries IsBrainQuick, true only when
            // EegReviewer.BrainQuickType is BrainQuick.
            services.Configure<ParametersConfigurationOptions>(o => o.WithConfig(new ParametersConfiguration { IsBrainQuick = EegReviewer.BrainQuickType == BrainQuickType.BrainQuick }));
            // Transient: each resolve builds a new option page view model.
            services.AddTransient<OptionsEegPreferencesViewModel>();
            services.AddTransient<OptionsCalibrationViewModel>();
            services.AddTransient<OptionsPreferencesViewModel>();
            services.AddTransient<OptionsScreenCaptureViewModel>();
            services.AddTransient<OptionsSystemPreferencesViewModel>();
            services.AddTransient<BackstageOptionsViewModel>();
            // Hands the built provider to the process-wide Ioc.Default.
            Ioc.Default.ConfigureServices(services.BuildServiceProvider());
        }
    }
}
