/*
 * Encrypts and decrypts strings with DES using the fixed key and IV fields. Crypt takes UTF-16
 * bytes and returns Base64, and Decrypt reverses both steps, so only text produced by Crypt
 * decrypts back.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace MobileScan.Helpers
{
    static class SettingsEncryption
    {
        private static byte[] key = Encoding.ASCII.GetBytes("KEY_HERE");
        /// <summary>
        /// DES needs both the key and the IV to be 8 bytes long.
        /// </summary>
        private static byte[] iv = { 1, 2, 3, 4, 5, 6, 7, 8 };

        public static string Crypt(string text)
        {
            ICryptoTransform des = DES.Create().CreateEncryptor(key, iv);
            byte[] data = Encoding.Unicode.GetBytes(text);
            return Convert.ToBase64String(des.TransformFinalBlock(data, 0, data.Length));
        }

        public static string Decrypt(string text)
        {
            ICryptoTransform des = DES.Create().CreateDecryptor(key, iv);
            byte[] data = Convert.FromBase64String(text);
            byte[] modifiedData = des.TransformFinalBlock(data, 0, data.Length);
            return Encoding.Unicode.GetString(modifiedData);
        }
    }
}
