using System;
using System.Collections.Generic;
using System.Xml;

namespace com.garravan.Client.Licensing
{
	/// <summary>
	/// License object that is able to communicate directly with the server.
	/// </summary>
    public abstract class WritableLicense : License
    {
		/// <summary>
		/// Holds the UTC time read from the LastUpdated element on load, or set to the current UTC
		/// time after an activation or refresh is loaded. DateTime.MinValue means no update time is
		/// known, so the check in WriteLicenseFile always passes for a newly constructed license.
		/// </summary>
		private DateTime lastUpdated;
		/// <summary>
		/// Alias copies registered through AddAlias. Every constructor creates this list, so
		/// CheckAliases, WriteAliases and DeleteAliases can read Count and enumerate it without a
		/// null check.
		/// </summary>
		private List<LicenseAlias> aliases;

        #region Constructors

		/// <summary>
		/// Initializes a WritableLicense object using the author's unencrypted server and client keys.
		/// </summary>
		/// <param name="serverKey">The author's server key with public+private keys and is unencrypted (PLAINTEXTKEY).</param>
		/// <param name="clientKey">The author's client key with public+private keys and is unencrypted (PLAINTEXTKEY).</param>
        [Obsolete("This constructor is being phased-out for added security.  Use an overload which accepts an AuthorEncryptionKey object instead.")]
        public WritableLicense(string serverKey, string clientKey)
            : 
            base(serverKey, clientKey)
		{
            // Every constructor repeats these two assignments. A new overload has to do the same,
            // or CheckAliases and WriteAliases will throw on a null list.
            aliases = new List<LicenseAlias>();
			lastUpdated = DateTime.MinValue;
		}

        /// <summary>
        /// Initializes a WritableLicense object using the author's unencrypted server and client keys.
        /// </summary>
        /// <param name="serverKey">The author's server key with public+private keys and is unencrypted (PLAINTEXTKEY).</param>
        /// <param name="clientKey">The author's client key with public+private keys and is unencrypted (PLAINTEXTKEY).</param>
        /// <param name="useEncryptedFile">Indicates whether or not to decrypt/encrypt the license file.</param>
        /// <param name="useWebServiceEncryption">Indicates whether or not webs service requests/responses are encrypted.</param>
        [Obsolete("This constructor is being phased-out for added security.  Use an overload which accepts an AuthorEncryptionKey object instead.")]
        public WritableLicense(string serverKey, string clientKey, bool useEncryptedFile, bool useWebServiceEncryption)
            : 
            base(serverKey, clientKey, useEncryptedFile, useWebServiceEncryption)
		{
            aliases = new List<LicenseAlias>();
			lastUpdated = DateTime.MinValue;
		}

        /// <summary>
        /// Construct a WritableLicense object.
        /// </summary>
        /// <param name="encryptionKey">AuthorEncryptionKey object containing the server and client keys used to decrypt and verify the license file.</param>
        /// <param name="useEncryptedFile">Indicates whether or not to decrypt/encrypt the license file.</param>
        /// <param name="useWebServiceEncryption">Indicates whether or not webs service requests/responses are encrypted.</param>
        /// <param name="productId">The License Server ID number for the product.  This identifies the product that the license controls. This Product ID number (when exceeding 9999) can always be obtained from the License Server.</param>
        /// <param name="productVersion">The license's current version string.</param>
        /// <param name="identifierAlgorithms">The list of available identifier algorithms that a license can use for installation ID creation.</param>
        public WritableLicense(Utils.AuthorEncryptionKey encryptionKey, bool useEncryptedFile, bool useWebServiceEncryption,
            int productId, string productVersion, List<SystemIdentifierAlgorithm> identifierAlgorithms)
            :
            base(encryptionKey, useEncryptedFile, useWebServiceEncryption, productId, productVersion, identifierAlgorithms)
        {
            aliases = new List<LicenseAlias>();
            lastUpdated = DateTime.MinValue;
        }

		/// <summary>
		/// Initializes a WritableLicense with a single set of keys that can be used for the client key and the server key (TRIPLEDESKEY).
		/// </summary>
		/// <param name="serverKey">The author's server key with public+private keys and is encrypted (TRIPLEDESKEY).</param>
		/// <param name="clientKey">The author's client key with public+private keys and is encrypted (TRIPLEDESKEY).</param>
        /// <param name="useEncryptedFile">Indicates whether or not to decrypt/encrypt the license file.</param>
        /// <param name="useWebServiceEncryption">Indicates whether or not webs service requests/responses are encrypted.</param>
		/// <param name="productId">The License Server ID number for the product.  This identifies the product that the license controls. This Product ID number (when exceeding 9999) can always be obtained from the License Server.</param>
		/// <param name="encryptionKey">The Three-phrase encryption key for decrypting and encrypting the Author's server and client key phrases (TRIPLEDESKEY).  It is compiled from the three pieces in the AuthorInformation array.</param>
		/// <param name="productVersion">The license's current version string.</param>
        [Obsolete("This constructor is being phased-out for added security.  Use an overload which accepts an AuthorEncryptionKey object instead.")]
        public WritableLicense(string serverKey, string clientKey, bool useEncryptedFile, bool useWebServiceEncryption, int productId, string encryptionKey, string productVersion)
            : 
            base(serverKey, clientKey, useEncryptedFile, useWebServiceEncryption, productId, encryptionKey, productVersion)
		{
            aliases = new List<LicenseAlias>();
			lastUpdated = DateTime.MinValue;
		}

        /// <summary>
        /// Initializes a WritableLicense with a single set of keys that can be used for the client key and the server key (TRIPLEDESKEY).
        /// </summary>
        /// <param name="serverKey">The author's server key with public+private keys and is encrypted (TRIPLEDESKEY).</param>
        /// <param name="clientKey">The author's client key with public+private keys and is encrypted (TRIPLEDESKEY).</param>
        /// <param name="useEncryptedFile">Indicates whether or not to decrypt/encrypt the license file.</param>
        /// <param name="useWebServiceEncryption">Indicates whether or not webs service requests/responses are encrypted.</param>
        /// <param name="productId">The License Server ID number for the product.  This identifies the product that the license controls. This Product ID number (when exceeding 9999) can always be obtained from the License Server.</param>
        /// <param name="encryptionKey">The Three-phrase encryption key for decrypting and encrypting the Author's server and client key phrases (TRIPLEDESKEY).  It is compiled from the three pieces in the AuthorInformation array.</param>
        /// <param name="productVersion">The license's current version string.</param>
        /// <param name="identifierAlgorithms">The list of available identifier algorithms that a license can use for installation ID creation.</param>
        [Obsolete("This constructor is being phased-out for added security.  Use an overload which accepts an AuthorEncryptionKey object instead.")]
        public WritableLicense(string serverKey, string clientKey, bool useEncryptedFile, bool useWebServiceEncryption, int productId, string encryptionKey, string productVersion, List<SystemIdentifierAlgorithm> identifierAlgorithms)
            :
            base(serverKey, clientKey, useEncryptedFile, useWebServiceEncryption, productId, encryptionKey, productVersion, identifierAlgorithms)
        {
            aliases = new List<LicenseAlias>();
            lastUpdated = DateTime.MinValue;
        }

		#endregion

		#region Public Methods

		/// <summary>
		/// Adds an alias that will be checked the next time CheckAliases() is called.
		/// </summary>
		/// <param name="alias"></param>
		public void AddAlias(LicenseAlias alias)
		{
			// Nothing prevents a duplicate or a null entry. A duplicate is checked, written and
			// deleted twice and counts twice toward the totals. A null entry throws when one of
			// those loops reaches it.
			this.aliases.Add(alias);
		}

		/// <summary>
		/// Checks all currently registered aliases.
		/// </summary>
		/// <param name="numToValidate">The number of aliases that need to be validated.</param>
        /// <param name="numValid">The number of aliases that were successfully validated.</param>
        /// <returns>true if all aliases were successfully verified; otherwise false.  Additional information is available in LastError.</returns>
		public bool CheckAliases(out int numToValidate, out int numValid)
		{
			// The count is taken from the list before the loop starts, so it matches the number of
			// aliases the loop visits only while nothing adds to the list during the check.
			numToValidate = this.aliases.Count;
			numValid = 0;
			
			// Make sure there is something to validate.
			if (numToValidate == 0)
			{
				// No aliases to validate, so we return true, but numValid will show 0.
				return true;
			}

			// Loop through each alias and validate it.
			foreach (LicenseAlias a in this.Aliases)
			{
				// Check the alias.
				if (a.CheckAlias())
				{
					// It passed.
                    numValid++;
				}
				else
				{
					// It failed validation.
					this.LastError = a.LastError;
				}
			}

            // Determine if all aliases passed validaiton.
            return (numValid == numToValidate);
		}

        /// <summary>
        /// Deletes all associated alias files.
        /// </summary>
        /// <returns>true if all files were successfully deleted; otherwise false. Additional information is available in LastError.</returns>
        public bool DeleteAliases()
        {
            // Stops at the first alias that fails to delete. Aliases later in the list are left on
            // disk, and the ones already removed are not restored. An exception is reported as
            // DeleteAliasesError instead of the alias's own error.
            try
            {
                foreach (LicenseAlias a in this.Aliases)
                {
                    if (!a.DeleteAlias())
                    {
                        this.LastError = a.LastError;
                        return false;
                    }
                }
            }

            catch (Exception ex)
            {
                this.LastError = new LicenseError(LicenseError.DeleteAliasesError, ex);
                return false;
            }

            // An empty alias list returns true here without visiting any alias.
            return true;
        }

		/// <summary>
		/// Creates the contents of the License File with the authentication key and filled in with aliases.  Warning: This process
        /// uses more resources than the normal License constructor, but is fully customizable.
		/// </summary>
		/// <param name="lfContent">The content of the License file that can be saved locally for use with future instances of the License class.</param>
		/// <returns>true if the License File was successfully created; otherwise false. Additional information is often available in LastError.</returns>
		public virtual bool GetWritableLicenseFile(ref string lfContent)
		{
			// Check to see if we can continue.
			if (LicenseError.LicFileExpired == this.LastError.ErrorNumber 
				|| LicenseError.MasterLicFileExpired == this.LastError.ErrorNumber
                || LicenseError.EvalExpired == this.LastError.ErrorNumber)
				return false;

            // Do not write a license with an expired evaluation key.
            if (this.GetEncryptionKey().IsEvaluationExpired)
            {
                // Blocks writing even when the earlier LastError check passed. The evaluation
                // state comes from the key itself, not from an error recorded by an earlier step.
                this.LastError = new LicenseError(LicenseError.EvalExpired);
                return false;
            }

            // Initialize some variables, then wrap the whole process in a try/catch block.
			try
			{
                // Only the document returned by ToXml is used, so the stamp it adds for
                // LastUpdated is the time of this write.
                XmlDocument licFile = new XmlDocument();
                licFile = this.ToXml();

                Encryption.XmlRsaEncryption encrypt = new Encryption.XmlRsaEncryption(this.GetEncryptionKey(), licFile);

                // Encrypt if necessary.
                if (this.m_useEncryptedFile)
                    encrypt.EncryptionOptions = Client.Encryption.XmlRsaEncryptionOptions.UseClientKey;
                else
                    encrypt.EncryptionOptions = Client.Encryption.XmlRsaEncryptionOptions.OmitEncryption;

                // Set the signature option.
				encrypt.SignatureOptions = Client.Encryption.XmlRsaSignatureOptions.EncryptionDefault;

                // Encrypt and check integrity of the license file.
                if (!encrypt.Process())
                {
                    // The encryption and signing step reports its own error. It is passed through
                    // unchanged so the caller sees the real cause, and lfContent keeps the value
                    // it had before the call.
                    this.LastError = encrypt.LastError;
                    return false;
                }

				// The signed output, encrypted with the client key only when m_useEncryptedFile is
				// set. Load reads this back with the same flag, so a file written with one setting
				// cannot be read with the other.
				lfContent = encrypt.OutputDocumentString;
			}
			catch (Exception ex) 
			{
				this.LastError = new LicenseError(LicenseError.CreateWritableLicenseFileError, ex);
				return false;
			}
			
			// Return
			return true;
		}
		
		/// <summary>
		/// Loads the license file content, decrypts it (if necessary), and checks the validity of the document.
		/// </summary>
		/// <param name="xml">An XmlDocument that holds the license data.</param>
		/// <returns>true if the license is valid; otherwise false.</returns>
        protected override bool initializeFromXml(XmlDocument xml)
		{
			// The LastUpdated value is read before the base class loads the rest. A missing or
			// unreadable element leaves lastUpdated at DateTime.MinValue, because the helper sets
			// it that way.
			try
			{
				// Check the updated date
                Utils.XmlHelper.GetNodeValue(xml, "descendant::GarraVan/PrivateData/License/LastUpdated", ref this.lastUpdated);

				// Load the other properties.
				bool success = base.initializeFromXml(xml);

				// Return the success.
				return success;
			}
			catch (Exception ex)
			{
				// Any exception during the load, including one thrown by the base class or a cache
				// clear, becomes LoadWritableLicenseError.
				this.LastError = new LicenseError(LicenseError.LoadWritableLicenseError, ex);
				return false;
			}
		}

	    /// <summary>
        /// Decrypt and attempt to validate a license file content.
	    /// </summary>
	    /// <param name="data">The license file content to decrypt and validate.</param>
	    /// <returns>true if the license is valid; otherwise false.</returns>
        public override bool Load(string data)
        {
            // Reset the state variables
            this.m_isLicenseDecrypted = false;
            // Both flags are cleared before any check that can return early. After a failed call,
            // a caller never sees the flags from an earlier successful load.
            this.m_isLicenseVerified = false;

            // Check to see if we can continue.
            if (LicenseError.LicFileExpired == this.LastError.ErrorNumber || LicenseError.MasterLicFileExpired == this.LastError.ErrorNumber)
                return false;

            // Decrypt and verify with both server keys, since this may be a master license.
            Encryption.XmlRsaDecryption decrypt = new Encryption.XmlRsaDecryption(this.GetEncryptionKey(), data);
            // When the license file is not encrypted, decryption is skipped and the signature is
            // still verified. This flag must match the one used by GetWritableLicenseFile when the
            // file was written.
            if (!this.m_useEncryptedFile)
                decrypt.EncryptionOptions = Client.Encryption.XmlRsaEncryptionOptions.OmitEncryption;
            // Either server key may have signed the file, so both are tried when verifying.
            decrypt.VerifyWithBothKeys = true;
            
            // We want to verify the integrity of the license file.
            if (!decrypt.Process())
            {
                this.LastError = decrypt.LastError;
                return false;
            }
            // The decrypted document replaces the stored license file only after verification
            // succeeds. A failed Load keeps the previous document.
            this.m_licenseFile = decrypt.OutputDocument;

            // Set the state variables.
            this.m_isLicenseDecrypted = true;
            // These flags mean the signature checked out. Parsing the fields can still fail in the
            // next step, and the method then returns false while the flags stay set.
            this.m_isLicenseVerified = true;

            // Use the common method to verify the decrypted file contents.
            return this.initializeFromXml(this.m_licenseFile);
        }

        /// <summary>
        /// Initializes this License and associated aliases with the given activation response information.
        /// </summary>
        /// <param name="response">The <GarraVan> response XmlNode for a successful ActivateInstallation Web Service response.</param>
        /// <param name="licenseContent">The new license file content that was returned through the Web Service response</param>
        /// <returns>true if the information is valid; otherwise false.  Additional information is available in LastError.</returns>
        public override bool ProcessActivateInstallationLicenseFileResponse(XmlNode response, ref string licenseContent)
        {
            // This will load the core License information.
            if (!base.ProcessActivateInstallationLicenseFileResponse(response, ref licenseContent))
                return false;

            // Now load the new license file supplied.
            try
            {
                // base.Load is called explicitly. Because Load is virtual, this call still runs
                // the override above in this class, which verifies the new content and reloads the
                // fields, including lastUpdated from the file.
                if (!base.Load(licenseContent))
                {
                    // 9001 is reported both when loading returns false and when it throws, so the
                    // two cases share one error number here.
                    this.LastError = new LicenseError(9001);
                    return false;
                }

                // Set state variables with new information.
                this.lastUpdated = DateTime.UtcNow;
            }
            catch (Exception ex)
            {
                 // An exception after the base response was processed leaves that processing in
                 // place. Only the reload of the new license content failed.
                 this.LastError = new LicenseError(9001, ex);
                 return false;
            }

            // Return
            return true;
        }

        /// <summary>
        /// Initializes this License and associated aliases with the given deactivation information.
        /// </summary>
        /// <param name="response">The <PrivateData> response XmlNode for a successful DeactivateInstallation Web Service response.  This XmlNode is protected with the license client key.</param>
        /// <returns>true if the information is valid; otherwise false.  Additional information is available in LastError.</returns>
        public override bool ProcessDeactivateInstallationResponse(XmlNode response)
        {
            // The license is changed only after the base class accepts the deactivation response.
            // A rejected response leaves the installation and dates unchanged.
            bool retVal = base.ProcessDeactivateInstallationResponse(response);
            if (retVal)
            {
                // Clearing the installation ID detaches this license from the installation that
                // was just deactivated.
                this.InstallationID = "";

                // A bit of a hack to make effectiveness properly calculated.
                this.EffectiveStartDate = DateTime.Now.AddDays(-1).Date;
                // Start and end dates are both set to midnight of yesterday, local time, so the
                // license now falls outside its effective period. Example: deactivating at 10:00
                // on the 15th gives a start and end of 00:00 on the 14th.
                this.EffectiveEndDate = DateTime.Now.AddDays(-1).Date;
            }

            return retVal;
        }

		/// <summary>
		/// Initializes this License and associated aliases with the given license refresh information.
		/// </summary>
		/// <param name="response">The <GarraVan> response XmlNode for a successful LicenseRefresh Web Service response.</param>
		/// <param name="licenseContent">The new license file content that was returned through the Web Service response</param>
		/// <returns>true if the information is valid; otherwise false.  Additional information is available in LastError.</returns>
		public override bool ProcessLicenseRefreshResponse(XmlNode response, ref string licenseContent)
		{
			// This will load the core License information.
			if (!base.ProcessLicenseRefreshResponse(response, ref licenseContent))
				return false;

			// Now load the new license file supplied.
			try
			{
				// As with activation, this call dispatches to the override of Load in this class
				// and fully verifies the refreshed content before lastUpdated is set.
				if (!base.Load(licenseContent))
				{
					// The code 9001 is used here for the same reason as in activation: a failed
					// load and an exception share one error number.
					this.LastError = new LicenseError(9001);
					return false;
				}

                // Set state variables with new information.
                this.lastUpdated = DateTime.UtcNow;				
			}
			catch (Exception ex)
			{
				// The base refresh processing has already been applied when this exception is
				// caught. Only the reload of the new content is reported as failed.
				this.LastError = new LicenseError(9001, ex);
				return false;
			}

			// Return
			return true;
		}

        /// <summary>
        /// Generates a validated XmlDocument from the license state.  This is mainly an internal function, but is available.
        /// </summary>
        /// <returns>an XmlDocument filled with the license data.</returns>
        internal override XmlDocument ToXml()
        {
            // The base document must contain PrivateData/License. If it does not, SelectSingleNode
            // returns null and adding LastUpdated below throws, which GetWritableLicenseFile
            // reports as CreateWritableLicenseFileError.
            XmlDocument xml = base.ToXml();
            // The path is relative to the document element, so PrivateData/License must be a
            // direct child of the root.
            XmlElement license = (XmlElement)xml.DocumentElement.SelectSingleNode("PrivateData/License");

            // The stamp is the current UTC time, not the lastUpdated field, so every serialization
            // records when it was written.
            Utils.XmlHelper.AddNewElement(ref xml, ref license, "LastUpdated", DateTime.UtcNow);
            // Activation data is added only when identifiers exist. An empty list leaves no
            // identifier element in the file.
            if (this.CurrentIdentifiers.Count > 0)
                Utils.XmlHelper.ImportDocument(ref xml, ref license, SystemIdentifier.GenerateActivationDataXml(this.CurrentIdentifiers));

            return xml;
        }

        /// <summary>
        /// Writes all aliases to their file location.
        /// </summary>
        /// <param name="filesToWrite">The file number of files that need to be written.</param>
        /// <param name="filesWritten">The number of files that were successfully written.</param>
        /// <returns>true if all files were successfully written; otherwise false.  Additional information is available in LastError.</returns>
        public virtual bool WriteAliases(out int filesToWrite, out int filesWritten)
        {
            // By default an alias with a LastUpdated in the future is not overwritten.
            return this.WriteAliases(out filesToWrite, out filesWritten, false);
        }

        /// <summary>
        /// Writes all aliases to their file location, while optionally ignoring the update flag on the license file.
        /// </summary>
        /// <param name="filesToWrite">The file number of files that need to be written.</param>
        /// <param name="filesWritten">The number of files that were successfully written.</param>
        /// <param name="forceUpdate">Weather or not to force the write operation, regardless of the updated flag.</param>
        /// <returns>true if all files were successfully written; otherwise false.  Additional information is available in LastError.</returns>
        public virtual bool WriteAliases(out int filesToWrite, out int filesWritten, bool forceUpdate)
        {
            // Both counts are set before any early return, as out parameters require.
            filesWritten = 0;
            filesToWrite = this.aliases.Count;

            // Make sure there are aliases loaded to write.
            if (filesToWrite == 0)
            {
                // No aliases were loaded.  Since all write command were successfull, return true, but
                // show that no aliases were updated.
                return true;
            }

            // Build the license to be written to the aliases.
            string licenseFileContent = "";
            // The license content is built once and the same string is written to every alias. If
            // building it fails, nothing is written and filesWritten stays at 0.
            if (!this.GetWritableLicenseFile(ref licenseFileContent))
                return false;

            // Iterate through the aliases and write them to disk
            foreach (LicenseAlias a in this.Aliases)
            {
                // Check to see if we can write the file.
                // An alias updated later than now cannot be overwritten, so stop writing.
                if (!forceUpdate && a.LastUpdated > DateTime.UtcNow)
                {
                    // The loop stops here, so aliases after this one are not tried. The return is
                    // then false because fewer files were written than counted.
                    this.LastError = new LicenseError(LicenseError.LicFileUnavailable);
                    break;
                }

                // A failed write does not stop the loop. LastError keeps only the error of the
                // last alias that failed.
                if (a.WriteAlias(licenseFileContent))
                    filesWritten++;
                else
                    this.LastError = a.LastError;
            }

            // True only when every alias was written. Example: 3 aliases with 1 failed write gives
            // filesWritten 2 and a result of false.
            return (filesWritten == filesToWrite);
        }
        
        /// <summary>
        /// Write a given license file to the file alias location.
        /// </summary>
        /// <param name="alias">The LicenseAlias object that stores information for an alias location.</param>
        /// <param name="path">The literal path of the file location to be written to.</param>
        /// <returns>true if the license file alias was successfully written; otherwise false.  Additional information is available in LastError.</returns>
        public bool WriteAliasToLicenseFile(LicenseAlias alias, string path)
        {
            // Writes the alias's own Contents, not content built from this license. Any failure,
            // including one when setting the permission, returns false, and the file may already
            // have been written.
            try
            {
				// Always overwrite.
				System.IO.File.WriteAllText(path, alias.Contents);

                // Give "Everyone" complete access to the license file.
                System.Security.AccessControl.FileSecurity fSecurity = System.IO.File.GetAccessControl(path);
                // The rule grants full control to the account returned by the helper, so other
                // user accounts can rewrite the alias file.
                fSecurity.AddAccessRule(new System.Security.AccessControl.FileSystemAccessRule(
                    Utils.IOHelper.GetEveryoneAccountNameString(), System.Security.AccessControl.FileSystemRights.FullControl, System.Security.AccessControl.AccessControlType.Allow));
                // The rule is added to the existing access list and does not replace it.
                System.IO.File.SetAccessControl(path, fSecurity);   
            }
            catch (Exception ex)
            {
				this.LastError = new LicenseError(LicenseError.WriteLicenseFileError, ex);
                return false;
            }

            return true;
        }

		/// <summary>
        /// Write the license file to the specified file path.
		/// </summary>
		/// <param name="path">The literal path of the file to write.</param>
		/// <returns>true if the license file was successfully written; otherwise false.  Additional information is available in LastError.</returns>
		public bool WriteLicenseFile(string path)
		{
            // Check the latest license available to us first.
            if (this.LastUpdated > DateTime.UtcNow)
            {
                // Refuses to write when the last known update time is later than the current UTC
                // time, so a newer file is not overwritten. MinValue always passes this check.
                this.LastError = new LicenseError(LicenseError.LicFileUnavailable);
                return false;
            }

            // The content is built before the file is touched. A failure in building leaves any
            // existing file as it was.
            string licenseFileContent = "";
            if (!this.GetWritableLicenseFile(ref licenseFileContent))
                return false; // this.LastError was set for us.

			// Validation complete.  Save the license file with the license data encoded.
			try 
			{
				// WriteAllText replaces any existing file at the path.
				System.IO.File.WriteAllText(path, licenseFileContent);

                // Give "Everyone" complete access to the license file. Ignore any failure, since no data is exposed.
                try
                {
                    // Unlike WriteAliasToLicenseFile, a failure to set the permission is ignored
                    // here, so the method still returns true once the write has succeeded.
                    System.Security.AccessControl.FileSecurity fSecurity = System.IO.File.GetAccessControl(path);
                    fSecurity.AddAccessRule(new System.Security.AccessControl.FileSystemAccessRule(
                        Utils.IOHelper.GetEveryoneAccountNameString(), System.Security.AccessControl.FileSystemRights.FullControl, System.Security.AccessControl.AccessControlType.Allow));
                    System.IO.File.SetAccessControl(path, fSecurity);
                }
                catch (Exception) {}
			}
			catch (Exception ex)
			{
				// Only a failure of the write itself reaches this handler.
				this.LastError = new LicenseError(LicenseError.WriteLicenseFileError, ex);
				return false;
			}

			// Return to the caller.
			return true;
		}

        #endregion

        #region Public Members

        /// <summary> 
        /// Gets a list of LicenseAlias objects.
        /// </summary>
        public List<LicenseAlias> Aliases
        {
            get 
            {
                // Returns the list itself, not a copy. Changes made by callers affect later
                // CheckAliases, WriteAliases and DeleteAliases calls.
                return this.aliases;
            }
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the License Server Company name for the customer who purchased the product.
        /// </summary>
        [Obsolete("This member is obsolete - Use the Customer.CompanyName property instead.")]
        public override string CompanyName
        {
            get { return this.Customer.CompanyName; }
            set { this.Customer.CompanyName = value; }
        }

        /// <summary>
        /// Gets or sets the License Server-unique database ID for the customer.
        /// </summary>
        [Obsolete("This member is obsolete - Use the Customer.CustomerID property instead.")]
        public override int CustomerID
        {
            get { return this.Customer.CustomerID; }
            set { this.Customer.CustomerID = value; }
        }


        /// <summary>
        /// These properties read and write the fields directly.
        /// ProcessDeactivateInstallationResponse depends on this to set both dates.
        /// </summary>
        public override DateTime EffectiveEndDate
        {
            get { return this.m_effectiveEndDate; }
            set { this.m_effectiveEndDate = value; }
        }

        public override DateTime EffectiveStartDate
        {
            get { return this.m_effectiveStartDate; }
            set { this.m_effectiveStartDate = value; }
        }

		/// <summary> 
        /// Gets or sets the License Server contact email address for the customer who purchased the product.
		/// </summary>
        [Obsolete("This member is obsolete - Use the Customer.Email property instead.")]
		public override string Email
		{
            get { return this.Customer.Email; }
            set { this.Customer.Email = value; }
		}

        /// <summary>
        /// Gets or sets the License Server first name for the customer who purchased the product.
        /// </summary>
        [Obsolete("This member is obsolete - Use the Customer.FirstName property instead.")]
        public override string FirstName
        {
            get { return this.Customer.FirstName; }
            set { this.Customer.FirstName = value; }
        }

        /// <summary> 
        /// Gets or sets the unique Installation ID that associates an installation of a product to the license.
        /// </summary>
        public override string InstallationID
        {
            get { return this.m_installationId; }
            set { this.m_installationId = value; }
        }

        /// <summary>
        /// Gets or sets the License Server last name for the customer who purchased the product.
        /// </summary>
        [Obsolete("This member is obsolete - Use the Customer.LastName property instead.")]
        public override string LastName
        {
            get { return this.Customer.LastName; }
            set { this.Customer.LastName = value; }
        }

        /// <summary> 
        /// Gets a License Server UTC Date of when the license was last updated.
        /// </summary>
        public DateTime LastUpdated
        {
            // There is no setter. The value changes only on load, activation or refresh.
            get { return this.lastUpdated; }
        }

        /// <summary>
        /// Gets or sets the version of your program to which other versions can automatically upgrade (based on ExpireAutoUpgradeBit in the license level).
        /// </summary>
        public override string LatestVersion
        {
            get { return this.m_latestVersion; }
            set { this.m_latestVersion = value; }
        }

        /// <summary>
        /// Gets or sets the License Server LicenseCounter assigned by client to track usage henceforth.
        /// </summary>
        public override int LicenseCounter
        {
            get { return this.m_licenseCounter; }
            set { this.m_licenseCounter = value; }
        }

        /// <summary>
        /// Gets or sets custom data that used in providing information to your program. You can set this value for individual licenses in Author Central.
        /// </summary>
        public override string LicenseCustomData
        {
            get { return this.m_licenseCustomData; }
            set { this.m_licenseCustomData = value; }
        }

        /// <summary>
        /// Gets or sets the License Server-unique database ID for the License.
        /// </summary>
        public override int LicenseID
        {
            get { return this.m_licenseId; }
            set { this.m_licenseId = value; }
        }

        /// <summary>
        /// Gets or sets a License Server-supplied string designating which version has been uploaded to a file distribution service (known as LicenseUpdate in LicenseObject 6).
        /// </summary>
        public override string LicenseUpdate
        {
            get { return this.m_licenseUpdate; }
            set { this.m_licenseUpdate = value; }
        }

        /// <summary>
        /// Gets or sets the unique ProdOption Database ID assigned to the product option that the License Server customer purchased. This value is always 0 when the license controls a product.
        /// </summary>
        [Obsolete("This property is obsolete - Use the ProductOption.ProdOptionID property instead.")]
        public override int ProdOptionID
        {
            get { return this.ProductOption.ProdOptionID; }
            set { this.ProductOption.ProdOptionID = value; }
        }

        /// <summary>
        /// Gets or sets the unique Product Database ID controlled by this License.
        /// </summary>
        [Obsolete("This property is obsolete - Use the Product.ProductID property instead.")]
        public override int ProductID
        {
            get { return this.Product.ProductID; }
            set { this.Product.ProductID = value; }
        }

        /// <summary>
        /// Gets or sets the number of units the new License Server customer ordered when purchasing the License.
        /// </summary>
        /// <seealso cref="LicenseCounter"/>
        public override int QuantityOrdered
        {
            get { return this.m_quantityOrdered; }
            set { this.m_quantityOrdered = value; }
        }

        /// <summary>
        /// Gets or sets a License Server UTC Date recording the sale of the License.
        /// </summary>
        public override DateTime SignatureDate
        {
            get { return this.m_signatureDate; }
            set { this.m_signatureDate = value; }
        }

        /// <summary>
        /// Gets or sets a one-byte code (value from 0 to 255) used when generating encryption seeds during license file generation (note that this has no effect if no AEKs are enabled for the product). The default code is 0.
        /// </summary>
        /// <remarks>
        /// NOTE: If the value of this property is not set, this property is obtained in hexadecimal from the "TriggerCode" property in the File Options section of Author Central for your License/Maintenance Level.
        /// </remarks>
        public override int TriggerCode
        {
            get { return this.m_triggerCode; }
            set { this.m_triggerCode = value; }
        }

        /// <summary>
        /// Gets or sets a one-byte value (value from 0-255) used when generating encryption seeds during license generation (this has no effect if no AEKs are enabled for the product). The default value is 0.
        /// </summary>
        /// <remarks>
        /// NOTE: If the value of this property is not set, this property is obtained in hexadecimal from the "TriggerCodeFixedValue" property in the File Options section of Author Central for your License/Maintenance Level.
        /// </remarks>
        public override int TriggerCodeFixedValue
        {
            get { return this.m_triggerCodeFixedValue; }
            set { this.m_triggerCodeFixedValue = value; }
        }

        /// <summary>
        /// Gets or sets a date value that can be used for any purpose.
        /// </summary>
        public override DateTime UserDefinedDate1
        {
            get { return this.m_userDefinedDate1; }
            set { this.m_userDefinedDate1 = value; }
        }

        /// <summary>
        /// Gets or sets a date value that can be used for any purpose.
        /// </summary>
        public override DateTime UserDefinedDate2
        {
            get { return this.m_userDefinedDate2; }
            set { this.m_userDefinedDate2 = value; }
        }

        /// <summary>
        /// Gets or sets a date value that can be used for any purpose.
        /// </summary>
        public override DateTime UserDefinedDate3
        {
            get { return this.m_userDefinedDate3; }
            set { this.m_userDefinedDate3 = value; }
        }

        /// <summary>
        /// Gets or sets a date value that can be used for any purpose.
        /// </summary>
        public override DateTime UserDefinedDate4
        {
            get { return this.m_userDefinedDate4; }
            set { this.m_userDefinedDate4 = value; }
        }

        /// <summary>
        /// Gets or sets a date value that can be used for any purpose.
        /// </summary>
        public override DateTime UserDefinedDate5
        {
            get { return this.m_userDefinedDate5; }
            set { this.m_userDefinedDate5 = value; }
        }

        /// <summary>
        /// Gets or sets a floating-point value that can be used for any purpose.
        /// </summary>
        public override decimal UserDefinedFloat1
        {
            get { return this.m_userDefinedFloat1; }
            set { this.m_userDefinedFloat1 = value; }
        }

        /// <summary>
        /// Gets or sets a floating-point value that can be used for any purpose.
        /// </summary>
        public override decimal UserDefinedFloat2
        {
            get { return this.m_userDefinedFloat2; }
            set { this.m_userDefinedFloat2 = value; }
        }

        /// <summary>
        /// Gets or sets a floating-point value that can be used for any purpose.
        /// </summary>
        public override decimal UserDefinedFloat3
        {
            get { return this.m_userDefinedFloat3; }
            set { this.m_userDefinedFloat3 = value; }
        }

        /// <summary>
        /// Gets or sets a floating-point value that can be used for any purpose.
        /// </summary>
        public override decimal UserDefinedFloat4
        {
            get { return this.m_userDefinedFloat4; }
            set { this.m_userDefinedFloat4 = value; }
        }

        /// <summary>
        /// Gets or sets a floating-point value that can be used for any purpose.
        /// </summary>
        public override decimal UserDefinedFloat5
        {
            get { return this.m_userDefinedFloat5; }
            set { this.m_userDefinedFloat5 = value; }
        }

        /// <summary>
        /// Gets or sets a numeric value that can be used for any purpose.
        /// </summary>
        public override int UserDefinedNumber1
        {
            get { return this.m_userDefinedNumber1; }
            set { this.m_userDefinedNumber1 = value; }
        }

        /// <summary>
        /// Gets or sets a numeric value that can be used for any purpose.
        /// </summary>
        public override int UserDefinedNumber2
        {
            get { return this.m_userDefinedNumber2; }
            set { this.m_userDefinedNumber2 = value; }
        }

        /// <summary>
        /// Gets or sets a numeric value that can be used for any purpose.
        /// </summary>
        public override int UserDefinedNumber3
        {
            get { return this.m_userDefinedNumber3; }
            set { this.m_userDefinedNumber3 = value; }
        }

        /// <summary>
        /// Gets or sets a numeric value that can be used for any purpose.
        /// </summary>
        public override int UserDefinedNumber4
        {
            get { return this.m_userDefinedNumber4; }
            set { this.m_userDefinedNumber4 = value; }
        }

        /// <summary>
        /// Gets or sets a numeric value that can be used for any purpose.
        /// </summary>
        public override int UserDefinedNumber5
        {
            get { return this.m_userDefinedNumber5; }
            set { this.m_userDefinedNumber5 = value; }
        }

        /// <summary>
        /// Gets or sets a string value that can be used for any purpose.
        /// </summary>
        public override string UserDefinedString1
        {
            get { return this.m_userDefinedString1; }
            set { this.m_userDefinedString1 = value; }
        }

        /// <summary>
        /// Gets or sets a string value that can be used for any purpose.
        /// </summary>
        /// <remarks>This value is not saved in the license file and will get overwritten each license load.</remarks>
        public override string UserDefinedString10
        {
            get { return this.m_userDefinedString10; }
            set { this.m_userDefinedString10 = value; }
        }

        /// <summary>
        /// Gets or sets a string value that can be used for any purpose.
        /// </summary>
        public override string UserDefinedString2
        {
            get { return this.m_userDefinedString2; }
            set { this.m_userDefinedString2 = value; }
        }

        /// <summary>
        /// Gets or sets a string value that can be used for any purpose.
        /// </summary>
        public override string UserDefinedString3
        {
            get { return this.m_userDefinedString3; }
            set { this.m_userDefinedString3 = value; }
        }

        /// <summary>
        /// Gets or sets a string value that can be used for any purpose.
        /// </summary>
        public override string UserDefinedString4
        {
            get { return this.m_userDefinedString4; }
            set { this.m_userDefinedString4 = value; }
        }

        /// <summary>
        /// Gets or sets a string value that can be used for any purpose.
        /// </summary>
        public override string UserDefinedString5
        {
            get { return this.m_userDefinedString5; }
            set { this.m_userDefinedString5 = value; }
        }

        /// <summary>
        /// Gets or sets a string value that can be used for any purpose.
        /// </summary>
        public override string UserDefinedString6
        {
            get { return this.m_userDefinedString6; }
            set { this.m_userDefinedString6 = value; }
        }

        /// <summary>
        /// Gets or sets a string value that can be used for any purpose.
        /// </summary>
        public override string UserDefinedString7
        {
            get { return this.m_userDefinedString7; }
            set { this.m_userDefinedString7 = value; }
        }

        /// <summary>
        /// Gets or sets a string value that can be used for any purpose.
        /// </summary>
        public override string UserDefinedString8
        {
            get { return this.m_userDefinedString8; }
            set { this.m_userDefinedString8 = value; }
        }

        /// <summary>
        /// Gets or sets a string value that can be used for any purpose.
        /// </summary>
        public override string UserDefinedString9
        {
            get { return this.m_userDefinedString9; }
            set { this.m_userDefinedString9 = value; }
        }

        #endregion
    }
}
