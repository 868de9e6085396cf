namespace Zendeza.Controls.EventManagement.ViewModel
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Resources;

    using DevExpress.Mvvm;
    using DevExpress.Xpf.Docking;

    using Zendeza.Controls.Core.Messages;
    using Zendeza.Controls.Core.Objects;
    using Zendeza.Controls.Core.ViewModelContracts;
    using Zendeza.Domain.ComplexTypes;
    using Zendeza.Domain.Entities;
    using Zendeza.EegReviewX.Services;
    using Zendeza.Framework.Utility;
    using Zendeza.Infrastructure.EegCommon.Events;
    using Zendeza.Services.Settings;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>Provides entire event management data.</summary>
    public sealed class EventViewModel : ViewModelBase, IMVVMDockingProperties, IDockedLayoutPanel, IDockedPanel, IFinalizeMessenger
    {
        // Const section.
        /// <summary>Control name.</summary>
        private const string controlName = "EventView";

        // Fields section.
        /// <summary>Application settings service.</summary>
        private readonly ISettingsService settingsService = IocServiceContainer.GetService<ISettingsService>();

        /// <summary>Resource manager.</summary>
        private readonly ResourceManager resMgr = ResourceHelper.GetResourceManagerFromAssembly(Assembly.GetExecutingAssembly());

        /// <summary>Window ID.</summary>
        private readonly int windowId;

        /// <summary>Service ID.</summary>
        private readonly int serviceId;

        /// <summary>Visit service.</summary>
        private readonly EegService visitService;

        // Backing fields section.
        /// <summary>Command MarkerDelete().</summary>
        private DelegateCommand<List<Guid>> commandMarkerDelete;

        /// <summary>Command MarkerUpdate().</summary>
        private DelegateCommand commandMarkerUpdate;

        /// <summary>Command SelectedEvent(Guid).</summary>
        private DelegateCommand<Guid> commandSelectedEvent;

        /// <summary>Command SaveLayout().</summary>
        private DelegateCommand commandSaveLayout;

        // Constructor section.
        /// <summary>Initializes a new instance of the EventViewModel class.</summary>
        /// <param name="windowId">Window ID</param>
        /// <param name="serviceId">Service ID</param>
        [SuppressMessage("Microsoft.Maintainability", "CA1506", Justification = "Null")]
        public EventViewModel(int windowId, int serviceId)
        {
            this.windowId = windowId;
            this.serviceId = serviceId;

            // Set view layout.
            this.ControlLayout = this.settingsService.GetControlLayout(controlName);

            // Get visit service.
            this.visitService = IocServiceContainer.GetService<EegService>(this.serviceId);

            // Subscribe to data media changes.
            this.visitService.EegFileChanged += this.VisitService_EegFileChanged;
            this.visitService.EventFileChanged += this.VisitService_EventFileChanged;

            // Get multiexam info trace
            MultiExamInfoTrace multiExamInfoTrace = this.visitService.GetMultiExamInfoTrace();

            // Set all visit recording start, end.
            this.ExamBegin = multiExamInfoTrace.RecordingBegin;
            this.ExamEnd = multiExamInfoTrace.RecordingEnd;

            // Set editing flag
            this.IsEnabledEditing = !multiExamInfoTrace.IsReadOnly;

            Montage currentMontage = this.visitService.GetMontageService(windowId).GetMontage(this.settingsService.GetCurrentMontageId());

            if (currentMontage != null)
            {
                this.MontageLines = currentMontage.MontageLines;
            }

            // Subscribe to events from navigation panel.
            Messenger.Default.Register<NavigationMessage>(this, this.windowId, this.OnNavigationChanged);

            // Subscribe to events from marking.
            Messenger.Default.Register<MarkingMessageType>(this, this.serviceId, this.OnMarkingChanged);

            Messenger.Default.Register<MontageMessage>(this, this.windowId, this.OnMontageMessage);
            
            // Get markers.
            this.EventMarkerDefinitions = this.visitService.EventService.GetAllEventDefinitions();
            this.LoadMarkers();
        }

        /// <summary>Occurs when view model is closed.</summary>
        public event EventHandler Closed;

        /// <summary>Gets or sets target docking name.</summary>
        public string TargetName { get; set; }

        /// <summary>Gets or sets bindable name.</summary>
        public string BindableName { get; set; }

        /// <summary>Gets or sets panel caption.</summary>
        public string Caption
        {
            get
            {
                return this.GetProperty(() => this.Caption);
            }

            set
            {
                this.SetProperty(() => this.Caption, value);
            }
        }

        /// <summary>Gets or sets a value indicating whether view model is closed.</summary>
        public bool IsClosed
        {
            get
            {
                return this.GetProperty(() => this.IsClosed);
            }

            set
            {
                this.SetProperty(() => this.IsClosed, value, () =>
                {
                    if (value)
                    {
                        this.OnClosed();
                    }
                });
            }
        }

        // IFinalizeMessenger section.
        /// <summary>Unregister all messages</summary>
        public void UnregisterMessages()
        {
            Messenger.Default.Unregister<MarkingMessageType>(this, this.serviceId, this.OnMarkingChanged);
            Messenger.Default.Unregister<NavigationMessage>(this, this.windowId, this.OnNavigationChanged);
            Messenger.Default.Unregister<MontageMessage>(this, this.windowId, this.OnMontageMessage);
        }

        // Public methods section.
        /// <summary>Synchronizes view with another component data.</summary>
        /// <param name="pageBegin">EEG window beginning.</param>
        /// <param name="pageLength">EEG window length.</param>
        public void Synchronize(DateTime pageBegin, TimeSpan pageLength)
        {
            this.PageBegin = pageBegin;
            this.PageLength = pageLength;
            this.EventMarkerDefinitions = this.visitService.EventService.GetAllEventDefinitions();
            this.LoadMarkers();
        }

        // Backing fields properties section.
        /// <summary>Gets or sets currently loaded view layout data.</summary>
        public MemoryStream ControlLayout
        {
            get
            {
                return this.GetProperty(() => this.ControlLayout);
            }

            set
            {
                this.SetProperty(() => this.ControlLayout, value);
            }
        }

        /// <summary>Gets or sets command MarkerUpdate parameter.</summary>
        public object CommandMarkerParameter
        {
            get
            {
                return this.GetProperty(() => this.CommandMarkerParameter);
            }

            set
            {
                this.SetProperty(() => this.CommandMarkerParameter, value);
            }
        }

        /// <summary>Check for trace review completetion.</summary>
        /// <returns>True if whole exam review is completed, false if not.</returns>
        private bool CheckForTraceReviewCompleted()
        {
            // If the whole exam is marked as read, return true, o.t. return false.
            EventMarker calibration =
                this.visitService.EventService.GetAllEvents(EventMarkerDefinitionGuids.Read).Where(
                c => c.Begin == this.ExamBegin && c.End == this.ExamEnd).
                FirstOrDefault();

            if (calibration != null)
            {
                return true;
            }

            return false;
        }

        /// <summary>Gets command MarkerDelete() for deletion of specified markers.</summary>
        public DelegateCommand<List<Guid>> CommandMarkerDelete
        {
            get
            {
                if (this.commandMarkerDelete == null)
                {
                    this.commandMarkerDelete = new DelegateCommand<List<Guid>>(
                        eventsToDeleteListId =>
                        {
                            List<EventMarker> toDelete;
                            List<EventMarker> allEvents;

                            allEvents = this.visitService.EventService.GetAllEvents();
                            toDelete = allEvents.FindAll(evt => evt.ID.In(eventsToDeleteListId.ToArray()));
                            if (toDelete.Count() != 0)
                            {
                                this.visitService.EventService.DeleteEvents(toDelete);
                            }

                            Messenger.Default.Send(MarkingMessageType.Changed, this.serviceId);
                        },
                        parameter => true);
                }

                return this.commandMarkerDelete;
            }
        }

        /// <summary>Gets command MarkerUpdate() for updating currently loaded marker.</summary>
        public DelegateCommand CommandMarkerUpdate
        {
            get
            {
                if (this.commandMarkerUpdate == null)
                {
                    this.commandMarkerUpdate = new DelegateCommand(() =>
                    {
                        if (this.CommandMarkerParameter is Marker toUpdate)
                        {
                            EventMarker toUpdateMarker =
                            this.visitService.EventService.GetAllEvents().Find(evt => evt.ID == toUpdate.ID);

                            if (toUpdateMarker != null)
                            {
                                EventMarker newEventMarker = new EventMarker(toUpdateMarker);
                                newEventMarker.Begin = toUpdate.Begin;
                                newEventMarker.End = toUpdate.End;
                                newEventMarker.Text = toUpdate.Text;
                                newEventMarker.Value = toUpdate.Value;
                                newEventMarker.ExtraValue = toUpdate.ExtraValue;
                                newEventMarker.ExtraText = toUpdate.ExtraText;
                                newEventMarker.IsExternal = toUpdate.IsExternal;
                                this.visitService.EventService.UpdateEvent(newEventMarker, toUpdateMarker);
                            }

                            Messenger.Default.Send(MarkingMessageType.Changed, this.serviceId);
                        }
                    },
                    () => true);
                }

                return this.commandMarkerUpdate;
            }
        }

        /// <summary>Gets or sets markers data (used for grid display).</summary>
        public List<EventMarker> Markers
        {
            get
            {
                return this.GetProperty(() => this.Markers);
            }

            set
            {
                this.SetProperty(() => this.Markers, value);
            }
        }

        /// <summary>Gets or sets marker definition data (used for marker categorization).</summary>
        public List<EventMarkerDefinition> EventMarkerDefinitions
        {
            get
            {
                return this.GetProperty(() => this.EventMarkerDefinitions);
            }

            set
            {
                this.SetProperty(() => this.EventMarkerDefinitions, value, () =>
                {
                    if (value != null)
                    {
                        this.LoadMarkers();
                    }
                });
            }
        }

        /// <summary>Gets or sets EEG window beginning.</summary>
        public DateTime PageBegin
        {
            get
            {
                return this.GetProperty(() => this.PageBegin);
            }

            set
            {
                this.SetProperty(() => this.PageBegin, value);
            }
        }

        /// <summary>Gets or sets EEG window length.</summary>
        public TimeSpan PageLength
        {
            get
            {
                return this.GetProperty(() => this.PageLength);
            }

            set
            {
                this.SetProperty(() => this.PageLength, value);
            }
        }

        /// <summary>Gets or sets visit beginning.</summary>
        public DateTime ExamBegin
        {
            get
            {
                return this.GetProperty(() => this.ExamBegin);
            }

            set
            {
                this.SetProperty(() => this.ExamBegin, value);
            }
        }

        /// <summary>Gets or sets visit end.</summary>
        /// <value>Trace end.</value>
        public DateTime ExamEnd
        {
            get
            {
                return this.GetProperty(() => this.ExamEnd);
            }

            set
            {
                this.SetProperty(() => this.ExamEnd, value);
            }
        }

        /// <summary>Gets or sets binding for showing marker grid filter panel.</summary>
        public bool ShowSearchPanel
        {
            get
            {
                return this.GetProperty(() => this.ShowSearchPanel);
            }

            set
            {
                this.SetProperty(() => this.ShowSearchPanel, value);
            }
        }

        /// <summary>Gets or sets montage with loaded montage lines content.</summary>
        public List<MontageLine> MontageLines
        {
            get
            {
                return this.GetProperty(() => this.MontageLines);
            }

            set
            {
                this.SetProperty(() => this.MontageLines, value);
            }
        }

        /// <summary>Gets or sets flag for enabling/disabling editing of the events.</summary>
        /// <value>Is read only flag.</value>
        public bool IsEnabledEditing
        {
            get
            {
                return this.GetProperty(() => this.IsEnabledEditing);
            }

            set
            {
                this.SetProperty(() => this.IsEnabledEditing, value);
            }
        }

        // Commands section.
        /// <summary>Gets command which synchronizes and navigates to specified event.</summary>
        public DelegateCommand<Guid> CommandSelectedEvent
        {
            get
            {
                if (this.commandSelectedEvent == null)
                {
                    this.commandSelectedEvent = new DelegateCommand<Guid>(eventId =>
                    {
                        // Send message for synchronization and navigation.
                        Messenger.Default.Send(NavigationMessage.SetCurrentEvent(this.windowId, eventId), this.windowId);
                    },
                    parameter => true);
                }

                return this.commandSelectedEvent;
            }
        }

        /// <summary>Gets command that saves currently loaded layout.</summary>
        public DelegateCommand CommandSaveLayout
        {
            get
            {
                if (this.commandSaveLayout == null)
                {
                    this.commandSaveLayout =
                        new DelegateCommand(() => this.settingsService.SetControlLayout(this.ControlLayout, controlName), () => true);
                }

                return this.commandSaveLayout;
            }
        }

        // Private event invocators section.
        /// <summary>When view model is closed, execute close event.</summary>
        private void OnClosed()
        {
            if (this.Closed != null)
            {
                this.Closed(this, null);
            }
        }

        // Message methods section.
        /// <summary>Executes when watch montage has changed.</summary>
        /// <param name="message">Received montage message.</param>
        private void OnMontageMessage(MontageMessage message)
        {
            switch (message.MessageType)
            {
                case MontageMessageType.ChangedAll:
                    this.MontageLines = message.MontageLines;
                    break;
            }
        }

        /// <summary>Executes when marker data has changed.</summary>
        /// <param name="message">Received marking message.</param>
        private void OnMarkingChanged(MarkingMessageType message)
        {
            switch (message)
            {
                case MarkingMessageType.Changed:
                    if (!this.IsClosed)
                    {
                        this.LoadMarkers();
                    }

                    break;

                case MarkingMessageType.SettingsChanged:
                    this.EventMarkerDefinitions = this.visitService.EventService.GetAllEventDefinitions();

                    break;
            }
        }

        /// <summary>Executes when navigation controls changes page and/or length of page.</summary>
        /// <param name="message">Received navigation message.</param>
        [SuppressMessage("Microsoft.Maintainability", "CA1502", Justification = "Null")]
        private void OnNavigationChanged(NavigationMessage message)
        {
            if (this.IsClosed)
            {
                return;
            }

            switch (message.MessageType)
            {
                case NavigationMessageType.SelectPageRelativeToBegin:
                    this.PageBegin = message.PageBegin;

                    break;

                case NavigationMessageType.SelectPageRelativeToEnd:
                    this.PageBegin = message.PageBegin;
                    break;

                // Synchronize with page length.
                case NavigationMessageType.SetPageLength:
                    this.PageLength = message.PageLength;

                    break;
            }
        }

        /// <summary>Loads markers from media.</summary>
        private void LoadMarkers()
        {
            this.Markers = this.visitService.EventService.GetAllEvents();
            this.Caption = string.Format("{0} ({1} {2})", this.resMgr.GetString("StrCaptionPanelEvents"), this.Markers == null ? 0 : this.Markers.Count, this.resMgr.GetString("StrItems"));
        }

        /// <summary>Executes when event file is changed, reloads markers.</summary>
        /// <param name="sender">Message sender.</param>
        /// <param name="e">Arguments - no arguments.</param>
        private void VisitService_EventFileChanged(object sender, EventArgs e)
        {
            this.LoadMarkers();
        }

        /// <summary>Executes when EEG file is changed, reloads recording bounds and markers.</summary>
        /// <param name="sender">Message sender.</param>
        /// <param name="e">Arguments - no arguments.</param>
        private void VisitService_EegFileChanged(object sender, EventArgs e)
        {
            MultiExamInfoTrace multiExamInfoTrace = this.visitService.GetMultiExamInfoTrace();

            // Set all visit recording start, end.
            this.ExamBegin = multiExamInfoTrace.RecordingBegin;
            this.ExamEnd = multiExamInfoTrace.RecordingEnd;

            this.LoadMarkers();
        }
    }
}
