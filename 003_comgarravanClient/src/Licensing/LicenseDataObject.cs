using System;
using com.garravan.Client.Utils;

namespace com.garravan.Client.Licensing
{
    /// <summary>
    /// Represents the base class for other classes which are able to be read from and
    /// written in XML format in order to facilitate license activation. This class
    /// cannot be inherited by classes outside the library.
    /// </summary>
    public abstract class LicenseDataObject
    {
        /// <summary>
        /// Defaults to false, so every object is read-only until SetWritable(true) is called. This
        /// includes one built with the public LicenseAuthor constructor.
        /// </summary>
        private bool m_writable;

        /// <summary>
        /// Creates a new instance of the class.
        /// </summary>
        protected LicenseDataObject()
            : base(){}

        internal bool IsWritable()
        {
            return m_writable;
        }

        internal void SetWritable(bool isWritable)
        {
            m_writable = isWritable;
        }

        /// <summary>
        /// Called by every property setter before it stores a value. It throws
        /// InvalidOperationException on a read-only object.
        /// </summary>
        internal virtual void VerifyCanSetPropertyValue()
        {
            if (!IsWritable())
            {
                throw new InvalidOperationException(
                    "This property cannot be set for a license which is read-only.");
            }
        }
    }
}
