using System;
using System.Web.Services.Protocols;
using System.Xml;
using com.garravan.Client.Licensing;
using com.garravan.Client.Utils;
using com.garravan.Client.WebService;


namespace com.garravan.Client.WebService.XmlActivationService
{
	/// <summary>
	/// Used to communicate with the ActivateInstallationLicenseFile method in the XmlActivationService XML web service.
	/// </summary>
	public class ActivateInstallationLicenseFile : WebServiceCall
	{
		#region MEMBER VARIABLES

		/// <summary>
        /// Member variable for the <see cref="RequireRegistration"/> property.
		/// </summary>
		private bool requireRegistration;
		/// <summary>
        /// Member variable for the <see cref="LicenseID"/> property.
		/// </summary>
		private int licenseId;
		/// <summary>
        /// Member variable for the <see cref="ProductID"/> property.
		/// </summary>
		private int productId;
		/// <summary>
        /// Member variable for the <see cref="ProdOptionID"/> property.
		/// </summary>
		private int prodOptionId;
		/// <summary>
        /// Member variable for the <see cref="UserCode1"/> property.
		/// </summary>
		private int userCode1 = 1000;
		/// <summary>
        /// Member variable for the <see cref="UserCode2"/> property.
		/// </summary>
		private int userCode2 = 1000;
		/// <summary>
        /// Member variable for the <see cref="RegistrationKey1"/> property.
		/// </summary>
		private int registrationKey1;
		/// <summary>
        /// Member variable for the <see cref="RegistrationKey2"/> property.
		/// </summary>
		private int registrationKey2;
		/// <summary>
        /// Member variable for the <see cref="Password"/> property.
		/// </summary>
		private string password = "";
		/// <summary>
        /// Member variable for the <see cref="SerialNumber"/> property.
		/// </summary>
		private string serialNumber = "";
		/// <summary>
        /// Member variable for the <see cref="InstallationName"/> property.
		/// </summary>
		private string installationName = "";
		/// <summary>
        /// Member variable for the <see cref="InstallationID"/> property.
		/// </summary>
		private string installationId = "";
		/// <summary>
        /// Member variable for the <see cref="ProductVersion"/> property.
		/// </summary>
		private string productVersion = "";
		/// <summary>
        /// Member variable for the <see cref="LicenseFileContents"/> property.
		/// </summary>
		private string licenseFileContents = "";
		/// <summary>
        /// Member variable for the <see cref="ActivationData"/> property.
		/// </summary>
		private XmlDocument activationData;

		#endregion

		#region CONSTRUCTORS

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="encryptionKey">The AuthorEncryptionKey object to use for encryption.</param>
		public ActivateInstallationLicenseFile( AuthorEncryptionKey encryptionKey )
			: base( "XmlActivationService", "ActivateInstallationLicenseFile", new XmlActivationService(), encryptionKey )
		{
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="client">The SoapHttpClientProtocol-derived object to use when making the web service calls.</param>
		/// <param name="encryptionKey">The AuthorEncryptionKey object to use for encryption.</param>
		public ActivateInstallationLicenseFile( XmlActivationService client, AuthorEncryptionKey encryptionKey )
			: base( "XmlActivationService", "ActivateInstallationLicenseFile", client, encryptionKey )
		{
		}


        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="encryptionKeyId">The encryption-key ID from the Customer or Sales Portal.</param>
        /// <param name="clientKey">The encryption/decryption key to protect information created in the client application.</param>
        /// <param name="serverKey">The encryption key to protect server communications with the client application.</param>
		[Obsolete( "This constructor is being phased-out for added security.  Use an overload which accepts an AuthorEncryptionKey object instead." )]
		public ActivateInstallationLicenseFile( string encryptionKeyId, string clientKey, string serverKey )
			: base( "XmlActivationService", "ActivateInstallationLicenseFile", new XmlActivationService(), new AuthorEncryptionKey( encryptionKeyId, clientKey, serverKey ) )
		{
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="client">The SoapHttpClientProtocol-derived object to use when making the web service calls.</param>
        /// <param name="encryptionKeyId">The encryption-key ID from the Customer or Sales Portal.</param>
        /// <param name="clientKey">The encryption/decryption key to protect information created in the client application.</param>
        /// <param name="serverKey">The encryption key to protect server communications with the client application.</param>
		[Obsolete( "This constructor is being phased-out for added security.  Use an overload which accepts an AuthorEncryptionKey object instead." )]
		public ActivateInstallationLicenseFile( XmlActivationService client, string encryptionKeyId, string clientKey, string serverKey )
			: base( "XmlActivationService", "ActivateInstallationLicenseFile", client, new AuthorEncryptionKey( encryptionKeyId, clientKey, serverKey ) )
		{
		}

		#endregion

		#region PUBLIC PROPERTIES

		/// <summary>
		/// The ActivationData element of the document used to generate the Request
		/// document when GeneratePlainTextRequest is called.
		/// </summary>
		public XmlDocument ActivationData
		{
			get
			{
				return activationData;
			}

			set
			{
				activationData = value;
			}
		}


		/// <summary>
		/// The installation ID retrieved from the server during the call to CallWebService.
		/// </summary>
		public string InstallationID
		{
			get
			{
				return installationId;
			}

			set
			{
				installationId = value;
			}
		}


		/// <summary>
		/// The installation name used to generate the Request document when GeneratePlainTextRequest is called.
		/// </summary>
		public string InstallationName
		{
			get
			{
				return installationName;
			}

			set
			{
				installationName = value;
			}
		}


		/// <summary>
		/// The license file contents retrieved from the server during the call to CallWebService.
		/// </summary>
		public string LicenseFileContents
		{
			get
			{
				return licenseFileContents;
			}

			set
			{
				licenseFileContents = value;
			}
		}


		/// <summary>
		/// The license ID used to generate the Request document when GeneratePlainTextRequest is called.
		/// </summary>
		public int LicenseID
		{
			get
			{
				return licenseId;
			}

			set
			{
				licenseId = value;
			}
		}


		/// <summary>
		/// The license password used to generate the Request document when GeneratePlainTextRequest is called.
		/// </summary>
		public string Password
		{
			get
			{
				return password;
			}

			set
			{
				password = value;
			}
		}


		/// <summary>
		/// The combined product option ID used to generate the Request document when GeneratePlainTextRequest is called.
		/// </summary>
		public int ProdOptionID
		{
			get
			{
				return prodOptionId;
			}

			set
			{
				prodOptionId = value;
			}
		}


		/// <summary>
		/// The product ID used to generate the Request document when GeneratePlainTextRequest is called.
		/// </summary>
		public int ProductID
		{
			get
			{
				return productId;
			}

			set
			{
				productId = value;
			}
		}


		/// <summary>
		/// The product version in string format used to generate the Request document when
		/// GeneratePlainTextRequest is called.
		/// </summary>
		public string ProductVersion
		{
			get
			{
				return productVersion;
			}

			set
			{
				productVersion = value;
			}
		}


		/// <summary>
		/// The product version in System.Version format used to generate the Request document when
		/// GeneratePlainTextRequest is called.
		/// </summary>
		public Version ProductVersionNumber
		{
			get
			{
				return new Version( productVersion );
			}

			set
			{
				productVersion = value.ToString();
			}
		}


		/// <summary>
		/// The registration key-1 retrieved from the server during the call to CallWebService.
		/// </summary>
		public int RegistrationKey1
		{
			get
			{
				return registrationKey1;
			}

			set
			{
				registrationKey1 = value;
			}
		}


		/// <summary>
		/// The registration key-2 retrieved from the server during the call to CallWebService.
		/// </summary>
		public int RegistrationKey2
		{
			get
			{
				return registrationKey2;
			}

			set
			{
				registrationKey2 = value;
			}
		}


		/// <summary>
		/// The require-registration flag used to generate the Request document when GeneratePlainTextRequest is called.
		/// </summary>
		public bool RequireRegistration
		{
			get
			{
				return requireRegistration;
			}

			set
			{
				requireRegistration = value;
			}
		}


		/// <summary>
		/// The serial number assigned to each end user installation by the author of the product.
		/// </summary>
		public string SerialNumber
		{
			get
			{
				return serialNumber;
			}

			set
			{
				serialNumber = value;
			}
		}


		/// <summary>
		/// The user code 1 used to generate the Request document when GeneratePlainTextRequest is called.
		/// </summary>
		public int UserCode1
		{
			get
			{
				return userCode1;
			}

			set
			{
				userCode1 = value;
			}
		}


		/// <summary>
		/// The user code 2 used to generate the Request document when GeneratePlainTextRequest is called.
		/// </summary>
		public int UserCode2
		{
			get
			{
				return userCode2;
			}

			set
			{
				userCode2 = value;
			}
		}

		#endregion

		#region PUBLIC METHODS

		/// <summary>
		/// Generates the request to be used when making the web service call without encryption.
		/// </summary>
		public override string GeneratePlainTextRequest()
		{
			if( string.IsNullOrEmpty( SerialNumber ) )
			{
				if( LicenseID < 1 || string.IsNullOrEmpty( Password ) )
				{
					LastError = new LicenseError(9001);
					return "";
				}
			}
			else
			{
				if( ProductID < 1 )
				{
					LastError = new LicenseError(9001);
					return "";
				}
			}

			XmlDocument xmlDocument = XmlHelper.CreateDocument( "ActivateInstallationLicenseFile" );
			XmlHelper.AddNewElement( ref xmlDocument, "EncryptionKeyID", EncryptionKey.EncryptionKeyID );
			XmlElement privateData = XmlHelper.AddNewElement( ref xmlDocument, "PrivateData", "" );

			XmlHelper.AddNewElement( ref xmlDocument, ref privateData, "LicenseID", LicenseID );
			XmlHelper.AddNewElement( ref xmlDocument, ref privateData, "Password", Password );
			if( !string.IsNullOrEmpty( SerialNumber ) )
				XmlHelper.AddNewElement( ref xmlDocument, ref privateData, "SerialNumber", SerialNumber );
			if( ProductID != 0 )
				XmlHelper.AddNewElement( ref xmlDocument, ref privateData, "ProductID", ProductID );
			if( ProdOptionID != 0 )
				XmlHelper.AddNewElement( ref xmlDocument, ref privateData, "ProdOptionID", ProdOptionID );
			XmlHelper.AddNewElement( ref xmlDocument, ref privateData, "UserCode1", UserCode1 );
			XmlHelper.AddNewElement( ref xmlDocument, ref privateData, "UserCode2", UserCode2 );
			if( RequireRegistration )
				XmlHelper.AddNewElement( ref xmlDocument, ref privateData, "RequireRegistration", "True" );
			if( !string.IsNullOrEmpty( InstallationName ) )
				XmlHelper.AddNewElement( ref xmlDocument, ref privateData, "InstallationName", InstallationName );
			if( !string.IsNullOrEmpty( InstallationID ) )
				XmlHelper.AddNewElement( ref xmlDocument, ref privateData, "InstallationID", InstallationID );
			XmlHelper.AddNewElement( ref xmlDocument, ref privateData, "ClientDateTime", DateTime.Now.ToUniversalTime().ToString( "s" ) + "Z" );
			if( !string.IsNullOrEmpty( ProductVersion ) )
				XmlHelper.AddNewElement( ref xmlDocument, ref privateData, "ProductVersion", ProductVersion );
			if( ActivationData != null )
				XmlHelper.ImportDocument( ref xmlDocument, ref privateData, ActivationData );

			return xmlDocument.OuterXml;
		}


		/// <summary>
		/// Processes the data retrieved in response to the request generated in the GeneratePlainTextRequest method.
		/// </summary>
		/// <param name="response">The response document passed by reference.  When the method returns, response
		/// contains the processed response document.</param>
		public override bool ProcessResponse(ref XmlNode response)
		{
			if( !base.ProcessResponse( ref response ) )
				return false;

			XmlHelper.GetNodeValue( response, "/ActivateInstallationLicenseFile/PrivateData/InstallationID", ref installationId );
			XmlHelper.GetNodeValue( response, "/ActivateInstallationLicenseFile/PrivateData/RegistrationKey1", ref registrationKey1 );
			XmlHelper.GetNodeValue( response, "/ActivateInstallationLicenseFile/PrivateData/RegistrationKey2", ref registrationKey2 );
			XmlHelper.GetNodeValue( response, "/ActivateInstallationLicenseFile/PrivateData/License", ref licenseFileContents );

			return true;
		}

		#endregion
	}
}
