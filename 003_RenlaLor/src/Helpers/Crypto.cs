/*
 * Turns text into Base64 TripleDES ciphertext and back. Both directions build their cipher through
 * Create with the same key, mode and padding, so PreDecrypt undoes PreEncrypt only while those
 * settings match.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace RenlaLor.Helpers
{
    /// <summary>
    /// Encrypts the saved password and reads it back. The key is the MD5 hash of the app key, the
    /// 16 bytes TripleDES takes.
    /// </summary>
    public static class Crypto
    {
        private const string AppKey = "RenlaLor.Handheld";

        private static TripleDES Create(bool useHashing)
        {
            var des = TripleDES.Create();
            des.Key = MD5.HashData(Encoding.UTF8.GetBytes(AppKey));
            des.Mode = CipherMode.ECB;
            // PKCS7 pads to the 8-byte block: a 5-byte text gives 8 bytes of ciphertext, or 12
            // Base64 characters, and an 8-byte text gives 16 bytes, or 24 characters.
            des.Padding = PaddingMode.PKCS7;
            return des;
        }

        public static string PreEncrypt(string plainText, bool useHashing)
        {
            using (var des = Create(useHashing))
            {
                var bytes = Encoding.UTF8.GetBytes(plainText);
                return Convert.ToBase64String(des.CreateEncryptor().TransformFinalBlock(bytes, 0, bytes.Length));
            }
        }

        public static string PreDecrypt(string cipherText, bool useHashing)
        {
            using (var des = Create(useHashing))
            {
                // Input that is not valid Base64 throws here, before decryption starts.
                var bytes = Convert.FromBase64String(cipherText);
                return Encoding.UTF8.GetString(des.CreateDecryptor().TransformFinalBlock(bytes, 0, bytes.Length));
            }
        }
    }
}
