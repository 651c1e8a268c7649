/*
 * Builds and reads one call to the license file service's GetLicenseFile method. InstallationID,
 * which is required, and ProductVersion go into the request's PrivateData together with a UTC
 * timestamp. Once the base class has accepted the response, ProcessResponse copies the License
 * element's text into LicenseFileContents. All three string fields start empty, and only
 * ProcessResponse or a caller's own assignment changes LicenseFileContents.
 */
using System;
using com.garravan.Client.Utils;
using System.Xml;
using System.Xml.Schema;
using System.Web.Services;
using com.garravan.Client.Licensing;
using com.garravan.Client.Platform;

namespace com.garravan.Client.WebService.XmlLicenseFileService
{
	public class GetLicenseFile : WebServiceCall
	{
		private string installationID;
		private string productVersion;
		/// <summary>
		/// Filled by ProcessResponse from /GetLicenseFile/PrivateData/License. Callers can also
		/// overwrite it through the LicenseFileContents setter.
		/// </summary>
		private string licenseFileContents;

		#region *** CONSTRUCTORS/DESTRUCTORS ***

		public GetLicenseFile(AuthorEncryptionKey encryptionKey)
			: base("XmlLicenseFileService", "GetLicenseFile", new XmlLicenseFileService(), encryptionKey)
		{
			this.installationID = "";
			this.productVersion = "";
			this.licenseFileContents = "";
		}

		public GetLicenseFile(XmlLicenseFileService client, AuthorEncryptionKey encryptionKey)
			: base("XmlLicenseFileService", "GetLicenseFile", client, encryptionKey)
		{
			this.installationID = "";
			this.productVersion = "";
			this.licenseFileContents = "";
		}

		[Obsolete("This constructor is being phased-out for added security.  Use an overload which accepts an AuthorEncryptionKey object instead.")]
		public GetLicenseFile(string encryptionKeyId, string clientKey, string serverKey)
			: base("XmlLicenseFileService", "GetLicenseFile", new XmlLicenseFileService(), new AuthorEncryptionKey(encryptionKeyId, clientKey, serverKey))
		{
			this.installationID = "";
			this.productVersion = "";
			this.licenseFileContents = "";
		}

		[Obsolete("This constructor is being phased-out for added security.  Use an overload which accepts an AuthorEncryptionKey object instead.")]
		public GetLicenseFile(XmlLicenseFileService client, string encryptionKeyId, string clientKey, string serverKey)
			: base("XmlLicenseFileService", "GetLicenseFile", client, new AuthorEncryptionKey(encryptionKeyId, clientKey, serverKey))
		{
			this.installationID = "";
			this.productVersion = "";
			this.licenseFileContents = "";
		}

		#endregion


		public override string GeneratePlainTextRequest()
		{
			// Tests the field directly, which holds the same value the InstallationID property
			// returns. A null or empty ID gives LastError ArgumentNullEmpty and an empty string in
			// place of XML.
			if (string.IsNullOrEmpty(this.installationID))
			{
				LastError = new LicenseError((int)LicenseErrors.ArgumentNullEmpty);
				return string.Empty;
			}

			// Create the request document
			XmlDocument requestDoc = XmlHelper.CreateDocument("GetLicenseFile");

			// Add the encryption key ID.
			XmlHelper.AddNewElement(ref requestDoc, "EncryptionKeyID", EncryptionKey.EncryptionKeyID);

			// Add the private data
			XmlElement privateDataElm = XmlHelper.AddNewElement(ref requestDoc, "PrivateData", "");
			XmlHelper.AddNewElement(ref requestDoc, ref privateDataElm, "InstallationID", this.InstallationID);
			// Always added, with no emptiness check. This differs from CheckInstallationStatus,
			// which leaves ProductVersion out when it is empty.
			XmlHelper.AddNewElement(ref requestDoc, ref privateDataElm, "ProductVersion", this.ProductVersion);
			XmlHelper.AddNewElement(ref requestDoc, ref privateDataElm, "ClientDateTime", DateTime.Now.ToUniversalTime().ToString("s") + "Z");

			return requestDoc.OuterXml;
		}


		/// <summary>
		/// The License path starts at the document root, so it only matches when the root element
		/// of the response is named GetLicenseFile. A failed base check returns false and leaves
		/// LicenseFileContents as it was.
		/// </summary>
		public override bool ProcessResponse(ref XmlNode response)
		{
			// Make sure we have a valid response from the service
			if (!base.ProcessResponse(ref response))
				return false;

			// License file
			XmlHelper.GetNodeValue(response, "/GetLicenseFile/PrivateData/License", ref this.licenseFileContents);

			return true;
		}

		//-------------------------------------
		// *** PROPERTIES *** 
		//-------------------------------------

		public string InstallationID
		{
			get { return this.installationID; }
			set { this.installationID = value; }
		}

		public string ProductVersion
		{
			get { return this.productVersion; }
			set { this.productVersion = value; }
		}

		/// <summary>
		/// This is the typed view of ProductVersion. The getter throws on the empty default or on
		/// text that is not a version, and the setter stores "3.0.1" for new Version(3, 0, 1).
		/// </summary>
		public Version ProductVersionNumber
		{
			get { return new Version(this.productVersion); }
			set { this.productVersion = value.ToString(); }
		}

		public string LicenseFileContents
		{
			get { return this.licenseFileContents; }
			set { this.licenseFileContents = value; }
		}
	}
}
