/*
 * Drives one EEG review window: it builds the child panel view models against one EegService
 * resolved by ServiceId, keeps each panel's open state in IsActive flags that the ribbon binds to,
 * and exposes commands for help, dialogs, reduction, reports, screen capture and window tiling.
 * The constructor runs in a fixed order (service lookup, visit and file info, child view models,
 * messenger registration), because each later step reads what an earlier one set. Traffic to other
 * windows goes through Messenger.Default with WindowId or ServiceId as the token, so only
 * listeners for the same window or the same recording react. On load the window restores its dock
 * and ribbon layouts. On closing it asks about a running analyser, and after it has closed it
 * saves settings, sends the visit context back and unregisters every channel, its children's
 * included.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Collections.ObjectModel;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using DevExpress.Mvvm;
using Zendeza.Controls.Core.Messages;
using Zendeza.Controls.Core.ServiceContracts;
using Zendeza.Controls.Core.ViewModelContracts;
using Zendeza.Controls.Core.Types;
using Zendeza.Controls.EegAnalyser.ViewModel;
using Zendeza.Controls.Export.ViewModel;
using Zendeza.Controls.EventManagement.ViewModel;
using Zendeza.Controls.Map.ViewModel;
using Zendeza.Controls.Measure.ViewModel;
using Zendeza.Controls.MontageManagement.ViewModel;
using Zendeza.Controls.Lanrelor.ViewModel;
using Zendeza.Controls.Printing.ViewModel;
using Zendeza.Controls.Shortcuts.Messages;
using Zendeza.Controls.Shortcuts.ViewModel;
using Zendeza.EegReviewX.DialogModel;
using Zendeza.EegReviewX.Messages;
using Zendeza.EegReviewX.Objects;
using Zendeza.EegReviewX.Services;
using Zendeza.EegReviewX.ServiceContracts;
using Zendeza.Framework.Utility;
using Zendeza.Controls.Settings.ViewModel;
using Zendeza.Controls.Video.ViewModel;
using Zendeza.Domain.ComplexTypes;
using Zendeza.Domain.Entities;
using Zendeza.Domain.Types;
using Zendeza.Framework.BqCommunication.DataContract;
using Zendeza.Framework.BqCommunication.EventArguments;
using Zendeza.Infrastructure.EegCommon;
using Zendeza.Infrastructure.Reduction;
using Zendeza.Services.Settings;
using Zendeza.Framework.Reduction;
using Zendeza.Service.ScreenCapture;
using Zendeza.Services.Settings.Objects;
using Common.Logging;
using CommunityToolkit.Mvvm.DependencyInjection;

namespace Zendeza.EegReviewX.ViewModel
{
    /// <summary>
    /// Implementing IFinalizeMessenger lets an owner call UnregisterMessages here, which in turn
    /// forwards the call to every child in embeddedViewmodelCollection that implements the same
    /// interface.
    /// </summary>
    internal class WindowEegModel :
        ViewModelBase, IFinalizeMessenger, IAnonymizable
    {
        #region Logging
        /// <summary>
        /// One static logger shared by every window instance, fetched by the name "filelogger", so
        /// its output goes wherever the logging configuration routes that name.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger("filelogger");
        #endregion

        #region Reference objects
        /// <summary>
        /// Resolved by the field initializer before the constructor body runs. The settings it
        /// reads and writes are shared by all windows, so the montage, matrix and protocol ids
        /// saved in DisposeWindow come from whichever window closes last.
        /// </summary>
        private readonly ISettingsService settingsService = IocServiceContainer.GetService<ISettingsService>();
        /// <summary>
        /// Assigned once in the constructor from the container under ServiceId and used for file
        /// info, events, the analyser and the visit context for the whole life of the window.
        /// </summary>
        private readonly EegService eegService;
        #endregion

        /// <summary>
        /// Localized captions and messages for this window come from the resource tables of the
        /// executing assembly, looked up by key.
        /// </summary>
        private readonly ResourceManager resMgr = ResourceHelper.GetResourceManagerFromAssembly(Assembly.GetExecutingAssembly());

        #region Fields
        private DelegateCommand commandWindowLoaded;
        private DelegateCommand<CancelEventArgs> commandWindowClosing;
        private DelegateCommand commandWindowActivated;
        private DelegateCommand commandWindowClosed;
        private DelegateCommand commandBackstageOpened;
        private DelegateCommand commandBackstageClosed;
        private DelegateCommand commandOpenHelpIndex;
        private DelegateCommand commandOpenHelp;
        private DelegateCommand commandOpenCompanyWebPage;
        private DelegateCommand commandOpenAbout;
        private DelegateCommand commandTileVertical;
        private DelegateCommand commandTileHorizontal;
        private DelegateCommand commandTileVerticalMultiScreen;
        private DelegateCommand commandTileHorizontalMultiScreen;
        private DelegateCommand commandOpenDuplicateWindow;
        /// <summary>
        /// Backing field for WindowNumber. A value of 0 leaves the title without a number suffix.
        /// </summary>
        private int windowNumber;
        private bool logonEnabled;
        private bool showUserName;
        private DelegateCommand commandReductionProtocolSetup;
        private DelegateCommand commandReductionRun;
        private DelegateCommand commandHideReductionPreview;
        private DelegateCommand<AnalyserProtocol> commandAnalyserProtocolSetup;
        private DelegateCommand commandLockDown;
        private DelegateCommand commandSwitchUser;
        private DelegateCommand commandOpenCreateReport;
        private DelegateCommand<FrameworkElement> commandCopyEegPageToReport;
        private DelegateCommand<FrameworkElement> commandCopyScreenToReport;
        private DelegateCommand<Montage> commandPrinterSetup;
        private DelegateCommand commandLanrelorSetup;
        private DelegateCommand commandEventSetup;
        private DelegateCommand commandScreenshotCapture;
        private DelegateCommand<object> commandActivateWindow;
        private DelegateCommand commandOpenFileLocation;
        private MapAmplitudeViewModel mapAmplitudeViewModel;
        private MapFrequencyViewModel mapFrequencyViewModel;
        private MeasureToolViewModel measureToolViewModel;
        private EventViewModel eventViewViewModel;
        private MontageViewModel montageViewViewModel;
        private ShortcutsViewModel hotKeyViewModel;
        private bool disableEvents;
        #endregion

        #region Commands
        public DelegateCommand CommandWindowLoaded
        {
            get
            {
                // Created on first read and then cached, so every binding sees the same command
                // instance. All lazily built command properties in this class follow the same
                // pattern.
                if (commandWindowLoaded == null)
                {
                    commandWindowLoaded = new DelegateCommand(ExecuteCommandWindowLoaded);
                }
                return commandWindowLoaded;
            }
        }

        public DelegateCommand<CancelEventArgs> CommandWindowClosing
        {
            get
            {
                if (commandWindowClosing == null)
                {
                    // The view passes its CancelEventArgs through. Setting Cancel inside
                    // ExecuteCommandWindowClosing keeps the window open, and the closed command
                    // then never runs.
                    commandWindowClosing = new DelegateCommand<CancelEventArgs>(e => ExecuteCommandWindowClosing(e));
                }
                return commandWindowClosing;
            }
        }

        public DelegateCommand CommandWindowActivated
        {
            get
            {
                if (commandWindowActivated == null)
                {
                    // Broadcast with no token, so every listener for MessageActivatedWindow learns
                    // which window id is now active.
                    commandWindowActivated = new DelegateCommand(() =>
                        Messenger.Default.Send(new MessageActivatedWindow { WindowId = WindowId }));
                }
                return commandWindowActivated;
            }
        }

        public DelegateCommand CommandWindowClosed
        {
            get
            {
                if (commandWindowClosed == null)
                {
                    // Runs in this order: DisposeWindow still needs the live services and child
                    // view models to save state and build the visit context, and only after that
                    // are the messenger channels and the archive handler detached.
                    commandWindowClosed = new DelegateCommand(() =>
                    {
                        DisposeWindow();
                        UnregisterMessages();
                        eegService.ArchiveChanged -= EegService_ArchiveChanged;
                    });
                }
                return commandWindowClosed;
            }
        }

        public DelegateCommand CommandBackstageOpened
        {
            get
            {
                if (commandBackstageOpened == null)
                {
                    commandBackstageOpened = new DelegateCommand(() =>
                    {
                        // The controls of the Lanrelor and video panels are hidden while the
                        // backstage is open and shown again when it closes, so both commands must
                        // fire in pairs.
                        LanrelorViewModel.SetActivexControlHidden(true);
                        VideoViewModel.SetActivexControlHidden(true);
                    });
                }
                return commandBackstageOpened;
            }
        }

        public DelegateCommand CommandBackstageClosed
        {
            get
            {
                if (commandBackstageClosed == null)
                {
                    commandBackstageClosed = new DelegateCommand(() =>
                    {
                        LanrelorViewModel.SetActivexControlHidden(false);
                        VideoViewModel.SetActivexControlHidden(false);
                        // The document view model is told about the closed backstage only after
                        // both panels have been shown again.
                        EegDocumentViewModel.BackStageClosed();
                    });
                }
                return commandBackstageClosed;
            }
        }

        public DelegateCommand CommandOpenHelpIndex
        {
            get
            {
                if (commandOpenHelpIndex == null)
                {
                    commandOpenHelpIndex = new DelegateCommand(() =>
                    {
                        try
                        {
                            // Uses CurrentCulture, not CurrentUICulture, so a culture tag of fr-FR
                            // looks for a .chm named with _fr-FR. The path is relative, so
                            // File.Exists resolves it against the current working directory, not
                            // the install folder.
                            var culture = Thread.CurrentThread.CurrentCulture.IetfLanguageTag;
                            var helpFile = "BrainQuick_" + culture + ".chm";
                            // If no culture-specific file exists, it falls back to the en-GB help
                            // file. If that is missing too, the message below names the fallback
                            // file, not the one for the culture.
                            if (!File.Exists(helpFile))
                                helpFile = "BrainQuick_en-GB.chm";

                            if (!File.Exists(helpFile))
                                GetService<IMessageBoxService>().ShowMessage("Cannot open help document (file \"" + helpFile + "\" not found)");
                            else
                                System.Windows.Forms.Help.ShowHelp(null, helpFile, System.Windows.Forms.HelpNavigator.TableOfContents);
                        }
                        catch (Exception ex)
                        {
                            // Any failure, such as a help viewer that cannot start, is logged and
                            // shown to the user instead of being raised to the command caller.
                            log.ErrorFormat("CommandOpenHelpIndex failed: {0}", ex.Message);
                            GetService<IMessageBoxService>().ShowMessage("Cannot open help document (reason: " + ex.Message + ")");
                        }
                    });
                }
                return commandOpenHelpIndex;
            }
        }

        public DelegateCommand CommandOpenHelp
        {
            get
            {
                if (commandOpenHelp == null)
                {
                    commandOpenHelp = new DelegateCommand(() =>
                    {
                        try
                        {
                            var culture = Thread.CurrentThread.CurrentCulture.IetfLanguageTag;
                            // Unlike the help index, the manual is looked up in a Manual folder
                            // next to the executing assembly, so it does not depend on the working
                            // directory.
                            var manualFolder = Path.Combine(Directory.GetParent(Assembly.GetExecutingAssembly().Location).FullName, "Manual");
                            var manualName = "BrainQuick_manual_" + culture + ".pdf";
                            var manualFile = Path.Combine(manualFolder, manualName);
                            if (!File.Exists(manualFile))
                                manualFile = Path.Combine(manualFolder, "BrainQuick_manual_en.pdf");

                            if (!File.Exists(manualFile))
                                GetService<IMessageBoxService>().ShowMessage(ResourceHelper.GetFormattedString(resMgr, "StrCannotOpenManual", manualFile));
                            else
                                Process.Start(manualFile);
                        }
                        catch (Exception ex)
                        {
                            log.ErrorFormat("CommandOpenHelp failed: {0}", ex.Message);
                            GetService<IMessageBoxService>().ShowMessage(ResourceHelper.GetFormattedString(resMgr, "StrCannotOpenManual", ex.Message));
                        }
                    });
                }
                return commandOpenHelp;
            }
        }

        public DelegateCommand CommandOpenCompanyWebPage
        {
            get
            {
                if (commandOpenCompanyWebPage == null)
                {
                    commandOpenCompanyWebPage = new DelegateCommand(() =>
                        ExternalProcessService.Start("http://www.eeg-vendor.example", false));
                }
                return commandOpenCompanyWebPage;
            }
        }

        public DelegateCommand CommandOpenAbout
        {
            get
            {
                if (commandOpenAbout == null)
                {
                    commandOpenAbout = new DelegateCommand(() =>
                    {
                        // The OK command has an empty body, so the about dialog only shows
                        // information. IsDefault makes it the default button.
                        var ok = new UICommand
                        {
                            Caption = resMgr.GetString("WindowAboutButtonOk"),
                            IsCancel = false,
                            IsDefault = true,
                            Command = new DelegateCommand(() => { })
                        };

                        var dialogService = GetService<IDialogService>();
                        // Without a dialog service registered for the view, the command does
                        // nothing and shows no error.
                        if (dialogService == null)
                            return;
                        dialogService.ShowDialog(new List<UICommand> { ok }, resMgr.GetString("WindowAboutCaption"), new AboutDialogModel());
                    });
                }
                return commandOpenAbout;
            }
        }

        public DelegateCommand CommandTileVertical
        {
            get
            {
                if (commandTileVertical == null)
                {
                    // The four tile commands only broadcast the layout kind with no token.
                    // Whichever listener receives MessageWindowsTileType arranges the windows.
                    commandTileVertical = new DelegateCommand(() => Messenger.Default.Send(MessageWindowsTileType.TileVertical));
                }
                return commandTileVertical;
            }
        }

        public DelegateCommand CommandTileHorizontal
        {
            get
            {
                if (commandTileHorizontal == null)
                {
                    commandTileHorizontal = new DelegateCommand(() => Messenger.Default.Send(MessageWindowsTileType.TileHorizontal));
                }
                return commandTileHorizontal;
            }
        }

        public DelegateCommand CommandTileVerticalMultiScreen
        {
            get
            {
                if (commandTileVerticalMultiScreen == null)
                {
                    commandTileVerticalMultiScreen = new DelegateCommand(() => Messenger.Default.Send(MessageWindowsTileType.TileVerticalMultiScreen));
                }
                return commandTileVerticalMultiScreen;
            }
        }

        public DelegateCommand CommandTileHorizontalMultiScreen
        {
            get
            {
                if (commandTileHorizontalMultiScreen == null)
                {
                    commandTileHorizontalMultiScreen = new DelegateCommand(() => Messenger.Default.Send(MessageWindowsTileType.TileHorizontalMultiScreen));
                }
                return commandTileHorizontalMultiScreen;
            }
        }

        public DelegateCommand CommandOpenDuplicateWindow
        {
            get
            {
                if (commandOpenDuplicateWindow == null)
                {
                    // Carries the shared ServiceId plus the current page start, video position and
                    // montage id, and whether auto-scroll is running in either direction, so a
                    // second window can open on the same recording at the same place.
                    commandOpenDuplicateWindow = new DelegateCommand(() =>
                        Messenger.Default.Send(new MessageDuplicateEeg(
                            ServiceId,
                            EegDocumentViewModel.PageBegin,
                            EegDocumentViewModel.VideoPosition,
                            EegDocumentViewModel.SelectedMontage.ID,
                            TimeBarViewModel.IsInAutoScrollBackward || TimeBarViewModel.IsInAutoScrollForward)));
                }
                return commandOpenDuplicateWindow;
            }
        }
        #endregion

        #region Top Level Viewmodels
        /// <summary>
        /// An EegDocument view model.
        /// </summary>
        public EegDocumentViewModel EegDocumentViewModel { get; private set; }

        /// <summary>
        /// An video view model.
        /// </summary>
        public VideoViewModel VideoViewModel { get; private set; }

        /// <summary>
        /// An eeg analyser view model.
        /// </summary>
        public EegAnalyserViewModel EegAnalyserViewModel { get; private set; }

        /// <summary>
        /// An Offline Impedances view model.
        /// </summary>
        public Zendeza.Controls.ImpedanceManagement.ViewModel.OfflineImpedanceViewModel OfflineImpedanceViewModel { get; private set; }

        /// <summary>
        /// Lanrelor View.
        /// </summary>
        public LanrelorViewModel LanrelorViewModel { get; private set; }

        /// <summary>
        /// A TimeBar view model.
        /// </summary>
        public TimeBarViewModel TimeBarViewModel { get; private set; }

        /// <summary>
        /// An exportation View Model.
        /// </summary> 
        public ExportAsciiViewModel ExportAsciiViewModel { get; private set; }

        /// <summary>
		/// An exportation edf View Model.
		/// </summary> 
		public ExportEdfViewModel ExportEdfViewModel { get; private set; }

        /// <summary>
		/// An exportation Events View Model.
		/// </summary> 
		public ExportEventsViewModel ExportEventsViewModel { get; private set; }

        /// <summary>
        /// An exportation AnalyserData View Model.
        /// </summary> 
        public Zendeza.Controls.Export.ViewModel.ExportAnalyserDataViewModel ExportAnalyserDataViewModel { get; private set; }
        #endregion

        /// <summary>
        /// Gets the model for child views.
        /// </summary>
        /// <value>
        /// The model for child views.
        /// </value>
        public ObservableCollection<object> ChildViews { get; private set; }

        /// <summary>
        /// The layout of the window.
        /// </summary> 
        public MemoryStream DockLayout { get; set; }

        /// <summary>
        /// A plain change-notifying flag. It holds no logic of its own.
        /// </summary>
        public bool IsCursorMoving
        {
            get { return GetProperty(() => IsCursorMoving); }
            set { SetProperty(() => IsCursorMoving, value); }
        }

        #region FileInfo
        /// <summary>
        /// ExamInfo passed from the view-model
        /// </summary>
        public MultiExamInfoTrace ExamInfo
        {
            // SetWindowTitle reads RecordingDate and IsReadOnly from this, so it must be set
            // before WindowNumber or IsAnonymized change.
            get { return GetProperty(() => ExamInfo); }
            set { SetProperty(() => ExamInfo, value); }
        }

        /// <summary>
        /// Gets or sets the visit file system info.
        /// </summary>
        /// <value>The current visit file system info</value>
        public List<ZendezaFileInfo> VisitFileSystemInfo
        {
            // Replaced as a whole list by GetVisitFileSystemInfo on start-up, on archive changes
            // and on new events, so bindings always see a fresh list object.
            get { return GetProperty(() => VisitFileSystemInfo); }
            private set { SetProperty(() => VisitFileSystemInfo, value);}
        }

        /// <summary>
        /// Gets or sets the selected file.
        /// </summary>
        /// <value>The selected file.</value>
        public ZendezaFileInfo SelectedFile
        {
            // Drives CommandOpenFileLocation. The command can only run while a file is selected.
            get { return GetProperty(() => SelectedFile); }
            set { SetProperty(() => SelectedFile, value); }
        }

        /// <summary>
        /// Gets or sets the size of the total.
        /// </summary>
        /// <value>
        /// The size of the total.
        /// </value>
        public long TotalSize
        {
            // Sum of the lengths of the listed files, filled in through the out parameter of
            // GetVisitFileSystemInfo.
            get { return GetProperty(() => TotalSize); }
            set { SetProperty(() => TotalSize, value); }
        }
        #endregion

        #region Anonymization Settings
        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="WindowEegModel"/> is in anonymous mode.
        /// </summary>
        /// <value>true if anonymous; otherwise, false.</value>
        public bool IsAnonymized
        {
            get { return GetProperty(() => IsAnonymized); }
            set
            {
                // The callback runs only when the value actually changes. It rebuilds the title
                // and pushes the display name, then the flag, to the video panel, so
                // VideoViewModel must exist before the first real change.
                SetProperty(() => IsAnonymized, value, () =>
                {
                    SetWindowTitle();
                    VideoViewModel.AnonymousPatient = AnonymousPatient;
                    VideoViewModel.IsAnonymized = value;
                });
            }
        }

        /// <summary>
        /// Gets the name of the anonymous patient.
        /// </summary>
        /// <value>The name of the anonymous patient.</value>
        public string AnonymousPatient
        {
            // The localized prefix followed by the service id. With ServiceId 4 the result is the
            // prefix, a space and 4, so windows on the same recording show the same anonymous
            // name.
            get { return String.Format("{0} {1}", resMgr.GetString("StrAnonymousPatientPrefix"), ServiceId); }
        }

        /// <summary>
        /// The window id.
        /// </summary>
        public int WindowId { get; private set; }

        /// <summary>
        /// The service id.
        /// </summary>
        public int ServiceId { get; private set; }
        #endregion
              #region Constructor
    
        /// <summary>
        /// Constructs the view model
        /// </summary>
        /// <param name="windowId">The id of the main window.</param>
        /// <param name="serviceId">The id of the service used by this view model.</param>
        public WindowEegModel(int windowId, int serviceId)
        {
            // Reset first, so the capture helpers initialize the recorder on first use and
            // DisposeWindow only uninitializes a recorder that was started.
            videoCapturerAlreadyInitialized = false;

            WindowId = windowId;
            ServiceId = serviceId;

            // This runs before any export view model exists. It is safe because the property
            // starts as false, so SetProperty sees no change and skips the callback that would
            // touch the export view models.
            BackstageOpen = false;

            LoadLanguage();

            // The service has to be resolved before InitializeInfo and the child view models,
            // because both read from it. The montage and trace data service is created for this
            // window id on the shared service.
            eegService = IocServiceContainer.GetService<EegService>(ServiceId);
            eegService.CreateMontageAndTraceDataService(windowId);

            // These two service events are attached here, while the archive event is attached
            // inside InitializeInfo. Only the archive handler is detached in the closed command.
            eegService.EegFileChanged += EegService_EegFileChanged;
            eegService.EventFileChanged += EegService_EventFileChanged;

            // Loads ExamInfo, the read-only state and the file list before the children are
            // created, so SetWindowTitle and the panels find them filled in.
            InitializeInfo();

            #region view models

            // Must come before RegisterMessengers and before any IsActive setter or property that
            // reads a child view model, since those children stay null until now.
            InitializeChildViewModels();

            // ... Register messengers ...
            RegisterMessengers();

            #endregion view models

            // Runs only after InitializeInfo, because the setter builds the title from ExamInfo
            // and the visit context.
            WindowNumber = 0;
            // The trace view starts at the recording start taken from the service's current exam
            // info.
            this.EegDocumentViewModel.PageBegin = eegService.GetMultiExamInfoTrace().RecordingBegin;
            
            // event list
            EventMarkerDefinitions = eegService.EventService.GetAllEventDefinitions();

            // BrainQuick capabilities
            UserManagerService userManager =  IocServiceContainer.GetService<UserManagerService>();
            // These logon values are read once here and read again whenever a
            // MessageSwitchUserExecuted arrives.
            LogonEnabled = userManager.LogonEnabled;
            UserName = userManager.Username;
            // The user name is shown only for the full flavour and only when logon is enabled.
            ShowUserName = IsBrainQuick && LogonEnabled;
            // Light and viewer flavours never show the reduction tab, whatever the user's rights.
            IsVisibleReductionTab = !IsLightOrViewer && userManager.CanReduceEegAndVideoManually;

            //Reduction preview brush
            var backgroundColor = System.Windows.Media.Color.FromArgb(196, SystemColors.GrayTextColor.R, SystemColors.GrayTextColor.G, SystemColors.GrayTextColor.B);
            // The alpha of 196 out of 255 makes the system grey-text colour about 77 percent
            // opaque. Assigning it also runs SelectedReductionProtocolChanged through the property
            // callback.
            ReductionPreviewBrush = new SolidColorBrush(backgroundColor);
            // Registered with ServiceId as the token, so marking messages from any window on the
            // same recording, including EegService_EventFileChanged, refresh this window's file
            // list.
            Messenger.Default.Register<MarkingMessageType>(this, serviceId, OnMarkingMessage);
            
            // Registered with no token: every window reacts to a user switch.
            Messenger.Default.Register<MessageSwitchUserExecuted>(this, OnSwitchUser);
        }

        #endregion Constructor

        #region MultiEeg EventHandler
        private void EegService_EventFileChanged(object sender, EventArgs e)
        {
            // The exact type is compared, so a sender of a derived type is ignored. The message
            // goes out on the sender's own Id channel, which OnMarkingMessage in matching windows
            // listens to.
            if(sender.GetType() == typeof(EegService))
            {
                var currentEegService = sender as EegService;
                Messenger.Default.Send(MarkingMessageType.InsertNewEvent, currentEegService.Id);
            }
        }

        private void EegService_EegFileChanged(object sender, EventArgs e)
        {
            // A changed EEG file replaces ExamInfo. The reduction preview is rebuilt only while it
            // is shown, because MakeSelections depends on the recording.
            ExamInfo = eegService.GetMultiExamInfoTrace();

            if(ShowReductionPreview)
                SelectedReductionProtocolChanged();
        }
        #endregion

        #region User Management
        public string UserName
        {
            get { return GetProperty(() => UserName); }
            set { SetProperty(() => UserName, value); }
        }

        /// <summary>
        /// Unlike UserName, this and ShowUserName are plain fields that raise no PropertyChanged,
        /// so their values are whatever was stored at the moment they were last read.
        /// </summary>
        public bool LogonEnabled
        {
            get { return logonEnabled; }
            set { logonEnabled = value; }
        }

        public bool ShowUserName
        {
            get { return showUserName; }
            set { showUserName = value; }
        }

        private void OnSwitchUser(MessageSwitchUserExecuted obj)
        {
            // Reads the same values as the constructor, so the user shown in the window follows
            // the newly logged-on user.
            UserManagerService userManager = IocServiceContainer.GetService<UserManagerService>();
            LogonEnabled = userManager.LogonEnabled;
            UserName = userManager.Username;
            ShowUserName = IsBrainQuick && LogonEnabled;
        }
        #endregion

        #region Events

        #region DelegateCommands
        /// <summary>
        /// Loads the window language of the window based on the flavour.
        /// </summary>
        private void LoadLanguage()
        {
            if (IsBrainQuick)
            {
            }
        }

        private void OnMarkingMessage(MarkingMessageType messageType)
        {
            // Only InsertNewEvent rebuilds anything. Other marking messages on this service
            // channel are ignored here.
            if (messageType != MarkingMessageType.InsertNewEvent)
                return;

            // A new event may have created or grown the external event file, so the list and total
            // size are rebuilt from disk.
            VisitFileSystemInfo = GetVisitFileSystemInfo(out long totalSize);
            TotalSize = totalSize;

            //Update preview
            if(ShowReductionPreview)
                SelectedReductionProtocolChanged();
        }

        private void InitializeInfo()
        {
            // A read-only exam turns IsEnabledEditing off. That triggers the red banner when the
            // window loads and the read-only suffix in the title.
            ExamInfo = eegService.GetMultiExamInfoTrace();

            IsEnabledEditing = !ExamInfo.IsReadOnly;

            VisitFileSystemInfo = GetVisitFileSystemInfo(out long totalSize);
            TotalSize = totalSize;

            // Attached last, after the first file scan. The closed command detaches it.
            eegService.ArchiveChanged += EegService_ArchiveChanged;
        }

        private void ExecuteCommandWindowLoaded()
        {
            try
            {
                // Both layout services are optional. When the view has not registered them, the
                // stored dock layout and ribbon layout are simply not applied.
                GetService<IDockLayoutService>()?.Load(DockLayout);
                GetService<IRibbonLayoutService>()?.Load(settingsService.GetEegRibbonLayout());

                // Restoring the dock layout can reopen panels that were created closed, so the
                // ribbon toggles are pulled from the panels' IsClosed values afterwards.
                SynchronizeRibbonButtonsWithDockPanelsOpenStatus();

                if (!IsEnabledEditing)
                {
                    // Read-only exams get a red on-screen notice for five seconds with a beep.
                    ScreenTextMessage.SendScreenText(WindowId, resMgr.GetString("MsgReadOnly"), Colors.Red, TimeSpan.FromSeconds(5), SystemSoundType.Beep);
                }

                SysnchronizeMontageSelectionForViewerVersion();
            }
            catch (Exception ex)
            {
                // Any failure while loading is logged and swallowed, so the steps after the
                // failing one are skipped but the window still opens.
                log.ErrorFormat($"{nameof(WindowEegModel)}->{nameof(ExecuteCommandWindowLoaded)} failed: {{0}}", ex.Message);
            }
        }

        private void SysnchronizeMontageSelectionForViewerVersion()
        {
            if (IsLightOrViewer)
            {
                // Light and viewer flavours always start with the montage shown as recorded.
                this.EegDocumentViewModel.AsRecorded = true;
            }
        }

        private void ExecuteCommandWindowClosing(CancelEventArgs e)
        {
            try
            {
                // A running frequency-map calculation is cancelled without asking the user.
                if (mapFrequencyViewModel.IsRunning)
                {
                    mapFrequencyViewModel.ExecuteCommandCancelCalculations();
                }

                if (eegService.AnalyserService.IsRunning)
                {
                    var messageBoxService = GetService<IMessageBoxService>();
                    // If no message box service is available, result stays null, not Cancel, so
                    // the analyser is stopped and closing goes ahead.
                    var result = messageBoxService?.ShowMessage(resMgr.GetString("StrMessageConfirmStopEegAnalyser"), string.Empty, MessageButton.OKCancel, MessageIcon.Warning);
                    if (result == MessageResult.Cancel)
                        e.Cancel = true;
                    else
                        EegAnalyserViewModel.StopAnalyse();
                }

                // Cleanup runs only when nothing has cancelled the close, so a user who keeps the
                // window open loses no running work.
                if (!e.Cancel)
                {
                    if (IsActiveLanrelor)
                    {
                        // Files are archived before the Lanrelor view is closed.
                        ArchiveLanrelorFiles();
                        LanrelorViewModel.CloseLanrelorView();
                    }

                    // Asks every embedded view model that implements IBackgroundProcessContainer
                    // to stop its background work.
                    StopAllSilentProcesses();

                    // The averaging view model may not exist, while the measure tool always does,
                    // so only the first is null-checked.
                    if (EegDocumentViewModel.DataAverageViewModel != null)
                        EegDocumentViewModel.DataAverageViewModel.SaveSettings();

                    measureToolViewModel.SaveSettings();
                }
            }
            catch (Exception ex)
            {
                // Failures here are logged and do not cancel the close.
                log.ErrorFormat($"{nameof(WindowEegModel)}->{nameof(ExecuteCommandWindowClosing)} failed: {{0}}", ex.Message);
            }
        }
        #endregion

        private void EegService_ArchiveChanged(object sender, EventArgs e)
        {
            // The archive changed, so the file list and total size are rescanned from disk.
            VisitFileSystemInfo = GetVisitFileSystemInfo(out long totalSize);
            TotalSize = totalSize;
        }
        #endregion

        #region View Model Initialisation

            #region Tab region initialisations

            /// <summary>
		    /// Initialises the child view models.
		    /// </summary>
            private void InitializeChildViewModels()
            {

                // Each child receives the window and service ids, and most receive this instance
                // as parent. Every child also goes into embeddedViewmodelCollection so
                // unregistering and stopping background processes can reach it later.
                TimeBarViewModel = new TimeBarViewModel(WindowId, ServiceId, this );
                embeddedViewmodelCollection.Add(TimeBarViewModel);

                // -------------- Export AsciiView Model ----------------

                ExportAsciiViewModel = new ExportAsciiViewModel(WindowId, ServiceId, this)
                {
                    BackstageOpen = false,
                    EnableEstimation = true
                };

                // The export view models start with the backstage closed, matching BackstageOpen,
                // which later keeps all four in step.
                embeddedViewmodelCollection.Add(ExportAsciiViewModel);

                // -------------- Export EDfView Model ----------------
                ExportEdfViewModel = new ExportEdfViewModel(WindowId, ServiceId, this)
                {
                    BackstageOpen = false,
                    EnableEstimation = true
                };
                embeddedViewmodelCollection.Add(ExportEdfViewModel);

                // -------------- Export Events View Model ----------------
                ExportEventsViewModel = new ExportEventsViewModel(WindowId, ServiceId, this)
                {
                    BackstageOpen = false,
                    EnableEstimation = true
                };
                embeddedViewmodelCollection.Add(ExportEventsViewModel);

                // -------------- Export Analyser Data View Model ----------------
                ExportAnalyserDataViewModel = new ExportAnalyserDataViewModel(WindowId, ServiceId,this)
                {
                    BackstageOpen = false,
                    EnableEstimation = true
                };
                embeddedViewmodelCollection.Add(ExportAnalyserDataViewModel);

                // ------------- Offline Impedances ------------------
                OfflineImpedanceViewModel = new Zendeza.Controls.ImpedanceManagement.ViewModel.OfflineImpedanceViewModel(ServiceId)
                {
                    TargetName = "RightGroup",
                    BindableName = "PanelOfflineImpedances",
                    Caption = resMgr.GetString("StrCaptionPanelOfflineImpedances"),
                    IsClosed = true
                };
                // Every dockable panel starts closed, and its Closed event clears the matching
                // IsActive flag so the ribbon toggle follows a panel closed from the dock.
                OfflineImpedanceViewModel.Closed += OfflineImpedanceViewModel_Closed;
                embeddedViewmodelCollection.Add(OfflineImpedanceViewModel);

                // -------------- EEG analyser ------------------
                EegAnalyserViewModel = new EegAnalyserViewModel(
                    WindowId,
                    ServiceId,
                    this,
                    EegReviewer.BrainQuickType != BrainQuickType.BrainQuick)
                {
                    TargetName = "BottomGroup",
                    BindableName = "PanelEegAnalyser",
                    Caption = resMgr.GetString("StrCaptionPanelAnalyser"),
                    IsClosed = true
                };
                // The extra constructor flag is true for every flavour other than full BrainQuick.
                EegAnalyserViewModel.Closed += EegAnalyserViewModel_Closed;
                embeddedViewmodelCollection.Add(EegAnalyserViewModel);

                // -------------- Lanrelor ------------------
                LanrelorViewModel = new LanrelorViewModel(WindowId, ServiceId, this)
                {
                    TargetName = "BottomGroup",
                    BindableName = "PanelLanrelor",
                    Caption = resMgr.GetString("StrCaptionPanelPeryst"),
                    IsClosed = true
                };
                LanrelorViewModel.Closed += LanrelorViewModel_Closed;
                embeddedViewmodelCollection.Add(LanrelorViewModel);

                // -------------- Maps ------------------
                mapAmplitudeViewModel = new MapAmplitudeViewModel(WindowId, ServiceId)
                {
                    TargetName = "BottomGroup",
                    BindableName = "PanelMaps",
                    Caption = resMgr.GetString("StrCaptionPanelMapsAmplitude"),
                    IsClosed = true
                };
                mapAmplitudeViewModel.Closed += MapAmplitudeViewModel_Closed;
                embeddedViewmodelCollection.Add(mapAmplitudeViewModel);

                // Unlike the amplitude map, the frequency map receives this instance as parent.
                // Its IsRunning state is checked when the window closes.
                mapFrequencyViewModel = new MapFrequencyViewModel(WindowId, ServiceId, this)
                {
                    TargetName = "BottomGroup",
                    BindableName = "PanelMaps",
                    Caption = resMgr.GetString("StrCaptionPanelMapsFrequency"),
                    IsClosed = true
                };
                mapFrequencyViewModel.Closed += MapFrequencyViewModel_Closed;
                embeddedViewmodelCollection.Add(mapFrequencyViewModel);

                // -------------- Video ------------------
                VideoViewModel = new VideoViewModel(WindowId, ServiceId, this)
                {
                    TargetName = "RightGroup",
                    BindableName = "PanelVideo",
                    Caption = resMgr.GetString("StrCaptionPanelVideo"),
                    IsClosed = true
                };
                VideoViewModel.Closed += VideoViewModel_Closed;
                embeddedViewmodelCollection.Add(VideoViewModel);

                // -------------- Measure Tool ------------------
                measureToolViewModel = new MeasureToolViewModel(WindowId, ServiceId)
                {
                    TargetName = "RightGroup",
                    BindableName = "PanelMeasureTool",
                    Caption = resMgr.GetString("StrCaptionPanelMeasureTool"),
                    IsClosed = true
                };
                measureToolViewModel.Closed += MeasureToolViewModel_Closed;
                embeddedViewmodelCollection.Add(measureToolViewModel);

                // -------------- Events ------------------
                eventViewViewModel = new EventViewModel(WindowId, ServiceId)
                {
                    TargetName = "RightGroup",
                    BindableName = "PanelEvents",
                    Caption = resMgr.GetString("StrCaptionPanelEvents"),
                    IsClosed = true
                };
                eventViewViewModel.Closed += EventViewViewModel_Closed;
                embeddedViewmodelCollection.Add(eventViewViewModel);

                // -------------- Montage ------------------
                montageViewViewModel = new MontageViewModel(WindowId, ServiceId)
                {
                    TargetName = "RightGroup",
                    BindableName = "PanelMontage",
                    Caption = resMgr.GetString("StrCaptionPanelMontage"),
                    IsClosed = true
                };
                montageViewViewModel.Closed += MontageViewViewModel_Closed;
                embeddedViewmodelCollection.Add(montageViewViewModel);

                // -------------- Hot Keys ------------------
                hotKeyViewModel = new ShortcutsViewModel(WindowId)
                {
                    TargetName = "RightGroup",
                    BindableName = "PanelShortcuts",
                    Caption = resMgr.GetString("StrCaptionPanelShortcuts"),
                    IsClosed = true
                };
                hotKeyViewModel.Closed += HotKeyViewModel_Closed;
                embeddedViewmodelCollection.Add(hotKeyViewModel);

                // -------------- EEG document ------------------
                EegDocumentViewModel = new EegDocumentViewModel(WindowId, ServiceId, this)
                {
                    TargetName = "CentralGroup",
                    BindableName = "PanelEegView"
                };
                // The document view model is created last and has no Closed handler or IsClosed
                // setting. ChildViews lists it first with the other dockable panels, while the
                // time bar and export view models are kept only in embeddedViewmodelCollection.
                embeddedViewmodelCollection.Add(EegDocumentViewModel);

                // create child view collection
                ChildViews = new ObservableCollection<object>
                {
                    EegDocumentViewModel,
                    EegAnalyserViewModel,
                    LanrelorViewModel,
                    OfflineImpedanceViewModel,
                    mapAmplitudeViewModel,
                    mapFrequencyViewModel,
                    VideoViewModel,
                    measureToolViewModel,
                    eventViewViewModel,
                    montageViewViewModel,
                    hotKeyViewModel
                };
            }

            /// <summary>
            /// Synchronizes the ribbon buttons with dock panels open status.
            /// </summary>
            private void SynchronizeRibbonButtonsWithDockPanelsOpenStatus()
            {
                // Each assignment runs the matching setter callback only if the value differs. A
                // panel that the layout reopened therefore also gets its side effects, such as
                // loading the analyser layout or syncing events.
                IsActiveEegAnalyser = !EegAnalyserViewModel.IsClosed;
                IsActiveLanrelor = !LanrelorViewModel.IsClosed;
                IsActiveAmplitudeMaps = !mapAmplitudeViewModel.IsClosed;
                IsActiveFrequencyMaps = !mapFrequencyViewModel.IsClosed;
                IsActiveVideo = !VideoViewModel.IsClosed;
                IsActiveMeasureTool = !measureToolViewModel.IsClosed;
                IsActiveEvents = !eventViewViewModel.IsClosed;
                IsActiveMontageView = !montageViewViewModel.IsClosed;
                IsActiveHotKeys = !hotKeyViewModel.IsClosed;
                IsActiveOfflineImpedance = !OfflineImpedanceViewModel.IsClosed;
            }

            /// <summary>
            /// Each Closed handler clears only its flag. The flag's setter then writes IsClosed as
            /// true again, which changes nothing, and runs the flag's other side effects for false.
            /// </summary>
            private void OfflineImpedanceViewModel_Closed(object sender, EventArgs e)
            {
                IsActiveOfflineImpedance = false;
            }

            private void EegAnalyserViewModel_Closed(object sender, EventArgs e)
            {
                IsActiveEegAnalyser = false;
            }

            private void LanrelorViewModel_Closed(object sender, EventArgs e)
            {
                // For Lanrelor, clearing the flag also closes the view, unloads its layout and
                // archives files through the IsActiveLanrelor callback.
                IsActiveLanrelor = false;
            }

            private void MapAmplitudeViewModel_Closed(object sender, EventArgs e)
            {
                IsActiveAmplitudeMaps = false;
            }

            private void MapFrequencyViewModel_Closed(object sender, EventArgs e)
            {
                IsActiveFrequencyMaps = false;
            }

            private void VideoViewModel_Closed(object sender, EventArgs e)
            {
                IsActiveVideo = false;
            }

            private void MeasureToolViewModel_Closed(object sender, EventArgs e)
            {
                IsActiveMeasureTool = false;
            }

            private void EventViewViewModel_Closed(object sender, EventArgs e)
            {
                IsActiveEvents = false;
            }

            private void MontageViewViewModel_Closed(object sender, EventArgs e)
            {
                IsActiveMontageView = false;
            }

            private void HotKeyViewModel_Closed(object sender, EventArgs e)
            {
                IsActiveHotKeys = false;
            }

            /// <summary>Runs the active shortcut of the list whose key is <paramref name="key"/>; false when there is none.</summary>
            public bool RunShortcut(string key)
            {
                var shortcut = hotKeyViewModel?.Shortcuts?.FirstOrDefault(s => s.Key == key && s.IsActive && s.Command != null);
                shortcut?.Command.Execute(null);
                return shortcut != null;
            }

            #endregion

        #endregion View Model Initialisation

        #region Messenger management
        /// <summary>
	    /// Registers the messengers.
	    /// </summary>
	    private void RegisterMessengers()
        {
            // Primary-window messages are received without a token. Navigation, montage and
            // shortcut messages use WindowId as the token, so only traffic addressed to this
            // window arrives.
            Messenger.Default.Register<MessagePrimaryWindows>(this, OnPrimaryWindowsMessage);
            Messenger.Default.Register<NavigationMessage>(this, WindowId, OnNavigationMessage);
            Messenger.Default.Register<MontageMessage>(this, WindowId, OnMontageMessage);
            Messenger.Default.Register<ShortcutMessageType>(this, WindowId, OnShortcutMessage);
        }

        /// <summary>
        /// Called when [montage message].
        /// </summary>
        /// <param name="message">The message.</param>
        private void OnMontageMessage(MontageMessage message)
        {
            switch (message.MessageType)
            {
                case MontageMessageType.MontageUpdated:
                    break;
            }
        }

        /// <summary>
        /// Called when [shortcut message].
        /// </summary>
        /// <param name="message">The message.</param>
        private void OnShortcutMessage(ShortcutMessageType message)
        {
            switch (message)
            {
                case ShortcutMessageType.TogglePlayVideo:
                    // Play/pause from a shortcut is ignored while the video panel is closed.
                    if (IsActiveVideo)
                    {
                        IsInVideoPlay = !IsInVideoPlay;
                    }
                    break;
            }
        }

        private void OnPrimaryWindowsMessage(MessagePrimaryWindows message)
        {
            switch (message.MessageType)
            {
                case MessagePrimaryWindowsType.ChangedActiveWindow:
                    // Rebuilds the window menu from the list of title and window-id pairs in the
                    // message.
                    UpdateWindowsList(message.Windows);
                    break;
            }
        }

        private void OnNavigationMessage(NavigationMessage message)
        {
            if (message.MessageType == NavigationMessageType.SetVideoPlay)
            {
                // Sending and receiving SetVideoPlay do not loop, because the IsInVideoPlay setter
                // only broadcasts when the value actually changes.
                IsInVideoPlay = message.IsInVideoPlay;
            }
        }

        private void UpdateWindowsList(List<Tuple<string, int>> list)
        {
            // The menu has a fixed eight slots, so the list must hold at most eight windows.
            // Unused slots keep a null title, false enabling and visibility, and tag 0.
            var titles = new string[8];
            var enabled = new bool[8];
            var visibility = new bool[8];
            var tags = new int[8];
            for (int i = 0; i < list.Count; i++)
            {
                titles[i] = list[i].Item1;
                tags[i] = list[i].Item2;
                // The entry for this window is disabled. For example, with window ids 3 and 5 and
                // WindowId 5, slot 0 is enabled and slot 1 is not.
                enabled[i] = list[i].Item2 != WindowId;
                visibility[i] = true;
            }
            WindowsListTitles = titles;
            WindowsListEnablings = enabled;
            WindowsListTags = tags;
            WindowsListVisibility = visibility;
        }

        private List<ZendezaFileInfo> GetVisitFileSystemInfo(out long totalSize)
        {
            
            List<ZendezaFileInfo> microInfoFiles = new List<ZendezaFileInfo>();
            totalSize = 0;
            try
            {
                // EEG files are always listed, even with length 0. Videos follow, then event and
                // analysis files, which are listed only when present on disk and non-empty.
                foreach (var path in eegService.VisitContext.ExamFiles.Select(e => e.PathFileEeg))
                {
                    long ll = GetFileLenght(path);
                    microInfoFiles.Add(new ZendezaFileInfo { FullName = path, Length = ll, FileType = "EEG" });
                    totalSize += ll;
                }
                // Video infos without a Source are skipped, and the local path of each source's
                // URI is used.
                foreach (var path in eegService.VideoService.GetAllVideoInfos().Where(videoInfo => videoInfo.Source != null).Select(videoInfo => videoInfo.Source.LocalPath).ToList())
                {
                    long ll = GetFileLenght(path);
                    microInfoFiles.Add(new ZendezaFileInfo { FullName = path, Length = ll, FileType = "VIDEO" });
                    totalSize += ll;
                }

                foreach (var path in eegService.VisitContext.ExamFiles.Where(e => e.PathFileEvents != null).Select(e => e.PathFileEvents))
                {
                    long ll = GetFileLenght(path);

                    // For example, two EEG files of 100 and 200 bytes with an empty event file
                    // give two entries and a total of 300.
                    if ((ll > 0))
                    {
                        microInfoFiles.Add(new ZendezaFileInfo { FullName = path, Length = ll, FileType = "EXT EVENT" });
                        totalSize += ll;
                    }
                }

                foreach (var path in eegService.VisitContext.ExamFiles.Where(e => e.PathFileAnalysis != null).Select(e => e.PathFileAnalysis))
                {
                    long ll = GetFileLenght(path);

                    if ((ll > 0))
                    {
                        microInfoFiles.Add(new ZendezaFileInfo { FullName = path, Length = ll, FileType = "ANALYSER" });
                        totalSize += ll;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception ends the scan early. The entries and total gathered so far are
                // returned, not an empty result.
                log.ErrorFormat("WindowEegModel->LoadFileInfo failed: {0}", ex.ToString());
            }
            return microInfoFiles;
        }

        private long GetFileLenght(string path)
        {
            try
            {
                // A missing file reports length 0, and so does any access error below, so callers
                // cannot tell the two apart.
                if (!File.Exists(path))
                    return 0;

                var fileInfo = new FileInfo(path);
                return fileInfo.Length;
            }
            catch (Exception ex)
            {
                // Failures are logged only at trace level.
                log.TraceFormat("{0}->{1} failed: {2}", nameof(WindowEegModel), nameof(GetFileLenght), ex.Message);
                return 0;
            }
        }
        #endregion
        
        #region Busy Blind
        /// <summary>
        /// A field initializer, so the list exists before the constructor calls
        /// InitializeChildViewModels, even though it is declared lower down.
        /// </summary>
        private readonly List<object> embeddedViewmodelCollection = new List<object>();

        #endregion

        #region Message Windows Management
        public void UnregisterMessages()
        {
            // The tokens and handlers must match those used in RegisterMessengers, or the
            // registrations stay in place.
            Messenger.Default.Unregister<MessagePrimaryWindows>(this, OnPrimaryWindowsMessage);
            Messenger.Default.Unregister<NavigationMessage>(this, WindowId, OnNavigationMessage);
            Messenger.Default.Unregister<MontageMessage>(this, WindowId, OnMontageMessage);
            Messenger.Default.Unregister<ShortcutMessageType>(this, WindowId, OnShortcutMessage);

            // ... Unregister dependent modules ...
            foreach(var viewModel in embeddedViewmodelCollection)
            {
                // The call cascades only to children that implement IFinalizeMessenger. Others
                // keep their own registrations.
                if (viewModel is IFinalizeMessenger finalizeMessenger)
                    finalizeMessenger.UnregisterMessages();
            }
        }
        #endregion
        #region Trick to prevent multiple DelegateCommand instantiations

        public DelegateCommand CommandOpenFileLocation
        {
            get
            {
                if (commandOpenFileLocation == null)
                {
                    commandOpenFileLocation = new DelegateCommand(ExecuteCommandOpenFileLocation, CanExecuteCommandOpenFileLocation);
                }
                return commandOpenFileLocation;
            }
        }

        private void ExecuteCommandOpenFileLocation()
        {
            // Opens the location of the selected file, matching the can-execute rule that requires
            // a selection.
            if (SelectedFile != null)
            {
                ExplorerHelper.FileOrFolder(SelectedFile.FullName, false);
            }
        }

        private bool CanExecuteCommandOpenFileLocation()
        {
            return SelectedFile != null;
        }
        #endregion
        #region Properties
        public bool BackstageOpen
        {
            get { return GetProperty(() => BackstageOpen); }
            set
            {
                // Runs only on a real change and pushes the new state to all four export view
                // models, which must already exist.
                SetProperty(() => BackstageOpen, value, () =>
                {
                    ExportAsciiViewModel.BackstageOpen = value;
                    ExportEdfViewModel.BackstageOpen = value;
                    ExportEventsViewModel.BackstageOpen = value;
                    ExportAnalyserDataViewModel.BackstageOpen = value;
                });
            }
        }

        public bool IsBrainQuick
        {
            get
            {
                // The three flavour checks all read EegReviewer.BrainQuickType. IsLightOrViewer is
                // true for every type other than BrainQuick, and IsNotViewer is false only for
                // Viewer.
                return EegReviewer.BrainQuickType == BrainQuickType.BrainQuick;
            }
        }

        public bool IsBrainQuickLight
        {
            get
            {
                return EegReviewer.BrainQuickType == BrainQuickType.Light;
            }
        }

        public bool IsLightOrViewer
        {
            get
            {
                return EegReviewer.BrainQuickType != BrainQuickType.BrainQuick;
            }
        }

        public bool IsNotViewer
        {
            get
            {
                return EegReviewer.BrainQuickType != BrainQuickType.Viewer;
            }
        }
        public bool IsAnalyserComboEnabled
        {
            get
            {
                // The analyser protocol list can be edited only in the full flavour and only while
                // the analyser view model reports no active analyser process. The value is
                // computed on each read.
                return !EegAnalyserViewModel.IsActiveAnalyserProcess &&
                        IsBrainQuick;
            }
        }

        public int WindowNumber
        {
            get { return windowNumber; }
            set
            {
                // Every assignment rebuilds the title, even when the number is unchanged.
                windowNumber = value;
                SetWindowTitle();
            }
        }

        public bool IsEnabledEditing
        {
            get { return GetProperty(() => IsEnabledEditing); }
            // Only InitializeInfo sets it, from the inverse of ExamInfo.IsReadOnly.
            private set { SetProperty(() => IsEnabledEditing, value); }
        }

        public string PatientFullName
        {
            get
            {
                // Read live from the shared visit context on every access.
                return eegService.VisitContext.PatientFullName;
            }
        }

        public DateTime PatientBirthDate
        {
            get
            {
                return eegService.VisitContext.PatientBirthDate;
            }
        }

        public bool IsInVideoPlay
        {
            get { return GetProperty(() => IsInVideoPlay); }
            // A real change broadcasts SetVideoPlay on this window's channel, so the video and
            // trace views start or stop together.
            set { SetProperty(() => IsInVideoPlay, value,
                () => Messenger.Default.Send(NavigationMessage.SetVideoPlay(WindowId, value), WindowId)); }
        }

        public bool IsActiveOfflineImpedance
        {
            get { return GetProperty(() => IsActiveOfflineImpedance); }
            set
            {
                SetProperty(() => IsActiveOfflineImpedance, value, () =>
                {
                    // The ribbon flag drives the panel. Opening sets IsClosed to false, and
                    // clearing the flag closes the panel.
                    OfflineImpedanceViewModel.IsClosed = !value;
                });
            }
        }

      
        public bool IsActiveEegAnalyser
        {
            get { return GetProperty(() => IsActiveEegAnalyser); }
            set { SetProperty(() => IsActiveEegAnalyser, value, () =>
                {
                    // The panel is opened first. The analyser layout is then loaded and the
                    // analyser is synced to the current page start, page length and overview
                    // interval, in that order.
                    EegAnalyserViewModel.IsClosed = !value;
                    if (value)
                    {
                        EegAnalyserViewModel.LoadAnalyserLayout();
                        Messenger.Default.Send(NavigationMessage.SetPageBegin(WindowId, EegDocumentViewModel.PageBegin), WindowId);
                        Messenger.Default.Send(NavigationMessage.SetPageLength(WindowId, EegDocumentViewModel.PageLength), WindowId);
                        Messenger.Default.Send(NavigationMessage.SetAnalyserPageLength(WindowId, EegDocumentViewModel.TimebarOverviewInterval), WindowId);
                    }
                }); }
        }

        private bool LoadLanrelorFiles()
        {
            return true;
        }
       
        public bool IsActiveLanrelor
        {
            get { return GetProperty(() => IsActiveLanrelor); }
            set
            {
                SetProperty(() => IsActiveLanrelor, value, () =>
                {
                    // Opening loads the Lanrelor layout and sends the current page start. Closing
                    // closes the view, unloads the layout and archives files.
                    LanrelorViewModel.IsClosed = !value;
                    if (value)
                    {
                        if (LoadLanrelorFiles())
                        {
                            LanrelorViewModel.LoadLanrelorLayout();
                            Messenger.Default.Send(NavigationMessage.SetPageBegin(WindowId, EegDocumentViewModel.PageBegin), WindowId);
                        }
                    }
                    else
                    {
                        LanrelorViewModel.CloseLanrelorView();
                        LanrelorViewModel.UnloadLanrelorLayout();
                        ArchiveLanrelorFiles();
                    }
                });
            }
        }

        public bool IsActiveAmplitudeMaps
        {
            get { return GetProperty(() => IsActiveAmplitudeMaps); }
            set { SetProperty(() => IsActiveAmplitudeMaps, value, () =>
                {
                    if (value)
                    {
                        // The visual is loaded before the panel is unclosed, so it has content
                        // when shown. The amplitude-map cursors on the trace view follow the
                        // panel's state.
                        mapAmplitudeViewModel.LoadVisual();
                    }
                    mapAmplitudeViewModel.IsClosed = !value;
                    EegDocumentViewModel.ShowAmplitudeMapCursors = value;
                }); }
        }

        public bool IsActiveFrequencyMaps
        {
            get { return GetProperty(() => IsActiveFrequencyMaps); }
            set { SetProperty(() => IsActiveFrequencyMaps, value, () =>
                {
                    if (value)
                    {
                        // Like the amplitude map, the visual loads only when opening, not when
                        // closing.
                        mapFrequencyViewModel.LoadVisual();
                    }
                    mapFrequencyViewModel.IsClosed = !value;
                }); }
        }

        public bool IsActiveVideo
        {
            get { return GetProperty(() => IsActiveVideo); }
            set { SetProperty(() => IsActiveVideo, value, () =>
                {
                    VideoViewModel.IsClosed = !value;
                    if (value)
                    {
                        // When opened, the video jumps to the trace's video position, and the
                        // trace's video cursor takes the frame duration of the video.
                        VideoViewModel.VideoPosition = EegDocumentViewModel.VideoPosition;
                        EegDocumentViewModel.VideoCursorDuration = VideoViewModel.FrameDuration;
                    }
                    // Open or closed, the panel state is broadcast on this window's channel.
                    Messenger.Default.Send(NavigationMessage.SetShowVideoPanel(WindowId, value), WindowId);
                }); }
        }

        public bool IsActiveMeasureTool
        {
            get { return GetProperty(() => IsActiveMeasureTool); }
            set { SetProperty(() => IsActiveMeasureTool, value, () =>
                {
                    measureToolViewModel.IsClosed = !value;
                    // The advanced measure cursor on the trace view is on exactly while the
                    // measure tool panel is open.
                    EegDocumentViewModel.IsActiveMeasureCursorAdvanced = value;
                }); }
        }

        public bool IsActiveEvents
        {
            get { return GetProperty(() => IsActiveEvents); }
            set { SetProperty(() => IsActiveEvents, value, () =>
                {
                    eventViewViewModel.IsClosed = !value;
                    if (value)
                    {
                        // When opened, the event list is synced to the current page start and
                        // length.
                        eventViewViewModel.Synchronize(EegDocumentViewModel.PageBegin, EegDocumentViewModel.PageLength);
                    }
                }); }
        }

        public bool IsActiveMontageView
        {
            get { return GetProperty(() => IsActiveMontageView); }
            set { SetProperty(() => IsActiveMontageView, value, () =>
                {
                    montageViewViewModel.IsClosed = !value;
                }); }
        }

        public bool IsActiveHotKeys
        {
            get { return GetProperty(() => IsActiveHotKeys); }
            set { SetProperty(() => IsActiveHotKeys, value, () =>
                {
                    hotKeyViewModel.IsClosed = !value;
                }); }
        }

        public bool[] WindowsListVisibility
        {
            get { return GetProperty(() => WindowsListVisibility); }
            private set { SetProperty(() => WindowsListVisibility, value); }
        }

        public bool[] WindowsListEnablings
        {
            get { return GetProperty(() => WindowsListEnablings); }
            private set { SetProperty(() => WindowsListEnablings, value); }
        }

        public string[] WindowsListTitles
        {
            get { return GetProperty(() => WindowsListTitles); }
            private set { SetProperty(() => WindowsListTitles, value); }
        }

        public int[] WindowsListTags
        {
            get { return GetProperty(() => WindowsListTags); }
            private set { SetProperty(() => WindowsListTags, value); }
        }

        public string WindowTitle
        {
            get { return GetProperty(() => WindowTitle); }
            private set { SetProperty(() => WindowTitle, value); }
        }
                
        public List<String> Languages
        {
            get { return GetProperty(() => Languages); }
            set { SetProperty(() => Languages, value); }
        }

        public String CurrentLanguage
        {
            get { return GetProperty(() => CurrentLanguage); }
            set
            {
                // A real change writes the culture to the settings file through
                // SetCurrentLanguage.
                SetProperty(() => CurrentLanguage, value, () => SetCurrentLanguage(value));
            }
        }

        #endregion

        #region Methods
        /// <summary>
        /// Sets the current language.
        /// </summary>
        /// <param name="culture">The culture.</param>
        private void SetCurrentLanguage(string culture)
        {
            if (disableEvents)
                return;

            //Set new language: change only culture, not ui-culture
            if (String.IsNullOrEmpty(CurrentLanguage))
                return;

            try
            {
                // All cultures are grouped by English name and the first match is taken, so
                // "French (France)" gives fr-FR. A name that matches no culture leaves the
                // settings untouched.
                var cultureName = CultureInfo.GetCultures(CultureTypes.AllCultures)
                                            .ToLookup(x => x.EnglishName)[culture]
                                            .FirstOrDefault();
                if (cultureName != null)
                {
                    // Only the settings file is written. As the existing note says, the running
                    // thread's cultures are not changed here.
                    EegReviewer.SetLanguageInSettings(EegReviewer.DefaultSettingsPath, cultureName.Name);

                    var ms = GetService<IMessageBoxService>();
                    if (ms == null)
                        return;

                    // The warning needs a message box service. Without one, the setting is still
                    // saved and no message appears.
                    ms.ShowMessage(
                        resMgr.GetString("BackstagePreferencesLanguageChangeMessage"),
                        EegReviewer.ApplicationName,
                        MessageButton.OK,
                        MessageIcon.Warning);
                }
            }
            catch (Exception ex)
            {
                log.ErrorFormat("SetCurrentLanguage failed: {0}", ex.Message);
            }
        }

        public bool CanDisplayBaseTime(BaseTime baseTime)
        {
            // Delegates to the trace view model, which decides which time bases it can show.
            return EegDocumentViewModel.CanDisplayBaseTime(baseTime);
        }

        private void SetInWindowMessage(string message, System.Windows.Media.Color color, TimeSpan duration, SystemSoundType systemSoundType = SystemSoundType.None)
        {
            var inWindowMessageService = GetService<IInWindowMessageService>();
            if (inWindowMessageService != null)
            {
                inWindowMessageService.Show(message, color, TimeSpan.Zero, duration, TimeSpan.FromSeconds(0.3), systemSoundType);
            }
        }


        #region hot key navigator

        public void Options()
        {
            IDialogService backstageFacility = GetService<IDialogService>();
            // The options view model comes from the dependency container and is loaded before the
            // flavour flags are set on it.
            var viewModel = Ioc.Default.GetRequiredService<BackstageOptionsViewModel>();
            viewModel.Load();
            viewModel.IsBrainQuickLight = IsBrainQuickLight;
            viewModel.IsBrainQuick = IsBrainQuick;
            var Ok = new UICommand
            {
                IsDefault = true,
                Caption = resMgr.GetString("StrOk"),
                AllowCloseWindow = true,
                Command = new DelegateCommand(() =>
                {
                    // OK saves the options and then reloads settings in the time bar and the trace
                    // view. Cancel just closes the dialog without saving.
                    viewModel.Save();

                    TimeBarViewModel.LoadEegSettings();
                    EegDocumentViewModel.LoadSettings();
                })
            };

            var Cancel = new UICommand
            {
                IsCancel = true,
                Caption = resMgr.GetString("StrCancel"),
                AllowCloseWindow = true
            };
            // Shows the Dialog window.
            if (backstageFacility == null)
                return;
            // With no dialog service the dialog never opens, even though the view model was
            // already loaded.
            backstageFacility.ShowDialog(new[] { Ok, Cancel }, resMgr.GetString("StrOptions"), viewModel);
        }
        #endregion

        #region others
        public DelegateCommand OptionsCommand
        {
            get { return new DelegateCommand(Options); }
        }

        private void DisposeWindow()
        {
            // A running analysis is stopped first, before any settings or the visit context are
            // saved.
            if (eegService.AnalyserService.IsRunning)
            {
                eegService.AnalyserService.StopAnalyseData();
            }

            if (EegDocumentViewModel.SelectedMontage.MontageType != MontageType.AsRecorded) // don't store it ! It's is recalculated
            {
                settingsService.SetCurrentMontageId(this.EegDocumentViewModel.SelectedMontage.ID);
            }

            // The source matrix id is always saved. The analyser protocol id is saved only when
            // one is selected.
            settingsService.SetCurrentSrcMatrixId(EegDocumentViewModel.SelectedSrcMatrix.ID);

            if (null != EegAnalyserViewModel.SelectedAnalyserProtocol)
                settingsService.SetCurrentAnalyserProtocolId(EegAnalyserViewModel.SelectedAnalyserProtocol.ID);

            // Save the dock layout.
            var dockLayoutService = GetService<IDockLayoutService>();
            if (dockLayoutService != null)
            {
                // The dock layout is kept on this instance in DockLayout. The ribbon layout goes
                // to the shared settings.
                DockLayout = dockLayoutService.Save();
            }
            // Ribbon
            var ribbonLayoutService = GetService<IRibbonLayoutService>();
            if (ribbonLayoutService != null)
            {
                settingsService.SetEegRibbonLayout(ribbonLayoutService.Save());
            }

            // Broadcast with this window's id and type, so the window manager can remove it.
            Messenger.Default.Send(new MessageCloseWindow
            {
                MessageType = MessageCloseWindowType.WindowEeg,
                WindowId = WindowId
            });
            
            // Copies every patient field of the shared visit context into a transfer object.
            // ExamRequiring maps to ExamRequestingDoctor.
            var visitContext = new VisitContexDto
            {
                PatientAddress = eegService.VisitContext.PatientAddress,
                HospitalDepartment = eegService.VisitContext.HospitalDepartment,
                PatientBirthDate = eegService.VisitContext.PatientBirthDate,
                PatientCity = eegService.VisitContext.PatientCity,
                PatientCode1 = eegService.VisitContext.PatientCode1,
                PatientCode2 = eegService.VisitContext.PatientCode2,
                PatientComment = eegService.VisitContext.PatientComment,
                PatientCountry = eegService.VisitContext.PatientCountry,
                PatientDoctorTechnician = eegService.VisitContext.PatientDoctorTechnician,
                PatientFirstName = eegService.VisitContext.PatientFirstName,
                PatientHeight = eegService.VisitContext.PatientHeight,
                PatientId = eegService.VisitContext.PatientId,
                PatientInsuranceCompany = eegService.VisitContext.PatientInsuranceCompany,
                PatientInsuranceNumber = eegService.VisitContext.PatientInsuranceNumber,
                PatientLastName = eegService.VisitContext.PatientLastName,
                PatientMaidenName = eegService.VisitContext.PatientMaidenName,
                PatientMarker = eegService.VisitContext.PatientMarker,
                PatientProvince = eegService.VisitContext.PatientProvince,
                PatientSexMale = eegService.VisitContext.PatientSexMale,
                PatientTelephoneHome = eegService.VisitContext.PatientTelephoneHome,
                PatientTelephoneWork = eegService.VisitContext.PatientTelephoneWork,
                PatientWeight = eegService.VisitContext.PatientWeight,
                PatientZipCode = eegService.VisitContext.PatientZipCode,
                ResourceId = eegService.VisitContext.ResourceId
            };
            // send back the examfiles
            visitContext.ExamFiles = new List<ExamContextDto>(eegService.VisitContext.ExamFiles.Select(e =>
                new ExamContextDto
                {
                    ExamCode = e.ExamCode,
                    ExamComment = e.ExamComment,
                    ExamDoctor = e.ExamDoctor,
                    ExamFileDate = e.ExamFileDate,
                    ExamFileId = e.ExamFileId,
                    ExamHospital = e.ExamHospital,
                    ExamId = e.ExamId,
                    ExamMarker = e.ExamMarker,
                    ExamReportFileId = e.ExamReportFileId,
                    ExamRequestingDoctor = e.ExamRequiring,
                    ExamTechnician = e.ExamTechnician,
                    ListPathFileVideo = e.ListPathFileVideo,
                    PathFileAnalysis = e.PathFileAnalysis,
                    PathFileEeg = e.PathFileEeg,
                    PathFileEvents = e.PathFileEvents,
                    PathFileReport = e.PathFileReport,
                    Primary = e.Primary
                }));

            // The copied visit context, with all exam files, goes out as the review-closed
            // message.
            Messenger.Default.Send(new MessageCloseEegReview(visitContext));

            // The screen recorder is uninitialized only if a screenshot or recording initialized
            // it, and the flag is reset.
            if (videoCapturerAlreadyInitialized)
            {
                videoCapturer.Uninitialize();
                videoCapturerAlreadyInitialized = false;
            }
        }

        private void ArchiveLanrelorFiles()
        {
        }

        private void StopAllSilentProcesses()
        {
            // Stops background work in every embedded view model that implements
            // IBackgroundProcessContainer. Others are skipped.
            foreach(var viewModel in embeddedViewmodelCollection)
                if (viewModel is IBackgroundProcessContainer backgroundProcessContainer)
                    backgroundProcessContainer.StopAllBackgroundProcesses();
        }
        #endregion others
        #endregion Methods

        #region Call backs

        #region Titlewindow
        private void SetWindowTitle()
        {
            // Built as "EEG - name - recording date", then a localized read-only suffix in
            // brackets and ": n" when WindowNumber is above 0. For example, window 2 of a
            // read-only exam ends in "]: 2". The anonymous name replaces the patient name when
            // IsAnonymized is set.
            WindowTitle = String.Format("EEG - {0} - {1}{2}{3}",
                IsAnonymized ? AnonymousPatient : eegService.VisitContext.PatientFullName,
                ExamInfo.RecordingDate,
                ExamInfo.IsReadOnly ? " [" + resMgr.GetString("StrWindowsTitleSuffixReadOnly") + "]" : string.Empty,
                WindowNumber > 0 ? string.Format(": {0}",WindowNumber) : String.Empty);
        }
        #endregion


        #region BrainQuick 2.10

        #region Reduction 

        public bool IsVisibleReductionTab
        {
            get { return GetProperty(() => IsVisibleReductionTab); }
            set { SetProperty(() => IsVisibleReductionTab, value); }
        }

        

        public ObservableCollection<ReductionProtocol> ReductionProtocols
        {
            get { return GetProperty(() => ReductionProtocols); }
            set
            {
                SetProperty(() => ReductionProtocols, value, () =>
                {
                    // When the new collection does not contain the current selection (for example
                    // after a reload), its first protocol is selected. An empty or null collection
                    // keeps the old selection.
                    if (ReductionProtocols != null && ReductionProtocols.Count > 0)
                    {
                        if (SelectedReductionProtocol == null ||
                            !ReductionProtocols.Contains(SelectedReductionProtocol))
                        {
                            SelectedReductionProtocol = ReductionProtocols[0];
                        }
                    }
                });
            }
        }

        public ReductionProtocol SelectedReductionProtocol
        {
            get { return GetProperty(() => SelectedReductionProtocol); }
            set
            {
                SetProperty(() => SelectedReductionProtocol, value, () =>
                {
                    // Every selection change rebuilds the preview ranges. The brush and visibility
                    // setters trigger the same rebuild.
                    SelectedReductionProtocolChanged();
                });
            }
        }

        public List<ReductionInterval> ReductionPreviewRanges
        {
            get { return GetProperty(() => ReductionPreviewRanges); }
            set { SetProperty(() => ReductionPreviewRanges, value); }
        }

        public Brush ReductionPreviewBrush
        {
            get { return GetProperty(() => ReductionPreviewBrush); }
            set { SetProperty(() => ReductionPreviewBrush, value, () => { SelectedReductionProtocolChanged(); }); }
        }

        public bool ShowReductionPreview
        {
            get { return GetProperty(() => ShowReductionPreview); }
            set { SetProperty(() => ShowReductionPreview, value, () => { SelectedReductionProtocolChanged(); }); }
        }

        public void SelectedReductionProtocolChanged()
        {
            // Recomputes the intervals the protocol would keep or cut for this service's
            // recording. The result replaces ReductionPreviewRanges as a whole list.
            var list = ReductionTaskHelper.MakeSelections(eegService, SelectedReductionProtocol);
            ReductionPreviewRanges = list;
            // The time bar draws the same preview along the whole exam.
            TimeBarViewModel.ReductionPreviewRanges = list;
            TimeBarViewModel.ShowReductionPreview = ShowReductionPreview;
        }

        public DelegateCommand CommandReductionProtocolSetup
        {
            get
            {
                if (commandReductionProtocolSetup == null)
                {
                    commandReductionProtocolSetup = new DelegateCommand(ExecuteCommandReductionProtocolSetup, CanExecuteCommandReductionProtocolSetup);
                }
                return commandReductionProtocolSetup;
            }
        }

        private bool CanExecuteCommandReductionProtocolSetup()
        {
            return true;
        }

        private void ExecuteCommandReductionProtocolSetup()
        {
            // An empty collection is created on first use, so the dialog can open with no
            // protocols.
            if (ReductionProtocols == null)
            {
                ReductionProtocols = new ObservableCollection<ReductionProtocol>();
            }

            var list = new List<ReductionProtocol>();
            ReductionProtocol selectedDuplicated = null;
            foreach (var protocol in ReductionProtocols)
            {
                if (SelectedReductionProtocol == protocol)
                {
                    // The dialog edits duplicates, so the live protocols stay untouched until OK.
                    // The copy of the selected protocol is tracked so the dialog opens with it
                    // selected.
                    selectedDuplicated = protocol.Duplicate();
                    list.Add(selectedDuplicated);
                }
                else
                {
                    list.Add(protocol.Duplicate());
                }
            }

            // The dialog opens maximized and centred on its owner, with the current event
            // definitions for building rules.
            var window = new Zendeza.Controls.Reduction.ProtocolWindow(list, eegService.EventService.GetAllEventDefinitions())
                {
                    WindowState = WindowState.Maximized,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                    SelectedProtocol = selectedDuplicated
                };

            var result = window.ShowDialog();
            // Only an explicit true result applies the changes. Cancel or closing the window keeps
            // the old list.
            if (result.HasValue && result.Value)
            {
                // The collection is refilled in place rather than replaced, so the setter's
                // auto-select rule does not run. Selection is restored below by the ID of the
                // protocol chosen in the dialog.
                ReductionProtocols.Clear();
                foreach (var protocol in window.Protocols)
                {
                    ReductionProtocols.Add(protocol);
                }

                // If no protocol is chosen or none has its ID, FirstOrDefault gives null, and then the run
                // command cannot execute.
                SelectedReductionProtocol = ReductionProtocols.FirstOrDefault(p => p.ID == window.SelectedProtocol?.ID);
                Messenger.Default.Send(new MessageReductionProtocolsChanged());
            }
        }

        public DelegateCommand CommandReductionRun
        {
            get
            {
                if (commandReductionRun == null)
                {
                    commandReductionRun = new DelegateCommand(ExecuteCommandReductionRun, CanExecuteCommandReductionRun);
                }
                return commandReductionRun;
            }
        }
        private bool CanExecuteCommandReductionRun()
        {
            // The run is allowed only with a selected protocol.
            return SelectedReductionProtocol != null;
        }
        /// <summary>
        /// Launches reduction of Eeg and Video files in the background 
        /// </summary>
        private void ExecuteCommandReductionRun()
        {
            log.Info("WindowEegModel - MessageRunReduction");

            // The task is built for this service with only the selected protocol and sent out with
            // the window id for background work.
            var task = ReductionTaskHelper.CreateReductionTask("", eegService, new List<ReductionProtocol> { SelectedReductionProtocol });
            Messenger.Default.Send(new MessageRunReduction(WindowId, task));
            var eesrv = IocServiceContainer.GetService<EegService>(ServiceId);
            // With more than one exam file the audit text uses the visit's exam ids and the first
            // file date. Otherwise it uses the first exam's id. Each case sends its own audit
            // code.
            if (eesrv.VisitContext.ExamFiles.Count > 1)
            {
                var desc = "Start reduction on  " + eesrv.VisitContext.ExamIds +" "+ eesrv.VisitContext.ExamFiles.FirstOrDefault().ExamFileDate.ToString()+ " " + SelectedReductionProtocol.Name;
                new AuditLogInfoEventArgs(29, desc, "Start Background Reduction on Multiview"); 
                AuditLogService.Instance.SendEvent(29, desc, "Start Background Reduction on Multiview");
                return;
            }
            var desc2 = "Start reduction on " + eesrv.VisitContext.ExamFiles.FirstOrDefault().ExamId.ToString() +" "+ eesrv.VisitContext.ExamFiles.FirstOrDefault().ExamFileDate.ToString() + " " + SelectedReductionProtocol.Name;
            new AuditLogInfoEventArgs(28, desc2, "Start Background Reduction");
            AuditLogService.Instance.SendEvent(28, desc2, "Start Background Reduction");
        }

        public DelegateCommand CommandHideReductionPreview
        {
            get
            {
                if (commandHideReductionPreview == null)
                {
                    commandHideReductionPreview = new DelegateCommand(ExecuteCommandHideReductionPreview, CanExecuteCommandHideReductionPreview);
                }
                return commandHideReductionPreview;
            }
        }
        private bool CanExecuteCommandHideReductionPreview()
        {
            return true;
        }

        private void ExecuteCommandHideReductionPreview()
        {
            // Hiding clears ShowReductionPreview, whose callback rebuilds the preview ranges.
            ShowReductionPreview = false;
        }
        #endregion Reduction



        /// <summary>
        /// Gets the command analyser protocol setup.
        /// </summary>
        public DelegateCommand<AnalyserProtocol> CommandAnalyserProtocolSetup
        {
            get
            {
                if (commandAnalyserProtocolSetup == null)
                {
                    commandAnalyserProtocolSetup = new DelegateCommand<AnalyserProtocol>(ExecuteCommandAnalyserProtocolSetup, CanExecuteCommandAnalyserProtocolSetup);
                }
                return commandAnalyserProtocolSetup;
            }
        }
        /// <summary>
        /// Determines whether this instance can execute command analyser protocol setup the specified analyser protocol info.
        /// </summary>
        /// <param name="analyserProtocolInfo">The analyser protocol info.</param>
        /// <returns>
        ///   <c>true</c> if this instance can execute command analyser protocol setup the specified analyser protocol info; otherwise, <c>false</c>.
        /// </returns>
        private bool CanExecuteCommandAnalyserProtocolSetup(AnalyserProtocol analyserProtocolInfo)
        {
            return analyserProtocolInfo != null;
        }
        /// <summary>
        /// Executes the command analyser protocol setup.
        /// </summary>
        /// <param name="analyserProtocolInfo">The analyser protocol info.</param>
        private void ExecuteCommandAnalyserProtocolSetup(AnalyserProtocol analyserProtocolInfo)
        {
            // Column widths are seeded from the saved grid settings and written back after the
            // dialog.
            var gridsSetting = settingsService.GetSetting<AnalyserSetupGridsSetting>();

            var viewModel = new Zendeza.Controls.EegAnalyserSetup.ViewModel.EegAnalyserSetupDialogModel(WindowId, ServiceId, analyserProtocolInfo.ID)
            {
                LayoutsColumnWidth = gridsSetting.LayoutsColumnWidth,
                CellsColumnWidth = gridsSetting.CellsColumnWidth,
                CellLayoutsColumnWidth = gridsSetting.CellLayoutsColumnWidth,
                MonopolarChannelsColumnWidth = gridsSetting.MonopolarChannelsColumnWidth,
                GroupChannelsColumnWidth = gridsSetting.GroupChannelsColumnWidth,
            };

            var dialogService = GetService<IDialogService>();
            // Modal when a dialog service exists. Without one, the steps below still run with the
            // unchanged values.
            if (dialogService != null)
                dialogService.ShowDialog(null, resMgr.GetString("ViewAnalyserSetupStringCaption"), viewModel);

            // Protocols are reloaded and the current one reset only if something changed or a
            // different protocol was chosen in the dialog.
            if (viewModel.HasChanged || viewModel.SelectedAnalyserProtocolID != analyserProtocolInfo.ID)
            {
                EegAnalyserViewModel.InitializeAllAnalyserProtocol();
                EegAnalyserViewModel.SetCurrentProtocol(viewModel.SelectedAnalyserProtocolID);
            }

            // The widths are saved whatever happens in the dialog, so resized columns persist even
            // when no protocol changed.
            gridsSetting.LayoutsColumnWidth = viewModel.LayoutsColumnWidth;
            gridsSetting.CellsColumnWidth = viewModel.CellsColumnWidth;
            gridsSetting.CellLayoutsColumnWidth = viewModel.CellLayoutsColumnWidth;
            gridsSetting.MonopolarChannelsColumnWidth = viewModel.MonopolarChannelsColumnWidth;
            gridsSetting.GroupChannelsColumnWidth = viewModel.GroupChannelsColumnWidth;
            settingsService.SetSetting(gridsSetting);
        }

        #region anonymization
        public DelegateCommand CommandLockDown
        {
            get
            {
                if (commandLockDown == null)
                {
                    commandLockDown = new DelegateCommand(ExecuteCommandLockDown, CanExecuteCommandLockDown);
                }
                return commandLockDown;
            }
        }
        private bool CanExecuteCommandLockDown()
        {
            return true;
        }
        private void ExecuteCommandLockDown()
        {
            // Lockdown is only requested with this window's id. The receiver carries it out.
            Messenger.Default.Send(new MessageLockDown(WindowId));
        }

        public DelegateCommand CommandSwitchUser
        {
            get
            {
                if (commandSwitchUser == null)
                {
                    commandSwitchUser = new DelegateCommand(ExecuteCommandSwitchUser, CanCommandSwitchUser);
                }
                return commandSwitchUser;
            }
        }

        private bool CanCommandSwitchUser()
        {
            return true;
        }

        private void ExecuteCommandSwitchUser()
        {
            // The switch-user request has no window id. OnSwitchUser later refreshes the shown
            // user when MessageSwitchUserExecuted comes back.
            Messenger.Default.Send(new MessageSwitchUser());
        }

        #endregion

        #region Archive

        public DelegateCommand CommandOpenCreateReport
        {
            get
            {
                if (commandOpenCreateReport == null)
                {
                    commandOpenCreateReport = new DelegateCommand(ExecuteCommandOpenCreateReport, CanExecuteCommandOpenCreateReport);
                }
                return commandOpenCreateReport;
            }
        }
        private bool CanExecuteCommandOpenCreateReport()
        {
            return true;
        }
        private void ExecuteCommandOpenCreateReport()
        {
             // Only sends a request with this window's id. Creating or opening the report is done
             // by the receiver.
             Messenger.Default.Send(new MessageOpenCreateReport(WindowId));
        }
        #endregion

        #region Copy to report

        public DelegateCommand<FrameworkElement> CommandCopyEegPageToReport
        {
            get
            {
                if (commandCopyEegPageToReport == null)
                {
                    commandCopyEegPageToReport = new DelegateCommand<FrameworkElement>(t => ExecuteCommandCopyEegPageToReport(t),
                        t => CanExecuteCommandCopyEegPageToReport());
                }
                return commandCopyEegPageToReport;
            }
        }

        private bool CanExecuteCommandCopyEegPageToReport()
        {
            return true;
        }

        public void ExecuteCommandCopyEegPageToReport(FrameworkElement target)
        {
            // Without the copy service, the failure is only logged and nothing is copied.
            var copyToReportService = GetService<ICopyToReportService>();
            if (copyToReportService == null)
            {
                log.ErrorFormat("WindowEegModel.ExecuteCommandCopyEegPageToReport failed: CopyToReportService not available");
                return;
            }
            // A local service is resolved again by ServiceId and shadows the field for the rest of
            // the method.
            var eegService = IocServiceContainer.GetService<EegService>(ServiceId);
            // The anonymous name is used when anonymized. Otherwise it is last name then first
            // name, not PatientFullName.
            var patientName = IsAnonymized ? AnonymousPatient : eegService.VisitContext.PatientLastName + " " + eegService.VisitContext.PatientFirstName;
            // The title is the page start's short date and long time, the patient name, then the
            // localized birth-date label and long birth date.
            var title = EegDocumentViewModel.PageBegin.ToShortDateString() + " " + EegDocumentViewModel.PageBegin.ToLongTimeString() + " " + patientName + ", "+ resMgr.GetString("StrBirthdate") + " " + eegService.VisitContext.PatientBirthDate.ToLongDateString();
            // The stats line lists high-pass, low-pass and gain as "label: value", with Hz after
            // both filter values, then the notch state as a localized yes or no.
            var stats = resMgr.GetString("BarEditItemHPFilter") + ": " + EegDocumentViewModel.SelectedHighPass + " Hz " + resMgr.GetString("BarEditItemLPFilter") + ": " + EegDocumentViewModel.SelectedLowPass + " Hz " + resMgr.GetString("BarEditItemGain") + ": "  +  EegDocumentViewModel.SelectedGain + " ";
            if (EegDocumentViewModel.IsActiveNotch)
                stats = stats + resMgr.GetString("MenuToolsTraceNotch") + ": " + resMgr.GetString("StrYes");
            else
                stats = stats + resMgr.GetString("MenuToolsTraceNotch") + ": " + resMgr.GetString("StrNo");
            
            // The page is copied from the given visual element with the title and stats, and then
            // a copy notice is broadcast with this window's id.
            copyToReportService.CopyEEGPageToReport(target, title, stats);

            Messenger.Default.Send(new MessageCopyToReport(WindowId));
        }

        public DelegateCommand<FrameworkElement> CommandCopyScreenToReport
        {
            get
            {
                if (commandCopyScreenToReport == null)
                {
                    commandCopyScreenToReport = new DelegateCommand<FrameworkElement>(t => ExecuteCommandCopyScreenToReport(t),
                        t => CanExecuteCommandCopyScreenToReport());
                }
                return commandCopyScreenToReport;
            }
        }

        private bool CanExecuteCommandCopyScreenToReport()
        {
            return false;
        }

        public void ExecuteCommandCopyScreenToReport(FrameworkElement target)
        {
        }
        #endregion


        #region Printer

        public DelegateCommand<Montage> CommandPrinterSetup
        {
            get
            {
                if (commandPrinterSetup == null)
                {
                    commandPrinterSetup = new DelegateCommand<Montage>(ExecuteCommandPrinterSetup, CanExecuteCommandPrinterSetup);
                }

                return commandPrinterSetup;
            }
        }

        private bool CanExecuteCommandPrinterSetup(Montage montageInfo)
        {
            return true;
        }

        private void ExecuteCommandPrinterSetup(Montage montageInfo)
        {
            var viewModel = new PrinterSetupViewModel();
            
            var dialogService = GetService<IDialogService>();
            if (dialogService == null)
                return;
            // Only an OK command is offered. Saving is left to the printer view model's CommandOk.
            dialogService.ShowDialog(new[] { viewModel.CommandOk }, resMgr.GetString("StrCaptionPrinterSetup"), viewModel);
        }

        #endregion

        #region Lanrelor

        public DelegateCommand CommandLanrelorSetup
        {
            get
            {
                if (commandLanrelorSetup == null)
                {
                    commandLanrelorSetup = new DelegateCommand(ExecuteCommandLanrelorSetup, CanExecuteCommandLanrelorSetup);
                }

                return commandLanrelorSetup;
            }
        }

        private bool CanExecuteCommandLanrelorSetup()
        {
            return true;
        }

        private void ExecuteCommandLanrelorSetup()
        {
            var viewModel = new Zendeza.Controls.Lanrelor.ViewModel.LanrelorSetupViewModel();

            var dialogService = GetService<IDialogService>();
            if (dialogService == null)
                return;

            // As with the printer, the dialog shows only the view model's own OK command, and
            // nothing happens without a dialog service.
            dialogService.ShowDialog(new[] { viewModel.CommandOk }, resMgr.GetString("StrCaptionLanrelorSetup"), viewModel);
        }

        #endregion

        #region Event
        public List<EventMarkerDefinition> EventMarkerDefinitions
        {
            get { return GetProperty(() => EventMarkerDefinitions); }
            set { SetProperty(() => EventMarkerDefinitions, value); }
        }

        public DelegateCommand CommandEventSetup
        {
            get
            {
                if (commandEventSetup == null)
                {
                    commandEventSetup = new DelegateCommand(ExecuteCommandEventSetup, CanExecuteCommandEventSetup);
                }

                return commandEventSetup;
            }
        }

        private void ExecuteCommandEventSetup()
        {
            // The dialog gets this instance as its parent view model before it is shown.
            var viewModel = new EventSetupDialogModel(ServiceId);
            ((ISupportParentViewModel)viewModel).ParentViewModel = this;

            var dialogService = GetService<IDialogService>();
            if (dialogService != null)
                dialogService.ShowDialog(null, resMgr.GetString("StrCaptionEventSetup"), viewModel);

            // After changes the pending insertion marker is cleared. The definitions are reloaded
            // into both this window and the trace view, and MarkersChanged goes out on the service
            // channel so other windows on the same recording update.
            if (viewModel.HasChanged)
            {
                EegDocumentViewModel.InsertionMarker = null;
                EventMarkerDefinitions = EegDocumentViewModel.EventMarkerDefinitions = eegService.EventService.GetSetupEventDefinitions();
                Messenger.Default.Send(MarkingMessageType.MarkersChanged, ServiceId);
            }
        }


        private bool CanExecuteCommandEventSetup()
        {
            return true;
        }

        #endregion

        #region Video capture

        public bool IsEnabledScreenCapture
        {
            get { return GetProperty(() => IsEnabledScreenCapture); }
            set
            {
                // The path is built first. An empty path means no record folder is set: the user
                // was told, and the property keeps its old value.
                var filePath = GetVideoScreenCaptureFilePath();
                if (filePath == string.Empty) return;

                SetProperty(() => IsEnabledScreenCapture, value, () =>
                {
                    SetScreenCapture(filePath);
                });
            }
        }

        private string GetScreenshotFilePath()
        {
            var ext = ".png";
            var dateNow = DateTime.Now;

            // The name is the patient full name, " - ", then year, month and day with no
            // separator, an underscore, then two-digit hour, minute and second. A capture at
            // 9:05:07 ends in "_090507.png".
            var fileName = $"{eegService.VisitContext.PatientFullName} - {dateNow.Year}{dateNow.Month:00}{dateNow.Day:00}_{dateNow.Hour:00}{dateNow.Minute:00}{dateNow.Second:00}{ext}";

            var folderPath = settingsService.GetFolderPathScreenshot();
            // An empty folder setting shows a prompt and returns an empty string, which callers
            // check before capturing.
            if (string.IsNullOrEmpty(folderPath))
            {
                GetService<IMessageBoxService>().ShowMessage(resMgr.GetString("MsgSelectScreenShotFilePath"));
                return string.Empty;
            }

            return Path.Combine(folderPath, fileName);
        }

        private string GetVideoScreenCaptureFilePath()
        {
            var ext = ".mp4";
            var dateNow = DateTime.Now;

            var fileName = $"{eegService.VisitContext.PatientFullName} - {dateNow.Year}{dateNow.Month:00}{dateNow.Day:00}_{dateNow.Hour:00}{dateNow.Minute:00}{dateNow.Second:00}{ext}";

            var folderPath = settingsService.GetFolderPathScreenRecord();
            if (string.IsNullOrEmpty(folderPath))
            {
                GetService<IMessageBoxService>().ShowMessage(resMgr.GetString("MsgSelectVideoScreenCaptureFilePath"));
                return string.Empty;
            }

            return Path.Combine(folderPath, fileName);
        }


        /// <summary>
        /// One recorder is shared by screen recording and screenshots. The initialized flag ensures
        /// Initialize runs once per window and Uninitialize runs in DisposeWindow.
        /// </summary>
        private ZdSoftVideoCapturer videoCapturer;
        private bool videoCapturerAlreadyInitialized;
        private bool isScreenCapturing;


        private void SetScreenCapture(string filePath)
        {
            try
            {
                // Created lazily. If construction throws, a message about installing the library
                // is shown and the capture state is left unchanged.
                if (videoCapturer == null)
                    videoCapturer = new ZdSoftVideoCapturer();
            }
            catch (Exception)
            {
                GetService<IMessageBoxService>().ShowMessage(resMgr.GetString("MsgScnLibInstall"));

                return;
            }

            // isScreenCapturing decides the direction: when idle, capture starts to the given
            // path; when capturing, it stops.
            if (!isScreenCapturing)
            {
                if (!videoCapturerAlreadyInitialized)
                {
                    videoCapturer.Initialize();
                    videoCapturerAlreadyInitialized = true;
                }

                videoCapturer.StartCapture(filePath);
            }
            else
            {
                // Stopping writes an audit entry naming the path passed to this call.
                videoCapturer.StopCapture();

                var desc = "Add " + filePath;
                new AuditLogInfoEventArgs(33, desc, "Screen Record");
                AuditLogService.Instance.SendEvent(33, desc, "Screen Record");
            }
                
            // Flips the internal state after a start or a stop, keeping the next call in the
            // opposite direction.
            isScreenCapturing = !isScreenCapturing;
        }

        #region Screenshot

        public DelegateCommand CommandScreenshotCapture
        {
            get
            {
                if (commandScreenshotCapture == null)
                {
                    commandScreenshotCapture = new DelegateCommand(ExecuteCommandScreenshotCapture, CanExecuteCommandScreenshotCapture);
                }

                return commandScreenshotCapture;
            }
        }

        private bool CanExecuteCommandScreenshotCapture()
        {
            return true;
        }

        public void ExecuteCommandScreenshotCapture()
        {
            try
            {
                // Same lazy creation and install message as recording, checked before the path is
                // built.
                if (videoCapturer == null)
                    videoCapturer = new ZdSoftVideoCapturer();
            }
            catch (Exception)
            {
                GetService<IMessageBoxService>().ShowMessage(resMgr.GetString("MsgScnLibInstall"));

                return;
            }

            // An empty path means no screenshot folder is set, so nothing is captured.
            var filePath = GetScreenshotFilePath();
            if (filePath == string.Empty)
            {
                return;
            }

            // Initialized here if recording has not done it yet, so a screenshot works before any
            // recording.
            if (!videoCapturerAlreadyInitialized)
            {
                videoCapturer.Initialize();
                videoCapturerAlreadyInitialized = true;
            }

            // Each screenshot is written to its own time-stamped path and recorded in the audit
            // log.
            videoCapturer.ScreenShot(filePath);

            var desc = "Add " + filePath;
            new AuditLogInfoEventArgs(32, desc,"Screenshot");
            AuditLogService.Instance.SendEvent(32, desc, "Screenshot");
        }
        #endregion
        #endregion


        #region Commands


        /// <summary>
        /// Gets the command activate window.
        /// </summary>
        /// <value>
        /// The command activate window.
        /// </value>
        public DelegateCommand<object> CommanActivateWindow
        {
            get
            {
                if (commandActivateWindow == null)
                {
                    // The command parameter must be an int window id, such as a value from
                    // WindowsListTags. It is sent with no token as a request to activate that window.
                    commandActivateWindow = new DelegateCommand<object>(value =>
                    {
                        var message = new MessagePrimaryWindows
                        {
                            MessageType = MessagePrimaryWindowsType.ActivateWindow,
                            ActiveWindow = (int)value,
                        };
                        Messenger.Default.Send(message);
                    });
                }
                return commandActivateWindow;
            }
        }

         #endregion

        #endregion

        #endregion Call backs
    }
}
