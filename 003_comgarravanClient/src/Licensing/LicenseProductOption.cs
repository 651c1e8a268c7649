/*
 * Holds a license's product option: an ID, a name, a type code and custom data. The type is stored
 * as a four-character code string. OptionType converts that code to and from the ProductOptionType
 * enum through ParseOptionType and GetOptionTypeString, while OptionTypeString exposes the raw
 * code. The XML constructor reads ProdOptionID from the License element and the rest from
 * License/ProductOption. ToXml writes the name, type code and custom data into a document rooted
 * at ProductOption, embedding custom data as XML when it parses.
 */
using System;
using System.Xml;
using com.garravan.Client.Utils;

namespace com.garravan.Client.Licensing
{
    public class LicenseProductOption : LicenseDataObject
    {
        private int    prodOptionId;
        private string optionName;
        /// <summary>
        /// Holds the code string, not the enum; every read of OptionType parses it again.
        /// </summary>
        private string optionType;
        private string customData;

        public LicenseProductOption()
        {
#pragma warning disable 612
            optionName = "";
            optionType = "";
            customData = "";
#pragma warning restore 612
        }

        internal LicenseProductOption(XmlNode node)
        {
#pragma warning disable 612
            optionName = "";
            optionType = "";
            customData = "";
#pragma warning restore 612
            XmlHelper.GetNodeValue(node, "/GarraVan/PrivateData/License/ProdOptionID", ref prodOptionId);
            XmlHelper.GetNodeValue(node, "/GarraVan/PrivateData/License/ProductOption/OptionName", ref optionName, true);
            XmlHelper.GetNodeValue(node, "/GarraVan/PrivateData/License/ProductOption/OptionType", ref optionType, true);
            XmlHelper.GetNodeValue(node, "/GarraVan/PrivateData/License/ProductOption/CustomData", ref customData, false);
        }

        /// <summary>
        /// Matching ignores case because the input is first uppercased with the invariant culture,
        /// so "ppp2" and "PPP2" both give ActivationCodeWithQuantity. Any code not listed,
        /// including the empty string, maps to Custom. A null argument throws at ToUpperInvariant.
        /// </summary>
        internal static ProductOptionType ParseOptionType(string optionTypeString)
        {
            string upper = optionTypeString.ToUpperInvariant();
            switch (upper)
            {
                case "PPP2":
                    return ProductOptionType.ActivationCodeWithQuantity;

                case "PPP3":
                    return ProductOptionType.ActivationCodeWithFixedValue;

                case "PPP6":
                    return ProductOptionType.ActivationCodeWithDaysLeft;

                case "P5VL":
                    return ProductOptionType.VolumeLicense;

                case "P5DL":
                    return ProductOptionType.DownloadableLicenseWithTriggerCodeValidation;

                case "PPP1":
                    return ProductOptionType.ActivationCode;

                case "P5SB":
                    return ProductOptionType.Subscription;

                case "P5TL":
                    return ProductOptionType.Trial;

                case "P5EP":
                    return ProductOptionType.Enterprise;
            }
            return ProductOptionType.Custom;
        }

        /// <summary>
        /// The inverse of ParseOptionType for the nine named types. Custom, and any numeric value
        /// outside the enum, gives the empty string. Because ParseOptionType maps "" back to
        /// Custom, setting OptionType to Custom and reading it back returns Custom, but any custom
        /// code held in OptionTypeString is replaced by "".
        /// </summary>
        internal static string GetOptionTypeString(ProductOptionType optionType)
        {
            switch (optionType)
            {
                case ProductOptionType.ActivationCode:
                    return "PPP1";

                case ProductOptionType.ActivationCodeWithQuantity:
                    return "PPP2";

                case ProductOptionType.ActivationCodeWithFixedValue:
                    return "PPP3";

                case ProductOptionType.ActivationCodeWithDaysLeft:
                    return "PPP6";

                case ProductOptionType.VolumeLicense:
                    return "P5VL";

                case ProductOptionType.DownloadableLicenseWithTriggerCodeValidation:
                    return "P5DL";

                case ProductOptionType.Subscription:
                    return "P5SB";

                case ProductOptionType.Trial:
                    return "P5TL";

                case ProductOptionType.Enterprise:
                    return "P5EP";
            }
            return "";
        }

        /// <summary>
        /// ProdOptionID is not written. OptionName and OptionType are omitted when empty, so an
        /// option whose type was set to Custom through OptionType gets no OptionType element.
        /// </summary>
        internal virtual XmlDocument ToXml()
        {
            bool flag;
            XmlDocument document = XmlHelper.CreateDocument("ProductOption");
            if (!string.IsNullOrEmpty(this.OptionName))
            {
                XmlHelper.AddNewElement(ref document, "OptionName", this.OptionName);
            }
            if (!string.IsNullOrEmpty(this.OptionTypeString))
            {
                XmlHelper.AddNewElement(ref document, "OptionType", this.OptionTypeString);
            }
            // Custom data that loads as XML is wrapped in a CustomData document and imported.
            // Anything LoadXml rejects is caught and added as a plain CustomData value instead.
            // The early return on success skips that fallback.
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

        public string OptionName
        {
#pragma warning disable 612
            get { return optionName; }
#pragma warning restore 612
            set { VerifyCanSetPropertyValue(); optionName = value; }
        }

        /// <summary>
        /// The getter parses on each read, so a stored code such as "XYZ" reads as Custom while
        /// OptionTypeString still returns "XYZ".
        /// </summary>
        public ProductOptionType OptionType
        {
#pragma warning disable 612
            get { return ParseOptionType(optionType); }
#pragma warning restore 612
            set { VerifyCanSetPropertyValue(); optionType = GetOptionTypeString(value); }
        }

        public string OptionTypeString
        {
#pragma warning disable 612
            get { return optionType; }
#pragma warning restore 612
            set { VerifyCanSetPropertyValue(); optionType = value; }
        }

        public int ProdOptionID
        {
#pragma warning disable 612
            get { return prodOptionId; }
#pragma warning restore 612
            set { VerifyCanSetPropertyValue(); prodOptionId = value; }
        }

        /// <summary>
        /// Each member has an explicit number, with Custom at 6 between the code-bearing types.
        /// Custom is the only member without a code in GetOptionTypeString.
        /// </summary>
        public enum ProductOptionType
        {
            ActivationCode = 0,
            ActivationCodeWithQuantity = 1,
            ActivationCodeWithFixedValue = 2,
            ActivationCodeWithDaysLeft = 3,
            VolumeLicense = 4,
            DownloadableLicenseWithTriggerCodeValidation = 5,
            Custom = 6,
            Subscription = 7,
            Trial = 8,
            Enterprise = 9
        }
    }
}
