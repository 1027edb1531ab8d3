/*
 * Checks CryptoHelper.VerifyHashAndDecrypt against messages built by the Encrypt helper below. A
 * valid message decrypts back to the UTF-8 text; a flipped bit, another key, a cut message or an
 * extra byte must give a null Value and exactly one Error alert.
 */
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using ObviFen.MobileScan.CommonComponents.Helpers;
using Xunit;

namespace MobileScan.Tests
{
    public class CryptoHelperTests
    {
        private const string Key = "AbCdEfGh12345678";

        // Builds IV | AES-256-CBC ciphertext | HMAC-SHA256(IV | ciphertext), key = SHA-256(UTF-8 auth key).
        // extra zero bytes are appended to the ciphertext (still under a valid HMAC).
        internal static byte[] Encrypt(string text, string authKey, int extra = 0)
        {
            var key = SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes(authKey));
            using (var aes = Aes.Create())
            {
                aes.Key = key;
                var plain = Encoding.UTF8.GetBytes(text);
                // Aes.Create makes a fresh random IV, so two messages from the same text differ;
                // the extra zero bytes go in before the HMAC is computed, so only the block length
                // is wrong.
                var data = aes.IV.Concat(aes.CreateEncryptor().TransformFinalBlock(plain, 0, plain.Length)).Concat(new byte[extra]).ToArray();
                return data.Concat(new HMACSHA256(key).ComputeHash(data)).ToArray();
            }
        }

        [Fact]
        public void DecryptsValidMessage()
        {
            var result = CryptoHelper.VerifyHashAndDecrypt(Encrypt("Grüezi 1234, ein Scan", Key), Key);
            Assert.True(result.Success);
            Assert.Equal("Grüezi 1234, ein Scan", Encoding.UTF8.GetString(result.Value));
        }

        /// <summary>
        /// Byte 3 lies in the 16-byte IV and byte 20 in the ciphertext, which for this 22-byte text
        /// is 32 bytes long; 20 bytes is shorter than IV plus the 32-byte HMAC; one extra byte
        /// leaves a ciphertext that is not a whole number of blocks.
        /// </summary>
        [Theory]
        [InlineData(3, Key, 0, 0)]
        [InlineData(20, Key, 0, 0)]
        [InlineData(-1, "FalscherSchluess", 0, 0)]
        [InlineData(-1, Key, 20, 0)]
        [InlineData(-1, Key, 0, 1)]
        public void RejectsBrokenMessage(int alterAt, string key, int truncateTo, int extra)
        {
            var message = Encrypt("Grüezi 1234, ein Scan", Key, extra);
            if (alterAt >= 0) message[alterAt] ^= 1;
            if (truncateTo > 0) message = message.Take(truncateTo).ToArray();
            var result = CryptoHelper.VerifyHashAndDecrypt(message, key);
            Assert.Null(result.Value);
            Assert.Equal(LevelEnum.Error, Assert.Single(result.Alerts).Level);
        }
    }
}
