/*
 * Wraps a network adapter's hardware address, or a given string, as a system identifier of type
 * "NicIdentifier". Constructors without a name take "NicIdentifier1", "NicIdentifier2" and so on
 * from one static counter shared by every instance. Constructors taking a name pass the name and
 * value to the base class and leave the counter alone.
 */
using System;
using System.Net.NetworkInformation;

namespace com.garravan.Client.Licensing
{
    /// <summary>
    /// Defines a NicIdentifier instance.
    /// </summary>
    public class NicIdentifier : SystemIdentifier
    {
        /// <summary>
        /// Starts at 1, is never reset, and rises once for each unnamed instance for the life of
        /// the process.
        /// </summary>
        protected static int m_nicIdentifierId = 1;

        /// <summary>
        /// Build a numbered name.
        /// </summary>
        public NicIdentifier()
        {
            m_name = "NicIdentifier" + m_nicIdentifierId.ToString();
            m_nicIdentifierId++;
        }

        public NicIdentifier(NetworkInterface value)
        {
            m_name = "NicIdentifier" + m_nicIdentifierId.ToString();
            m_nicIdentifierId++;
            // PhysicalAddress.ToString() yields uppercase hex digits without separators, for
            // example "00155D01A2B3".
            m_value = value.GetPhysicalAddress().ToString();
        }

        public NicIdentifier(PhysicalAddress value)
        {
            m_name = "NicIdentifier" + m_nicIdentifierId.ToString();
            m_nicIdentifierId++;
            m_value = value.ToString();
        }

        public NicIdentifier(String value)
        {
            m_name = "NicIdentifier" + m_nicIdentifierId.ToString();
            m_nicIdentifierId++;
            m_value = value;
        }

        public NicIdentifier(String name, String value)
            : base(name, value)
        {
        }

        public NicIdentifier(String name, String value, String hash)
            : base(name, value, hash, "NicIdentifier")
        { }

        public override String Type
        {
            get { return "NicIdentifier"; }
        }

    }
}
