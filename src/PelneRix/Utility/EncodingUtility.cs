/*
 * Turns text into password-protected Base64 and back. Both public methods get their cipher from
 * CreateAes, so one password gives the same key on each side, while the IV is new on every call
 * and travels in the output for DecryptString to read back.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace PelneRix.Utility
{
    /// <summary>
    /// AES encryption of text with a key derived from a password. The result is Base64 text
    /// that starts with the random IV of the message.
    /// </summary>
    public static class EncodingUtility
    {
        private static readonly byte[] m_Salt = Encoding.ASCII.GetBytes("PelneRix.Curves");

        public static string EncryptString(string text, string password)
        {
            using (Aes aes = CreateAes(password))
            {
                aes.GenerateIV();
                using (ICryptoTransform encryptor = aes.CreateEncryptor())
                {
                    byte[] plain = Encoding.UTF8.GetBytes(text);
                    byte[] cipher = encryptor.TransformFinalBlock(plain, 0, plain.Length);
                    // For 5 bytes of text, the 16 IV bytes plus one padded 16-byte block make 32
                    // bytes, which is 44 Base64 characters.
                    return Convert.ToBase64String(aes.IV.Concat(cipher).ToArray());
                }
            }
        }

        public static string DecryptString(string text, string password)
        {
            byte[] data = Convert.FromBase64String(text);
            using (Aes aes = CreateAes(password))
            {
                // BlockSize is 128 bits, so the first 16 bytes are taken as the IV that
                // EncryptString wrote there.
                aes.IV = data.Take(aes.BlockSize / 8).ToArray();
                using (ICryptoTransform decryptor = aes.CreateDecryptor())
                {
                    byte[] plain = decryptor.TransformFinalBlock(data, aes.IV.Length, data.Length - aes.IV.Length);
                    return Encoding.UTF8.GetString(plain);
                }
            }
        }

        private static Aes CreateAes(string password)
        {
            Aes aes = Aes.Create();
            using (Rfc2898DeriveBytes key = new Rfc2898DeriveBytes(password, m_Salt, 10000))
            {
                // 32 bytes give a 256-bit key.
                aes.Key = key.GetBytes(32);
            }
            return aes;
        }
    }
}
