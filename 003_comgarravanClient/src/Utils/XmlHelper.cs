using System;
using System.Xml;
using com.garravan.Client.Licensing;

namespace com.garravan.Client.Utils
{
	/// <summary>
	/// Shared helpers for building XML and reading typed values from it. The readers never throw on
	/// a missing node; they return a default value instead.
	/// </summary>
	public static class XmlHelper
	{
        /// <summary> 
		/// Wrapper function for Add_New_Element to add an element with a UTC date.
		/// </summary>
        public static XmlElement AddNewElement(ref XmlDocument xml, string tagName, DateTime value)
        {
            // The "s" format has no zone, so "Z" is appended as text and the value is not
            // converted. Example: 2:05:09 PM gives "...T14:05:09Z". The caller must pass a UTC
            // value, or the label is wrong.
            return XmlHelper.AddNewElement(ref xml, tagName, value.ToString("s") + "Z");
        }

        /// <summary> 
		/// Wrapper function for Add_New_Element to add an element with a decimal value.
		/// </summary>
        public static XmlElement AddNewElement(ref XmlDocument xml, string tagName, decimal value)
        {
            // XmlConvert produces invariant text, so the value does not depend on the current
            // culture's decimal separator.
            return XmlHelper.AddNewElement(ref xml, tagName, XmlConvert.ToString(value));
        }

        /// <summary> 
		/// Wrapper function for Add_New_Element to add an element with a double value.
		/// </summary>
        public static XmlElement AddNewElement(ref XmlDocument xml, string tagName, double value)
        {
            return XmlHelper.AddNewElement(ref xml, tagName, XmlConvert.ToString(value));
        }

        /// <summary> 
		/// Wrapper function for Add_New_Element to add an element with a integer value.
		/// </summary>
        public static XmlElement AddNewElement(ref XmlDocument xml, string tagName, int value)
        {
            return XmlHelper.AddNewElement(ref xml, tagName, XmlConvert.ToString(value));
        }

        /// <summary> 
        /// Creates a new Xml node within the XmlDocument.
        /// 
		/// This function adds the a child element into the top most parent element inside the xml document used,
		/// and returns the element created.
		/// </summary>
		/// <param name="xml">An XmlDocument that holds the license data.</param>
		/// <param name="tagName">The name of the new XmlNode.</param>
        /// <param name="value">The text value of the new XmlNode.</param>
        /// <returns>an XmlElement representing the new node that was added to the document.</returns>
        public static XmlElement AddNewElement(ref XmlDocument xml, string tagName, string value)
        {
            XmlElement xmlElement = xml.CreateElement(tagName);
            xmlElement.InnerText = value;
            // Appends to the document root, so the document must already have one, for example
            // from CreateDocument. Otherwise DocumentElement is null and this throws.
            xml.DocumentElement.AppendChild(xmlElement);
            return xmlElement;
        }

		/// <summary> 
		/// Wrapper function for Add_New_Element to add an element with a UTC date.
		/// </summary>
		public static XmlElement AddNewElement(ref XmlDocument xml, ref XmlElement element, string tagName, DateTime value)
		{
            // The same "Z" appending as the overload without an element applies here: the value
            // must already be UTC.
            return XmlHelper.AddNewElement(ref xml, ref element, tagName, value.ToString("s") + "Z");
		}

		/// <summary> 
		/// Wrapper function for Add_New_Element to add an element with a decimal value.
		/// </summary>
		public static XmlElement AddNewElement(ref XmlDocument xml, ref XmlElement element, string tagName, decimal value)
		{
            return XmlHelper.AddNewElement(ref xml, ref element, tagName, XmlConvert.ToString(value));
		}

		/// <summary> 
		/// Wrapper function for Add_New_Element to add an element with a double value.
		/// </summary>
		public static XmlElement AddNewElement(ref XmlDocument xml, ref XmlElement element, string tagName, double value)
		{
			return XmlHelper.AddNewElement(ref xml, ref element, tagName, XmlConvert.ToString(value));
		}

		/// <summary> 
		/// Wrapper function for Add_New_Element to add an element with a integer value.
		/// </summary>
		public static XmlElement AddNewElement(ref XmlDocument xml, ref XmlElement element, string tagName, int value)
		{
            return XmlHelper.AddNewElement(ref xml, ref element, tagName, XmlConvert.ToString(value));
		}

		/// <summary> 
        /// Creates a new Xml node within the XmlDocument.
        /// 
        /// This function adds the a child element into the given element, and returns the element created.
		/// </summary>
        /// <param name="xml">An XmlDocument that holds the license data.</param>
        /// <param name="element">The @element to insert the new element into.</param>
		/// <param name="tagName">The name of the new XmlNode.</param>
        /// <param name="value">The text value of the new XmlNode.</param>
        /// <returns>an XmlElement representing the new node that was added to the document.</returns>
		public static XmlElement AddNewElement(ref XmlDocument xml, ref XmlElement element, string tagName, string value)
		{
            XmlElement xmlElement = xml.CreateElement(tagName);
            xmlElement.InnerText = value;
            // The new element is created by xml, so the parent element must belong to that same
            // document, or AppendChild throws.
            element.AppendChild(xmlElement);
            return xmlElement;
		}

        /// <summary>
        /// Return the document with a single element that accepts child elements.
        /// </summary>
        /// <param name="documentElementName">The name of the document element to create an XmlDocument for.</param>
        /// <returns>an XmlDocument with the given element as the root element.</returns>
        public static XmlDocument CreateDocument(string documentElementName)
        {
            XmlDocument xmlDoc = new XmlDocument();

            XmlElement xmlElement = xmlDoc.CreateElement(documentElementName);
            // The result has a root and no XML declaration.
            xmlDoc.AppendChild(xmlElement);

            return xmlDoc;
        }

		/// <summary>
        /// Decrypts and checks the integrity of an XmlNode containing an encrypted representation for the Web Service response.
		/// </summary>
        /// <param name="clientKey">Client key containing public and private RSA key pairs from the license server.</param>
        /// <param name="serverKey">Server key containing public and private RSA key pairs from the license server.</param>
		/// <param name="response">License server response node in string form.</param>
		/// <param name="recursive">Perform recursive decryption on the node (in other words, decrypt child nodes, as well as decrypting this node).</param>
		/// <param name="useEncryption">Indicates whether or not the data in the node is encrypted.</param>
		/// <param name="xml">A decrypted XML document representing the license data.</param>
		/// <returns>A LicenseError object containing the result of the method.</returns>
        [Obsolete("DecryptWebServiceResponse has been deprecated.  Please use the com.garravan.Client.Encryption.XmlRsaDecryption class instead.")]
        public static LicenseError DecryptWebServiceResponse(Encryption.RsaHelper clientKey, Encryption.RsaHelper serverKey, XmlNode response, bool recursive, bool useEncryption, ref XmlDocument xml)
		{
			// First load the response into an XmlDocument object.
			try
			{
                // XML deserialization can cause the "<?xml version=\"1.0\" encoding=\"utf-8\"?>" tag get stripped out.  We must check for it, and strip it ourselves if necessary.
                xml.LoadXml(
                            response.OuterXml.Replace("<?xml version=\"1.0\" encoding=\"utf-8\"?>", "")
                        );
			}
			catch (Exception ex)
			{
                // xml is passed by reference, so it may be left partly changed when an error is
                // returned.
                return new LicenseError(LicenseError.LoadXmlDocumentError, ex);
			}

            // Decrypt the response if necessary.
			if (useEncryption)
			{
				try
				{
					// Decryption uses the client key and verification uses the server key.
					// Decryption has to run first, or the signature check sees encrypted content.
					clientKey.DecryptXmlDocument(ref xml, recursive);
				}
				catch(Exception ex)
				{
					return new LicenseError(LicenseError.DecryptError, ex);
				}
			}

			// Check the integrity of the response.
			try
			{
				// A signature that fails to verify and an exception during verification both
				// return VerifyError. The exception is attached only in the second case.
				if (!serverKey.VerifyXmlDocument(xml))
				{
					return new LicenseError(LicenseError.VerifyError);
				}
			}
			catch (Exception ex)
			{
                return new LicenseError(LicenseError.VerifyError, ex);
			}
			
			// Return success.
			return new LicenseError(LicenseError.Success);
		}

        /// <summary>
        /// Encrypts a Web Service request for the license server.
        /// </summary>
        /// <param name="clientKey">Client key containing public and private RSA key pairs from the license server.</param>
        /// <param name="serverKey">Server key containing public and private RSA key pairs from the license server.</param>
        /// <param name="request">License server request in string form.</param>
        /// <param name="useEncryption">Indicates whether or not to encrypt the data appropriately.</param>
        /// <param name="encrypted">Encrypted XML document ready to be used in Web Service transactions.</param>
        /// <returns>A LicenseError object containing the result of the method.</returns>
        [Obsolete("EncryptWebServiceRequest has been deprecated.  Please use the com.garravan.Client.Encryption.XmlRsaEncryption class instead")]
        public static LicenseError EncryptWebServiceRequest(Encryption.RsaHelper clientKey, Encryption.RsaHelper serverKey, string request, bool useEncryption, ref string encrypted)
        {
            // First load the request into an XmlDocument object.
            XmlDocument xml = new XmlDocument();
            try
            {
                // Unparseable request text returns LoadXmlDocumentError, and encrypted is left
                // unchanged.
                xml.LoadXml(request);
            }
            catch (Exception ex)
            {
                return new LicenseError(LicenseError.LoadXmlDocumentError, ex);
            }

            // Encrypt the request appropriately.
            try
            {
                // Signing happens before encryption, so the signature covers the plain document.
                // The service decrypts first and then validates.
                clientKey.SignXmlDocument(ref xml);
            }
            catch (Exception ex)
            {
                return new LicenseError(LicenseError.SignError, ex);
            }

            // The web service itself will use the clientKey for decryption then validation of the data
            // in the PrivateData section of the request
            if (useEncryption)
            {
                try
                {
                    // Only the PrivateData element is encrypted, with the server key.
                    serverKey.EncryptXmlElementByTagName(ref xml, "PrivateData");
                }
                catch (Exception ex)
                {
                    return new LicenseError(LicenseError.EncryptError, ex);
                }
            }
            // Only a declaration that matches this exact string is removed. Other spellings of it
            // are kept.
            encrypted = xml.OuterXml.Replace("<?xml version=\"1.0\" encoding=\"utf-8\"?>", "");

            return new LicenseError(LicenseError.Success);
        }

        /// <summary>
        /// Retrieves the InnerText value of the specific node as a DateTime, where the xml node is
        /// in the iso_8601 standard and in UTC.
        /// </summary>
        /// <param name="xml">The node to reference for the value.</param>
        /// <param name="xpath">The node's XPath value.</param>
        /// <param name="value">The DateTime value.</param>
        public static void GetIso8601DateTimeNodeValue(XmlNode xml, string xpath, ref DateTime value)
        {
            string dateStr = "";
            XmlHelper.GetNodeValue(xml, xpath, ref dateStr);

            // A trailing "Z" in either case is removed before parsing, so TryParse gives an
            // unspecified kind.
            if (dateStr.EndsWith("Z", StringComparison.OrdinalIgnoreCase))
            {
                dateStr = dateStr.Substring(0, dateStr.Length - 1);
            }

            DateTime val = DateTime.MinValue;
            if (DateTime.TryParse(dateStr, out val))
            {
                // ToLocalTime treats a value of unspecified kind as UTC, so the parsed time is
                // converted from UTC to local time.
                value = val.ToLocalTime();
            }
            else
            {
                // A missing node or unparseable text gives MinValue, not the value the caller
                // passed in.
                value = DateTime.MinValue;
            }
        }

        /// <summary>
        /// Retrieves the InnerText value of the specific node as a boolean.
        /// </summary>
        /// <param name="xml">The node to reference for the value.</param>
        /// <param name="xpath">The node's XPath value.</param>
        /// <param name="value">The boolean value - false if xpath fails or TryParse fails.</param>
        public static void GetNodeValue(XmlNode xml, string xpath, ref bool value)
        {
            XmlNode currNode = xml.SelectSingleNode(xpath);

            if (currNode == null)
                value = false;
            else if (!bool.TryParse(currNode.InnerText, out value))
                value = false;
        }

        /// <summary>
        /// Retrieves the InnerText value of the specific node as a DateTime.
        /// </summary>
        /// <param name="xml">The node to reference for the value.</param>
        /// <param name="xpath">The node's XPath value.</param>
        /// <param name="value">The DateTime value - MinValue if either xpath or TryParse fails.</param>
        public static void GetNodeValue(XmlNode xml, string xpath, ref DateTime value)
        {
            XmlNode currNode = xml.SelectSingleNode(xpath);

            if (currNode == null)
                value = DateTime.MinValue;
            else if (!DateTime.TryParse(currNode.InnerText.Replace("Z", ""), out value))
                value = DateTime.MinValue;
        }

        /// <summary>
        /// Retrieves the InnerText value of the specific node as a decimal.
        /// </summary>
        /// <param name="xml">The node to reference for the value.</param>
        /// <param name="xpath">The node's XPath value.</param>
        /// <param name="value">The decimal value - 0 if either xpath or TryParse fails.</param>
        public static void GetNodeValue(XmlNode xml, string xpath, ref decimal value)
        {
            XmlNode currNode = xml.SelectSingleNode(xpath);

            if (currNode == null)
                value = 0;
            else
            {
                try
                {
                    // XmlConvert accepts only invariant XML number syntax. A culture-formatted
                    // value such as "1,5" throws and gives 0.
                    value = XmlConvert.ToDecimal(currNode.InnerText);
                }
                catch (Exception)
                {
                    value = 0;
                }
            }
        }

        /// <summary>
        /// Retrieves the InnerText value of the specific node as an integer.
        /// </summary>
        /// <param name="xml">The node to reference for the value.</param>
        /// <param name="xpath">The node's XPath value.</param>
        /// <param name="value">The integer value - 0 if either xpath or TryParse fails.</param>
        public static void GetNodeValue(XmlNode xml, string xpath, ref int value)
        {
            XmlNode currNode = xml.SelectSingleNode(xpath);

            if (currNode == null)
                value = 0;
            else if (!Int32.TryParse(currNode.InnerText, out value))
                value = 0;
        }

        /// <summary>
        /// Retrieves the InnerXML value of the specific node as is.
        /// </summary>
        /// <param name="xml">The node to reference for the value.</param>
        /// <param name="xpath">The node's XPath value.</param>
        /// <param name="value">The string value - empty string if xpath fails.</param>
        public static void GetNodeValue(XmlNode xml, string xpath, ref string value)
        {
            XmlNode currNode = xml.SelectSingleNode(xpath);

            // Returns InnerXml, so markup and entities in the node are kept, not the decoded text.
            if (currNode == null)
                value = "";
            else
                value = currNode.InnerXml;
        }

        /// <summary>
        /// Retrieves the InnerText or InnerXML value of the specific node as a string.
        /// </summary>
        /// <param name="xml">The node to reference for the value.</param>
        /// <param name="xpath">The node's XPath value.</param>
        /// <param name="value">The string value - empty string if xpath fails.</param>
        /// <param name="textOnly">true if InnerText, false if InnerXML.</param>
        public static void GetNodeValue(XmlNode xml, string xpath, ref string value, bool textOnly)
        {
            XmlNode currNode = xml.SelectSingleNode(xpath);

            if (currNode == null)
                value = "";
            else
            {
                if (textOnly)
                    value = currNode.InnerText;
                else
                    value = currNode.InnerXml;
            }
        }

		/// <summary>
		/// Merges the second XmlDocument into the first document as a child node.
		/// </summary>
		/// <param name="doc">The XmlDocument to merge with.</param>
        /// <param name="docToImport">The XmlDocument to merge into doc.DocumentElement document element.</param>
		public static void ImportDocument(ref XmlDocument doc, XmlDocument docToImport)
		{
			// ImportNode copies the root of the imported document, including all its descendants,
			// into doc, so docToImport is not changed. The target doc must already have a root.
			doc.DocumentElement.AppendChild(doc.ImportNode(docToImport.DocumentElement, true));
		}

		/// <summary>
		/// Merges the second XmlDocument into the first document as a child node.
		/// </summary>
		/// <param name="doc">The XmlDocument to merge with.</param>
		/// <param name="element">The parent element to merge with.</param>
		/// <param name="docToImport">The XmlDocument to merge into doc.DocumentElement document element.</param>
		public static void ImportDocument(ref XmlDocument doc, ref XmlElement element, XmlDocument docToImport)
		{
            // Like the overload without an element, this imports a deep copy. The element must
            // belong to doc, or AppendChild throws.
            element.AppendChild(doc.ImportNode(docToImport.DocumentElement, true));
		}

	}
}
