/*
 * Converts text into a self-checking Base64 token and back, using a passphrase. EncryptStringAES
 * draws a random salt and gets an encryption key and a MAC key from it through DeriveKeys. It
 * writes the salt and IV ahead of the cipher text and appends an HMAC over those bytes.
 * DecryptStringAES reads the same layout in reverse: it derives the keys again from the stored
 * salt, checks the HMAC before any decryption, then decrypts the bytes between the IV and the MAC.
 * Changing any size constant makes earlier tokens unreadable.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace SolraFen.Utils
{
    /// <summary>
    /// AES encryption of text with a passphrase. The result is Base64 text holding a random salt
    /// and IV, the AES-256-CBC cipher text of the UTF-8 input, and an HMAC-SHA256 over all of it;
    /// keys come from the passphrase and salt through PBKDF2.
    /// </summary>
    public static class Crypto
    {
        /// <summary>
        /// Token layout is salt (SaltSize), IV (BlockSize), cipher text, MAC (MacSize); BlockSize
        /// is both the AES block and the IV length.
        /// </summary>
        private const int SaltSize = 16;
        private const int BlockSize = 16;
        private const int KeySize = 32;
        private const int MacSize = 32;
        private const int Iterations = 10000;

        /// <summary>
        /// Encrypts <paramref name="plainText"/>; <see cref="DecryptStringAES"/> with the same
        /// passphrase gives it back.
        /// </summary>
        public static string EncryptStringAES(string plainText, string sharedSecret)
        {
            if (plainText == null)
                throw new ArgumentNullException("plainText");
            CheckSecret(sharedSecret);

            // A fresh salt on each call gives fresh keys, so encrypting the same text twice yields
            // different tokens.
            byte[] salt = new byte[SaltSize];
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(salt);
            }

            byte[] encKey, macKey;
            DeriveKeys(sharedSecret, salt, out encKey, out macKey);

            using (Aes aes = Aes.Create())
            using (MemoryStream ms = new MemoryStream())
            {
                aes.Mode = CipherMode.CBC;
                aes.Padding = PaddingMode.PKCS7;
                aes.Key = encKey;
                aes.GenerateIV();

                // Salt and IV go straight into the stream, ahead of the CryptoStream, so they stay
                // readable at the front and are covered by the MAC.
                ms.Write(salt, 0, salt.Length);
                ms.Write(aes.IV, 0, aes.IV.Length);
                using (ICryptoTransform encryptor = aes.CreateEncryptor())
                using (CryptoStream cs = new CryptoStream(ms, encryptor, CryptoStreamMode.Write))
                {
                    byte[] plain = Encoding.UTF8.GetBytes(plainText);
                    cs.Write(plain, 0, plain.Length);
                    // Writes the padded final block; without it ms.ToArray below would miss the
                    // last cipher block. PKCS7 always adds padding, so even an empty string gives
                    // 16 cipher bytes.
                    cs.FlushFinalBlock();

                    byte[] body = ms.ToArray();
                    byte[] mac;
                    using (HMACSHA256 hmac = new HMACSHA256(macKey))
                    {
                        mac = hmac.ComputeHash(body);
                    }

                    byte[] result = new byte[body.Length + mac.Length];
                    Buffer.BlockCopy(body, 0, result, 0, body.Length);
                    Buffer.BlockCopy(mac, 0, result, body.Length, mac.Length);
                    return Convert.ToBase64String(result);
                }
            }
        }

        /// <summary>
        /// Decrypts text made by <see cref="EncryptStringAES"/>. A wrong passphrase or damaged
        /// text throws a CryptographicException.
        /// </summary>
        public static string DecryptStringAES(string cipherText, string sharedSecret)
        {
            if (cipherText == null)
                throw new ArgumentNullException("cipherText");
            CheckSecret(sharedSecret);

            byte[] data;
            try
            {
                // Surrounding whitespace is accepted; a Base64 error is rethrown as
                // CryptographicException, so callers handle one exception type.
                data = Convert.FromBase64String(cipherText.Trim());
            }
            catch (FormatException ex)
            {
                throw new CryptographicException("The encrypted text is not valid Base64.", ex);
            }
            // The smallest valid token is 16 + 16 + 16 + 32 = 80 bytes, because padding always
            // yields at least one cipher block.
            if (data.Length < SaltSize + BlockSize + BlockSize + MacSize)
                throw new CryptographicException("The encrypted text is too short.");

            byte[] salt = new byte[SaltSize];
            Buffer.BlockCopy(data, 0, salt, 0, SaltSize);
            byte[] encKey, macKey;
            DeriveKeys(sharedSecret, salt, out encKey, out macKey);

            // For an 80-byte token, the body is bytes 0 to 47 and the stored MAC is bytes 48 to
            // 79.
            int iBodyLength = data.Length - MacSize;
            byte[] expectedMac;
            using (HMACSHA256 hmac = new HMACSHA256(macKey))
            {
                expectedMac = hmac.ComputeHash(data, 0, iBodyLength);
            }
            // Every byte is compared, so the time taken does not show where a mismatch is.
            int iDiff = 0;
            for (int i = 0; i < MacSize; i++)
                iDiff |= expectedMac[i] ^ data[iBodyLength + i];
            if (iDiff != 0)
                throw new CryptographicException("The passphrase is wrong or the encrypted text is damaged.");

            byte[] iv = new byte[BlockSize];
            Buffer.BlockCopy(data, SaltSize, iv, 0, BlockSize);
            int iCipherOffset = SaltSize + BlockSize;

            using (Aes aes = Aes.Create())
            {
                aes.Mode = CipherMode.CBC;
                aes.Padding = PaddingMode.PKCS7;
                aes.Key = encKey;
                aes.IV = iv;
                using (ICryptoTransform decryptor = aes.CreateDecryptor())
                {
                    // Cipher text runs from offset 32 up to the MAC, which is 48 - 32 = 16 bytes
                    // in the 80-byte case. Padding is checked only after the MAC has passed.
                    byte[] plain = decryptor.TransformFinalBlock(data, iCipherOffset, iBodyLength - iCipherOffset);
                    return Encoding.UTF8.GetString(plain);
                }
            }
        }

        /// <summary>
        /// A null passphrase and an empty one both throw ArgumentNullException.
        /// </summary>
        private static void CheckSecret(string sharedSecret)
        {
            if (string.IsNullOrEmpty(sharedSecret))
                throw new ArgumentNullException("sharedSecret");
        }

        private static void DeriveKeys(string sharedSecret, byte[] salt, out byte[] encKey, out byte[] macKey)
        {
            // The two GetBytes calls read successive output, so encKey is the first 32 bytes and
            // macKey the next 32; both methods depend on this order.
            using (Rfc2898DeriveBytes kdf = new Rfc2898DeriveBytes(sharedSecret, salt, Iterations))
            {
                encKey = kdf.GetBytes(KeySize);
                macKey = kdf.GetBytes(KeySize);
            }
        }
    }
}
