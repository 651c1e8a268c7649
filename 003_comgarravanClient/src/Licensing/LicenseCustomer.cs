/*
 * Holds a license's customer record: contact and address strings, a numeric ID and four flags. An
 * instance comes either from the public constructor or from the internal constructor. The public
 * one leaves every string empty and Unregistered true. The internal one starts from the same
 * defaults and then overwrites fields from paths under /GarraVan/PrivateData/License/Customer
 * through XmlHelper.GetNodeValue. ToXml goes the other way and builds a standalone document whose
 * root element is Customer. Each property setter calls the base class's VerifyCanSetPropertyValue
 * before storing, so every change through a property passes that check, while getters read the
 * fields directly.
 */
using System.Xml;
using com.garravan.Client.Utils;

namespace com.garravan.Client.Licensing
{
    public class LicenseCustomer : LicenseDataObject
    {
        /// <summary>
        /// The booleans default to false except unregistered, which both constructors set to true
        /// before any XML is read.
        /// </summary>
        private bool     unregistered;
        private bool     notifyPartners;
        private bool     notifyProducts;
        private bool     excludeFromAll;
        /// <summary>
        /// customerId gets no explicit default, so it starts at 0 until the XML read or the
        /// CustomerID setter changes it.
        /// </summary>
        private int      customerId;
        /// <summary>
        /// The strings start empty, not null, after either constructor. A setter can still store
        /// null, which ToXml treats the same as empty.
        /// </summary>
        private string   firstName;
        private string   lastName;
        private string   phone;
        private string   fax;
        private string   companyName;
        private string   address1;
        private string   address2;
        private string   city;
        private string   stateProvince;
        private string   postalCode;
        private string   country;
        private string   email;

        /// <summary>
        /// Uses the same defaults as the XML constructor, which repeats these assignments line for
        /// line. Adding or changing a field means changing both lists.
        /// </summary>
        public LicenseCustomer()
        {
#pragma warning disable 612
            firstName = "";
            lastName = "";
            companyName = "";
            address1 = "";
            address2 = "";
            city = "";
            stateProvince = "";
            postalCode = "";
            country = "";
            email = "";
            phone = "";
            fax = "";
            unregistered = true;
#pragma warning restore 612
        }

        /// <summary>
        /// Defaults come first so that any field GetNodeValue does not overwrite keeps the value
        /// the public constructor would give it. These reads assign the fields directly and so
        /// never pass through VerifyCanSetPropertyValue.
        /// </summary>
        internal LicenseCustomer(XmlNode node)
        {
#pragma warning disable 612
            firstName = "";
            lastName = "";
            companyName = "";
            address1 = "";
            address2 = "";
            city = "";
            stateProvince = "";
            postalCode = "";
            country = "";
            email = "";
            phone = "";
            fax = "";
            unregistered = true;
#pragma warning restore 612
            // CustomerID and the four booleans use the overload without the trailing flag, while
            // every string read passes true.
            XmlHelper.GetNodeValue(node, "/GarraVan/PrivateData/License/Customer/CustomerID", ref customerId);
            XmlHelper.GetNodeValue(node, "/GarraVan/PrivateData/License/Customer/FirstName", ref firstName, true);
            XmlHelper.GetNodeValue(node, "/GarraVan/PrivateData/License/Customer/LastName", ref lastName, true);
            XmlHelper.GetNodeValue(node, "/GarraVan/PrivateData/License/Customer/CompanyName", ref companyName, true);
            XmlHelper.GetNodeValue(node, "/GarraVan/PrivateData/License/Customer/Address1", ref address1, true);
            XmlHelper.GetNodeValue(node, "/GarraVan/PrivateData/License/Customer/Address2", ref address2, true);
            XmlHelper.GetNodeValue(node, "/GarraVan/PrivateData/License/Customer/City", ref city, true);
            XmlHelper.GetNodeValue(node, "/GarraVan/PrivateData/License/Customer/StateProvince", ref stateProvince, true);
            XmlHelper.GetNodeValue(node, "/GarraVan/PrivateData/License/Customer/PostalCode", ref postalCode, true);
            XmlHelper.GetNodeValue(node, "/GarraVan/PrivateData/License/Customer/Country", ref country, true);
            XmlHelper.GetNodeValue(node, "/GarraVan/PrivateData/License/Customer/Email", ref email, true);
            XmlHelper.GetNodeValue(node, "/GarraVan/PrivateData/License/Customer/Phone", ref phone, true);
            XmlHelper.GetNodeValue(node, "/GarraVan/PrivateData/License/Customer/Fax", ref fax, true);
            XmlHelper.GetNodeValue(node, "/GarraVan/PrivateData/License/Customer/Unregistered", ref unregistered);
            XmlHelper.GetNodeValue(node, "/GarraVan/PrivateData/License/Customer/NotifyPartners", ref notifyPartners);
            XmlHelper.GetNodeValue(node, "/GarraVan/PrivateData/License/Customer/NotifyProducts", ref notifyProducts);
            XmlHelper.GetNodeValue(node, "/GarraVan/PrivateData/License/Customer/ExcludeFromAll", ref excludeFromAll);
        }

        /// <summary>
        /// Builds a fresh document rooted at Customer rather than at the
        /// /GarraVan/PrivateData/License/Customer path the XML constructor reads. Output fed back
        /// in must therefore be placed under that path. Children go in a fixed order: CustomerID,
        /// then the non-empty strings, then the four flags.
        /// </summary>
        internal virtual XmlDocument ToXml()
        {
            XmlDocument document = XmlHelper.CreateDocument("Customer");
            // CustomerID is written unconditionally, so a customer whose ID was never set produces
            // an element carrying 0.
            XmlHelper.AddNewElement(ref document, "CustomerID", this.CustomerID);
            // Each string is skipped when null or empty. For example, a customer whose only
            // non-empty string is City gets a City element and none of the other name, address or
            // contact elements.
            if (!string.IsNullOrEmpty(this.FirstName))
            {
                XmlHelper.AddNewElement(ref document, "FirstName", this.FirstName);
            }
            if (!string.IsNullOrEmpty(this.LastName))
            {
                XmlHelper.AddNewElement(ref document, "LastName", this.LastName);
            }
            if (!string.IsNullOrEmpty(this.CompanyName))
            {
                XmlHelper.AddNewElement(ref document, "CompanyName", this.CompanyName);
            }
            if (!string.IsNullOrEmpty(this.Address1))
            {
                XmlHelper.AddNewElement(ref document, "Address1", this.Address1);
            }
            if (!string.IsNullOrEmpty(this.Address2))
            {
                XmlHelper.AddNewElement(ref document, "Address2", this.Address2);
            }
            if (!string.IsNullOrEmpty(this.City))
            {
                XmlHelper.AddNewElement(ref document, "City", this.City);
            }
            if (!string.IsNullOrEmpty(this.StateProvince))
            {
                XmlHelper.AddNewElement(ref document, "StateProvince", this.StateProvince);
            }
            if (!string.IsNullOrEmpty(this.PostalCode))
            {
                XmlHelper.AddNewElement(ref document, "PostalCode", this.PostalCode);
            }
            if (!string.IsNullOrEmpty(this.Country))
            {
                XmlHelper.AddNewElement(ref document, "Country", this.Country);
            }
            if (!string.IsNullOrEmpty(this.Email))
            {
                XmlHelper.AddNewElement(ref document, "Email", this.Email);
            }
            if (!string.IsNullOrEmpty(this.Phone))
            {
                XmlHelper.AddNewElement(ref document, "Phone", this.Phone);
            }
            if (!string.IsNullOrEmpty(this.Fax))
            {
                XmlHelper.AddNewElement(ref document, "Fax", this.Fax);
            }
            // bool.ToString yields "True" or "False". A new customer therefore writes Unregistered
            // as "True" and NotifyPartners, NotifyProducts and ExcludeFromAll as "False".
            XmlHelper.AddNewElement(ref document, "Unregistered", this.Unregistered.ToString());
            XmlHelper.AddNewElement(ref document, "NotifyPartners", this.NotifyPartners.ToString());
            XmlHelper.AddNewElement(ref document, "NotifyProducts", this.NotifyProducts.ToString());
            XmlHelper.AddNewElement(ref document, "ExcludeFromAll", this.ExcludeFromAll.ToString());
            return document;
        }

        /// <summary>
        /// Every setter runs VerifyCanSetPropertyValue before the assignment, so if that check
        /// throws, the field keeps its old value.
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

        public string City
        {
#pragma warning disable 612
            get { return city; }
#pragma warning restore 612
            set { VerifyCanSetPropertyValue(); city = value; }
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
        /// The only numeric property; any int, including zero or a negative, is stored as given and
        /// written by ToXml.
        /// </summary>
        public int CustomerID
        {
#pragma warning disable 612
            get { return customerId; }
#pragma warning restore 612
            set { VerifyCanSetPropertyValue(); customerId = value; }
        }

        public string Email
        {
#pragma warning disable 612
            get { return email; }
#pragma warning restore 612
            set { VerifyCanSetPropertyValue(); email = value; }
        }

        public bool ExcludeFromAll
        {
#pragma warning disable 612
            get { return excludeFromAll; }
#pragma warning restore 612
            set { VerifyCanSetPropertyValue(); excludeFromAll = value; }
        }

        public string Fax
        {
#pragma warning disable 612
            get { return fax; }
#pragma warning restore 612
            set { VerifyCanSetPropertyValue(); fax = value; }
        }

        public string FirstName
        {
#pragma warning disable 612
            get { return firstName; }
#pragma warning restore 612
            set { VerifyCanSetPropertyValue(); firstName = value; }
        }

        public string LastName
        {
#pragma warning disable 612
            get { return lastName; }
#pragma warning restore 612
            set { VerifyCanSetPropertyValue(); lastName = value; }
        }

        public bool NotifyPartners
        {
#pragma warning disable 612
            get { return notifyPartners; }
#pragma warning restore 612
            set { VerifyCanSetPropertyValue(); notifyPartners = value; }
        }

        public bool NotifyProducts
        {
#pragma warning disable 612
            get { return notifyProducts; }
#pragma warning restore 612
            set { VerifyCanSetPropertyValue(); notifyProducts = value; }
        }

        public string Phone
        {
#pragma warning disable 612
            get { return phone; }
#pragma warning restore 612
            set { VerifyCanSetPropertyValue(); phone = value; }
        }

        public string PostalCode
        {
#pragma warning disable 612
            get { return postalCode; }
#pragma warning restore 612
            set { VerifyCanSetPropertyValue(); postalCode = value; }
        }

        public string StateProvince
        {
#pragma warning disable 612
            get { return stateProvince; }
#pragma warning restore 612
            set { VerifyCanSetPropertyValue(); stateProvince = value; }
        }

        /// <summary>
        /// Reads true on a new instance until something sets it otherwise.
        /// </summary>
        public bool Unregistered
        {
#pragma warning disable 612
            get { return unregistered; }
#pragma warning restore 612
            set { VerifyCanSetPropertyValue(); unregistered = value; }
        }
    }
}
