/*
 * Gives the ERROR_ numbers of LicenseError a second set of names: flat ones on LicenseError
 * itself, grouped ones in the nested LicenseErrorType and ActivationErrorCode classes, and
 * LIC_-style ones in LicenseErrorEnum. Every name is a const int equal to one ERROR_ constant, so
 * callers compare plain integers and no new number is made here.
 */
using System;

namespace com.garravan.Client.Licensing
{
    // The other names under which the library's callers know the error numbers of LicenseError.
    public partial class LicenseError
    {
        public const int Success = ERROR_NONE;
        public const int LoadXmlDocumentError = ERROR_XML_PARSER_FAILED;
        public const int DecryptError = ERROR_DECRYPTION_FAILED;
        public const int VerifyError = ERROR_VERIFICATION_FAILED;
        public const int EncryptError = ERROR_ENCRYPTION_FAILED;
        public const int SignError = ERROR_SIGNING_FAILED;
        public const int EvalExpired = ERROR_PLUS_EVALUATION_INVALID;
        /// <summary>
        /// LicFileExpired and MasterLicFileExpired are the same number, so a caller cannot tell the
        /// two apart by value, and a switch cannot use both as case labels.
        /// </summary>
        public const int LicFileExpired = ERROR_LICENSE_EXPIRED;
        public const int MasterLicFileExpired = ERROR_LICENSE_EXPIRED;
        public const int LicFileUnavailable = ERROR_COULD_NOT_OPEN_FILE;
        public const int LoadWritableLicenseError = ERROR_COULD_NOT_LOAD_LICENSE;
        public const int CreateWritableLicenseFileError = ERROR_COULD_NOT_SAVE_LICENSE;
        public const int WriteLicenseFileError = ERROR_COULD_NOT_WRITE_FILE;
        public const int DeleteAliasesError = ERROR_COULD_NOT_DELETE_FILE;

        /// <summary>
        /// The nested classes read the ERROR_ constants unqualified because they sit inside
        /// LicenseError; callers reach them as LicenseError.LicenseErrorType.Name.
        /// </summary>
        public static class LicenseErrorType
        {
            public const int Success = ERROR_NONE;
            public const int WebServiceGeneral = ERROR_WEBSERVICE_CALL_FAILED;
            public const int InstallationIdInvalid = ERROR_INSTALLATIONID_REQUIRED;
            public const int TamperDetected = ERROR_LICENSE_ALIAS_VALIDATION_FAILED;
            public const int LicenseInvalid = ERROR_INVALID_LICENSE_TYPE;
            /// <summary>
            /// AuthorEvaluationExpired equals EvalExpired above, so the two names test for one and
            /// the same number.
            /// </summary>
            public const int AuthorEvaluationExpired = ERROR_PLUS_EVALUATION_INVALID;
            public const int LoadFileUnhandled = ERROR_COULD_NOT_LOAD_LICENSE;
            public const int InvalidResponse = ERROR_INVALID_DATA;
            public const int InvalidSessionCode = ERROR_SESSION_VERIFICATION_FAILED;
            public const int SntpCouldNotCommunicate = ERROR_SYSTEM_TIME_VERIFICATION_FAILED;
            public const int SntpInRangeFailure = ERROR_SYSTEM_TIME_INVALID;
        }

        public static class ActivationErrorCode
        {
            public const int NoError = ERROR_NONE;
            public const int NetworkTotalCheckFailed = ERROR_NETWORK_SEMAPHORE_INVALID_PATH;
            public const int NetworkTotalCheckExceeded = ERROR_NETWORK_LICENSE_FULL;
            public const int NetworkLockTakenByUnknown = ERROR_NETWORK_SEMAPHORE_LOCK_FAILED;
        }
    }

    /// <summary>
    /// Despite its name this is a class of int constants, not an enum; it sits outside
    /// LicenseError, so it qualifies each ERROR_ constant, which must therefore be visible to it.
    /// </summary>
    public static class LicenseErrorEnum
    {
        public const int LIC_SUCCESS = LicenseError.ERROR_NONE;
        public const int LIC_REQ_SYSTEM_DATE_EXPIRED = LicenseError.ERROR_SYSTEM_TIME_VERIFICATION_FAILED;
        public const int LIC_REQ_SYSTEM_DATE_INVALID = LicenseError.ERROR_SYSTEM_TIME_INVALID;
        public const int VALIDATE_VIRTUAL_MACHINE_DETECTED = LicenseError.ERROR_VIRTUAL_MACHINE_DETECTED;
    }
}
