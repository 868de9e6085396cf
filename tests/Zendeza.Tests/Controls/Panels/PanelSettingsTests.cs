/*
 * Round-trip tests for settings dialogs, backed by a real SettingsService over a temporary folder.
 * Each test saves through view models and then registers a fresh service over the same folder, so
 * the settings file is read again. New view models must then load the saved values. The
 * constructor creates the folder and registers the service. Dispose puts back whatever
 * ISettingsService was registered before, or removes the registration, and deletes the folder.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Extensions.Options;
using Xunit;
using Zendeza.Controls.ReactionAnalyser.ViewModel;
using Zendeza.Controls.Settings.Options;
using Zendeza.Controls.Settings.ViewModel;
using Zendeza.Framework.Utility;
using Zendeza.Infrastructure.EegCommon;
using Zendeza.Services.Settings;
using Zendeza.Services.Settings.Objects;

namespace Zendeza.Tests.Controls.Panels
{
    /// <summary>
    /// Dialogs that load and store their settings through the ISettingsService the program registers. In the
    /// collection of the other tests that register one, whose registration is put back afterwards.
    /// </summary>
    [Collection("EegReviewX")]
    public class PanelSettingsTests : IDisposable
    {
        /// <summary>
        /// A new folder name per instance, because xUnit creates one instance per test. Tests
        /// therefore never share a settings file.
        /// </summary>
        private readonly string root = Path.Combine(Path.GetTempPath(), "PanelSettingsTests_" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Field initialisers run before the constructor, so this captures the earlier registration
        /// before RegisterNewService replaces it.
        /// </summary>
        private readonly ISettingsService previous =
            IocServiceContainer.HasService<ISettingsService>() ? IocServiceContainer.GetService<ISettingsService>() : null;

        public PanelSettingsTests()
        {
            Directory.CreateDirectory(root);
            RegisterNewService();
        }

        public void Dispose()
        {
            // Restoring the earlier service keeps the other tests of the collection on the
            // registration they expect.
            if (previous != null)
            {
                IocServiceContainer.RegisterService(previous);
            }
            else
            {
                IocServiceContainer.UnregisterService<ISettingsService>();
            }
            Directory.Delete(root, true);
        }

        // A new service instance reads the settings file again, as a new session of the program does.
        private void RegisterNewService()
        {
            var service = new SettingsService(BrainQuickType.BrainQuickViewer);
            service.Init(null, null, root, "Zendeza", "BrainQuickViewer", "PC1", "user1", "1.0.0.0");
            IocServiceContainer.RegisterService<ISettingsService>(service);
        }

        private static IOptions<ParametersConfigurationOptions> Parameters()
        {
            // The preferences view model takes its parameters as IOptions, so a default
            // configuration is wrapped with Options.Create.
            var options = new ParametersConfigurationOptions();
            options.WithConfig(new ParametersConfiguration());
            return Options.Create(options);
        }

        [Fact]
        public void OptionPagesSaveWhatTheyLoadAgain()
        {
            var preferences = new OptionsPreferencesViewModel(Parameters());
            var eegPreferences = new OptionsEegPreferencesViewModel();
            var capture = new OptionsScreenCaptureViewModel();
            preferences.Load();
            eegPreferences.Load();
            capture.Load();

            // Toggling guarantees a change whatever the stored default is.
            preferences.ShowGrid = !preferences.ShowGrid;
            preferences.DerivationFontSize = 13;
            eegPreferences.SelectedCategory = eegPreferences.Categories.First();
            // The first three disabled values of the first category are moved to the enabled list.
            // They are compared later as strings because the reload creates new instances.
            var enabled = eegPreferences.Disabled.Take(3).ToList();
            eegPreferences.Add(enabled);
            capture.ScreenshotFolder = Path.Combine(root, "shots");
            preferences.Save();
            eegPreferences.Save();
            capture.Save();

            // Only a new service re-reads the file. The old one could answer from memory.
            RegisterNewService();
            var preferences2 = new OptionsPreferencesViewModel(Parameters());
            var eegPreferences2 = new OptionsEegPreferencesViewModel();
            var capture2 = new OptionsScreenCaptureViewModel();
            preferences2.Load();
            eegPreferences2.Load();
            capture2.Load();

            Assert.Equal(preferences.ShowGrid, preferences2.ShowGrid);
            Assert.Equal(13, preferences2.DerivationFontSize);
            Assert.Equal(Path.Combine(root, "shots"), capture2.ScreenshotFolder);
            Assert.Equal(enabled.Select(v => v.ToString()), eegPreferences2.Enabled.Select(v => v.ToString()));
        }

        [Fact]
        public void BaseTimesKeepIntervalsAndPageSpeedsApart()
        {
            var eegPreferences = new OptionsEegPreferencesViewModel();
            eegPreferences.Load();
            eegPreferences.SelectedCategory = eegPreferences.Categories.First();
            // Everything is enabled and then the cm/sec page speeds are removed again. Saved base
            // times must still be non-empty, and after a reload exactly the speeds must be
            // disabled, so intervals and speeds are stored apart.
            eegPreferences.Add(eegPreferences.Disabled.ToList());
            var speeds = eegPreferences.Enabled.Where(v => v.ToString().Contains("cm/sec")).ToList();
            Assert.NotEmpty(speeds);
            eegPreferences.Remove(speeds);
            eegPreferences.Save();

            var stored = IocServiceContainer.GetService<ISettingsService>().GetSetting<EegValuesSettings>();
            Assert.NotEmpty(stored.BaseTimes);
            var reloaded = new OptionsEegPreferencesViewModel();
            reloaded.Load();
            reloaded.SelectedCategory = reloaded.Categories.First();
            Assert.Equal(speeds.Select(v => v.ToString()), reloaded.Disabled.Select(v => v.ToString()));
        }

        [Fact]
        public void ReactionAnalyserSetupStoresOnlyOnCommitAndRestoresDefaults()
        {
            var dialog = new ReactionAnalyserSetupDialogModel(1);
            dialog.Settings.BandThreshold[2] = 75;
            dialog.Settings.PreAnalysisInterval = TimeSpan.FromSeconds(4);
            // Edits to a dialog's Settings are not stored until CommitChanges: a second dialog
            // still reads the default 50.
            Assert.Equal(50, new ReactionAnalyserSetupDialogModel(1).Settings.BandThreshold[2]);

            dialog.CommitChanges();
            RegisterNewService();
            var reopened = new ReactionAnalyserSetupDialogModel(1);
            Assert.Equal(75, reopened.Settings.BandThreshold[2]);
            Assert.Equal(TimeSpan.FromSeconds(4), reopened.Settings.PreAnalysisInterval);

            // Restoring defaults resets only the dialog. The stored value stays 75 until the next
            // commit.
            reopened.CommandRestoreDefaultValues.Execute(null);
            Assert.Equal(50, reopened.Settings.BandThreshold[2]);
            Assert.Equal(75, IocServiceContainer.GetService<ISettingsService>().GetSetting<ReactionAnalyserSettings>().BandThreshold[2]);
        }
    }
}
