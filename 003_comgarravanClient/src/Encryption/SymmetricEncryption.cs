/*
 * Wraps a SymmetricAlgorithm that the instance holds and uses only to decrypt byte arrays.
 * RijndaelEncryption supplies a RijndaelManaged, either with its own generated key and IV or with
 * the given ones. Clear, or Dispose reached through the IDisposable interface, clears and drops
 * the algorithm, after which Decrypt can no longer be used.
 */
using System;
using System.IO;
using System.Security.Cryptography;

namespace com.garravan.Client.Encryption
{
    /// <summary>
    /// Base class for decrypting data with a symmetric algorithm.
    /// </summary>
    internal abstract class SymmetricEncryption : IDisposable
    {
        private bool disposed;
        private SymmetricAlgorithm algorithm;

        internal SymmetricEncryption(SymmetricAlgorithm algorithm)
        {
            Initialize(algorithm);
        }

        internal virtual void Clear()
        {
            if (this.algorithm != null)
            {
                this.algorithm.Clear();
                // Nulling the field lets a second Clear do nothing, but Decrypt after it fails
                // with a NullReferenceException.
                this.algorithm = null;
            }
        }

        internal virtual byte[] Decrypt(byte[] data)
        {
            byte[] result = null;
            using (ICryptoTransform decryptor = this.algorithm.CreateDecryptor())
            {
                using (MemoryStream input = new MemoryStream(data))
                {
                    using (CryptoStream cryptoStream = new CryptoStream(input, decryptor, CryptoStreamMode.Read))
                    {
                        // The buffer is sized to the ciphertext, which is at least as long as the
                        // plaintext. Any bytes the read does not fill stay zero and are returned
                        // as well.
                        result = new byte[data.Length];
                        cryptoStream.Read(result, 0, result.Length);
                    }
                    return result;
                }
            }
        }

        private void Initialize(SymmetricAlgorithm algorithm)
        {
            this.algorithm = algorithm;
        }

        private void Dispose(bool disposing)
        {
            // The flag stops a repeated Dispose from calling Clear again.
            if (!this.disposed)
            {
                Clear();
            }
            this.disposed = true;
        }

        void IDisposable.Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    /// <summary>
    /// Decrypts data with the Rijndael algorithm.
    /// </summary>
    internal class RijndaelEncryption : SymmetricEncryption
    {
        internal RijndaelEncryption()
            : base(new RijndaelManaged())
        {
        }

        internal RijndaelEncryption(byte[] iv, byte[] key)
            : base(CreateAlgorithm(iv, key))
        {
        }

        /// <summary>
        /// The IV and Key setters throw a CryptographicException when the array length is not one
        /// Rijndael accepts.
        /// </summary>
        private static RijndaelManaged CreateAlgorithm(byte[] iv, byte[] key)
        {
            RijndaelManaged rijndael = new RijndaelManaged();
            rijndael.IV = iv;
            rijndael.Key = key;
            return rijndael;
        }
    }
}
