using System;
using System.Management;

namespace com.garravan.Client.Licensing
{
    /// <summary>
    /// Defines a HardDiskVolumeSerialIdentifier instance.
    /// </summary>
    public class HardDiskVolumeSerialIdentifier : SystemIdentifier
    {
        protected static int m_HardDiskVolumeSerialIdentifierId = 1;

        /// <summary>
        /// Build a numbered name.
        /// </summary>
        public HardDiskVolumeSerialIdentifier()
        {
            m_name = "HardDiskVolumeSerialIdentifier" + m_HardDiskVolumeSerialIdentifierId.ToString();
            m_HardDiskVolumeSerialIdentifierId++;
        }

        /// <summary>
        /// Provide the serial.
        /// </summary>
        /// <param name="value"></param>
        public HardDiskVolumeSerialIdentifier(String value)
        {
            m_name = "HardDiskVolumeSerialIdentifier" + m_HardDiskVolumeSerialIdentifierId.ToString();
            m_HardDiskVolumeSerialIdentifierId++;
            m_value = value;
        }

        /// <summary>
        /// Provide the name and serial.
        /// </summary>
        public HardDiskVolumeSerialIdentifier(String name, String value)
            : base(name, value)
        {
        }

        /// <summary>
        /// Provide the name, serial, and hash.
        /// </summary>
        public HardDiskVolumeSerialIdentifier(String name, String value, String hash)
            : base(name, value, hash, "HardDiskVolumeSerialIdentifier")
        { }

        /// <summary>
        /// Returns the identifier type.
        /// </summary>
        public override String Type
        {
            get { return "HardDiskVolumeSerialIdentifier"; }
        }

    }
}
