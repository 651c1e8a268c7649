/*
 * Holds a license's product: an ID, a name and optional custom data. ToXml embeds the custom data
 * as XML when it parses, and as a plain value when it does not. The XML constructor reads the ID
 * from the License element itself and the other two fields from License/Product.
 */
using System.Xml;
using com.garravan.Client.Utils;

namespace com.garravan.Client.Licensing
{
    public class LicenseProduct : LicenseDataObject
    {
        private int    productId;
        private string productName;
        /// <summary>
        /// customData has no default assignment, so CustomData returns null on a product built with
        /// the public constructor.
        /// </summary>
        private string customData;

        public LicenseProduct()
        {
#pragma warning disable 612
            productName = "";
#pragma warning restore 612
        }

        internal LicenseProduct(XmlNode node)
        {
#pragma warning disable 612
            productName = "";
#pragma warning restore 612
            // ProductID comes from /GarraVan/PrivateData/License/ProductID, one level above the
            // Product element used by the other two reads.
            XmlHelper.GetNodeValue(node, "/GarraVan/PrivateData/License/ProductID", ref productId);
            XmlHelper.GetNodeValue(node, "/GarraVan/PrivateData/License/Product/ProductName", ref productName, true);
            XmlHelper.GetNodeValue(node, "/GarraVan/PrivateData/License/Product/CustomData", ref customData, false);
        }

        /// <summary>
        /// ProductID is not written. ProductName falls back to "Default Product" when null or
        /// empty, so that element is always present.
        /// </summary>
        internal virtual XmlDocument ToXml()
        {
            bool flag;
            XmlDocument document = XmlHelper.CreateDocument("Product");
            if (!string.IsNullOrEmpty(this.ProductName))
            {
                XmlHelper.AddNewElement(ref document, "ProductName", this.ProductName);
            }
            else
            {
                XmlHelper.AddNewElement(ref document, "ProductName", "Default Product");
            }
            // Custom data such as "<a>1</a>" loads, is wrapped in a CustomData document and is
            // imported into the result. Text such as "plan B" makes LoadXml throw; the catch
            // clears flag and the raw string is added through AddNewElement instead.
            if (!string.IsNullOrEmpty(this.CustomData))
            {
                flag = true;
                XmlDocument document2 = new XmlDocument();
                try
                {
                    document2.LoadXml(this.CustomData);
                }
                catch
                {
                    flag = false;
                }
                if (flag)
                {
                    XmlDocument document3 = XmlHelper.CreateDocument("CustomData");
                    XmlHelper.ImportDocument(ref document3, document2);
                    XmlHelper.ImportDocument(ref document, document3);
                    return document;
                }
                XmlHelper.AddNewElement(ref document, "CustomData", this.CustomData);
            }
            return document;
        }

        public string CustomData
        {
#pragma warning disable 612
            get { return customData; }
#pragma warning restore 612
            set { VerifyCanSetPropertyValue(); customData = value; }
        }

        public int ProductID
        {
#pragma warning disable 612
            get { return productId; }
#pragma warning restore 612
            set { VerifyCanSetPropertyValue(); productId = value; }
        }

        public string ProductName
        {
#pragma warning disable 612
            get { return productName; }
#pragma warning restore 612
            set { VerifyCanSetPropertyValue(); productName = value; }
        }
    }
}
