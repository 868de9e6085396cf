/*
 * Shows amplitude maps in a docked panel. It keeps the stored MapAmplitudeSettings in step with
 * bindable properties and asks MapService for map data at the cursor times that arrive over the
 * messenger. LoadVisual must run before the panel does anything useful. It sets up the service's
 * filters, fills the filter lists and electrodes, copies the settings into properties while
 * disableEvents is set, and only then registers for MapMessage on this window's token. Cursor
 * messages store their times in mapPositions, and the filter setters reuse those times to reload
 * MapData after the filters are rebuilt. UnregisterMessages removes the registration again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Mvvm;
using DevExpress.Xpf.Docking;
using Common.Logging;
using Zendeza.Domain.Entities;
using Zendeza.Domain.Types;
using Zendeza.Controls.Core.Messages;
using Zendeza.EegReviewX.Services.DirectServices;
using Zendeza.EegReviewX.Services;
using Zendeza.Services.Settings;
using Zendeza.Services.Settings.Objects;
using Zendeza.Controls.Core.ViewModelContracts;
using Zendeza.Framework.Utility;
using Zendeza.Infrastructure.EegCommon.General;

namespace Zendeza.Controls.Map.ViewModel
{
    /// <summary>
    /// Each instance is bound to one window and one EEG service by the ids given to the
    /// constructor. windowId is also the messenger token, so OnMapMessage only receives messages
    /// sent for that window.
    /// </summary>
    public sealed class MapAmplitudeViewModel : ViewModelBase, IMVVMDockingProperties, IDockedLayoutPanel, IFinalizeMessenger
    {
        #region Private Fields

        private DelegateCommand<int> commandChangedNumberOfMaps;

        private readonly int windowId;
        private readonly int serviceId;
        private readonly MapService mapService;

        private readonly ISettingsService settingsService = IocServiceContainer.GetService<ISettingsService>();

        /// <summary>
        /// Cursor times from the last ChangeAmplitudeCursors message that was accepted. This stays
        /// null until such a message arrives, and until then LoadData returns at once, so a filter
        /// change only rebuilds the filters.
        /// </summary>
        private List<DateTime> mapPositions;

        /// <summary>
        /// True only while LoadVisual copies settings into properties. Every settings-backed change
        /// callback returns early while it is set, so loading never saves settings again or reloads
        /// data.
        /// </summary>
        private bool disableEvents = false;

        private static readonly Common.Logging.ILog log = LogManager.GetLogger("filelogger");
        /// <summary>
        /// Set before any loading work, so a second LoadVisual call does nothing, even when the
        /// first one threw partway.
        /// </summary>
        private bool isLoaded = false;

        #endregion

        #region LayoutPanel

        public string TargetName { get; set; }

        public string BindableName { get; set; }

        public string Caption
        {
            get { return GetProperty(() => Caption); }
            set { this.SetProperty(() => Caption, value); }
        }

        public bool IsClosed
        {
            get { return GetProperty(() => IsClosed); }
            set
            {
                // The callback runs only when the value actually changes. Setting true raises
                // Closed; setting false raises nothing.
                SetProperty(() => IsClosed, value, () => {
                    if (value)
                    {
                        this.OnClosed();
                    }
                });
            }
        }

        public event EventHandler Closed;
        private void OnClosed()
        {
            // Copying the delegate to a local first means a handler that unsubscribes between the
            // null check and the call cannot cause a null invocation.
            EventHandler handler = Closed;
            if (handler != null)
                handler(this, null);
        }

        #endregion



        #region Public Methods
        public void LoadVisual()
        {
            try
            {
                if (isLoaded == false)
                {
                    isLoaded = true;
                    var electrodescount = this.mapService.GetMapElectrodes().Count;

                    // Load settings and initialize the filters of the amplitude map, so we can use them to generate the cache table
                    var mapAmplitudeSettings = this.settingsService.GetSetting<MapAmplitudeSettings>();
                    this.mapService.InitializeAmplitudeMapFilters(mapAmplitudeSettings);

                    // Create the lists of available highpass and lowpass filter frequencies
                    this.HighPassFilterList = Infrastructure.EegCommon.General.Globals.HighPassFrequencies.ToList();
                    this.LowPassFilterList = Infrastructure.EegCommon.General.Globals.LowPassFrequencies.ToList();

                    // The size of this list decides OnMapMessage's guard: with fewer than four
                    // electrodes, cursor messages are ignored.
                    this.Electrodes = this.mapService.GetMapElectrodes();

                    try
                    {
                        this.disableEvents = true; // avoid interference with SetProperty

                        this.NumberOfMaps = mapAmplitudeSettings.NumberOfAmplitudeMaps;
                        this.InterpolationType = mapAmplitudeSettings.MapInterpolationType;
                        this.MatrixSize = mapAmplitudeSettings.MatrixSize;
                        // Check if high and low pass filters in the settings file are valid (the legacy saved them incorectly) and use them or use the defaults
                        this.HighPassFilter = this.HighPassFilterList.Contains(mapAmplitudeSettings.HighPassFilter) ? mapAmplitudeSettings.HighPassFilter : new decimal(0.53); // Default high pass is 0.53
                        this.LowPassFilter = this.LowPassFilterList.Contains(mapAmplitudeSettings.LowPassFilter) ? mapAmplitudeSettings.LowPassFilter : new decimal(200); // Default low pass is 200
                        this.UseNotchFilter = mapAmplitudeSettings.UseNotchFilter;
                        this.AutoFit = mapAmplitudeSettings.AutoFit;
                        this.MaxScaleValue = mapAmplitudeSettings.MaxScaleValue;
                        this.MinScaleValue = mapAmplitudeSettings.MinScaleValue;
                        this.ShowElectrodes = mapAmplitudeSettings.ShowElectrodes;
                    }
                    finally
                    {
                        // Reset in finally so that a failed assignment cannot leave every setter
                        // muted.
                        this.disableEvents = false;
                    }

                    // Registered last, so no cursor message can arrive before Electrodes and the
                    // filters are in place.
                    Messenger.Default.Register<MapMessage>(this, windowId, OnMapMessage);
                }
            }
            catch (Exception e)
            {
                // Any failure during loading is logged and swallowed. Because isLoaded is already
                // true, the panel keeps whatever was set before the exception.
                log.ErrorFormat("MapAmplitudeViewModel->LoadVisual failed: {0}", e.ToString());
            }
        }

        /// <summary>
        /// Uses the same token and handler as the Register call in LoadVisual, so only this panel's
        /// registration is removed.
        /// </summary>
        public void UnregisterMessages()
        {
            Messenger.Default.Unregister<MapMessage>(this, windowId, OnMapMessage);
        }

        public bool MapAdvancedEnabled
        {
            get { return GetProperty(() => MapAdvancedEnabled); }
            set { SetProperty(() => MapAdvancedEnabled, value); }
        }

        public List<Electrode> Electrodes
        {
            get { return GetProperty(() => Electrodes); }
            set { SetProperty(() => Electrodes, value); }
        }

        public int NumberOfMaps
        {
            get { return GetProperty(() => NumberOfMaps); }
            // Only LoadVisual sets this. CommandChangedNumberOfMaps saves and announces a new
            // count but leaves this property at its loaded value.
            private set { SetProperty(() => NumberOfMaps, value); }
        }

        public DelegateCommand<int> CommandChangedNumberOfMaps
        {
            get
            {
                // Created once on first access and cached, so bindings always get the same command
                // instance.
                if (commandChangedNumberOfMaps == null)
                    commandChangedNumberOfMaps = new DelegateCommand<int>(value =>
                    {
                        var mapAmplitudeSettings = settingsService.GetSetting<MapAmplitudeSettings>();
                        // Re-reads the stored settings and acts only on a real change. A new count
                        // is saved first, then passed to MapMessage.SetAmplitudeNumberOfMaps with
                        // this window's id. An equal count does nothing.
                        if (mapAmplitudeSettings.NumberOfAmplitudeMaps != value)
                        {
                            mapAmplitudeSettings.NumberOfAmplitudeMaps = value;
                            settingsService.SetSetting(mapAmplitudeSettings);
                            MapMessage.SetAmplitudeNumberOfMaps(windowId, value);
                        }
                    });

                return commandChangedNumberOfMaps;
            }
        }

        public int MatrixSize
        {
            get { return GetProperty(() => MatrixSize); }
            set
            {
                // Settings-backed setters follow one pattern: skip while loading, re-read the
                // stored settings, and save only if the stored value differs. This setter stops at
                // saving, because matrix size does not change the data request.
                SetProperty(() => MatrixSize, value, () =>
                {
                    if (disableEvents)
                        return;
                    var mapAmplitudeSettings = settingsService.GetSetting<MapAmplitudeSettings>();
                    if (mapAmplitudeSettings.MatrixSize != value)
                    {
                        mapAmplitudeSettings.MatrixSize = value;
                        settingsService.SetSetting(mapAmplitudeSettings);
                    }
                });
            }
        }

        public MapInterpolationType InterpolationType
        {
            get { return GetProperty(() => InterpolationType); }
            set
            {
                SetProperty(() => InterpolationType, value, () =>
                {
                    if (disableEvents)
                        return;
                    var mapAmplitudeSettings = settingsService.GetSetting<MapAmplitudeSettings>();
                    if (mapAmplitudeSettings.MapInterpolationType != value)
                    {
                        mapAmplitudeSettings.MapInterpolationType = value;
                        settingsService.SetSetting(mapAmplitudeSettings);
                    }
                });
            }
        }

        public decimal HighPassFilter
        {
            get { return GetProperty(() => HighPassFilter); }
            set
            {
                // Besides saving, a new high pass rebuilds the service's filters from the saved
                // settings and then reloads MapData at the last cursor times. For example, picking
                // a different value saves it, calls InitializeAmplitudeMapFilters, then
                // LoadData(mapPositions), which does nothing if no cursors have arrived yet.
                SetProperty(() => HighPassFilter, value, () =>
                {
                    if (disableEvents)
                        return;
                    var mapAmplitudeSettings = settingsService.GetSetting<MapAmplitudeSettings>();
                    if (mapAmplitudeSettings.HighPassFilter != value)
                    {
                        mapAmplitudeSettings.HighPassFilter = value;
                        settingsService.SetSetting(mapAmplitudeSettings);
                        mapService.InitializeAmplitudeMapFilters(mapAmplitudeSettings);
                        LoadData(mapPositions);
                    }
                });
            }
        }

        public decimal LowPassFilter
        {
            get { return GetProperty(() => LowPassFilter); }
            set
            {
                // Same sequence as HighPassFilter: save, rebuild filters, then reload data at the
                // stored cursor times.
                SetProperty(() => LowPassFilter, value, () =>
                {
                    if (disableEvents)
                        return;
                    var mapAmplitudeSettings = settingsService.GetSetting<MapAmplitudeSettings>();
                    if (mapAmplitudeSettings.LowPassFilter != value)
                    {
                        mapAmplitudeSettings.LowPassFilter = value;
                        settingsService.SetSetting(mapAmplitudeSettings);
                        mapService.InitializeAmplitudeMapFilters(mapAmplitudeSettings);
                        LoadData(mapPositions);
                    }
                });
            }
        }

        public bool UseNotchFilter
        {
            get { return GetProperty(() => UseNotchFilter); }
            set
            {
                // Turning the notch filter on or off changes the filters as well, so it rebuilds
                // them and reloads the data like the pass-band setters do.
                SetProperty(() => UseNotchFilter, value, () =>
                {
                    if (disableEvents)
                        return;
                    var mapAmplitudeSettings = settingsService.GetSetting<MapAmplitudeSettings>();
                    if (mapAmplitudeSettings.UseNotchFilter != value)
                    {
                        mapAmplitudeSettings.UseNotchFilter = value;
                        settingsService.SetSetting(mapAmplitudeSettings);
                        mapService.InitializeAmplitudeMapFilters(mapAmplitudeSettings);
                        LoadData(mapPositions);
                    }
                }
                );
            }
        }

        public bool AutoFit
        {
            get { return GetProperty(() => AutoFit); }
            set
            {
                // Only saved; no data is reloaded, unlike the three filter setters.
                SetProperty(() => AutoFit, value, () =>
                {
                    if (disableEvents)
                        return;
                    var mapAmplitudeSettings = settingsService.GetSetting<MapAmplitudeSettings>();
                    if (mapAmplitudeSettings.AutoFit != value)
                    {
                        mapAmplitudeSettings.AutoFit = value;
                        settingsService.SetSetting(mapAmplitudeSettings);
                    }
                });
            }
        }

        public decimal MaxScaleValue
        {
            get { return GetProperty(() => MaxScaleValue); }
            set
            {
                // Saved only, like AutoFit and MinScaleValue; changing it triggers no data reload.
                SetProperty(() => MaxScaleValue, value, () =>
                {
                    if (disableEvents)
                        return;
                    var mapAmplitudeSettings = settingsService.GetSetting<MapAmplitudeSettings>();
                    if (mapAmplitudeSettings.MaxScaleValue != value)
                    {
                        mapAmplitudeSettings.MaxScaleValue = value;
                        settingsService.SetSetting(mapAmplitudeSettings);
                    }
                });
            }
        }

        public decimal MinScaleValue
        {
            get { return GetProperty(() => MinScaleValue); }
            set
            {
                SetProperty(() => MinScaleValue, value, () =>
                {
                    if (disableEvents)
                        return;
                    var mapAmplitudeSettings = settingsService.GetSetting<MapAmplitudeSettings>();
                    if (mapAmplitudeSettings.MinScaleValue != value)
                    {
                        mapAmplitudeSettings.MinScaleValue = value;
                        settingsService.SetSetting(mapAmplitudeSettings);
                    }
                });
            }
        }

        public bool ShowElectrodes
        {
            get { return GetProperty(() => ShowElectrodes); }
            set
            {
                // Display option: saved only, with no reload.
                SetProperty(() => ShowElectrodes, value, () =>
                {
                    if (disableEvents)
                        return;
                    var mapAmplitudeSettings = settingsService.GetSetting<MapAmplitudeSettings>();
                    if (mapAmplitudeSettings.ShowElectrodes != value)
                    {
                        mapAmplitudeSettings.ShowElectrodes = value;
                        settingsService.SetSetting(mapAmplitudeSettings);
                    }
                });
            }
        }

        /// <summary>
        /// Time and value-array pairs returned by GetAmplitudeMapData. Each load replaces the whole
        /// list, which raises one change notification for bindings.
        /// </summary>
        public List<Tuple<DateTime, Single[]>> MapData
        {
            get { return GetProperty(() => MapData); }
            set { SetProperty(() => MapData, value); }
        }

        #endregion

        #region Private Methods

        private void OnMapMessage(MapMessage message)
        {
            switch (message.MapMessageType)
            {
                // Init messages are accepted but ignored.
                case MapMessageType.Init:
                    break;
                case MapMessageType.ChangeAmplitudeCursors:
                    // With fewer than four electrodes the cursor times are not even stored, so
                    // later filter changes have nothing to reload. For example, with three
                    // electrodes a cursor message leaves mapPositions as it was.
                    if (Electrodes.Count < 4)
                        break;
                    mapPositions = message.AmplitudeMapCursors;
                    // A closed panel still records the new cursor times but skips the data
                    // request.
                    if (this.IsClosed == false)
                        LoadData(mapPositions);
                    break;
            }
        }

        private void LoadData(List<DateTime> mapPositions)
        {

            // Null means no cursor message has been accepted yet, and MapData keeps its previous
            // value.
            if (mapPositions == null)
                return;

            MapData = mapService.GetAmplitudeMapData(mapPositions);

        }

        #endregion

        #region Constructor

        /// <summary>
        /// Nothing is loaded here beyond the services. Data appears only after LoadVisual has run
        /// and a cursor message arrives.
        /// </summary>
        public MapAmplitudeViewModel(int windowId, int serviceId)
        {
            this.windowId = windowId;
            this.serviceId = serviceId;

            // The EEG service is resolved by serviceId, so each panel reads the recording of its
            // own service.
            var eegService = IocServiceContainer.GetService<EegService>(this.serviceId);
            #region License

            var encryptedKeyManagerService = IocServiceContainer.GetService<KeyManagerService>();
            // Read once at construction; it is not refreshed later.
            MapAdvancedEnabled = encryptedKeyManagerService.IsMapAdvancedEnabled;

            #endregion

            mapService = new MapService(eegService, windowId); // requires license
        }

        #endregion

        #region map frequency band		20150807

        /// <summary>
        /// Filled from Globals in LoadVisual and also used there to check whether the stored high
        /// pass is a listed value.
        /// </summary>
        public List<decimal> HighPassFilterList
        {
            get { return GetProperty(() => HighPassFilterList); }
            private set { SetProperty(() => HighPassFilterList, value); }
        }
        public List<decimal> LowPassFilterList
        {
            get { return GetProperty(() => LowPassFilterList); }
            private set { SetProperty(() => LowPassFilterList, value); }
        }
    
        #endregion
    }
}
