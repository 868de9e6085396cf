/*
 * Drives a dockable analyser panel that shows downsampled trend data for one analyser protocol of
 * the exam served by an EegService. Choosing a protocol runs LoadAnalyserLayout, which syncs the
 * page length settings and ends in LoadPageData, the only place that fetches data. That fetch
 * waits until the panel is open, the control has reported a width and disableEvents is clear.
 * Navigation messages on the window token move the page and cursor, and a cursor change made here
 * is broadcast back on that token. The shared disableEvents flag stops setters from persisting
 * values or reloading during programmatic updates, and a 500 ms timer polls a running analysis.
 */
using Common.Logging;
using DevExpress.Mvvm;
using DevExpress.Xpf.Docking;
using Zendeza.Controls.Core;
using Zendeza.Controls.Core.Messages;
using Zendeza.Domain;
using Zendeza.Domain.ComplexTypes;
using Zendeza.Domain.Core.Entities;
using Zendeza.Domain.Entities;
using Zendeza.Domain.Types;
using Zendeza.EegReviewX.Services;
using Zendeza.Services.Settings;
using Zendeza.Services.Settings.Objects;
using Zendeza.Infrastructure.EegCommon.Analyser;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Resources;
using System.Windows.Threading;
using Zendeza.EegReviewX.Services.Services;
using Zendeza.Framework.Utility;
using System.Reflection;
using Zendeza.Controls.Core.ServiceContracts;
using Zendeza.Controls.Core.ViewModelContracts;

namespace Zendeza.Controls.EegAnalyser.ViewModel
{
    /// <summary>
    /// Zendeza.Controls.EegAnalyser.ViewModel - EegAnalyserViewModel
    /// </summary>
    public sealed class EegAnalyserViewModel : ViewModelBase, IMVVMDockingProperties, IDockedLayoutPanel, IFinalizeMessenger
    {
        #region Member

        private static readonly ILog log = LogManager.GetLogger("filelogger");
        private readonly ISettingsService settingsService = IocServiceContainer.GetService<ISettingsService>();
        private readonly ResourceManager resMgr = global::Zendeza.Framework.Utility.ResourceHelper.GetResourceManagerFromAssembly(Assembly.GetExecutingAssembly());
        /// <summary>
        /// Polls the analysis every 500 ms. It starts disabled and gets its Tick handler in the
        /// constructor. It runs from StartAnalyse until the service reports it is no longer running
        /// or StopAnalyse is called.
        /// </summary>
        private readonly DispatcherTimer dispatcherTimerEegAnalyser = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(500), IsEnabled = false };
        /// <summary>
        /// Page length used while the protocol is linked to the timebar. The constructor replaces
        /// the one-hour start value with the EegSettings value, and each SetAnalyserPageLength
        /// navigation message replaces it again.
        /// </summary>
        private TimeSpan timeBarOverViewInterval = TimeSpan.FromHours(1);

        private DelegateCommand<List<Tuple<Guid, int, int>>> commandSaveCellsDisplacement;
        private DelegateCommand<Tuple<Guid, decimal>> commandChangeDsaGain;
        private DelegateCommand<Tuple<Guid, int>> commandChangeDsaColorScale;
        private DelegateCommand<Tuple<Guid, decimal>> commandChangeVisualRangeMin;
        private DelegateCommand<Tuple<Guid, decimal>> commandChangeVisualRangeMax;
        private DelegateCommand<Tuple<Guid, bool>> commandChangeAutoFit;
        private DelegateCommand<Tuple<Guid, bool>> commandChangeIsVisibleGridX;
        private DelegateCommand<Tuple<Guid, bool>> commandChangeIsVisibleGridY;
        /// <summary>
        /// controlWidth is the latest width from CommandChangeWidth and is passed to the
        /// downsampling call. oldControlWidth holds the last positive width that caused a reload,
        /// and while it is still 0, LoadPageData returns without fetching.
        /// </summary>
        private double controlWidth;
        private double oldControlWidth;
        private DelegateCommand<double> commandChangeWidth;
        private DelegateCommand<bool?> commandAnalyserProcess;
        private DelegateCommand commandHideCaption;
        private DelegateCommand commandShowCaption;
        private readonly int windowId;
        private readonly int serviceId;
        private readonly EegService eegService;
        private readonly AnalyserService analyserService;
        private readonly string stringCaption;
        private readonly string stringProcessing;
        private readonly string stringDone;
        /// <summary>
        /// While true, property callbacks skip writing values to the settings or analyser service,
        /// CursorPosition is not broadcast and LoadPageData returns early. SetCurrentProtocol,
        /// LoadAnalyserLayout and the SetAnalyserPageLength message handler save and restore the
        /// previous value, so a nested update keeps the outer state.
        /// </summary>
        private bool disableEvents;
        private readonly bool isLightOrViewer;
        /// <summary>
        /// Latest matrix ID from a SrcMatrixMessage. StartAnalyse maps it to a compatible matrix
        /// when an analysis is started.
        /// </summary>
        private Guid currentSrcMatrixId;

        #endregion

        #region IDockedLayoutPanel members

        public string TargetName { get; set; }
        public string BindableName { get; set; }
        public string Caption { get => GetProperty(() => Caption); set => SetProperty(() => Caption, value); }

        /// <summary>
        /// Setting true raises Closed only when the value actually changes, because the SetProperty
        /// callback runs on change only. While true, layout and page loading, marker refresh and
        /// cursor broadcasts are skipped.
        /// </summary>
        public bool IsClosed
        {
            get => GetProperty(() => IsClosed);
            set => SetProperty(() => IsClosed, value, () =>
            {
                if (value)
                {
                    OnClosed();
                }
            });
        }

        public event EventHandler Closed;

        private void OnClosed()
        {
            // Copies the delegate before the null check so an unsubscribe between the check and
            // the call cannot leave it null. The event arguments are passed as null.
            var handler = Closed;
            handler?.Invoke(this, null);
        }

        #endregion

        #region IFinalizeMessenger members

        /// <summary>
        /// Unregister for all message
        /// </summary>
        public void UnregisterMessages()
        {
            // Mirrors the three registrations made in the constructor with the same tokens:
            // navigation and source-matrix messages on windowId, marking messages on serviceId.
            Messenger.Default.Unregister<NavigationMessage>(this, windowId, OnNavigationMessage);
            Messenger.Default.Unregister<MarkingMessageType>(this, serviceId, OnMarkingMessage);
            Messenger.Default.Unregister<SrcMatrixMessage>(this, windowId, OnSrcMatrixMessage);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Created once and then refilled by InitializeAllAnalyserProtocol, so bound views keep the
        /// same collection instance.
        /// </summary>
        public ObservableCollection<AnalyserProtocol> AnalyserProtocols { get; private set; }

        public AnalyserProtocol SelectedAnalyserProtocol
        {
            get => GetProperty(() => SelectedAnalyserProtocol);
            // Changing the selection reloads the layout. SetCurrentProtocol sets this under
            // disableEvents and does not set it at all in light or viewer mode.
            set => SetProperty(() => SelectedAnalyserProtocol, value, () => LoadAnalyserLayout());
        }

        public DateTime RecordingBegin { get => GetProperty(() => RecordingBegin); private set => SetProperty(() => RecordingBegin, value); }

        public DateTime RecordingEnd { get => GetProperty(() => RecordingEnd); private set => SetProperty(() => RecordingEnd, value); }

        public DateTime AnalyserPageBegin
        {
            get => GetProperty(() => AnalyserPageBegin);
            // The value is coerced against RecordingBegin and RecordingEnd before it is stored,
            // which is why the constructor sets those two first. The reload runs only when the
            // stored value changes.
            set => SetProperty(() => AnalyserPageBegin, value.CoerceValue(RecordingBegin, RecordingEnd), () => LoadPageData());
        }

        public TimeSpan AnalyserPageLength
        {
            get => GetProperty(() => AnalyserPageLength);
            // Outside disableEvents, the new length is saved for the archived protocol before the
            // reload. Lengths set programmatically, for example from a timebar message, are
            // therefore not persisted.
            set => SetProperty(() => AnalyserPageLength, value, () =>
            {
                if (!this.disableEvents)
                {
                    this.analyserService.ModifyArchivedPageLength(this.AnalyserProtocol.ID, value);
                }

                LoadPageData();
            });
        }

        public TimeSpan ProtocolPageLength
        {
            get => GetProperty(() => ProtocolPageLength);
            set => SetProperty(() => ProtocolPageLength, value, () =>
            {
                // Updates only the in-memory protocol object and persists nothing.
                // SetAnalyserPageLength then decides whether this length or the timebar interval
                // applies.
                this.AnalyserProtocol.PageLength = value;
                SetAnalyserPageLength();
            });
        }

        public DateTime CursorPosition
        {
            get => GetProperty(() => CursorPosition);
            // A user cursor move is broadcast as SetPageBegin on the window token. This instance
            // listens on the same token; if the message comes back to OnNavigationMessage,
            // CursorPosition already equals its PageBegin, so SetCursorPosition is not called
            // again.
            set => SetProperty(() => CursorPosition, value, () =>
            {
                if (!this.disableEvents && !IsClosed)
                {
                    Messenger.Default.Send(NavigationMessage.SetPageBegin(this.windowId, value), this.windowId);
                }
            });
        }

        public TimeSpan CursorLength { get => GetProperty(() => CursorLength); set => SetProperty(() => CursorLength, value); }

        public bool IsSrcMatrixCompatible { get => GetProperty(() => IsSrcMatrixCompatible); private set => SetProperty(() => IsSrcMatrixCompatible, value); }

        public AnalyserProtocol AnalyserProtocol { get => GetProperty(() => AnalyserProtocol); set => SetProperty(() => AnalyserProtocol, value); }

        public List<AnalyserTrendData> AnalyserDatas { get => GetProperty(() => AnalyserDatas); set => SetProperty(() => AnalyserDatas, value); }

        public List<EventMarker> Markers { get => GetProperty(() => Markers); set => SetProperty(() => Markers, value); }

        public bool LinkPageLengthToTimebarOverviewInterval
        {
            get => GetProperty(() => LinkPageLengthToTimebarOverviewInterval);
            // Writes the flag into the protocol, persists it unless disableEvents is set, then
            // recomputes the page length. With no protocol loaded, the change is only kept on the
            // view model.
            set => SetProperty(() => LinkPageLengthToTimebarOverviewInterval, value, () =>
            {
                if (this.AnalyserProtocol != null)
                {
                    this.AnalyserProtocol.LinkedToTimebar = value;
                    if (!this.disableEvents)
                    {
                        this.analyserService.ModifyArchivedPageLengthLinkedToTimebar(this.AnalyserProtocol.ID, value);
                    }

                    SetAnalyserPageLength();
                }
            });
        }

        public List<TimeSpan> AnalyserPageLengths { get => GetProperty(() => AnalyserPageLengths); set => SetProperty(() => AnalyserPageLengths, value); }

        public bool ShowTimeEventControl
        {
            get => GetProperty(() => ShowTimeEventControl);
            // The visibility is persisted on every change, including the change made by
            // LoadAnalyserLayout. Markers are fetched here only when Markers is still null; later
            // updates come from OnMarkingMessage.
            set => SetProperty(() => ShowTimeEventControl, value, () =>
            {
                this.settingsService.SetEegAnalyserTimeEventControlVisibility(value);
                if (this.Markers == null)
                {
                    this.Markers = this.eegService.EventService.GetAllEvents();
                }
            });
        }

        public bool ShowEmptyCursor
        {
            get => GetProperty(() => ShowEmptyCursor);
            // Skipping persistence under disableEvents keeps the constructor from writing back the
            // value it has just read from settings.
            set => SetProperty(() => ShowEmptyCursor, value, () =>
            {
                if (!this.disableEvents)
                {
                    this.settingsService.SetEegAnalyserEmptyCursor(value);
                }
            });
        }

        public bool IsTwoColumnView { get => GetProperty(() => IsTwoColumnView); set => SetProperty(() => IsTwoColumnView, value); }

        public bool IsValidProtocol { get => GetProperty(() => IsValidProtocol); set => SetProperty(() => IsValidProtocol, value); }

        public int AnalysisProgress { get => GetProperty(() => AnalysisProgress); set => SetProperty(() => AnalysisProgress, value); }

        public bool IsActiveAnalyserProcess { get => GetProperty(() => IsActiveAnalyserProcess); set => SetProperty(() => IsActiveAnalyserProcess, value); }

        public bool ShowCaption { get => GetProperty(() => ShowCaption); set => SetProperty(() => ShowCaption, value); }

        #endregion

        #region Commands

        /// <summary>
        /// Each cell command forwards the cell ID and new value, together with the current protocol
        /// ID, to the analyser service for the archived protocol. The lambdas read AnalyserProtocol
        /// when they execute, so they act on whichever protocol is loaded at that moment.
        /// </summary>
        public DelegateCommand<List<Tuple<Guid, int, int>>> CommandSaveCellsDisplacement
        {
            get
            {
                if (this.commandSaveCellsDisplacement == null)
                {
                    this.commandSaveCellsDisplacement = new DelegateCommand<List<Tuple<Guid, int, int>>>(value =>
                        this.analyserService.ModifyCellsDisplacement(this.AnalyserProtocol.ID, value));
                }

                return this.commandSaveCellsDisplacement;
            }
        }

        public DelegateCommand<Tuple<Guid, decimal>> CommandChangeDsaGain
        {
            get
            {
                if (this.commandChangeDsaGain == null)
                {
                    this.commandChangeDsaGain = new DelegateCommand<Tuple<Guid, decimal>>(value =>
                        this.analyserService.ModifyArchivedCellDsaGain(this.AnalyserProtocol.ID, value.Item1, value.Item2));
                }

                return this.commandChangeDsaGain;
            }
        }

        public DelegateCommand<Tuple<Guid, int>> CommandChangeDsaColorScale
        {
            get
            {
                if (this.commandChangeDsaColorScale == null)
                {
                    // The integer from the view is cast straight to ColorScaleType. A C# enum cast
                    // performs no range check.
                    this.commandChangeDsaColorScale = new DelegateCommand<Tuple<Guid, int>>(value =>
                        this.analyserService.ModifyArchivedCellDsaColorScale(this.AnalyserProtocol.ID, value.Item1, (ColorScaleType)value.Item2));
                }

                return this.commandChangeDsaColorScale;
            }
        }

        public DelegateCommand<Tuple<Guid, decimal>> CommandChangeVisualRangeMin
        {
            get
            {
                if (this.commandChangeVisualRangeMin == null)
                {
                    this.commandChangeVisualRangeMin = new DelegateCommand<Tuple<Guid, decimal>>(value =>
                        this.analyserService.ModifyArchivedCellVisualRangeMin(this.AnalyserProtocol.ID, value.Item1, value.Item2));
                }

                return this.commandChangeVisualRangeMin;
            }
        }

        public DelegateCommand<Tuple<Guid, decimal>> CommandChangeVisualRangeMax
        {
            get
            {
                if (this.commandChangeVisualRangeMax == null)
                {
                    this.commandChangeVisualRangeMax = new DelegateCommand<Tuple<Guid, decimal>>(value =>
                        this.analyserService.ModifyArchivedCellVisualRangeMax(this.AnalyserProtocol.ID, value.Item1, value.Item2));
                }

                return this.commandChangeVisualRangeMax;
            }
        }

        public DelegateCommand<Tuple<Guid, bool>> CommandChangeAutoFit
        {
            get
            {
                if (this.commandChangeAutoFit == null)
                {
                    this.commandChangeAutoFit = new DelegateCommand<Tuple<Guid, bool>>(value =>
                        this.analyserService.ModifyArchivedCellAutoFit(this.AnalyserProtocol.ID, value.Item1, value.Item2));
                }

                return this.commandChangeAutoFit;
            }
        }

        public DelegateCommand<Tuple<Guid, bool>> CommandChangeIsVisibleGridX
        {
            get
            {
                if (this.commandChangeIsVisibleGridX == null)
                {
                    this.commandChangeIsVisibleGridX = new DelegateCommand<Tuple<Guid, bool>>(value =>
                        this.analyserService.ModifyArchivedCellIsVisibleGridX(this.AnalyserProtocol.ID, value.Item1, value.Item2));
                }

                return this.commandChangeIsVisibleGridX;
            }
        }

        public DelegateCommand<Tuple<Guid, bool>> CommandChangeIsVisibleGridY
        {
            get
            {
                if (this.commandChangeIsVisibleGridY == null)
                {
                    this.commandChangeIsVisibleGridY = new DelegateCommand<Tuple<Guid, bool>>(value =>
                        this.analyserService.ModifyArchivedCellIsVisibleGridY(this.AnalyserProtocol.ID, value.Item1, value.Item2));
                }

                return this.commandChangeIsVisibleGridY;
            }
        }

        public DelegateCommand<double> CommandChangeWidth
        {
            get
            {
                if (this.commandChangeWidth == null)
                {
                    this.commandChangeWidth = new DelegateCommand<double>(value =>
                    {
                        this.controlWidth = value;
                        // A reload happens only for a positive width that differs from the last
                        // accepted one. For example, widths 800, 800, 640 load twice. The first
                        // positive width is also what lets LoadPageData run at all.
                        if (this.controlWidth > 0 && this.controlWidth != this.oldControlWidth)
                        {
                            this.oldControlWidth = this.controlWidth;
                            this.LoadPageData();
                        }
                    });
                }

                return this.commandChangeWidth;
            }
        }

        public DelegateCommand<bool?> CommandAnalyserProcess
        {
            get
            {
                if (this.commandAnalyserProcess == null)
                {
                    this.commandAnalyserProcess = new DelegateCommand<bool?>(this.ExecuteCommandAnalyserProcess, this.CanExecuteCommandAnalyserProcess);
                }

                return this.commandAnalyserProcess;
            }
        }

        /// <summary>
        /// A true argument archives the selected protocol, refreshes the protocol list so the
        /// archived copy appears in it, selects that copy and starts analysis on it. False or null
        /// stops a running analysis.
        /// </summary>
        private void ExecuteCommandAnalyserProcess(bool? doProcessing)
        {
            if (doProcessing == true)
            {
                if (this.eegService.AnalyserService.IsRunning)
                {
                    throw new InvalidOperationException("analyser is already running!");
                }

                var archivedProtocol = this.eegService.AnalyserService.ArchiveProtocol(this.SelectedAnalyserProtocol.ID);
                if (archivedProtocol != null)
                {
                    this.InitializeAllAnalyserProtocol();
                    this.SetCurrentProtocol(archivedProtocol.ID);
                    this.StartAnalyse(archivedProtocol, this.currentSrcMatrixId);
                    return;
                }

                // When archiving returns nothing, the bound toggle is reset so the view does not
                // show an active process.
                this.IsActiveAnalyserProcess = false;
                return;
            }

            if (this.eegService.AnalyserService.IsRunning)
            {
                this.StopAnalyse();
            }
        }

        /// <summary>
        /// Processing is blocked for read-only exams, in light or viewer mode and when nothing is
        /// selected. Otherwise the protocol's own format check decides.
        /// </summary>
        private bool CanExecuteCommandAnalyserProcess(bool? arg)
        {
            if (this.eegService.GetMultiExamInfoTrace().IsReadOnly)
            {
                return false;
            }

            if (this.isLightOrViewer)
            {
                return false;
            }

            if (this.SelectedAnalyserProtocol == null)
            {
                return false;
            }

            return this.SelectedAnalyserProtocol.IsValidFormat;
        }

        public DelegateCommand CommandHideCaption
        {
            get
            {
                if (this.commandHideCaption == null)
                {
                    this.commandHideCaption = new DelegateCommand(() =>
                    {
                        this.ShowCaption = false;
                        this.settingsService.SetEegAnalyserCaptionVisibility(false);
                    });
                }

                return this.commandHideCaption;
            }
        }

        public DelegateCommand CommandShowCaption
        {
            get
            {
                if (this.commandShowCaption == null)
                {
                    this.commandShowCaption = new DelegateCommand(() =>
                    {
                        this.ShowCaption = true;
                        this.settingsService.SetEegAnalyserCaptionVisibility(true);
                    });
                }

                return this.commandShowCaption;
            }
        }

        #endregion

        #region Constructur

        /// <summary>
        /// Construction starts closed and with disableEvents set, so setters that run during setup
        /// neither load data, send messages nor persist settings. Any exception is logged, and the
        /// object is still created with whatever was set up up to that point.
        /// </summary>
        public EegAnalyserViewModel(int windowId, int serviceId, object parentViewModel, bool isLightOrViewer)
        {
            try
            {
                ((ISupportParentViewModel)this).ParentViewModel = parentViewModel;
                this.windowId = windowId;
                this.serviceId = serviceId;
                this.isLightOrViewer = isLightOrViewer;

                IsClosed = true;

                disableEvents = true;

                this.stringCaption = this.resMgr.GetString("StrCaption");
                this.stringProcessing = this.resMgr.GetString("StrProcessing");
                this.stringDone = this.resMgr.GetString("StrDone");

                this.eegService = IocServiceContainer.GetService<EegService>(this.serviceId);
                var meet = this.eegService.GetMultiExamInfoTrace();
                // RecordingBegin and RecordingEnd must be set before AnalyserPageBegin because its
                // setter coerces against them. The reload it triggers does nothing here, since no
                // protocol is loaded yet.
                this.RecordingBegin = meet.RecordingBegin;
                this.RecordingEnd = meet.RecordingEnd;
                this.AnalyserPageBegin = this.RecordingBegin;
                this.analyserService = this.eegService.AnalyserService;

                var eegSetting = this.settingsService.GetSetting<EegSettings>();
                this.timeBarOverViewInterval = eegSetting.TimebarOverviewInterval;

                ShowCaption = settingsService.GetEegAnalyserCaptionVisibility();

                ShowEmptyCursor = settingsService.GetEegAnalyserEmptyCursor();

                this.InitializeAllAnalyserProtocol();

                this.AnalyserPageLengths = Zendeza.Infrastructure.EegCommon.Analyser.Globals.PageLengthList;

                Messenger.Default.Register<NavigationMessage>(this, this.windowId, OnNavigationMessage);
                Messenger.Default.Register<MarkingMessageType>(this, this.serviceId, OnMarkingMessage);
                Messenger.Default.Register<SrcMatrixMessage>(this, this.windowId, OnSrcMatrixMessage);

                this.dispatcherTimerEegAnalyser.Tick += this.DispatcherTimerEegAnalyser_Tick;
            }
            catch (Exception e)
            {
                log.ErrorFormat("EegAnalyserViewModel CTOR failed: {0}", e);
            }
            finally
            {
                // Cleared in finally so that events work even when setup failed part way.
                this.disableEvents = false;
            }

            // Runs after disableEvents is cleared and outside the try, so an exception here is not
            // logged by the handler above and reaches the caller. SetCurrentProtocol sets
            // disableEvents again while it selects.
            this.SetCurrentProtocol(settingsService.GetCurrentAnalyserProtocolId());
        }

        private void OnSrcMatrixMessage(SrcMatrixMessage message)
        {
            // The ID is kept for the next StartAnalyse, and the compatibility flag is refreshed
            // for the view.
            currentSrcMatrixId = message.SelectedMatrixId;
            CheckSrcMatrixCompatibility(message.SelectedMatrixId);
        }

        /// <summary>
        ///  Navigation Message handler
        /// </summary>
        /// <param name="message">NavigationMessage with handled navigation command</param>
        private void OnNavigationMessage(NavigationMessage message)
        {
            // Only four message types are handled; any other type is ignored.
            switch (message.MessageType)
            {
                case NavigationMessageType.SetPageBegin:
                    {
                        // Scrolls the page just enough to keep the cursor window visible. With the
                        // page at 10:00 for 1 h and a 1 min cursor, a begin of 11:30 is past
                        // 10:59, so the page moves to 11:30 − 1 h + 1 min = 10:31 and the cursor
                        // window ends exactly at the page end. A begin before 10:00 becomes the
                        // new page begin.
                        if (message.PageBegin < this.AnalyserPageBegin)
                        {
                            this.AnalyserPageBegin = message.PageBegin;
                        }
                        else if (message.PageBegin > this.AnalyserPageBegin + this.AnalyserPageLength - this.CursorLength)
                        {
                            this.AnalyserPageBegin = message.PageBegin - this.AnalyserPageLength + this.CursorLength;
                        }

                        // SetCursorPosition updates the cursor with disableEvents set, so the
                        // position is not sent out again as a new navigation message.
                        if (this.CursorPosition != message.PageBegin)
                        {
                            SetCursorPosition(message.PageBegin);
                        }

                        break;
                    }

                case NavigationMessageType.SetCursorBegin:
                    {
                        // Unlike SetPageBegin, this case also checks the WindowId carried in the
                        // message, not only the registration token.
                        if (message.WindowId == this.windowId)
                        {
                            if (message.PageBegin < this.AnalyserPageBegin)
                            {
                                this.AnalyserPageBegin = message.PageBegin;
                            }
                            else if (message.PageBegin > this.AnalyserPageBegin + this.AnalyserPageLength - this.CursorLength)
                            {
                                this.AnalyserPageBegin = message.PageBegin - this.AnalyserPageLength + this.CursorLength;
                            }

                            if (this.CursorPosition != message.PageBegin)
                            {
                                SetCursorPosition(message.PageBegin);
                            }
                        }

                        break;
                    }

                case NavigationMessageType.SetCursorLength:
                    {
                        CursorLength = message.PageLength;
                        break;
                    }

                case NavigationMessageType.SetAnalyserPageLength:
                    {
                        //pageLength editálásakor azonnal elküldi az üzenetet, feldolgozom pageLength beállítás nélkül 
                        this.timeBarOverViewInterval = message.AnalyserPageLength;
                        // The previous flag is restored rather than cleared. Under disableEvents
                        // the new length is not persisted and the nested reloads return early, so
                        // the single LoadPageData call afterwards does the one fetch.
                        var eventDisableEvents = this.disableEvents;
                        try
                        {
                            this.disableEvents = true;
                            // Ne figyeljen a pageLength változásra beállítás közben
                            this.SetAnalyserPageLength();
                        }
                        finally
                        {
                            this.disableEvents = eventDisableEvents;
                        }
                        if (!IsClosed)
                        {
                            this.LoadPageData();
                        }

                        break;
                    }
            }
        }

        private void OnMarkingMessage(MarkingMessageType messageType)
        {

            // Markers are refreshed on any marking message for the service token, but not while
            // the panel is closed.
            if (this.IsClosed) return;

            this.Markers = this.eegService.EventService.GetAllEvents();

        }

        /// <summary>
        /// Keeps one collection instance: it is created on first use, then cleared and refilled
        /// from the service on each call. ExecuteCommandAnalyserProcess follows it with
        /// SetCurrentProtocol to select an item from the refreshed list.
        /// </summary>
        public void InitializeAllAnalyserProtocol()
        {

            if (this.AnalyserProtocols == null)
            {
                this.AnalyserProtocols = new ObservableCollection<AnalyserProtocol>();
            }

            this.AnalyserProtocols.Clear();

            foreach (var item in this.eegService.AnalyserService.GetAllAnalyserProtocol())
            {
                AnalyserProtocols.Add(item);
            }
        }

        /// <summary>
        /// An unknown ID falls back to the first protocol, and an empty list leaves the selection
        /// unchanged; in light or viewer mode nothing is selected. With disableEvents set, the
        /// layout reload triggered by the selection persists nothing and its LoadPageData returns
        /// early, so no page data are fetched here.
        /// </summary>
        public void SetCurrentProtocol(Guid currentAnalyserProtocolID)
        {
            var disableEventsOld = this.disableEvents;
            this.disableEvents = true;
            try
            {
                // kiválasztott sablon beállítása
                var selectedAnalyserProtocol = this.AnalyserProtocols.FirstOrDefault(m => m.ID == currentAnalyserProtocolID);
                if (selectedAnalyserProtocol == null)
                {
                    selectedAnalyserProtocol = this.AnalyserProtocols.FirstOrDefault();
                }

                if (selectedAnalyserProtocol != null && !this.isLightOrViewer)
                {
                    this.SelectedAnalyserProtocol = selectedAnalyserProtocol;
                }
            }
            finally
            {
                this.disableEvents = disableEventsOld;
            }
        }


        /// <summary>
        /// Does nothing while closed. A null selection clears AnalyserProtocol after the caption is
        /// updated. An exception from IsValidFormat marks the protocol invalid instead of failing.
        /// The time-event control is shown only when both the saved setting and the validity allow
        /// it.
        /// </summary>
        public void LoadAnalyserLayout()
        {
            if (IsClosed)
            {
                return;
            }

            this.SetCaption();

            if (this.SelectedAnalyserProtocol == null)
            {
                this.AnalyserProtocol = this.SelectedAnalyserProtocol;
                return;
            }

            try
            {
                this.AnalyserProtocol = this.SelectedAnalyserProtocol;
                this.IsValidProtocol = this.AnalyserProtocol.IsValidFormat;
            }
            catch (Exception)
            {
                this.IsValidProtocol = false;
            }

            this.ShowTimeEventControl = this.settingsService.GetEegAnalyserTimeEventControlVisibility() && this.IsValidProtocol;

            // The linked flag and page length are copied from the protocol under disableEvents, so
            // they are not written back to the service and the nested reloads are skipped. The one
            // LoadPageData that follows still returns early if the caller had disableEvents set.
            var disableEventsOld = this.disableEvents;
            this.disableEvents = true;
            try
            {
                this.LinkPageLengthToTimebarOverviewInterval = this.AnalyserProtocol.LinkedToTimebar;
                this.ProtocolPageLength = this.AnalyserProtocol.PageLength;
            }
            finally
            {
                this.disableEvents = disableEventsOld;
            }

            this.LoadPageData();
        }
        /// <summary>
        /// While the service runs, the caption combines the localized caption, processing and done
        /// texts with the service's Progress. For example, a progress of 42 appears as "42%"
        /// between the processing and done texts. Otherwise the caption is the plain caption text.
        /// </summary>
        public void SetCaption()
        {
            if (this.analyserService.IsRunning)
            {
                this.Caption = string.Format("{0} ({1}: {2}% {3})", this.stringCaption, this.stringProcessing, this.analyserService.Progress, this.stringDone);
            }
            else
            {
                this.Caption = this.stringCaption;
            }
        }

        /// <summary>
        /// Called by the timer tick and by StopAnalyse. While closed it does nothing, so a panel
        /// closed during an analysis fetches no data.
        /// </summary>
        public void UpdateAnalysisProgress()
        {
            if (this.IsClosed)
                return;

            this.LoadPageData();
            this.SetCaption();
        }

        private void SetCursorPosition(DateTime value)
        {
            // Sets the cursor with disableEvents on, so the CursorPosition setter sends no
            // navigation message. Afterwards the flag is set to false, not to its earlier value.
            try
            {
                this.disableEvents = true;
                this.CursorPosition = value;
            }
            finally
            {
                this.disableEvents = false;
            }
        }

        private void CheckSrcMatrixCompatibility(Guid matrixId)
        {
            // The flag is true exactly when the service returns a compatible matrix for the given
            // ID.
            var compatibleMatrix = eegService.SrcMatrixService.GetCompatibleMatrix(matrixId);
            IsSrcMatrixCompatible = compatibleMatrix != null;
        }

        /// <summary>
        /// Picks the timebar interval when the protocol is linked, otherwise the protocol's own
        /// page length. It then keeps the page inside the recording and the cursor inside the page.
        /// </summary>
        private void SetAnalyserPageLength()
        {
            if (this.AnalyserProtocol == null)
            {
                return;
            }

            if (this.AnalyserProtocol.LinkedToTimebar)
            {
                this.AnalyserPageLength = this.timeBarOverViewInterval;
            }
            else
            {
                this.AnalyserPageLength = this.AnalyserProtocol.PageLength;
            }

            // ellenőrizni, hogy belelógunk e a meetingID végébe
            if (this.AnalyserPageBegin + this.AnalyserPageLength > this.RecordingEnd)
            {
                // For example, with the recording ending at 12:00, a begin of 11:30 and a length
                // of 1 h reach 12:30, so the begin moves back to 11:00. The AnalyserPageBegin
                // setter still coerces the result against the recording span.
                this.AnalyserPageBegin = this.RecordingEnd - this.AnalyserPageLength;
            }

            // ellenőrizni, hogy belelógunk e a pagebegin/cursorLength végébe, előtte checkelni kell a nullákat
            if (this.CursorPosition < this.AnalyserPageBegin)
            {
                this.CursorPosition = this.AnalyserPageBegin;
            }
            else if (this.CursorPosition + this.CursorLength > this.AnalyserPageBegin + this.AnalyserPageLength)
            {
                // With the page from 11:00 to 12:00 and a 5 min cursor, a cursor at 11:58 would
                // end at 12:03, so it moves to 11:55. A cursor before 11:00 moves to 11:00. Both
                // assignments go through the CursorPosition setter, so they are broadcast unless
                // disableEvents is set.
                this.CursorPosition = (this.AnalyserPageBegin + this.AnalyserPageLength - this.CursorLength).CoerceValue(this.RecordingBegin, this.RecordingEnd);
            }
        }

        private void LoadPageData()
        {

            // All early returns leave AnalyserDatas as it was; only a failed fetch clears it.
            if (this.AnalyserProtocol == null || this.IsClosed)
            {
                return;
            }

            //A PageBegin vagy PageLength mező null volt, mikor a paraméterezett analyzer oldalak megnyitásakor lefutott a bindelés ezt kell kiiktatni
            if (this.AnalyserPageBegin == default(DateTime) || this.AnalyserPageLength == default(TimeSpan))
            {
                return;
            }

            if (this.disableEvents)
            {
                return;
            }

            // No positive width has been reported yet, and the width is needed for the
            // downsampling call.
            if (this.oldControlWidth == 0)
            {
                return;
            }

            IMouseCursorService mouseCursorService = GetService<IMouseCursorService>();
            // The wait cursor is shown only if a mouse cursor service is available; without one
            // the fetch runs with no cursor change.
            mouseCursorService?.ShowWaitCursor();


            try
            {
                // The control width is truncated to an int before it is passed, so 812.6 becomes
                // 812.
                this.AnalyserDatas = this.analyserService.GetAnalyserDataDownSample(this.AnalyserProtocol.ID, this.AnalyserPageBegin, this.AnalyserPageLength, (int)this.controlWidth);
            }
            catch (Exception e)
            {
                log.ErrorFormat("EegAnalyserViewModel LoadPageData failed: {0}", e);
                // On failure the error is logged and the data cleared, so the view shows nothing
                // rather than the previous page's data.
                this.AnalyserDatas = null;
            }
            finally
            {
                mouseCursorService?.RestoreCursor();
            }

        }

        #endregion

        #region Analyser ProgressInfo

        private void StartAnalyse(AnalyserProtocol analyserProtocolInfo, Guid currentSrcMatrixId)
        {
            // Progress is reset before starting. The current matrix ID is mapped to a compatible
            // matrix, and Guid.Empty is passed when none is found. The timer is started afterwards
            // to poll progress.
            this.AnalysisProgress = 0;
            var srcCompatible = eegService.SrcMatrixService.GetCompatibleMatrix(currentSrcMatrixId);
            eegService.AnalyserService.StartAnalyseData(analyserProtocolInfo.ID, srcCompatible !=null ? srcCompatible.ID : Guid.Empty);
            this.dispatcherTimerEegAnalyser.Start();
            this.SetCaption();
        }

        public void StopAnalyse()
        {
            // Stops polling before stopping the service, then refreshes once so the data and
            // caption reflect the stopped state.
            this.dispatcherTimerEegAnalyser.Stop();
            this.eegService.AnalyserService.StopAnalyseData();
            UpdateAnalysisProgress();
        }

        private void DispatcherTimerEegAnalyser_Tick(object sender, EventArgs e)
        {
            // When the service has finished, polling stops and the toggle resets, but the final
            // progress and page data are still read on this same tick.
            if (!this.eegService.AnalyserService.IsRunning)
            {
                this.dispatcherTimerEegAnalyser.Stop();
                this.IsActiveAnalyserProcess = false;
            }

            this.AnalysisProgress = this.eegService.AnalyserService.Progress;
            UpdateAnalysisProgress();
        }

        #endregion
    }
}
