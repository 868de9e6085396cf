/*
 * Checks InitializationService on the fixture's settings folder, which validates each system
 * settings file, keeps a .bak copy of it and puts a broken file back from that copy. It also
 * checks KeyManagerService, whose key string switches features on one character per position.
 */
using System.IO;
using Xunit;
using Zendeza.EegReviewX.Services;
using Zendeza.Infrastructure.EegCommon;

namespace Zendeza.Tests.Services.EegReviewX
{
    /// <summary>
    /// Shares the EegReviewX collection because ExamFixture registers services in the static IoC
    /// container.
    /// </summary>
    [Collection("EegReviewX")]
    public class SettingsFolderAndKeyTests
    {
        [Fact]
        public void InitializationBacksUpTheShippedSettingsAndRestoresBrokenOnes()
        {
            using (var f = new ExamFixture())
            {
                var init = new InitializationService(f.SettingsFolder);
                // On the shipped files every check passes, and the loop below shows each one
                // leaves a copy named like its file with the extension changed to .bak.
                Assert.True(init.CheckSystemMontages());
                Assert.True(init.CheckSystemAnalyserSetup());
                Assert.True(init.CheckSystemEventDefinitions());
                Assert.True(init.CheckSystemMatrixes());
                Assert.True(init.CheckElectrodeConfigurations());
                foreach (var name in new[] { SettingsFiles.SystemMontages, SettingsFiles.AnalyserSetup, SettingsFiles.SystemEventDefinitions,
                    SettingsFiles.SystemSrcMatrixes, SettingsFiles.ElectrodePositionConfigurations })
                {
                    Assert.True(File.Exists(Path.ChangeExtension(Path.Combine(f.SettingsFolder, name), "bak")), name);
                }

                foreach (var name in new[] { SettingsFiles.SystemMontages, SettingsFiles.SystemSrcMatrixes, SettingsFiles.ElectrodePositionConfigurations })
                {
                    // Overwriting with plain text makes these three files unreadable as settings.
                    File.WriteAllText(Path.Combine(f.SettingsFolder, name), "broken");
                }
                // The checks still pass because each broken file is replaced from its backup, so
                // afterwards file and .bak hold the same text.
                Assert.True(init.CheckSystemMontages());
                Assert.True(init.CheckSystemMatrixes());
                Assert.True(init.CheckElectrodeConfigurations());
                foreach (var name in new[] { SettingsFiles.SystemMontages, SettingsFiles.SystemSrcMatrixes, SettingsFiles.ElectrodePositionConfigurations })
                {
                    string path = Path.Combine(f.SettingsFolder, name);
                    Assert.Equal(File.ReadAllText(Path.ChangeExtension(path, "bak")), File.ReadAllText(path));
                }
            }
        }

        [Fact]
        public void KeyBitsGateTheFeatures()
        {
            var keys = new KeyManagerService();
            // The third and tenth characters are '1', so only HFO (third flag below) and external
            // calculation (tenth) are enabled; the flags follow the key's character order.
            keys.Initialize("0010000001");
            Assert.Equal(new[] { false, false, true, false, false, false, false, false, false, true },
                new[] { keys.IsVideoEnabled, keys.IsVideoHdEnabled, keys.IsHfoEnabled, keys.IsAnalyserReviewEnabled, keys.IsXmlInterfaceEnabled,
                    keys.IsLanrelorEnabled, keys.IsMapEnabled, keys.IsMapAdvancedEnabled, keys.IsDataAverageEnabled, keys.IsExternalCalculationEnabled });

            // A one-character key turns on video and leaves every later position, external
            // calculation included, off.
            keys.Initialize("1");
            Assert.True(keys.IsVideoEnabled);
            Assert.False(keys.IsExternalCalculationEnabled);

            // The demo key enables at least HFO, advanced map, data average and external
            // calculation.
            keys.CreateDemoKey();
            Assert.True(keys.IsHfoEnabled && keys.IsMapAdvancedEnabled && keys.IsDataAverageEnabled && keys.IsExternalCalculationEnabled);
        }
    }
}
