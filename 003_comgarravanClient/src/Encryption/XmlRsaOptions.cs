using System;

namespace com.garravan.Client.Encryption
{
    /// <summary>
    /// Which key encrypts or decrypts a document, or none.
    /// </summary>
    [Flags]
    public enum XmlRsaEncryptionOptions
    {
        Default = 0,
        OmitEncryption = 1,
        UseClientKey = 2,
        UseServerKey = 4
    }

    /// <summary>
    /// Which key signs or verifies a document, or none.
    /// </summary>
    public enum XmlRsaSignatureOptions
    {
        EncryptionDefault,
        DecryptionDefault,
        OmitSignature
    }

    /// <summary>
    /// The platform settings that the XML encryption reads.
    /// </summary>
    internal static class Platform
    {
        // Not the file-based scheme: encrypted documents keep their KeyInfo.
        internal static bool FileBased
        {
            get { return false; }
        }
    }
}
