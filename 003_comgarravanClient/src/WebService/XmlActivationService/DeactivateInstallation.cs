/*
 * Builds and reads one call to the activation service's DeactivateInstallation method. The caller
 * sets InstallationID, and GeneratePlainTextRequest writes it, together with the encryption key ID
 * and a UTC client timestamp, into an XML request. ProcessResponse only passes on the base class's
 * verdict on the response, because nothing is read back from it.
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
	public class DeactivateInstallation : WebServiceCall
	{
        /// <summary>
        /// Required for every request. It starts empty, so a new instance fails
        /// GeneratePlainTextRequest until a caller sets it.
        /// </summary>
        private string installationID;

		#region *** CONSTRUCTORS/DESTRUCTORS ***

		public DeactivateInstallation(AuthorEncryptionKey encryptionKey)
			: base("XmlActivationService", "DeactivateInstallation", new XmlActivationService(), encryptionKey)
		{
            this.installationID="";
		}

		public DeactivateInstallation(XmlActivationService client, AuthorEncryptionKey encryptionKey)
			: base("XmlActivationService", "DeactivateInstallation", client, encryptionKey)
		{
            this.installationID="";
		}


		[Obsolete("This constructor is being phased-out for added security.  Use an overload which accepts an AuthorEncryptionKey object instead.")]
		public DeactivateInstallation(string encryptionKeyId, string clientKey, string serverKey)
			: base("XmlActivationService", "DeactivateInstallation", new XmlActivationService(), new AuthorEncryptionKey(encryptionKeyId, clientKey, serverKey))
		{
            this.installationID="";
		}

        /// <summary>
        /// Builds an AuthorEncryptionKey from the three strings and also takes a caller-supplied
        /// service client. Apart from that it sets up the instance exactly like the other
        /// constructors.
        /// </summary>
        [Obsolete("This constructor is being phased-out for added security.  Use an overload which accepts an AuthorEncryptionKey object instead.")]
        public DeactivateInstallation(XmlActivationService client, string encryptionKeyId, string clientKey, string serverKey)
            : base("XmlActivationService", "DeactivateInstallation", client, new AuthorEncryptionKey(encryptionKeyId, clientKey, serverKey))
		{
            this.installationID="";
		}

		#endregion


		public override string GeneratePlainTextRequest()
		{
            // A null or empty ID sets LastError to ArgumentNullEmpty and returns an empty string
            // in place of XML.
            if (string.IsNullOrEmpty(InstallationID))
			{
				LastError = new LicenseError((int)LicenseErrors.ArgumentNullEmpty);
				return string.Empty;
			}

			// Create the request document
			XmlDocument requestDoc = XmlHelper.CreateDocument("DeactivateInstallation");

			// Add the encryption key ID.
			XmlHelper.AddNewElement(ref requestDoc, "EncryptionKeyID", EncryptionKey.EncryptionKeyID);

			// Add the private data
			XmlElement privateDataElm = XmlHelper.AddNewElement(ref requestDoc, "PrivateData", "");
            XmlHelper.AddNewElement(ref requestDoc, ref privateDataElm, "InstallationID", this.InstallationID);
			// Uses the same timestamp format as the other calls in this program: the "s" pattern
			// on the UTC time, followed by a literal Z.
			XmlHelper.AddNewElement(ref requestDoc, ref privateDataElm, "ClientDateTime", DateTime.Now.ToUniversalTime().ToString("s") + "Z");

			return requestDoc.OuterXml;
		}


		/// <summary>
		/// Success here only means the base class accepted the response. No values are taken from
		/// it, so this instance gains no new state.
		/// </summary>
		public override bool ProcessResponse(ref XmlNode response)
		{
			// Make sure we have a valid response from the service
			if (!base.ProcessResponse(ref response))
				return false;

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
	}
}
