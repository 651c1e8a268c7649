using System;
using System.Xml;
using com.garravan.Client.Licensing;
using com.garravan.Client.Utils;

namespace com.garravan.Client.Encryption
{
    /// <summary>
    /// Abstract base class for a pairs of classes used for
    /// encrypting or decrypting an XmlDocument using the
    /// RsaHelper.EncryptXmlElementByTagName or DecryptXmlDocument
    /// methods and for managing a digital signature for that
    /// document as well.
    /// </summary>
    public abstract class XmlRsaEncryptionBase
    {
        private AuthorEncryptionKey encryptionKey;
        private LicenseError lastError;
        private XmlRsaEncryptionOptions encryptionOptions;
        private XmlRsaSignatureOptions signatureOptions;
        private XmlDocument inputDoc;
        private XmlDocument outputDoc;

        /// <summary>
        /// When overridden in a derived class, performs the
        /// encryption or decryption operation and places the
        /// results into the OutputDocument property.  Returns
        /// true if no errors occurred, false otherwise.
        /// </summary>
        public abstract bool Process();

        /// <summary>
        /// Initializes the class.
        /// </summary>
        public XmlRsaEncryptionBase()
        {
            // Set the defaults
            this.encryptionOptions = XmlRsaEncryptionOptions.Default;
            this.signatureOptions = XmlRsaSignatureOptions.EncryptionDefault;
            // Error code 0 stands for "no error" until an operation fails.
            this.lastError = new LicenseError(0);
        }

        /// <summary>
        /// Creates a new instance of the class.
        /// </summary>
        /// <param name="encryptionKey">The AuthorEncryptionKey
        /// object containing the public and private RSA keys.
        /// </param>
        /// <param name="input">The input document as a string</param>
        public XmlRsaEncryptionBase(AuthorEncryptionKey encryptionKey,
            string input)
        {
            // Set the defaults
            this.encryptionOptions = XmlRsaEncryptionOptions.Default;
            this.signatureOptions = XmlRsaSignatureOptions.EncryptionDefault;
            this.lastError = new LicenseError(0);

            this.encryptionKey = encryptionKey;
            this.InputDocumentString = input;
        }

        /// <summary>
        /// Creates a new instance of the class.
        /// </summary>
        /// <param name="encryptionKey">The AuthorEncryptionKey
        /// object containing the public and private RSA keys.
        /// </param>
        /// <param name="input">The XmlDocument object containing
        /// the input document, which will remain unaffected.
        /// </param>
        public XmlRsaEncryptionBase(AuthorEncryptionKey encryptionKey,
            XmlDocument input)
        {
            // Set the defaults
            this.encryptionOptions = XmlRsaEncryptionOptions.Default;
            this.signatureOptions = XmlRsaSignatureOptions.EncryptionDefault;
            this.lastError = new LicenseError(0);

            this.encryptionKey = encryptionKey;
            this.InputDocument = input;
        }

        /// <summary>
        /// Creates a new instance of the class.
        /// </summary>
        /// <param name="encryptionKey">The AuthorEncryptionKey
        /// object containing the public and private RSA keys.
        /// </param>
        /// <param name="input">An XmlNode object whose OuterXml
        /// property is being used as the input document.</param>
        public XmlRsaEncryptionBase(AuthorEncryptionKey encryptionKey,
            XmlNode input)
        {
            // Set the defaults
            this.encryptionOptions = XmlRsaEncryptionOptions.Default;
            this.signatureOptions = XmlRsaSignatureOptions.EncryptionDefault;
            this.lastError = new LicenseError(0);

            this.encryptionKey = encryptionKey;
            this.InputDocumentString = input.OuterXml;
        }

        /// <summary>
        /// The AuthorEncryptionKey object containing the public and
        /// private RSA keys or only the public key.
        /// </summary>
        public AuthorEncryptionKey EncryptionKey
        {
            get { return this.encryptionKey; }
            set { this.encryptionKey = value; }
        }

        /// <summary>
        /// The encryption options available for encryption or
        /// decryption of the input document.
        /// </summary>
        public XmlRsaEncryptionOptions EncryptionOptions
        {
            get { return this.encryptionOptions; }
            set { this.encryptionOptions = value; }
        }

        /// <summary>
        /// Gets or sets the input document as an XmlDocument object.
        /// The input document will remain unaffected.
        /// </summary>
        public XmlDocument InputDocument
        {
            get { return this.inputDoc; }
            set { this.inputDoc = value; }
        }

        /// <summary>
        /// Gets or sets the string representation of the input
        /// document in XML format.
        /// </summary>
        public string InputDocumentString
        {
            get
            {
                if (this.inputDoc != null)
                {
                    // For an XmlDocument, InnerXml is the whole markup, including any XML
                    // declaration.
                    return this.inputDoc.InnerXml;
                }
                else
                {
                    return "";
                }
            }
            set
            {
                this.inputDoc = new XmlDocument();
                try
                {
                    // On a parse failure the error is stored as 9001 and the input becomes null.
                    // Process would then throw on InputDocument.OuterXml instead of returning
                    // false.
                    this.inputDoc.LoadXml(value);
                }
                catch (Exception e)
                {
                    this.lastError = new LicenseError(9001, e);
                    this.inputDoc = null;
                }
            }
        }

        /// <summary>
        /// The last error that occurred.
        /// </summary>
        public LicenseError LastError
        {
            get { return lastError; }
            set { lastError = value; }
        }

        /// <summary>
        /// Gets the output document as an XmlDocument object.
        /// </summary>
        public XmlDocument OutputDocument
        {
            get { return this.outputDoc; }
            set { this.outputDoc = value; }
        }

        /// <summary>
        /// Gets the string representation of the output document
        /// in XML format.
        /// </summary>
        public string OutputDocumentString
        {
            get
            {
                if (this.outputDoc != null)
                {
                    // Only this exact declaration text is removed. A declaration with other
                    // spacing or encoding stays in the output.
                    return
                        this.outputDoc.InnerXml.Replace(
                            "<?xml version=\"1.0\" encoding=\"utf-8\"?>", "");
                }
                else
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// The digital signature options available when encrypting
        /// or decrypting the input document.
        /// </summary>
        public XmlRsaSignatureOptions SignatureOptions
        {
            get { return this.signatureOptions; }
            set { this.signatureOptions = value; }
        }

        /// <summary>
        /// Indicates if the client wants an encrypted result.
        /// </summary>
        public virtual bool UseEncryption
        {
            get
            {
                // EncryptionOptions is treated as flags. Either key flag is enough to count as
                // encrypting.
                if ((EncryptionOptions & XmlRsaEncryptionOptions.UseClientKey) != 0 ||
                    (EncryptionOptions & XmlRsaEncryptionOptions.UseServerKey) != 0)
                    return true;
                return false;
            }
        }

        /// <summary>
        /// Indicates if the client wants a result with a digital signature.
        /// </summary>
        public virtual bool UseSignatures
        {
            get
            {
                if (SignatureOptions != XmlRsaSignatureOptions.OmitSignature)
                    return true;
                return false;
            }
        }
    }

    /// <summary>
    /// Encryption class used for decrypting an XmlDocument using the
    /// RsaHelper.DecryptXmlDocument method and for verifying a digital
    /// signature in that document using the RsaHelper.VerifyXmlDocument
    /// method.
    /// </summary>
    public class XmlRsaDecryption : XmlRsaEncryptionBase
    {
        private bool recursive;
        private bool verifyWithBothKeys;

        /// <summary>
        /// Initializes the class.
        /// </summary>
        public XmlRsaDecryption()
        {
            this.recursive = true;
        }

        /// <summary>
        /// Creates a new instance of the class.
        /// </summary>
        /// <param name="encryptionKey">The AuthorEncryptionKey
        /// object containing the public and private RSA keys.
        /// </param>
        /// <param name="input">The input document as a string</param>
        public XmlRsaDecryption(AuthorEncryptionKey encryptionKey,
            string input)
            : base(encryptionKey, input)
        {
            this.recursive = true;

            // Set the defaults
            this.SignatureOptions = XmlRsaSignatureOptions.DecryptionDefault;
        }

        /// <summary>
        /// Creates a new instance of the class.
        /// </summary>
        /// <param name="encryptionKey">The AuthorEncryptionKey
        /// object containing the public and private RSA keys.
        /// </param>
        /// <param name="input">The XmlDocument object containing
        /// the input document, which will remain unaffected.
        /// </param>
        public XmlRsaDecryption(AuthorEncryptionKey encryptionKey,
            XmlDocument input)
            : base(encryptionKey, input)
        {
            this.recursive = true;

            // Set the defaults
            this.SignatureOptions = XmlRsaSignatureOptions.DecryptionDefault;
        }

        /// <summary>
        /// Creates a new instance of the class.
        /// </summary>
        /// <param name="encryptionKey">The AuthorEncryptionKey
        /// object containing the public and private RSA keys.
        /// </param>
        /// <param name="input">An XmlNode object whose OuterXml
        /// property is being used as the input document.</param>
        public XmlRsaDecryption(AuthorEncryptionKey encryptionKey,
            XmlNode input)
            : base(encryptionKey, input)
        {
            this.recursive = true;

            // Set the defaults
            this.SignatureOptions = XmlRsaSignatureOptions.DecryptionDefault;
        }

        private bool DecryptDocument(ref XmlDocument doc)
        {
            if (this.EncryptionOptions == XmlRsaEncryptionOptions.OmitEncryption)
            {
                // Document was not encrypted
                return true;
            }

            // Get the correct key to use
            RsaHelper rsaKey;
            // These are exact comparisons, so combined flag values fall through to the server
            // keys. Default and UseClientKey decrypt with the client keys, which mirrors
            // EncryptDocument choosing the server keys for Default and UseServerKey.
            if (this.EncryptionOptions == XmlRsaEncryptionOptions.Default ||
                this.EncryptionOptions == XmlRsaEncryptionOptions.UseClientKey)
            {
                // Use the client key
                rsaKey = this.EncryptionKey.GetClientKey();
            }
            else
            {
                // Use the server key
                rsaKey = this.EncryptionKey.GetServerKey();
            }

            try
            {
                // Decrypt the document
                rsaKey.DecryptXmlDocument(ref doc, this.Recursive);

                // Done
                return true;
            }
            catch (Exception e)
            {
                this.LastError = new LicenseError(9006, e);
                return false;
            }
        }

        private bool VerifySignature(ref XmlDocument doc)
        {
            if (this.SignatureOptions == XmlRsaSignatureOptions.OmitSignature)
            {
                return true;
            }

            // Get the correct key to use
            RsaHelper rsaKey;
            // Only EncryptionDefault selects the client keys. Every other non-omitted option uses
            // the server keys.
            if (this.SignatureOptions == XmlRsaSignatureOptions.EncryptionDefault)
            {
                // Use the client key
                rsaKey = this.EncryptionKey.GetClientKey();
            }
            else
            {
                // Use the server key
                rsaKey = this.EncryptionKey.GetServerKey();
            }

            try
            {
                if (this.VerifyWithBothKeys)
                {
                    // A fresh copy is taken before the first attempt, so the second key checks the
                    // document as loaded rather than whatever the first call left in doc.
                    XmlDocument roundTrip = new XmlDocument();
                    roundTrip.LoadXml(doc.OuterXml);

                    if (!this.EncryptionKey.GetClientKey().VerifyXmlDocument(doc))
                    {
                        // try it with the other key
                        doc = roundTrip;
                        if (!this.EncryptionKey.GetServerKey().VerifyXmlDocument(doc))
                        {
                            // signature didn't verify
                            this.LastError = new LicenseError(9005);
                            return false;
                        }
                    }
                }
                else
                {
                    // Verify the document
                    if (!rsaKey.VerifyXmlDocument(doc))
                    {
                        // signature didn't verify
                        this.LastError = new LicenseError(9005);
                        return false;
                    }
                }
            }
            catch (Exception e)
            {
                this.LastError = new LicenseError(9005, e);
                return false;
            }

            // Done
            return true;
        }

        /// <summary>
        /// Decrypts the InputDocument if necessary and verifies
        /// the digital signature in the document if the SignatureOptions
        /// property is not set to OmitSignature.
        /// </summary>
        public override bool Process()
        {
            // Initialize the working document copy
            XmlDocument doc = new XmlDocument();
            // Works on a copy, so InputDocument is not altered by decryption.
            doc.LoadXml(this.InputDocument.OuterXml);

            // Decrypt phase
            if (!DecryptDocument(ref doc))
                return false;

            // Signature verification phase
            if (!VerifySignature(ref doc))
                return false;

            // Set the output document to the results
            this.OutputDocument = doc;

            // Done
            return true;
        }

        /// <summary>
        /// Whether or not to perform a recursive decryption
        /// on the input document.  This is an advanced feature.
        /// </summary>
        public bool Recursive
        {
            get { return this.recursive; }
            set { this.recursive = value; }
        }

        /// <summary>
        /// Whether or not to fall back to the other key in the event
        /// that signature verification fails with the specified key.
        /// </summary>
        public bool VerifyWithBothKeys
        {
            get { return this.verifyWithBothKeys; }
            set { this.verifyWithBothKeys = value; }
        }
    }

    /// <summary>
    /// Encryption class used for encrypting an XmlDocument using the
    /// RsaHelper.EncryptXmlElementByTagName method and for applying
    /// a digital signature to that document using the
    /// RsaHelper.SignXmlDocument method.
    /// </summary>
    public class XmlRsaEncryption : XmlRsaEncryptionBase
    {
        /// <summary>
        /// Initializes the class.
        /// </summary>
        public XmlRsaEncryption()
        {
        }

        /// <summary>
        /// Creates a new instance of the class.
        /// </summary>
        /// <param name="encryptionKey">The AuthorEncryptionKey
        /// object containing the public and private RSA keys.
        /// </param>
        /// <param name="input">The input document as a string</param>
        public XmlRsaEncryption(AuthorEncryptionKey encryptionKey,
            string input)
            : base(encryptionKey, input)
        {
            // Set the defaults
            this.SignatureOptions = XmlRsaSignatureOptions.EncryptionDefault;
        }

        /// <summary>
        /// Creates a new instance of the class.
        /// </summary>
        /// <param name="encryptionKey">The AuthorEncryptionKey
        /// object containing the public and private RSA keys.
        /// </param>
        /// <param name="input">The XmlDocument object containing
        /// the input document, which will remain unaffected.
        /// </param>
        public XmlRsaEncryption(AuthorEncryptionKey encryptionKey,
            XmlDocument input)
            : base(encryptionKey, input)
        {
            // Set the defaults
            this.SignatureOptions = XmlRsaSignatureOptions.EncryptionDefault;
        }

        /// <summary>
        /// Creates a new instance of the class.
        /// </summary>
        /// <param name="encryptionKey">The AuthorEncryptionKey
        /// object containing the public and private RSA keys.
        /// </param>
        /// <param name="input">An XmlNode object whose OuterXml
        /// property is being used as the input document.</param>
        public XmlRsaEncryption(AuthorEncryptionKey encryptionKey,
            XmlNode input)
            : base(encryptionKey, input)
        {
            // Set the defaults
            this.SignatureOptions = XmlRsaSignatureOptions.EncryptionDefault;
        }

        private bool EncryptDocument(ref XmlDocument doc)
        {
            if (this.EncryptionOptions == XmlRsaEncryptionOptions.OmitEncryption)
            {
                // Nothing to do here
                return true;
            }

            // Get the correct key to use
            RsaHelper rsaKey;
            // Exact comparisons again. Any other non-omitted value, including combined flags,
            // encrypts with the client keys.
            if (this.EncryptionOptions == XmlRsaEncryptionOptions.Default ||
                this.EncryptionOptions == XmlRsaEncryptionOptions.UseServerKey)
            {
                // Use the server key
                rsaKey = this.EncryptionKey.GetServerKey();
            }
            else
            {
                // Use the client key
                rsaKey = this.EncryptionKey.GetClientKey();
            }

            try
            {
                // Encrypt the PrivateData element in the source document
                rsaKey.EncryptXmlElementByTagName(ref doc, "PrivateData");

                if (Platform.FileBased)
                {
                    // we must remove the keys themselves because of the way that
                    // ProtectionPLUS computes certain values
                    XmlNodeList keyInfoNodes = doc.DocumentElement.GetElementsByTagName("KeyInfo");
                    XmlNode keyInfoNode = null;

                    // Only the first KeyInfo element found is removed.
                    if (keyInfoNodes.Count > 0)
                        keyInfoNode = keyInfoNodes[0];

                    if (keyInfoNode != null &&
                        keyInfoNode.ParentNode != null)
                        keyInfoNode.ParentNode.RemoveChild(keyInfoNode);
                }

                return true;
            }
            catch (Exception e)
            {
                this.LastError = new LicenseError(9006, e);
                return false;
            }
        }

        private bool SignDocument(ref XmlDocument doc)
        {
            Boolean success = false;

            if (this.SignatureOptions == XmlRsaSignatureOptions.OmitSignature)
            {
                return true;
            }

            // Sign the document now.
            try
            {
                // DecryptionDefault signs with the server keys. Any other non-omitted option signs
                // with the client keys.
                if (this.SignatureOptions == XmlRsaSignatureOptions.DecryptionDefault)
                {
                    this.EncryptionKey.GetServerKey().SignXmlDocument(ref doc);
                    return true;
                }
                else
                {
                    this.EncryptionKey.GetClientKey().SignXmlDocument(ref doc);
                    return true;
                }
            }
            catch (Exception e)
            {
                this.LastError = new LicenseError(9007, e);
                success = false;
            }

            return success;
        }

        /// <summary>
        /// Encrypts the InputDocument if necessary and sets a digital
        /// signature in the document if the SignatureOptions property
        /// is not set to OmitSignature.
        /// </summary>
        public override bool Process()
        {
            // Initialize the working document copy
            XmlDocument doc = new XmlDocument();
            // InnerXml of a document is its full markup, so the working copy matches the input.
            // The input itself is left unchanged.
            doc.LoadXml(this.InputDocument.InnerXml);

            // Signature phase - this must be done first this time because
            // we are going to encrypt the PrivateData field
            if (!SignDocument(ref doc))
                return false;

            if (!EncryptDocument(ref doc))
                return false;

            // Set the output document to the results
            this.OutputDocument = doc;

            // Done
            return true;
        }
    }
}
