// Wire format of a scan message sent by the phone:
//   message = IV (16 bytes) | AES-256-CBC, PKCS7 ciphertext | HMAC-SHA256 over IV|ciphertext (32 bytes)
// The AES key and the HMAC key are both SHA-256 of the UTF-8 bytes of the auth key.
using System;
using System.Security.Cryptography;
using System.Text;

namespace ObviFen.MobileScan.CommonComponents.Helpers
{
    public static class CryptoHelper
    {
        private const int IvLength = 16;
        private const int BlockLength = 16;
        private const int MacLength = 32;

        public static Result<byte[]> VerifyHashAndDecrypt(byte[] message, string authKey)
        {
            var result = new Result<byte[]>();
            // At least one cipher block, and whole blocks only.
            if (message == null || message.Length < IvLength + BlockLength + MacLength || (message.Length - IvLength - MacLength) % BlockLength != 0)
            {
                result.AddAlert(new Alert("Entschlüsselung", "Die Nachricht hat eine ungültige Länge.", LevelEnum.Error));
                return result;
            }

            byte[] key;
            using (var sha = SHA256.Create())
            {
                key = sha.ComputeHash(Encoding.UTF8.GetBytes(authKey));
            }

            var dataLength = message.Length - MacLength;
            byte[] mac;
            using (var hmac = new HMACSHA256(key))
            {
                mac = hmac.ComputeHash(message, 0, dataLength);
            }

            // Constant-time comparison: every byte is looked at.
            var diff = 0;
            for (var i = 0; i < MacLength; i++)
            {
                diff |= mac[i] ^ message[dataLength + i];
            }
            if (diff != 0)
            {
                result.AddAlert(new Alert("Entschlüsselung", "Die Prüfsumme der Nachricht ist ungültig (falscher Schlüssel oder veränderte Nachricht).", LevelEnum.Error));
                return result;
            }

            try
            {
                using (var aes = Aes.Create())
                {
                    aes.Mode = CipherMode.CBC;
                    aes.Padding = PaddingMode.PKCS7;
                    aes.Key = key;
                    var iv = new byte[IvLength];
                    Array.Copy(message, iv, IvLength);
                    aes.IV = iv;
                    using (var decryptor = aes.CreateDecryptor())
                    {
                        result.Value = decryptor.TransformFinalBlock(message, IvLength, dataLength - IvLength);
                    }
                }
            }
            catch (CryptographicException)
            {
                result.AddAlert(new Alert("Entschlüsselung", "Die Nachricht konnte nicht entschlüsselt werden.", LevelEnum.Error));
            }
            return result;
        }
    }
}
