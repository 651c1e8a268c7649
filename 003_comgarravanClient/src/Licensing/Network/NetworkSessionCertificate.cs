/*
 * Holds the author key, the certificate document and two flags of one floating-licence session
 * exactly as the constructor receives them: nothing is checked, and the XmlDocument is kept by
 * reference, so later changes the caller makes to it show here too.
 */
using System;
using System.Xml;
using com.garravan.Client.Utils;

namespace com.garravan.Client.Licensing.Network
{
    /// <summary>
    /// The certificate of a floating-licence session, as the network floating service returned it.
    /// </summary>
    public class NetworkSessionCertificate
    {
        private AuthorEncryptionKey encryptionKey;
        private XmlDocument certificateDocument;
        private bool useEncryption;
        private bool isVerified;

        public NetworkSessionCertificate(AuthorEncryptionKey encryptionKey, XmlDocument certificateDocument, bool useEncryption, bool isVerified)
        {
            this.encryptionKey = encryptionKey;
            this.certificateDocument = certificateDocument;
            this.useEncryption = useEncryption;
            this.isVerified = isVerified;
        }
    }
}
