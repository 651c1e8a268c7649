using System;
using System.Web;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml;

using com.garravan.Client.Licensing;
using com.garravan.Client.Licensing.Network;
using com.garravan.Client.Utils;

namespace com.garravan.Client.WebService.XmlNetworkFloatingService
{
	/// <summary>
	/// Represents the NetworkFloatingServiceCall and provides all of the properties and methods
	/// that are shared by all calls.
	/// </summary>
	public abstract class NetworkFloatingServiceCall : WebServiceCall
	{
		#region Enum

        /// <summary>
        /// Each member's name is passed as text to the base constructor through
        /// callType.ToString(), so renaming a member changes that value as well as the enum.
        /// </summary>
        public enum NetworkFloatingServiceCallType
        {
            OpenSession,
            PollSession,
            CloseSession,
            CheckinSession,
            CheckoutSession
        }

		#endregion

		#region Fields (8) 

        private decimal requestedCheckoutDuration;
        private int licenseId;
        private NetworkFloatingServiceCallType callType;
        private String password;
        private String sessionId;
        private XmlDocument activationData;
        private XmlDocument certificateDocument;
        private String certificatePath;

		#endregion Fields 

		#region Constructors (1) 

		/// <summary>
		/// Initializes a new instance of the <see cref="NetworkFloatingServiceCall"/> class.
		/// </summary>
		/// <param name="callType">Type of the call.</param>
		/// <param name="client">Pre-configured SOAP proxy client.</param>
		/// <param name="encryptionKey">Encryption key object, corresponding to an EncryptionKeyID value
		/// issued by GarraVan.</param>
        public NetworkFloatingServiceCall( NetworkFloatingServiceCallType callType, SoapHttpClientProtocol client,
            AuthorEncryptionKey encryptionKey )
            : base( "XmlNetworkFloatingService", callType.ToString(), client, encryptionKey )
		{
            // The string fields start as "" rather than null, so that the checks in
            // GeneratePlainTextRequest and the XML elements built there see an empty value.
            // licenseId keeps its default of 0, which OpenSession treats as missing.
            this.callType = callType;
            this.password = "";
            this.sessionId = "";
            this.certificatePath = "";
		}
		#endregion Constructors 

		#region Properties (8) 

		/// <summary>
		/// Gets or sets the activation data.
		/// </summary>
		/// <value>The activation data.</value>
        public XmlDocument ActivationData
        {
            // When this is non-null, it is copied into the PrivateData element of every request
            // built by this instance.
            get { return activationData; }
            set { activationData = value; }
        }

        /// <summary>
        /// Gets the certificate.
        /// </summary>
        /// <value>The certificate.</value>
        public NetworkSessionCertificate Certificate
        {
            get {
                // Each read builds a new NetworkSessionCertificate from the current
                // CertificateDocument. Before ProcessResponse has run, that document is still
                // null.
                return new NetworkSessionCertificate( EncryptionKey, CertificateDocument, UseEncryption, true ); }
        }

        /// <summary>
        /// Gets the certificate document.
        /// </summary>
        /// <value>The certificate document.</value>
        public XmlDocument CertificateDocument
        {
            // This is null until ProcessResponse has run on this instance.
            get { return certificateDocument; }
        }

        /// <summary>
        /// Gets or sets the certificate path.
        /// </summary>
        /// <value>The certificate path.</value>
        public String CertificatePath
        {
            // This is sent only by CheckoutSession and PollSession.
            get { return certificatePath; }
            set { certificatePath = value; }
        }

        /// <summary>
        /// Gets or sets the license identifier.
        /// </summary>
        /// <value>The license identifier.</value>
        public int LicenseID
        {
            // For OpenSession, a LicenseID of 0 is treated as not supplied and the request is
            // rejected.
            get { return licenseId; }
            set { licenseId = value; }
        }

        /// <summary>
        /// Gets or sets the password.
        /// </summary>
        /// <value>The password.</value>
        public String Password
        {
            // This is required only for OpenSession. Other call types do not send it.
            get { return password; }
            set { password = value; }
        }

        /// <summary>
        /// Gets or sets the requested checkout duration.
        /// </summary>
        /// <value>The requested checkout duration.</value>
        public decimal RequestedCheckoutDuration
        {
            // This is sent only by CheckoutSession, and no range check is applied to it before it
            // is sent.
            get { return requestedCheckoutDuration; }
            set { requestedCheckoutDuration = value; }
        }

        /// <summary>
        /// Gets or sets the session id.
        /// </summary>
        /// <value>The session id.</value>
        public String SessionID
        {
            // This is required by every call type except OpenSession, which sends LicenseID and
            // Password in its place.
            get { return sessionId; }
            set { sessionId = value; }
        }

		#endregion Properties 

        #region Methods (2) 

        #region Public Methods (2) 

		/// <summary>
		/// Generates the plain text request string that will be encrypted and sent to GarraVan.
		/// </summary>
		/// <returns>The request document formatted as a string.</returns>
        public override String GeneratePlainTextRequest()
        {
            // Each call type has its own required inputs. Every call except OpenSession needs a
            // SessionID. OpenSession needs a non-zero LicenseID and a non-empty Password. Because
            // the constructor starts both strings as "", a value that was never set fails the same
            // way as null.
            if ( ( callType != NetworkFloatingServiceCallType.OpenSession &&
                String.IsNullOrEmpty( this.SessionID ) ) ||
                ( callType == NetworkFloatingServiceCallType.OpenSession &&
                ( this.LicenseID == 0 || String.IsNullOrEmpty( this.Password ) ) ) )
            {
                LastError = new LicenseError( 9001 );

                // A failed check does not throw. The caller gets an empty string and must read
                // LastError, which holds the same code the catch block below uses.
                return "";
            }

            // Any exception while building the request is turned into the same result as a failed
            // check: LastError gets code 9001 with the exception attached, and the method returns
            // an empty string.
            try
            {
                // All five call types use the same root element, and only the PrivateData contents
                // differ between them.
                XmlDocument doc = XmlHelper.CreateDocument( "GetNetworkSession" );

                // EncryptionKeyID is added directly under the root, before and outside
                // PrivateData. All other request values go inside PrivateData.
                XmlHelper.AddNewElement( ref doc, "EncryptionKeyID", EncryptionKey.EncryptionKeyID );

                XmlElement privateDataTag = doc.CreateElement( "PrivateData" );

                doc.DocumentElement.AppendChild( privateDataTag );

                // The "s" format gives a sortable local-style pattern with no offset and no
                // fractions of a second, so "Z" is appended by hand to mark UTC. For example,
                // 14:05:09.873 UTC is written with the time part "T14:05:09Z".
                XmlHelper.AddNewElement( ref doc, ref privateDataTag, "ClientDateTime",
                    DateTime.Now.ToUniversalTime().ToString( "s" ) + "Z" );

                // OpenSession identifies the licence by id and password. Later calls identify it
                // by the session id alone.
                if ( callType == NetworkFloatingServiceCallType.OpenSession )
                {
                    XmlHelper.AddNewElement( ref doc, ref privateDataTag, "LicenseID", this.LicenseID );
                    XmlHelper.AddNewElement( ref doc, ref privateDataTag, "Password", this.Password );
                }
                else
                {
                    XmlHelper.AddNewElement( ref doc, ref privateDataTag, "SessionID", this.SessionID );

                    // Only CheckoutSession sends a duration. The value is sent as set, and it is 0
                    // if it was never assigned.
                    if ( callType == NetworkFloatingServiceCallType.CheckoutSession )
                    {
                        XmlHelper.AddNewElement( ref doc, ref privateDataTag, "RequestedCheckoutDuration",
                            this.RequestedCheckoutDuration );
                    }

                    // CheckoutSession and PollSession always include CertificatePath. When none
                    // was set, it goes out as an empty element because the field starts as "".
                    // CheckinSession and CloseSession send only the SessionID.
                    if ( callType == NetworkFloatingServiceCallType.CheckoutSession ||
                        callType == NetworkFloatingServiceCallType.PollSession )
                    {
                        XmlHelper.AddNewElement( ref doc, ref privateDataTag, "CertificatePath",
                            this.CertificatePath );
                    }
                }

                // Activation data is optional and works with any call type. When present, it is
                // imported into PrivateData after all the other elements.
                if ( this.ActivationData != null )
                {
                    XmlHelper.ImportDocument( ref doc, ref privateDataTag, this.ActivationData );
                }

                return doc.InnerXml;
            }
            catch ( Exception ex )
            {
                LastError = new LicenseError( 9001, ex );
            }

            return "";
        }

		/// <summary>
		/// Processes the response.
		/// </summary>
		/// <param name="response">The response, which is a decrypted node that should contain a
		/// full valid response document.</param>
		/// <returns>True on success, false on error.</returns>
        public override bool ProcessResponse( ref XmlNode response )
        {
            // The response is copied into a fresh document before the base class processes it.
            // CertificateDocument therefore holds this response even when base.ProcessResponse
            // returns false, and it replaces any earlier one. A null response throws here, before
            // the base call runs.
            certificateDocument = new XmlDocument();
            certificateDocument.LoadXml( response.OuterXml );

            return base.ProcessResponse( ref response );
        }

        #endregion Methods 

        #endregion Methods 
	}

	/// <summary>
	/// Represents an CheckinSession.
	/// </summary>
	public class CheckinSession : NetworkFloatingServiceCall
	{
		#region Constructors (4) 

		/// <summary>
		/// Initializes a new instance of the <see cref="CheckinSession"/> class.
		/// </summary>
		/// <param name="encryptionKey">Encryption key object, corresponding to an EncryptionKeyID value
		/// issued by GarraVan.</param>
		public CheckinSession( AuthorEncryptionKey encryptionKey )
            : base( NetworkFloatingServiceCallType.CheckinSession, new XmlNetworkFloatingService(), encryptionKey )
        { }

		/// <summary>
		/// Initializes a new instance of the <see cref="CheckinSession"/> class.
		/// </summary>
		/// <param name="client">Pre-configured SOAP proxy client.</param>
		/// <param name="encryptionKey">Encryption key object, corresponding to an EncryptionKeyID value
		/// issued by GarraVan.</param>
        public CheckinSession( XmlNetworkFloatingService client, AuthorEncryptionKey encryptionKey )
            : base( NetworkFloatingServiceCallType.CheckinSession, client, encryptionKey )
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="CheckinSession"/> class.
        /// </summary>
		[Obsolete( "This constructor is being phased-out for added security.  Please use an overload which accepts an " +
			"AuthorEncryptionKey object instead." )]
        public CheckinSession( String encryptionKeyId, String clientKey, String serverKey )
            : base( NetworkFloatingServiceCallType.CheckinSession, new XmlNetworkFloatingService(),
				new AuthorEncryptionKey( encryptionKeyId, clientKey, serverKey ) )
        { }

		/// <summary>
		/// Initializes a new instance of the <see cref="CheckinSession"/> class.
		/// </summary>
		[Obsolete( "This constructor is being phased-out for added security.  Please use an overload which accepts an " +
			"AuthorEncryptionKey object instead." )]
        public CheckinSession( XmlNetworkFloatingService client, String encryptionKeyId, String clientKey, String serverKey )
            : base( NetworkFloatingServiceCallType.CheckinSession, client,
				new AuthorEncryptionKey( encryptionKeyId, clientKey, serverKey ) )
        { }
		#endregion Constructors 
	}

	/// <summary>
	/// Represents an CheckoutSession.
	/// </summary>
	public class CheckoutSession : NetworkFloatingServiceCall
	{
		#region Constructors (4) 

		/// <summary>
		/// Initializes a new instance of the <see cref="CheckoutSession"/> class.
		/// </summary>
		/// <param name="encryptionKey">Encryption key object, corresponding to an EncryptionKeyID value
		/// issued by GarraVan.</param>
		public CheckoutSession( AuthorEncryptionKey encryptionKey )
            : base( NetworkFloatingServiceCallType.CheckoutSession, new XmlNetworkFloatingService(), encryptionKey )
        { }

		/// <summary>
		/// Initializes a new instance of the <see cref="CheckoutSession"/> class.
		/// </summary>
		/// <param name="client">Pre-configured SOAP proxy client.</param>
		/// <param name="encryptionKey">Encryption key object, corresponding to an EncryptionKeyID value
		/// issued by GarraVan.</param>
        public CheckoutSession( XmlNetworkFloatingService client, AuthorEncryptionKey encryptionKey )
            : base( NetworkFloatingServiceCallType.CheckoutSession, client, encryptionKey )
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="CheckoutSession"/> class.
        /// </summary>
		[Obsolete( "This constructor is being phased-out for added security.  Please use an overload which accepts an " +
			"AuthorEncryptionKey object instead." )]
        public CheckoutSession( String encryptionKeyId, String clientKey,
            String serverKey )
            : base( NetworkFloatingServiceCallType.CheckoutSession, new XmlNetworkFloatingService(),
				new AuthorEncryptionKey( encryptionKeyId, clientKey, serverKey ) )
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="CheckoutSession"/> class.
        /// </summary>
		[Obsolete( "This constructor is being phased-out for added security.  Please use an overload which accepts an " +
			"AuthorEncryptionKey object instead." )]
        public CheckoutSession( XmlNetworkFloatingService client, String encryptionKeyId,
            String clientKey, String serverKey )
            : base( NetworkFloatingServiceCallType.CheckoutSession, client,
				new AuthorEncryptionKey( encryptionKeyId, clientKey, serverKey ) )
        { }
		#endregion Constructors 
	}

	/// <summary>
	/// Represents an CloseSession.
	/// </summary>
	public class CloseSession : NetworkFloatingServiceCall
	{
		#region Constructors (4) 

		/// <summary>
		/// Initializes a new instance of the <see cref="CloseSession"/> class.
		/// </summary>
		/// <param name="encryptionKey">Encryption key object, corresponding to an EncryptionKeyID value
		/// issued by GarraVan.</param>
		public CloseSession( AuthorEncryptionKey encryptionKey )
            : base( NetworkFloatingServiceCallType.CloseSession, new XmlNetworkFloatingService(), encryptionKey )
        { }

		/// <summary>
		/// Initializes a new instance of the <see cref="CloseSession"/> class.
		/// </summary>
		/// <param name="client">Pre-configured SOAP proxy client.</param>
		/// <param name="encryptionKey">Encryption key object, corresponding to an EncryptionKeyID value
		/// issued by GarraVan.</param>
        public CloseSession( XmlNetworkFloatingService client, AuthorEncryptionKey encryptionKey )
            : base( NetworkFloatingServiceCallType.CloseSession, client, encryptionKey )
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="CloseSession"/> class.
        /// </summary>
		[Obsolete( "This constructor is being phased-out for added security.  Please use an overload which accepts an " +
			"AuthorEncryptionKey object instead." )]
        public CloseSession( String encryptionKeyId, String clientKey, String serverKey )
            : base( NetworkFloatingServiceCallType.CloseSession, new XmlNetworkFloatingService(),
				new AuthorEncryptionKey( encryptionKeyId, clientKey, serverKey ) )
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="CloseSession"/> class.
        /// </summary>
		[Obsolete( "This constructor is being phased-out for added security.  Please use an overload which accepts an " +
			"AuthorEncryptionKey object instead." )]
        public CloseSession( XmlNetworkFloatingService client, String encryptionKeyId,
            String clientKey, String serverKey )
            : base( NetworkFloatingServiceCallType.CloseSession, client, new AuthorEncryptionKey( encryptionKeyId, clientKey,
				serverKey ) )
        { }
		#endregion Constructors 
	}

	/// <summary>
	/// Represents an OpenSession.
	/// </summary>
	public class OpenSession : NetworkFloatingServiceCall
	{
		#region Constructors (4) 

		/// <summary>
		/// Initializes a new instance of the <see cref="OpenSession"/> class.
		/// </summary>
		/// <param name="encryptionKey">Encryption key object, corresponding to an EncryptionKeyID value
		/// issued by GarraVan.</param>
		public OpenSession( AuthorEncryptionKey encryptionKey )
            : base( NetworkFloatingServiceCallType.OpenSession, new XmlNetworkFloatingService(), encryptionKey )
        { }

		/// <summary>
		/// Initializes a new instance of the <see cref="OpenSession"/> class.
		/// </summary>
		/// <param name="client">Pre-configured SOAP proxy client.</param>
		/// <param name="encryptionKey">Encryption key object, corresponding to an EncryptionKeyID value
		/// issued by GarraVan.</param>
        public OpenSession( XmlNetworkFloatingService client, AuthorEncryptionKey encryptionKey )
            : base( NetworkFloatingServiceCallType.OpenSession, client, encryptionKey )
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="OpenSession"/> class.
        /// </summary>
		[Obsolete( "This constructor is being phased-out for added security.  Please use an overload which accepts an " +
			"AuthorEncryptionKey object instead." )]
        public OpenSession( String encryptionKeyId, String clientKey, String serverKey )
            : base( NetworkFloatingServiceCallType.OpenSession, new XmlNetworkFloatingService(),
				new AuthorEncryptionKey( encryptionKeyId, clientKey, serverKey ) )
        { }

		/// <summary>
		/// Initializes a new instance of the <see cref="OpenSession"/> class.
		/// </summary>
		[Obsolete( "This constructor is being phased-out for added security.  Please use an overload which accepts an " +
			"AuthorEncryptionKey object instead." )]
        public OpenSession( XmlNetworkFloatingService client, String encryptionKeyId,
            String clientKey, String serverKey )
            : base( NetworkFloatingServiceCallType.OpenSession, client, new AuthorEncryptionKey( encryptionKeyId, clientKey,
				serverKey ) )
        { }
		#endregion Constructors 
	}

	/// <summary>
	/// Represents an PollSession.
	/// </summary>
	public class PollSession : NetworkFloatingServiceCall
	{
		#region Constructors (4) 

		/// <summary>
		/// Initializes a new instance of the <see cref="PollSession"/> class.
		/// </summary>
		/// <param name="encryptionKey">Encryption key object, corresponding to an EncryptionKeyID value
		/// issued by GarraVan.</param>
		public PollSession( AuthorEncryptionKey encryptionKey )
            : base( NetworkFloatingServiceCallType.PollSession, new XmlNetworkFloatingService(), encryptionKey )
        { }

		/// <summary>
		/// Initializes a new instance of the <see cref="PollSession"/> class.
		/// </summary>
		/// <param name="client">Pre-configured SOAP proxy client.</param>
		/// <param name="encryptionKey">Encryption key object, corresponding to an EncryptionKeyID value
		/// issued by GarraVan.</param>
        public PollSession( XmlNetworkFloatingService client, AuthorEncryptionKey encryptionKey )
            : base( NetworkFloatingServiceCallType.PollSession, client, encryptionKey )
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="PollSession"/> class.
        /// </summary>
		[Obsolete( "This constructor is being phased-out for added security.  Please use an overload which accepts an " +
			"AuthorEncryptionKey object instead." )]
        public PollSession( String encryptionKeyId, String clientKey, String serverKey )
            : base( NetworkFloatingServiceCallType.PollSession, new XmlNetworkFloatingService(),
				new AuthorEncryptionKey( encryptionKeyId, clientKey, serverKey ) )
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="PollSession"/> class.
        /// </summary>
		[Obsolete( "This constructor is being phased-out for added security.  Please use an overload which accepts an " +
			"AuthorEncryptionKey object instead." )]
        public PollSession( XmlNetworkFloatingService client, String encryptionKeyId, String clientKey, String serverKey )
            : base( NetworkFloatingServiceCallType.PollSession, client,
				new AuthorEncryptionKey( encryptionKeyId, clientKey, serverKey ) )
        { }
		#endregion Constructors 
	}
} // com.garravan.Client.WebService.XmlNetworkFloatingService
