/*
 * Builds and reads one call to the activation service's CheckInstallationStatus method. A caller
 * sets InstallationID and may also set ProductVersion, Log and ActivationData.
 * GeneratePlainTextRequest turns these into an XML request string. Once a response exists,
 * ProcessResponse lets the base class check it and then reads the expiration date out of its
 * PrivateData. ExpirationDate starts at DateTime.MinValue and is written only by a ProcessResponse
 * that gets past the base check.
 */
using System;
using com.garravan.Client.Utils;
using System.Xml;
using System.Xml.Schema;
using System.Web.Services;
using com.garravan.Client.Licensing;
using com.garravan.Client.Platform;

namespace com.garravan.Client.WebService.XmlActivationService
{
	public class CheckInstallationStatus : WebServiceCall
	{
		/// <summary>
		/// Written only by ProcessResponse, which passes it by ref to the XML helper, so the helper
		/// stores the parsed date straight into this field.
		/// </summary>
		private DateTime expirationDate;
		private string installationID;
		private string productVersion;
		/// <summary>
		/// Optional XML whose content is imported into the request's PrivateData element; nothing
		/// is imported when it is null.
		/// </summary>
		private XmlDocument activationData;
		/// <summary>
		/// Optional XML that is imported under a UsageLog element; when it is null the request
		/// carries no UsageLog element at all.
		/// </summary>
		private XmlDocument log;

		#region *** CONSTRUCTORS/DESTRUCTORS ***

		public CheckInstallationStatus(AuthorEncryptionKey encryptionKey)
			: base("XmlActivationService", "CheckInstallationStatus", new XmlActivationService(), encryptionKey)
		{
			this.installationID = "";
			this.productVersion = "";
			this.expirationDate = DateTime.MinValue;
		}

		public CheckInstallationStatus(XmlActivationService client, AuthorEncryptionKey encryptionKey)
			: base("XmlActivationService", "CheckInstallationStatus", client, encryptionKey)
		{
			this.installationID = "";
			this.productVersion = "";
			this.expirationDate = DateTime.MinValue;
		}


		/// <summary>
		/// Wraps the three key strings in a new AuthorEncryptionKey before passing them to the
		/// base, so from here on the instance behaves the same as one built from a key object.
		/// </summary>
		[Obsolete("This constructor is being phased-out for added security.  Use an overload which accepts an AuthorEncryptionKey object instead.")]
		public CheckInstallationStatus(string encryptionKeyId, string clientKey, string serverKey)
			: base("XmlActivationService", "CheckInstallationStatus", new XmlActivationService(), new AuthorEncryptionKey(encryptionKeyId, clientKey, serverKey))
		{
			this.installationID = "";
			this.productVersion = "";
			this.expirationDate = DateTime.MinValue;
		}

		[Obsolete("This constructor is being phased-out for added security.  Use an overload which accepts an AuthorEncryptionKey object instead.")]
		public CheckInstallationStatus(XmlActivationService client, string encryptionKeyId, string clientKey, string serverKey)
			: base("XmlActivationService", "CheckInstallationStatus", client, new AuthorEncryptionKey(encryptionKeyId, clientKey, serverKey))
		{
			this.installationID = "";
			this.productVersion = "";
			this.expirationDate = DateTime.MinValue;
		}

		#endregion


		public override string GeneratePlainTextRequest()
		{
            // InstallationID is the only required input. When it is null or empty, LastError is
            // set and an empty string comes back instead of XML, so callers must test for an empty
            // result before sending.
            if (string.IsNullOrEmpty(InstallationID))
			{
				LastError = new LicenseError((int)LicenseErrors.ArgumentNullEmpty);
				return string.Empty;
			}

			// Create the request document
			XmlDocument requestDoc = XmlHelper.CreateDocument("CheckInstallationStatus");

			// Add the encryption key ID.
			XmlHelper.AddNewElement(ref requestDoc, "EncryptionKeyID", EncryptionKey.EncryptionKeyID);

			// Add the usage log
			if (this.Log != null)
			{
				XmlElement logElm = XmlHelper.AddNewElement(ref requestDoc, "UsageLog", "");
				XmlHelper.ImportDocument(ref requestDoc, ref logElm, this.Log);
			}

			// Add the private data
			XmlElement privateDataElm = XmlHelper.AddNewElement(ref requestDoc, "PrivateData", "");
			XmlHelper.AddNewElement(ref requestDoc, ref privateDataElm, "InstallationID", this.InstallationID);
			// The UTC time uses the sortable "s" pattern (yyyy-MM-ddTHH:mm:ss). That pattern adds
			// no zone marker of its own, so a literal Z is appended to mark the time as UTC.
			XmlHelper.AddNewElement(ref requestDoc, ref privateDataElm, "ClientDateTime", DateTime.Now.ToUniversalTime().ToString("s") + "Z");
            // ProductVersion is optional here. When it is null or empty, no ProductVersion element
            // is written.
            if (!string.IsNullOrEmpty(ProductVersion))
                XmlHelper.AddNewElement(ref requestDoc, ref privateDataElm, "ProductVersion", ProductVersion);


			// Add the network/hardware fingerprint
			if (this.ActivationData != null)
				XmlHelper.ImportDocument(ref requestDoc, ref privateDataElm, this.ActivationData);

			return requestDoc.OuterXml;
		}


		/// <summary>
		/// Returns false as soon as the base check rejects the response, and ExpirationDate is then
		/// left as it was. Otherwise it reads PrivateData/ExpirationDate as an ISO 8601 date and
		/// time.
		/// </summary>
		public override bool ProcessResponse(ref XmlNode response)
		{
			// Make sure we have a valid response from the service
			if (!base.ProcessResponse(ref response))
				return false;

			// Expiration date
            XmlHelper.GetIso8601DateTimeNodeValue(response, "PrivateData/ExpirationDate", ref expirationDate);

			return true;
		}

		//-------------------------------------
		// *** PROPERTIES *** 
		//-------------------------------------

		public XmlDocument ActivationData
		{
			get { return this.activationData; }
			set { this.activationData = value; }
		}

		public DateTime ExpirationDate
		{
			get { return this.expirationDate; }
		}

		public string InstallationID
		{
			get { return this.installationID; }
			set { this.installationID = value; }
		}

        public XmlDocument Log
        {
            get { return this.log; }
            set { this.log = value; }
        }

		public string ProductVersion
		{
			get { return this.productVersion; }
			set { this.productVersion = value; }
		}

		/// <summary>
		/// Parses ProductVersion with System.Version, so the getter throws while ProductVersion is
		/// still the empty default or any text not shaped like 1.2 up to 1.2.3.4. The setter stores
		/// Version.ToString(); for example, new Version(2, 1) is stored as "2.1".
		/// </summary>
		public Version ProductVersionNumber
		{
			get { return new Version(this.productVersion); }
			set { this.productVersion = value.ToString(); }
		}
	}
}
