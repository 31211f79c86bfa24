using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace Pelnevia.Framework.Helper
{
    /// <summary>
    /// <see cref="PlayerPrefs"/> whose values are stored encrypted: AES (CBC) with a key derived from a constant and the
    /// entry's key name, and a fresh random IV each time, stored in front of the cipher text, all as Base64.
    /// An entry that is missing or cannot be decrypted (not written by this class, damaged) reads as the default value.
    /// </summary>
    public static class EncryptedPlayerPrefs
    {
        private const string SECRET = "Pelnevia.Framework.EncryptedPlayerPrefs:";

        public static void SetString(string key, string value)
        {
            using (Aes aes = CreateAes(key))
            {
                aes.GenerateIV();
                byte[] plain = Encoding.UTF8.GetBytes(value);
                byte[] cipher;
                using (ICryptoTransform encryptor = aes.CreateEncryptor())
                {
                    cipher = encryptor.TransformFinalBlock(plain, 0, plain.Length);
                }

                byte[] stored = new byte[aes.IV.Length + cipher.Length];
                Buffer.BlockCopy(aes.IV, 0, stored, 0, aes.IV.Length);
                Buffer.BlockCopy(cipher, 0, stored, aes.IV.Length, cipher.Length);
                PlayerPrefs.SetString(key, Convert.ToBase64String(stored));
            }
        }

        public static string GetString(string key, string defaultValue)
        {
            if (!PlayerPrefs.HasKey(key))
            {
                return defaultValue;
            }

            try
            {
                byte[] stored = Convert.FromBase64String(PlayerPrefs.GetString(key));
                using (Aes aes = CreateAes(key))
                {
                    int ivLength = aes.BlockSize / 8;
                    if (stored.Length <= ivLength)
                    {
                        return defaultValue;
                    }
                    byte[] iv = new byte[ivLength];
                    Buffer.BlockCopy(stored, 0, iv, 0, ivLength);
                    aes.IV = iv;
                    using (ICryptoTransform decryptor = aes.CreateDecryptor())
                    {
                        byte[] plain = decryptor.TransformFinalBlock(stored, ivLength, stored.Length - ivLength);
                        return Encoding.UTF8.GetString(plain);
                    }
                }
            }
            catch (FormatException)
            {
                return defaultValue;
            }
            catch (CryptographicException)
            {
                return defaultValue;
            }
        }

        private static Aes CreateAes(string key)
        {
            Aes aes = Aes.Create();
            using (SHA256 sha = SHA256.Create())
            {
                aes.Key = sha.ComputeHash(Encoding.UTF8.GetBytes(SECRET + key));
            }
            return aes;
        }
    }
}
