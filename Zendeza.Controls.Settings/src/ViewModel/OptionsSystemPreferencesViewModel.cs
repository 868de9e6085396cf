/*
 * Edits the UI language and the notch filter frequency. Languages are shown by English name, while
 * the stored setting holds a culture name. Load fills a static map from culture name to English
 * name and converts the stored language for display. Save converts the selected English name back
 * through that map, so Save depends on Load having run first. Save stores a new
 * OptionsSystemSettings and then broadcasts the notch frequency to other listeners.
 */
#nullable enable

using System;
using System.Collections.Generic;
using System.Linq;
using System.Resources;
using DevExpress.Mvvm;
using Zendeza.Controls.Core.Messages;
using Zendeza.Framework.Settings.Abstractions;
using Zendeza.Framework.Utility;
using Zendeza.Services.Settings;

namespace Zendeza.Controls.Settings.ViewModel;

public class OptionsSystemPreferencesViewModel : ViewModelBase, ISettingsCategory
{
    private static readonly ResourceManager Resources = ResourceHelper.GetResourceManagerFromAssembly(
        typeof(OptionsSystemPreferencesViewModel).Assembly);

    /// <summary>
    /// Static, so all instances share it: it is null until the first Load, and each Load replaces
    /// it.
    /// </summary>
    public static Dictionary<string, string> LanguageDictionary;

    public OptionsSystemPreferencesViewModel() { }

    public bool IsBrainQuickLight
    {
        get => GetProperty(() => IsBrainQuickLight);
        set => SetProperty(() => IsBrainQuickLight, value);
    }
    /// <summary>
    /// Evaluated once per instance, when the view model is constructed.
    /// </summary>
    public IEnumerable<string> Languages { get; } = ResourceHelper.GetInstalledLanguages().Select(x => x.EnglishName);

    public string Title => Resources.GetString("OptionsSystemPreferences");

    public string CurrentLanguage { get => GetProperty(() => CurrentLanguage); set => SetProperty(() => CurrentLanguage, value); }

    public double NotchFilterFrequency
    {
        get => GetProperty(() => NotchFilterFrequency);
        set => SetProperty(() => NotchFilterFrequency, value);
    }

    /// <summary>
    /// A new array with the two fixed choices, 50 and 60, is returned on every read.
    /// </summary>
    public IEnumerable<double> NotchFrequencies => new double[] { 50, 60 };

    public void Load()
    {
        // Dictionary.Add throws if two installed languages report the same culture name.
        LanguageDictionary = new();
        foreach (var installedLanguage in ResourceHelper.GetInstalledLanguages())
            LanguageDictionary.Add(installedLanguage.Name, installedLanguage.EnglishName);


        var service = IocServiceContainer.GetService<ISettingsService>();
        var setting = service.GetSetting<Zendeza.Services.Settings.Objects.OptionsSystemSettings>();
        // An empty stored language falls back to "en", which is shown as "English". A null value
        // is not matched by this test and goes to the CultureInfo constructor unchanged.
        var language = setting.CurrentLanguage == string.Empty ? "en" : setting.CurrentLanguage;
        CurrentLanguage = new System.Globalization.CultureInfo(language).EnglishName;
        NotchFilterFrequency = setting.NotchFilterFrequency;
    }

    public void Save()
    {
        var service = IocServiceContainer.GetService<ISettingsService>();

        var setting = new Zendeza.Services.Settings.Objects.OptionsSystemSettings
        {
            NotchFilterFrequency = NotchFilterFrequency,
            CurrentLanguage = LanguageDictionary.FirstOrDefault(c =>
                c.Value.Equals(CurrentLanguage, StringComparison.InvariantCultureIgnoreCase)).Key
        };

        service.SetSetting(setting);
  
        // The message is sent on every Save, after the setting is stored, whether or not the
        // frequency changed.
        Messenger.Default.Send(new NotchFrequencyMessage(NotchFilterFrequency));
    }
}
