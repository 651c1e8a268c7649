/*
 * Base for identifiers that pair a name with a value, carry a type reported by the subclass, and
 * are compared through a hash of the value. Identifiers serialize to XML in two shapes: attribute
 * form from ToXml and ToActivationDataString, and child-element form from ToString. TryParse reads
 * either shape back, creates the matching subclass by type name, and treats the parsed value as an
 * already-computed hash. GenerateActivationDataXml wraps a list of identifiers into one document.
 * Equality depends only on Type and ValueHash, never on Name.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using com.garravan.Client.Utils;

namespace com.garravan.Client.Licensing
{
    /// <summary>
    /// The base class for all system identifiers.
    /// </summary>
    public abstract class SystemIdentifier
    {
        protected string m_name = "";
        protected string m_type = "";
        protected string m_value = "";
        protected string m_valueHash = "";
        /// <summary>
        /// Shared by every instance of every subclass. Each constructor that picks a default name
        /// takes the current number and then advances it, so the first two such constructions give
        /// "identifier1" and "identifier2".
        /// </summary>
        protected static int m_defaultIdNumber = 1;

        /// <summary>
        /// A public read-only value indicating the type of SystemIdentifier derived object.
        /// Only overridden classes return a valid value.
        /// </summary>
        public abstract string Type { get; }

        /// <summary>
        /// The name of the identifier.
        /// </summary>
        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        /// <summary>
        /// The value to use for the identifier.
        /// </summary>
        public string Value
        {
            get { return m_value; }
            set { m_value = value; }
        }

        /// <summary>
        /// A hash of the system identifier value.
        /// </summary>
        public string ValueHash
        {
            // A stored non-empty hash wins; otherwise the hash is recomputed from m_value on every
            // call rather than cached. The value is encoded as ASCII, so each non-ASCII character
            // becomes '?' before hashing, and values differing only in such characters hash alike.
            // SHA-512's 64 bytes come out as 88 Base64 characters. A null m_value makes GetBytes
            // throw.
            get
            {
                if (!string.IsNullOrEmpty(m_valueHash))
                    return m_valueHash;
                else
                {
                    using (SHA512Managed sHA512Managed = new SHA512Managed())
                    {
                        return System.Convert.ToBase64String(sHA512Managed.ComputeHash(Encoding.ASCII.GetBytes(m_value)));
                    }
                }
            }
            // A non-empty string set here becomes the hash used for comparison and output
            // regardless of Value. Setting empty or null brings back the computed hash.
            set { m_valueHash = value; }
        }

        /// <summary>
        /// Create a system identifier.
        /// </summary>
        public SystemIdentifier()
        {
            m_name = "identifier" + m_defaultIdNumber.ToString();
            ++m_defaultIdNumber;
            m_type = "SystemIdentifier";
        }

        /// <summary>
        /// Create a system identifier from a Value and default name.
        /// </summary>
        public SystemIdentifier(string value)
        {
            m_name = "identifier" + m_defaultIdNumber.ToString();
            ++m_defaultIdNumber;
            m_type = "SystemIdentifier";
            m_value = value;
        }

        /// <summary>
        /// Create a system identifier from a name and Value.
        /// </summary>
        public SystemIdentifier(string name, string value)
        {
            // A name given explicitly does not consume a default number.
            m_name = name;
            m_value = value;
            m_type = "SystemIdentifier";
        }

        /// <summary>
        /// Create a system identifier from a name, Value, hash and type.
        /// </summary>
        public SystemIdentifier(string name, string value, string hash, string type)
        {
            // The only constructor that takes a type and a precomputed hash; an empty hash still
            // falls back to hashing value.
            m_name = name;
            m_value = value;
            m_valueHash = hash;
            m_type = type;
        }

        /// <summary>
        /// Performs an ID match.
        /// </summary>
        public override bool Equals(object obj)
        {
            // Delegates to the == operator, so Name is ignored. A null obj compares false, while
            // an object that is not a SystemIdentifier makes the cast throw InvalidCastException.
            return (this == (SystemIdentifier)obj);
        }

        /// <summary>
        /// Generates activation data.
        /// </summary>
        public static XmlDocument GenerateActivationDataXml(System.Collections.Generic.List<SystemIdentifier> identifiers)
        {
            // An empty list returns null rather than an empty document, and a null list throws on
            // Count. Each identifier's ToXml output is imported into an Identifiers document in
            // list order, and that document is then imported into ActivationData.
            if (identifiers.Count < 1)
                return null;

            XmlDocument idsXml = XmlHelper.CreateDocument("Identifiers");
            foreach (SystemIdentifier system_id in identifiers)
            {
                XmlHelper.ImportDocument(ref idsXml, system_id.ToXml());
            }

            XmlDocument xml = XmlHelper.CreateDocument("ActivationData");
            XmlHelper.ImportDocument(ref xml, idsXml);
            return xml;
        }

        /// <summary>
        /// Returns the hash code of this instance.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Performs an ID match.
        /// </summary>
        public static bool operator ==(SystemIdentifier a, SystemIdentifier b)
        {
            // Casting to object makes these null tests compare references; writing a == null
            // directly would call this operator again and recurse.
            if ((object)a == null && (object)b == null)
                return true;

            if (((object)a == null && (object)b != null) || ((object)a != null && (object)b == null))
                return false;

            // Both sides go through ValueHash, so an identifier parsed from text whose stored hash
            // equals another's computed hash compares equal.
            return (a.Type == b.Type && a.ValueHash == b.ValueHash);
        }

        /// <summary>
        /// Performs an ID mismatch.
        /// </summary>
        public static bool operator !=(SystemIdentifier a, SystemIdentifier b)
        {
            return !(a == b);
        }

        /// <summary>
        /// Builds the same attribute shape as ToXml by plain concatenation, without the escaping
        /// that XmlAttribute values get. It outputs the hash rather than the raw value.
        /// </summary>
        public string ToActivationDataString()
        {
            return "<SystemIdentifier name=\"" + m_name
                + "\" type=\"" + Type
                + "\" value=\"" + ValueHash + "\"></SystemIdentifier>";
        }

        /// <summary>
        /// Child-element shape, which TryParse recognizes by its Type child; Value holds the hash
        /// here too.
        /// </summary>
        public override string ToString()
        {
            return "<SystemIdentifier>" +
                "<Name>" + m_name + "</Name>" +
                "<Type>" + Type + "</Type>" +
                "<Value>" + ValueHash + "</Value>" +
                "</SystemIdentifier>";
        }

        /// <summary>
        /// Converts this system identifier to an xml document.
        /// </summary>
        public XmlDocument ToXml()
        {
            // Each attribute is created on the document and appended to its root element. The
            // value attribute carries ValueHash, so the raw Value does not appear in this output.
            XmlDocument xml = XmlHelper.CreateDocument("SystemIdentifier");

            XmlAttribute x_a1 = xml.CreateAttribute("name");
            x_a1.Value = this.Name;
            xml.DocumentElement.Attributes.Append(x_a1);

            XmlAttribute x_a2 = xml.CreateAttribute("type");
            x_a2.Value = this.Type;
            xml.DocumentElement.Attributes.Append(x_a2);

            XmlAttribute x_a3 = xml.CreateAttribute("value");
            x_a3.Value = this.ValueHash;
            xml.DocumentElement.Attributes.Append(x_a3);

            return xml;
        }

        /// <summary>
        /// Returns true with an instance only when the text loads as XML and contains a
        /// SystemIdentifier element; the first such element in document order is used. Any
        /// exception, from malformed XML to a missing Value child or value attribute, is caught and
        /// gives false with a null identifier.
        /// </summary>
        public static bool TryParse(string value, out SystemIdentifier identifier)
        {
            XmlDocument document = new XmlDocument();
            string str = "", str2 = "", str3 = "";
            try
            {
                document.LoadXml(value);
                System.Collections.IEnumerator enumerator = document.GetElementsByTagName("SystemIdentifier").GetEnumerator();
                if (enumerator.MoveNext())
                {
                    XmlNode current = (XmlNode)enumerator.Current;
                    // A Type child selects the element form and takes precedence over attributes.
                    // Name is optional in both forms, but Value or value must exist, otherwise
                    // reading it from null throws and lands in the catch.
                    if (current.SelectSingleNode("Type") != null)
                    {
                        if (current.SelectSingleNode("Name") != null)
                        {
                            str = current.SelectSingleNode("Name").InnerText;
                        }
                        str2 = current.SelectSingleNode("Type").InnerText;
                        str3 = current.SelectSingleNode("Value").InnerText;
                    }
                    else if (current.Attributes["type"] != null)
                    {
                        if (current.Attributes["name"] != null)
                        {
                            str = current.Attributes["name"].Value;
                        }
                        str2 = current.Attributes["type"].Value;
                        str3 = current.Attributes["value"].Value;
                    }

                    // Type names match case-sensitively. If neither form was present, str2 stays
                    // empty and falls to the default branch. Unknown names become a
                    // CustomSystemIdentifier, given the parsed value as both its second and third
                    // arguments.
                    switch (str2)
                    {
                        case "BiosUuidIdentifier":
                            identifier = new BiosUuidIdentifier();
                            break;
                        case "ComputerNameIdentifier":
                            identifier = new ComputerNameIdentifier();
                            break;
                        case "DomainNameIdentifier":
                            identifier = new DomainNameIdentifier();
                            break;
                        case "HardDiskVolumeSerialIdentifier":
                            identifier = new HardDiskVolumeSerialIdentifier();
                            break;
                        case "LicenseIDIdentifier":
                            identifier = new LicenseIDIdentifier();
                            break;
                        case "NetworkNameIdentifier":
                            identifier = new NetworkNameIdentifier();
                            break;
                        case "NicIdentifier":
                            identifier = new NicIdentifier();
                            break;
                        case "ProcessorNameIdentifier":
                            identifier = new ProcessorNameIdentifier();
                            break;
                        case "ProcessorVendorIdentifier":
                            identifier = new ProcessorVendorIdentifier();
                            break;
                        case "ProcessorVersionIdentifier":
                            identifier = new ProcessorVersionIdentifier();
                            break;
                        case "ServerHostNameIdentifier":
                            identifier = new ServerHostNameIdentifier();
                            break;
                        case "UserNameIdentifier":
                            identifier = new UserNameIdentifier();
                            break;
                        default:
                            identifier = new CustomSystemIdentifier(str, str3, str3, str2);
                            break;
                    }

                    // For known types the parsed text, which the serializers wrote from ValueHash,
                    // is stored as both Value and ValueHash. Equality then uses it directly
                    // instead of hashing it again. Name is only replaced when the parsed name is
                    // non-empty.
                    if (!(identifier is CustomSystemIdentifier))
                    {
                        if (!string.IsNullOrEmpty(str))
                        {
                            identifier.Name = str;
                        }
                        identifier.Value = str3;
                        identifier.ValueHash = str3;
                    }

                    return true;
                }
                identifier = null;
                return false;
            }
            catch (Exception)
            {
                identifier = null;
                return false;
            }
        }
    }
}
