using System;

namespace com.garravan.Client.Licensing
{
    /// <summary>
    /// A check of the system a licence runs on; the outcome of the last check is kept in
    /// licenseError.
    /// </summary>
    public abstract class SystemValidation
    {
        protected LicenseError licenseError = new LicenseError(LicenseError.ERROR_NONE);

        /// <summary>
        /// Runs the check.
        /// </summary>
        public abstract bool Validate();
    }
}
