using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Xml;

namespace com.garravan.Client.Encryption
{
    /// <summary>
    /// One RSA key, loaded from a CSP blob into the machine or the user key store, that signs,
    /// verifies, encrypts and decrypts XML documents.
    /// </summary>
    public class RsaHelper
    {
        /// <summary>
        /// The key store the key container is created in.
        /// </summary>
        public enum KeyStore
        {
            Machine,
            User
        }

        private readonly KeyStore keyStore;
        private RSACryptoServiceProvider rsa;

        public RsaHelper() : this(KeyStore.Machine)
        {
        }

        public RsaHelper(KeyStore keyStore)
        {
            this.keyStore = keyStore;
        }

        /// <summary>
        /// Loads the key from a Base64 CSP blob, a public key or a full key pair.
        /// </summary>
        public void SetKeysFromCspBlob(string cspBlob)
        {
            CspParameters parameters = new CspParameters();
            if (keyStore == KeyStore.Machine)
                parameters.Flags = CspProviderFlags.UseMachineKeyStore;
            RSACryptoServiceProvider provider = new RSACryptoServiceProvider(parameters);
            provider.PersistKeyInCsp = false;
            provider.ImportCspBlob(Convert.FromBase64String(cspBlob));
            Clear();
            rsa = provider;
        }

        /// <summary>
        /// Adds an enveloped signature over the whole document.
        /// </summary>
        public void SignXmlDocument(ref XmlDocument doc)
        {
            SignedXml signedXml = new SignedXml(doc);
            signedXml.SigningKey = rsa;
            Reference reference = new Reference("");
            reference.AddTransform(new XmlDsigEnvelopedSignatureTransform());
            signedXml.AddReference(reference);
            signedXml.ComputeSignature();
            doc.DocumentElement.AppendChild(doc.ImportNode(signedXml.GetXml(), true));
        }

        /// <summary>
        /// True when the document's own signature, the one on its root element, is one that this
        /// key verifies.
        /// </summary>
        public bool VerifyXmlDocument(XmlDocument doc)
        {
            XmlElement signature = doc.DocumentElement["Signature", SignedXml.XmlDsigNamespaceUrl];
            if (signature == null)
                return false;
            SignedXml signedXml = new SignedXml(doc);
            signedXml.LoadXml(signature);
            return signedXml.CheckSignature(rsa);
        }

        /// <summary>
        /// Encrypts the first element of that name with a new AES key, which is itself encrypted
        /// with this RSA key.
        /// </summary>
        public void EncryptXmlElementByTagName(ref XmlDocument doc, string tagName)
        {
            XmlElement element = doc.GetElementsByTagName(tagName)[0] as XmlElement;
            if (element == null)
                throw new ArgumentException("The document has no " + tagName + " element.", "tagName");

            using (RijndaelManaged sessionKey = new RijndaelManaged())
            {
                sessionKey.KeySize = 256;
                EncryptedData encryptedData = new EncryptedData();
                encryptedData.Type = EncryptedXml.XmlEncElementUrl;
                encryptedData.EncryptionMethod = new EncryptionMethod(EncryptedXml.XmlEncAES256Url);
                encryptedData.CipherData.CipherValue = new EncryptedXml().EncryptData(Encoding.UTF8.GetBytes(element.OuterXml), sessionKey);

                EncryptedKey encryptedKey = new EncryptedKey();
                encryptedKey.CipherData = new CipherData(EncryptedXml.EncryptKey(sessionKey.Key, rsa, false));
                encryptedKey.EncryptionMethod = new EncryptionMethod(EncryptedXml.XmlEncRSA15Url);
                encryptedData.KeyInfo.AddClause(new KeyInfoEncryptedKey(encryptedKey));

                EncryptedXml.ReplaceElement(element, encryptedData, false);
            }
        }

        public void DecryptXmlDocument(ref XmlDocument doc)
        {
            DecryptXmlDocument(ref doc, true);
        }

        /// <summary>
        /// Decrypts the encrypted elements of the document with this RSA key; recursive also
        /// decrypts what the decrypted elements held encrypted.
        /// </summary>
        public void DecryptXmlDocument(ref XmlDocument doc, bool recursive)
        {
            EncryptedXml encryptedXml = new EncryptedXml(doc);
            List<XmlElement> elements;
            do
            {
                elements = doc.GetElementsByTagName("EncryptedData", EncryptedXml.XmlEncNamespaceUrl).Cast<XmlElement>().ToList();
                foreach (XmlElement element in elements)
                {
                    EncryptedData encryptedData = new EncryptedData();
                    encryptedData.LoadXml(element);
                    EncryptedKey encryptedKey = encryptedData.KeyInfo.OfType<KeyInfoEncryptedKey>().First().EncryptedKey;
                    using (RijndaelManaged sessionKey = new RijndaelManaged())
                    {
                        sessionKey.Key = EncryptedXml.DecryptKey(encryptedKey.CipherData.CipherValue, rsa, false);
                        encryptedXml.ReplaceData(element, encryptedXml.DecryptData(encryptedData, sessionKey));
                    }
                }
            }
            while (recursive && elements.Count > 0);
        }

        /// <summary>
        /// Releases the key.
        /// </summary>
        public void Clear()
        {
            if (rsa != null)
            {
                rsa.Clear();
                rsa = null;
            }
        }
    }
}
