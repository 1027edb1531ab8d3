/*
 * Builds a random string of letters and digits from a cryptographic generator, one random byte per
 * attempt, and returns it in a Result that never gets an alert.
 */
using System.Security.Cryptography;
using System.Text;

namespace ObviFen.MobileScan.CommonComponents.Helpers
{
    public static class StringGenerator
    {
        private const string Chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";

        /// <summary>
        /// A length of zero or less gives an empty string, because the loop never runs.
        /// </summary>
        public static Result<string> GenerateString(int length)
        {
            var result = new Result<string>();
            var sb = new StringBuilder(length);
            var buffer = new byte[1];
            using (var rng = RandomNumberGenerator.Create())
            {
                // A dropped byte (values 248 to 255) just means another draw, so the number of
                // rounds varies.
                while (sb.Length < length)
                {
                    rng.GetBytes(buffer);
                    // 248 = 4 * 62: bytes above are dropped, so every character is equally likely.
                    if (buffer[0] < 248)
                    {
                        // Chars has 62 entries, so each kept byte picks one of them four ways.
                        sb.Append(Chars[buffer[0] % Chars.Length]);
                    }
                }
            }
            result.Value = sb.ToString();
            return result;
        }
    }
}
