/*
 * Backs a docked frequency-map panel: it mirrors the stored MapFrequencySettings into bindable
 * properties, writes each user change back through the settings service, and asks MapService for
 * per-band power maps. LoadVisual has to run first. It loads the settings once, fills the filter
 * and marker lists, and seeds the properties while disableEvents suppresses write-back. It then
 * subscribes to marking and matrix messages under serviceId, on top of the constructor's matrix
 * subscription under windowId. Changes to filters, reference, detrending or tapering clear
 * MapData, so no result computed with old settings stays visible. The refresh command then runs
 * LoadDataAsync, which builds bands and time intervals from the settings and computes the maps
 * under a cancellation source shared with the cancel command and with closing the panel.
 */
using Common.Logging;
using DevExpress.Mvvm;
using DevExpress.Xpf.Docking;
using Zendeza.Controls.Core.Messages;
using Zendeza.Controls.Core.ViewModelContracts;
using Zendeza.Domain.Entities;
using Zendeza.Domain.Types;
using Zendeza.EegReviewX.Services; 
using Zendeza.EegReviewX.Services.DirectServices;
using Zendeza.Framework.Utility;
using Zendeza.Infrastructure.EegCommon.General;
using Zendeza.Services.Settings;
using Zendeza.Services.Settings.Objects;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Threading;
using System.Windows;

namespace Zendeza.Controls.Map.ViewModel
{
    public class MapFrequencyViewModel : ViewModelBase, IMVVMDockingProperties, IDockedLayoutPanel, IFinalizeMessenger
    {     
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
            set => SetProperty(() => IsClosed, value, () =>
            {
                // Closing cancels a calculation in progress before Closed is raised, so the
                // pending LoadDataAsync ends with MapData cleared instead of publishing into a
                // closed panel.
                if (value)
                {
                    if (IsRunning)
                        ExecuteCommandCancelCalculations();
                    OnClosed();
                }
            });
        }

        public event EventHandler Closed;

        /// <summary>
        /// The delegate is copied to a local first, so a handler that unsubscribes between the null
        /// check and the call cannot cause a null reference; the event args are passed as null.
        /// </summary>
        private void OnClosed()
        {
            EventHandler handler = Closed;
            handler?.Invoke(this, null);
        }
        
        public void LoadVisual()
        {
            try
            {
                // isLoaded is set before any work is done, so repeated calls do nothing, and a
                // load that throws part way is not retried; the outer catch only logs, which can
                // leave the panel partly initialized.
                if (!isLoaded)
                {
                    isLoaded = true;

                    var settings = settingsService.GetSetting<MapFrequencySettings>();
                    
                    // The map filters are primed from the stored settings before any calculation;
                    // the filter setters below repeat this whenever a filter value changes.
                    mapService.InitializeFrequencyMapFilters(settings);
                    
                    // Progress starts at 100 so the view shows an idle state until a calculation
                    // reports lower values.
                    CalculationProgress = 100;
                    HighPassFilterList = Infrastructure.EegCommon.General.Globals.HighPassFrequencies.ToList();
                    LowPassFilterList = Infrastructure.EegCommon.General.Globals.LowPassFrequencies.ToList();
                    // The whole recording is the default interval; SelectedMarkerDefinition is not
                    // set here, so marker mode in LoadDataAsync needs the user to pick a
                    // definition first.
                    IsIntervalWholeTrace = true;                                                            
                    AllLineIntervalMarkerDefinitions = LoadAllLineIntervalMarkerDefinitions();
                    Electrodes = mapService.GetMapElectrodes();

                    try
                    {
                        // While disableEvents is true, most setters return before touching the
                        // settings, so seeding the properties does not write the same values back;
                        // the finally resets the flag even if a step throws.
                        disableEvents = true;                    
                        InterpolationType = settings.MapInterpolationType;
                        MatrixSize = settings.MatrixSize;
                        // A stored value missing from the allowed list is shown as 0.53 (high
                        // pass) or 200 (low pass), but because write-back is suppressed the
                        // fallback is only displayed, not saved to the settings.
                        HighPassFilter = HighPassFilterList.Contains(settings.HighPassFilter) ? settings.HighPassFilter : (decimal)0.53;
                        LowPassFilter = LowPassFilterList.Contains(settings.LowPassFilter) ? settings.LowPassFilter : 200.0m;
                        UseNotchFilter = settings.UseNotchFilter;
                        // With an SRC reference, the current matrix id must resolve to a
                        // compatible matrix; if it does not, the user is warned and AVG is saved,
                        // so the SelectedReference assignment below already sees AVG.
                        if (settings.Reference == ReferenceType.SRC)
                        {
                            var currentSrcMatrix = eegService.SrcMatrixService.GetCompatibleMatrix(currentSrcMatrixId);
                            if (currentSrcMatrix == null)
                            {
                                IMessageBoxService messageBoxService = this.GetService<IMessageBoxService>();
                                if (messageBoxService != null)
                                    messageBoxService.ShowMessage(resMgr.GetString("StrNoCompatibleMatrix"), resMgr.GetString("StrMessageBoxTitleFrequencyMaps"), MessageButton.OK, MessageIcon.Warning);
                              
                                settings.Reference = ReferenceType.AVG;
                                settingsService.SetSetting(settings);
                            }
                        }
                        // SelectedReference ignores disableEvents, so this assignment still runs
                        // the compatibility check and compares against the stored reference.
                        SelectedReference = settings.Reference;
                        UseTapering = settings.UseTapering;
                        UseDetrending = settings.UseDetrending;
                        AutoFit = settings.AutoFit;
                        ShowElectrodes = settings.ShowElectrodes;
                        // Reference and SelectedReference both map to settings.Reference; this one
                        // honours disableEvents, so here it only sets the bound value.
                        Reference = settings.Reference;                        
                        FrequencyBandSettings = GetFrequencyBandSettingsFromSettings(settings);
                        // No map is shown until the user refreshes.
                        MapData = null;
                        
                    }
                    finally
                    {
                        disableEvents = false;
                    }
                                   
                    // These subscriptions use the serviceId token, while the constructor's matrix
                    // subscription uses windowId, so matrix changes can arrive under either token.
                    Messenger.Default.Register<MarkingMessageType>(this, serviceId, OnMarkingMessage);
                    Messenger.Default.Register<SrcMatrixMessage>(this, serviceId, OnSrcMatrixMessage);
                }
            }
            catch(Exception e)
            {
                log.ErrorFormat("MapFrequencyViewModel->LoadVisual failed: {0}", e.ToString());
            }            
        }

        /// <summary>
        /// Removes the two LoadVisual subscriptions and also the constructor's windowId
        /// subscription, so after this call the messenger no longer calls back into this instance.
        /// </summary>
        public void UnregisterMessages()
        {
            Messenger.Default.Unregister<MarkingMessageType>(this, serviceId, OnMarkingMessage);
            Messenger.Default.Unregister<SrcMatrixMessage>(this, serviceId, OnSrcMatrixMessage);
            Messenger.Default.Unregister<SrcMatrixMessage>(this, windowId, OnSrcMatrixMessage);
        }

        public bool MapAdvancedEnabled
        {
            get => GetProperty(() => MapAdvancedEnabled);
            set => SetProperty(() => MapAdvancedEnabled, value);
        }

        public List<Electrode> Electrodes
        {
            get => GetProperty(() => Electrodes);
            set => SetProperty(() => Electrodes, value);
        }

        public bool IsIntervalWholeTrace
        {
            get => GetProperty(() => IsIntervalWholeTrace);
            set => SetProperty(() => IsIntervalWholeTrace, value);
        }

        public List<Tuple<Guid, string>> AllLineIntervalMarkerDefinitions
        {
            get => GetProperty(() => AllLineIntervalMarkerDefinitions);
            set => SetProperty(() => AllLineIntervalMarkerDefinitions, value);
        }

        public Tuple<Guid, string> SelectedMarkerDefinition
        {
            get => GetProperty(() => SelectedMarkerDefinition);
            set => SetProperty(() => SelectedMarkerDefinition, value);
        }

        /// <summary>
        /// Filter setters read the settings afresh, and write only when the stored value differs.
        /// On a write they re-prime the map filters and clear MapData, because existing maps were
        /// computed with the old filter.
        /// </summary>
        public decimal HighPassFilter
        {
            get => GetProperty(() => HighPassFilter);
            set => SetProperty(() => HighPassFilter, value, () =>
            {
                if (disableEvents)
                    return;

                var settings = settingsService.GetSetting<MapFrequencySettings>();
                if (settings.HighPassFilter != value)
                {
                    settings.HighPassFilter = value;
                    settingsService.SetSetting(settings);
                    mapService.InitializeFrequencyMapFilters(settings);
                    MapData = null;
                }
            });
        }

        public decimal LowPassFilter
        {
            get => GetProperty(() => LowPassFilter);
            set => SetProperty(() => LowPassFilter, value, () =>
            {
                if (disableEvents)
                    return;

                var settings = settingsService.GetSetting<MapFrequencySettings>();
                if (settings.LowPassFilter != value)
                {
                    settings.LowPassFilter = value;
                    settingsService.SetSetting(settings);
                    mapService.InitializeFrequencyMapFilters(settings);
                    MapData = null;
                }
            });
        }

        public bool UseNotchFilter
        {
            get => GetProperty(() => UseNotchFilter);
            set => SetProperty(() => UseNotchFilter, value, () =>
            {
                if (disableEvents)
                    return;

                var settings = settingsService.GetSetting<MapFrequencySettings>();
                if (settings.UseNotchFilter != value)
                {
                    settings.UseNotchFilter = value;
                    settingsService.SetSetting(settings);
                    mapService.InitializeFrequencyMapFilters(settings);
                    MapData = null;
                }
            });
        }

        /// <summary>
        /// No disableEvents check here: the compatibility check runs first and may itself reassign
        /// SelectedReference to AVG through a nested set before the stored reference is compared
        /// and written.
        /// </summary>
        public ReferenceType SelectedReference
        {
            get => GetProperty(() => SelectedReference);
            set => SetProperty(() => SelectedReference, value, () =>
            {
                CheckSrcMatrixCompatibility();

                var settings = settingsService.GetSetting<MapFrequencySettings>();
                if (settings.Reference != value)
                {
                    settings.Reference = value;
                    settingsService.SetSetting(settings);
                    MapData = null;
                }
            });
        }

        /// <summary>
        /// Detrending and tapering change the computed power but not the filters, so they clear
        /// MapData without re-priming the filters.
        /// </summary>
        public bool UseDetrending
        {
            get => GetProperty(() => UseDetrending);
            set => SetProperty(() => UseDetrending, value, () =>
            {
                if (disableEvents)
                    return;

                var settings = settingsService.GetSetting<MapFrequencySettings>();
                if (settings.UseDetrending != value)
                {
                    settings.UseDetrending = value;
                    settingsService.SetSetting(settings);
                    MapData = null;
                }
            });
        }

        public bool UseTapering
        {
            get => GetProperty(() => UseTapering);
            set => SetProperty(() => UseTapering, value, () =>
            {
                if (disableEvents)
                    return;

                var settings = settingsService.GetSetting<MapFrequencySettings>();
                if (settings.UseTapering != value)
                {
                    settings.UseTapering = value;
                    settingsService.SetSetting(settings);
                    MapData = null;
                }
            });
        }

        /// <summary>
        /// AutoFit, MatrixSize, InterpolationType and ShowElectrodes only affect how existing data
        /// is drawn, so they are saved without clearing MapData.
        /// </summary>
        public bool AutoFit
        {
            get => GetProperty(() => AutoFit);
            set => SetProperty(() => AutoFit, value, () =>
            {
                if (disableEvents)
                    return;

                var settings = settingsService.GetSetting<MapFrequencySettings>();
                if (settings.AutoFit != value)
                {
                    settings.AutoFit = value;
                    settingsService.SetSetting(settings);
                }
            });
        }

        public int MatrixSize
        {
            get => GetProperty(() => MatrixSize);
            set => SetProperty(() => MatrixSize, value, () =>
            {
                if (disableEvents)
                    return;

                var settings = settingsService.GetSetting<MapFrequencySettings>();
                if (settings.MatrixSize != value)
                {
                    settings.MatrixSize = value;
                    settingsService.SetSetting(settings);
                }
            });
        }

        public MapInterpolationType InterpolationType
        {
            get => GetProperty(() => InterpolationType);
            set => SetProperty(() => InterpolationType, value, () =>
            {
                if (disableEvents)
                    return;

                var settings = settingsService.GetSetting<MapFrequencySettings>();
                if (settings.MapInterpolationType != value)
                {
                    settings.MapInterpolationType = value;
                    settingsService.SetSetting(settings);
                }
            });
        }

        public bool ShowElectrodes
        {
            get => GetProperty(() => ShowElectrodes);
            set => SetProperty(() => ShowElectrodes, value, () =>
            {
                if (disableEvents)
                    return;

                var settings = settingsService.GetSetting<MapFrequencySettings>();
                if (settings.ShowElectrodes != value)
                {
                    settings.ShowElectrodes = value;
                    settingsService.SetSetting(settings);
                }
            });
        }

        /// <summary>
        /// Writes the same stored field as SelectedReference but skips the SRC compatibility check.
        /// </summary>
        public ReferenceType Reference
        {
            get => GetProperty(() => Reference);
            set => SetProperty(() => Reference, value, () =>
            {
                if (disableEvents)
                    return;

                var settings = settingsService.GetSetting<MapFrequencySettings>();
                if (settings.Reference != value)
                {
                    settings.Reference = value;
                    settingsService.SetSetting(settings);
                    MapData = null;
                }
            });
        }

        /// <summary>
        /// Each entry is (visible, name, start, stop, max scale, min scale) for one band, in the
        /// order GetFrequencyBandSettingsFromSettings builds it; ResyncNeeded compares lists in
        /// this shape.
        /// </summary>
        public List<Tuple<bool, string, decimal, decimal, decimal, decimal>> FrequencyBandSettings
        {
            get => GetProperty(() => FrequencyBandSettings);
            set => SetProperty(() => FrequencyBandSettings, value);
        }

        public List<decimal> HighPassFilterList
        {
            get => GetProperty(() => HighPassFilterList);
            private set => SetProperty(() => HighPassFilterList, value);
        }

        public List<decimal> LowPassFilterList
        {
            get => GetProperty(() => LowPassFilterList);
            private set => SetProperty(() => LowPassFilterList, value);
        }

        /// <summary>
        /// Holds the last result of CalculatePsdPowerInBandsAsync; null means there is no valid map
        /// for the current settings.
        /// </summary>
        public List<float[]> MapData
        {
            get => GetProperty(() => MapData);
            set => SetProperty(() => MapData, value);
        }

        public int CalculationProgress
        {
            get => GetProperty(() => CalculationProgress);
            private set => SetProperty(() => CalculationProgress, value);
        }

        private DelegateCommand commandRefreshCalculations;
        /// <summary>
        /// Created lazily on first access and reused afterwards, as are the other commands below.
        /// </summary>
        public DelegateCommand CommandRefreshCalculations
        {
            get
            {
                if (commandRefreshCalculations == null)
                    commandRefreshCalculations = new DelegateCommand(ExecuteCommandRefreshCalculations);
                return commandRefreshCalculations;
            }
        }

        /// <summary>
        /// Nothing is returned to await: LoadDataAsync is async void and handles its own errors.
        /// </summary>
        private void ExecuteCommandRefreshCalculations()
        {
            LoadDataAsync();
        }

        private DelegateCommand commandCancelCalculations;
        public DelegateCommand CommandCancelCalculations
        {
            get
            {
                if (commandCancelCalculations == null)
                    commandCancelCalculations = new DelegateCommand(ExecuteCommandCancelCalculations);
                return commandCancelCalculations;
            }
        }

        /// <summary>
        /// Public so IsClosed can call it. It only signals the token, and LoadDataAsync decides
        /// what to do with the result; when no calculation is running the source is null and
        /// nothing happens.
        /// </summary>
        public void ExecuteCommandCancelCalculations()
        {
            if (cancellationTokenSource != null)
                cancellationTokenSource.Cancel();
        }

        DelegateCommand commandFrequencyBandSetup;
        public DelegateCommand CommandFrequencyBandSetup
        {
            get
            {
                if (commandFrequencyBandSetup == null)
                    commandFrequencyBandSetup = new DelegateCommand(ExecuteCommandFrequencyBandSetup);
                return commandFrequencyBandSetup;
            }
        }

        /// <summary>
        /// The dialog gets a fresh setup view model. After OK the bands are reread from the
        /// settings service, so the edited bands reach this panel through the stored settings, not
        /// through the dialog model.
        /// </summary>
        void ExecuteCommandFrequencyBandSetup()
        {
            var dialogService = this.GetService<IDialogService>();
            var model = new MapFrequencyBandSetupViewModel();
            var result = dialogService.ShowDialog(
                dialogCommands: new List<UICommand> { model.CommandCancel, model.CommandOk },
                title: resMgr.GetString("StrFrequencyBandSetup"),
                viewModel: model);

            if (result == model.CommandOk)
            {
                var oldSettings = FrequencyBandSettings;
                FrequencyBandSettings = GetFrequencyBandSettingsFromSettings(settingsService.GetSetting<MapFrequencySettings>());
                // A recalculation is needed only when a band's visibility changed, or a visible
                // band's start, stop or scale values changed; a renamed band reuses the existing
                // data.
                if (ResyncNeeded(FrequencyBandSettings, oldSettings))
                { 
                    LoadDataAsync();
                }
                else
                {
                    // SetProperty ignores an assignment of the same list, so MapData is nulled
                    // first to force two change notifications, letting the view redraw with the
                    // new names or scales without recalculating.
                    var mapData = MapData;
                    MapData = null;
                    MapData = mapData;
                }
            }
        }

        /// <summary>
        /// Receives (band index, new value) from the view and saves it only when it differs. The
        /// index must be valid for BandMaxScaleValue, and FrequencyBandSettings is not refreshed
        /// here.
        /// </summary>
        public DelegateCommand<Tuple<int, decimal>> CommandChangedFrequencyBandMaxScaleValue
        {
            get
            {
                if (commandChangedFrequencyBandMaxScaleValue == null)
                    commandChangedFrequencyBandMaxScaleValue = new DelegateCommand<Tuple<int, decimal>>(value =>
                    {
                        var settings = settingsService.GetSetting<MapFrequencySettings>();
                        if (settings.BandMaxScaleValue[value.Item1] != value.Item2)
                        {
                            settings.BandMaxScaleValue[value.Item1] = value.Item2;
                            settingsService.SetSetting(settings);
                        }
                    });
                return commandChangedFrequencyBandMaxScaleValue;
            }
        }

        /// <summary>
        /// Same as the max-scale command, but for BandMinScaleValue.
        /// </summary>
        public DelegateCommand<Tuple<int, decimal>> CommandChangedFrequencyBandMinScaleValue
        {
            get
            {
                if (commandChangedFrequencyBandMinScaleValue == null)
                    commandChangedFrequencyBandMinScaleValue = new DelegateCommand<Tuple<int, decimal>>(value =>
                    {
                        var settings = settingsService.GetSetting<MapFrequencySettings>();
                        if (settings.BandMinScaleValue[value.Item1] != value.Item2)
                        {
                            settings.BandMinScaleValue[value.Item1] = value.Item2;
                            settingsService.SetSetting(settings);
                        }
                    });
                return commandChangedFrequencyBandMinScaleValue;
            }
        }

        DelegateCommand<Tuple<int, decimal>> commandChangedFrequencyBandMaxScaleValue;
        DelegateCommand<Tuple<int, decimal>> commandChangedFrequencyBandMinScaleValue;

        /// <summary>
        /// True only while LoadDataAsync is running; it is a plain property, so it raises no change
        /// notification.
        /// </summary>
        public bool IsRunning { get; private set; }

        private readonly int windowId;
        private readonly int serviceId;
        /// <summary>
        /// Resolved per serviceId in the constructor; supplies recording info, events and the SRC
        /// matrix service.
        /// </summary>
        private readonly EegService eegService;
        private readonly MapService mapService;
        /// <summary>
        /// Set only during the seeding block in LoadVisual; most setters return early while it is
        /// true.
        /// </summary>
        private bool disableEvents;
        private bool isLoaded;
        /// <summary>
        /// Exists only while a calculation runs; LoadDataAsync creates it and disposes and nulls it
        /// in its finally, and the cancel command reads it.
        /// </summary>
        private CancellationTokenSource cancellationTokenSource;
        /// <summary>
        /// Captured once in the constructor and used as the single interval when the whole trace is
        /// selected.
        /// </summary>
        private readonly DateTime recordingBegin, recordingEnd;
        /// <summary>
        /// Updated by SrcMatrixMessage, replaced with the compatible matrix's ID by
        /// CheckSrcMatrixCompatibility, and passed to the calculation.
        /// </summary>
        private Guid currentSrcMatrixId;
        private static readonly ILog log = LogManager.GetLogger("filelogger");
        private readonly ISettingsService settingsService;
        private readonly ResourceManager resMgr = ResourceHelper.GetResourceManagerFromAssembly(Assembly.GetExecutingAssembly());

        /// <summary>
        /// The parent view model is attached before anything else. The settings and EEG services
        /// are resolved, the EEG one per serviceId, and a MapService is built for this window. The
        /// matrix subscription under windowId starts here, so matrix selections are tracked even
        /// before LoadVisual runs.
        /// </summary>
        public MapFrequencyViewModel(int windowId, int serviceId, object parentViewModel)
        {
            ((ISupportParentViewModel)this).ParentViewModel = parentViewModel;              
                
            settingsService = IocServiceContainer.GetService<ISettingsService>();
            this.windowId = windowId;
            this.serviceId = serviceId;
            eegService = IocServiceContainer.GetService<EegService>(serviceId);                    
            recordingBegin = eegService.GetMultiExamInfoTrace().RecordingBegin;
            recordingEnd = eegService.GetMultiExamInfoTrace().RecordingEnd;
            MapAdvancedEnabled = IocServiceContainer.GetService<KeyManagerService>().IsMapAdvancedEnabled;
            mapService = new MapService(eegService, windowId);            
            Messenger.Default.Register<SrcMatrixMessage>(this, this.windowId, OnSrcMatrixMessage);
        }

        /// <summary>
        /// Stores the newly selected matrix id, then rechecks it in case SRC is the current
        /// reference.
        /// </summary>
        private void OnSrcMatrixMessage(SrcMatrixMessage message)
        {
            currentSrcMatrixId = message.SelectedMatrixId;
            CheckSrcMatrixCompatibility();
        }

        /// <summary>
        /// Acts only for an SRC reference. If a compatible matrix exists, its ID is stored so the
        /// calculation uses the matrix actually found. Otherwise the user is warned, if a message
        /// box service is available, and SelectedReference falls back to AVG, which its setter
        /// saves.
        /// </summary>
        void CheckSrcMatrixCompatibility()
        {
            if (SelectedReference == ReferenceType.SRC)
            {
                var currentSrcMatrix = eegService.SrcMatrixService.GetCompatibleMatrix(currentSrcMatrixId);
                if (currentSrcMatrix == null)
                {
                    IMessageBoxService messageBoxService = this.GetService<IMessageBoxService>();
                    if (messageBoxService != null)
                        messageBoxService.ShowMessage(resMgr.GetString("StrNoCompatibleMatrix"), "Frequency maps", MessageButton.OK, MessageIcon.Warning);
                    SelectedReference = ReferenceType.AVG;
                }
                else 
                    currentSrcMatrixId = currentSrcMatrix.ID;
            }
        }

        /// <summary>
        /// Ignored once the panel is closed; only line-interval marker changes refresh the list of
        /// definitions the user can pick as intervals.
        /// </summary>
        void OnMarkingMessage(MarkingMessageType messageType)
        {
            if (IsClosed)
                return;

            if (messageType != MarkingMessageType.LineIntervalMarkerChanged)
                return;

            AllLineIntervalMarkerDefinitions = LoadAllLineIntervalMarkerDefinitions();
        }

        /// <summary>
        /// Always builds exactly eight entries, so every band array in the settings must hold at
        /// least eight items or the indexing throws.
        /// </summary>
        private List<Tuple<bool, string, decimal, decimal, decimal, decimal>> GetFrequencyBandSettingsFromSettings(MapFrequencySettings settings)
        {
            var result = new List<Tuple<bool, string, decimal, decimal, decimal, decimal>>();
            for (var i = 0; i < 8; i++)
            {
                result.Add(new Tuple<bool, string, decimal, decimal, decimal, decimal>(settings.BandVisible[i], settings.BandName[i], settings.BandStart[i], settings.BandStop[i], settings.BandMaxScaleValue[i], settings.BandMinScaleValue[i]));
            }
            return result;
        }

        /// <summary>
        /// Example: band 2 visible in both lists with its start moved from 8 to 9 returns true; the
        /// same change on a band hidden in both lists is ignored; names (Item2) are never compared,
        /// and lists of different lengths always count as changed.
        /// </summary>
        private bool ResyncNeeded(List<Tuple<bool, string, decimal, decimal, decimal, decimal>> newSettings, List<Tuple<bool, string, decimal, decimal, decimal, decimal>> oldSettings)
        {
            if (newSettings.Count != oldSettings.Count)
                return true;

            for (var i = 0; i < newSettings.Count; i ++)
            {
                if (newSettings[i].Item1 != oldSettings[i].Item1)
                    return true;
                if (newSettings[i].Item1)
                {
                    if (newSettings[i].Item3 != oldSettings[i].Item3)
                        return true;
                    if (newSettings[i].Item4 != oldSettings[i].Item4)
                        return true;
                    if (newSettings[i].Item5 != oldSettings[i].Item5)
                        return true;
                    if (newSettings[i].Item6 != oldSettings[i].Item6)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// async void, so every failure is caught here, logged, and turned into a null MapData.
        /// </summary>
        private async void LoadDataAsync()
        {
            try
            {
                Console.WriteLine("MapFrequencyViewModel.LoadDataAsync");
                // With no electrodes there is nothing to map; the return is inside the try, so the
                // finally still resets progress and IsRunning.
                if (Electrodes.Count == 0)
                {
                    MapData = null;
                    return;
                }             

                IsRunning = true;
                // A new source for each run; ExecuteCommandCancelCalculations cancels through this
                // field.
                cancellationTokenSource = new CancellationTokenSource();

                var settings = settingsService.GetSetting<MapFrequencySettings>();

                var mainSamplingFrequency = eegService.GetMultiExamInfoTrace().MainSamplingFrequency;

                var bands = new List<Tuple<decimal, decimal>>();

                // Only visible bands are sent, so the result follows the order of the visible
                // bands, not all eight slots.
                for (var i = 0; i < 8; i++)
                {
                    if (settings.BandVisible[i])
                    {
                        // Band edges are capped at the Nyquist frequency minus one resolution
                        // step; for example at 256 Hz sampling and 0.5 resolution the cap is
                        // 127.5, so a band from 40 to 200 becomes 40 to 127.5.
                        var bandStart = Math.Min(settings.BandStart[i], (decimal)mainSamplingFrequency / 2 - settings.FrequencyResolution);
                        var bandStop = Math.Min(settings.BandStop[i], (decimal)mainSamplingFrequency / 2 - settings.FrequencyResolution);
                        bands.Add(new Tuple<decimal, decimal>(bandStart, bandStop));
                    }
                }

                var intervals = new List<Tuple<DateTime, DateTime>>();

                if (IsIntervalWholeTrace)
                {
                    intervals.Add(new Tuple<DateTime, DateTime>(recordingBegin, recordingEnd));
                }
                else
                {
                    // Marker mode uses every event whose definition matches the selected one; with
                    // no selection SelectedMarkerDefinition is null, the lookup throws, and the
                    // catch leaves MapData null.
                    var markers = eegService.EventService.GetAllEvents().FindAll(m => m.EventDefinition.ID == SelectedMarkerDefinition.Item1);
                    foreach (var marker in markers)
                    {
                        intervals.Add(new Tuple<DateTime, DateTime>(marker.Begin, marker.End));
                    }
                }

                // Progress<T> captures the synchronization context when it is created, so when
                // this runs on the UI thread the progress updates are posted back to it for the
                // bound property.
                var progress = new Progress<int>(value => 
                {
                    CalculationProgress = value;
                });

                List<float[]> result;
                result = await mapService.CalculatePsdPowerInBandsAsync(intervals, 
                                                                        bands,
                                                                        settings.FrequencyResolution,
                                                                        settings.Reference, 
                                                                        currentSrcMatrixId, 
                                                                        settings.UseDetrending,
                                                                        settings.UseTapering,
                                                                        progress,
                                                                        cancellationTokenSource.Token);

                // A cancelled calculation may return instead of throwing, so the flag is checked
                // and any partial result is thrown away; a thrown cancellation is handled by the
                // catch.
                if (cancellationTokenSource.IsCancellationRequested)
                    MapData = null;
                else
                    MapData = result;

            }
            catch(Exception e)
            {
                log.ErrorFormat("MapFrequencyViewModel.LoadDataAsync failed: {0}", e.ToString());                
                MapData = null;
            }
            finally
            {
                // Disposing and nulling the source turns the cancel command into a no-op until the
                // next run; progress goes back to the idle value of 100.
                if (cancellationTokenSource != null)
                    cancellationTokenSource.Dispose();
                cancellationTokenSource = null;
                CalculationProgress = 100;
                IsRunning = false;
            }
        }

        /// <summary>
        /// Lists each distinct interval-type marker definition that spans all lines, keeping one
        /// definition per ID from the first matching event. On failure it logs and returns null,
        /// and the bound list receives that null.
        /// </summary>
        private List<Tuple<Guid, string>> LoadAllLineIntervalMarkerDefinitions()
        {
            try
            {
                return eegService.EventService.GetAllEvents().FindAll(e => e.EventDefinition.DurationType == EventMarkerDurationType.Interval && e.EventDefinition.ReferenceType == EventMarkerReferenceType.AllLines)
                        .GroupBy(e => e.EventDefinition.ID)
                        .Select(g => g.First().EventDefinition).ToList()
                        .Select(d => new Tuple<Guid, string>(d.ID, d.UserSetting.Description)).ToList();
            }
            catch (Exception e)
            {
                log.ErrorFormat("MapFrequencyViewModel.LoadAllLineIntervalMarkerDefinitions failed: {0}", e.ToString());
                return null;
            }
        }
    }
}
