/*
 * Holds the distributor data attached to a license: a numeric ID, a type string, and company,
 * contact and address strings. The internal constructor sets every string to empty and then fills
 * fields from paths under /GarraVan/PrivateData/License/Distributor via XmlHelper.GetNodeValue.
 * ToXml writes them back into a standalone document rooted at Distributor. Setters route each
 * change through the base class's VerifyCanSetPropertyValue before storing it.
 */
using System;
using System.Xml;
using com.garravan.Client.Utils;

namespace com.garravan.Client.Licensing
{
    public class LicenseDistributor : LicenseDataObject
    {
        /// <summary>
        /// distributorId gets no explicit default and so starts at 0; the nine strings start empty.
        /// </summary>
        private int    distributorId;
        private string type;
        private string companyName;
        private string phone;
        private string email;
        private string webSite;
        private string address1;
        private string address2;
        private string address3;
        private string country;

        /// <summary>
        /// Same defaults as the XML constructor, which repeats the nine assignments. Keep both
        /// lists in step when adding a field.
        /// </summary>
        public LicenseDistributor()
        {
#pragma warning disable 612
            type = "";
            companyName = "";
            phone = "";
            email = "";
            webSite = "";
            address1 = "";
            address2 = "";
            address3 = "";
            country = "";
#pragma warning restore 612
        }

        /// <summary>
        /// Defaults come first so any field that GetNodeValue leaves alone matches a distributor
        /// made with the public constructor. Fields are assigned directly here, bypassing
        /// VerifyCanSetPropertyValue.
        /// </summary>
        internal LicenseDistributor(XmlNode node)
        {
#pragma warning disable 612
            type = "";
            companyName = "";
            phone = "";
            email = "";
            webSite = "";
            address1 = "";
            address2 = "";
            address3 = "";
            country = "";
#pragma warning restore 612
            XmlHelper.GetNodeValue(node, "/GarraVan/PrivateData/License/Distributor/DistributorID", ref distributorId);
            // Type is read through the overload without the trailing flag, like DistributorID,
            // while the other strings pass true.
            XmlHelper.GetNodeValue(node, "/GarraVan/PrivateData/License/Distributor/Type", ref type);
            XmlHelper.GetNodeValue(node, "/GarraVan/PrivateData/License/Distributor/CompanyName", ref companyName, true);
            XmlHelper.GetNodeValue(node, "/GarraVan/PrivateData/License/Distributor/Phone", ref phone, true);
            XmlHelper.GetNodeValue(node, "/GarraVan/PrivateData/License/Distributor/Email", ref email, true);
            XmlHelper.GetNodeValue(node, "/GarraVan/PrivateData/License/Distributor/WebSite", ref webSite, true);
            XmlHelper.GetNodeValue(node, "/GarraVan/PrivateData/License/Distributor/Address1", ref address1, true);
            XmlHelper.GetNodeValue(node, "/GarraVan/PrivateData/License/Distributor/Address2", ref address2, true);
            XmlHelper.GetNodeValue(node, "/GarraVan/PrivateData/License/Distributor/Address3", ref address3, true);
            XmlHelper.GetNodeValue(node, "/GarraVan/PrivateData/License/Distributor/Country", ref country, true);
        }

        /// <summary>
        /// Writes DistributorID always, and each string only when non-null and non-empty, in this
        /// order: ID, Type, CompanyName, Phone, Email, WebSite, Address1 to Address3, Country. For
        /// example, a fresh distributor yields a Distributor element holding only DistributorID
        /// with 0. The result is rooted at Distributor, not at the GarraVan path the XML
        /// constructor reads.
        /// </summary>
        internal virtual XmlDocument ToXml()
        {
            XmlDocument document = XmlHelper.CreateDocument("Distributor");
            XmlHelper.AddNewElement(ref document, "DistributorID", this.DistributorID);
            if (!string.IsNullOrEmpty(this.Type))
            {
                XmlHelper.AddNewElement(ref document, "Type", this.Type);
            }
            if (!string.IsNullOrEmpty(this.CompanyName))
            {
                XmlHelper.AddNewElement(ref document, "CompanyName", this.CompanyName);
            }
            if (!string.IsNullOrEmpty(this.Phone))
            {
                XmlHelper.AddNewElement(ref document, "Phone", this.Phone);
            }
            if (!string.IsNullOrEmpty(this.Email))
            {
                XmlHelper.AddNewElement(ref document, "Email", this.Email);
            }
            if (!string.IsNullOrEmpty(this.WebSite))
            {
                XmlHelper.AddNewElement(ref document, "WebSite", this.WebSite);
            }
            if (!string.IsNullOrEmpty(this.Address1))
            {
                XmlHelper.AddNewElement(ref document, "Address1", this.Address1);
            }
            if (!string.IsNullOrEmpty(this.Address2))
            {
                XmlHelper.AddNewElement(ref document, "Address2", this.Address2);
            }
            if (!string.IsNullOrEmpty(this.Address3))
            {
                XmlHelper.AddNewElement(ref document, "Address3", this.Address3);
            }
            if (!string.IsNullOrEmpty(this.Country))
            {
                XmlHelper.AddNewElement(ref document, "Country", this.Country);
            }
            return document;
        }

        /// <summary>
        /// Each setter runs VerifyCanSetPropertyValue before assigning, so a throwing check leaves
        /// the field unchanged. A null may be stored, and ToXml then omits that element.
        /// </summary>
        public string Address1
        {
#pragma warning disable 612
            get { return address1; }
#pragma warning restore 612
            set { VerifyCanSetPropertyValue(); address1 = value; }
        }

        public string Address2
        {
#pragma warning disable 612
            get { return address2; }
#pragma warning restore 612
            set { VerifyCanSetPropertyValue(); address2 = value; }
        }

        public string Address3
        {
#pragma warning disable 612
            get { return address3; }
#pragma warning restore 612
            set { VerifyCanSetPropertyValue(); address3 = value; }
        }

        public string CompanyName
        {
#pragma warning disable 612
            get { return companyName; }
#pragma warning restore 612
            set { VerifyCanSetPropertyValue(); companyName = value; }
        }

        public string Country
        {
#pragma warning disable 612
            get { return country; }
#pragma warning restore 612
            set { VerifyCanSetPropertyValue(); country = value; }
        }

        /// <summary>
        /// Accepts any int; zero is still written by ToXml.
        /// </summary>
        public int DistributorID
        {
#pragma warning disable 612
            get { return distributorId; }
#pragma warning restore 612
            set { VerifyCanSetPropertyValue(); distributorId = value; }
        }

        public string Email
        {
#pragma warning disable 612
            get { return email; }
#pragma warning restore 612
            set { VerifyCanSetPropertyValue(); email = value; }
        }

        public string Phone
        {
#pragma warning disable 612
            get { return phone; }
#pragma warning restore 612
            set { VerifyCanSetPropertyValue(); phone = value; }
        }

        /// <summary>
        /// A free string with no validation here; an empty value is left out of ToXml output.
        /// </summary>
        public string Type
        {
#pragma warning disable 612
            get { return type; }
#pragma warning restore 612
            set { VerifyCanSetPropertyValue(); type = value; }
        }

        public string WebSite
        {
#pragma warning disable 612
            get { return webSite; }
#pragma warning restore 612
            set { VerifyCanSetPropertyValue(); webSite = value; }
        }
    }
}
