/*
 * The core part of the trace view model: its ids, services and caches, the command backing fields
 * of the other parts, and the montage, gain, filter, notch, base time, matrix and reference choices
 * that the ribbon binds to. A change of one of these choices is written to the montage through
 * MontageService (unless LoadMontage is filling them in, which it does with disableEvents raised)
 * and the page is drawn again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Resources;
using System.Threading;
using System.Windows.Input;
using DevExpress.Mvvm;
using Zendeza.Controls.Core.Messages;
using Zendeza.Controls.Core.Objects;
using Zendeza.Controls.Core.ViewModelContracts;
using Zendeza.Controls.Shortcuts.Messages;
using Zendeza.Controls.Video.Types;
using Zendeza.Domain.ComplexTypes;
using Zendeza.Domain.Entities;
using Zendeza.Domain.Types;
using Zendeza.EegReviewX.Services;
using Zendeza.EegReviewX.Services.DirectServices;
using Zendeza.EegReviewX.Services.Services;
using Zendeza.Infrastructure.EegCommon;

namespace Zendeza.EegReviewX.ViewModel
{
    internal sealed partial class EegDocumentViewModel
    {
        #region Fields
        /// <summary>
        /// Scopes most messenger traffic and the per-window montage and trace data services.
        /// </summary>
        private readonly int windowId;
        /// <summary>
        /// Picks the shared EEG service from the container and scopes marking messages.
        /// </summary>
        private readonly int serviceId;
        private readonly EegService eegService;
        private readonly MontageService montageService;
        private readonly TraceDataService traceDataService;
        private readonly ReactionAnalyserService reactionAnalysisService;
        private readonly ResourceManager resMgr;
        private readonly SynchronizationContext uiContext;
        private readonly EventMarkerDefinition markerReadEventDefinition;
        private readonly string strReviewedBy;

        /// <summary>
        /// Lines of the selected montage; while this or the groups cache is null, the reaction
        /// analysis and its graph return early.
        /// </summary>
        private List<MontageLine> montageLinesCache;
        private List<LineGroup> lineGroupsCache;
        /// <summary>
        /// Samples of the current page, reused when only the gain changes so traces are redrawn
        /// without reading data again.
        /// </summary>
        private List<double[]> pageLineDataCache;
        private List<EventMarker> pageMarkersCache;
        private bool[] groupStatusCollapsedCache;
        private Montage lastMontageNotAsRecorded;

        /// <summary>
        /// Raised while one setter writes another property, so that the second does not act on it.
        /// </summary>
        private bool disableEvents;
        /// <summary>
        /// Set while preferences are read, so setters skip page reloads, re-sorting and calibration
        /// saving.
        /// </summary>
        private bool isLoadingSettings;
        /// <summary>
        /// Set by the three calibration setters and cleared when BackStageClosed saves.
        /// </summary>
        private bool calibrationChanged;
        private bool inResettingZoom;
        /// <summary>
        /// Last width reported by CommandChangeWidth; the page length and reject zone are computed
        /// from it.
        /// </summary>
        private double controlWidth;
        /// <summary>
        /// Width the page length was last computed for, so a repeated equal width is ignored.
        /// </summary>
        private double oldControlWidth;

        /// <summary>
        /// Backing fields for commands of every part; most are built on first read by their
        /// property, and a few are built in the constructor.
        /// </summary>
        private DelegateCommand<Tuple<int, int>> commandChangeBandThreshold;
        private DelegateCommand<int> commandChangeGroupStatus;
        private DelegateCommand<Tuple<List<int>, int>> commandChangeLineClippingType;
        private DelegateCommand<Tuple<List<int>, uint>> commandChangeLineColor;
        private DelegateCommand<Tuple<List<int>, int>> commandChangeLineFilterType;
        private DelegateCommand<Tuple<List<int>, decimal>> commandChangeLineGain;
        private DelegateCommand<Tuple<List<int>, bool>> commandChangeLineGainLinkToMaster;
        private DelegateCommand<Tuple<List<int>, int>> commandChangeLineGraphicType;
        private DelegateCommand<Tuple<List<int>, decimal>> commandChangeLineHighPassFilter;
        private DelegateCommand<Tuple<List<int>, bool>> commandChangeLineHighPassLinkToMaster;
        private DelegateCommand<Tuple<List<int>, decimal>> commandChangeLineLowPassFilter;
        private DelegateCommand<Tuple<List<int>, bool>> commandChangeLineLowPassLinkToMaster;
        private DelegateCommand<Tuple<List<int>, bool>> commandChangeLineNotchLinkToMaster;
        private DelegateCommand<List<int>> commandChangeSelectedLines;
        private DelegateCommand<DateTime> commandChangeVideoCursorPosition;
        private DelegateCommand<double> commandChangeWidth;
        private DelegateCommand commandCollapseAllGroups;
        private DelegateCommand commandCopyLines;
        private DelegateCommand commandCutLines;
        private DelegateCommand commandDecrementGain;
        private DelegateCommand commandDeleteLines;
        private DelegateCommand commandDeselectAllLines;
        private DelegateCommand commandExpandAllGroups;
        private DelegateCommand<Montage> commandExternalCalculation;
        private DelegateCommand<int> commandGetReactionMonitorGraphData;
        private DelegateCommand commandHfoStatisticsProcess;
        private DelegateCommand commandHfoStatisticsSetup;
        private DelegateCommand<Guid> commandHfoVisibility;
        private DelegateCommand commandIncrementGain;
        private DelegateCommand<List<int>> commandInvertLines;
        private DelegateCommand commandKeepLines;
        private DelegateCommand<Guid> commandMarkerDelete;
        private DelegateCommand<Guid> commandMarkerInfo;
        private DelegateCommand<Tuple<Guid, DateTime, DateTime, string, int>> commandMarkerInsert;
        private DelegateCommand<Tuple<Guid, DateTime, DateTime, string, int>> commandMarkerUpdate;
        private DelegateCommand<Montage> commandMontageArchive;
        private DelegateCommand<Montage> commandMontageReload;
        private DelegateCommand<Montage> commandMontageSave;
        private DelegateCommand commandMontageSaveAll;
        private DelegateCommand<Montage> commandMontageSetup;
        private DelegateCommand<int> commandMoveLines;
        private DelegateCommand commandPasteLines;
        private DelegateCommand commandReactionMonitorSetup;
        private DelegateCommand<int> commandScrollBarMouseWheel;
        private DelegateCommand commandSelectAllLines;
        private DelegateCommand<int> commandSelectArchivedMontage;
        private DelegateCommand<int> commandSelectSystemMontage;
        private DelegateCommand<Guid> commandSelectedInsertionEvent;
        private DelegateCommand<int> commandSliderMouseWheel;
        private DelegateCommand<string> commandTracePrinter;
        private DelegateCommand<DateTime[]> commandUpdateAmplitudeMapCursorPositions;
        private DelegateCommand<ModifierKeys> commandWheelDown;
        private DelegateCommand<ModifierKeys> commandWheelUp;
        #endregion

        /// <summary>
        /// The full program (either family's name for it) also offers the fixed reference, data
        /// average and HFO; the other flavours do not.
        /// </summary>
        private static bool IsFullVersion =>
            EegReviewer.BrainQuickType == BrainQuickType.Normal || EegReviewer.BrainQuickType == BrainQuickType.BrainQuick;

        #region Docking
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
            // Closed is raised only on a change to true; setting true again raises nothing.
            set => SetProperty(() => IsClosed, value, () =>
            {
                if (value)
                    Closed?.Invoke(this, EventArgs.Empty);
            });
        }

        public event EventHandler Closed;
        #endregion

        #region Recording
        public DateTime RecordingBegin
        {
            get => GetProperty(() => RecordingBegin);
            private set => SetProperty(() => RecordingBegin, value);
        }

        public DateTime RecordingEnd
        {
            get => GetProperty(() => RecordingEnd);
            private set => SetProperty(() => RecordingEnd, value);
        }

        public List<Section> Sections
        {
            get => GetProperty(() => Sections);
            private set => SetProperty(() => Sections, value);
        }

        /// <summary>
        /// True when the read-only EEG is held by other users, listed in LockedBy.
        /// </summary>
        public bool IsLocked
        {
            get => GetProperty(() => IsLocked);
            private set => SetProperty(() => IsLocked, value);
        }

        public string LockedBy
        {
            get => GetProperty(() => LockedBy);
            private set => SetProperty(() => LockedBy, value);
        }

        public string Username
        {
            get => GetProperty(() => Username);
            private set => SetProperty(() => Username, value);
        }

        public string UserFirstname
        {
            get => GetProperty(() => UserFirstname);
            private set => SetProperty(() => UserFirstname, value);
        }

        public string UserLastname
        {
            get => GetProperty(() => UserLastname);
            private set => SetProperty(() => UserLastname, value);
        }
        #endregion

        #region Montage and master settings
        public List<Montage> Montages
        {
            get => GetProperty(() => Montages);
            private set => SetProperty(() => Montages, value);
        }

        /// <summary>
        /// Selecting a montage loads its lines, its master settings and the page.
        /// </summary>
        public Montage SelectedMontage
        {
            get => GetProperty(() => SelectedMontage);
            // Null is stored but loads nothing, leaving the previous montage's lines in the
            // caches.
            set => SetProperty(() => SelectedMontage, value, () =>
            {
                if (value != null)
                    LoadMontage(value);
            });
        }

        public bool IsMontageLocked
        {
            get => GetProperty(() => IsMontageLocked);
            private set => SetProperty(() => IsMontageLocked, value);
        }

        public string MontageStats
        {
            get => GetProperty(() => MontageStats);
            private set => SetProperty(() => MontageStats, value);
        }

        public List<Gain> MasterGains
        {
            get => GetProperty(() => MasterGains);
            private set => SetProperty(() => MasterGains, value);
        }

        public Gain SelectedGain
        {
            get => GetProperty(() => SelectedGain);
            set => SetProperty(() => SelectedGain, value, () =>
            {
                // A gain change needs only a redraw, so MontageModified is told not to reload
                // data.
                if (CanModifyMontage() && value != null)
                {
                    montageService.ModifyMasterGain(SelectedMontage.ID, value.Value);
                    MontageModified(false);
                }
            });
        }

        public List<BaseTime> BaseTimes
        {
            get => GetProperty(() => BaseTimes);
            private set => SetProperty(() => BaseTimes, value);
        }

        public BaseTime SelectedBaseTime
        {
            get => GetProperty(() => SelectedBaseTime);
            set => SetProperty(() => SelectedBaseTime, value, () =>
            {
                if (CanModifyMontage() && value != null)
                {
                    // The base time is written to the montage and the page length recomputed for
                    // the current width; only the save command's state is refreshed here, with no
                    // explicit page load.
                    montageService.ModifyBaseTime(SelectedMontage.ID, value);
                    SetPageLength(value, controlWidth);
                    CommandMontageSave.RaiseCanExecuteChanged();
                }
            });
        }

        public List<decimal> HighPassFilters
        {
            get => GetProperty(() => HighPassFilters);
            private set => SetProperty(() => HighPassFilters, value);
        }

        public List<decimal> LowPassFilters
        {
            get => GetProperty(() => LowPassFilters);
            private set => SetProperty(() => LowPassFilters, value);
        }

        public decimal SelectedHighPass
        {
            get => GetProperty(() => SelectedHighPass);
            set => SetProperty(() => SelectedHighPass, value, () =>
            {
                if (CanModifyMontage())
                {
                    // Filter changes alter the samples, so the page data is computed again.
                    montageService.ModifyMasterHighPassFilter(SelectedMontage.ID, value);
                    MontageModified(true);
                }
            });
        }

        public decimal SelectedLowPass
        {
            get => GetProperty(() => SelectedLowPass);
            set => SetProperty(() => SelectedLowPass, value, () =>
            {
                if (CanModifyMontage())
                {
                    montageService.ModifyMasterLowPassFilter(SelectedMontage.ID, value);
                    MontageModified(true);
                }
            });
        }

        public bool IsActiveNotch
        {
            get => GetProperty(() => IsActiveNotch);
            set => SetProperty(() => IsActiveNotch, value, () =>
            {
                if (CanModifyMontage())
                {
                    // Like the filters, a notch change reloads the page data.
                    montageService.ModifyMasterNotch(SelectedMontage.ID, value);
                    MontageModified(true);
                }
            });
        }

        public List<ReferenceType> MontageReferenceTypes
        {
            get => GetProperty(() => MontageReferenceTypes);
            private set => SetProperty(() => MontageReferenceTypes, value);
        }

        public ReferenceType SelectedMontageReference
        {
            get => GetProperty(() => SelectedMontageReference);
            set => SetProperty(() => SelectedMontageReference, value, () =>
            {
                if (CanModifyMontage())
                {
                    // A new reference changes every derived line, so the page data is computed
                    // again.
                    montageService.ModifyReferenceType(SelectedMontage.ID, value);
                    MontageModified(true);
                }
            });
        }

        public SrcMatrix SelectedSrcMatrix
        {
            get => GetProperty(() => SelectedSrcMatrix);
            set => SetProperty(() => SelectedSrcMatrix, value, () =>
            {
                // Unlike the master settings, the matrix is not written to the montage: it is
                // announced to this window, passed to data average when present, and the page is
                // reloaded.
                if (CanModifyMontage() && value != null)
                {
                    SrcMatrixMessage.SetCurrentMatrixId(value.ID, windowId);
                    DataAverageViewModel?.SetMatrix(value.ID);
                    LoadPageData();
                }
            });
        }

        /// <summary>
        /// A master setting is written to the montage only when the user changed it, not while
        /// LoadMontage fills the settings in from the montage.
        /// </summary>
        private bool CanModifyMontage()
        {
            return !disableEvents && SelectedMontage != null && montageService != null;
        }

        /// <summary>
        /// Takes the changed lines of the montage; a filter or reference change also needs the page
        /// data computed again, a gain change only the traces drawn again.
        /// </summary>
        private void MontageModified(bool reloadData)
        {
            // Fetched again from the service after the modify call, so the cache holds the updated
            // lines.
            montageLinesCache = montageService.GetMontage(SelectedMontage.ID).MontageLines;
            // Derivations are rebuilt with the existing group cache.
            LoadDerivations(montageLinesCache, lineGroupsCache);
            if (reloadData)
            {
                LoadPageData();
            }
            else
            {
                // Redraws from the cached page samples without reading data again.
                LoadTraceLines(montageLinesCache, pageLineDataCache, lineGroupsCache);
            }
            // Other controls of this window learn of the new lines through this message.
            Messenger.Default.Send(new MontageMessage { MessageType = MontageMessageType.ContentLoaded, MontageLines = montageLinesCache }, windowId);
            // Lets the save command check its enabled state again after the change.
            CommandMontageSave.RaiseCanExecuteChanged();
        }
        #endregion

        #region Wheel and gain
        /// <summary>
        /// The trace view's wheel: the page alone, with Shift the zoom, with Control the gain.
        /// </summary>
        public DelegateCommand<ModifierKeys> CommandWheelUp =>
            commandWheelUp ?? (commandWheelUp = new DelegateCommand<ModifierKeys>(ExecuteCommandWheelUp));

        public DelegateCommand<ModifierKeys> CommandWheelDown =>
            commandWheelDown ?? (commandWheelDown = new DelegateCommand<ModifierKeys>(ExecuteCommandWheelDown));

        public DelegateCommand CommandIncrementGain =>
            commandIncrementGain ?? (commandIncrementGain = new DelegateCommand(ExecuteCommandIncrementGain));

        public DelegateCommand CommandDecrementGain =>
            commandDecrementGain ?? (commandDecrementGain = new DelegateCommand(ExecuteCommandDecrementGain));
        #endregion

        #region Life cycle
        /// <summary>
        /// Reads the preferences again after the options dialog saved them, and redraws the page.
        /// </summary>
        public void LoadSettings()
        {
            LoadSystemPreferences();
            LoadUserPreferences();
            // A changed length triggers its own reload, so the page is loaded here only when the
            // length stayed the same.
            if (!SetPageLength(SelectedBaseTime, controlWidth))
            {
                LoadPageData();
            }
        }

        public void UnregisterMessages()
        {
            // Mirrors the seven registrations made in the constructor with the same tokens and
            // handlers, then detaches the three service events.
            Messenger.Default.Unregister<NavigationMessage>(this, windowId, OnNavigationMessage);
            Messenger.Default.Unregister<MarkingMessageType>(this, serviceId, OnMarkingMessage);
            Messenger.Default.Unregister<ShortcutMessageType>(this, windowId, OnShortcutMessage);
            Messenger.Default.Unregister<MapMessage>(this, windowId, OnMapMessage);
            Messenger.Default.Unregister<ScreenTextMessage>(this, windowId, OnScreenTextMessage);
            Messenger.Default.Unregister<VideoRenderEngineType>(this, windowId, OnVideoRenderEngineTypeMessage);
            Messenger.Default.Unregister<NotchFrequencyMessage>(this, OnNotchFrequencyMessageMessage);
            eegService.EegFileChanged -= EegService_EegFileChanged;
            eegService.EventFileChanged -= EegService_EventFileChanged;
            eegService.SessionsChanged -= EegService_SessionsChanged;
        }

        /// <summary>
        /// The reaction monitor is the document's only work that runs on with the page; it stops
        /// with the window.
        /// </summary>
        public void StopAllBackgroundProcesses()
        {
            // Goes through the setter, where false runs no analysis.
            IsActiveReactionMonitor = false;
        }
        #endregion
    }
}
