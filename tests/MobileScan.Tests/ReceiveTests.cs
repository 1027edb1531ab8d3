/*
 * Runs a scan through decryption, validation and key building with the profile and validation read
 * from the stored settings, so its expected keys depend on the default profile found there.
 */
using System.Linq;
using System.Text;
using MobileScan.Helpers;
using ObviFen.MobileScan.CommonComponents.Helpers;
using Xunit;

namespace MobileScan.Tests
{
    [Collection("Settings")]
    public class ReceiveTests
    {
        /// <summary>
        /// The steps that TCPSender and SignalRSender take for a scan, up to the keys to type.
        /// </summary>
        [Fact]
        public void AnEncryptedScanIsTypedWithTheDefaultProfile()
        {
            var authKey = ConfigHandler.GenerateAuthKey().Value;
            // The scan is encrypted with a freshly generated key and must round-trip through
            // VerifyHashAndDecrypt before its UTF-8 text is used.
            var data = CryptoHelper.VerifyHashAndDecrypt(CryptoHelperTests.Encrypt("Rechnung (4711)", authKey), authKey);
            var text = Encoding.UTF8.GetString(data.Value);

            var profile = ProfileHandler.ReadProfiles().First(p => p.IsDefault);
            var validation = ProfileValidationHandler.ReadProfileValidations().First(v => v.Id == profile.ValidationId);
            Assert.True(ValidationHelper.ValidateInput(text, validation, profile.Regex).Success);
            var keys = SendKeyBuilder.Build(profile.Value, validation, text, profile, false);

            Assert.True(keys.Success);
            Assert.Equal("{F2}{Pause:10}{F10}{Pause:10}Rechnung {(}4711{)}{ENTER}", keys.Value);
        }
    }
}
