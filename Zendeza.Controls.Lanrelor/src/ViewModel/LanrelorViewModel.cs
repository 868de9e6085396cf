/*
 * Drives a docked panel that hosts a detection control and turns its spike, spike burst and
 * seizure results into event markers. The control reports results through the three detection
 * commands. Each handler checks the cached LanrelorSetting, looks up the configured event
 * definition in the EegService chosen by serviceId, adds, extends or deletes a marker, and then
 * sends UpdateAnnotationsAndMarkers on the serviceId channel. Caret position is kept in step with
 * the window's SetPageBegin navigation messages in both directions. The panel starts closed:
 * LoadLanrelorLayout does nothing until IsClosed is false, and once loaded a timer commits the
 * event cache every five seconds until UnloadLanrelorLayout.
 */
using Common.Logging;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using DevExpress.Xpf.Docking;
using Zendeza.Controls.Core.Messages;
using Zendeza.Controls.Core.ViewModelContracts;
using Zendeza.Domain.Entities;
using Zendeza.EegReviewX.Services;
using Zendeza.Framework.Utility;
using Zendeza.Lanrelor.Common;
using Zendeza.Services.Dto;
using Zendeza.Services.Settings;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;

namespace Zendeza.Controls.Lanrelor.ViewModel
{
    public class LanrelorViewModel
        : ViewModelBase, IDockedLayoutPanel, IMVVMDockingProperties, IFinalizeMessenger
    {
        private static readonly ILog log = LogManager.GetLogger("filelogger");

        /// <summary>
        /// Runs at Background priority on the dispatcher of the creating thread; LoadLanrelorLayout
        /// starts it and UnloadLanrelorLayout stops it.
        /// </summary>
        private DispatcherTimer timerEventsCache;

        private readonly int windowId;
        private readonly int serviceId;
        /// <summary>
        /// Cached copy of the stored setting, replaced whenever LanrelorSettingChangedMessage
        /// arrives; each detection handler returns at once while it is null.
        /// </summary>
        private LanrelorSetting _setting;
        private readonly ISettingsService settingsService = IocServiceContainer.GetService<ISettingsService>();

        public string TargetName { get; set; }
        public string BindableName { get; set; }

        public string Caption
        {
            get => GetProperty(() => Caption);
            set => SetProperty(() => Caption, value);
        }

        public bool IsClosed
        {
            get => GetProperty(() => IsClosed);
            // The Closed event fires only when IsClosed changes to true, since SetProperty runs
            // the callback only on a real change.
            set { SetProperty(() => IsClosed, value, () => { if (value) OnClosed(); }); }
        }
        public event EventHandler Closed;

        private void OnClosed()
        {
            if (Closed != null)
                Closed(this, null);
        }

        /// <summary>
        /// Undoes the two registrations made in the constructor; the navigation registration uses
        /// windowId as its token, so it has to be removed with that same token.
        /// </summary>
        public void UnregisterMessages()
        {
            Messenger.Default.Unregister<NavigationMessage>(this, windowId, OnNavigationMessage);
            Messenger.Default.Unregister<LanrelorSettingChangedMessage>(this, OnLanrelorMessage);
        }

        public LanrelorViewModel(int windowId, int serviceId, object parentViewModel)
        {
            // Any exception is logged and swallowed, so a failure partway leaves the later fields,
            // such as the timer and the message registrations, unset.
            try
            {
                ((ISupportParentViewModel)this).ParentViewModel = parentViewModel;
                this.windowId = windowId;
                this.serviceId = serviceId;
                // Starts closed, so LoadLanrelorLayout and navigation messages are ignored until
                // IsClosed is set to false.
                IsClosed = true;
                _setting = settingsService.GetSetting<LanrelorSetting>();
                // Resolves the EegService registered under serviceId, the same key that the marker
                // update messages are sent on.
                multiExamService = IocServiceContainer.GetService<EegService>(this.serviceId);
                timerEventsCache = new DispatcherTimer(DispatcherPriority.Background);
                timerEventsCache.Interval = TimeSpan.FromSeconds(5);
                timerEventsCache.Tick += TimerEventsCache_Tick;
                // Registered with windowId as token, so only navigation messages sent for this
                // window reach OnNavigationMessage.
                Messenger.Default.Register<NavigationMessage>(this, this.windowId, OnNavigationMessage);
                Messenger.Default.Register<LanrelorSettingChangedMessage>(this, OnLanrelorMessage);
            }
            catch (Exception exc)
            {
                log.ErrorFormat("LanrelorViewModel CTOR failed: {0}", exc.ToString());
            }
        }

        public bool AnalysisRunning
        {
            get => GetProperty(() => AnalysisRunning);
            set { SetProperty(() => AnalysisRunning, value); }
        }

        public DateTime RecordingBegin
        {
            get => GetProperty(() => RecordingBegin);
            private set { SetProperty(() => RecordingBegin, value); }
        }

        public DateTime RecordingEnd
        {
            get => GetProperty(() => RecordingEnd);
            private set { SetProperty(() => RecordingEnd, value); }
        }

        public bool HideActiveXControl
        {
            get => GetProperty(() => HideActiveXControl);
            set { SetProperty(() => HideActiveXControl, value); }
        }

        public event EventHandler LanrelorViewClose;
        private void OnLanrelorViewClose()
        {
            if (LanrelorViewClose != null)
                LanrelorViewClose(this, null);
        }
        public void CloseLanrelorView()
        {
            OnLanrelorViewClose();
        }

        private EegService multiExamService;

        /// <summary>
        /// Does nothing while closed; otherwise starts the commit timer and loads the section list
        /// from the service.
        /// </summary>
        [Command]
        public void LoadLanrelorLayout()
        {
            if (IsClosed)
                return;
            timerEventsCache.Start();
            EegSectionInfos = multiExamService.GetEegSectionInfoList();
        }

        /// <summary>
        /// Each tick flushes the event service's cache, skipping silently if the service or its
        /// event service is missing.
        /// </summary>
        private void TimerEventsCache_Tick(object sender, EventArgs e)
        {
            if (multiExamService == null) return;
            if (multiExamService.EventService == null) return;
            multiExamService.EventService.CommitCache();
        }

        [Command]
        public void UnloadLanrelorLayout()
        {
            timerEventsCache.Stop();
        }

        /// <summary>
        /// Each command here is created on first access, and the same instance is returned
        /// afterwards.
        /// </summary>
        DelegateCommand<Zendeza.Lanrelor.Common.InstantEventArgs> commandSpikeDetected;
        public DelegateCommand<Zendeza.Lanrelor.Common.InstantEventArgs> CommandSpikeDetected
        {
            get
            {
                if (commandSpikeDetected == null)
                    commandSpikeDetected = new DelegateCommand<Zendeza.Lanrelor.Common.InstantEventArgs>((value) => view_SpikeDetectionEventChanged(value));
                return commandSpikeDetected;
            }
        }


        /// <summary>
        /// Handles one spike being added or removed. Nothing happens unless spike detection is
        /// enabled, a spike event definition is set, and the text names an active electrode.
        /// </summary>
        private void view_SpikeDetectionEventChanged(InstantEventArgs e)
        {
            if (_setting == null)
                return;

            if (!_setting.SpikeDetectionEnabled)
                return;

            // The label is the part before the first '-' in the second space-separated word: for a
            // text of "S Fp1-F3" it is "Fp1". A text with no space throws IndexOutOfRangeException
            // here.
            var splittedTextInfo = e.Text.Split(' ');
            var lbl = splittedTextInfo[1].Split('-')[0];
            // Matches the label against either input of each active electrode and takes the first
            // match; with no match the spike is dropped.
            var electrode = multiExamService.ConnectService.GetConnect().ActiveElectrodes.Find(t => t.NotInvertingInputLabel == lbl || t.InvertingInputLabel == lbl);
            if (electrode == null)
                return;

            if (_setting.SpikeEventDefinitionID == Guid.Empty)
                return;
            EventMarkerDefinition eventSelected = multiExamService.EventService.GetEventDefinition(_setting.SpikeEventDefinitionID.ToString());
            // An existing marker counts as the same spike when both its begin and its text equal
            // the reported ones, so repeated reports add only one marker.
            EventMarker theEvent = multiExamService.EventService.GetAllEvents(eventSelected.ID.ToString()).Find(m => m.Begin == e.Start && m.Text == e.Text);
            if (e.WasAdded)
            {
                if (theEvent == null)
                {
                    theEvent = new EventMarker()
                    {
                        ID = Guid.NewGuid(),
                        EventDefinition = eventSelected,
                        IsExternal = true,
                        Begin = e.Start,
                        End = e.Start,
                        Text = e.Text,
                        CreatedBy = "Lanrelor",
                        CreatedDate = DateTime.Now,
                        UpdatedBy = "Lanrelor",
                        UpdatedDate = DateTime.Now,
                        DerivationLabel = "",
                        InvNotInvElectrodeIDs = new Tuple<long, long>(-1, -1),
                        Value = 0,
                        ExtraText = "",
                        ExtraValue = 0.0d
                    };

                    // The electrode ID goes in the first slot with 0 in the second, replacing the
                    // (-1, -1) set above.
                    if (electrode != null)
                        theEvent.InvNotInvElectrodeIDs = new Tuple<long, long>(electrode.ID, 0);
                    multiExamService.EventService.AddExternalEvent(theEvent);
                }

            }
            else
            {
                // Removal goes through DeleteEventOnCache here, while the interval handlers use
                // DeleteEvent.
                if (theEvent != null)
                    multiExamService.EventService.DeleteEventOnCache(theEvent);
            }

            // Sent after every call that gets this far, even when no marker was added or removed.
            Messenger.Default.Send(MarkingMessageType.UpdateAnnotationsAndMarkers, serviceId);
        }

        DelegateCommand<Zendeza.Lanrelor.Common.IntervalEventArgs> commandSeizureDetected;
        public DelegateCommand<Zendeza.Lanrelor.Common.IntervalEventArgs> CommandSeizureDetected
        {
            get
            {
                if (commandSeizureDetected == null)
                    commandSeizureDetected = new DelegateCommand<Zendeza.Lanrelor.Common.IntervalEventArgs>((value) => view_SeizureDetectionEventChanged(value));
                return commandSeizureDetected;
            }
        }

        /// <summary>
        /// Handles a seizure interval being added or removed, merging it into an overlapping marker
        /// of the configured seizure definition when one exists.
        /// </summary>
        private void view_SeizureDetectionEventChanged(Zendeza.Lanrelor.Common.IntervalEventArgs e)
        {
            if (_setting == null)
                return;
            if (!_setting.SeizureDetectionEnabled || _setting.SeizureEventDefinitionID == Guid.Empty)
                return;

            EventMarkerDefinition eventSelected = multiExamService.EventService.GetEventDefinition(_setting.SeizureEventDefinitionID.ToString());
            var eventsAlreadyExist = multiExamService.EventService.GetAllEvents(eventSelected.ID.ToString());
            EventMarker theEvent = null;

            // Each existing marker is checked against the new interval [b, d]. Markers that do not
            // overlap are left alone, and theEvent ends up as the last overlapping marker in list
            // order.
            foreach (var m in eventsAlreadyExist)
            {
                var b = e.Start;
                var d = b + e.Duration;

                // Case 1, the new interval covers the marker: the marker is widened to b and d.
                if (b < m.Begin && d >= m.End)
                {
                    theEvent = m;
                    theEvent.Begin = b;
                    theEvent.End = d;
                }

                // Case 2, the new interval starts earlier and ends inside the marker: only Begin
                // moves back to b.
                if (b < m.Begin && b < m.End && d >= m.Begin && d < m.End)
                {
                    theEvent = m;
                    theEvent.Begin = b;
                }

                // Case 3, the new interval lies within the marker: the marker is reused unchanged.
                if (b >= m.Begin && d <= m.End)
                {
                    theEvent = m;
                }

                // Case 4, the new interval starts inside the marker and ends later: End moves to
                // d. For a marker from 10:00:00 to 10:00:30 and a detection at 10:00:20 lasting 20
                // seconds, d is 10:00:40 and the marker becomes 10:00:00 to 10:00:40.
                if (b >= m.Begin && b <= m.End && d > m.End)
                {
                    theEvent = m;
                    theEvent.End = d;
                }
            }

            // Every overlapping marker has already been changed in place by the loop, whether the
            // interval is being added or removed.
            if (e.WasAdded)
            {
                if (theEvent != null)
                {
                    // The merged marker is passed as both arguments to UpdateEvent.
                    multiExamService.EventService.UpdateEvent(theEvent, theEvent);
                }
                else
                {
                    // With no overlap, a new marker spans the whole interval and takes its text
                    // from the definition's description.
                    theEvent = new EventMarker()
                    {
                        ID = Guid.NewGuid(),
                        EventDefinition = eventSelected,
                        IsExternal = true,
                        Begin = e.Start,
                        End = e.Start + e.Duration,
                        Text = eventSelected.UserSetting.Description,
                        CreatedBy = "Lanrelor",
                        CreatedDate = DateTime.Now,
                        UpdatedBy = "Lanrelor",
                        UpdatedDate = DateTime.Now,
                        DerivationLabel = "",
                        InvNotInvElectrodeIDs = new Tuple<long, long>(-1, -1),
                        Value = 0,
                        ExtraText = "",
                        ExtraValue = 0.0d
                    };

                    multiExamService.EventService.AddExternalEvent(theEvent);
                }

            }
            else
            {
                // Removal deletes the last overlapping marker as a whole, not only the reported
                // interval.
                if (theEvent != null)
                    multiExamService.EventService.DeleteEvent(theEvent);
            }

            Messenger.Default.Send(MarkingMessageType.UpdateAnnotationsAndMarkers, serviceId);
        }

        DelegateCommand<Zendeza.Lanrelor.Common.IntervalEventArgs> commandSpikeBurstDetected;
        public DelegateCommand<Zendeza.Lanrelor.Common.IntervalEventArgs> CommandSpikeBurstDetected
        {
            get
            {
                if (commandSpikeBurstDetected == null)
                    commandSpikeBurstDetected = new DelegateCommand<Zendeza.Lanrelor.Common.IntervalEventArgs>((value) => view_SpikeBurstEventChanged(value));
                return commandSpikeBurstDetected;
            }
        }

        /// <summary>
        /// Follows the same merge, add and delete steps as the seizure handler, using the spike
        /// burst switch and event definition instead.
        /// </summary>
        private void view_SpikeBurstEventChanged(Zendeza.Lanrelor.Common.IntervalEventArgs e)
        {
            if (_setting == null)
                return;
            if (!_setting.SpikeBurstDetectionEnabled || _setting.SpikeBurstDetectionEventDefinitionID == Guid.Empty)
                return;

            EventMarkerDefinition eventSelected = multiExamService.EventService.GetEventDefinition(_setting.SpikeBurstDetectionEventDefinitionID.ToString());
            var eventsAlreadyExist = multiExamService.EventService.GetAllEvents(eventSelected.ID.ToString());
            EventMarker theEvent = null;

            foreach (var m in eventsAlreadyExist)
            {
                var b = e.Start;
                var d = b + e.Duration;

                if (b < m.Begin && d >= m.End)
                {
                    theEvent = m;
                    theEvent.Begin = b;
                    theEvent.End = d;
                }

                if (b < m.Begin && b < m.End && d >= m.Begin && d < m.End)
                {
                    theEvent = m;
                    theEvent.Begin = b;
                }

                if (b >= m.Begin && d <= m.End)
                {
                    theEvent = m;
                }

                if (b >= m.Begin && b <= m.End && d > m.End)
                {
                    theEvent = m;
                    theEvent.End = d;
                }
            }

            if (e.WasAdded)
            {
                if (theEvent != null)
                {
                    multiExamService.EventService.UpdateEvent(theEvent, theEvent);
                }
                else
                {
                    theEvent = new EventMarker()
                    {
                        ID = Guid.NewGuid(),
                        EventDefinition = eventSelected,
                        IsExternal = true,
                        Begin = e.Start,
                        End = e.Start + e.Duration,
                        Text = eventSelected.UserSetting.Description,
                        CreatedBy = "Lanrelor",
                        CreatedDate = DateTime.Now,
                        UpdatedBy = "Lanrelor",
                        UpdatedDate = DateTime.Now,
                        DerivationLabel = "",
                        InvNotInvElectrodeIDs = new Tuple<long, long>(-1, -1),
                        Value = 0,
                        ExtraText = "",
                        ExtraValue = 0.0d
                    };

                    multiExamService.EventService.AddExternalEvent(theEvent);
                }

            }
            else
            {
                if (theEvent != null)
                    multiExamService.EventService.DeleteEvent(theEvent);
            }

            Messenger.Default.Send(MarkingMessageType.UpdateAnnotationsAndMarkers, serviceId);
        }

        public void SetActivexControlHidden(bool hidden)
        {
            HideActiveXControl = hidden;
        }

        DelegateCommand<string> commandSpikeDetectionFailed;
        public DelegateCommand<string> CommandSpikeDetectionFailed
        {
            get
            {
                if (commandSpikeDetectionFailed == null)
                    commandSpikeDetectionFailed = new DelegateCommand<string>((value) => view_OnSpikeDetectionFailed(value));
                return commandSpikeDetectionFailed;
            }
        }

        /// <summary>
        /// Shows a three-second on-screen notice in this window; the text passed by the control is
        /// not used.
        /// </summary>
        private void view_OnSpikeDetectionFailed(string obj)
        {
            ScreenTextMessage.SendScreenText(
                this.windowId,
                "Spike Detection Failed",
                Colors.Blue,
                TimeSpan.FromSeconds(3));
        }

        /// <summary>
        /// Set while an incoming navigation position is applied, so the CaretPosition setter does
        /// not send it back as a new message.
        /// </summary>
        private bool disableEvents =false;
        public DateTime CaretPosition
        {
            get => GetProperty(() => CaretPosition);
            // When the value changes and disableEvents is false, sends SetPageBegin for this
            // window; setting the same value sends nothing.
            set { SetProperty(() => CaretPosition, value, () => { if(disableEvents==false) Messenger.Default.Send(NavigationMessage.SetPageBegin(this.windowId, value), this.windowId); }); }
        }
        /// <summary>
        /// Applies a position from a navigation message without echoing it; the finally block
        /// clears the flag even if a change handler throws.
        /// </summary>
        private void SetCaretPosition(DateTime value)
        {
            try
            {
                disableEvents = true;
                CaretPosition = value;
            }
            finally
            {
                disableEvents = false;
            }
        }


        public List<EegSectionInfo> EegSectionInfos
        {
            get => GetProperty(() => EegSectionInfos);
            set { SetProperty(() => EegSectionInfos, value); }
        }

        /// <summary>
        /// Ignored while closed; only SetPageBegin messages for this window move the caret.
        /// </summary>
        void OnNavigationMessage(NavigationMessage message)
        {
            if (IsClosed)
                return;
            if (message.MessageType == NavigationMessageType.SetPageBegin && message.WindowId == windowId)
                SetCaretPosition(message.PageBegin);
        }
        /// <summary>
        /// Reloads the whole setting, so the handlers pick up switch and definition changes on
        /// their next call.
        /// </summary>
        private void OnLanrelorMessage(LanrelorSettingChangedMessage obj)
        {
            _setting = settingsService.GetSetting<LanrelorSetting>();
        }
    }
}
