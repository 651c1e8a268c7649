/*
 * Defines the fixed identifier kinds as thin subclasses of SystemIdentifier: each overrides Type
 * with a literal equal to its own class name and relies on the base for everything else. Most have
 * only a parameterless constructor, which runs the base's parameterless one; NetworkNameIdentifier
 * can also be built with a name and value. CustomSystemIdentifier is the one kind whose Type comes
 * from the base's m_type, after its constructor hands the type on to the base, rather than from a
 * literal.
 */
using System;

namespace com.garravan.Client.Licensing
{
    // The identifier kinds that SystemIdentifier.TryParse reads back; each is known by its class
    // name, as NicIdentifier and HardDiskVolumeSerialIdentifier are.

    public class BiosUuidIdentifier : SystemIdentifier
    {
        public BiosUuidIdentifier()
        {
        }

        /// <summary>
        /// The compiler does not tie this literal to the class name: renaming the class leaves the
        /// string unchanged, so the two must be edited together.
        /// </summary>
        public override String Type
        {
            get { return "BiosUuidIdentifier"; }
        }
    }

    public class ComputerNameIdentifier : SystemIdentifier
    {
        public ComputerNameIdentifier()
        {
        }

        public override String Type
        {
            get { return "ComputerNameIdentifier"; }
        }
    }

    public class DomainNameIdentifier : SystemIdentifier
    {
        public DomainNameIdentifier()
        {
        }

        public override String Type
        {
            get { return "DomainNameIdentifier"; }
        }
    }

    public class LicenseIDIdentifier : SystemIdentifier
    {
        public LicenseIDIdentifier()
        {
        }

        public override String Type
        {
            get { return "LicenseIDIdentifier"; }
        }
    }

    public class NetworkNameIdentifier : SystemIdentifier
    {
        public NetworkNameIdentifier()
        {
        }

        /// <summary>
        /// Passes name and value to the base; hash and type are left to that base constructor.
        /// </summary>
        public NetworkNameIdentifier(String name, String value)
            : base(name, value)
        {
        }

        public override String Type
        {
            get { return "NetworkNameIdentifier"; }
        }
    }

    public class ProcessorNameIdentifier : SystemIdentifier
    {
        public ProcessorNameIdentifier()
        {
        }

        public override String Type
        {
            get { return "ProcessorNameIdentifier"; }
        }
    }

    public class ProcessorVendorIdentifier : SystemIdentifier
    {
        public ProcessorVendorIdentifier()
        {
        }

        public override String Type
        {
            get { return "ProcessorVendorIdentifier"; }
        }
    }

    public class ProcessorVersionIdentifier : SystemIdentifier
    {
        public ProcessorVersionIdentifier()
        {
        }

        public override String Type
        {
            get { return "ProcessorVersionIdentifier"; }
        }
    }

    public class ServerHostNameIdentifier : SystemIdentifier
    {
        public ServerHostNameIdentifier()
        {
        }

        public override String Type
        {
            get { return "ServerHostNameIdentifier"; }
        }
    }

    public class UserNameIdentifier : SystemIdentifier
    {
        public UserNameIdentifier()
        {
        }

        public override String Type
        {
            get { return "UserNameIdentifier"; }
        }
    }

    /// <summary>
    /// An identifier of a kind that this library does not know, which keeps the type it was read
    /// with.
    /// </summary>
    public class CustomSystemIdentifier : SystemIdentifier
    {
        /// <summary>
        /// All four arguments go to the base unchanged; this class adds no check of its own.
        /// </summary>
        public CustomSystemIdentifier(String name, String value, String hash, String type)
            : base(name, value, hash, type)
        {
        }

        public override String Type
        {
            // Returns data, not a literal, so two instances of this one class can report different
            // types.
            get { return m_type; }
        }
    }
}
