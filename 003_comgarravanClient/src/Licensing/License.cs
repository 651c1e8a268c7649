using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Diagnostics;
using com.garravan.Client.Utils;
using XmlHelper = com.garravan.Client.Utils.XmlHelper;

using com.garravan.Client.Encryption;

using com.garravan.Client.WebService.XmlLicenseFileService;
using com.garravan.Client.WebService.XmlActivationService;

using XmlRsaEncryptionOptions = com.garravan.Client.Encryption.XmlRsaEncryptionOptions;


namespace com.garravan.Client.Licensing
{
	#region License class

	/// <summary>
	/// Class which enables the use of license files that are used for product installations
	/// and also for product activation.
	/// </summary>
	public class License
	{
		#region Enumerations

		/// <summary>
		/// Used to explicitly define a license location.
		/// </summary>
		[Obsolete("This enumeration will be removed in a future release.")]
		public enum LicenseLocationType
		{
			/// <summary>
			/// Specifies that the resource is a license held in memory.
			/// </summary>
			Memory = 0,


			/// <summary>
			/// Specifies that the resource is a license held in a system file.
			/// </summary>
			File = 1
		}

		#endregion

		#region Member variables

		/// <summary>
		/// Value which indicates whether the license file is encrypted or not.
		/// </summary>
		[Obsolete("This member will be inaccessible in a future release.")]
		protected bool m_useEncryptedFile;

		/// <summary>
		/// Value which indicates whether the web services are encrypted or not.
		/// </summary>
		[Obsolete("This member will be inaccessible in a future release.")]
		protected bool m_useWebServiceEncryption;

		/// <summary>
		/// The internally stored XML representation of the license file.
		/// </summary>
		protected XmlDocument m_licenseFile;

		/// <summary>
		/// A string representing user-defined data that was sent by the author prior to compilation of this license.
		/// </summary>
		internal string m_licenseCustomData;

		/// <summary>
		/// A counter which progressively increases with the number of updates done to the license.
		/// </summary>
		internal int m_licenseCounter;

		/// <summary>
		/// A string which represents the response from an update operation on the license.
		/// </summary>
		internal string m_licenseUpdate;

		[Obsolete("This member is obsolete - Use the Customer.CustomerID property instead.")]
		protected int m_customerId;

		[Obsolete("This member is obsolete - Use the Customer.CompanyName property instead.")]
		protected string m_companyName;

		[Obsolete("This member is obsolete - Use the Customer.Email property instead.")]
		protected string m_email;

		[Obsolete("This member is obsolete - Use the Customer.FirstName property instead.")]
		protected string m_firstName;

		[Obsolete("This member is obsolete - Use the Customer.LastName property instead.")]
		protected string m_lastName;

		[Obsolete("This member will be inaccessible in a future release.  Use the CurrentIdentifiers property instead.")]
		protected List<SystemIdentifier> m_currentIdentifiers;

		[Obsolete("This member will be inaccessible in a future release.  Use the AuthorizedIdentifiers property instead.")]
		protected List<SystemIdentifier> m_authorizedIdentifiers;

		[Obsolete("This member will be removed in a future release.")]
		protected bool m_isLicenseDecrypted;

		[Obsolete("This member will be removed in a future release.")]
		protected bool m_isLicenseVerified;

		[Obsolete("This member will be inaccessible in a future release.  Use the CurrentSession property or the ResetSessionCode method instead.")]
		protected string m_currentSessionCode;

		[Obsolete("This member will be inaccessible in a future release.  Use the FormatVersion property instead.")]
		protected string m_formatVersion;

		[Obsolete("This member will be inaccessible in a future release.  Use the LicenseID property instead.")]
		protected int m_licenseId;

		[Obsolete("This member will be inaccessible in a future release.  Use the LicenseID property instead.")]
		protected DateTime m_effectiveEndDate;

		[Obsolete("This member will be inaccessible in a future release.  Use the EffectiveStartDate property instead.")]
		protected DateTime m_effectiveStartDate;

		[Obsolete("This member will be inaccessible in a future release.  Use the InstallationID property instead.")]
		protected string m_installationId;

		[Obsolete("This member will be inaccessible in a future release.  Use the InstallationName property instead.")]
		protected string m_installationName;

		protected List<SystemIdentifierAlgorithm> m_identifierAlgorithms;

		[Obsolete("This member will be inaccessible in a future release.  Use the LastError property instead.")]
		protected LicenseError m_lastError;

		[Obsolete("This member will be inaccessible in a future release.  Use the LatestVersion property instead.")]
		protected string m_latestVersion;

		[Obsolete("This member will be inaccessible in a future release.  Use the ProductVersion property instead.")]
		protected string m_productVersion;

		[Obsolete("This member will be inaccessible in a future release.  Use the QuantityOrdered property instead.")]
		protected int m_quantityOrdered;

		[Obsolete("This member will be inaccessible in a future release.  Use the SignatureDate property instead.")]
		protected DateTime m_signatureDate;

		[Obsolete("This member will be inaccessible in a future release.  Use the ThisProductID property instead.")]
		protected int m_thisProductId;

		[Obsolete("This member will be inaccessible in a future release.  Use the TriggerCode property instead.")]
		protected int m_triggerCode;

		[Obsolete("This member will be inaccessible in a future release.  Use the TriggerCodeFixedValue property instead.")]
		protected int m_triggerCodeFixedValue;

		[Obsolete("This member will be inaccessible in a future release.  Use the UserDefinedDate1 property instead.")]
		protected DateTime m_userDefinedDate1;

		[Obsolete("This member will be inaccessible in a future release.  Use the UserDefinedDate2 property instead.")]
		protected DateTime m_userDefinedDate2;

		[Obsolete("This member will be inaccessible in a future release.  Use the UserDefinedDate3 property instead.")]
		protected DateTime m_userDefinedDate3;

		[Obsolete("This member will be inaccessible in a future release.  Use the UserDefinedDate4 property instead.")]
		protected DateTime m_userDefinedDate4;

		[Obsolete("This member will be inaccessible in a future release.  Use the UserDefinedDate5 property instead.")]
		protected DateTime m_userDefinedDate5;

		[Obsolete("This member will be inaccessible in a future release.  Use the UserDefinedFloat1 property instead.")]
		protected decimal m_userDefinedFloat1;

		[Obsolete("This member will be inaccessible in a future release.  Use the UserDefinedFloat2 property instead.")]
		protected decimal m_userDefinedFloat2;

		[Obsolete("This member will be inaccessible in a future release.  Use the UserDefinedFloat3 property instead.")]
		protected decimal m_userDefinedFloat3;

		[Obsolete("This member will be inaccessible in a future release.  Use the UserDefinedFloat4 property instead.")]
		protected decimal m_userDefinedFloat4;

		[Obsolete("This member will be inaccessible in a future release.  Use the UserDefinedFloat5 property instead.")]
		protected decimal m_userDefinedFloat5;

		[Obsolete("This member will be inaccessible in a future release.  Use the UserDefinedNumber1 property instead.")]
		protected int m_userDefinedNumber1;

		[Obsolete("This member will be inaccessible in a future release.  Use the UserDefinedNumber2 property instead.")]
		protected int m_userDefinedNumber2;

		[Obsolete("This member will be inaccessible in a future release.  Use the UserDefinedNumber3 property instead.")]
		protected int m_userDefinedNumber3;

		[Obsolete("This member will be inaccessible in a future release.  Use the UserDefinedNumber4 property instead.")]
		protected int m_userDefinedNumber4;

		[Obsolete("This member will be inaccessible in a future release.  Use the UserDefinedNumber5 property instead.")]
		protected int m_userDefinedNumber5;

		[Obsolete("This member will be inaccessible in a future release.  Use the UserDefinedString1 property instead.")]
		protected string m_userDefinedString1;

		[Obsolete("This member will be inaccessible in a future release.  Use the UserDefinedString10 property instead.")]
		protected string m_userDefinedString10;

		[Obsolete("This member will be inaccessible in a future release.  Use the UserDefinedString2 property instead.")]
		protected string m_userDefinedString2;

		[Obsolete("This member will be inaccessible in a future release.  Use the UserDefinedString3 property instead.")]
		protected string m_userDefinedString3;

		[Obsolete("This member will be inaccessible in a future release.  Use the UserDefinedString4 property instead.")]
		protected string m_userDefinedString4;

		[Obsolete("This member will be inaccessible in a future release.  Use the UserDefinedString5 property instead.")]
		protected string m_userDefinedString5;

		[Obsolete("This member will be inaccessible in a future release.  Use the UserDefinedString6 property instead.")]
		protected string m_userDefinedString6;

		[Obsolete("This member will be inaccessible in a future release.  Use the UserDefinedString7 property instead.")]
		protected string m_userDefinedString7;

		[Obsolete("This member will be inaccessible in a future release.  Use the UserDefinedString8 property instead.")]
		protected string m_userDefinedString8;

		[Obsolete("This member will be inaccessible in a future release.  Use the UserDefinedString9 property instead.")]
		protected string m_userDefinedString9;

		[Obsolete("This member will be inaccessible in a future release.")]
		protected List<SimpleNetworkTime> m_sntpRequests;


		// -- Newer classes

		private AuthorEncryptionKey m_encryptionKey;

		private LicenseAuthor m_author;

		private LicenseCustomer m_customer;

		private LicenseDistributor m_distributor;

		private LicenseProduct m_product;

		private LicenseProductOption m_productOption;

		#endregion

		#region Constructors

		/// <summary>
		/// Constructor for the License class.
		/// </summary>
		/// <param name="serverKey">
		/// A server key provided by the author which corresponds closely to the client key.
		/// This key is unique to the author and should NOT be publicly shared.
		/// The key can be an zero-length overall or an empty trimmed string.
		/// </param>
		/// <param name="clientKey">
		/// A client key provided by the author which corresponds closely to the server key.
		/// This key is shared with the clients.  It is a public key.
		/// The key should be a valid, complete public key.
		/// </param>
		[Obsolete("This constructor is being phased-out for added security.  Use an overload which accepts an AuthorEncryptionKey object instead.")]
		public License(String serverKey, String clientKey)
		{
			// The two flags are set to true here only as defaults. initialize overwrites them with
			// the constructor arguments, or with true in this overload.
			m_useEncryptedFile = true;
			m_useWebServiceEncryption = true;
			// Every field is given a non-null default before initialize runs. initialize fills
			// CurrentIdentifiers and, for WritableLicense, calls into Author, Customer,
			// Distributor, Product and ProductOption, so these must already exist.
			m_licenseFile = new XmlDocument();
			m_currentSessionCode = Guid.NewGuid().ToString();
			m_sntpRequests = new List<SimpleNetworkTime>();
			m_identifierAlgorithms = new List<SystemIdentifierAlgorithm>();
			m_productVersion = "";
			m_authorizedIdentifiers = new List<SystemIdentifier>();
			m_currentIdentifiers = new List<SystemIdentifier>();
			m_lastError = new LicenseError(LicenseError.LicenseErrorType.Success);
			m_formatVersion = "";
			m_installationId = "";
			m_installationName = "";
			m_signatureDate = DateTime.MinValue;
			m_effectiveStartDate = DateTime.MinValue;
			m_effectiveEndDate = DateTime.MinValue;
			m_userDefinedString1 = "";
			m_userDefinedString2 = "";
			m_userDefinedString3 = "";
			m_userDefinedString4 = "";
			m_userDefinedString5 = "";
			m_userDefinedString6 = "";
			m_userDefinedString7 = "";
			m_userDefinedString8 = "";
			m_userDefinedString9 = "";
			m_userDefinedString10 = "";
			m_userDefinedDate1 = DateTime.MinValue;
			m_userDefinedDate2 = DateTime.MinValue;
			m_userDefinedDate3 = DateTime.MinValue;
			m_userDefinedDate4 = DateTime.MinValue;
			m_userDefinedDate5 = DateTime.MinValue;
			m_latestVersion = "";
			m_licenseCustomData = "";
			m_licenseUpdate = "";
			m_firstName = "";
			m_lastName = "";
			m_companyName = "";
			m_email = "";


			// Newer classes
			m_author = new LicenseAuthor();
			m_customer = new LicenseCustomer();
			m_distributor = new LicenseDistributor();
			m_product = new LicenseProduct();
			m_productOption = new LicenseProductOption();

			// This overload passes the freshly created empty algorithm list, so no system
			// identifiers are collected until algorithms are added and
			// InitializeCurrentIdentifiers is called again.
			initialize(serverKey, clientKey, true, true, 0, "", "", m_identifierAlgorithms);
		}

		/// <summary>
		/// Constructor for the License class.
		/// </summary>
		/// <param name="serverKey">
		/// A server key provided by the author which corresponds closely to the client key.
		/// This key is unique to the author and should NOT be publicly shared.
		/// The key can be an zero-length overall or an empty trimmed string.
		/// </param>
		/// <param name="clientKey">
		/// A client key provided by the author which corresponds closely to the server key.
		/// This key is shared with the clients.  It is a public key.
		/// The key should be a valid, complete public key.
		/// </param>
		/// <param name="useEncryptedFile">
		/// A value which indicates whether the license file used is encrypted.
		/// </param>
		/// <param name="useWebServiceEncryption">
		/// A value which indicates whether the web services used to contact the GarraVan
		/// web site should use encryption when sending or receiving data.  This 
		/// feature is used internally in a development environment at GarraVan and
		/// you should specify a value of false so that your GarraVan host
		/// settings are not overridden by a server-based encryption setting.
		/// </param>
		[Obsolete("This constructor is being phased-out for added security.  Use an overload which accepts an AuthorEncryptionKey object instead.")]
		public License(String serverKey, String clientKey, bool useEncryptedFile, bool useWebServiceEncryption)
		{
			m_useEncryptedFile = true;
			m_useWebServiceEncryption = true;
			m_licenseFile = new XmlDocument();
			m_currentSessionCode = Guid.NewGuid().ToString();
			m_sntpRequests = new List<SimpleNetworkTime>();
			m_identifierAlgorithms = new List<SystemIdentifierAlgorithm>();
			m_productVersion = "";
			m_authorizedIdentifiers = new List<SystemIdentifier>();
			m_currentIdentifiers = new List<SystemIdentifier>();
			m_lastError = new LicenseError(LicenseError.LicenseErrorType.Success);
			m_formatVersion = "";
			m_installationId = "";
			m_installationName = "";
			m_signatureDate = DateTime.MinValue;
			m_effectiveStartDate = DateTime.MinValue;
			m_effectiveEndDate = DateTime.MinValue;
			m_userDefinedString1 = "";
			m_userDefinedString2 = "";
			m_userDefinedString3 = "";
			m_userDefinedString4 = "";
			m_userDefinedString5 = "";
			m_userDefinedString6 = "";
			m_userDefinedString7 = "";
			m_userDefinedString8 = "";
			m_userDefinedString9 = "";
			m_userDefinedString10 = "";
			m_userDefinedDate1 = DateTime.MinValue;
			m_userDefinedDate2 = DateTime.MinValue;
			m_userDefinedDate3 = DateTime.MinValue;
			m_userDefinedDate4 = DateTime.MinValue;
			m_userDefinedDate5 = DateTime.MinValue;
			m_latestVersion = "";
			m_licenseCustomData = "";
			m_licenseUpdate = "";
			m_firstName = "";
			m_lastName = "";
			m_companyName = "";
			m_email = "";


			// Newer classes
			m_author = new LicenseAuthor();
			m_customer = new LicenseCustomer();
			m_distributor = new LicenseDistributor();
			m_product = new LicenseProduct();
			m_productOption = new LicenseProductOption();

			initialize(serverKey, clientKey, useEncryptedFile, useWebServiceEncryption, 0, "", "", m_identifierAlgorithms);
		}

		/// <summary>
		/// Constructor for the License class.
		/// </summary>
		/// <param name="useEncryptedFile">
		/// A value which indicates whether the license file used is encrypted.
		/// </param>
		/// <param name="useWebServiceEncryption">
		/// A value which indicates whether the web services used to contact the GarraVan
		/// web site should use encryption when sending or receiving data.  This 
		/// feature is used internally in a development environment at GarraVan and
		/// you should specify a value of false so that your GarraVan host
		/// settings are not overridden by a server-based encryption setting.
		/// </param>
		/// <param name="productId">
		/// An author-assigned identifier that uniquely identifies this product,
		/// and is used to distinguish its license information from any other
		/// product.
		/// </param>
		/// <param name="productVersion">
		/// A version number for this product.
		/// </param>
		/// <param name="identifierAlgorithms">
		/// A list of system identifier algorithms to use to generate system identifiers
		/// for the running system.
		/// </param>
		public License(AuthorEncryptionKey encryptionKey, bool useEncryptedFile, bool useWebServiceEncryption,
			int productId, String productVersion, List<SystemIdentifierAlgorithm> identifierAlgorithms)
		{
			m_useEncryptedFile = true;
			m_useWebServiceEncryption = true;
			m_licenseFile = new XmlDocument();
			m_currentSessionCode = Guid.NewGuid().ToString();
			m_sntpRequests = new List<SimpleNetworkTime>();
			// This empty list is replaced in initialize by the caller's list. From then on,
			// AddIdentifierAlgorithm adds to the same list object the caller passed in.
			m_identifierAlgorithms = new List<SystemIdentifierAlgorithm>();
			m_productVersion = "";
			m_authorizedIdentifiers = new List<SystemIdentifier>();
			m_currentIdentifiers = new List<SystemIdentifier>();
			m_lastError = new LicenseError(LicenseError.LicenseErrorType.Success);
			m_formatVersion = "";
			m_installationId = "";
			m_installationName = "";
			m_signatureDate = DateTime.MinValue;
			m_effectiveStartDate = DateTime.MinValue;
			m_effectiveEndDate = DateTime.MinValue;
			m_userDefinedString1 = "";
			m_userDefinedString2 = "";
			m_userDefinedString3 = "";
			m_userDefinedString4 = "";
			m_userDefinedString5 = "";
			m_userDefinedString6 = "";
			m_userDefinedString7 = "";
			m_userDefinedString8 = "";
			m_userDefinedString9 = "";
			m_userDefinedString10 = "";
			m_userDefinedDate1 = DateTime.MinValue;
			m_userDefinedDate2 = DateTime.MinValue;
			m_userDefinedDate3 = DateTime.MinValue;
			m_userDefinedDate4 = DateTime.MinValue;
			m_userDefinedDate5 = DateTime.MinValue;
			m_latestVersion = "";
			m_licenseCustomData = "";
			m_licenseUpdate = "";
			m_firstName = "";
			m_lastName = "";
			m_companyName = "";
			m_email = "";


			// Newer classes
			m_author = new LicenseAuthor();
			m_customer = new LicenseCustomer();
			m_distributor = new LicenseDistributor();
			m_product = new LicenseProduct();
			m_productOption = new LicenseProductOption();

			// The caller's list is stored by reference and its algorithms are run immediately, so
			// it should be populated before construction.
			initialize(encryptionKey, useEncryptedFile, useWebServiceEncryption, productId,
				productVersion, identifierAlgorithms);
		}

		/// <summary>
		/// Constructor for the License class.
		/// </summary>
		/// <param name="serverKey">
		/// A server key provided by the author which corresponds closely to the client key.
		/// This key is unique to the author and should NOT be publicly shared.
		/// The key can be an zero-length overall or an empty trimmed string.
		/// </param>
		/// <param name="clientKey">
		/// A client key provided by the author which corresponds closely to the server key.
		/// This key is shared with the clients.  It is a public key.
		/// The key should be a valid, complete public key.
		/// </param>
		/// <param name="useEncryptedFile">
		/// A value which indicates whether the license file used is encrypted.
		/// </param>
		/// <param name="useWebServiceEncryption">
		/// A value which indicates whether the web services used to contact the GarraVan
		/// web site should use encryption when sending or receiving data.  This 
		/// feature is used internally in a development environment at GarraVan and
		/// you should specify a value of false so that your GarraVan host
		/// settings are not overridden by a server-based encryption setting.
		/// </param>
		/// <param name="productId">
		/// An author-assigned identifier that uniquely identifies this product,
		/// and is used to distinguish its license information from any other
		/// product.
		/// </param>
		/// <param name="productVersion">
		/// A version number for this product.
		/// </param>
		[Obsolete("This constructor is being phased-out for added security.  Use an overload which accepts an AuthorEncryptionKey object instead.")]
		public License(String serverKey, String clientKey, bool useEncryptedFile,
			bool useWebServiceEncryption, int productId, String encryptionKey, String productVersion)
		{
			m_useEncryptedFile = true;
			m_useWebServiceEncryption = true;
			m_licenseFile = new XmlDocument();
			m_currentSessionCode = Guid.NewGuid().ToString();
			m_sntpRequests = new List<SimpleNetworkTime>();
			m_identifierAlgorithms = new List<SystemIdentifierAlgorithm>();
			m_productVersion = "";
			m_authorizedIdentifiers = new List<SystemIdentifier>();
			m_currentIdentifiers = new List<SystemIdentifier>();
			m_lastError = new LicenseError(LicenseError.LicenseErrorType.Success);
			m_formatVersion = "";
			m_installationId = "";
			m_installationName = "";
			m_signatureDate = DateTime.MinValue;
			m_effectiveStartDate = DateTime.MinValue;
			m_effectiveEndDate = DateTime.MinValue;
			m_userDefinedString1 = "";
			m_userDefinedString2 = "";
			m_userDefinedString3 = "";
			m_userDefinedString4 = "";
			m_userDefinedString5 = "";
			m_userDefinedString6 = "";
			m_userDefinedString7 = "";
			m_userDefinedString8 = "";
			m_userDefinedString9 = "";
			m_userDefinedString10 = "";
			m_userDefinedDate1 = DateTime.MinValue;
			m_userDefinedDate2 = DateTime.MinValue;
			m_userDefinedDate3 = DateTime.MinValue;
			m_userDefinedDate4 = DateTime.MinValue;
			m_userDefinedDate5 = DateTime.MinValue;
			m_latestVersion = "";
			m_licenseCustomData = "";
			m_licenseUpdate = "";
			m_firstName = "";
			m_lastName = "";
			m_companyName = "";
			m_email = "";


			// Newer classes
			m_author = new LicenseAuthor();
			m_customer = new LicenseCustomer();
			m_distributor = new LicenseDistributor();
			m_product = new LicenseProduct();
			m_productOption = new LicenseProductOption();

			// m_identifierAlgorithms is still the empty list created above, so this overload
			// starts with no identifier algorithms.
			initialize(serverKey, clientKey, useEncryptedFile, useWebServiceEncryption, productId,
				encryptionKey, productVersion, m_identifierAlgorithms);
		}

		/// <summary>
		/// Constructor for the License class.
		/// </summary>
		/// <param name="serverKey">
		/// A server key provided by the author which corresponds closely to the client key.
		/// This key is unique to the author and should NOT be publicly shared.
		/// The key can be an zero-length overall or an empty trimmed string.
		/// </param>
		/// <param name="clientKey">
		/// A client key provided by the author which corresponds closely to the server key.
		/// This key is shared with the clients.  It is a public key.
		/// The key should be a valid, complete public key.
		/// </param>
		/// <param name="useEncryptedFile">
		/// A value which indicates whether the license file used is encrypted.
		/// </param>
		/// <param name="useWebServiceEncryption">
		/// A value which indicates whether the web services used to contact the GarraVan
		/// web site should use encryption when sending or receiving data.  This 
		/// feature is used internally in a development environment at GarraVan and
		/// you should specify a value of false so that your GarraVan host
		/// settings are not overridden by a server-based encryption setting.
		/// </param>
		/// <param name="productId">
		/// An author-assigned identifier that uniquely identifies this product,
		/// and is used to distinguish its license information from any other
		/// product.
		/// </param>
		/// <param name="productVersion">
		/// A version number for this product.
		/// </param>
		/// <param name="identifierAlgorithms">
		/// A list of system identifier algorithms to use to generate system identifiers
		/// for the running system.
		/// </param>
		[Obsolete("This constructor is being phased-out for added security.  Use an overload which accepts an AuthorEncryptionKey object instead.")]
		public License(String serverKey, String clientKey, bool useEncryptedFile,
			bool useWebServiceEncryption, int productId, String encryptionKey,
			String productVersion, List<SystemIdentifierAlgorithm> identifierAlgorithms)
		{
			m_useEncryptedFile = true;
			m_useWebServiceEncryption = true;
			m_licenseFile = new XmlDocument();
			m_currentSessionCode = Guid.NewGuid().ToString();
			m_sntpRequests = new List<SimpleNetworkTime>();
			m_identifierAlgorithms = new List<SystemIdentifierAlgorithm>();
			m_productVersion = "";
			m_authorizedIdentifiers = new List<SystemIdentifier>();
			m_currentIdentifiers = new List<SystemIdentifier>();
			m_lastError = new LicenseError(LicenseError.LicenseErrorType.Success);
			m_formatVersion = "";
			m_installationId = "";
			m_installationName = "";
			m_signatureDate = DateTime.MinValue;
			m_effectiveStartDate = DateTime.MinValue;
			m_effectiveEndDate = DateTime.MinValue;
			m_userDefinedString1 = "";
			m_userDefinedString2 = "";
			m_userDefinedString3 = "";
			m_userDefinedString4 = "";
			m_userDefinedString5 = "";
			m_userDefinedString6 = "";
			m_userDefinedString7 = "";
			m_userDefinedString8 = "";
			m_userDefinedString9 = "";
			m_userDefinedString10 = "";
			m_userDefinedDate1 = DateTime.MinValue;
			m_userDefinedDate2 = DateTime.MinValue;
			m_userDefinedDate3 = DateTime.MinValue;
			m_userDefinedDate4 = DateTime.MinValue;
			m_userDefinedDate5 = DateTime.MinValue;
			m_latestVersion = "";
			m_licenseCustomData = "";
			m_licenseUpdate = "";
			m_firstName = "";
			m_lastName = "";
			m_companyName = "";
			m_email = "";


			// Newer classes
			m_author = new LicenseAuthor();
			m_customer = new LicenseCustomer();
			m_distributor = new LicenseDistributor();
			m_product = new LicenseProduct();
			m_productOption = new LicenseProductOption();

			initialize(serverKey, clientKey, useEncryptedFile, useWebServiceEncryption, productId,
				encryptionKey, productVersion, identifierAlgorithms);
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Activates an installation license file from the GarraVan website and downloads
		/// the new license content.
		/// </summary>
		/// <remarks>
		/// Upon successful completion, the InstallationID property will be set.  The
		/// installation ID is used for many subsequent operations.
		/// </remarks>
		/// <param name="licenseId">
		/// The ID of the installation license which is being activated. 
		/// </param>
		/// <param name="password">
		/// The password for the installation license file being activated.
		/// </param>
		/// <param name="licenseContent">
		/// Will be replaced with the activation XML if successfully activated.
		/// </param>
		/// <returns>
		/// A value which indicates whether the operation succeeded or failed.
		/// If the operation failed, the LastError object will be set to indicate
		/// the nature of the failure.
		/// </returns>
		public virtual bool ActivateInstallationLicenseFile(int licenseId, String password,
			ref String licenseContent)
		{
			return ActivateInstallationLicenseFile(licenseId, password,
				new XmlActivationService(), ref licenseContent);
		}

		/// <summary>
		/// Activates an installation license file from the GarraVan website and downloads
		/// the new license content.
		/// </summary>
		/// <remarks>
		/// Upon successful completion, the InstallationID property will be set.  The
		/// installation ID is used for many subsequent operations.
		/// </remarks>
		/// <param name="password">
		/// The password for the installation license file being activated.
		/// </param>
		/// <param name="licenseContent">
		/// Will be replaced with the activation XML if successfully activated.
		/// </param>
		/// <returns>
		/// A value which indicates whether the operation succeeded or failed.
		/// If the operation failed, the LastError object will be set to indicate
		/// the nature of the failure.
		/// </returns>
		public virtual bool ActivateInstallationLicenseFile(String password,
			XmlActivationService client, ref String licenseContent)
		{
			return ActivateInstallationLicenseFile(LicenseID, password, client, ref licenseContent);
		}

		/// <summary>
		/// Activates an installation license file from the GarraVan website and downloads
		/// the new license content.
		/// </summary>
		/// <remarks>
		/// Upon successful completion, the InstallationID property will be set.  The
		/// installation ID is used for many subsequent operations.
		/// </remarks>
		/// <param name="password">
		/// The password for the installation license file being activated.
		/// </param>
		/// <param name="endpoint">
		/// A string representing the URL to which the request should be sent.  The
		/// string "{SKEY}" can be included as part of the URL in order to have the URL's 
		/// hostname portion be replaced with the dynamically-determined hostname which 
		/// matches the license system in which this control is trying to connect.
		/// </param>
		/// <param name="licenseContent">
		/// Will be replaced with the activation XML if successfully activated.
		/// </param>
		/// <returns>
		/// A value which indicates whether the operation succeeded or failed.
		/// If the operation failed, the LastError object will be set to indicate
		/// the nature of the failure.
		/// </returns>
		public virtual bool ActivateInstallationLicenseFile(String password, String endpoint,
			ref String licenseContent)
		{
			return ActivateInstallationLicenseFile(LicenseID, password, endpoint, ref licenseContent);
		}

		/// <summary>
		/// Activates an installation license file from the GarraVan website and downloads
		/// the new license content.
		/// </summary>
		/// <remarks>
		/// Upon successful completion, the InstallationID property will be set.  The
		/// installation ID is used for many subsequent operations.
		/// </remarks>
		/// <param name="licenseId">
		/// The ID of the installation license which is being activated. 
		/// </param>
		/// <param name="password">
		/// The password for the installation license file being activated.
		/// </param>
		public virtual bool ActivateInstallationLicenseFile(int licenseId, String password,
			XmlActivationService client, ref String licenseContent)
		{
			// The output is cleared first, so on any failure the caller gets an empty string and
			// never stale content.
			licenseContent = "";

			ActivateInstallationLicenseFile activateInstallationLicenseFile
				= new ActivateInstallationLicenseFile(GetEncryptionKey());
			activateInstallationLicenseFile.LicenseID = licenseId;
			activateInstallationLicenseFile.Password = password;
			activateInstallationLicenseFile.ProductID = ThisProductID;
			activateInstallationLicenseFile.ProductVersion = ProductVersion;
			activateInstallationLicenseFile.InstallationName = InstallationName;
			activateInstallationLicenseFile.SessionCode = CurrentSessionCode;

			// Activation data is attached only when at least one current identifier exists. With
			// no algorithms configured, the request carries no machine binding.
			if (CurrentIdentifiers.Count > 0)
				activateInstallationLicenseFile.ActivationData
					= SystemIdentifier.GenerateActivationDataXml(CurrentIdentifiers);

			activateInstallationLicenseFile.WebServiceClient = client;
			activateInstallationLicenseFile.UseEncryption = this.usesWebServiceEncryption();

			if (!activateInstallationLicenseFile.CallWebService())
			{
				this.LastError = activateInstallationLicenseFile.LastError;
				return false;
			}

			else
			{
				// InstallationID is updated only on success. A failed call keeps the previous ID.
				this.m_installationId = activateInstallationLicenseFile.InstallationID;
				licenseContent = activateInstallationLicenseFile.LicenseFileContents;

				return true;
			}
		}

		/// <summary>
		/// Activates an installation license file from the GarraVan website and downloads
		/// the new license content.
		/// </summary>
		/// <remarks>
		/// Upon successful completion, the InstallationID property will be set.  The
		/// installation ID is used for many subsequent operations.
		/// </remarks>
		/// <param name="licenseId">
		/// The ID of the installation license which is being activated. 
		/// </param>
		/// <param name="password">
		/// The password for the installation license file being activated.
		/// </param>
		/// <param name="endpoint">
		/// A string representing the URL to which the request should be sent.  The
		/// string "{SKEY}" can be included as part of the URL in order to have the URL's 
		/// hostname portion be replaced with the dynamically-determined hostname which 
		/// matches the license system in which this control is trying to connect.
		/// </param>
		/// <param name="licenseContent">
		/// Will be replaced with the activation XML if successfully activated.
		/// </param>
		/// <returns>
		/// A value which indicates whether the operation succeeded or failed.
		/// If the operation failed, the LastError object will be set to indicate
		/// the nature of the failure.
		/// </returns>
		public virtual bool ActivateInstallationLicenseFile(int licenseId, String password,
			String endpoint, ref String licenseContent)
		{
			// Exceptions from assigning the URL or from the call itself are turned into a
			// WebServiceGeneral error, so this overload never throws to the caller.
			try
			{
				XmlActivationService client = new XmlActivationService();
				client.Url = endpoint;

				return ActivateInstallationLicenseFile(licenseId, password, client, ref licenseContent);
			}

			catch (Exception exception)
			{
				LastError = new LicenseError(LicenseError.LicenseErrorType.WebServiceGeneral,
					exception);
				return false;
			}
		}

		/// <summary>
		/// Activates an installation from the GarraVan website.
		/// </summary>
		/// <remarks>
		/// Upon successful completion, the InstallationID property will be set.  The
		/// installation ID is used for many subsequent operations.  This
		/// method only works for "online" installation license files.
		/// </remarks>
		/// <param name="password">
		/// The password for the installation license file being activated.
		/// </param>
		/// <returns>
		/// A value which indicates whether the operation succeeded or failed.
		/// If the operation failed, the LastError object will be set to indicate
		/// the nature of the failure.
		/// </returns>
		public virtual bool ActivateOnline(String password, XmlActivationService client)
		{
			return ActivateOnline(LicenseID, password, client);
		}

		/// <summary>
		/// Activates an installation from the GarraVan website.
		/// </summary>
		/// <remarks>
		/// Upon successful completion, the InstallationID property will be set.  The
		/// installation ID is used for many subsequent operations.  This
		/// method only works for "online" installation license files.
		/// </remarks>
		/// <param name="password">
		/// The password for the installation license file being activated.
		/// </param>
		/// <param name="endpoint">
		/// A string representing the URL to which the request should be sent.  The
		/// string "{SKEY}" can be included as part of the URL in order to have the URL's 
		/// hostname portion be replaced with the dynamically-determined hostname which 
		/// matches the license system in which this control is trying to connect.
		/// </param>
		/// <returns>
		/// A value which indicates whether the operation succeeded or failed.
		/// If the operation failed, the LastError object will be set to indicate
		/// the nature of the failure.
		/// </returns>
		public virtual bool ActivateOnline(String password, String endpoint)
		{
			return ActivateOnline(LicenseID, password, endpoint);
		}

		/// <summary>
		/// Activates an installation from the GarraVan website.
		/// </summary>
		/// <remarks>
		/// Upon successful completion, the InstallationID property will be set.  The
		/// installation ID is used for many subsequent operations.  This
		/// method only works for "online" installation license files.
		/// </remarks>
		/// <param name="licenseId">
		/// The ID of the installation license which is being activated. 
		/// </param>
		/// <param name="password">
		/// The password for the installation license file being activated.
		/// </param>
		/// <returns>
		/// A value which indicates whether the operation succeeded or failed.
		/// If the operation failed, the LastError object will be set to indicate
		/// the nature of the failure.
		/// </returns>
		public virtual bool ActivateOnline(int licenseId, String password, XmlActivationService client)
		{
			// This is the same as the licence-file activation, except that no licence content is
			// returned. Only the installation ID is kept.
			ActivateInstallation activateInstallation
				= new ActivateInstallation(GetEncryptionKey());
			activateInstallation.LicenseID = licenseId;
			activateInstallation.Password = password;
			activateInstallation.ProductID = ThisProductID;
			activateInstallation.ProductVersion = ProductVersion;
			activateInstallation.InstallationName = InstallationName;

			if (CurrentIdentifiers.Count > 0)
				activateInstallation.ActivationData
					= SystemIdentifier.GenerateActivationDataXml(CurrentIdentifiers);

			activateInstallation.WebServiceClient = client;
			activateInstallation.UseEncryption = this.usesWebServiceEncryption();

			if (!activateInstallation.CallWebService())
			{
				LastError = activateInstallation.LastError;
				return false;
			}

			else
			{
				m_installationId = activateInstallation.InstallationID;
				return true;
			}
		}

		/// <summary>
		/// Activates an installation from the GarraVan website.
		/// </summary>
		/// <remarks>
		/// Upon successful completion, the InstallationID property will be set.  The
		/// installation ID is used for many subsequent operations.  This
		/// method only works for "online" installation license files.
		/// </remarks>
		/// <param name="licenseId">
		/// The ID of the installation license which is being activated. 
		/// </param>
		/// <param name="password">
		/// The password for the installation license file being activated.
		/// </param>
		/// <param name="endpoint">
		/// A string representing the URL to which the request should be sent.  The
		/// string "{SKEY}" can be included as part of the URL in order to have the URL's 
		/// hostname portion be replaced with the dynamically-determined hostname which 
		/// matches the license system in which this control is trying to connect.
		/// </param>
		/// <returns>
		/// A value which indicates whether the operation succeeded or failed.
		/// If the operation failed, the LastError object will be set to indicate
		/// the nature of the failure.
		/// </returns>
		public virtual bool ActivateOnline(int licenseId, String password, String endpoint)
		{
			try
			{
				XmlActivationService client = new XmlActivationService();
				client.Url = endpoint;

				return ActivateOnline(licenseId, password, client);
			}

			catch (Exception exception)
			{
				LastError = new LicenseError(LicenseError.LicenseErrorType.WebServiceGeneral,
					exception);
				return false;
			}
		}

		/// <summary>
		/// Adds the identifier algorithm to the list of identifier algorithms to use to
		/// generate system identifiers for the running system.
		/// </summary>
		/// <param name="algorithm">
		/// A system identifier algorithm to use.
		/// </param>
		public void AddIdentifierAlgorithm(SystemIdentifierAlgorithm algorithm)
		{
			// The algorithm only affects identifiers collected by later calls to
			// InitializeCurrentIdentifiers. Adding it does not refresh CurrentIdentifiers.
			m_identifierAlgorithms.Add(algorithm);
		}

		/// <summary>
		/// Adds a server to the list of servers to check the system time against.
		/// </summary>
		/// <param name="host">
		/// The host name or IP address of the time server to check.
		/// </param>
		public void AddTimeServerCheck(String host)
		{
			SimpleNetworkTime sntp = new SimpleNetworkTime();
			sntp.Host = host;
			// Servers are tried in the order they were added, and the first one that answers
			// decides CheckTimeAgainstServers.
			m_sntpRequests.Add(sntp);
		}

		/// <summary>
		/// Adds a server to the list of servers to check the system time against.
		/// </summary>
		/// <param name="host">
		/// The host name or IP address of the time server to check.
		/// </param>
		/// <param name="port">
		/// The port to send the request to.
		/// </param>
		public void AddTimeServerCheck(String host, int port)
		{
			SimpleNetworkTime sntp = new SimpleNetworkTime();
			sntp.Host = host;
			sntp.Port = port;
			m_sntpRequests.Add(sntp);
		}

		/// <summary>
		/// Adds a server to the list of servers to check the system time against.
		/// </summary>
		/// <param name="host">
		/// The host name or IP address of the time server to check.
		/// </param>
		/// <param name="port">
		/// The port to send the request to.
		/// </param>
		/// <param name="sendTimeout">
		/// The amount of time to wait when trying to send data to the host.
		/// </param>
		/// <param name="receiveTimeout">
		/// The amount of time to wait when trying to receive data from the host.
		/// </param>
		public void AddTimeServerCheck(String host, int port, int sendTimeout, int receiveTimeout)
		{
			SimpleNetworkTime sntp = new SimpleNetworkTime();
			sntp.Host = host;
			sntp.Port = port;
			sntp.SendTimeout = sendTimeout;
			sntp.ReceiveTimeout = receiveTimeout;
			m_sntpRequests.Add(sntp);
		}

		/// <summary>
		/// Checks the status for an installation from the GarraVan website.
		/// </summary>
		/// <remarks>
		/// In order to successfully perform this operation, the InstallationID
		/// property must be set to a valid installation ID.
		/// </remarks>
		/// <returns>
		/// A value which indicates whether the operation succeeded or failed.
		/// If the operation failed, the LastError object will be set to indicate
		/// the nature of the failure.
		/// </returns>
		public virtual bool CheckInstallationStatus()
		{
			// Creating the default client can throw. That exception is reported as
			// WebServiceGeneral in the same way as a failure of the call itself.
			try
			{
				XmlActivationService client = new XmlActivationService();
				return CheckInstallationStatus(client);
			}

			catch (Exception exception)
			{
				LastError = new LicenseError(LicenseError.LicenseErrorType.WebServiceGeneral,
					exception);
				return false;
			}
		}

		/// <summary>
		/// Checks the status for an installation from the GarraVan website.
		/// </summary>
		/// <remarks>
		/// In order to successfully perform this operation, the InstallationID
		/// property must be set to a valid installation ID.
		/// </remarks>
		/// <returns>
		/// A value which indicates whether the operation succeeded or failed.
		/// If the operation failed, the LastError object will be set to indicate
		/// the nature of the failure.
		/// </returns>
		public virtual bool CheckInstallationStatus(XmlActivationService client)
		{
			// This check runs before any network call, so a licence without an installation ID
			// fails locally with InstallationIdInvalid.
			if (String.IsNullOrEmpty(InstallationID))
			{
				LastError = new LicenseError(LicenseError.LicenseErrorType.InstallationIdInvalid);
				return false;
			}

			else
			{
				CheckInstallationStatus checkInstallationStatus =
					new CheckInstallationStatus(GetEncryptionKey());
				checkInstallationStatus.InstallationID = InstallationID;
				checkInstallationStatus.ProductVersion = ProductVersion;
				checkInstallationStatus.WebServiceClient = client;
				checkInstallationStatus.UseEncryption = this.usesWebServiceEncryption();

				if (!checkInstallationStatus.CallWebService())
				{
					LastError = checkInstallationStatus.LastError;
					return false;
				}

				else
					return true;
			}
		}

		/// <summary>
		/// Checks the status for an installation from the GarraVan website.
		/// </summary>
		/// <remarks>
		/// In order to successfully perform this operation, the InstallationID
		/// property must be set to a valid installation ID.
		/// </remarks>
		/// <param name="endpoint">
		/// A string representing the URL to which the request should be sent.  The
		/// string "{SKEY}" can be included as part of the URL in order to have the URL's 
		/// hostname portion be replaced with the dynamically-determined hostname which 
		/// matches the license system in which this control is trying to connect.
		/// </param>
		/// <returns>
		/// A value which indicates whether the operation succeeded or failed.
		/// If the operation failed, the LastError object will be set to indicate
		/// the nature of the failure.
		/// </returns>
		public virtual bool CheckInstallationStatus(String endpoint)
		{
			try
			{
				XmlActivationService client = new XmlActivationService();
				client.Url = endpoint;

				return CheckInstallationStatus(client);
			}

			catch (Exception exception)
			{
				LastError = new LicenseError(LicenseError.LicenseErrorType.WebServiceGeneral,
					exception);
				return false;
			}
		}

		/// <summary>
		/// Checks the system time against each time server added using the <see cref="AddTimeServerCheck(String)"/> method(s).
		/// A detected timestamp which is within 5 minutes of the current time is considered a match.
		/// </summary>
		/// <returns>
		/// A value which indicates whether the operation succeeded or failed.
		/// If the operation failed, the LastError object will be set to indicate
		/// the nature of the failure.
		/// </returns>
		public bool CheckTimeAgainstServers()
		{
			// The default threshold is 5 minutes on either side of the server time.
			return CheckTimeAgainstServers(5);
		}

		/// <summary>
		/// Checks the system time against each time server added using the <see cref="AddTimeServerCheck(string)"/> method(s).
		/// A detected timestamp which is within the specified "minuteThreshold" of the current time is considered a match.
		///  </summary>
		/// <param name="minuteThreshold">
		/// The maximum amount of difference between the expected time and
		/// the received time, in minutes.
		/// </param>
		/// <returns>
		/// A value which indicates whether the operation succeeded or failed.
		/// If the operation failed, the LastError object will be set to indicate
		/// the nature of the failure.
		/// </returns>
		public bool CheckTimeAgainstServers(double minuteThreshold)
		{
			LicenseError lastError = CheckTimeAgainstServers(m_sntpRequests, minuteThreshold);

			// LastError is written only on failure. A successful check leaves any earlier error in
			// place.
			if (lastError.ErrorNumber != (int)LicenseError.LicenseErrorType.Success)
			{
				LastError = lastError;
				return false;
			}

			else
				return true;
		}

		/// <summary>
		/// Deactivates an installation from the GarraVan website.
		/// </summary>
		/// <remarks>
		/// Prior to invoking this method, the InstallationID property
		/// must be set to a valid installation ID.
		/// </remarks>
		/// <returns>
		/// A value which indicates whether the operation succeeded or failed.
		/// If the operation failed, the LastError object will be set to indicate
		/// the nature of the failure.
		/// </returns>
		public virtual bool DeactivateInstallation()
		{
			try
			{
				XmlActivationService client = new XmlActivationService();
				return DeactivateInstallation(client);
			}
			catch (Exception ex)
			{
				LastError = new LicenseError(LicenseError.LicenseErrorType.WebServiceGeneral, ex);
				return false;
			}
		}

		/// <summary>
		/// Deactivates an installation from the GarraVan website.
		/// </summary>
		/// <remarks>
		/// Prior to invoking this method, the InstallationID property
		/// must be set to a valid installation ID.
		/// </remarks>
		/// <returns>
		/// A value which indicates whether the operation succeeded or failed.
		/// If the operation failed, the LastError object will be set to indicate
		/// the nature of the failure.
		/// </returns>
		public virtual bool DeactivateInstallation(XmlActivationService client)
		{
			// Without an installation ID, nothing is sent and InstallationIdInvalid is reported.
			if (String.IsNullOrEmpty(InstallationID))
			{
				LastError = new LicenseError(LicenseError.LicenseErrorType.InstallationIdInvalid);
				return false;
			}

			else
			{
				DeactivateInstallation deactivateInstallation =
					new DeactivateInstallation(GetEncryptionKey());
				deactivateInstallation.InstallationID = InstallationID;
				deactivateInstallation.WebServiceClient = client;
				deactivateInstallation.UseEncryption = usesWebServiceEncryption();

				if (!deactivateInstallation.CallWebService())
				{
					LastError = deactivateInstallation.LastError;
					return false;
				}

				else
					return true;
			}
		}

		/// <summary>
		/// Deactivates an installation from the GarraVan website.
		/// </summary>
		/// <remarks>
		/// Prior to invoking this method, the InstallationID property
		/// must be set to a valid installation ID.
		/// </remarks>
		/// <param name="endpoint">
		/// A string representing the URL to which the request should be sent.  The
		/// string "{SKEY}" can be included as part of the URL in order to have the URL's 
		/// hostname portion be replaced with the dynamically-determined hostname which 
		/// matches the license system in which this control is trying to connect.
		/// </param>
		/// <returns>
		/// A value which indicates whether the operation succeeded or failed.
		/// If the operation failed, the LastError object will be set to indicate
		/// the nature of the failure.
		/// </returns>
		public virtual bool DeactivateInstallation(String endpoint)
		{
			try
			{
				XmlActivationService client = new XmlActivationService();
				client.Url = endpoint;

				return DeactivateInstallation(client);
			}
			catch (Exception exception)
			{
				LastError = new LicenseError(LicenseError.LicenseErrorType.WebServiceGeneral,
					exception);
				return false;
			}
		}

		/// <summary>
		/// Returns the activation installation license file request, but does not actually
		/// send it over the network.
		/// </summary>
		/// <remarks>
		/// Used to construct a new license file instead of sending an HTTP request to
		/// the GarraVan server.
		/// </remarks>
		/// <param name="licenseId">
		/// The ID of the installation license which is being activated. 
		/// </param>
		/// <param name="password">
		/// The password for the installation license file being activated.
		/// </param>
		/// <returns>
		/// Returns an XML document which contains the activation request.
		/// </returns>
		public virtual String GetActivationInstallationLicenseFileRequest(int licenseId, String password)
		{
			ActivateInstallationLicenseFile activateInstallationLicenseFile
				= new ActivateInstallationLicenseFile(GetEncryptionKey());
			activateInstallationLicenseFile.LicenseID = licenseId;
			activateInstallationLicenseFile.Password = password;
			activateInstallationLicenseFile.ProductID = ThisProductID;
			activateInstallationLicenseFile.ProductVersion = ProductVersion;
			activateInstallationLicenseFile.InstallationName = InstallationName;
			activateInstallationLicenseFile.SessionCode = CurrentSessionCode;

			if (CurrentIdentifiers.Count > 0)
				activateInstallationLicenseFile.ActivationData
					= SystemIdentifier.GenerateActivationDataXml(CurrentIdentifiers);

			activateInstallationLicenseFile.UseEncryption = this.usesWebServiceEncryption();

			// An empty string is the failure signal. LastError then carries the reason copied from
			// the request builder.
			string request = activateInstallationLicenseFile.GenerateEncryptedRequest();

			if (String.IsNullOrEmpty(request))
			{
				this.LastError = activateInstallationLicenseFile.LastError;
				return "";
			}

			else
				return request;
		}

		/// <summary>
		/// Returns the activation request but does not actually
		/// send it over the network.
		/// </summary>
		/// <remarks>
		/// This request is for constructing a new license file instead of 
		/// sending an HTTP request to the GarraVan server.
		/// </remarks>
		/// <param name="licenseId">
		/// The ID of the installation license which is being activated. 
		/// </param>
		/// <param name="password">
		/// The password for the installation license file being activated.
		/// </param>
		/// <returns>
		/// Returns an XML document which contains the activation request.
		/// </returns>
		public virtual String GetActivationRequest(int licenseId, String password)
		{
			ActivateInstallation activateInstallation
				= new ActivateInstallation(GetEncryptionKey());
			activateInstallation.LicenseID = licenseId;
			activateInstallation.Password = password;
			activateInstallation.ProductID = ThisProductID;
			activateInstallation.ProductVersion = ProductVersion;
			activateInstallation.InstallationName = InstallationName;

			if (CurrentIdentifiers.Count > 0)
				activateInstallation.ActivationData
					= SystemIdentifier.GenerateActivationDataXml(CurrentIdentifiers);

			// Responses are later checked against this session code, so the session code must not
			// be reset between building this request and processing its response.
			activateInstallation.SessionCode = CurrentSessionCode;
			activateInstallation.UseEncryption = this.usesWebServiceEncryption();

			string request = activateInstallation.GenerateEncryptedRequest();

			if (String.IsNullOrEmpty(request))
			{
				this.LastError = activateInstallation.LastError;
				return "";
			}

			else
				return request;
		}

		/// <summary>
		/// Returns the status request but does not actually send it over the network.
		/// </summary>
		/// <remarks>
		/// Used to construct a new license file instead of sending an HTTP request 
		/// to the GarraVan server.
		/// </remarks>
		/// <returns>
		/// Returns an XML document which contains the status request.
		/// </returns>
		public virtual String GetCheckInstallationStatusRequest()
		{
			// No InstallationID guard exists on this offline path. The request is built with
			// whatever ID is currently set, even an empty one.
			CheckInstallationStatus checkInstallationStatus
				= new CheckInstallationStatus(GetEncryptionKey());
			checkInstallationStatus.InstallationID = InstallationID;
			checkInstallationStatus.ProductVersion = ProductVersion;
			checkInstallationStatus.SessionCode = CurrentSessionCode;
			checkInstallationStatus.UseEncryption = this.usesWebServiceEncryption();

			string result = checkInstallationStatus.GenerateEncryptedRequest();

			if (String.IsNullOrEmpty(result))
			{
				LastError = checkInstallationStatus.LastError;
				return "";
			}

			else
				return result;
		}

		/// <summary>
		/// Creates a request to deactivate an installation from the GarraVan
		/// website, rather than sending an HTTP request to the GarraVan server.
		/// </summary>
		/// <remarks>
		/// Before invoking this method, the <c>InstallationID</c>
		/// property must be set to a valid installation ID.
		/// </remarks>
		/// <returns>
		/// An XML document which contains the deactivation request.
		/// </returns>
		public virtual String GetDeactivateInstallationRequest()
		{
			DeactivateInstallation deactivateInstallation
				= new DeactivateInstallation(GetEncryptionKey());
			deactivateInstallation.InstallationID = InstallationID;
			deactivateInstallation.SessionCode = CurrentSessionCode;
			deactivateInstallation.UseEncryption = this.usesWebServiceEncryption();

			String request = deactivateInstallation.GenerateEncryptedRequest();

			if (String.IsNullOrEmpty(request))
			{
				LastError = deactivateInstallation.LastError;
				return "";
			}

			else
				return request;
		}

		/// <summary>
		/// Returns the license refresh request but does not actually send it over the network.
		/// </summary>
		/// <remarks>
		/// A license refresh request is used to construct a new license file instead
		/// of sending an HTTP request to the GarraVan server.
		/// </remarks>
		/// <returns>
		/// An XML document which contains the license refresh request.
		/// </returns>
		public virtual String GetLicenseRefreshRequest()
		{
			// The session code embedded here must match CurrentSessionCode when
			// ProcessLicenseRefreshResponse runs.
			GetLicenseFile getLicenseFile
				= new GetLicenseFile(GetEncryptionKey());
			getLicenseFile.InstallationID = InstallationID;
			getLicenseFile.SessionCode = CurrentSessionCode;
			getLicenseFile.UseEncryption = this.usesWebServiceEncryption();

			string request = getLicenseFile.GenerateEncryptedRequest();

			if (String.IsNullOrEmpty(request))
			{
				this.LastError = getLicenseFile.LastError;
				return "";
			}

			else
				return request;
		}

		/// <summary>
		/// Adds all identifiers currently available on the running system
		/// to the list of current identifiers.
		/// </summary>
		public void InitializeCurrentIdentifiers()
		{
			// Identifiers are appended, never cleared, so calling this again adds duplicates to
			// CurrentIdentifiers. NumberOfMatchingIdentifiers still counts each authorized
			// identifier at most once.
			foreach (SystemIdentifierAlgorithm algorithm in m_identifierAlgorithms)
				foreach (SystemIdentifier id in algorithm.GetIdentifiers())
					CurrentIdentifiers.Add(id);
		}


		/// <summary>
		/// Purpose: This method loads information from the License data into the license object.
		/// </summary>
		/// <param name="xml">
		/// An XML representation of the data.
		/// </param>
		/// <returns>
		/// A value which indicates whether the load was successful or not.
		/// </returns>
		protected virtual bool initializeFromXml(XmlDocument xml)
		{
			// Each value is read from under GarraVan/PrivateData/License. The descendant axis lets
			// that path sit anywhere in the document. When a node is absent, the field keeps
			// whatever value it already had.
			XmlHelper.GetNodeValue(xml, "descendant::GarraVan/PrivateData/License/FormatVersion",
				ref m_formatVersion, true);
			XmlHelper.GetNodeValue(xml, "descendant::GarraVan/PrivateData/License/LicenseID",
				ref m_licenseId);
			XmlHelper.GetNodeValue(xml, "descendant::GarraVan/PrivateData/License/QuantityOrdered",
				ref m_quantityOrdered);
			XmlHelper.GetNodeValue(xml, "descendant::GarraVan/PrivateData/License/InstallationID",
				ref m_installationId, true);
			XmlHelper.GetNodeValue(xml, "descendant::GarraVan/PrivateData/License/InstallationName",
				ref m_installationName, true);
			XmlHelper.GetNodeValue(xml, "descendant::GarraVan/PrivateData/License/SignatureDate",
				ref m_signatureDate);
			XmlHelper.GetNodeValue(xml, "descendant::GarraVan/PrivateData/License/EffectiveStartDate",
				ref m_effectiveStartDate);
			XmlHelper.GetNodeValue(xml, "descendant::GarraVan/PrivateData/License/EffectiveEndDate",
				ref m_effectiveEndDate);
			XmlHelper.GetNodeValue(xml, "descendant::GarraVan/PrivateData/License/UserDefinedString1",
				ref m_userDefinedString1, true);
			XmlHelper.GetNodeValue(xml, "descendant::GarraVan/PrivateData/License/UserDefinedString2",
				ref m_userDefinedString2, true);
			XmlHelper.GetNodeValue(xml, "descendant::GarraVan/PrivateData/License/UserDefinedString3",
				ref m_userDefinedString3, true);
			XmlHelper.GetNodeValue(xml, "descendant::GarraVan/PrivateData/License/UserDefinedString4",
				ref m_userDefinedString4, true);
			XmlHelper.GetNodeValue(xml, "descendant::GarraVan/PrivateData/License/UserDefinedString5",
				ref m_userDefinedString5, true);
			XmlHelper.GetNodeValue(xml, "descendant::GarraVan/PrivateData/License/UserDefinedString6",
				ref m_userDefinedString6, true);
			XmlHelper.GetNodeValue(xml, "descendant::GarraVan/PrivateData/License/UserDefinedString7",
				ref m_userDefinedString7, true);
			XmlHelper.GetNodeValue(xml, "descendant::GarraVan/PrivateData/License/UserDefinedString8",
				ref m_userDefinedString8, true);
			XmlHelper.GetNodeValue(xml, "descendant::GarraVan/PrivateData/License/UserDefinedString9",
				ref m_userDefinedString9, true);
			XmlHelper.GetNodeValue(xml, "descendant::GarraVan/PrivateData/License/UserDefinedString10",
				ref m_userDefinedString10, true);
			XmlHelper.GetNodeValue(xml, "descendant::GarraVan/PrivateData/License/UserDefinedNumber1",
				ref m_userDefinedNumber1);
			XmlHelper.GetNodeValue(xml, "descendant::GarraVan/PrivateData/License/UserDefinedNumber2",
				ref m_userDefinedNumber2);
			XmlHelper.GetNodeValue(xml, "descendant::GarraVan/PrivateData/License/UserDefinedNumber3",
				ref m_userDefinedNumber3);
			XmlHelper.GetNodeValue(xml, "descendant::GarraVan/PrivateData/License/UserDefinedNumber4",
				ref m_userDefinedNumber4);
			XmlHelper.GetNodeValue(xml, "descendant::GarraVan/PrivateData/License/UserDefinedNumber5",
				ref m_userDefinedNumber5);
			XmlHelper.GetNodeValue(xml, "descendant::GarraVan/PrivateData/License/UserDefinedDate1",
				ref m_userDefinedDate1);
			XmlHelper.GetNodeValue(xml, "descendant::GarraVan/PrivateData/License/UserDefinedDate2",
				ref m_userDefinedDate2);
			XmlHelper.GetNodeValue(xml, "descendant::GarraVan/PrivateData/License/UserDefinedDate3",
				ref m_userDefinedDate3);
			XmlHelper.GetNodeValue(xml, "descendant::GarraVan/PrivateData/License/UserDefinedDate4",
				ref m_userDefinedDate4);
			XmlHelper.GetNodeValue(xml, "descendant::GarraVan/PrivateData/License/UserDefinedDate5",
				ref m_userDefinedDate5);
			XmlHelper.GetNodeValue(xml, "descendant::GarraVan/PrivateData/License/UserDefinedFloat1",
				ref m_userDefinedFloat1);
			XmlHelper.GetNodeValue(xml, "descendant::GarraVan/PrivateData/License/UserDefinedFloat2",
				ref m_userDefinedFloat2);
			XmlHelper.GetNodeValue(xml, "descendant::GarraVan/PrivateData/License/UserDefinedFloat3",
				ref m_userDefinedFloat3);
			XmlHelper.GetNodeValue(xml, "descendant::GarraVan/PrivateData/License/UserDefinedFloat4",
				ref m_userDefinedFloat4);
			XmlHelper.GetNodeValue(xml, "descendant::GarraVan/PrivateData/License/UserDefinedFloat5",
				ref m_userDefinedFloat5);
			XmlHelper.GetNodeValue(xml, "descendant::GarraVan/PrivateData/License/LatestVersion",
				ref m_latestVersion, true);
			XmlHelper.GetNodeValue(xml, "descendant::GarraVan/PrivateData/License/LatestVersion",
				ref m_latestVersion, true);
			XmlHelper.GetNodeValue(xml, "descendant::GarraVan/PrivateData/License/TriggerCode",
				ref m_triggerCode);
			XmlHelper.GetNodeValue(xml, "descendant::GarraVan/PrivateData/License/TriggerCodeFixedValue",
				ref m_triggerCodeFixedValue);
			XmlHelper.GetNodeValue(xml, "descendant::GarraVan/PrivateData/License/LicenseCustomData",
				ref m_licenseCustomData, false);
			XmlHelper.GetNodeValue(xml, "descendant::GarraVan/PrivateData/License/LicenseCounter",
				ref m_licenseCounter);
			XmlHelper.GetNodeValue(xml, "descendant::GarraVan/PrivateData/License/LicenseUpdate",
				ref m_licenseUpdate);


			// Newer classes
			m_author = new LicenseAuthor(xml.DocumentElement);
			m_customer = new LicenseCustomer(xml.DocumentElement);
			m_distributor = new LicenseDistributor(xml.DocumentElement);
			m_product = new LicenseProduct(xml.DocumentElement);
			m_productOption = new LicenseProductOption(xml.DocumentElement);


			// The list is cleared in place, so any reference previously obtained from
			// AuthorizedIdentifiers sees the new contents instead of a snapshot.
			AuthorizedIdentifiers.Clear();

			// GetElementsByTagName searches the entire document, not only the License element, so
			// any SystemIdentifier element anywhere is considered.
			foreach (XmlNode node in xml.GetElementsByTagName("SystemIdentifier"))
			{
				SystemIdentifier identifier;

				// A node that fails to parse is skipped silently. An unreadable identifier lowers
				// the authorized count without raising an error.
				if (SystemIdentifier.TryParse(node.OuterXml, out identifier))
					AuthorizedIdentifiers.Add(identifier);
			}


			// This always reports success. Missing or malformed values show up only as defaults in
			// the fields.
			return true;
		}

		/// <summary>
		/// Loads a license file into the License object.
		/// </summary>
		/// <param name="data">
		/// The license file contents to load.
		/// </param>
		/// <returns>
		/// A value which indicates whether the load was successful or not.
		/// </returns>
		public virtual bool Load(String data)
		{
			// Both flags are cleared before any check, so an early return leaves them false and
			// never keeps the state of an earlier successful load.
			m_isLicenseDecrypted = false;
			m_isLicenseVerified = false;

			// A tamper or invalid-licence error already stored in LastError blocks every later
			// load on this instance. A fresh licence file does not clear it.
			if ((int)LicenseError.LicenseErrorType.TamperDetected == LastError.ErrorNumber ||
				(int)LicenseError.LicenseErrorType.LicenseInvalid == LastError.ErrorNumber)
				return false;
			else if (LastError.ErrorNumber == (int)LicenseError.LicenseErrorType.AuthorEvaluationExpired ||
				m_encryptionKey.IsEvaluationExpired)
				return false;

			else
			{
				XmlRsaDecryption decryption = new XmlRsaDecryption(m_encryptionKey, data);
				// When the file is not encrypted, decryption is still run with encryption omitted,
				// so the document still goes through Process.
				if (!m_useEncryptedFile)
					decryption.EncryptionOptions = XmlRsaEncryptionOptions.OmitEncryption;

				if (!decryption.Process())
				{
					LastError = decryption.LastError;
					return false;
				}

				else
				{
					// The flags and m_licenseFile change only after Process succeeds. A failed
					// decryption keeps the previously loaded document.
					m_isLicenseDecrypted = true;
					m_isLicenseVerified = true;
					m_licenseFile = decryption.OutputDocument;
					return initializeFromXml(m_licenseFile);
				}
			}
		}

		/// <summary>
		/// Loads a license file into the License object.
		/// </summary>
		/// <param name="path">
		/// The file path of the license file to load.
		/// </param>
		/// <returns>
		/// A value which indicates whether the load was successful or not.
		/// </returns>
		public bool LoadFile(String path)
		{
			bool result = false;

			// These are the same gates as in Load. When tamper or invalid-licence blocks the call,
			// LastError is left as it was and false is returned.
			if ((int)LicenseError.LicenseErrorType.TamperDetected != LastError.ErrorNumber &&
				(int)LicenseError.LicenseErrorType.LicenseInvalid != LastError.ErrorNumber)
			{
				if (LastError.ErrorNumber != (int)LicenseError.LicenseErrorType.AuthorEvaluationExpired &&
					!m_encryptionKey.IsEvaluationExpired)
				{
					try
					{
						// Exceptions from reading the file, such as a missing path or denied
						// access, become LoadFileUnhandled instead of propagating. Failures inside
						// Load keep the error that Load set.
						result = Load(File.ReadAllText(path));
					}

					catch (Exception exception)
					{
						result = false;
						LastError = new LicenseError(LicenseError.LicenseErrorType.LoadFileUnhandled,
							exception);
					}
				}

				else
					LastError = new LicenseError(LicenseError.LicenseErrorType.AuthorEvaluationExpired);
			}

			return result;
		}

		/// <summary>
		/// Internal method used to initialize the license object.
		/// </summary>
		[Obsolete("This function is being phased-out for added security. Use an overload which accepts an AuthorEncryptionKey object instead.")]
		private void initialize(String serverKey, String clientKey, bool useEncryptedFile,
			bool useWebServiceEncryption, int productId, String encryptionKey, String productVersion,
			List<SystemIdentifierAlgorithm> identifierAlgorithms)
		{
			// The string key parts are wrapped in an AuthorEncryptionKey. Note the argument order:
			// encryption key, then client key, then server key.
			initialize(new AuthorEncryptionKey(encryptionKey, clientKey, serverKey),
				useEncryptedFile, useWebServiceEncryption, productId, productVersion,
				identifierAlgorithms);
		}

		/// <summary>
		/// Internal method used to initialize the license object.
		/// </summary>
		private void initialize(AuthorEncryptionKey encryptionKey, bool useEncryptedFile,
			bool useWebServiceEncryption, int productId, String productVersion,
			List<SystemIdentifierAlgorithm> identifierAlgorithms)
		{
			m_encryptionKey = encryptionKey;

			// Key errors are copied into LastError but do not stop construction. Load and the web
			// calls still run with the key as built.
			if (m_encryptionKey.LastError.ErrorNumber != (int)LicenseError.LicenseErrorType.Success)
				LastError = m_encryptionKey.LastError;

			m_useEncryptedFile = useEncryptedFile;
			m_useWebServiceEncryption = useWebServiceEncryption;
			m_thisProductId = productId;
			m_productVersion = productVersion;
			// This assigns a reference, not a copy, so later changes to the caller's list affect
			// which algorithms InitializeCurrentIdentifiers uses.
			m_identifierAlgorithms = identifierAlgorithms;

			// The runtime type is checked, so only WritableLicense instances, including its
			// subclasses, switch the five child objects to writable.
			if (this is WritableLicense)
			{
				Author.SetWritable(true);
				Customer.SetWritable(true);
				Distributor.SetWritable(true);
				Product.SetWritable(true);
				ProductOption.SetWritable(true);
			}

			// This runs last because it needs m_identifierAlgorithms to have been assigned above.
			InitializeCurrentIdentifiers();
		}

		/// <summary>
		/// Gets a value which indicates whether web services should be encrypted.
		/// </summary>
		/// <returns>
		/// A value which indicates whether web services should be encrypted.
		/// </returns>
		internal bool usesWebServiceEncryption()
		{
			return m_useWebServiceEncryption;
		}

		/// <summary>
		/// Processes an response XML for a previously invoked session
		/// that activated a license file.
		/// </summary>
		/// <param name="response">
		/// The XML document response to process.
		/// </param>
		/// <returns>
		/// A value which indicates whether the response was successfully processed.
		/// </returns>
		public virtual bool ProcessActivateInstallationLicenseFileResponse(String response, ref String licenseContent)
		{
			// A response that is not well-formed XML is reported as InvalidResponse rather than
			// thrown.
			XmlDocument document = new XmlDocument();

			try
			{
				document.LoadXml(response);

				return ProcessActivateInstallationLicenseFileResponse(document.DocumentElement, ref licenseContent);
			}

			catch (Exception exception)
			{
				LastError = new LicenseError(LicenseError.LicenseErrorType.InvalidResponse,
					exception);
				return false;
			}
		}


		/// <summary>
		/// Processes an response XML for a previously invoked session
		/// that activated a license file.
		/// </summary>
		/// <param name="response">
		/// The XML document response to process.
		/// </param>
		/// <returns>
		/// A value which indicates whether the response was successfully processed.
		/// </returns>
		public virtual bool ProcessActivateInstallationLicenseFileResponse(XmlNode response, ref String licenseContent)
		{
			// The output is cleared first, so a rejected response yields an empty licence string.
			licenseContent = "";

			// The processor is given the current session code, so a response to a request built
			// before ResetSessionCode, or before a change to CurrentSessionCode, is checked
			// against the new value.
			ActivateInstallationLicenseFile activateInstallationLicenseFile
				= new ActivateInstallationLicenseFile(GetEncryptionKey());
			activateInstallationLicenseFile.SessionCode = CurrentSessionCode;
			activateInstallationLicenseFile.UseEncryption = this.usesWebServiceEncryption();

			if (!activateInstallationLicenseFile.ProcessResponse(ref response))
			{
				LastError = activateInstallationLicenseFile.LastError;
				return false;
			}

			else
			{
				// The installation ID is taken only from a response that passed processing.
				m_installationId = activateInstallationLicenseFile.InstallationID;
				licenseContent = activateInstallationLicenseFile.LicenseFileContents;

				return true;
			}
		}

		/// <summary>
		/// Processes an response XML for a previously invoked session
		/// that activated an installation.
		/// </summary>
		/// <param name="response">
		/// The XML document response to process.
		/// </param>
		/// <returns>
		/// A value which indicates whether the response was successfully processed.
		/// </returns>
		public virtual bool ProcessActivationResponse(String response)
		{
			XmlDocument document = new XmlDocument();

			try
			{
				document.LoadXml(response);

				return ProcessActivationResponse(document.DocumentElement);
			}

			catch (Exception exception)
			{
				LastError = new LicenseError(LicenseError.LicenseErrorType.InvalidResponse,
					exception);
				return false;
			}
		}

		/// <summary>
		/// Processes an response XML for a previously invoked session
		/// that activated an installation.
		/// </summary>
		/// <param name="response">
		/// The XML document response to process.
		/// </param>
		/// <returns>
		/// A value which indicates whether the response was successfully processed.
		/// </returns>
		public virtual bool ProcessActivationResponse(XmlNode response)
		{
			ActivateInstallation activateInstallation
				= new ActivateInstallation(GetEncryptionKey());
			// The session code and encryption setting must be the same as when the request was
			// generated, or the response cannot be matched or decrypted.
			activateInstallation.SessionCode = CurrentSessionCode;
			activateInstallation.UseEncryption = this.usesWebServiceEncryption();

			if (!activateInstallation.ProcessResponse(ref response))
			{
				LastError = activateInstallation.LastError;
				return false;
			}

			else
			{
				m_installationId = activateInstallation.InstallationID;
				return true;
			}
		}

		/// <summary>
		/// Processes an response XML for a previously invoked session
		/// that queried the status for an installation.
		/// </summary>
		/// <param name="response">
		/// The XML document response to process.
		/// </param>
		/// <returns>
		/// A value which indicates whether the response was successfully processed.
		/// </returns>
		public virtual bool ProcessCheckInstallationStatusResponse(String response)
		{
			XmlDocument document = new XmlDocument();

			try
			{
				document.LoadXml(response);

				return ProcessCheckInstallationStatusResponse(document.DocumentElement);
			}

			catch (Exception exception)
			{
				LastError = new LicenseError(LicenseError.LicenseErrorType.InvalidResponse,
					exception);
				return false;
			}
		}

		/// <summary>
		/// Processes an response XML for a previously invoked session
		/// that queried the status for an installation.
		/// </summary>
		/// <param name="response">
		/// The XML document response to process.
		/// </param>
		/// <returns>
		/// A value which indicates whether the response was successfully processed.
		/// </returns>
		public virtual bool ProcessCheckInstallationStatusResponse(XmlNode response)
		{
			CheckInstallationStatus checkInstallationStatus =
				new CheckInstallationStatus(GetEncryptionKey());
			checkInstallationStatus.SessionCode = CurrentSessionCode;
			checkInstallationStatus.UseEncryption = this.usesWebServiceEncryption();

			if (!checkInstallationStatus.ProcessResponse(ref response))
			{
				LastError = checkInstallationStatus.LastError;
				return false;
			}

			else
				return true;
		}

		/// <summary>
		/// Processes an response XML for a previously invoked session
		/// that deactivated an installation.
		/// </summary>
		/// <param name="response">
		/// The XML document response to process.
		/// </param>
		/// <returns>
		/// A value which indicates whether the response was successfully processed.
		/// </returns>
		public virtual bool ProcessDeactivateInstallationResponse(String response)
		{
			XmlDocument document = new XmlDocument();

			try
			{
				document.LoadXml(response);

				return ProcessDeactivateInstallationResponse(document.DocumentElement);
			}

			catch (Exception exception)
			{
				LastError = new LicenseError(LicenseError.LicenseErrorType.InvalidResponse,
					exception);
				return false;
			}
		}

		/// <summary>
		/// Processes an response XML for a previously invoked session
		/// that deactivated an installation.
		/// </summary>
		/// <param name="response">
		/// The XML document response to process.
		/// </param>
		/// <returns>
		/// A value which indicates whether the response was successfully processed.
		/// </returns>
		public virtual bool ProcessDeactivateInstallationResponse(XmlNode response)
		{
			DeactivateInstallation deactivateInstallation =
				new DeactivateInstallation(GetEncryptionKey());
			deactivateInstallation.SessionCode = CurrentSessionCode;
			deactivateInstallation.UseEncryption = this.usesWebServiceEncryption();

			if (!deactivateInstallation.ProcessResponse(ref response))
			{
				LastError = deactivateInstallation.LastError;
				return false;
			}

			else
				return true;
		}

		/// <summary>
		/// Processes an response XML for a previously invoked session
		/// that refreshed an installation license file.
		/// </summary>
		/// <param name="response">
		/// The XML document response to process.
		/// </param>
		/// <returns>
		/// A value which indicates whether the response was successfully processed.
		/// </returns>
		public virtual bool ProcessLicenseRefreshResponse(String response, ref String licenseContent)
		{
			XmlDocument document = new XmlDocument();

			try
			{
				document.LoadXml(response);

				return ProcessLicenseRefreshResponse(document.DocumentElement, ref licenseContent);
			}

			catch (Exception exception)
			{
				LastError = new LicenseError(LicenseError.LicenseErrorType.InvalidResponse,
					exception);
				return false;
			}
		}

		/// <summary>
		/// Processes an response XML for a previously invoked session
		/// that refreshed an installation license file.
		/// </summary>
		/// <param name="response">
		/// The XML document response to process.
		/// </param>
		/// <returns>
		/// A value which indicates whether the response was successfully processed.
		/// </returns>
		public virtual bool ProcessLicenseRefreshResponse(XmlNode response, ref String licenseContent)
		{
			GetLicenseFile getLicenseFile
				= new GetLicenseFile(GetEncryptionKey());
			getLicenseFile.SessionCode = CurrentSessionCode;
			getLicenseFile.UseEncryption = usesWebServiceEncryption();

			// ProcessResponse takes the node by reference and may replace it. The caller's
			// variable is a local copy, so the caller's node is not affected.
			if (!getLicenseFile.ProcessResponse(ref response))
			{
				LastError = getLicenseFile.LastError;
				return false;
			}

			else
			{
				licenseContent = getLicenseFile.LicenseFileContents;
				return true;
			}
		}

		/// <summary>
		/// Refreshes an installation license from the GarraVan website.
		/// </summary>
		/// <remarks>
		/// Before invoking this method, the InstallationID
		/// property value must be set.
		/// </remarks>
		/// <returns>
		/// A value which indicates whether the operation succeeded or failed.
		/// If the operation failed, the LastError object will be set to indicate
		/// the nature of the failure.
		/// </returns>
		public virtual bool RefreshLicense(ref String licenseContent)
		{
			return RefreshLicense(new XmlLicenseFileService(), ref licenseContent);
		}

		/// <summary>
		/// Refreshes an installation license from the GarraVan website.
		/// </summary>
		/// <remarks>
		/// Before invoking this method, the InstallationID
		/// property value must be set.
		/// </remarks>
		public virtual bool RefreshLicense(XmlLicenseFileService client, ref String licenseContent)
		{
			licenseContent = "";

			// Without an installation ID, nothing is sent and the output stays empty.
			if (String.IsNullOrEmpty(InstallationID))
			{
				LastError = new LicenseError(LicenseError.LicenseErrorType.InstallationIdInvalid);
				return false;
			}

			else
			{
				GetLicenseFile getLicenseFile
					= new GetLicenseFile(GetEncryptionKey());
				getLicenseFile.InstallationID = InstallationID;
				getLicenseFile.WebServiceClient = client;
				getLicenseFile.UseEncryption = this.usesWebServiceEncryption();

				if (!getLicenseFile.CallWebService())
				{
					LastError = getLicenseFile.LastError;
					return false;
				}

				else
				{
					licenseContent = getLicenseFile.LicenseFileContents;
					return true;
				}
			}
		}

		/// <summary>
		/// Refreshes an installation license from the GarraVan website.
		/// </summary>
		/// <remarks>
		/// Before invoking this method, the InstallationID
		/// property value must be set.
		/// </remarks>
		public virtual bool RefreshLicense(String endpoint, ref String licenseContent)
		{
			try
			{
				XmlLicenseFileService client = new XmlLicenseFileService();
				client.Url = endpoint;

				return RefreshLicense(client, ref licenseContent);
			}

			catch (Exception exception)
			{
				LastError = new LicenseError(LicenseError.LicenseErrorType.WebServiceGeneral,
					exception);
				return false;
			}
		}

		public void ResetSessionCode()
		{
			// Once this runs, responses that are processed afterwards are checked against the new
			// code.
			CurrentSessionCode = Guid.NewGuid().ToString();
		}

		/// <summary>
		/// Purpose: This method converts the License object data to an XML format.
		/// This method is only valid if the license has previously been successfully
		/// loaded.
		/// </summary>
		/// <returns>
		/// The license information in XML format.
		/// </returns>
		internal virtual XmlDocument ToXml()
		{
			// Values equal to their defaults are left out, so reading the document back leaves
			// those fields at their constructor defaults. The defaults are an empty string,
			// DateTime.MinValue, or 0.
			XmlDocument document = XmlHelper.CreateDocument("GarraVan");
			XmlElement node = XmlHelper.AddNewElement(ref document, "PrivateData", "");
			XmlElement license = XmlHelper.AddNewElement(ref document, ref node, "License", "");

			if (!String.IsNullOrEmpty(FormatVersion))
				XmlHelper.AddNewElement(ref document, ref license, "FormatVersion", FormatVersion);

			// These four elements are always written, even when their value is 0.
			XmlHelper.AddNewElement(ref document, ref license, "LicenseID", LicenseID);
			XmlHelper.AddNewElement(ref document, ref license, "QuantityOrdered", QuantityOrdered);
			// The product and option IDs are taken from the child objects, not from ThisProductID.
			XmlHelper.AddNewElement(ref document, ref license, "ProductID", Product.ProductID);
			XmlHelper.AddNewElement(ref document, ref license, "ProdOptionID", ProductOption.ProdOptionID);

			if (!String.IsNullOrEmpty(InstallationID))
				XmlHelper.AddNewElement(ref document, ref license, "InstallationID", InstallationID);
			if (!String.IsNullOrEmpty(InstallationName))
				XmlHelper.AddNewElement(ref document, ref license, "InstallationName", InstallationName);
			if (SignatureDate != DateTime.MinValue)
				XmlHelper.AddNewElement(ref document, ref license, "SignatureDate", SignatureDate);
			if (EffectiveStartDate != DateTime.MinValue)
				XmlHelper.AddNewElement(ref document, ref license, "EffectiveStartDate", EffectiveStartDate);
			if (EffectiveEndDate != DateTime.MinValue)
				XmlHelper.AddNewElement(ref document, ref license, "EffectiveEndDate", EffectiveEndDate);
			if (!String.IsNullOrEmpty(UserDefinedString1))
				XmlHelper.AddNewElement(ref document, ref license, "UserDefinedString1", UserDefinedString1);
			if (!String.IsNullOrEmpty(UserDefinedString2))
				XmlHelper.AddNewElement(ref document, ref license, "UserDefinedString2", UserDefinedString2);
			if (!String.IsNullOrEmpty(UserDefinedString3))
				XmlHelper.AddNewElement(ref document, ref license, "UserDefinedString3", UserDefinedString3);
			if (!String.IsNullOrEmpty(UserDefinedString4))
				XmlHelper.AddNewElement(ref document, ref license, "UserDefinedString4", UserDefinedString4);
			if (!String.IsNullOrEmpty(UserDefinedString5))
				XmlHelper.AddNewElement(ref document, ref license, "UserDefinedString5", UserDefinedString5);
			if (!String.IsNullOrEmpty(UserDefinedString6))
				XmlHelper.AddNewElement(ref document, ref license, "UserDefinedString6", UserDefinedString6);
			if (!String.IsNullOrEmpty(UserDefinedString7))
				XmlHelper.AddNewElement(ref document, ref license, "UserDefinedString7", UserDefinedString7);
			if (!String.IsNullOrEmpty(UserDefinedString8))
				XmlHelper.AddNewElement(ref document, ref license, "UserDefinedString8", UserDefinedString8);
			if (!String.IsNullOrEmpty(UserDefinedString9))
				XmlHelper.AddNewElement(ref document, ref license, "UserDefinedString9", UserDefinedString9);
			if (!String.IsNullOrEmpty(UserDefinedString10))
				XmlHelper.AddNewElement(ref document, ref license, "UserDefinedString10", UserDefinedString10);
			if (UserDefinedNumber1 != 0)
				XmlHelper.AddNewElement(ref document, ref license, "UserDefinedNumber1", UserDefinedNumber1);
			if (UserDefinedNumber2 != 0)
				XmlHelper.AddNewElement(ref document, ref license, "UserDefinedNumber2", UserDefinedNumber2);
			if (UserDefinedNumber3 != 0)
				XmlHelper.AddNewElement(ref document, ref license, "UserDefinedNumber3", UserDefinedNumber3);
			if (UserDefinedNumber4 != 0)
				XmlHelper.AddNewElement(ref document, ref license, "UserDefinedNumber4", UserDefinedNumber4);
			if (UserDefinedNumber5 != 0)
				XmlHelper.AddNewElement(ref document, ref license, "UserDefinedNumber5", UserDefinedNumber5);
			if (UserDefinedDate1 != DateTime.MinValue)
				XmlHelper.AddNewElement(ref document, ref license, "UserDefinedDate1", UserDefinedDate1);
			if (UserDefinedDate2 != DateTime.MinValue)
				XmlHelper.AddNewElement(ref document, ref license, "UserDefinedDate2", UserDefinedDate2);
			if (UserDefinedDate3 != DateTime.MinValue)
				XmlHelper.AddNewElement(ref document, ref license, "UserDefinedDate3", UserDefinedDate3);
			if (UserDefinedDate4 != DateTime.MinValue)
				XmlHelper.AddNewElement(ref document, ref license, "UserDefinedDate4", UserDefinedDate4);
			if (UserDefinedDate5 != DateTime.MinValue)
				XmlHelper.AddNewElement(ref document, ref license, "UserDefinedDate5", UserDefinedDate5);
			if (UserDefinedFloat1 != 0)
				XmlHelper.AddNewElement(ref document, ref license, "UserDefinedFloat1", UserDefinedFloat1);
			if (UserDefinedFloat2 != 0)
				XmlHelper.AddNewElement(ref document, ref license, "UserDefinedFloat2", UserDefinedFloat2);
			if (UserDefinedFloat3 != 0)
				XmlHelper.AddNewElement(ref document, ref license, "UserDefinedFloat3", UserDefinedFloat3);
			if (UserDefinedFloat4 != 0)
				XmlHelper.AddNewElement(ref document, ref license, "UserDefinedFloat4", UserDefinedFloat4);
			if (UserDefinedFloat5 != 0)
				XmlHelper.AddNewElement(ref document, ref license, "UserDefinedFloat5", UserDefinedFloat5);
			if (!String.IsNullOrEmpty(LatestVersion))
				XmlHelper.AddNewElement(ref document, ref license, "LatestVersion", LatestVersion);
			if (TriggerCode != 0)
				XmlHelper.AddNewElement(ref document, ref license, "TriggerCode", TriggerCode);
			if (TriggerCodeFixedValue != 0)
				XmlHelper.AddNewElement(ref document, ref license, "TriggerCodeFixedValue", TriggerCodeFixedValue);
			if (!String.IsNullOrEmpty(m_licenseCustomData))
			{
				// Custom data that parses as XML is embedded as a LicenseCustomData element
				// containing that document. Any other text is written as the element's text value.
				bool isXml = true;
				XmlDocument xml = new XmlDocument();

				try
				{
					xml.LoadXml(m_licenseCustomData);
				}

				catch
				{
					isXml = false;
				}

				if (isXml)
				{
					XmlDocument xml2 = XmlHelper.CreateDocument("LicenseCustomData");
					XmlHelper.ImportDocument(ref xml2, xml);
					XmlHelper.ImportDocument(ref document, ref license, xml2);
				}

				else
					XmlHelper.AddNewElement(ref document, ref license, "LicenseCustomData", m_licenseCustomData);
			}

			if (LicenseCounter != 0)
				XmlHelper.AddNewElement(ref document, ref license, "LicenseCounter", LicenseCounter);
			if (!String.IsNullOrEmpty(LicenseUpdate))
				XmlHelper.AddNewElement(ref document, ref license, "LicenseUpdate", LicenseUpdate);

			// The child objects are appended after all scalar fields, each as its own subtree
			// under License.
			XmlHelper.ImportDocument(ref document, ref license, Author.ToXml());
			XmlHelper.ImportDocument(ref document, ref license, Customer.ToXml());
			XmlHelper.ImportDocument(ref document, ref license, Distributor.ToXml());
			XmlHelper.ImportDocument(ref document, ref license, Product.ToXml());
			XmlHelper.ImportDocument(ref document, ref license, ProductOption.ToXml());

			return document;
		}

		/// <summary>
		/// Purpose: This method checks a provided session code against the last
		/// session code the client generated.  It is typically used to ensure
		/// the validity of an instantiated object.
		/// </summary>
		/// <param name="responseDocument">
		/// The XML response document which contains the session code to verify.
		/// </param>
		/// <param name="validationRequired">
		/// Indicates whether the session code is required in the session XML, or if a blank
		/// session code is permitted.
		/// </param>
		/// <returns>
		/// True if the session code is valid, false otherwise.
		/// </returns>
		[Obsolete("The ValidationSessionCode method should no longer be used.  Simply setting the value of the CurrentSessionCode property or calling the ResetSessionCode method before making web service calls now results in validation being performed automatically.")]
		public bool ValidateSessionCode(String responseDocument, bool validationRequired)
		{
			try
			{
				XmlDocument response = new XmlDocument();
				response.LoadXml(responseDocument);

				return ValidateSessionCode(response, validationRequired);
			}

			catch (Exception exception)
			{
				LastError = new LicenseError(LicenseError.LicenseErrorType.InvalidResponse,
					exception);
				return false;
			}
		}

		/// <summary>
		/// Purpose: This method checks a provided session code against the last
		/// session code the client generated.  It is typically used to ensure
		/// the validity of an instantiated object.
		/// </summary>
		/// <param name="responseDocument">
		/// The XML response document which contains the session code to verify.
		/// </param>
		/// <param name="validationRequired">
		/// Indicates whether the session code is required in the session XML, or if a blank
		/// session code is permitted.
		/// </param>
		/// <returns>
		/// True if the session code is valid, false otherwise.
		/// </returns>
		[Obsolete("The ValidationSessionCode method should no longer be used.  Simply setting the value of the CurrentSessionCode property or calling the ResetSessionCode method before making web service calls now results in validation being performed automatically.")]
		public bool ValidateSessionCode(XmlDocument responseDocument, bool validationRequired)
		{
			// Only the outer layer is decrypted, because Recursive is false. That is enough to
			// read PrivateData/SessionCode.
			XmlRsaDecryption decryption = new XmlRsaDecryption(GetEncryptionKey(),
				responseDocument);
			decryption.Recursive = false;

			if (!usesWebServiceEncryption())
				decryption.EncryptionOptions = XmlRsaEncryptionOptions.OmitEncryption;

			if (!decryption.Process())
			{
				LastError = decryption.LastError;
				return false;
			}

			else
			{
				String sessionCode = "";
				XmlHelper.GetNodeValue(decryption.OutputDocument.DocumentElement, "PrivateData/SessionCode",
					ref sessionCode);
				// The code must equal m_currentSessionCode exactly. Any mismatch sets
				// InvalidSessionCode.
				if ((String.IsNullOrEmpty(sessionCode) && validationRequired) ||
					sessionCode != m_currentSessionCode)
				{
					LastError = new LicenseError(LicenseError.LicenseErrorType.InvalidSessionCode);
					return false;
				}

				else
					return true;
			}
		}

		/// <summary>
		/// Checks the system time against the default time server.
		/// A detected timestamp which is within 5 minutes of the current time is considered a match.
		/// </summary>
		/// <returns>
		/// A value which indicates whether the operation succeeded or failed.
		/// If the operation failed, the LastError object will be set to indicate
		/// the nature of the failure.
		/// </returns>
		[Obsolete("VerifySystemDateTime has been deprecated.  Please use AddTimeServerCheck and CheckTimeAgainstServers instead.")]
		public bool VerifySystemDateTime()
		{
			// This uses a 5-minute threshold with the SimpleNetworkTime default host and port.
			return VerifySystemDateTime(5);
		}

		/// <summary>
		/// Checks the system time against the default time server.
		/// A detected timestamp which is within the specified "minuteThreshold" of the current time is considered a match.
		///  </summary>
		/// <param name="minuteThreshold">
		/// The maximum amount of difference between the expected time and
		/// the received time, in minutes.
		/// </param>
		/// <returns>
		/// A value which indicates whether the operation succeeded or failed.
		/// If the operation failed, the LastError object will be set to indicate
		/// the nature of the failure.
		/// </returns>
		[Obsolete("VerifySystemDateTime has been deprecated.  Please use AddTimeServerCheck and CheckTimeAgainstServers instead.")]
		public bool VerifySystemDateTime(double minuteThreshold)
		{
			// An empty host and port 0 keep the SimpleNetworkTime defaults for host and port. 1000
			// and 2000 are the send and receive timeouts, in the units SimpleNetworkTime uses.
			return VerifySystemDateTime(minuteThreshold, 1000, 2000, "", 0);
		}

		/// <summary>
		/// Checks the system time against a specified time server.  A detected
		/// timestamp which is within the specified "minuteThreshold" of the
		/// current time is considered a match.
		/// </summary>
		/// <param name="minuteThreshold">
		/// The maximum amount of difference between the expected time and
		/// the received time, in minutes.
		/// </param>
		/// <param name="sendTimeout">
		/// The amount of time to wait when trying to send data to the host.
		/// </param>
		/// <param name="receiveTimeout">
		/// The amount of time to wait when trying to receive data from the host.
		/// </param>
		/// <param name="host">
		/// The host name or IP address of the time server to check.
		/// </param>
		/// <param name="port">
		/// The port to send the request to.
		/// </param>
		/// <returns>
		/// A value which indicates whether the operation succeeded or failed.
		/// If the operation failed, the LastError object will be set to indicate
		/// the nature of the failure.
		/// </returns>
		[Obsolete("VerifySystemDateTime has been deprecated.  Please use AddTimeServerCheck and CheckTimeAgainstServers instead.")]
		public bool VerifySystemDateTime(double minuteThreshold, int sendTimeout, int receiveTimeout,
			String host, int port)
		{
			LicenseError le = new LicenseError(LicenseError.LicenseErrorType.Success);
			SimpleNetworkTime sntp = new SimpleNetworkTime();
			// A host, port or timeout is applied only when it is non-empty or positive. Otherwise
			// the SimpleNetworkTime defaults stay in place.
			if (!String.IsNullOrEmpty(host))
				sntp.Host = host;
			if (port > 0)
				sntp.Port = port;
			if (receiveTimeout > 0)
				sntp.ReceiveTimeout = receiveTimeout;
			if (sendTimeout > 0)
				sntp.SendTimeout = sendTimeout;

			List<SimpleNetworkTime> list = new List<SimpleNetworkTime>();
			list.Add(sntp);

			// A single-server list is used, so the result is that server's match, mismatch or
			// communication error.
			le = CheckTimeAgainstServers(list, minuteThreshold);

			if (le.ErrorNumber != (int)LicenseError.LicenseErrorType.Success)
			{
				LastError = le;
				return false;
			}

			else
				return true;
		}

		/// <summary>
		/// Gets the currently configured author encryption key.
		/// </summary>
		/// <returns>
		/// The currently configured author encryption key.
		/// </returns>
		protected AuthorEncryptionKey GetEncryptionKey()
		{
			return m_encryptionKey;
		}

		#endregion

		#region Checking system time against time servers

		/// <summary>
		/// Checks the system time against the given time servers.  The first server that
		/// answers decides the result: a timestamp within the specified "minuteThreshold"
		/// of the current time is considered a match.
		/// </summary>
		/// <param name="list">The list of time servers to check.</param>
		/// <param name="minuteThreshold">The maximum amount of difference between the expected time and the received time, in minutes.</param>
		/// <returns>The result of the check; a success error type if the time matched.</returns>
		private static LicenseError CheckTimeAgainstServers(List<SimpleNetworkTime> list,
			double minuteThreshold)
		{
			// An empty server list is reported as a communication failure rather than a success,
			// so a caller that never registered a time server cannot pass the check by default.
			if (list.Count < 1)
			{
				return new LicenseError(LicenseError.LicenseErrorType.SntpCouldNotCommunicate, new Exception("No time servers were provided for system time verification!"));
			}
			else
			{
				// Communication failures are pushed here so that, if no server answers, the error
				// from the last server tried is the one returned by Pop.
				Stack<LicenseError> stack = new Stack<LicenseError>();
				foreach (SimpleNetworkTime sntp in list)
				{
					try
					{
						// The first server that answers decides the result. The loop returns on
						// both a match and a mismatch, so later servers are only tried after an
						// exception.
						DateTime dt = sntp.GetNetworkTime();
						// A positive span means the local clock is ahead of the server. The
						// comparison is made against DateTime.UtcNow, not local time.
						TimeSpan span = DateTime.UtcNow.Subtract(dt);

						// The range is inclusive on both ends. With a threshold of 5, a server
						// time of 10:00 and a local time of 10:04 gives 4 minutes, which matches.
						// A local time of 10:06 gives 6 minutes and fails, and so does 09:54,
						// which gives -6.
						if (span.TotalMinutes >= -1 * minuteThreshold && span.TotalMinutes <= minuteThreshold)
							return new LicenseError(LicenseError.LicenseErrorType.Success);
						else
							return new LicenseError(LicenseError.LicenseErrorType.SntpInRangeFailure);
					}

					catch (Exception exception)
					{
						stack.Push(new LicenseError(LicenseError.LicenseErrorType.SntpCouldNotCommunicate,
							exception));
					}
				}

				// This is reached only when every server threw. The list is known to be non-empty
				// here, so the stack holds at least one entry and Pop cannot fail.
				return stack.Pop();
			}
		}
		#endregion


		#region Properties

		/// <summary>
		/// Gets the license author information.
		/// </summary>
		public virtual LicenseAuthor Author
		{
			get { return m_author; }
			// Assigning always throws. The value changes only when a load rebuilds the object.
			set { throw new InvalidOperationException("The property is read-only."); }
		}

		/// <summary>
		/// Gets the authorized identifiers.  The return value of this property
		/// will change after even just one call to the Load method(s).
		///
		/// For this reason, you should avoid caching the return value anywhere.
		/// </summary>
		public List<SystemIdentifier> AuthorizedIdentifiers
		{ get { return m_authorizedIdentifiers; } }

		[Obsolete("This member is obsolete - use the Customer.CompanyName property instead.")]
		public virtual String CompanyName
		{
			get { return Customer.CompanyName; }
			set { throw new InvalidOperationException("The property is read-only."); }
		}

		/// <summary>
		/// Gets the current identifiers.
		/// </summary>
		public List<SystemIdentifier> CurrentIdentifiers
		{ get { return m_currentIdentifiers; } }

		/// <summary>
		/// All request builders and response processors read this value. Changing it invalidates
		/// the responses to any request already sent.
		/// </summary>
		public String CurrentSessionCode
		{
			get { return m_currentSessionCode; }
			set { m_currentSessionCode = value; }
		}

		/// <summary>
		/// Gets the license customer information.
		/// </summary>
		public virtual LicenseCustomer Customer
		{
			get { return m_customer; }
			set { throw new InvalidOperationException("The property is read-only."); }
		}

		[Obsolete("This property is obsolete - use the Customer.CustomerID property instead.")]
		public virtual int CustomerID
		{
			get { return Customer.CustomerID; }
			set { throw new InvalidOperationException("The property is read-only."); }
		}

		/// <summary>
		/// Gets the license distribution information.
		/// </summary>
		public virtual LicenseDistributor Distributor
		{
			get { return m_distributor; }
			set { throw new InvalidOperationException("The property is read-only."); }
		}

		public virtual DateTime EffectiveEndDate
		{
			// This value comes from the loaded licence. It stays at DateTime.MinValue until a
			// licence with an EffectiveEndDate has been loaded.
			get { return m_effectiveEndDate; }
			set { throw new InvalidOperationException("The property is read-only."); }
		}

		public virtual DateTime EffectiveStartDate
		{
			get { return m_effectiveStartDate; }
			set { throw new InvalidOperationException("The property is read-only."); }
		}

		[Obsolete("This member is obsolete - use the Customer.Email property instead.")]
		public virtual String Email
		{
			get { return Customer.Email; }
			set { throw new InvalidOperationException("The property is read-only."); }
		}

		public String EncryptionKeyID
		{
			// This reads from the current key object, which the setter below replaces.
			get { return m_encryptionKey.EncryptionKeyID; }
			set
			{
				// Setting the ID rebuilds the key from the new ID and the existing key's other two
				// parts. Any error state on the old key object is discarded with it.
				m_encryptionKey = new AuthorEncryptionKey(value, m_encryptionKey.GetClientKey(),
					m_encryptionKey.GetServerKey());
			}
		}

		[Obsolete("This member is obsolete - use the Customer.FirstName property instead.")]
		public virtual String FirstName
		{
			get { return Customer.FirstName; }
			set { throw new InvalidOperationException("The property is read-only."); }
		}

		public virtual String FormatVersion
		{
			get { return m_formatVersion; }
			set { throw new InvalidOperationException("The property is read-only."); }
		}

		/// <summary>
		/// The installation ID of the license.
		/// </summary>
		public virtual String InstallationID
		{
			get { return m_installationId; }
			set { throw new InvalidOperationException("The property is read-only."); }
		}

		/// <summary>
		/// A name for installation.
		/// </summary>
		public String InstallationName
		{
			get { return m_installationName; }
			// InstallationName is sent with activation requests, so it must be set before
			// activating.
			set { m_installationName = value; }
		}

		public virtual LicenseError LastError
		{
			get { return m_lastError; }
			// Most operations write this only on failure, and successful calls do not reset it.
			// Load and LoadFile refuse to run while it holds a tamper or invalid-licence error.
			set { m_lastError = value; }
		}

		[Obsolete("This member is obsolete - use the Customer.LastName property instead.")]
		public virtual String LastName
		{
			get { return Customer.LastName; }
			set { throw new InvalidOperationException("The property is read-only."); }
		}

		public virtual String LatestVersion
		{
			get { return m_latestVersion; }
			set { throw new InvalidOperationException("The property is read-only."); }
		}

		public virtual int LicenseCounter
		{
			get { return m_licenseCounter; }
			set { throw new InvalidOperationException("The property is read-only."); }
		}

		public virtual String LicenseCustomData
		{
			get { return m_licenseCustomData; }
			set { throw new InvalidOperationException("The property is read-only."); }
		}

		/// <summary>
		/// The license ID identifying which license file this is.
		/// </summary>
		public virtual int LicenseID
		{
			get { return m_licenseId; }
			set { throw new InvalidOperationException("The property is read-only."); }
		}

		public virtual String LicenseUpdate
		{
			get { return m_licenseUpdate; }
			set { throw new InvalidOperationException("The property is read-only."); }
		}

		/// <summary>
		/// Get the number of identifiers authorized and actually
		/// found on this machine.
		/// </summary>
		public int NumberOfMatchingIdentifiers
		{
			get
			{
				int count = 0;

				// Each authorized identifier counts at most once, because the inner loop breaks on
				// the first equal current identifier. For example, authorized A and B against
				// current A, A and C gives 1.
				foreach (SystemIdentifier identifier1 in AuthorizedIdentifiers)
				{
					foreach (SystemIdentifier identifier2 in CurrentIdentifiers)
					{
						// This uses the == operator of SystemIdentifier, not reference identity
						// unless that operator is not overloaded.
						if (identifier1 == identifier2)
						{
							count++;
							break;
						}
					}
				}

				return count;
			}
		}

		[Obsolete("This property is obsolete - use the ProductOption.ProdOptionID property instead.")]
		public virtual int ProdOptionID
		{
			get { return ProductOption.ProdOptionID; }
			set { throw new InvalidOperationException("The property is read-only."); }
		}

		/// <summary>
		/// Gets the license product information.
		/// </summary>
		public virtual LicenseProduct Product
		{
			get { return m_product; }
			set { throw new InvalidOperationException("The property is read-only."); }
		}

		[Obsolete("This property is obsolete - use the Product.ProductID property instead.")]
		public virtual int ProductID
		{
			get { return Product.ProductID; }
			set { throw new InvalidOperationException("This property is read-only."); }
		}

		/// <summary>
		/// Gets the license product option information.
		/// </summary>
		public virtual LicenseProductOption ProductOption
		{
			get { return m_productOption; }
			set { throw new InvalidOperationException("The property is read-only."); }
		}

		/// <summary>
		/// Gets or sets the current product version for this application.
		/// This property is used for comparison against the latest product
		/// version with respect to publishing updates.
		/// </summary>
		public String ProductVersion
		{
			get { return m_productVersion; }
			// This is sent with activation and status requests. Its default is an empty string
			// unless a constructor argument sets it.
			set { m_productVersion = value; }
		}

		public virtual int QuantityOrdered
		{
			get { return m_quantityOrdered; }
			set { throw new InvalidOperationException("The property is read-only."); }
		}

		public virtual DateTime SignatureDate
		{
			get { return m_signatureDate; }
			set { throw new InvalidOperationException("The property is read-only."); }
		}

		public int ThisProductID
		{
			get { return m_thisProductId; }
			// This is sent as the ProductID in activation requests. It is set by the constructor,
			// not by loading a licence.
			set { m_thisProductId = value; }
		}

		public virtual int TriggerCode
		{
			get { return m_triggerCode; }
			set { throw new InvalidOperationException("The property is read-only."); }
		}

		public virtual int TriggerCodeFixedValue
		{
			get { return m_triggerCodeFixedValue; }
			set { throw new InvalidOperationException("The property is read-only."); }
		}

		public virtual DateTime UserDefinedDate1
		{
			get { return m_userDefinedDate1; }
			set { throw new InvalidOperationException("The property is read-only."); }
		}

		public virtual DateTime UserDefinedDate2
		{
			get { return m_userDefinedDate2; }
			set { throw new InvalidOperationException("The property is read-only."); }
		}

		public virtual DateTime UserDefinedDate3
		{
			get { return m_userDefinedDate3; }
			set { throw new InvalidOperationException("The property is read-only."); }
		}

		public virtual DateTime UserDefinedDate4
		{
			get { return m_userDefinedDate4; }
			set { throw new InvalidOperationException("The property is read-only."); }
		}

		public virtual DateTime UserDefinedDate5
		{
			get { return m_userDefinedDate5; }
			set { throw new InvalidOperationException("The property is read-only."); }
		}

		public virtual decimal UserDefinedFloat1
		{
			get { return m_userDefinedFloat1; }
			set { throw new InvalidOperationException("The property is read-only."); }
		}

		public virtual decimal UserDefinedFloat2
		{
			get { return m_userDefinedFloat2; }
			set { throw new InvalidOperationException("The property is read-only."); }
		}

		public virtual decimal UserDefinedFloat3
		{
			get { return m_userDefinedFloat3; }
			set { throw new InvalidOperationException("The property is read-only."); }
		}

		public virtual decimal UserDefinedFloat4
		{
			get { return m_userDefinedFloat4; }
			set { throw new InvalidOperationException("The property is read-only."); }
		}

		public virtual decimal UserDefinedFloat5
		{
			get { return m_userDefinedFloat5; }
			set { throw new InvalidOperationException("The property is read-only."); }
		}

		public virtual int UserDefinedNumber1
		{
			get { return m_userDefinedNumber1; }
			set { throw new InvalidOperationException("The property is read-only."); }
		}

		public virtual int UserDefinedNumber2
		{
			get { return m_userDefinedNumber2; }
			set { throw new InvalidOperationException("The property is read-only."); }
		}

		public virtual int UserDefinedNumber3
		{
			get { return m_userDefinedNumber3; }
			set { throw new InvalidOperationException("The property is read-only."); }
		}

		public virtual int UserDefinedNumber4
		{
			get { return m_userDefinedNumber4; }
			set { throw new InvalidOperationException("The property is read-only."); }
		}

		public virtual int UserDefinedNumber5
		{
			get { return m_userDefinedNumber5; }
			set { throw new InvalidOperationException("The property is read-only."); }
		}

		public virtual String UserDefinedString1
		{
			get { return m_userDefinedString1; }
			set { throw new InvalidOperationException("The property is read-only."); }
		}

		public virtual String UserDefinedString10
		{
			get { return m_userDefinedString10; }
			set { throw new InvalidOperationException("The property is read-only."); }
		}

		public virtual String UserDefinedString2
		{
			get { return m_userDefinedString2; }
			set { throw new InvalidOperationException("The property is read-only."); }
		}

		public virtual String UserDefinedString3
		{
			get { return m_userDefinedString3; }
			set { throw new InvalidOperationException("The property is read-only."); }
		}

		public virtual String UserDefinedString4
		{
			get { return m_userDefinedString4; }
			set { throw new InvalidOperationException("The property is read-only."); }
		}

		public virtual String UserDefinedString5
		{
			get { return m_userDefinedString5; }
			set { throw new InvalidOperationException("The property is read-only."); }
		}

		public virtual String UserDefinedString6
		{
			get { return m_userDefinedString6; }
			set { throw new InvalidOperationException("The property is read-only."); }
		}

		public virtual String UserDefinedString7
		{
			get { return m_userDefinedString7; }
			set { throw new InvalidOperationException("The property is read-only."); }
		}

		public virtual String UserDefinedString8
		{
			get { return m_userDefinedString8; }
			set { throw new InvalidOperationException("The property is read-only."); }
		}

		public virtual String UserDefinedString9
		{
			get { return m_userDefinedString9; }
			set { throw new InvalidOperationException("The property is read-only."); }
		}

		#endregion
	}

	#endregion
}
