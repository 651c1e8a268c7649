using System;
using System.Xml;
using com.garravan.Client.Utils;

namespace com.garravan.Client.Licensing
{
    /// <summary>
    /// Represents the author element of a license.
    /// </summary>
    public class LicenseAuthor: LicenseDataObject
    {
        private int m_authorID;
        private String m_companyName;
        private String m_customData;
        private String m_supportEmail;
        private String m_supportSite;
        private String m_supportPhone;

        /// <summary>
        /// Creates a new instance of the class.
        /// </summary>
        public LicenseAuthor()
        {
            //Set the defaults
            this.m_companyName = "";
            this.m_supportEmail = "";
            this.m_supportSite = "";
            this.m_supportPhone = "";
        }

        /// <summary>
        /// Reads the author fields from the absolute paths under
        /// /GarraVan/PrivateData/License/Author. Fields that are missing keep the defaults set
        /// above.
        /// </summary>
        internal LicenseAuthor(XmlNode xmlNode)
        {
            //Set the defaults
            this.m_companyName = "";
            this.m_supportEmail = "";
            this.m_supportSite = "";
            this.m_supportPhone = "";

            XmlHelper.GetNodeValue(xmlNode,
                "/GarraVan/PrivateData/License/Author/AuthorID",
                ref m_authorID);
            XmlHelper.GetNodeValue(xmlNode, 
                "/GarraVan/PrivateData/License/Author/CompanyName",
                ref m_companyName, true);
            XmlHelper.GetNodeValue(xmlNode, 
                "/GarraVan/PrivateData/License/Author/SupportEmail",
                ref m_supportEmail, true);
            XmlHelper.GetNodeValue(xmlNode, 
                "/GarraVan/PrivateData/License/Author/SupportSite",
                ref m_supportSite, true);
            XmlHelper.GetNodeValue(xmlNode, 
                "/GarraVan/PrivateData/License/Author/SupportPhone",
                ref m_supportPhone, true);
            // CustomData has no default and is read with false instead of true, so it can stay
            // null.
            XmlHelper.GetNodeValue(xmlNode, 
                "/GarraVan/PrivateData/License/Author/CustomData",
                ref m_customData, false);
        }

        internal virtual XmlDocument ToXml()
        {
            XmlDocument authorDoc = XmlHelper.CreateDocument("Author");

            // AuthorID is always written, even when it is 0. Empty or null string fields are
            // omitted.
            XmlHelper.AddNewElement(ref authorDoc, "AuthorID", this.AuthorID);

            if (!String.IsNullOrEmpty(this.CompanyName))
                XmlHelper.AddNewElement(ref authorDoc, "CompanyName", this.CompanyName);
            if (!String.IsNullOrEmpty(this.SupportEmail))
                XmlHelper.AddNewElement(ref authorDoc, "SupportEmail", this.SupportEmail);
            if (!String.IsNullOrEmpty(this.SupportSite))
                XmlHelper.AddNewElement(ref authorDoc, "SupportSite", this.SupportSite);
            if (!String.IsNullOrEmpty(this.SupportPhone))
                XmlHelper.AddNewElement(ref authorDoc, "SupportPhone", this.SupportPhone);
            if (!String.IsNullOrEmpty(this.CustomData))
            {
                // CustomData that parses as XML is nested as child markup inside a CustomData
                // element. Any other text is stored as the element's text value.
                Boolean validXml = true;
                XmlDocument customData = new XmlDocument();

                try
                {
                    customData.LoadXml(this.CustomData);
                }
                catch
                {
                    //If this occurs, it is fine. It just means the data is not XML.
                    validXml = false;
                }

                //Test if the data is XML based
                if (validXml)
                {
                    XmlDocument customDataDoc = XmlHelper.CreateDocument("CustomData");
                    //Add the element and contents (regardless of schema)
                    XmlHelper.ImportDocument(ref customDataDoc, customData);
                    //Add the completed custom data
                    XmlHelper.ImportDocument(ref authorDoc, customDataDoc);
                }
                else
                {
                    //Add the element and contents
                    XmlHelper.AddNewElement(ref authorDoc, "CustomData", this.CustomData);
                }
            }

            return authorDoc;
        }

        /// <summary>
        /// Gets or sets the ID of the author.
        /// </summary>
        public int AuthorID
        {
            get { return m_authorID; }
            // Every setter first checks that the object is writable and throws
            // InvalidOperationException if it is read-only.
            set { VerifyCanSetPropertyValue(); m_authorID = value; }
        }

        /// <summary>
        /// Gets or sets the company name of the author.
        /// </summary>
        public String CompanyName
        {
            get { return m_companyName; }
            set { VerifyCanSetPropertyValue(); m_companyName = value; }
        }

        /// <summary>
        /// Gets or sets author-specific information.
        /// </summary>
        public String CustomData
        {
            get { return m_customData; }
            set { VerifyCanSetPropertyValue(); m_customData = value; }
        }

        /// <summary>
        /// Gets or sets the support email for the author.
        /// </summary>
        public String SupportEmail
        {
            get { return m_supportEmail; }
            set { VerifyCanSetPropertyValue(); m_supportEmail = value; }
        }

        /// <summary>
        /// Gets or sets the support phone number for the author.
        /// </summary>
        public String SupportPhone
        {
            get { return m_supportPhone; }
            set { VerifyCanSetPropertyValue(); m_supportPhone = value; }
        }

        /// <summary>
        /// Gets or sets the support web site for the author.
        /// </summary>
        public String SupportSite
        {
            get { return m_supportSite; }
            set { VerifyCanSetPropertyValue(); m_supportSite = value; }
        }
    }
}
