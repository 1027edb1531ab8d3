/*
 * A key from GenerateAuthKey has 16 characters and passes ValidateConfig, while the same key
 * shortened to 15 characters by dropping the first fails.
 */
using MobileScan.Helpers;
using Xunit;

namespace MobileScan.Tests
{
    public class PairingKeyTests
    {
        [Fact]
        public void GeneratedAuthKeyIsAcceptedAndShortKeyRefused()
        {
            var key = ConfigHandler.GenerateAuthKey().Value;
            Assert.Equal(16, key.Length);
            Assert.True(ConfigHandler.ValidateConfig(new Config.Config { AuthKey = key }).Success);
            Assert.False(ConfigHandler.ValidateConfig(new Config.Config { AuthKey = key.Substring(1) }).Success);
        }
    }
}
