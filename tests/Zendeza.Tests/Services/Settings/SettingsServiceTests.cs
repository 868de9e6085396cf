/*
 * Tests that a settings service started against a temporary root copies the files of a
 * default-settings folder into its per-user folder. They also check that changed settings and the
 * current montage id are read back by a second instance, and that unset or unreadable entries fall
 * back to defaults. Each test gets its own root from the constructor, and Dispose deletes it.
 */
using System;
using System.IO;
using Xunit;
using Zendeza.Infrastructure.EegCommon;
using Zendeza.Services.Settings;
using Zendeza.Services.Settings.Objects;
using Zendeza.Services.Settings.Types;

namespace Zendeza.Tests.Services.Settings
{
    public class SettingsServiceTests : IDisposable
    {
        /// <summary>
        /// The "N" format gives a dash-free GUID, so each test instance works in its own folder
        /// even when tests run side by side.
        /// </summary>
        private readonly string root = Path.Combine(Path.GetTempPath(), "SettingsServiceTests_" + Guid.NewGuid().ToString("N"));
        private readonly string defaults;

        public SettingsServiceTests()
        {
            defaults = Path.Combine(root, "Default Settings");
            Directory.CreateDirectory(defaults);
            // The marker content "<default/>" lets a test tell a copied default apart from the
            // "<user/>" content it writes later.
            File.WriteAllText(Path.Combine(defaults, "systemMontages.xml"), "<default/>");
        }

        public void Dispose()
        {
            // The recursive delete also removes the user folders the service created under root.
            Directory.Delete(root, true);
        }

        private SettingsService NewService()
        {
            var service = new SettingsService(BrainQuickType.BrainQuickViewer);
            // The arguments are fixed, so two services built in one test resolve to the same user
            // folder and share its files.
            service.Init(null, defaults, root, "Zendeza", "BrainQuickViewer", "PC1", "user1", "1.0.0.0");
            return service;
        }

        [Fact]
        public void InitFillsUserFolderFromDefaultsAndSettingsSurviveANewInstance()
        {
            var first = NewService();
            string montages = Path.Combine(first.CurrentUserPathUnitsComputerNameSettings, "systemMontages.xml");
            Assert.Equal("<default/>", File.ReadAllText(montages));

            var eeg = first.GetSetting<EegSettings>();
            eeg.AutoScrollSpeed = AutoScrollSpeedType.Interval_veryfast;
            eeg.TimebarOverviewInterval = TimeSpan.FromHours(6);
            first.SetSetting(eeg);
            var montageId = Guid.NewGuid();
            first.SetCurrentMontageId(montageId);
            // Overwriting the copied file checks that the second Init keeps an existing user file
            // instead of copying the default over it again.
            File.WriteAllText(montages, "<user/>");

            var second = NewService();
            Assert.Equal("<user/>", File.ReadAllText(montages));
            Assert.Equal(AutoScrollSpeedType.Interval_veryfast, second.GetSetting<EegSettings>().AutoScrollSpeed);
            Assert.Equal(TimeSpan.FromHours(6), second.GetSetting<EegSettings>().TimebarOverviewInterval);
            Assert.Equal(montageId, second.GetCurrentMontageId());
        }

        [Fact]
        public void UnsetOrUnreadableSettingsGiveDefaults()
        {
            var service = NewService();
            Assert.Equal(50, service.GetNotchFilterFrequency());
            Assert.Equal(8, service.GetSetting<MapFrequencySettings>().BandStart.Length);
            Assert.True(service.GetEegAnalyserCaptionVisibility());

            // The setting's body is not a valid ReactionAnalyserSettings, so a fresh service must
            // fall back to the 2-second default rather than throw.
            File.WriteAllText(Path.Combine(service.CurrentUserPathUnitsComputerNameSettings, SettingsService.SettingsFileName),
                "<Settings><Setting Type=\"" + typeof(ReactionAnalyserSettings).FullName + "\"><Broken/></Setting></Settings>");
            Assert.Equal(TimeSpan.FromSeconds(2), NewService().GetSetting<ReactionAnalyserSettings>().RejectInterval);
        }
    }
}
