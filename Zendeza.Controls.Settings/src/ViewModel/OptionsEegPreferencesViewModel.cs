/*
 * Lets the user choose which of the predefined EEG values are offered, in four categories: base
 * times, microvolt gains, high-pass and low-pass frequencies. The constructor builds each
 * category's setting objects from the Globals tables. Those objects are the shared state: each
 * one's IsEnabled flag is what the view shows and what gets stored. Load sets every flag from the
 * stored EegValuesSettings and selects the first category. Add and Remove flip flags on the chosen
 * items, and Save writes back the neutral values of the enabled items.
 */
#nullable enable

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Resources;
using System.Windows.Input;
using DevExpress.Mvvm;
using Zendeza.Controls.Settings.Model;
using Zendeza.Domain.Types;
using Zendeza.Framework.Settings.Abstractions;
using Zendeza.Framework.Utility;
using Zendeza.Infrastructure.EegCommon.General;
using Zendeza.Services.Settings;
using Zendeza.Services.Settings.Objects;
using Zendeza.Services.Settings.Values;
using Math = System.Math;

namespace Zendeza.Controls.Settings.ViewModel;

public class OptionsEegPreferencesViewModel : ViewModelBase, ISettingsCategory
{
    private static readonly ResourceManager Resources = ResourceHelper.GetResourceManagerFromAssembly(
        typeof(OptionsEegPreferencesViewModel).Assembly);

    /// <summary>
    /// Each category owns its list of setting objects for the lifetime of the view model, so Load,
    /// Add, Remove and Save all work on the same instances.
    /// </summary>
    private readonly SettingCategory BaseTimes;
    private readonly SettingCategory Gains;
    private readonly SettingCategory HighPassFrequencies;

    private readonly SettingCategory LowPassFrequencies;

    public OptionsEegPreferencesViewModel()
    {
        BaseTimes = new()
        {
            Name = Resources.GetString("StrOptionsEegPreferencesBaseTimes"),
            Values = Globals.BaseTimes
                .Select(x => new BaseTimeSetting(x))
                .Cast<ValueSetting>()
                .ToList()
        };

        HighPassFrequencies = new()
        {
            Name = Resources.GetString("StrOptionsEegPreferencesHighPassFilter"),
            Values = Globals.HighPassFrequencies
                .Select(x => new FrequencySetting(x))
                .Cast<ValueSetting>()
                .ToList()
        };

        LowPassFrequencies = new()
        {
            Name = Resources.GetString("StrOptionsEegPreferencesLowPassFilter"),
            Values = Globals.LowPassFrequencies
                .Select(x => new FrequencySetting(x))
                .Cast<ValueSetting>()
                .ToList()
        };

        Gains = new()
        {
            Name = Resources.GetString("StrOptionsEegPreferencesReferenceGain"),
            Values = Globals.Gains[UnitOfMeasure.MicroVolt]
                .Select(x => new GainSetting(x))
                .Cast<ValueSetting>()
                .ToList()
        };

        // The list order, not the construction order, decides which category Load selects first,
        // here BaseTimes.
        Categories = new[] { BaseTimes, Gains, HighPassFrequencies, LowPassFrequencies };
    }

    /// <summary>
    /// Before any category is selected, this yields an empty sequence rather than null, for example
    /// when Load returned early.
    /// </summary>
    public IEnumerable<ValueSetting> Values => SelectedCategory?.Values ?? Enumerable.Empty<ValueSetting>();

    /// <summary>
    /// Enabled and Disabled build a new list on every read and raise no change notice of their own,
    /// so any code that changes a category or an IsEnabled flag must raise PropertyChanged for
    /// both.
    /// </summary>
    public IEnumerable<ValueSetting> Enabled => Values.Where(x => x.IsEnabled).ToList();

    public IEnumerable<ValueSetting> Disabled => Values.Where(x => !x.IsEnabled).ToList();

    public IEnumerable<SettingCategory> Categories { get; }

    public SettingCategory SelectedCategory
    {
        get => GetProperty(() => SelectedCategory);
        set
        {
            // Both filtered lists depend on the selected category, so they are refreshed after it
            // changes.
            SetProperty(() => SelectedCategory, value);
            RaisePropertyChanged(() => Disabled);
            RaisePropertyChanged(() => Enabled);
        }
    }

    public string Title => Resources.GetString("OptionsEegPreferences");

    /// <summary>
    /// Each read creates a new command; the list it receives may hold other objects, which Add and
    /// Remove skip through OfType.
    /// </summary>
    public ICommand AddCommand => new DelegateCommand<IList>(Add);
    public ICommand RemoveCommand => new DelegateCommand<IList>(Remove);

    public void Add(IList items)
    {
        // The matching items are copied to a list before the loop, so the passed list is not
        // enumerated while the flags change.
        foreach (var item in items.OfType<ValueSetting>().ToList()) item.IsEnabled = true;

        RaisePropertyChanged(() => Disabled);
        RaisePropertyChanged(() => Enabled);
    }

    public void Remove(IList items)
    {
        foreach (var item in items.OfType<ValueSetting>().ToList()) item.IsEnabled = false;

        RaisePropertyChanged(() => Disabled);
        RaisePropertyChanged(() => Enabled);
    }

    public void Load()
    {
        var srv = IocServiceContainer.GetService<ISettingsService>();
        var value = srv.GetSetting<EegValuesSettings>();
        // With nothing stored, no flag changes and no category is selected, so the view stays
        // empty.
        if (value is null)
            return;

        // Base times are rounded to three decimals, away from zero, before the lookup; for example
        // 0.33333… becomes 0.333 and matches a stored 0.333. The other three categories compare
        // the neutral value unrounded.
        BaseTimes.Values.ForEach(x => x.IsEnabled = Math.Round(x.ToNeutralValue(), 3, MidpointRounding.AwayFromZero)
            .In(value.BaseTimes));
        Gains.Values.ForEach(x => x.IsEnabled = x.ToNeutralValue().In(value.Gains));
        HighPassFrequencies.Values.ForEach(x => x.IsEnabled = x.ToNeutralValue().In(value.HighPassFrequencies));
        LowPassFrequencies.Values.ForEach(x => x.IsEnabled = x.ToNeutralValue().In(value.LowPassFrequencies));

        // Going through the setter also refreshes Enabled and Disabled for the newly selected
        // category.
        SelectedCategory = Categories.First();
    }

    public void Save()
    {
        var srv = IocServiceContainer.GetService<ISettingsService>();

        // Each array keeps the category's list order and has only enabled items, so a category
        // with nothing enabled is saved as an empty array.
        var eegValuesSettings = new EegValuesSettings
        {
            BaseTimes = BaseTimes.Values.Where(x => x.IsEnabled).Select(x => x.ToNeutralValue()).ToArray(),
            Gains = Gains.Values.Where(x => x.IsEnabled).Select(x => x.ToNeutralValue()).ToArray(),
            HighPassFrequencies =
                HighPassFrequencies.Values.Where(x => x.IsEnabled).Select(x => x.ToNeutralValue())
                    .ToArray(),
            LowPassFrequencies = LowPassFrequencies.Values.Where(x => x.IsEnabled).Select(x => x.ToNeutralValue())
                .ToArray()
        };
        srv.SetSetting(eegValuesSettings);
    }
}
