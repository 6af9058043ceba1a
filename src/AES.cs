using System;
using System.Security.Cryptography;
using System.Text;

namespace cyredex
{
    /// <summary>
    /// Encrypts a text to a file-name-safe hex string (used to name the stored server certificate).
    /// </summary>
    internal static class AES
    {
        private static byte[] KEY = Encoding.ASCII.GetBytes("PLACEHOLDER_KEY_PLACEHOLDER_KEY!");
        private static byte[] IV = Encoding.ASCII.GetBytes("PLACEHOLDER_IV!!");

        internal static string Encrypt(string s)
        {
            using (Aes aes = Aes.Create())
            using (ICryptoTransform encryptor = aes.CreateEncryptor(KEY, IV))
            {
                byte[] data = Encoding.UTF8.GetBytes(s ?? "");
                byte[] encrypted = encryptor.TransformFinalBlock(data, 0, data.Length);
                return Hatzfana.toHex(encrypted);
            }
        }
    }
}
