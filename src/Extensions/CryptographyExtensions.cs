/*
 * Symmetric string encryption with AES in CBC mode that returns and accepts Base64Url text, so the
 * result can sit in a URL. Both methods derive the same 32-byte key from the passphrase with
 * PasswordDeriveBytes and no salt, and use the same fixed IV. The output therefore depends only on
 * the plaintext and the passphrase, and DecryptString reverses EncryptString when given the same
 * passphrase.
 */
using Microsoft.IdentityModel.Tokens;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace valdaRia.Delivery.Domain.Extensions
{
    public static class CryptographyExtensions
    {
        /// <summary>
        /// Its 16 ASCII characters give the 16-byte IV that AES needs for its block size.
        /// </summary>
        private const string InitVector = "pemgail9uzpgzl88";
        /// <summary>
        /// In bits; divided by 8 it yields a 32-byte key, which selects AES-256.
        /// </summary>
        private const int KeySize = 256;

        public static string EncryptString(this string plainText, string passPhrase)
        {
            byte[] initVectorBytes = Encoding.UTF8.GetBytes(InitVector);
            byte[] plainTextBytes = Encoding.UTF8.GetBytes(plainText);
            byte[] keyBytes = new PasswordDeriveBytes(passPhrase, null).GetBytes(KeySize / 8);

            using (var symmetricKey = Aes.Create())
            {
                symmetricKey.Mode = CipherMode.CBC;

                using (var encryptor = symmetricKey.CreateEncryptor(keyBytes, initVectorBytes))
                {
                    using (var memStream = new MemoryStream())
                    {
                        using (CryptoStream cryptoStream = new(memStream, encryptor, CryptoStreamMode.Write))
                        {
                            cryptoStream.Write(plainTextBytes, 0, plainTextBytes.Length);
                            // Writes the padded final block; with the default PKCS7 padding a
                            // 5-byte input becomes 16 bytes of ciphertext and a 16-byte input
                            // becomes 32.
                            cryptoStream.FlushFinalBlock();
                            return Microsoft.IdentityModel.Tokens.Base64UrlEncoder.Encode(memStream.ToArray());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Not an extension method, unlike EncryptString, so it is called as
        /// CryptographyExtensions.DecryptString.
        /// </summary>
        public static string DecryptString(string cipherText, string passPhrase)
        {
            byte[] initVectorBytes = Encoding.UTF8.GetBytes(InitVector);
            byte[] cipherTextBytes = Microsoft.IdentityModel.Tokens.Base64UrlEncoder.DecodeBytes(cipherText);
            byte[] keyBytes = new PasswordDeriveBytes(passPhrase, null).GetBytes(KeySize / 8);

            using (var symmetricKey = Aes.Create())
            {
                symmetricKey.Mode = CipherMode.CBC;

                using (var decryptor = symmetricKey.CreateDecryptor(keyBytes, initVectorBytes))
                {
                    List<byte> plainTextBytes = [];
                    using (var memStream = new MemoryStream(cipherTextBytes))
                    {
                        using (var cryptoStream = new CryptoStream(memStream, decryptor, CryptoStreamMode.Read))
                        {
                            while (true)
                            {
                                // Plaintext is never longer than the ciphertext, so one buffer of
                                // that size can hold all of it; the loop ends when Read returns 0.
                                byte[] buffer = new byte[cipherTextBytes.Length];
                                int readBytes = cryptoStream.Read(buffer, 0, buffer.Length);
                                if (readBytes == 0)
                                {
                                    break;
                                }
                                plainTextBytes.AddRange(buffer.Take(readBytes));
                            }
                            return Encoding.UTF8.GetString(plainTextBytes.ToArray());
                        }
                    }
                }
            }
        }
    }
}
