/*
 * Cuts a fixed window around each stimulus trigger in an EEG recording, averages the windows and
 * shows the result as a page of traces with one marker at the trigger instant. Turning IsActive on
 * starts an asynchronous analog trigger scan and collects digital triggers from event markers. The
 * perform command filters those triggers by processing interval and, optionally, by patient
 * response, then hands them to DataAverageService for averaging. The averaged samples stay in
 * averagedRawData, so gain or offset changes redraw through LoadTraceLines without recalculating.
 * Settings are read in the constructor and written back only by SaveSettings, and one
 * CancellationTokenSource field is shared by the scan and the averaging run.
 */
using DevExpress.Mvvm;
using Zendeza.Controls.Core.Messages;
using Zendeza.Controls.Core.Objects;
using Zendeza.Controls.Core.ServiceContracts;
using Zendeza.Domain.ComplexTypes;
using Zendeza.Domain.Entities;
using Zendeza.Domain.Types;
using Zendeza.EegReviewX.Services;
using Zendeza.EegReviewX.Services.DirectServices;
using Zendeza.EegReviewX.Services.Services;
using Zendeza.Framework.Utility;
using Zendeza.Infrastructure.EegCommon.Events;
using Zendeza.Infrastructure.EegCommon.General;
using Zendeza.Services.Common;
using Zendeza.Services.Eeg.ComplexType;
using Zendeza.Services.Settings;
using Zendeza.Services.Settings.Objects;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Threading;
using System.Windows.Input;
using System.Windows.Media;

namespace Zendeza.Controls.ErpManager.ViewModel
{
    /// <summary>
    /// Traces appear only after SetMontageData has been called, because LoadTraceLines returns
    /// early while montageLines or lineGroups is null. SetMatrix supplies the matrix used when
    /// mounting the averaged data, and it takes effect at the next redraw.
    /// </summary>
    public class DataAverageViewModel : ViewModelBase
    {
        #region properties

        /// <summary>
        /// One logger is shared by all instances, and every catch block in this class writes the
        /// full exception text through it.
        /// </summary>
        private static readonly Common.Logging.ILog log = Common.Logging.LogManager.GetLogger("filelogger");

        public bool IsActive
        {
            get { return GetProperty(() => IsActive); }
            set
            {
                // The callback runs on every change, whether the view is turned on or off.
                // ScanTriggersAsync returns at once when the view is inactive, but
                // GetDigitalTriggers rebuilds the digital lists either way.
                SetProperty(() => IsActive, value, () =>
                {
                    // ScanTriggersAsync is async void and is not awaited, so the digital lists
                    // below are filled while the analog scan may still be running.
                    ScanTriggersAsync();
                    GetDigitalTriggers();
                    // Announces UseDigitalTrigger again without changing it, so bindings that
                    // depend on it read it again after the trigger lists were refilled.
                    RaisePropertyChanged(() => UseDigitalTrigger);
                });
            }
        }

        /// <summary>
        /// This always equals PreTriggerInterval + PostTriggerInterval, because both interval
        /// setters recompute it. For example, 500 ms before and 500 ms after give a 1 s page.
        /// </summary>
        public TimeSpan PageLength
        {
            get { return GetProperty(() => PageLength); }
            private set { SetProperty(() => PageLength, value, () => { }); }
        }

        // Trace lines for the visualization
        public PageData<LineData> Traces
        {
            get { return GetProperty(() => Traces); }
            private set
            {
                SetProperty(() => Traces, value, () =>
                {
                    // Forces commands to query CanExecute again, so the export command, which is
                    // enabled only while Traces is not null, updates as soon as traces appear or
                    // are cleared.
                    CommandManager.InvalidateRequerySuggested();
                });
            }
        }

        // Event-Marker lines for the visualization
        public PageData<Marker> Markers
        {
            get { return GetProperty(() => Markers); }
            private set { SetProperty(() => Markers, value); }
        }

        public DelegateCommand CommandPerformCalculations
        {
            get
            {
                // The command is created on first access and reused afterwards, so every binding
                // sees the same instance and the same CanExecute.
                if (commandPerformCalculations == null)
                {
                    commandPerformCalculations =
                        new DelegateCommand(ExecuteCommandPerformCalculations, CanExecuteCommandPerformCalculations);
                }

                return commandPerformCalculations;
            }
        }

        private void ExecuteCommandPerformCalculations()
        {
            // ProcessAverage builds the trigger list synchronously; only the averaging itself
            // continues in the background.
            ProcessAverage();
        }

        /// <summary>
        /// Digital mode needs at least one selected trigger value and, when response scoring is on,
        /// a correct response trigger. Analog mode needs only a selected channel. Example: digital
        /// mode with value 3 selected, ApplyPatientResponse true and no correct trigger returns
        /// false.
        /// </summary>
        private bool CanExecuteCommandPerformCalculations()
        {
            if (UseDigitalTrigger)
            {
                if (this.SelectedDigitalTriggers == null || this.SelectedDigitalTriggers.Count == 0)
                {
                    return false;
                }

                return !ApplyPatientResponse || CorrectPatientResponseTrigger != null;
            }

            return SelectedAnalogTriggerChannel != null;
        }

        // Cancel calculations
        public DelegateCommand CommandCancelCalculations
        {
            get
            {
                if (commandCancelCalculations == null)
                {
                    commandCancelCalculations = new DelegateCommand(() =>
                    {
                        StopProcessingAverage();
                    });
                }

                return commandCancelCalculations;
            }
        }

        /// <summary>
        /// ScanTriggersAsync and CalculateAverageAsync both replace cancellationTokenSource, so
        /// this cancels whichever of the two was started last. StopScanningForAnalogTriggers works
        /// on the same field.
        /// </summary>
        private void StopProcessingAverage()
        {
            // Stop calculating average
            if (cancellationTokenSource != null)
            {
                // The field stays null until the first scan or calculation starts, so cancelling
                // before then does nothing.
                cancellationTokenSource.Cancel();
            }
        }

        public DelegateCommand CommandCancelAnalogTriggerScan
        {
            get
            {
                if (commandCancelAnalogTriggerScan == null)
                {
                    commandCancelAnalogTriggerScan = new DelegateCommand(() =>
                    {
                        StopScanningForAnalogTriggers();
                    });
                }

                return commandCancelAnalogTriggerScan;
            }
        }

        /// <summary>
        /// Same shared source as StopProcessingAverage. If an averaging run was started after the
        /// scan, this stops that run instead.
        /// </summary>
        private void StopScanningForAnalogTriggers()
        {
            // Stop scanning for analog triggers
            if (cancellationTokenSource != null)
            {
                cancellationTokenSource.Cancel();
            }
        }

        // Calculation progress
        public int CalculationProgress
        {
            // A value of 100 means idle. The constructor sets 100, ProcessAverage sets 0, and the
            // Progress<int> created in CalculateAverageAsync reports the values in between.
            get { return GetProperty(() => CalculationProgress); }
            private set { SetProperty(() => CalculationProgress, value); }
        }

        public int AnalogTriggerSearchProgress
        {
            // Starts at 100 in the constructor and is updated by the Progress<int> created in
            // ScanTriggersAsync.
            get { return GetProperty(() => AnalogTriggerSearchProgress); }
            private set { SetProperty(() => AnalogTriggerSearchProgress, value); }
        }

        // Channels
        public List<string> Channels
        {
            // Labels of the non-inverting inputs of the active electrodes. They are filled once in
            // the constructor and do not change afterwards.
            get { return GetProperty(() => Channels); }
            set { SetProperty(() => Channels, value); }
        }

        /// <summary>
        /// Starts as the very same list instance as Channels, so every channel is checked for
        /// rejection until the binding replaces it. The averaging service receives it unchanged.
        /// </summary>
        public List<string> SelectedRejectionChannels
        {
            get { return GetProperty(() => SelectedRejectionChannels); }
            set { SetProperty(() => SelectedRejectionChannels, value); }
        }

        // Processing Interval
        // Item1 : GUID of EventMarkerDefinition
        // Item2 : Name of EventMarkerDefinition
        public List<Tuple<Guid, string>> ProcessingIntervals
        {
            // When loading succeeds, the first entry is always the whole trace entry with
            // Guid.Empty. ProcessAverage treats Guid.Empty as no time limit.
            get { return GetProperty(() => ProcessingIntervals); }
            set { SetProperty(() => ProcessingIntervals, value); }
        }

        public Tuple<Guid, string> SelectedProcessingInterval
        {
            get { return GetProperty(() => SelectedProcessingInterval); }
            // Only Item1 is used. OnMarkingMessage compares it by GUID, and ProcessAverage passes
            // it as text to GetAllEvents.
            set { SetProperty(() => SelectedProcessingInterval, value); }
        }

        // Pre-/Post-trigger interval
        public TimeSpan PreTriggerInterval
        {
            get { return GetProperty(() => PreTriggerInterval); }
            set
            {
                // Clears the current traces and markers, which also disables export, because they
                // were cut with the old window length and no longer match the new PageLength.
                SetProperty(() => PreTriggerInterval, value, () =>
                {
                    Traces = null;
                    averagedRawData = null;
                    Markers = null;
                    PageLength = PreTriggerInterval + PostTriggerInterval;
                });
            }
        }

        public TimeSpan PostTriggerInterval
        {
            get { return GetProperty(() => PostTriggerInterval); }
            set
            {
                // Mirrors PreTriggerInterval: clears the displayed traces and markers and
                // recomputes PageLength.
                SetProperty(() => PostTriggerInterval, value, () =>
                {
                    Traces = null;
                    averagedRawData = null;
                    Markers = null;
                    PageLength = PreTriggerInterval + PostTriggerInterval;
                });
            }
        }

        // Triggers
        public bool UseDigitalTrigger
        {
            // Switches CanExecuteCommandPerformCalculations and ProcessAverage between the analog
            // scan result and digital marker triggers. Patient response scoring applies only when
            // this is true.
            get { return GetProperty(() => UseDigitalTrigger); }
            set { SetProperty(() => UseDigitalTrigger, value); }
        }

        // Item1 : channel name
        // Item2 : number of analog triggers on the corresponding channel
        public List<Tuple<string, int>> AnalogTriggers
        {
            // Built in ScanTriggersAsync from analogTriggersDictionary in ascending key order.
            // Each key is an index into connect.ActiveElectrodes and is shown here as that
            // electrode's label.
            get { return GetProperty(() => AnalogTriggers); }
            private set { SetProperty(() => AnalogTriggers, value); }
        }

        // Item1 : trigger name (as integer)
        // Item2 : number of digital triggers
        public List<Tuple<string, int>> DigitalTriggers
        {
            // Keys of digitalTriggersDictionary as text, in ascending numeric order. For example,
            // markers with texts 12, 3, 3 give (3, 2) and (12, 1).
            get { return GetProperty(() => DigitalTriggers); }
            private set { SetProperty(() => DigitalTriggers, value); }
        }

        public Tuple<string, int> SelectedAnalogTriggerChannel
        {
            get { return GetProperty(() => SelectedAnalogTriggerChannel); }
            // ProcessAverage matches this back to an electrode by label with FirstOrDefault, so
            // when two active electrodes share a label, the first one is used.
            set { SetProperty(() => SelectedAnalogTriggerChannel, value); }
        }

        public List<Tuple<string, int>> SelectedDigitalTriggers
        {
            get { return GetProperty(() => SelectedDigitalTriggers); }
            // Several values may be chosen. ProcessAverage merges their times into one sorted
            // list, and SaveSettings stores their names comma-separated.
            set { SetProperty(() => SelectedDigitalTriggers, value); }
        }

        // Patient response (digital triggers only)
        public bool ApplyPatientResponse
        {
            get { return GetProperty(() => ApplyPatientResponse); }
            set { SetProperty(() => ApplyPatientResponse, value); }
        }

        public Tuple<string, int> CorrectPatientResponseTrigger
        {
            get { return GetProperty(() => CorrectPatientResponseTrigger); }
            // Item1 is parsed as the marker key when responses are scored. A name that does not
            // parse makes ProcessAverage throw once a trigger is checked.
            set { SetProperty(() => CorrectPatientResponseTrigger, value); }
        }

        public List<Tuple<string, int>> WrongPatientResponseTriggerList
        {
            get { return GetProperty(() => WrongPatientResponseTriggerList); }
            // Holds the same entries as DigitalTriggers, with a leading entry named by strNone and
            // a count of 0.
            set { SetProperty(() => WrongPatientResponseTriggerList, value); }
        }

        public Tuple<string, int> WrongPatientResponseTrigger
        {
            get { return GetProperty(() => WrongPatientResponseTrigger); }
            // When Item1 does not parse as an integer, ProcessAverage counts every trigger without
            // a correct response as missing rather than wrong.
            set { SetProperty(() => WrongPatientResponseTrigger, value); }
        }

        public TimeSpan MaxPatientResponseTime
        {
            get { return GetProperty(() => MaxPatientResponseTime); }
            // A response counts only if it comes strictly after the trigger and no later than this
            // span. With a trigger at 10.000 s and 1000 ms, responses in (10.000 s, 11.000 s] are
            // accepted.
            set { SetProperty(() => MaxPatientResponseTime, value); }
        }

        public bool SuppressAnalogTriggerArtifact
        {
            get { return GetProperty(() => SuppressAnalogTriggerArtifact); }
            // Passed unchanged to GetAveragedRawData together with the analog trigger channel
            // index, which is -1 in digital mode.
            set { SetProperty(() => SuppressAnalogTriggerArtifact, value); }
        }

        public decimal HighPassFilter
        {
            get { return GetProperty(() => HighPassFilter); }
            // LoadSettings replaces the stored value with 0 unless that value is one of
            // HighPassFilterList.
            set { SetProperty(() => HighPassFilter, value); }
        }

        public decimal LowPassFilter
        {
            get { return GetProperty(() => LowPassFilter); }
            // LoadSettings replaces the stored value with 0 unless that value is one of
            // LowPassFilterList.
            set { SetProperty(() => LowPassFilter, value, () => { }); }
        }

        public bool ApplyNotch
        {
            get { return GetProperty(() => ApplyNotch); }
            set { SetProperty(() => ApplyNotch, value); }
		}

		public bool ApplyRectify
		{
			get { return GetProperty(() => ApplyRectify); }
			set { SetProperty(() => ApplyRectify, value); }
		}

        public bool ApplyRejection
        {
            get { return GetProperty(() => ApplyRejection); }
            // Sent with RejectionThreshold and SelectedRejectionChannels to the averaging service.
            // The triggers it rejects come back as their own list, and only their count is shown.
            set { SetProperty(() => ApplyRejection, value); }
        }

        public bool ApplyOffsetCorrection
        {
            get { return GetProperty(() => ApplyOffsetCorrection); }
            set
            {
                // Redraws from the stored average without recalculating. Before any average or
                // montage exists, LoadTraceLines returns early, so only the flag changes.
                SetProperty(() => ApplyOffsetCorrection, value, () =>
                {
                    // Reload traces to update display
                    LoadTraceLines(montageLines, lineGroups, averagedRawData);
                });
            }
        }

        public string AnalysisTitle
        {
            get { return GetProperty(() => AnalysisTitle); }
            // Sent to the export and stored by SaveSettings; the averaging itself does not use it.
            set { SetProperty(() => AnalysisTitle, value); }
        }

        public decimal RejectionThreshold
        {
            get { return GetProperty(() => RejectionThreshold); }
            // Converted from decimal to double when passed to GetAveragedRawData.
            set { SetProperty(() => RejectionThreshold, value); }
        }

        public List<decimal> HighPassFilterList
        {
            get { return GetProperty(() => HighPassFilterList); }
            // A copy of Globals.HighPassFrequencies taken in the constructor. LoadSettings checks
            // stored values against it.
            private set { SetProperty(() => HighPassFilterList, value); }
        }

        public List<decimal> LowPassFilterList
        {
            get { return GetProperty(() => LowPassFilterList); }
            private set { SetProperty(() => LowPassFilterList, value); }
        }

        public int AveragedTriggersCount
        {
            get { return GetProperty(() => AveragedTriggersCount); }
            // Set only by LoadPageMarkers, so it follows the last averaging result or the cleared
            // state. Export sends it together with RejectedTriggersCount.
            private set { SetProperty(() => AveragedTriggersCount, value); }
        }

        public int RejectedTriggersCount
        {
            get { return GetProperty(() => RejectedTriggersCount); }
            private set { SetProperty(() => RejectedTriggersCount, value); }
        }

        public int CorrectResponseCount
        {
            get { return GetProperty(() => CorrectResponseCount); }
            // ProcessAverage resets this count and the wrong and missing counts to 0 on every run,
            // but fills them only when response scoring is on.
            private set { SetProperty(() => CorrectResponseCount, value); }
        }

        public int WrongResponseCount
        {
            get { return GetProperty(() => WrongResponseCount); }
            private set { SetProperty(() => WrongResponseCount, value); }
        }

        public int MissingResponseCount
        {
            get { return GetProperty(() => MissingResponseCount); }
            private set { SetProperty(() => MissingResponseCount, value); }
        }

        public TimeSpan CorrectResponseAverageTime
        {
            get { return GetProperty(() => CorrectResponseAverageTime); }
            // The mean delay from a trigger to its correct response. ProcessAverage does not reset
            // it, so it keeps the previous value when scoring is off.
            private set { SetProperty(() => CorrectResponseAverageTime, value); }
        }

        public TimeSpan CorrectResponseStandardDeviation
        {
            get { return GetProperty(() => CorrectResponseStandardDeviation); }
            private set { SetProperty(() => CorrectResponseStandardDeviation, value); }
        }

        public double CorrectResponseCountToTriggerCountRatio
        {
            get { return GetProperty(() => CorrectResponseCountToTriggerCountRatio); }
            // Correct responses divided by all triggers inside the processing intervals. For
            // example, 45 of 60 gives 0.75.
            private set { SetProperty(() => CorrectResponseCountToTriggerCountRatio, value); }
        }

        // Gain
        public List<Gain> Gains { get; private set; }

        // Windowing
        public List<decimal> PhysicWindows { get; private set; }

        public decimal SelectedWindow
        {
            get { return GetProperty(() => SelectedWindow); }
            // One of PhysicWindows, which holds the first EEG electrode's PhysicMax divided by 1,
            // 2, 4 and so on up to 128. It is passed to export together with
            // ApplyWindowToPolygraphic.
            set { SetProperty(() => SelectedWindow, value); }
        }

        public bool ApplyWindowToPolygraphic
        {
            get { return GetProperty(() => ApplyWindowToPolygraphic); }
            set { SetProperty(() => ApplyWindowToPolygraphic, value); }
        }

        // Export to EEG
        public DelegateCommand CommandExportToEeg
        {
            get
            {
                if (commandExportToEeg == null)
                {
                    // The third argument lets the command manager re-evaluate CanExecute. The
                    // Traces setter triggers that re-evaluation explicitly.
                    commandExportToEeg = new DelegateCommand(ExecuteCommandExportToEeg, () => Traces != null, true);
                }

                return commandExportToEeg;
            }
        }

        /// <summary>
        /// Exports postProcessedRawData, which is the offset-corrected copy if correction was on at
        /// the last redraw, not averagedRawData. The cursor is restored on both paths before any
        /// message box appears.
        /// </summary>
        private void ExecuteCommandExportToEeg()
        {
            try
            {
                this.GetService<IMouseCursorService>()?.ShowWaitCursor();

                dataAverageService.ExportToEeg(postProcessedRawData, PreTriggerInterval, PostTriggerInterval, AveragedTriggersCount, RejectedTriggersCount, AnalysisTitle, SelectedWindow, ApplyWindowToPolygraphic);

                this.GetService<IMouseCursorService>()?.RestoreCursor();

                this.GetService<DevExpress.Mvvm.IMessageBoxService>()?.ShowMessage(strExportToEegSucceeded);
            }
            catch (Exception e)
            {
                log.ErrorFormat("ExecuteCommandExportToEeg failed: {0}", e.ToString());
                this.GetService<IMouseCursorService>()?.RestoreCursor();
                this.GetService<DevExpress.Mvvm.IMessageBoxService>()?.ShowMessage(string.Format(strExportToEegFailed, e.Message));
            }
        }

        // Gain
        public Gain SelectedGain
        {
            get { return GetProperty(() => SelectedGain); }
            set
            {
                // Writes the new gain into every cloned montage line first, because LoadTraceLines
                // builds each LineData from those lines.
                SetProperty(() => SelectedGain, value, () =>
                {
                    AdjustGains();
                    LoadTraceLines(montageLines, lineGroups, averagedRawData);
                });
            }
        }

        public DelegateCommand<ModifierKeys> CommandWheelDown
        {
            get
            {
                if (commandWheelDown == null)
                {
                    commandWheelDown = new DelegateCommand<ModifierKeys>(ExecuteCommandWheelDown);
                }

                return commandWheelDown;
            }
        }

        /// <summary>
        /// Only Ctrl with the wheel changes gain. Down moves to the next entry of Gains and stops
        /// at the last. When SelectedGain is not found, IndexOf gives -1, so the first step selects
        /// entry 0.
        /// </summary>
        private void ExecuteCommandWheelDown(ModifierKeys modifier)
        {
            switch (modifier)
            {
                case ModifierKeys.Control:
                    int actualMasterGainIndex = Gains.IndexOf(SelectedGain);
                    if (actualMasterGainIndex < Gains.Count - 1)
                    {
                        SelectedGain = Gains[actualMasterGainIndex + 1];
                    }

                    break;
            }
        }

        public DelegateCommand<ModifierKeys> CommandWheelUp
        {
            get
            {
                if (commandWheelUp == null)
                {
                    commandWheelUp = new DelegateCommand<ModifierKeys>(ExecuteCommandWheelUp);
                }

                return commandWheelUp;
            }
        }

        /// <summary>
        /// Ctrl with the wheel up moves to the previous entry and stops at index 0. When
        /// SelectedGain is not found, IndexOf gives -1 and nothing changes.
        /// </summary>
        private void ExecuteCommandWheelUp(ModifierKeys modifier)
        {
            switch (modifier)
            {
                case ModifierKeys.Control:
                    int actualMasterGainIndex = Gains.IndexOf(SelectedGain);
                    if (actualMasterGainIndex > 0)
                    {
                        SelectedGain = Gains[actualMasterGainIndex - 1];
                    }

                    break;
            }
        }

        public string StrErpPreview
        {
            get { return GetProperty(() => StrErpPreview); }
            // A localized label set once in the constructor.
            private set { SetProperty(() => StrErpPreview, value); }
        }

        #endregion properties

        #region local fields

        /// <summary>
        /// Resolved from the container with the constructor's serviceId. The other three services
        /// are taken from it for the same windowId.
        /// </summary>
        private readonly EegService eegService;
        private readonly DataAverageService dataAverageService;
        private readonly TraceDataService traceDataService;
        private readonly EventService eventService;

        /// <summary>
        /// Taken once in the constructor. Positions in its ActiveElectrodes list are the keys of
        /// analogTriggersDictionary.
        /// </summary>
        private readonly Connect connect;
        private readonly int windowId;
        /// <summary>
        /// Stored by SetMatrix and SetMontageData and used only when LoadTraceLines mounts the
        /// averaged data.
        /// </summary>
        private Guid matrixID;
        private Guid montageId;

        // List of line group for the events
        private List<LineGroup> lineGroups;

        // List of montage lines
        private List<MontageLine> montageLines;

        // List of processed, averaged raw data samples
        private List<double[]> averagedRawData;

        // Averaged raw data after optional offset correction
        private List<double[]> postProcessedRawData;

        // Times of the analog triggers
        private SortedDictionary<int, List<DateTime>> analogTriggersDictionary;

        // List of times of averaged/rejected trigger
        private List<DateTime> averagedTriggers = new List<DateTime>();
        /// <summary>
        /// After a completed averaging run, this and averagedTriggers are replaced by the lists the
        /// service returns; after a cancelled run, both are cleared. Only their counts reach the
        /// view.
        /// </summary>
        private List<DateTime> rejectedTriggers = new List<DateTime>();

        // List of times of digital triggers
        private SortedDictionary<int, List<DateTime>> digitalTriggersDictionary = new SortedDictionary<int, List<DateTime>>();

        // Cancel calculating average
        private CancellationTokenSource cancellationTokenSource;

        // Source of the most recently started averaging run
        private CancellationTokenSource averageTokenSource;

        /// <summary>
        /// Label of the Guid.Empty entry that LoadProcessingIntervals puts first.
        /// </summary>
        private readonly string strWholeTrace;

        private readonly string strExportToEegSucceeded;
        private readonly string strExportToEegFailed;

        /// <summary>
        /// Label of the first entry of WrongPatientResponseTriggerList.
        /// </summary>
        private readonly string strNone;
        /// <summary>
        /// Fixed for the lifetime of the instance, so the single trigger marker keeps the same ID
        /// on every LoadPageMarkers call.
        /// </summary>
        private readonly Guid noteId = Guid.NewGuid();
        /// <summary>
        /// Field initializers run before the constructor body, so LoadSettings can already use
        /// this.
        /// </summary>
        private readonly ISettingsService settingsService = IocServiceContainer.GetService<ISettingsService>();

        #endregion local fields

        #region Construction

        /// <summary>
        /// The order of steps matters. Services must exist before processing intervals and connect
        /// are loaded, and Gains and the filter lists must be filled before LoadSettings validates
        /// against them. LoadSettings runs the property callbacks: PreTriggerInterval recomputes
        /// PageLength, and SelectedGain calls AdjustGains, which returns early because montageLines
        /// is still null.
        /// </summary>
        public DataAverageViewModel(int serviceId, int windowId, object parentViewModel)
        {
            ((ISupportParentViewModel)this).ParentViewModel = parentViewModel;
            this.windowId = windowId;

            var resourceManager = ResourceHelper.GetResourceManagerFromAssembly(Assembly.GetExecutingAssembly());
            strWholeTrace = resourceManager.GetString("StrWholeTrace");
            StrErpPreview = resourceManager.GetString("StrErpPreview");
            strExportToEegSucceeded = resourceManager.GetString("StrExportToEegSucceeded");
            strExportToEegFailed = resourceManager.GetString("StrExportToEegFailed");
            strNone = resourceManager.GetString("StrNone");

            eegService = IocServiceContainer.GetService<EegService>(serviceId);
            dataAverageService = new DataAverageService(eegService, windowId);
            traceDataService = eegService.GetTraceDataService(windowId);
            eventService = eegService.EventService;

            // Load processing intervals
            ProcessingIntervals = LoadProcessingIntervals();
            // Selects the whole trace entry that LoadProcessingIntervals inserts at index 0.
            SelectedProcessingInterval = ProcessingIntervals.First();

            // Other fields
            connect = eegService.ConnectService.GetConnect();
            // Both properties get the same list instance, so all channels start selected for
            // rejection.
            this.Channels = this.SelectedRejectionChannels = connect.ActiveElectrodes.Select(e => e.NotInvertingInputLabel).ToList();
            CalculationProgress = 100;
            AnalogTriggerSearchProgress = 100;

            HighPassFilterList = Globals.HighPassFrequencies.ToList();
            LowPassFilterList = Globals.LowPassFrequencies.ToList();
            Gains = Globals.Gains[UnitOfMeasure.MicroVolt];
            var firstEegChannel = connect.ActiveElectrodes.FirstOrDefault(d => d.Type == ElectrodeType.Monopolar);
            if (firstEegChannel != null)
            {
                var maxValue = firstEegChannel.PhysicMax;
                // For example, a PhysicMax of 3200 gives 3200, 1600, 800, 400, 200, 100, 50 and
                // 25. With no EEG electrode, PhysicWindows stays null.
                PhysicWindows = new List<decimal> { maxValue, maxValue / 2, maxValue / 4, maxValue / 8, maxValue / 16, maxValue / 32, maxValue / 64, maxValue / 128 };
            }

            // load processing settings
            LoadSettings();

            // Subscribe to messages
            Messenger.Default.Register<MarkingMessageType>(this, serviceId, OnMarkingMessage);
        }

        #endregion Construction

        #region public methods

        /// <summary>
        /// Clones the lines so AdjustGains can overwrite Gain without changing the caller's
        /// montage. The groups are kept by reference. Any existing average is redrawn, and the
        /// marker page is rebuilt with the current counts.
        /// </summary>
        public void SetMontageData(Guid montageId, List<MontageLine> montageLines, List<LineGroup> lineGroupsCache)
        {
            this.montageId = montageId;
            this.montageLines = montageLines.Select(m => (MontageLine)m.Clone()).ToList();
            lineGroups = lineGroupsCache;
            AdjustGains();
            LoadTraceLines(this.montageLines, lineGroups, averagedRawData);
            LoadPageMarkers(this.montageLines, lineGroups, averagedTriggers.Count, rejectedTriggers.Count);
        }

        public void SetMatrix(Guid matrixID)
        {
            // Only stores the ID; the new matrix takes effect at the next LoadTraceLines.
            this.matrixID = matrixID;
        }

        /// <summary>
        /// Loads the stored settings and overwrites their fields. Trigger channel, digital trigger
        /// and response trigger fields are written only when something is selected, so an empty
        /// selection keeps the previously saved value. Any failure is only logged.
        /// </summary>
        public void SaveSettings()
        {
            try
            {
                DataAverageSettings settings = this.settingsService.GetSetting<DataAverageSettings>();
                settings.UseDigitalTrigger = UseDigitalTrigger;
                if (SelectedAnalogTriggerChannel != null)
                    settings.AnalogTriggerChannel = SelectedAnalogTriggerChannel.Item1;
                if (SelectedDigitalTriggers != null && SelectedDigitalTriggers.Count > 0)
                    settings.DigitalTriggers = string.Join(",", SelectedDigitalTriggers.Select(t => t.Item1)); // multiple values to store !!
                settings.PreTriggerInterval = PreTriggerInterval;
                settings.PostTriggerInterval = PostTriggerInterval;
                settings.ApplyPatientResponse = ApplyPatientResponse;
                if (CorrectPatientResponseTrigger != null)
                    settings.CorrectPatientResponseTrigger = CorrectPatientResponseTrigger.Item1;
                if (WrongPatientResponseTrigger != null)
                    settings.WrongPatientResponseTrigger = WrongPatientResponseTrigger.Item1;
                settings.MaxPatientResponseTime = MaxPatientResponseTime;
                settings.SuppressAnalogTriggerArtifact = SuppressAnalogTriggerArtifact;
                settings.HighPassFilter = HighPassFilter;
                settings.LowPassFilter = LowPassFilter;
                settings.ApplyNotch = ApplyNotch;
				settings.ApplyRectify = ApplyRectify;
                settings.ApplyRejection = ApplyRejection;
                settings.RejectionThreshold= RejectionThreshold;
                settings.ApplyOffsetCorrection = ApplyOffsetCorrection;
                settings.MasterGain = SelectedGain.Value;
                settings.AnalysisTitle = AnalysisTitle;

                settings.SelectedWindow = SelectedWindow;
                settings.ApplyWindowToPolygraphic = ApplyWindowToPolygraphic;

                this.settingsService.SetSetting<DataAverageSettings>(settings);
            }
            catch (Exception e)
            {
                log.ErrorFormat("DataAverageViewModel.SaveSettings failed: {0}", e.ToString());
            }
        }

        #endregion public methods

        #region Private Methods

        /// <summary>
        /// Gives every cloned montage line the master gain. Per-line gains from the montage are
        /// replaced each time the master gain changes.
        /// </summary>
        private void AdjustGains()
        {
            if (montageLines == null)
            {
                return;
            }

            foreach (var line in montageLines)
            {
                line.Gain = SelectedGain.Value;
            }
        }

        /// <summary>
        /// Each assignment runs that property's change callback, for example PageLength for the
        /// intervals. The trigger channel and the digital selections are not restored here:
        /// ScanTriggersAsync and GetDigitalTriggers read them once their trigger lists exist.
        /// </summary>
        private void LoadSettings()
        {
            // retrieve settings from settingsservice
            try
            {
                DataAverageSettings settings = this.settingsService.GetSetting<DataAverageSettings>();
                UseDigitalTrigger = settings.UseDigitalTrigger;
                PreTriggerInterval = settings.PreTriggerInterval;
                PostTriggerInterval = settings.PostTriggerInterval;
                ApplyPatientResponse = settings.ApplyPatientResponse;
                MaxPatientResponseTime = settings.MaxPatientResponseTime;
                SuppressAnalogTriggerArtifact = settings.SuppressAnalogTriggerArtifact;
                // Falls back to 0 when the stored frequency is not offered. For example, a stored
                // 0.3 that is missing from HighPassFilterList becomes 0.
                HighPassFilter = HighPassFilterList.Contains(settings.HighPassFilter) ? settings.HighPassFilter : 0.0m;
                LowPassFilter = LowPassFilterList.Contains(settings.LowPassFilter) ? settings.LowPassFilter : 0.0m;
                ApplyNotch = settings.ApplyNotch;
				ApplyRectify = settings.ApplyRectify;
                ApplyRejection = settings.ApplyRejection;
                RejectionThreshold = settings.RejectionThreshold;
                ApplyOffsetCorrection = settings.ApplyOffsetCorrection;
                // Matched by Value against Gains, so the selection is normally one of the list's own
                // instances, which the wheel commands search with IndexOf; otherwise the default is used.
                SelectedGain = Gains.Find(d => d.Value == settings.MasterGain) ?? new Gain(10, UnitOfMeasure.MicroVolt);
                AnalysisTitle = settings.AnalysisTitle;

                this.SelectedWindow = settings.SelectedWindow;
                this.ApplyWindowToPolygraphic = settings.ApplyWindowToPolygraphic;
            }
            catch (Exception e)
            {
                // Defaults are applied after logging. Properties that were assigned before the
                // failure and are not listed here keep the values already loaded.
                log.ErrorFormat("DataAverageViewModel.LoadSettings failed: {0}", e.ToString());
                // apply default settings
                UseDigitalTrigger = false;
                PreTriggerInterval = TimeSpan.FromMilliseconds(500);
                PostTriggerInterval = TimeSpan.FromMilliseconds(500);
                ApplyPatientResponse = false;
                MaxPatientResponseTime = TimeSpan.FromMilliseconds(1000);
                HighPassFilter = 0.0m;
                LowPassFilter = 0.0m;
                ApplyNotch = false;
				ApplyRectify = false;
                ApplyRejection = true;
                RejectionThreshold = 100;
                ApplyOffsetCorrection = false;
                SelectedGain = new Gain(10, UnitOfMeasure.MicroVolt);
            }
        }

        /// <summary>
        /// Reacts only to definition changes, and only while the view is active. It reloads digital
        /// triggers and processing intervals so new or removed markers appear in the pickers.
        /// </summary>
        private void OnMarkingMessage(MarkingMessageType messageType)
        {
            if (!IsActive)
                return;

            switch (messageType)
            {
                case MarkingMessageType.Changed:
                case MarkingMessageType.MarkersChanged:
                    GetDigitalTriggers();
                    ProcessingIntervals = LoadProcessingIntervals();
                    // Keeps the current interval when its GUID still exists; otherwise it falls
                    // back to the whole trace entry.
                    if (ProcessingIntervals.Find(i => i.Item1 == SelectedProcessingInterval.Item1) == null)
                        SelectedProcessingInterval = ProcessingIntervals.First();
                    break;
            }
        }

        private List<Tuple<Guid, string>> LoadProcessingIntervals()
        {
            try
            {
                // Takes general events that have a duration and keeps one entry per definition
                // with its description. For example, a definition marked over 20 intervals appears
                // only once.
                var intervals = eegService.EventService.GetAllEvents()
                    .FindAll(e => e.EventDefinition.DurationType == EventMarkerDurationType.Interval && e.EventDefinition.ReferenceType == EventMarkerReferenceType.AllLines)
                    .GroupBy(e => e.EventDefinition.ID)
                    .Select(g => g.First().EventDefinition)
                    .Select(d => new Tuple<Guid, string>(d.ID, d.UserSetting.Description))
                    .ToList();
                // Put first so the constructor and OnMarkingMessage can pick it with First().
                intervals.Insert(0, new Tuple<Guid, string>(Guid.Empty, strWholeTrace));
                return intervals;
            }
            catch (Exception e)
            {
                log.ErrorFormat("DataAverageViewModel.LoadProcessingIntervals failed: {0}", e.ToString());
                // Falls back to the whole trace entry alone, which the callers select with First().
                return new List<Tuple<Guid, string>> { new Tuple<Guid, string>(Guid.Empty, strWholeTrace) };
            }
        }

        /// <summary>
        /// Replaces cancellationTokenSource, so both cancel commands stop this scan while it runs.
        /// When the scan completes, AnalogTriggers holds one entry per channel key returned, with
        /// label and trigger count, and the saved channel is selected again by label.
        /// </summary>
        private async void ScanTriggersAsync()
        {
            if (!IsActive)
                return;

            // Scan analog triggers 
            Progress<int> progress = new Progress<int>(value => AnalogTriggerSearchProgress = value);
            cancellationTokenSource = new CancellationTokenSource();
            analogTriggersDictionary = await dataAverageService.FindAnalogTriggersAsync(null, progress, cancellationTokenSource.Token);
            // The dictionary key is a position in connect.ActiveElectrodes, which is turned into
            // that electrode's label here.
            AnalogTriggers = analogTriggersDictionary.Select(t => new Tuple<string, int>(connect.ActiveElectrodes[t.Key].NotInvertingInputLabel, t.Value.Count)).ToList();

            // check last set of analog trigger channel
            DataAverageSettings settings = this.settingsService.GetSetting<DataAverageSettings>();
            if (!String.IsNullOrEmpty(settings.AnalogTriggerChannel))
                SelectedAnalogTriggerChannel = AnalogTriggers.Find(t => t.Item1 == settings.AnalogTriggerChannel);
        }

        /// <summary>
        /// Groups all digital trigger markers by their text read as an integer, then rebuilds the
        /// picker lists and restores the saved selections by name.
        /// </summary>
        private void GetDigitalTriggers()
        {
            // Get digital triggers
            var eventMarkers = eegService.EventService.GetAllEvents(EventMarkerDefinitionGuids.DigitalTrigger);
            digitalTriggersDictionary.Clear();
            foreach (var eventMarker in eventMarkers)
            {
                int digitalTrigger = 0;
                // When the text does not parse, TryParse leaves 0 in the out value, so such
                // markers are counted under key 0.
                Int32.TryParse(eventMarker.Text, out digitalTrigger);
                if (!digitalTriggersDictionary.ContainsKey(digitalTrigger))
                {
                    digitalTriggersDictionary[digitalTrigger] = new List<DateTime>();
                }

                digitalTriggersDictionary[digitalTrigger].Add(eventMarker.Begin);
            }

            DigitalTriggers = digitalTriggersDictionary.Select(t => new Tuple<string, int>(t.Key.ToString(), t.Value.Count)).ToList();
            WrongPatientResponseTriggerList = new List<Tuple<string, int>>() { new Tuple<string, int>(strNone, 0) }.Concat(DigitalTriggers).ToList();
            // Resets the wrong response choice to the none entry on every rebuild; a saved choice
            // is restored below.
            WrongPatientResponseTrigger = WrongPatientResponseTriggerList.First();

            // check last set of digital triggers
            var settings = this.settingsService.GetSetting<DataAverageSettings>();
            if (settings == null)
                return;
            if (!String.IsNullOrEmpty(settings.DigitalTriggers))
            {
                var triggerValues = settings.DigitalTriggers.Split(','); // all values
                // For example, a saved "3,12" with only value 3 present selects just 3.
                SelectedDigitalTriggers = DigitalTriggers.Where(t => triggerValues.Contains(t.Item1)).ToList(); // check if included
            }

            if (!String.IsNullOrEmpty(settings.CorrectPatientResponseTrigger))
                CorrectPatientResponseTrigger = DigitalTriggers.Find(t => t.Item1 == settings.CorrectPatientResponseTrigger);
            if (!String.IsNullOrEmpty(settings.WrongPatientResponseTrigger))
            {
                Tuple<string, int> tempTrigger = DigitalTriggers.Find(t => t.Item1 == settings.WrongPatientResponseTrigger);
                if (tempTrigger != null)
                    WrongPatientResponseTrigger = tempTrigger;
            }
        }

        /// <summary>
        /// Builds the trigger time list synchronously. It chooses analog or merged digital
        /// triggers, restricts them to the processing intervals, optionally keeps only triggers
        /// followed by a correct response, and then starts CalculateAverageAsync without awaiting
        /// it.
        /// </summary>
        private void ProcessAverage()
        {
            CalculationProgress = 0;
            WrongResponseCount = 0;
            MissingResponseCount = 0;
            CorrectResponseCount = 0;

            List<DateTime> triggers = new List<DateTime>();
            int analogTriggerChannelIndex = -1;
            if (!UseDigitalTrigger)
            {
                // With nothing selected, this resets progress to idle, clears traces and trigger
                // lists, and refreshes the markers so both counts show 0.
                if (SelectedAnalogTriggerChannel == null)
                {
                    CalculationProgress = 100;
                    Traces = null;
                    averagedTriggers.Clear();
                    rejectedTriggers.Clear();
                    LoadPageMarkers(montageLines, lineGroups, averagedTriggers.Count, rejectedTriggers.Count);
                    return;
                }

                var activeElectrode = connect.ActiveElectrodes.FirstOrDefault(el => el.NotInvertingInputLabel == SelectedAnalogTriggerChannel.Item1);
                if (activeElectrode == null)
                    return;
                analogTriggerChannelIndex = connect.ActiveElectrodes.IndexOf(activeElectrode);
                // The index found in ActiveElectrodes is the key the scan used for this channel.
                triggers = analogTriggersDictionary[analogTriggerChannelIndex];
            }
            else
            {
                if (this.SelectedDigitalTriggers == null || this.SelectedDigitalTriggers.Count == 0)
                {
                    CalculationProgress = 100;
                    Traces = null;
                    averagedTriggers.Clear();
                    rejectedTriggers.Clear();
                    LoadPageMarkers(montageLines, lineGroups, averagedTriggers.Count, rejectedTriggers.Count);
                    return;
                }

                // Merges the times of every selected value. Sorting afterwards makes one
                // chronological list, for example 3 at 1 s and 5 s with 12 at 2 s gives 1, 2, 5 s.
                foreach (var trigger in this.SelectedDigitalTriggers)
                {
                    int digitalTrigger;
                    if (Int32.TryParse(trigger.Item1, out digitalTrigger))
                    {
                        if (digitalTriggersDictionary.ContainsKey(digitalTrigger))
                        {
                            triggers.AddRange(digitalTriggersDictionary[digitalTrigger]);
                        }
                    }
                }
                triggers.Sort();
            }

            List<Interval> processingIntervals = new List<Interval>();
            List<DateTime> validTriggers;
            if (SelectedProcessingInterval.Item1 == Guid.Empty)
            {
                validTriggers = triggers;
            }
            else
            {
                processingIntervals = eegService.EventService.GetAllEvents(SelectedProcessingInterval.Item1.ToString())
                    .Select(f => new Interval(f.Begin, f.End)).ToList();
                validTriggers = new List<DateTime>();
                foreach (var processingInterval in processingIntervals)
                {
                    // Both bounds are strict. With an interval from 10 s to 20 s, triggers at 10,
                    // 15 and 20 s keep only 15 s.
                    validTriggers.AddRange(triggers.FindAll(t => t > processingInterval.Start && t < processingInterval.End));
                }
            }

            // Do some more checks if UseDigitalTrigger == true
            List<DateTime> newValidTriggers;
            if (UseDigitalTrigger && ApplyPatientResponse)
            {
                newValidTriggers = new List<DateTime>();
                var triggerResponses = new List<TimeSpan>();
                foreach (var triggerTime in validTriggers)
                {
                    // Search first occurrence of correct patient response within MaxPatientResponseTime
                    int correctTrigger;
                    // Parsed for each trigger. A name that is not numeric throws
                    // InvalidOperationException, which ends ProcessAverage before averaging
                    // starts.
                    if (!Int32.TryParse(CorrectPatientResponseTrigger.Item1, out correctTrigger))
                        throw new InvalidOperationException("Correct response trigger not defined");
                    int wrongTrigger;
                    // Find returns default(DateTime) when no response fits, so that value marks
                    // not found. The first match in list order wins; with responses at 10.4 s and
                    // 10.9 s listed in that order, a trigger at 10.0 s records 400 ms.
                    DateTime correctTriggerTime = digitalTriggersDictionary[correctTrigger].Find(t => t > triggerTime && t <= triggerTime + MaxPatientResponseTime);
                    if (correctTriggerTime != default(DateTime))
                    {
                        // Correct patient response detected
                        newValidTriggers.Add(triggerTime);
                        triggerResponses.Add(correctTriggerTime - triggerTime);
                    }
                    else if (WrongPatientResponseTrigger != null && Int32.TryParse(WrongPatientResponseTrigger.Item1, out wrongTrigger))
                    {
                        // Search first occurrence of wrong patient response within MaxPatientResponseTime
                        DateTime wrongTriggerTime = digitalTriggersDictionary[wrongTrigger].Find(t => t > triggerTime && t <= triggerTime + MaxPatientResponseTime);
                        if (wrongTriggerTime != default(DateTime))
                            WrongResponseCount++;
                        else
                            MissingResponseCount++;
                    }
                    else
                    {
                        MissingResponseCount++;
                    }
                }

                // Calculate correct response statistics
                CorrectResponseCount = newValidTriggers.Count;
                if (CorrectResponseCount > 0)
                {
                    // Mean in ticks. For example, delays of 300 ms and 500 ms give 400 ms.
                    CorrectResponseAverageTime = TimeSpan.FromTicks(triggerResponses.Sum(t => t.Ticks) / triggerResponses.Count);
                    long temp = 0;
                    for (int i = 0; i < triggerResponses.Count; i++)
                    {
                        long tempDiff = triggerResponses[i].Ticks - CorrectResponseAverageTime.Ticks;
                        temp += tempDiff * tempDiff;
                    }

                    // Population deviation: the sum of squared tick differences divided by n,
                    // using integer division, then the square root. For 300 ms and 500 ms, each
                    // difference is 100 ms, which gives 100 ms.
                    CorrectResponseStandardDeviation = TimeSpan.FromTicks((long)Math.Sqrt(temp / triggerResponses.Count));
                    CorrectResponseCountToTriggerCountRatio = (double)triggerResponses.Count / validTriggers.Count;
                }
                else
                {
                    CorrectResponseAverageTime = TimeSpan.Zero;
                    CorrectResponseStandardDeviation = TimeSpan.Zero;
                    CorrectResponseCountToTriggerCountRatio = 0;
                }
            }
            else
            {
                newValidTriggers = validTriggers;
            }

            // The analog channel index stays -1 in digital mode.
            CalculateAverageAsync(newValidTriggers.ToArray(), analogTriggerChannelIndex);
        }

        /// <summary>
        /// Replaces cancellationTokenSource, so a later scan or a cancel command affects this run.
        /// The continuation after the await updates the bound properties.
        /// </summary>
        private async void CalculateAverageAsync(DateTime[] triggers, int analogTriggerChannelindex)
        {
            Progress<int> progress = new Progress<int>(value => CalculationProgress = value);
            var runTokenSource = new CancellationTokenSource();
            cancellationTokenSource = averageTokenSource = runTokenSource;

            // Item1 holds the per-channel averaged samples, Item2 the trigger times that were
            // averaged, and Item3 the rejected ones.
            var result = await dataAverageService.GetAveragedRawData(triggers, PreTriggerInterval, PostTriggerInterval, SuppressAnalogTriggerArtifact, HighPassFilter, LowPassFilter, ApplyNotch, ApplyRectify, ApplyRejection, (double)RejectionThreshold, SelectedRejectionChannels, analogTriggerChannelindex, progress, runTokenSource.Token);
            // A newer averaging run has started, so this result is no longer wanted.
            if (runTokenSource != averageTokenSource)
                return;
            // Checked after the await, so a cancelled run discards whatever result came back and
            // clears the stored average and trigger lists.
            if (runTokenSource.IsCancellationRequested)
            {
                averagedRawData = null;
                averagedTriggers.Clear();
                rejectedTriggers.Clear();
            }
            else
            {
                averagedRawData = result.Item1;
                averagedTriggers = result.Item2;
                rejectedTriggers = result.Item3;
            }

            // When no trigger survived, Traces is cleared, which also disables export.
            if (averagedTriggers.Count > 0)
            {
                LoadTraceLines(montageLines, lineGroups, averagedRawData);
            }
            else
            {
                Traces = null;
            }

            // Markers are rebuilt on both paths so the averaged and rejected counts always follow
            // the latest run.
            LoadPageMarkers(montageLines, lineGroups, averagedTriggers.Count, rejectedTriggers.Count);
        }

        /// <summary>
        /// Callers always pass the fields of the same names. It leaves Traces untouched while the
        /// view is inactive or while montage lines, groups or the average are missing.
        /// </summary>
        private void LoadTraceLines(List<MontageLine> montageLines, List<LineGroup> lineGroups, List<double[]> averagedRawData)
        {
            if (!IsActive)
                return;

            if (montageLines == null || averagedRawData == null || lineGroups == null)
            {
                return;
            }

            // Subtracts each channel's mean over the whole window. For example, samples 4, 6, 8
            // have a mean of 6 and become -2, 0, 2. New arrays are written, so averagedRawData
            // stays uncorrected and can be redrawn either way.
            if (ApplyOffsetCorrection)
            {
                // Apply offset correction
                postProcessedRawData = new List<double[]>(averagedRawData.Count);
                for (int i = 0; i < averagedRawData.Count; ++i)
                {
                    var source = averagedRawData[i];
                    var target = new double[source.Length];
                    double average = source.Sum() / source.Count();
                    for (int j = 0; j < target.Length; j++)
                    {
                        target[j] = (source[j] - average);
                    }

                    postProcessedRawData.Add(target);
                }
            }
            else
            {
                // With correction off, the export sees the same list instance as averagedRawData.
                postProcessedRawData = averagedRawData;
            }

            // Mounts the channel arrays onto the montage given by montageId and matrixID. The loop
            // below pairs the j-th mounted series with montage line j.
            var monutedAndFilteredData =
                traceDataService.MountAndFilterExternalRawData(montageId, matrixID, postProcessedRawData);
            var lineDatas = new List<LineData>(monutedAndFilteredData.Count);

            for (int j = 0; j < montageLines.Count; j++)
            {
                lineDatas.Add(new LineData(montageLines[j], monutedAndFilteredData[j]));
            }

            // Assigning Traces re-queries the export command's CanExecute.
            Traces = new PageData<LineData> { DataObjects = lineDatas, Groups = lineGroups };
        }

        /// <summary>
        /// Builds a single note marker at PreTriggerInterval after DateTime's zero value, which is
        /// the trigger instant on a page that starts at zero. For example, 500 ms before the
        /// trigger puts it at 0.5 s. It also publishes both trigger counts.
        /// </summary>
        private void LoadPageMarkers(List<MontageLine> montageLines, List<LineGroup> lineGroups, int averagedTriggersCount, int rejectedTriggersCount)
        {
            EventMarker eventMarker = new EventMarker
            {
                ID = noteId,
                Begin = new DateTime() + PreTriggerInterval,
                End = new DateTime() + PreTriggerInterval,
                EventDefinition = eegService.EventService.GetEventDefinition(EventMarkerDefinitionGuids.Note),
                InvNotInvElectrodeIDs = new Tuple<long, long>(-1, -1)
            };

            Markers = new PageData<Marker>
            {
                DataObjects = new List<Marker>() { GetMarkerInfoFromEventMarkerDto(eventMarker) },
                Groups = lineGroups
            };

            AveragedTriggersCount = averagedTriggersCount;
            RejectedTriggersCount = rejectedTriggersCount;
        }

        /// <summary>
        /// Copies the marker and its definition's display settings into a Marker. LineIndex
        /// defaults to -1, and the only caller here keeps that default.
        /// </summary>
        private Marker GetMarkerInfoFromEventMarkerDto(EventMarker eventMarker, int lineIndex = -1)
        {
            return new Marker()
            {
                ID = eventMarker.ID,
                Begin = eventMarker.Begin,
                End = eventMarker.End,
                LineIndex = lineIndex,
                EventDefinitionGuid = eventMarker.EventDefinition.ID,
                Name = eventMarker.EventDefinition.Name,
                Description = eventMarker.EventDefinition.UserSetting.Description,
                IsPredefined = eventMarker.EventDefinition.IsPredefined,
                IsDefinitionAdjustable = eventMarker.EventDefinition.IsDefinitionAdjustable,
                CanInsert = eventMarker.EventDefinition.CanInsert,
                CanDelete = eventMarker.EventDefinition.CanDelete,
                CanUpdateText = eventMarker.EventDefinition.CanUpdateText,
                CanUpdatePosition = eventMarker.EventDefinition.CanUpdatePosition,
                CanReassign = eventMarker.EventDefinition.CanReassign,
                ReferenceType = eventMarker.EventDefinition.ReferenceType,
                DurationType = eventMarker.EventDefinition.DurationType,
                VisualizationType = eventMarker.EventDefinition.UserSetting.VisualizationType,
                Text = eventMarker.Text,
                TextType = eventMarker.EventDefinition.TextType,
                TextArgbColor = eventMarker.EventDefinition.UserSetting.TextArgbColor,
                TextVerticalAlignment = eventMarker.EventDefinition.UserSetting.TextPositionType,
                FontFamily = eventMarker.EventDefinition.UserSetting.FontFamily,
                FontSize = eventMarker.EventDefinition.UserSetting.FontSize,
                FontItalic = eventMarker.EventDefinition.UserSetting.FontItalic,
                FontBold = eventMarker.EventDefinition.UserSetting.FontBold,
                GraphicType = eventMarker.EventDefinition.UserSetting.GraphicType,
                GraphicArgbColor = eventMarker.EventDefinition.UserSetting.GraphicArgbColor,
                InsertionType = eventMarker.EventDefinition.InsertionType,
                FixedInsertionDuration = eventMarker.EventDefinition.FixedInsertionDuration,
                CreatedBy = eventMarker.CreatedBy,
                UpdatedBy = eventMarker.UpdatedBy,
                CreatedDate = eventMarker.CreatedDate,
                UpdatedDate = eventMarker.UpdatedDate,
            };
        }

        #endregion Private Methods

        #region Command members

        /// <summary>
        /// Backing fields for the lazily created command properties; each stays null until its
        /// property is first read.
        /// </summary>
        private DelegateCommand commandPerformCalculations;
        private DelegateCommand commandCancelCalculations;
        private DelegateCommand commandCancelAnalogTriggerScan;
        private DelegateCommand commandExportToEeg;
        private DelegateCommand<ModifierKeys> commandWheelDown;
        private DelegateCommand<ModifierKeys> commandWheelUp;

        #endregion Command members
    }
}
