using System;
using System.Configuration;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace VerticalPlatform.Core
{
    /// <summary>
    /// Encrypts the values that the platform's servers exchange (e.g. the database name of the file server's configuration)
    /// with AES, keyed by the SHA-256 of the appSetting EncryptionKey; the text is Base64 of the IV followed by the cipher.
    /// </summary>
    public static class SecurityManager
    {
        public static string Encrypt(string value)
        {
            // Aes.Create makes a new random IV for each instance, so the same value encrypts to a
            // different text on every call.
            using (Aes aes = CreateAes())
            using (MemoryStream output = new MemoryStream())
            {
                // The IV goes first and is not encrypted; Decrypt reads it back from the first
                // BlockSize/8 bytes.
                output.Write(aes.IV, 0, aes.IV.Length);
                // Disposing the CryptoStream writes the last padded block. output.ToArray must run
                // after this using closes, or the text is cut short.
                using (CryptoStream crypto = new CryptoStream(output, aes.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    // A null value is encrypted as the empty string.
                    byte[] bytes = Encoding.UTF8.GetBytes(value ?? string.Empty);
                    crypto.Write(bytes, 0, bytes.Length);
                }

                return Convert.ToBase64String(output.ToArray());
            }
        }

        public static string Decrypt(string value)
        {
            // A text that is not Base64 throws FormatException. A wrong key or a damaged text
            // usually fails the padding check in TransformFinalBlock with CryptographicException.
            byte[] bytes = Convert.FromBase64String(value);
            using (Aes aes = CreateAes())
            {
                // AES has a 128-bit block, so the IV is the first 16 bytes and the cipher is the
                // rest.
                byte[] iv = new byte[aes.BlockSize / 8];
                Array.Copy(bytes, iv, iv.Length);
                aes.IV = iv;
                using (ICryptoTransform decryptor = aes.CreateDecryptor())
                {
                    return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(bytes, iv.Length, bytes.Length - iv.Length));
                }
            }
        }

        private static Aes CreateAes()
        {
            // The key is read on every call. A changed EncryptionKey leaves texts made with the
            // old key unreadable.
            string key = ConfigurationManager.AppSettings["EncryptionKey"];
            if (string.IsNullOrEmpty(key))
            {
                throw new ConfigurationErrorsException("The appSetting EncryptionKey is not set.");
            }

            Aes aes = Aes.Create();
            using (SHA256 sha = SHA256.Create())
            {
                // SHA-256 turns a key text of any length into 32 bytes, which makes this AES-256.
                aes.Key = sha.ComputeHash(Encoding.UTF8.GetBytes(key));
            }

            return aes;
        }
    }
}
