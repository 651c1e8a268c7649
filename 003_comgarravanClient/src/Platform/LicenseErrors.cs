using com.garravan.Client.Licensing;

namespace com.garravan.Client.Platform
{
    /// <summary>
    /// The errors of the web-service calls, as LicenseError numbers.
    /// </summary>
    public enum LicenseErrors
    {
        ArgumentNullEmpty = LicenseError.ERROR_INVALID_ARGUMENTS,
        ArgumentOutOfRange = LicenseError.ERROR_INVALID_ARGUMENTS,
        WebServiceError = LicenseError.ERROR_WEBSERVICE_RETURNED_FAILURE
    }
}
