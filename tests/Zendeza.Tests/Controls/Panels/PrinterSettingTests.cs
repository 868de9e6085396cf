/*
 * Checks that PrinterSettingViewModel shows margins and page speed in display units and writes
 * them into EegPrintSetting in its own units. The montage flags replace the stored values and then
 * restore them.
 */
using Xunit;
using Zendeza.Controls.Printing.ViewModel;
using Zendeza.Services.Settings.Objects;

namespace Zendeza.Tests.Controls.Panels
{
    public class PrinterSettingTests
    {
        [Fact]
        public void MarginsShowInCentimetresAndPageSpeedIsKeptInTenths()
        {
            var setting = new EegPrintSetting();
            var viewModel = new PrinterSettingViewModel(setting);

            viewModel.MarginLeft = 2.54;
            // 2.54 cm is one inch and is stored as 96, so the stored unit is 96 per inch.
            Assert.Equal(96, setting.MarginLeft, 6);
            Assert.Equal(2.54, viewModel.MarginLeft, 6);

            viewModel.PageSpeed = 1.55;
            // 1.55 is stored as 15 tenths, truncated rather than rounded, so it reads back as 1.5.
            Assert.Equal(15, setting.PageSpeed);
            Assert.Equal(1.5, viewModel.PageSpeed);
            Assert.False(viewModel.IsPageSpeedFromMontage);

            // Taking the speed from the montage stores 0. Clearing the flag writes the last speed,
            // 15, back.
            viewModel.IsPageSpeedFromMontage = true;
            Assert.Equal(0, setting.PageSpeed);
            viewModel.IsPageSpeedFromMontage = false;
            Assert.Equal(15, setting.PageSpeed);

            viewModel.IsReferenceGainFromMontage = true;
            Assert.True(setting.ReferenceGain <= 0);
        }
    }
}
