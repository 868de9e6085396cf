/*
 * Builds the document's review state and holds the reaction monitor, SRC setup, page width and
 * monitor calibration logic that the ribbon and trace view drive. The constructor first captures
 * the UI synchronization context and the ids. It then gets the EEG service for its service id and
 * derives the per-window montage and trace data services and the exam information from it. Next it
 * fills the choice lists, loads preferences, map settings, the current SRC matrix and montage,
 * registers messenger handlers keyed by window or service id, and builds the event gallery
 * collections. A reaction analysis reads the page centre, the selected montage and matrix, and the
 * cached lines and groups, and every run also refreshes the spectrum of the last chosen line. Page
 * length follows the control width reported by CommandChangeWidth, the selected base time and the
 * pixel-per-cm calibration, which BackStageClosed saves and applies once it has changed.
 */
using DevExpress.Mvvm;
using DevExpress.Xpf.Docking;
using Zendeza.Controls.Core.Messages;
using Zendeza.Controls.Core.Objects;
using Zendeza.Controls.Core.ServiceContracts;
using Zendeza.Controls.Core.ViewModel;
using Zendeza.Controls.Core.ViewModelContracts;
using Zendeza.Controls.ErpManager.ViewModel;
using Zendeza.Controls.Printing.ViewModel;
using Zendeza.Controls.Shortcuts.Messages;
using Zendeza.Controls.Video.Types;
using Zendeza.Domain.ComplexTypes;
using Zendeza.Domain.Core.Entities;
using Zendeza.Domain.Entities;
using Zendeza.Domain.Types;
using Zendeza.EegReviewX.Services;
using Zendeza.EegReviewX.Services.DirectServices;
using Zendeza.Framework.FileOperations;
using Zendeza.Framework.Utility;
using Zendeza.Infrastructure.EegCommon;
using Zendeza.Infrastructure.EegCommon.Events;
using Zendeza.Infrastructure.EegCommon.General;
using Zendeza.Services.Settings;
using Zendeza.Services.Settings.Eeg;
using Zendeza.Services.Settings.Objects;
using Zendeza.Services.Settings.Types;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;

namespace Zendeza.EegReviewX.ViewModel
{
    /// <summary>
    /// ViewModel for the EegDocument view. This is the ViewModel used for the ActiveDocument in the DockLayoutManager and it is bound to the EegDocument view.
    /// </summary>
    internal sealed partial class EegDocumentViewModel : ViewModelBase, IMVVMDockingProperties, IDockedPanel, IFinalizeMessenger, ISupportParentViewModel, IBackgroundProcessContainer
    {
        /// <summary>
        /// Open the reaction monitor setup window
        /// </summary>
        public DelegateCommand CommandReactionMonitorSetup
        {
            get
            {
                // Built on first read and then kept, so every binding shares one command instance
                // and its CanExecute state.
                if (commandReactionMonitorSetup == null)
                {
                    commandReactionMonitorSetup = new DelegateCommand(ExecuteCommandReactionMonitorSetup, CanExecuteCommandReactionMonitorSetup);
                }
                return commandReactionMonitorSetup;
            }
        }
        /// <summary>
        /// Execute the reaction monitor setup command
        /// </summary>
        private void ExecuteCommandReactionMonitorSetup()
        {
            // A new dialog model is made for each opening, so edits from a cancelled session are
            // not carried into the next one.
            Zendeza.Controls.ReactionAnalyser.ViewModel.ReactionAnalyserSetupDialogModel viewModel =
                new Zendeza.Controls.ReactionAnalyser.ViewModel.ReactionAnalyserSetupDialogModel(serviceId);
            MessageResult dialogResult = dialogService.ShowDialog(
                MessageButton.OKCancel,
                resMgr.GetString("WindowReactionMonitorSetup"),
                viewModel);
            if (dialogResult == MessageResult.OK)
            {
                // Changes are committed before the settings are read back, so the reload below
                // sees the new values; on Cancel nothing is committed and the current settings
                // object stays as it was.
                viewModel.CommitChanges();
                ReactionAnalyserSettings = settingsService.GetSetting<ReactionAnalyserSettings>();
                // Only a running monitor is refreshed at once; an inactive one picks up the new
                // settings when IsActiveReactionMonitor is next set to true, because that setter
                // runs an analysis.
                if (IsActiveReactionMonitor)
                {
                    ExecuteReactionAnalysis();
                }
            }
        }

        /// <summary>
        /// Opens the SRC matrix setup (the window's "SRC setup" bar button); when matrices were saved, the
        /// current matrix is chosen again from the stored ones.
        /// </summary>
        public DelegateCommand CommandSrcSetup
        {
            get { return commandSrcSetup ?? (commandSrcSetup = new DelegateCommand(ExecuteCommandSrcSetup)); }
        }

        private DelegateCommand commandSrcSetup;

        private void ExecuteCommandSrcSetup()
        {
            // With no matrix selected, Guid.Empty is passed as the current matrix id.
            var viewModel = new Zendeza.Controls.SrcSetup.ViewModel.SourceSetupViewModel(serviceId, SelectedSrcMatrix?.ID ?? Guid.Empty);
            // The dialog gets an empty command list and its result is ignored; whether anything
            // changed is read from the view model after it closes.
            dialogService.ShowDialog(new List<UICommand>(), resMgr.GetString("WindowSrcSetupCaption"), viewModel);
            if (viewModel.HasChanged)
            {
                // Without a change the current matrix is left untouched.
                SetCurrentSrcMatrix(viewModel.SelectedMatrixID);
            }
        }

        /// <summary>
        /// Check if the reaction monitor setup command can be executed
        /// </summary>
        /// <returns></returns>
        private bool CanExecuteCommandReactionMonitorSetup()
        {
            return true;
        }

        public bool IsActiveReactionMonitor
        {
            get { return GetProperty<bool>(() => IsActiveReactionMonitor); }
            set
            {
                // The callback runs only when the value actually changes; switching to true runs
                // one analysis at once, while switching to false runs nothing here.
                SetProperty<bool>(() => IsActiveReactionMonitor, value, () =>
                {
                    if (value)
                    {
                        ExecuteReactionAnalysis();
                    }
                });
            }
        }

        public ReactionAnalyserSettings ReactionAnalyserSettings
        {
            get { return GetProperty<ReactionAnalyserSettings>(() => ReactionAnalyserSettings); }
            set { SetProperty<ReactionAnalyserSettings>(() => ReactionAnalyserSettings, value); }
        }

        public PageData<Tuple<string, bool, double[]>> ReactionAnalysisData
        {
            get { return GetProperty<PageData<Tuple<string, bool, double[]>>>(() => ReactionAnalysisData); }
            set { SetProperty<PageData<Tuple<string, bool, double[]>>>(() => ReactionAnalysisData, value); }
        }

        private void ExecuteReactionAnalysis()
        {
            // Without cached montage lines and groups, or without the analysis service, the result
            // is cleared and the spectrum is not refreshed. The analysis service is created at the
            // end of the constructor, so calls made before that point land here.
            if (montageLinesCache == null || lineGroupsCache == null || reactionAnalysisService == null)
            {
                ReactionAnalysisData = null;
                return;
            }
            try
            {
                // The analysis is centred on the page, e.g. PageBegin 10:00:00 with a 10 s page
                // gives 10:00:05.
                DateTime pageCenterTime = PageBegin + PageLength.Divide(2);
                List<Tuple<string, bool, double[]>> analysisData =
                    reactionAnalysisService.Process(traceDataService, SelectedMontage.ID, SelectedSrcMatrix.ID,
                        pageCenterTime, ReactionAnalyserSettings);
                // The per-line results are paired with the cached line groups so the view can
                // arrange the rows by group.
                ReactionAnalysisData = new PageData<Tuple<string, bool, double[]>>
                {
                    DataObjects = analysisData,
                    Groups = lineGroupsCache
                };

                // Converts the reject interval to pixels for the current control width and page
                // length, so the drawn zone scales with both; CommandChangeWidth recomputes it
                // when the width changes.
                ReactionAnalysisRejectZoneWidth =
                    ReactionAnalyserSettings.RejectInterval.ToX(controlWidth, PageLength);
            }
            catch (Exception ex)
            {
                // A failing analysis is logged and its result cleared rather than rethrown,
                // because it is started from property setters and commands.
                log.ErrorFormat("EegDocumentViewModel->ExecuteReactionAnalysis failed: {0}", ex.ToString());
                ReactionAnalysisData = null;
            }

            // Runs after both success and failure, so the spectrum of the last chosen line follows
            // the table; while no line has been chosen the index is -1 and the graph is cleared.
            ExecuteCommandGetReactionMonitorGraphData(currentReactionMonitorGraphLineIndex);
        }

        public double ReactionAnalysisRejectZoneWidth
        {
            get { return GetProperty<double>(() => ReactionAnalysisRejectZoneWidth); }
            set { SetProperty<double>(() => ReactionAnalysisRejectZoneWidth, value); }
        }


        //Process and display Reaction Monitor Graph Data
        public DelegateCommand<int> CommandGetReactionMonitorGraphData
        {
            get
            {
                if (commandGetReactionMonitorGraphData == null)
                {
                    // Built on first read; the view passes the index of the line whose spectrum
                    // should be shown.
                    commandGetReactionMonitorGraphData = new DelegateCommand<int>(ExecuteCommandGetReactionMonitorGraphData);
                }
                return commandGetReactionMonitorGraphData;
            }
        }

        public Tuple<double[], double[]> ReactionMonitorGraphData
        {
            get { return GetProperty<Tuple<double[], double[]>>(() => ReactionMonitorGraphData); }
            set { SetProperty<Tuple<double[], double[]>>(() => ReactionMonitorGraphData, value); }
        }

        private void ExecuteCommandGetReactionMonitorGraphData(int lineIndex)
        {
            // An index of -1 means no line is chosen, which is also the field's starting value;
            // the graph is then cleared instead of computed.
            if (montageLinesCache == null || lineGroupsCache == null || reactionAnalysisService == null || lineIndex == -1)
            {
                ReactionMonitorGraphData = null;
                return;
            }
            try
            {
                // Stored before processing, so later reaction analyses redraw this line even if
                // this call fails.
                currentReactionMonitorGraphLineIndex = lineIndex;
                DateTime pageCenterTime = PageBegin + PageLength.Divide(2);
                // Uses the same page-centre time and settings as ExecuteReactionAnalysis, so the
                // spectrum matches the table shown for the page.
                ReactionMonitorGraphData = reactionAnalysisService.ProcessSpectrum(traceDataService, SelectedMontage.ID,
                    SelectedSrcMatrix.ID,
                    pageCenterTime, ReactionAnalyserSettings, lineIndex);
            }
            catch (Exception ex)
            {
                // On failure the previous graph data stays in place, unlike
                // ExecuteReactionAnalysis, which clears its result.
                log.ErrorFormat(nameof(EegDocumentViewModel) + "->" + nameof(ExecuteCommandGetReactionMonitorGraphData) +
                                " failed: {0}", ex.ToString());
            }
        }
        /// <summary>
        /// Change the band threshold
        /// </summary>
        public DelegateCommand<Tuple<int, int>> CommandChangeBandThreshold
        {
            get
            {
                if (commandChangeBandThreshold == null)
                {
                    commandChangeBandThreshold = new DelegateCommand<Tuple<int, int>>(ExecuteCommandChangeBandThreshold);
                }
                return commandChangeBandThreshold;
            }
        }
        /// <summary>
        /// Execute the change band threshold command
        /// </summary>
        /// <param name="band"></param>
        private void ExecuteCommandChangeBandThreshold(Tuple<int, int> band)
        {
            // Item1 indexes BandThreshold and Item2 is the new threshold, e.g. (2, 40) sets band 2
            // to 40.
            int index = band.Item1;
            int threshold = band.Item2;
            // The shared settings object is changed in place and then saved whole; no analysis is
            // run again here.
            ReactionAnalyserSettings.BandThreshold[index] = threshold;
            settingsService.SetSetting<ReactionAnalyserSettings>(ReactionAnalyserSettings);
        }

        /// <summary>
        /// Represents the Dialog Service between the View and the ViewModel
        /// </summary>
        private IDialogService dialogService
        {
            // Looked up from the view model's attached services on every access instead of being
            // stored.
            get { return this.GetService<IDialogService>(); }
        }

        /// <summary>
        /// Interval shown by the timebar overview.
        /// </summary>
        public TimeSpan TimebarOverviewInterval
        {
            get { return GetProperty<TimeSpan>(() => TimebarOverviewInterval); }
            set
            {
                // Both steps run only on an actual change: preferences are saved, and the analyser
                // page is told the new length through a message scoped to this window.
                SetProperty<TimeSpan>(() => TimebarOverviewInterval, value, () =>
                {
                    SaveUserPreferences();
                    Messenger.Default.Send(NavigationMessage.SetAnalyserPageLength(windowId, value), windowId);
                });
            }
        }

        /// <summary>
        /// Listing type used to sort the montages.
        /// </summary>
        public MontageListingType MontageListingType
        {
            get { return GetProperty<MontageListingType>(() => MontageListingType); }
            set
            {
                // Preferences are saved on every assignment, including an equal value. Sorting
                // again is skipped while settings load; in the constructor the list is sorted
                // after the preferences are read.
                SetProperty<MontageListingType>(() => MontageListingType, value);
                SaveUserPreferences();
                if (!isLoadingSettings)
                {
                    Montages = SortMontages(Montages);
                }
            }
        }

        /// <summary>
        /// List of the montage lines cache used by the asynchronous load page data process.
        /// </summary>
        private readonly List<MontageLine> montageLinesEditingCache = new List<MontageLine>();
        /// <summary>
        /// Stays -1 until a line is chosen for the reaction monitor graph; the refresh after each
        /// analysis reuses it.
        /// </summary>
        private int currentReactionMonitorGraphLineIndex = -1;
        /// <summary>
        /// Settings service.
        /// </summary>
        private readonly ISettingsService settingsService = IocServiceContainer.GetService<ISettingsService>() as ISettingsService;
        /// <summary>
        /// Relative video position used when video window goes back after close.
        /// </summary>
        private TimeSpan relativeVideoPosition = TimeSpan.Zero;
        /// <summary>
        /// Collection of AsRecorded montage and starting time association.
        /// </summary>
        private readonly Dictionary<DateTime, Guid> asRecordedMontageStartingTimesDictionary = new Dictionary<DateTime, Guid>();

        private readonly Tuple<long, long> markerReadInvNotInvElectrodeIDs = new Tuple<long, long>(-1L, -1L);

        /// <summary>
        /// Collection of HFO Hidden Events
        /// </summary>
        private readonly List<Guid> hfoHiddenEventIds = new List<Guid>();
        private readonly string eventsUriPathPrefix = "pack://application:,,,/Zendeza.EegReviewX;component/Images/Events/";

        public EegDocumentViewModel(int windowId, int serviceId, object parentViewModel)
        {
            // Captured on the constructing thread, which EegService_SessionsChanged later sends
            // its updates to, so the view model is expected to be built on the UI thread.
            uiContext = SynchronizationContext.Current;
            ((ISupportParentViewModel)this).ParentViewModel = parentViewModel;
            // String resources for captions and labels come from the executing assembly.
            resMgr = ResourceHelper.GetResourceManagerFromAssembly(System.Reflection.Assembly.GetExecutingAssembly());
            this.windowId = windowId;
            this.serviceId = serviceId;
            #region Initialization of the Review Data

            // Mains frequencies offered for the notch filter.
            NotchFrequencies = new List<int>
            {
                50, 60
            };

            HighPassFilters = Globals.HighPassFrequencies.ToList();
            LowPassFilters = Globals.LowPassFrequencies.ToList();
            BaseTimes = Globals.BaseTimes;
            MasterGains = Globals.Gains[UnitOfMeasure.MicroVolt];
            // Only the full program flavours offer the SRC reference; every other flavour gets the
            // three other references.
            switch (EegReviewer.BrainQuickType)
            {
                case BrainQuickType.Normal:
                case BrainQuickType.BrainQuick:
                    MontageReferenceTypes = new List<ReferenceType>
                    {
                        ReferenceType.G2,
                        ReferenceType.AVG,
                        ReferenceType.A1A2,
                        ReferenceType.SRC
                    };
                    break;
                default:
                    MontageReferenceTypes = new List<ReferenceType>
                    {
                        ReferenceType.G2,
                        ReferenceType.AVG,
                        ReferenceType.A1A2
                    };
                    break;
            }
            DerivationFontSizes = new List<double>
            { 
                8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20, 22, 24, 26, 28, 30, 32, 34, 36, 38, 40, 44, 48, 52, 56, 60, 64, 68, 72
            };

            TraceStandardColors = Zendeza.Services.Settings.Eeg.Default.EegTraceColors.ColorsRows;
            #endregion


            #region Data Service
            // Getting the EegService instance.
            this.eegService = IocServiceContainer.GetService<EegService>(this.serviceId);
            // These handlers are detached in UnregisterMessages; until then the service holds a
            // reference to this view model through them.
            eegService.EegFileChanged += EegService_EegFileChanged;
            eegService.EventFileChanged += EegService_EventFileChanged;
            eegService.SessionsChanged += EegService_SessionsChanged;
            SessionFileViewModels = new FullyObservableCollection<SessionFileViewModel>();
            // Sessions that already exist are wrapped now; later additions, changes and removals
            // arrive through SessionsChanged.
            eegService.Sessions.ForEach(s => SessionFileViewModels.Add(new SessionFileViewModel(windowId, s)));
            // The montage and trace data services are obtained per window id, so windows sharing
            // one EEG service keep their own montage and filter state.
            montageService = eegService.GetMontageService(this.windowId);
            traceDataService = eegService.GetTraceDataService(this.windowId);
            multiExamInfo = eegService.GetMultiExamInfoTrace();

            RecordingBegin = multiExamInfo.RecordingBegin;
            RecordingEnd = multiExamInfo.RecordingEnd;
            SamplingFrequency = multiExamInfo.MainSamplingFrequency;
            // A read-only exam disables editing and locks event editing.
            IsEnabledEditing = !multiExamInfo.IsReadOnly;
            IsLockedEventEditing = multiExamInfo.IsReadOnly;
            Sections = eegService.SectionService.GetAllSections();
            // Locked only when the exam is read-only and at least one trace file names a holder in
            // Item2.
            IsLocked = multiExamInfo.IsReadOnly && multiExamInfo.TraceFileInfoList.Any(b => !StringUtility.IsNullOrWhiteSpace(b.Item2));

            if (IsLocked)
            {
                // Holders are deduplicated and comma-joined, e.g. three files held by two users
                // give two names.
                var lockedByList = multiExamInfo.TraceFileInfoList.FindAll(b => !StringUtility.IsNullOrWhiteSpace(b.Item2)).Select(b => b.Item2).Distinct();
                LockedBy = string.Join(",", lockedByList);
            }

            // Loading the system preferences.
            LoadSystemPreferences();

            // Loading the user preferences
            LoadUserPreferences();

            // Setting memo state
            IsMemoExpanded = settingsService.GetMemoState();

            #region Map
            // Map settings are loaded after both preference sets.
            LoadMapSettings();
            #endregion

            #region Erp Manager / Data Average
            // Data average needs an ERP or later file type and the full program. Otherwise
            // DataAverageViewModel stays null, which SelectedSrcMatrix allows for through its
            // null-conditional call.
            if (multiExamInfo.EegFileType >= EegFileType.EegErp && IsFullVersion)
            {
                IsEnabledDataAverage = true;
                DataAverageViewModel = new DataAverageViewModel(serviceId, windowId, parentViewModel);
            }
            else
            {
                IsEnabledDataAverage = false;
            }
            #endregion

            // No montage is selected yet at this point, and CanModifyMontage needs one, so the
            // SelectedSrcMatrix setter's callback does nothing if the matrix is set through it.
            SetCurrentSrcMatrix(settingsService.GetCurrentSrcMatrixId());

            // Loading montages.
            Montages = SortMontages(montageService.GetAllMontages());

            // Setting the current montage.
            SetCurrentMontage(settingsService.GetCurrentMontageId());

            // Subscribing the analyser page navigation message.
            Messenger.Default.Register<NavigationMessage>(this, this.windowId, OnNavigationMessage);

            // Marking messages are keyed by service id rather than window id, so every document on
            // the same EEG service receives them.
            Messenger.Default.Register<MarkingMessageType>(this, this.serviceId, OnMarkingMessage);

            // Subscribing the shortcut message.
            Messenger.Default.Register<ShortcutMessageType>(this, this.windowId, OnShortcutMessage);

            // Subscribing the map message.
            Messenger.Default.Register<MapMessage>(this, this.windowId, OnMapMessage);

            // Add the printing screen text message.
            Messenger.Default.Register<ScreenTextMessage>(this, this.windowId, OnScreenTextMessage);

            // Add the video render engine type message.
            Messenger.Default.Register<VideoRenderEngineType>(this, this.windowId, OnVideoRenderEngineTypeMessage);

            // Receives Notch Frequency value from NotchFilter control
            Messenger.Default.Register<NotchFrequencyMessage>(this, OnNotchFrequencyMessageMessage);
            #endregion

            #region Event Gallery

            // These two commands are created here, unlike the lazily built commands elsewhere.
            commandSelectedInsertionEvent = new DelegateCommand<Guid>(ExecuteCommandSelectedInsertionEvent);
            commandHfoVisibility = new DelegateCommand<Guid>(ExecuteCommandHfoVisibility);
            GeneralInsertionEvents = new ObservableCollection<BarCheckItemViewModel>();
            ObservationInsertionEvents = new ObservableCollection<BarCheckItemViewModel>();
            HfoInsertionEvents = new ObservableCollection<BarCheckItemViewModel>();
            HfoVisibilityEvents = new ObservableCollection<BarCheckItemViewModel>();
            EventGalleryGroups = new ObservableCollection<GalleryItemGroupViewModel>();
            RapidInsertionEvents = new ObservableCollection<BarCheckItemViewModel>();
            SleepRespirationInsertionEvents = new ObservableCollection<BarCheckItemViewModel>();
            SleepScoringInsertionEvents = new ObservableCollection<BarCheckItemViewModel>();
            // The event definitions are read once, and every gallery initializer below works from
            // that same list.
            EventMarkerDefinitions = eegService.EventService.GetSetupEventDefinitions();
            InitializePredefinedInsertionEvents(EventMarkerDefinitions);
            InitializeHfoInsertionEvents(EventMarkerDefinitions);
            InitializeSleepRespirationInsertionEvents(EventMarkerDefinitions);
            InitializeSleepScoringInsertionEvents(EventMarkerDefinitions);
            InitializeHfoVisibilityEvents(EventMarkerDefinitions);
            // HFO needs both the key manager flag and the full program; each other feature follows
            // its key manager flag alone.
            IsHfoEnabled = IocServiceContainer.GetService<KeyManagerService>().IsHfoEnabled && IsFullVersion;
            IsAnalyserEnabled = IocServiceContainer.GetService<KeyManagerService>().IsAnalyserReviewEnabled;
            IsLanrelorEnabled = IocServiceContainer.GetService<KeyManagerService>().IsLanrelorEnabled;
            IsMapEnabled = IocServiceContainer.GetService<KeyManagerService>().IsMapEnabled;
            IsDataAverageEnabled = IocServiceContainer.GetService<KeyManagerService>().IsDataAverageEnabled;
            IsExternalCalculationEnabled = IocServiceContainer.GetService<KeyManagerService>().IsExternalCalculationEnabled;
            #endregion
            // The reaction monitor's settings and service are set up last; until then
            // ExecuteReactionAnalysis returns early because reactionAnalysisService is still null.
            ReactionAnalyserSettings = settingsService.GetSetting<ReactionAnalyserSettings>();
            // The service is built for the main sampling frequency read at this moment.
            reactionAnalysisService = new ReactionAnalyserService(eegService.GetMultiExamInfoTrace().MainSamplingFrequency);
            markerReadEventDefinition = eegService.EventService.GetEventDefinition(EventMarkerDefinitionGuids.Read.ToString());
            strReviewedBy = resMgr.GetString("StrReviewedBy");
        }

        private void OnNotchFrequencyMessageMessage(NotchFrequencyMessage obj)
        {
            // Only assigns the property; its setter pushes the value to the trace data service and
            // reloads the page.
            NotchFilterFrequency = obj.NotchFrequency;
        }

        private void EegService_SessionsChanged(object sender, Services.Session.SessionsChangedEventArgs e)
        {
            // Send blocks the raising thread until the UI thread has applied all changes, so the
            // bound collection is only touched on the UI thread.
            uiContext.Send(_ =>
            {
                e.Added.ForEach(s => SessionFileViewModels.Add(new SessionFileViewModel(windowId, s)));
                foreach (var change in e.Changed)
                {
                    // Matched with ==; a changed session that has no view model yet is added
                    // instead of dropped.
                    var sessionViewModel = SessionFileViewModels.FirstOrDefault(vm => vm.Model == change);
                    if (sessionViewModel != null)
                    {
                        sessionViewModel.Model = change;
                    }
                    else
                    {
                        SessionFileViewModels.Add(new SessionFileViewModel(windowId, change));
                    }
                }
                foreach (var change in e.Removed)
                {
                    // A removed session without a view model is ignored.
                    var sessionViewModel = SessionFileViewModels.FirstOrDefault(vm => vm.Model == change);
                    if (sessionViewModel != null)
                    {
                        SessionFileViewModels.Remove(sessionViewModel);
                    }
                }
            }, null);
        }

        #region Map 


        /// <summary>
        /// Change the Main window size.
        /// </summary>
        public DelegateCommand<double> CommandChangeWidth
        {
            get
            {
                if (commandChangeWidth == null)
                {
                    commandChangeWidth = new DelegateCommand<double>((double value) =>
                    {
                        // The width is stored even when it is zero or unchanged. The page length
                        // and reject zone are recomputed only for a positive width that differs
                        // from the last one; a resize from 900 to 900 does nothing more.
                        controlWidth = value;
                        if (controlWidth > 0 && controlWidth != oldControlWidth)
                        {
                            // If page speed based, will set PageLength
                            // If time based, ignore
                            SetPageLength(SelectedBaseTime, controlWidth);

                            ReactionAnalysisRejectZoneWidth =
                                ReactionAnalyserSettings.RejectInterval.ToX(controlWidth, PageLength);
                            // Recorded only after recomputing, so a zero width never becomes the
                            // width compared against.
                            oldControlWidth = controlWidth;
                        }
                    });
                }
                return commandChangeWidth;
            }
        }

        /// <summary>
        /// Set PageLength. Returns true if length truly changed (to avoid loops)
        ///
        /// For timeBased, this has no impact. It is only in pageSpeed based that PageLength changes
        /// </summary>
        /// <param name="baseTime"></param>
        /// <param name="width">In app pixels</param>
        /// <returns>True if length changed</returns>
        private bool SetPageLength(BaseTime baseTime, double width)
        {
            // Without a base time the length is not touched and false is returned.
            if (baseTime is null) return false;

            // 37.79.. pixels per cm corresponds to 96 ppi
            double cmXRes = (MonitorCalibrationPixelPerCmX != 0) ? MonitorCalibrationPixelPerCmX : 37.79527559055118;

            // Kept to report whether the length really changed.
            var oldLength = PageLength;

            // A width of zero or less leaves PageLength as it is, so the call returns false.
            if (width > 0)
            {
                // E.g. 960 px at the default 37.795 px/cm gives 25.4 cm; at 3 cm/s that makes a
                // page of about 8.47 s.
                double widthcm = width / cmXRes;

                if (baseTime.IsPageSpeed)
                {
                    // A speed of zero or less cannot give a finite positive length, so a 10 s page
                    // is used and an error is logged.
                    if(baseTime.PageSpeedCmSec <= 0)
                    {
                        PageLength = TimeSpan.FromSeconds(10);
                        log.Error("EegDocumentViewModel->PageSpeedCmSec must be > 0");
                    }
                    else
                    {
                        // PageSpeed... set PageLength = width / 1 sec pagespeed
                        PageLength = TimeSpan.FromSeconds(widthcm / (double) (baseTime.PageSpeedCmSec));
                    }

                }
                else
                {
                    // Time-based: the base time fixes the page length whatever the width.
                    PageLength = baseTime.TimeInterval;
                }
            }

            // LoadSettings loads the page itself only when this is false, relying on a changed
            // PageLength to do so otherwise.
            return oldLength != PageLength;
        }

        public List<int> NotchFrequencies { get; set; }
        public double NotchFilterFrequency
        {
            get => GetProperty(() => NotchFilterFrequency);
            set => SetProperty(() => NotchFilterFrequency, value, SetNotchFilterFrequency);
        }

        private void SetNotchFilterFrequency()
        {
            // Pushed to the trace data service first, so the reload below filters with the new
            // frequency; during settings loading the reload is left to the caller.
            traceDataService.NotchFilterFrequency = NotchFilterFrequency;
            if (!isLoadingSettings)
            {
                LoadPageData();
            }
        }

        public bool MonitorCalibrationSizeInInches
        {
            get => GetProperty(() => MonitorCalibrationSizeInInches);
            set =>
                SetProperty(() => MonitorCalibrationSizeInInches, value,
                    () =>
                    {
                        // Calibration changes are only flagged here; BackStageClosed saves them
                        // and applies them to the page length.
                        calibrationChanged = true;
                    });
        }

        // Current Width Calibration
        public double MonitorCalibrationPixelPerCmX
        {
            get => GetProperty(() => MonitorCalibrationPixelPerCmX);
            set =>
                SetProperty(() => MonitorCalibrationPixelPerCmX, value,
                    () =>
                    {
                        calibrationChanged = true;
                    });
        }

        // Current Height Calibration
        public double MonitorCalibrationPixelPerCmY
        {
            get => GetProperty(() => MonitorCalibrationPixelPerCmY);
            set =>
                SetProperty(() => MonitorCalibrationPixelPerCmY, value,
                    () =>
                    {
                        calibrationChanged = true;
                    });
        }
        internal void BackStageClosed()
        {
            //Check to save monitor calibration values
            if (!isLoadingSettings && calibrationChanged)
            {
                // Saved only after a real change made outside settings loading; the flag is reset
                // so a later close without changes writes nothing.
                calibrationChanged = false;
                settingsService.SetSetting<MonitorCalibrationSettings>(new MonitorCalibrationSettings
                {
                    SizeInInches = MonitorCalibrationSizeInInches,
                    PixelPerCmX = MonitorCalibrationPixelPerCmX,
                    PixelPerCmY = MonitorCalibrationPixelPerCmY
                });
                // Recomputed so a page-speed base time uses the new pixels per cm; a time-based
                // length stays the same.
                SetPageLength(SelectedBaseTime, controlWidth);
            }
        }

        /// <summary>
        /// Set only in the constructor and null when data average is not enabled.
        /// </summary>
        public DataAverageViewModel DataAverageViewModel { get; }
        public bool IsEnabledDataAverage
        {
            get { return GetProperty(() => IsEnabledDataAverage); }
            set { SetProperty(() => IsEnabledDataAverage, value); }
        }

        private MultiExamInfoTrace multiExamInfo { get; set; }
        /// <summary>
        /// Looked up from the attached services on each access.
        /// </summary>
        private ISystemSoundService systemSoundService { get { return this.GetService<ISystemSoundService>(); } }

        #endregion
    }
}
