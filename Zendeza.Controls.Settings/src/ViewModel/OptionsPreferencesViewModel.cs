/*
 * Edits the EEG display preferences: colors, derivation font, grid, cursors, auto-scroll, montage
 * listing, read-event insertion and the timebar overview interval. Each property is stored through
 * the DevExpress GetProperty and SetProperty pair, so a change raises a notice to the view. Load
 * copies each value from the stored EegSettings, and Save builds a new EegSettings from the
 * properties and stores it. IsBrainQuick comes only from the injected options in the constructor
 * and plays no part in Load or Save. UseWpfRenderEngine is forced to false on both paths.
 */
#nullable enable

using System;
using System.Collections.Generic;
using System.Linq;
using System.Resources;
using DevExpress.Mvvm;
using Zendeza.Controls.Core.Messages;
using Zendeza.Controls.Settings.Options;
using Zendeza.Services.Settings;
using Zendeza.Services.Settings.Objects;
using Zendeza.Services.Settings.Types;
using Zendeza.Framework.Settings.Abstractions;
using Zendeza.Framework.Utility;
using Microsoft.Extensions.Options;

namespace Zendeza.Controls.Settings.ViewModel;

public class OptionsPreferencesViewModel : ViewModelBase, ISettingsCategory
{
    private static readonly ResourceManager Resources = ResourceHelper.GetResourceManagerFromAssembly(
        typeof(OptionsPreferencesViewModel).Assembly);

    /// <summary>
    /// Seven fixed choices from one to twenty-four hours; Load does not check that the stored
    /// interval is one of them.
    /// </summary>
    public IEnumerable<TimeSpan> OverviewIntervals { get; } = new List<TimeSpan>
    {
        TimeSpan.FromHours(1),
        TimeSpan.FromHours(2),
        TimeSpan.FromHours(3),
        TimeSpan.FromHours(6),
        TimeSpan.FromHours(12),
        TimeSpan.FromHours(18),
        TimeSpan.FromHours(24)
    };

    /// <summary>
    /// Requires WithConfig to have been called on the options value first, because the wrapped
    /// configuration is null until then and is read directly here.
    /// </summary>
    public OptionsPreferencesViewModel(IOptions<ParametersConfigurationOptions> parameters)
    {
        IsBrainQuick = parameters.Value.parametersConfiguration.IsBrainQuick;
    }


    public string Title => Resources.GetString("OptionsPreferences");


    public uint ColorLabels { get => GetProperty(() => ColorLabels); set => SetProperty(() => ColorLabels, value); }

    public string DerivationFont
    {
        get => GetProperty(() => DerivationFont);
        set => SetProperty(() => DerivationFont, value);
    }

    public double DerivationFontSize
    {
        get => GetProperty(() => DerivationFontSize);
        set => SetProperty(() => DerivationFontSize, value);
    }

    public bool ShowTimeCursor
    {
        get => GetProperty(() => ShowTimeCursor);
        set => SetProperty(() => ShowTimeCursor, value);
    }

    /// <summary>
    /// Range(5, 20) yields twenty sizes, 5 through 24. The stored DerivationFontSize is a double
    /// and is not restricted to this list.
    /// </summary>
    public IEnumerable<int> DerivationFontSizes => Enumerable.Range(5, 20);

    public uint ColorCursor { get => GetProperty(() => ColorCursor); set => SetProperty(() => ColorCursor, value); }

    public uint ColorCursorVideo
    {
        get => GetProperty(() => ColorCursorVideo);
        set => SetProperty(() => ColorCursorVideo, value);
    }

    /// <summary>
    /// Set once from the injected options; Load and Save neither read nor write it.
    /// </summary>
    public bool IsBrainQuick { get => GetProperty(() => IsBrainQuick); set => SetProperty(() => IsBrainQuick, value); }

    public uint ColorBackground
    {
        get => GetProperty(() => ColorBackground);
        set => SetProperty(() => ColorBackground, value);
    }

    public bool ShowGrid { get => GetProperty(() => ShowGrid); set => SetProperty(() => ShowGrid, value); }
    public bool ShowSubGrid { get => GetProperty(() => ShowSubGrid); set => SetProperty(() => ShowSubGrid, value); }

    public uint ColorGrid { get => GetProperty(() => ColorGrid); set => SetProperty(() => ColorGrid, value); }

    public TimeSpan TimebarOverviewInterval
    {
        get => GetProperty(() => TimebarOverviewInterval);
        set => SetProperty(() => TimebarOverviewInterval, value);
    }

    public bool IsAutoscrollDisabledByDuplicateAndLock
    {
        get => GetProperty(() => IsAutoscrollDisabledByDuplicateAndLock);
        set => SetProperty(() => IsAutoscrollDisabledByDuplicateAndLock, value);
    }

    public AutoScrollSpeedType AutoScrollSpeed
    {
        get => GetProperty(() => AutoScrollSpeed);
        set => SetProperty(() => AutoScrollSpeed, value);
    }

    public MontageListingType MontageListingType
    {
        get => GetProperty(() => MontageListingType);
        set => SetProperty(() => MontageListingType, value);
    }

    public bool UseWpfRenderEngine
    {
        get => GetProperty(() => UseWpfRenderEngine);
        set => SetProperty(() => UseWpfRenderEngine, value);
    }


    public bool AutoInsertReadEvent
    {
        get => GetProperty(() => AutoInsertReadEvent);
        set => SetProperty(() => AutoInsertReadEvent, value);
    }

    public void Load()
    {
        var service = IocServiceContainer.GetService<ISettingsService>();
        // The result is read directly, so Load expects the service to return an EegSettings
        // instance.
        var setting = service.GetSetting<EegSettings>();

        ShowTimeCursor = setting.ShowTimeCursor;
        ColorCursor = setting.ColorCursor;
        ColorCursorVideo = setting.ColorCursorVideo;

        ColorLabels = setting.ColorLabels;
        DerivationFont = setting.DerivationFont;
        DerivationFontSize = setting.DerivationFontSize;

        ColorBackground = setting.ColorBackground;
        ShowGrid = setting.ShowGrid;
        ShowSubGrid = setting.ShowSubGrid;
        ColorGrid = setting.ColorGrid;

        AutoScrollSpeed = setting.AutoScrollSpeed;

        MontageListingType = setting.MontageListingType;
        // The stored value is ignored, and Save also writes false, so whatever the view sets on
        // this property is never kept.
        UseWpfRenderEngine = false;

        AutoInsertReadEvent = setting.AutoInsertReadEvent;
        TimebarOverviewInterval = setting.TimebarOverviewInterval;
    }

    public void Save()
    {
        var service = IocServiceContainer.GetService<ISettingsService>();

        // A fresh object is built from the properties rather than changing the loaded one, so the
        // stored settings take their values from this view model's current state.
        var setting = new EegSettings
        {
            ShowTimeCursor = ShowTimeCursor,
            ColorCursor = ColorCursor,
            ColorCursorVideo = ColorCursorVideo,

            ColorLabels = ColorLabels,
            DerivationFont = DerivationFont,
            DerivationFontSize = DerivationFontSize,

            ColorBackground = ColorBackground,
            ShowGrid = ShowGrid,
            ShowSubGrid = ShowSubGrid,
            ColorGrid = ColorGrid,

            AutoScrollSpeed = AutoScrollSpeed,

            MontageListingType = MontageListingType,
            UseWpfRenderEngine = false,

            AutoInsertReadEvent = AutoInsertReadEvent,
            TimebarOverviewInterval = TimebarOverviewInterval
        };

        // Nothing is written until Save is called; edits made after Load live only in the
        // properties.
        service.SetSetting(setting);
    }
}
