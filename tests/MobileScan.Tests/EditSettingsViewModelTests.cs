/*
 * Builds EditSettingsViewModel from a config and checks that a 16-character AuthKey shows its
 * first and last four characters with eight stars between, plus the log level.
 */
using MobileScan.ViewModels;
using Xunit;

namespace MobileScan.Tests
{
    public class EditSettingsViewModelTests
    {
        [Fact]
        public void PcSettingsShowTheCensoredKeyAndTheLogLevel()
        {
            var config = new Config.Config { AuthKey = "ABCDEFGHIJKLMNOP", LogLevel = "Full" };

            var viewModel = new EditSettingsViewModel(config, false);

            Assert.Equal("ABCD********MNOP", viewModel.CensoredAuthKey);
            Assert.Equal("Full", viewModel.SelectedLogLevel);
        }
    }
}
