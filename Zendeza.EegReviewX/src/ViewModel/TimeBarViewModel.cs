/*
 * Drives the time bar of a recording review window: it holds the visible page (PageBegin,
 * PageLength) inside the recording (ExamBegin to ExamEnd) and moves it by page, half page, one
 * second or to either end. It also moves a separate overview window (OverviewBegin,
 * TimebarOverviewInterval) and picks the previous or next event around the page middle. Buttons,
 * shortcut messages and the DispatcherTimer used for auto-scroll all end in the same Execute
 * methods or PageBegin setter. Every PageBegin change re-checks auto-scroll availability,
 * requeries commands and broadcasts the new position on the window's messenger token, unless the
 * change came from an absolute navigation message. Scroll speed and overview interval are loaded
 * from and written back to EegSettings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using DevExpress.Mvvm;
using Zendeza.Controls.Core;
using Zendeza.Controls.Core.Messages;
using Zendeza.Controls.Core.Types;
using Zendeza.Controls.Core.ViewModelContracts;
using Zendeza.Controls.Shortcuts.Messages;
using Zendeza.Domain.Entities;
using Zendeza.EegReviewX.DialogModel;
using Zendeza.EegReviewX.Services;
using Zendeza.Framework.Reduction;
using Zendeza.Framework.Utility;
using Zendeza.Services.Settings;
using Zendeza.Services.Settings.Objects;
using Zendeza.Services.Settings.Types;

namespace Zendeza.EegReviewX.ViewModel
{
    internal sealed class TimeBarViewModel : ViewModelBase, IFinalizeMessenger, IBackgroundProcessContainer
    {
        /// <summary>
        /// Set only while SetPageBegin runs, so a position received from another component is
        /// applied without being broadcast back as a new SetPageBegin message.
        /// </summary>
        private bool disableEvents;
        /// <summary>
        /// One timer serves both directions; which way it moves is decided on each tick by the two
        /// IsInAutoScroll flags, and its period comes from SetAutoScrollTimerInterval.
        /// </summary>
        private readonly DispatcherTimer autoScrollTimer = new DispatcherTimer();
        private DelegateCommand commandGotoExamBegin;
        private DelegateCommand commandGotoExamEnd;
        private DelegateCommand commandGotoPreviousInterval;
        private DelegateCommand commandGotoNextInterval;
        private DelegateCommand commandGotoPreviousEvent;
        private DelegateCommand commandGotoNextEvent;
        private DelegateCommand commandGotoPreviousPage;
        private DelegateCommand commandGotoNextPage;
        private DelegateCommand commandBackwardHalfPage;
        private DelegateCommand commandForwardHalfPage;
        private DelegateCommand commandBackwardOneSec;
        private DelegateCommand commandForwardOneSec;
        private DelegateCommand<int> commandGotoTime;
        private DelegateCommand commandDecreaseAutoScrollSpeed;
        private DelegateCommand commandIncreaseAutoScrollSpeed;
        /// <summary>
        /// Messenger token for everything scoped to this review window: navigation, shortcut,
        /// screen text and video messages.
        /// </summary>
        private readonly int windowId;
        /// <summary>
        /// Token for marking messages and the key used to resolve the EegService that supplies
        /// recording times, sections, videos and events.
        /// </summary>
        private readonly int serviceId;
        private readonly EegService visitService;
        private readonly ResourceManager resMgr;
        private readonly ISettingsService settingsService = IocServiceContainer.GetService<ISettingsService>();
        /// <summary>
        /// True only inside LoadEegSettings, so the property setters it drives do not write the
        /// values straight back through SaveEegSettings.
        /// </summary>
        private bool isLoadingSettings;

        /// <summary>
        /// Removes the three messenger registrations made in the constructor, using the same tokens
        /// and handlers they were registered with.
        /// </summary>
        public void UnregisterMessages()
        {
            Messenger.Default.Unregister<NavigationMessage>(this, windowId, OnNavigationMessage);
            Messenger.Default.Unregister<MarkingMessageType>(this, serviceId, OnMarkingChanged);
            Messenger.Default.Unregister<ShortcutMessageType>(this, windowId, OnShortcutMessage);
        }

        /// <summary>
        /// Clearing a flag runs its setter callback, which stops the timer, sends the auto-scroll
        /// state message and shows a stop notice; flags that are already off are left alone so no
        /// extra notice appears.
        /// </summary>
        public void StopAllBackgroundProcesses()
        {
            if (IsInAutoScrollBackward)
            {
                IsInAutoScrollBackward = false;
            }

            if (IsInAutoScrollForward)
            {
                IsInAutoScrollForward = false;
            }
        }

        public List<Section> Sections
        {
            get { return GetProperty(() => Sections); }
            set { SetProperty(() => Sections, value); }
        }

        /// <summary>
        /// Read by FindPreviousMarker and FindNextMarker; refreshed from the event service at
        /// construction, on file changes and on every marking message.
        /// </summary>
        public List<EventMarker> Markers
        {
            get { return GetProperty(() => Markers); }
            set { SetProperty(() => Markers, value); }
        }

        public List<VideoInfo> Videos
        {
            get { return GetProperty(() => Videos); }
            set { SetProperty(() => Videos, value); }
        }

        public DateTime ExamBegin
        {
            get { return GetProperty(() => ExamBegin); }
            set { SetProperty(() => ExamBegin, value); }
        }

        public DateTime ExamEnd
        {
            get { return GetProperty(() => ExamEnd); }
            set { SetProperty(() => ExamEnd, value); }
        }

        /// <summary>
        /// DevExpress SetProperty runs the callback only when the value actually changes, so
        /// setting the same position sends no message and does no requery.
        /// </summary>
        public DateTime PageBegin
        {
            get => GetProperty(() => PageBegin);
            set => SetProperty(() => PageBegin,
                value,
                () =>
                {
                    CheckAutoScrollEnabled();
                    // Forces WPF to re-evaluate every command's CanExecute, since nearly all of
                    // them compare against PageBegin or PageLength.
                    CommandManager.InvalidateRequerySuggested();

                    if (!disableEvents)
                    {
                        Messenger.Default.Send(NavigationMessage.SetPageBegin(windowId, PageBegin), windowId);
                    }
                });
        }

        /// <summary>
        /// Handles absolute positions from other components: the value goes through CoerceValue
        /// with ExamBegin and ExamEnd - PageLength as bounds and is applied silently; the finally
        /// block clears the flag even if a setter callback throws.
        /// </summary>
        private void SetPageBegin(DateTime value)
        {
            try
            {
                disableEvents = true;
                PageBegin = value.CoerceValue(ExamBegin, ExamEnd - PageLength);
            }
            finally
            {
                disableEvents = false;
            }
        }

        /// <summary>
        /// A new length changes which moves are possible, so availability and commands are
        /// refreshed, but unlike PageBegin the change is not broadcast.
        /// </summary>
        public TimeSpan PageLength
        {
            get => GetProperty(() => PageLength);
            set => SetProperty(() => PageLength,
                value,
                () =>
                {
                    CheckAutoScrollEnabled();
                    CommandManager.InvalidateRequerySuggested();
                });
        }

        /// <summary>
        /// Filled in ascending order by the constructor; LoadEegSettings uses its first and last
        /// entries as the allowed range of TimebarOverviewInterval.
        /// </summary>
        public List<TimeSpan> OverviewIntervals
        {
            get { return GetProperty(() => OverviewIntervals); }
            set { SetProperty(() => OverviewIntervals, value); }
        }

        /// <summary>
        /// Each command is created on first access and cached, so bindings always see the same
        /// instance with its CanExecute predicate.
        /// </summary>
        public DelegateCommand CommandGotoExamBegin
        {
            get
            {
                return commandGotoExamBegin ?? (commandGotoExamBegin = new DelegateCommand(
                    ExecuteGotoExamBegin,
                    CanExecuteGotoExamBegin));
            }
        }

        public DelegateCommand CommandGotoExamEnd
        {
            get
            {
                return commandGotoExamEnd ?? (commandGotoExamEnd = new DelegateCommand(
                    ExecuteGotoExamEnd,
                    CanExecuteGotoExamEnd));
            }
        }

        public DelegateCommand CommandGotoPreviousInterval
        {
            get
            {
                return commandGotoPreviousInterval ?? (commandGotoPreviousInterval = new DelegateCommand(
                    ExecuteGotoPreviousInterval,
                    CanExecuteGotoPreviousInterval));
            }
        }

        public DelegateCommand CommandGotoNextInterval
        {
            get
            {
                return commandGotoNextInterval ?? (commandGotoNextInterval = new DelegateCommand(
                    ExecuteGotoNextInterval,
                    CanExecuteGotoNextInterval));
            }
        }

        public DelegateCommand CommandGotoPreviousEvent
        {
            get
            {
                return commandGotoPreviousEvent ?? (commandGotoPreviousEvent = new DelegateCommand(
                    ExecuteGotoPreviousEvent,
                    CanExecuteGotoPreviousEvent));
            }
        }

        public DelegateCommand CommandGotoNextEvent
        {
            get
            {
                return commandGotoNextEvent ?? (commandGotoNextEvent = new DelegateCommand(
                    ExecuteGotoNextEvent,
                    CanExecuteGotoNextEvent));
            }
        }

        public DelegateCommand CommandGotoPreviousPage
        {
            get
            {
                return commandGotoPreviousPage ?? (commandGotoPreviousPage = new DelegateCommand(
                    ExecuteGotoPreviousPage,
                    CanExecuteGotoPreviousPage));
            }
        }

        public DelegateCommand CommandGotoNextPage
        {
            get
            {
                return commandGotoNextPage ?? (commandGotoNextPage = new DelegateCommand(
                    ExecuteGotoNextPage,
                    CanExecuteGotoNextPage));
            }
        }

        public DelegateCommand CommandBackwardHalfPage
        {
            get
            {
                return commandBackwardHalfPage ?? (commandBackwardHalfPage = new DelegateCommand(
                    ExecuteBackwardHalfPage,
                    CanExecuteBackwardHalfPage));
            }
        }

        public DelegateCommand CommandForwardHalfPage
        {
            get
            {
                return commandForwardHalfPage ?? (commandForwardHalfPage = new DelegateCommand(
                    ExecuteForwardHalfPage,
                    CanExecuteForwardHalfPage));
            }
        }

        public DelegateCommand CommandBackwardOneSec
        {
            get
            {
                return commandBackwardOneSec ?? (commandBackwardOneSec = new DelegateCommand(
                    ExecuteBackwardOneSecond,
                    CanExecuteBackwardOneSecond));
            }
        }

        public DelegateCommand CommandForwardOneSec
        {
            get
            {
                return commandForwardOneSec ?? (commandForwardOneSec = new DelegateCommand(
                    ExecuteForwardOneSecond,
                    CanExecuteForwardOneSecond));
            }
        }

        /// <summary>
        /// The int argument is passed as Mode to the go-to-time dialog; shortcuts always use 1.
        /// </summary>
        public DelegateCommand<int> CommandGotoTime
        {
            get { return commandGotoTime ?? (commandGotoTime = new DelegateCommand<int>(ExecuteCommandGotoTime)); }
        }

        /// <summary>
        /// Turning backward scrolling on first clears the forward flag; that nested setter stops
        /// the timer, then this callback restarts it, so the timer ends up running. It also sends a
        /// message to stop video playback before scrolling starts.
        /// </summary>
        public bool IsInAutoScrollBackward
        {
            get => GetProperty(() => IsInAutoScrollBackward);
            set => SetProperty(() => IsInAutoScrollBackward,
                value,
                () =>
                {
                    if (value)
                    {
                        if (IsInAutoScrollForward)
                        {
                            IsInAutoScrollForward = false;
                        }

                        Messenger.Default.Send(NavigationMessage.SetVideoPlay(windowId, false), windowId);
                    }

                    StartStopAutoScroll(value);

                    // The same beep and on-screen notice is shown for start and stop, only the
                    // resource text differs.
                    var message = value
                        ? resMgr.GetString("StrAutoScrollBackwardStart")
                        : resMgr.GetString("StrAutoScrollStop");
                    ScreenTextMessage.SendScreenText(windowId, message, Colors.Blue, TimeSpan.FromSeconds(1), SystemSoundType.SimpleBeep);
                });
        }

        /// <summary>
        /// Mirror of IsInAutoScrollBackward: starting forward clears backward first, so at most one
        /// direction is ever true after a setter finishes.
        /// </summary>
        public bool IsInAutoScrollForward
        {
            get => GetProperty(() => IsInAutoScrollForward);
            set => SetProperty(() => IsInAutoScrollForward,
                value,
                () =>
                {
                    if (value)
                    {
                        if (IsInAutoScrollBackward)
                        {
                            IsInAutoScrollBackward = false;
                        }

                        Messenger.Default.Send(NavigationMessage.SetVideoPlay(windowId, false), windowId);
                    }

                    StartStopAutoScroll(value);

                    var message = value
                        ? resMgr.GetString("StrAutoScrollForwardStart")
                        : resMgr.GetString("StrAutoScrollStop");
                    ScreenTextMessage.SendScreenText(windowId, message, Colors.Blue, TimeSpan.FromSeconds(1), SystemSoundType.SimpleBeep);
                });
        }

        public List<ReductionInterval> ReductionPreviewRanges
        {
            get { return GetProperty(() => ReductionPreviewRanges); }
            set { SetProperty(() => ReductionPreviewRanges, value); }
        }

        public bool ShowReductionPreview
        {
            get { return GetProperty(() => ShowReductionPreview); }
            set { SetProperty(() => ShowReductionPreview, value); }
        }

        /// <summary>
        /// Start of the overview window; only the previous/next interval commands in this class
        /// change it.
        /// </summary>
        public DateTime OverviewBegin
        {
            get { return GetProperty(() => OverviewBegin); }
            set { SetProperty(() => OverviewBegin, value); }
        }

        /// <summary>
        /// Whenever the interval changes it is saved and sent to the window as the analyser page
        /// length, including the first assignment made by LoadEegSettings.
        /// </summary>
        public TimeSpan TimebarOverviewInterval
        {
            get { return GetProperty(() => TimebarOverviewInterval); }
            set
            {
                SetProperty(
                    () => TimebarOverviewInterval,
                    value,
                    () =>
                    {
                        SaveEegSettings();
                        Messenger.Default.Send(NavigationMessage.SetAnalyserPageLength(windowId, value), windowId);
                    });
            }
        }

        /// <summary>
        /// Unlike the other properties, saving and the timer update run on every assignment, even
        /// when the value is unchanged; the ++ and -- in the speed commands go through this setter.
        /// </summary>
        public AutoScrollSpeedType AutoScrollSpeed
        {
            get { return GetProperty(() => AutoScrollSpeed); }
            set
            {
                SetProperty(() => AutoScrollSpeed, value);
                SaveEegSettings();
                SetAutoScrollTimerInterval(value);
            }
        }

        public DelegateCommand CommandDecreaseAutoScrollSpeed
        {
            get
            {
                return commandDecreaseAutoScrollSpeed ?? (commandDecreaseAutoScrollSpeed = new DelegateCommand(
                    ExecuteCommandDecreaseAutoScrollSpeed));
            }
        }

        public DelegateCommand CommandIncreaseAutoScrollSpeed
        {
            get
            {
                return commandIncreaseAutoScrollSpeed ?? (commandIncreaseAutoScrollSpeed = new DelegateCommand(
                    ExecuteCommandIncreaseAutoScrollSpeed));
            }
        }

        /// <summary>
        /// Computed by CheckAutoScrollEnabled; the setter is public, but the class itself writes it
        /// only from there.
        /// </summary>
        public bool IsEnabledAutoScrollBackward
        {
            get { return GetProperty(() => IsEnabledAutoScrollBackward); }
            set { SetProperty(() => IsEnabledAutoScrollBackward, value); }
        }

        public bool IsEnabledAutoScrollForward
        {
            get { return GetProperty(() => IsEnabledAutoScrollForward); }
            set { SetProperty(() => IsEnabledAutoScrollForward, value); }
        }

        /// <summary>
        /// Entry point for other components to block auto-scroll; the flag also makes the speed
        /// commands do nothing.
        /// </summary>
        public void SetAutoScrollDisabled(bool value)
        {
            IsAutoscrollDisabledByDuplicateAndLock = value;
            CheckAutoScrollEnabled();
        }

        /// <summary>
        /// Both directions need a recording longer than one page and no block; backward also needs
        /// room before the page, forward room after it. Example: recording 0–60 s, 10 s page at 0 s
        /// gives backward false and forward true (0 &lt; 50).
        /// </summary>
        private void CheckAutoScrollEnabled()
        {
            IsEnabledAutoScrollBackward = ExamEnd - ExamBegin > PageLength &&
                                          !IsAutoscrollDisabledByDuplicateAndLock &&
                                          PageBegin > ExamBegin;
            IsEnabledAutoScrollForward = ExamEnd - ExamBegin > PageLength &&
                                         !IsAutoscrollDisabledByDuplicateAndLock &&
                                         PageBegin < ExamEnd - PageLength;
        }

        public bool IsAutoscrollDisabledByDuplicateAndLock
        {
            get { return GetProperty(() => IsAutoscrollDisabledByDuplicateAndLock); }
            set { SetProperty(() => IsAutoscrollDisabledByDuplicateAndLock, value); }
        }

        /// <summary>
        /// Setting the parent view model lets DevExpress service lookups, such as the dialog
        /// service in ExecuteCommandGotoTime, fall back to the parent's services. The recording
        /// times and lists are read before the messenger registrations, and settings are loaded
        /// last, after the timer handler is attached.
        /// </summary>
        public TimeBarViewModel(
            int windowId,
            int serviceId,
            object parentViewModel)
        {
            ((ISupportParentViewModel)this).ParentViewModel = parentViewModel;

            resMgr = ResourceHelper.GetResourceManagerFromAssembly(Assembly.GetExecutingAssembly());

            this.windowId = windowId;
            this.serviceId = serviceId;

            // Must stay in ascending order, because LoadEegSettings clamps against First() and
            // Last().
            OverviewIntervals = new List<TimeSpan>
            {
                TimeSpan.FromHours(1),
                TimeSpan.FromHours(2),
                TimeSpan.FromHours(3),
                TimeSpan.FromHours(6),
                TimeSpan.FromHours(12),
                TimeSpan.FromHours(18),
                TimeSpan.FromHours(24)
            };

            visitService = IocServiceContainer.GetService<EegService>(serviceId);
            // The two file events refresh the cached recording data; an event-file change reloads
            // only the markers.
            visitService.EegFileChanged += VisitService_EegFileChanged;
            visitService.EventFileChanged += VisitService_EventFileChanged;

            ExamBegin = visitService.GetMultiExamInfoTrace().RecordingBegin;
            ExamEnd = visitService.GetMultiExamInfoTrace().RecordingEnd;
            Sections = visitService.SectionService.GetAllSections();
            Videos = visitService.VideoService.GetAllVideoInfos();
            Markers = visitService.EventService.GetAllEvents();
            Messenger.Default.Register<MarkingMessageType>(this, this.serviceId, OnMarkingChanged);

            Messenger.Default.Register<ShortcutMessageType>(this, this.windowId, OnShortcutMessage);

            Messenger.Default.Register<NavigationMessage>(this, this.windowId, OnNavigationMessage);
            autoScrollTimer.Tick += autoScrollTimer_Tick;
            LoadEegSettings();
        }
        private void VisitService_EventFileChanged(object sender, EventArgs e)
        {
            Markers = visitService.EventService.GetAllEvents();
        }

        /// <summary>
        /// Re-reads recording bounds, sections, videos and markers after the recording itself
        /// changes; PageBegin is not touched here.
        /// </summary>
        private void VisitService_EegFileChanged(object sender, EventArgs e)
        {
            ExamBegin = visitService.GetMultiExamInfoTrace().RecordingBegin;
            ExamEnd = visitService.GetMultiExamInfoTrace().RecordingEnd;
            Sections = visitService.SectionService.GetAllSections();
            Videos = visitService.VideoService.GetAllVideoInfos();
            Markers = visitService.EventService.GetAllEvents();
        }

        /// <summary>
        /// Each tick moves one full page, so the speed of reading is page length per timer period;
        /// a 10 s page with a 1000 ms period covers 10 s of recording per second.
        /// </summary>
        private void autoScrollTimer_Tick(object sender, EventArgs e)
        {
            TimerGlobals.PageSpeedWatch.Restart();

            if (IsInAutoScrollBackward)
            {
                // Backward stops when another page step would pass the start. Example: start 0 s,
                // 10 s page at 7 s gives -3 s, so scrolling stops and the page snaps to 0 s.
                if (PageBegin - PageLength < ExamBegin)
                {
                    // The timer is switched off before the flag is cleared and the final position
                    // is set, so the snap to the start is the last move of this run.
                    autoScrollTimer.IsEnabled = false;
                    IsInAutoScrollBackward = false;
                    PageBegin = ExamBegin;
                }
                else
                {
                    PageBegin -= PageLength;
                }
            }
            else if (IsInAutoScrollForward)
            {
                // Forward stops once the page is within two page lengths of the end. Example: end
                // 100 s, 10 s page: at 80 s the page steps to 90 s; on the next tick 90 > 80, so
                // scrolling stops and the page is placed at 90 s, the last full page.
                if (PageBegin > ExamEnd - TimeSpan.FromTicks(PageLength.Ticks * 2))
                {
                    autoScrollTimer.IsEnabled = false;
                    IsInAutoScrollForward = false;
                    PageBegin = ExamEnd - PageLength;
                }
                else
                {
                    PageBegin += PageLength;
                }
            }
        }

        /// <summary>
        /// Relative positions are applied as is and broadcast again through the PageBegin setter;
        /// absolute ones go through SetPageBegin, bounded and silent. Other message types are
        /// ignored.
        /// </summary>
        private void OnNavigationMessage(NavigationMessage message)
        {
            switch (message.MessageType)
            {
                case NavigationMessageType.SetRelativePageBegin:
                    PageBegin = message.PageBegin;
                    break;
                case NavigationMessageType.SetAbsolutePageBegin:
                    SetPageBegin(message.PageBegin);
                    break;
                case NavigationMessageType.SetPageLength:
                    PageLength = message.PageLength;
                    break;
            }
        }

        private void OnMarkingChanged(MarkingMessageType messageType)
        {
            Markers = visitService.EventService.GetAllEvents();
        }

        /// <summary>
        /// The message carries true while scrolling runs and false when it stops.
        /// </summary>
        private void StartStopAutoScroll(bool isEnabled)
        {
            autoScrollTimer.IsEnabled = isEnabled;

            Messenger.Default.Send(NavigationMessage.SetAutoScrollDisabled(windowId, isEnabled), windowId);
        }

        /// <summary>
        /// Maps the speed enum to a timer period from 5 ms up to 3000 ms; any value without its own
        /// case, wherever the default label sits, gets 1000 ms.
        /// </summary>
        private void SetAutoScrollTimerInterval(AutoScrollSpeedType value)
        {
            switch (value)
            {
                case AutoScrollSpeedType.Interval_intensevly_fast:
                    autoScrollTimer.Interval = TimeSpan.FromMilliseconds(5);
                    break;
                case AutoScrollSpeedType.Interval_veryfast:
                    autoScrollTimer.Interval = TimeSpan.FromMilliseconds(66);
                    break;
                case AutoScrollSpeedType.Interval_fast:
                    autoScrollTimer.Interval = TimeSpan.FromMilliseconds(100);
                    break;
                case AutoScrollSpeedType.Interval_slightlyfast:
                    autoScrollTimer.Interval = TimeSpan.FromMilliseconds(125);
                    break;
                case AutoScrollSpeedType.Interval_slow:
                    autoScrollTimer.Interval = TimeSpan.FromMilliseconds(166);
                    break;
                case AutoScrollSpeedType.Interval_veryslow:
                    autoScrollTimer.Interval = TimeSpan.FromMilliseconds(250);
                    break;
                case AutoScrollSpeedType.Interval_extremely_slow:
                    autoScrollTimer.Interval = TimeSpan.FromMilliseconds(500);
                    break;
                default:
                    autoScrollTimer.Interval = TimeSpan.FromMilliseconds(1000);
                    break;
                case AutoScrollSpeedType.Interval_secondsExtremlySlow:
                    autoScrollTimer.Interval = TimeSpan.FromMilliseconds(2000);
                    break;
                case AutoScrollSpeedType.Interval_3Seconds:
                    autoScrollTimer.Interval = TimeSpan.FromMilliseconds(3000);
                    break;
            }
        }

        /// <summary>
        /// The reference point is the middle of the page. Example: page 0–10 s has midpoint 5 s;
        /// with markers at 2 s, 5 s and 8 s the previous one is 2 s and the next is 8 s, and the
        /// marker exactly at 5 s matches neither.
        /// </summary>
        private EventMarker FindPreviousMarker()
        {
            if (Markers == null || Markers.Count == 0)
            {
                return null;
            }

            var halfPagePosition = PageBegin + TimeSpan.FromTicks(PageLength.Ticks / 2);
            // Sorting ascending and taking the last element returns the latest marker strictly
            // before the midpoint.
            var orderedMarkers = Markers.FindAll(m => m.Begin < halfPagePosition).OrderBy(m => m.Begin);

            return orderedMarkers.LastOrDefault();
        }

        private EventMarker FindNextMarker()
        {
            if (Markers == null || Markers.Count == 0)
            {
                return null;
            }

            var halfPagePosition = PageBegin + TimeSpan.FromTicks(PageLength.Ticks / 2);
            // Strictly after the midpoint; the first element of the ascending order is the nearest
            // one.
            var orderedMarkers = Markers.FindAll(m => m.Begin > halfPagePosition).OrderBy(m => m.Begin);

            return orderedMarkers.FirstOrDefault();
        }

        /// <summary>
        /// Values are clamped into range before use. The enum comparisons treat Interval_3Seconds
        /// as the lowest and Interval_intensevly_fast as the highest speed. The interval is limited
        /// to 1 h–24 h: a stored 30 min becomes 1 h and 48 h becomes 24 h, while 4 h is kept even
        /// though it is not an entry of the list.
        /// </summary>
        public void LoadEegSettings()
        {
            var settings = settingsService.GetSetting<EegSettings>();
            isLoadingSettings = true;
            if (settings.AutoScrollSpeed > AutoScrollSpeedType.Interval_intensevly_fast)
            {
                // Going through the AutoScrollSpeed setter here also sets the timer period; its
                // save call is skipped because isLoadingSettings is true.
                AutoScrollSpeed = AutoScrollSpeedType.Interval_intensevly_fast;
            }
            else if (settings.AutoScrollSpeed < AutoScrollSpeedType.Interval_3Seconds)
            {
                AutoScrollSpeed = AutoScrollSpeedType.Interval_3Seconds;
            }
            else
            {
                AutoScrollSpeed = settings.AutoScrollSpeed;
            }

            if (settings.TimebarOverviewInterval < OverviewIntervals.First())
            {
                TimebarOverviewInterval = OverviewIntervals.First();
            }
            else if (settings.TimebarOverviewInterval > OverviewIntervals.Last())
            {
                TimebarOverviewInterval = OverviewIntervals.Last();
            }
            else
            {
                TimebarOverviewInterval = settings.TimebarOverviewInterval;
            }

            // Cleared only after both properties are assigned, so neither assignment saves during
            // loading.
            isLoadingSettings = false;
        }

        /// <summary>
        /// Reads the current settings object and overwrites only the two fields owned here, so
        /// other EegSettings values are kept.
        /// </summary>
        private void SaveEegSettings()
        {
            if (isLoadingSettings)
            {
                return;
            }

            var eegSettings = settingsService.GetSetting<EegSettings>();
            eegSettings.AutoScrollSpeed = AutoScrollSpeed;
            eegSettings.TimebarOverviewInterval = TimebarOverviewInterval;
            settingsService.SetSetting(eegSettings);
        }

        /// <summary>
        /// Navigation shortcuts run only when the matching CanExecute allows them, so the keyboard
        /// follows the same limits as the buttons. The auto-scroll shortcuts toggle the direction
        /// flags directly, and the speed shortcuts call the command methods.
        /// </summary>
        private void OnShortcutMessage(ShortcutMessageType message)
        {
            switch (message)
            {
                case ShortcutMessageType.GotoExamBegin:
                    if (CanExecuteGotoExamBegin())
                    {
                        ExecuteGotoExamBegin();
                    }

                    break;
                case ShortcutMessageType.GotoExamEnd:
                    if (CanExecuteGotoExamEnd())
                    {
                        ExecuteGotoExamEnd();
                    }

                    break;
                case ShortcutMessageType.BackOnePage:
                    if (CanExecuteGotoPreviousPage())
                    {
                        ExecuteGotoPreviousPage();
                    }

                    break;
                case ShortcutMessageType.ForwardOnePage:
                    if (CanExecuteGotoNextPage())
                    {
                        ExecuteGotoNextPage();
                    }

                    break;
                case ShortcutMessageType.BackHalfPage:
                    if (CanExecuteBackwardHalfPage())
                    {
                        ExecuteBackwardHalfPage();
                    }

                    break;
                case ShortcutMessageType.ForwardHalfPage:
                    if (CanExecuteForwardHalfPage())
                    {
                        ExecuteForwardHalfPage();
                    }

                    break;
                case ShortcutMessageType.BackOneSecond:
                    if (CanExecuteBackwardOneSecond())
                    {
                        ExecuteBackwardOneSecond();
                    }

                    break;
                case ShortcutMessageType.ForwardOneSecond:
                    if (CanExecuteForwardOneSecond())
                    {
                        ExecuteForwardOneSecond();
                    }

                    break;
                case ShortcutMessageType.GotoPreviousEvent:
                    if (CanExecuteGotoPreviousEvent())
                    {
                        ExecuteGotoPreviousEvent();
                    }

                    break;
                case ShortcutMessageType.GotoNextEvent:
                    if (CanExecuteGotoNextEvent())
                    {
                        ExecuteGotoNextEvent();
                    }

                    break;
                case ShortcutMessageType.GotoPreviousInterval:
                    if (CanExecuteGotoPreviousInterval())
                    {
                        ExecuteGotoPreviousInterval();
                    }

                    break;
                case ShortcutMessageType.GotoNextInterval:
                    if (CanExecuteGotoNextInterval())
                    {
                        ExecuteGotoNextInterval();
                    }

                    break;
                case ShortcutMessageType.GotoTime:
                    // Mode 1 is passed to the dialog for the keyboard shortcut.
                    ExecuteCommandGotoTime(1);
                    break;
                case ShortcutMessageType.ToggleAutoScrollBackward:
                    IsInAutoScrollBackward = !IsInAutoScrollBackward;
                    break;
                case ShortcutMessageType.ToggleAutoScrollForward:
                    IsInAutoScrollForward = !IsInAutoScrollForward;
                    break;
                case ShortcutMessageType.IncreaseAutoScrollSpeed:
                    ExecuteCommandIncreaseAutoScrollSpeed();
                    break;
                case ShortcutMessageType.DecreaseAutoScrollSpeed:
                    ExecuteCommandDecreaseAutoScrollSpeed();
                    break;
            }
        }

        private void ExecuteGotoExamBegin()
        {
            PageBegin = ExamBegin;
        }

        /// <summary>
        /// Disabled only when the page already starts exactly at the recording start.
        /// </summary>
        private bool CanExecuteGotoExamBegin()
        {
            return PageBegin != ExamBegin;
        }

        private void ExecuteGotoExamEnd()
        {
            PageBegin = ExamEnd - PageLength;
        }

        /// <summary>
        /// When the whole recording fits in one page, ExamEnd - PageLength is at or before
        /// ExamBegin, so there is no separate end position and the command is disabled.
        /// </summary>
        private bool CanExecuteGotoExamEnd()
        {
            if (ExamEnd - ExamBegin <= PageLength)
            {
                return false;
            }

            return PageBegin != ExamEnd - PageLength;
        }

        /// <summary>
        /// Moves the overview by one whole interval and bounds it with CoerceValue between
        /// ExamBegin and ExamEnd - TimebarOverviewInterval, so the window never runs past either
        /// end.
        /// </summary>
        private void ExecuteGotoPreviousInterval()
        {
            var tmp = (OverviewBegin - TimebarOverviewInterval).CoerceValue(ExamBegin, ExamEnd - TimebarOverviewInterval);
            OverviewBegin = tmp;
        }

        /// <summary>
        /// Disabled when the interval is longer than the recording, as no valid overview start then
        /// exists.
        /// </summary>
        private bool CanExecuteGotoPreviousInterval()
        {
            if (TimebarOverviewInterval > ExamEnd - ExamBegin)
            {
                return false;
            }

            return OverviewBegin > ExamBegin;
        }

        /// <summary>
        /// Example: a 10 h recording with a 6 h interval at 0 h would move to 6 h, which is bounded
        /// to 4 h, the last start where the full interval still fits.
        /// </summary>
        private void ExecuteGotoNextInterval()
        {
            var tmp = (OverviewBegin + TimebarOverviewInterval).CoerceValue(ExamBegin, ExamEnd - TimebarOverviewInterval);
            OverviewBegin = tmp;
        }

        private bool CanExecuteGotoNextInterval()
        {
            if (TimebarOverviewInterval > ExamEnd - ExamBegin)
            {
                return false;
            }

            return OverviewBegin < ExamEnd - TimebarOverviewInterval;
        }

        /// <summary>
        /// A step that would cross the start lands exactly on ExamBegin instead. Example: start 0
        /// s, 10 s page at 4 s goes to 0 s, not -6 s.
        /// </summary>
        private void ExecuteGotoPreviousPage()
        {
            if (PageBegin - PageLength < ExamBegin)
            {
                PageBegin = ExamBegin;
            }
            else
            {
                PageBegin -= PageLength;
            }
        }

        private bool CanExecuteGotoPreviousPage()
        {
            return PageBegin > ExamBegin;
        }

        private void ExecuteGotoNextPage()
        {
            // A step past the last full page start lands on ExamEnd - PageLength. Example: end 100
            // s, 10 s page at 85 s would reach 95 s, so it stops at 90 s.
            if (PageBegin + PageLength > ExamEnd - PageLength)
            {
                PageBegin = ExamEnd - PageLength;
            }
            else
            {
                PageBegin += PageLength;
            }
        }

        private bool CanExecuteGotoNextPage()
        {
            return PageBegin < ExamEnd - PageLength;
        }

        /// <summary>
        /// Moves by half a page length; with a 10 s page at 3 s from the start the step of 5 s is
        /// cut to reach the start.
        /// </summary>
        private void ExecuteBackwardHalfPage()
        {
            var tmp = PageLength.Divide(2);
            if (PageBegin - tmp < ExamBegin)
            {
                PageBegin = ExamBegin;
            }
            else
            {
                PageBegin -= tmp;
            }
        }

        private bool CanExecuteBackwardHalfPage()
        {
            return PageBegin > ExamBegin;
        }

        private void ExecuteForwardHalfPage()
        {
            var tmp = PageLength.Divide(2);
            // Example: end 100 s, 10 s page at 87 s: 87 + 5 = 92 is past 90, so the page is set to
            // 90 s.
            if (PageBegin + tmp > ExamEnd - PageLength)
            {
                PageBegin = ExamEnd - PageLength;
            }
            else
            {
                PageBegin += tmp;
            }
        }

        private bool CanExecuteForwardHalfPage()
        {
            return PageBegin < ExamEnd - PageLength;
        }

        /// <summary>
        /// One-second step with the same snap to the start as the page moves.
        /// </summary>
        private void ExecuteBackwardOneSecond()
        {
            if (PageBegin - TimeSpan.FromSeconds(1) < ExamBegin)
            {
                PageBegin = ExamBegin;
            }
            else
            {
                PageBegin -= TimeSpan.FromSeconds(1);
            }
        }

        private bool CanExecuteBackwardOneSecond()
        {
            return PageBegin > ExamBegin;
        }

        private void ExecuteForwardOneSecond()
        {
            // Snaps to the last full page start when a one-second step would pass it.
            if (PageBegin + TimeSpan.FromSeconds(1) > ExamEnd - PageLength)
            {
                PageBegin = ExamEnd - PageLength;
            }
            else
            {
                PageBegin += TimeSpan.FromSeconds(1);
            }
        }

        private bool CanExecuteForwardOneSecond()
        {
            return PageBegin < ExamEnd - PageLength;
        }

        /// <summary>
        /// Does not move the page itself; it sends the marker's ID as the current event to the
        /// window, so whoever handles SetCurrentEvent does the positioning.
        /// </summary>
        private void ExecuteGotoPreviousEvent()
        {
            var current = FindPreviousMarker();

            if (current != null)
            {
                Messenger.Default.Send(NavigationMessage.SetCurrentEvent(windowId, current.ID), windowId);
            }
        }

        private bool CanExecuteGotoPreviousEvent()
        {
            // Needs a marker before the page middle and a page that does not already start at the
            // recording start.
            return FindPreviousMarker() != null && PageBegin > ExamBegin;
        }

        private void ExecuteGotoNextEvent()
        {
            var current = FindNextMarker();
            if (current != null)
            {
                Messenger.Default.Send(NavigationMessage.SetCurrentEvent(windowId, current.ID), windowId);
            }
        }

        private bool CanExecuteGotoNextEvent()
        {
            // Needs a marker after the page middle and a page that ends before the recording end.
            return FindNextMarker() != null && PageBegin + PageLength < ExamEnd;
        }

        /// <summary>
        /// The dialog model starts from the current recording bounds, page length and position; on
        /// OK the chosen position is bounded to ExamBegin through ExamEnd - PageLength and set
        /// through PageBegin, so it is broadcast. Cancel changes nothing.
        /// </summary>
        private void ExecuteCommandGotoTime(int mode)
        {
            var dialogModel = new GoToTimeDialogModel
            {
                Mode = mode,
                RecordingBegin = ExamBegin,
                RecordingEnd = ExamEnd,
                PageLength = PageLength,
                Position = PageBegin
            };

            var res = this.GetService<IDialogService>().ShowDialog(
                MessageButton.OKCancel,
                resMgr.GetString("MenuReviewNavigationGoToTime"),
                dialogModel);

            if (res == MessageResult.OK)
            {
                PageBegin = dialogModel.Position.CoerceValue(ExamBegin, ExamEnd - PageLength);
            }
        }

        /// <summary>
        /// Does nothing while auto-scroll is blocked. Lowers the speed one enum step toward
        /// Interval_3Seconds, the slowest; at that limit the speed stays, but the notice with the
        /// current speed is still shown.
        /// </summary>
        private void ExecuteCommandDecreaseAutoScrollSpeed()
        {
            if (IsAutoscrollDisabledByDuplicateAndLock)
            {
                return;
            }

            if (AutoScrollSpeed > AutoScrollSpeedType.Interval_3Seconds)
            {
                AutoScrollSpeed--;
            }

            // The speed name shown comes from resources keyed by the enum type name and the enum
            // member name.
            var message = $"{resMgr.GetString("StrMessageSpeed")}: {ResourceHelper.GetEnumString(resMgr, nameof(AutoScrollSpeedType), AutoScrollSpeed.ToString())}";

            ScreenTextMessage.SendScreenText(windowId, message, Colors.Blue, TimeSpan.FromSeconds(1), SystemSoundType.SimpleBeep);
        }

        /// <summary>
        /// Raises the speed one enum step up to Interval_intensevly_fast; the setter saves it and
        /// changes the timer period, and the notice is shown even when the speed is already at the
        /// limit.
        /// </summary>
        private void ExecuteCommandIncreaseAutoScrollSpeed()
        {
            if (IsAutoscrollDisabledByDuplicateAndLock)
            {
                return;
            }

            if (AutoScrollSpeed < AutoScrollSpeedType.Interval_intensevly_fast)
            {
                AutoScrollSpeed++;
            }

            var message = $"{resMgr.GetString("StrMessageSpeed")}: {ResourceHelper.GetEnumString(resMgr, nameof(AutoScrollSpeedType), AutoScrollSpeed.ToString())}";

            ScreenTextMessage.SendScreenText(windowId, message, Colors.Blue, TimeSpan.FromSeconds(1), SystemSoundType.SimpleBeep);
        }
    }
}
