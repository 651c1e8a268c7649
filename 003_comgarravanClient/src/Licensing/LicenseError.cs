/*
 * Holds one licensing error as a primary code, an optional extended code and an optional
 * exception, and turns them into text. Every constructor routes through setErrorParameters, which
 * writes the three fields, and the read-only properties return them. ErrorString maps the primary
 * code to a fixed sentence and appends the exception's message, and ToString returns that same
 * text. The static GetWebServiceErrorMessage overloads map the extended code instead, taken from
 * an instance or passed directly, to a short web service error name.
 */
using System;

namespace com.garravan.Client.Licensing
{
    /// <summary>
    /// The LicenseError class which contains information related to an error.
    /// </summary>
    public partial class LicenseError
    {
        // Error type constants
        public const int ERROR_NONE = 0;
        /// <summary>
        /// Primary codes start at 9001 and are grouped by hundreds. The 9000s cover data, keys,
        /// cryptography, trigger codes, XML, arguments and product checks. Numbers between the
        /// groups, such as 9023 to 9099, have no constant, and ErrorString gives them the default
        /// text.
        /// </summary>
        public const int ERROR_INVALID_DATA = 9001;
        public const int ERROR_INVALID_SERVER_KEY = 9002;
        public const int ERROR_INVALID_CLIENT_KEY = 9003;
        public const int ERROR_DECRYPTION_FAILED = 9004;
        public const int ERROR_VERIFICATION_FAILED = 9005;
        public const int ERROR_ENCRYPTION_FAILED = 9006;
        public const int ERROR_SIGNING_FAILED = 9007;
        public const int ERROR_SESSION_VERIFICATION_FAILED = 9008;
        public const int ERROR_INSTALLATIONID_REQUIRED = 9009;
        public const int ERROR_TRIGGER_CODE_INVALID = 9010;
        public const int ERROR_TRIGGER_CODE_EVENT_DATA_INVALID = 9011;
        public const int ERROR_INVALID_LICENSE_TYPE = 9012;
        public const int ERROR_XML_PARSER_FAILED = 9013;
        public const int ERROR_XML_NODE_MISSING = 9014;
        public const int ERROR_INVALID_ARGUMENTS = 9015;
        public const int ERROR_CONTEXT_INVALID = 9016;
        public const int ERROR_STRING_CONVERSION_FAILED = 9017;
        public const int ERROR_DATETIME_CONVERSION_FAILED = 9018;
        public const int ERROR_PLUS_EVALUATION_WARNING = 9019;
        public const int ERROR_PLUS_EVALUATION_INVALID = 9020;
        public const int ERROR_INVALID_PRODUCTID = 9021;
        public const int ERROR_INVALID_PRODUCTOPTIONID = 9022;
        /// <summary>
        /// The 9100s cover web service configuration, calls and results, and HTTP or SSL transport.
        /// </summary>
        public const int ERROR_WEBSERVICE_INVALID_CONFIGURATION = 9100;
        public const int ERROR_WEBSERVICE_CALL_FAILED = 9101;
        public const int ERROR_WEBSERVICE_RETURNED_FAILURE = 9102;
        public const int ERROR_REQUIRED_SERVER_VALIDATION_FAILED = 9103;
        public const int ERROR_HTTP_INITIALIZATION_FAILED = 9104;
        public const int ERROR_HTTP_CONNECTION_FAILED = 9105;
        public const int ERROR_HTTP_COULD_NOT_RESOLVE_HOST = 9106;
        public const int ERROR_SSL_FAILED = 9107;
        /// <summary>
        /// The 9200s cover loading and saving licenses, network certificates and semaphores, files,
        /// registry keys, permissions and SSL client certificates.
        /// </summary>
        public const int ERROR_COULD_NOT_LOAD_LICENSE = 9200;
        public const int ERROR_COULD_NOT_SAVE_LICENSE = 9201;
        public const int ERROR_LICENSE_NOT_EFFECTIVE_YET = 9202;
        public const int ERROR_LICENSE_EXPIRED = 9203;
        /// <summary>
        /// These two share their texts with 9300 and 9301 in ErrorString, so only ErrorNumber tells
        /// them apart.
        /// </summary>
        public const int ERROR_LICENSE_ALIAS_VALIDATION_FAILED = 9204;
        public const int ERROR_LICENSE_ALIAS_VALIDATION_TIME_MISMATCH = 9205;
        public const int ERROR_COULD_NOT_SAVE_NETWORK_CERTIFICATE = 9206;
        public const int ERROR_NETWORK_CERTIFICATE_INVALID_PATH = 9207;
        public const int ERROR_NETWORK_CERTIFICATE_REQUIRED = 9208;
        public const int ERROR_COULD_NOT_DELETE_FILE = 9209;
        public const int ERROR_NETWORK_SEMAPHORE_INVALID_PATH = 9210;
        public const int ERROR_NETWORK_LICENSE_FULL = 9211;
        public const int ERROR_NETWORK_SEMAPHORE_LOCK_FAILED = 9212;
        public const int ERROR_MODULE_NOT_ACTIVE = 9213;
        public const int ERROR_COULD_NOT_OPEN_FILE = 9214;
        public const int ERROR_COULD_NOT_READ_FILE = 9215;
        public const int ERROR_COULD_NOT_WRITE_FILE = 9216;
        public const int ERROR_COULD_NOT_OPEN_REGISTRY_KEY = 9217;
        public const int ERROR_COULD_NOT_READ_REGISTRY_KEY = 9218;
        public const int ERROR_COULD_NOT_WRITE_REGISTRY_KEY = 9219;
        public const int ERROR_IO_OPERATION_FAILED = 9220;
        public const int ERROR_COULD_NOT_READ_PERMISSIONS = 9221;
        public const int ERROR_COULD_NOT_SET_PERMISSIONS = 9222;
        public const int ERROR_SSL_CERTIFICATE_EXPORT_FAILED = 9223;
        public const int ERROR_SSL_CERTIFICATE_UNAVAILABLE = 9224;
        public const int ERROR_COULD_NOT_LOAD_VOLUME_DOWNLOADABLE_LICENSE = 9225;
        /// <summary>
        /// The 9300s cover system clock checks and virtual machine detection.
        /// </summary>
        public const int ERROR_SYSTEM_TIME_VERIFICATION_FAILED = 9300;
        public const int ERROR_SYSTEM_TIME_INVALID = 9301;
        public const int ERROR_VIRTUAL_MACHINE_DETECTED = 9302;
        /// <summary>
        /// The 9400s cover system identifier mismatch and platform, operating system, memory and
        /// library failures.
        /// </summary>
        public const int ERROR_LICENSE_SYSTEM_IDENTIFIERS_DONT_MATCH = 9400;
        public const int ERROR_PLATFORM_ERROR = 9401;
        public const int ERROR_UNSUPPORTED_OS = 9402;
        public const int ERROR_MEMORY_ALLOCATION = 9403;
        public const int ERROR_LIBRARY_UNAVAILABLE = 9404;
        public const int ERROR_LIBRARY_FUNCTION_UNAVAILABLE = 9405;

        /// <summary>
        /// Reads ExtendedErrorNumber from lastError and hands it to the int overload. A null
        /// argument throws NullReferenceException on that property read.
        /// </summary>
        public static String GetWebServiceErrorMessage(LicenseError lastError)
        {
            return GetWebServiceErrorMessage(lastError.ExtendedErrorNumber);
        }

        /// <summary>
        /// Returns an error String description from a Protection PLUS Web Service error code.
        /// </summary>
        public static String GetWebServiceErrorMessage(int extendedErrorCode)
        {
            // Only the exact values 5000 to 5031 have their own names. An error built without an
            // extended number carries 0, which reaches the default branch and returns "Unknown".
            switch (extendedErrorCode)
            {
                case 5000: return "Invalid EncryptionKeyID";
                case 5001: return "Encryption Required";
                case 5002: return "Signature Required";
                case 5003: return "Decryption Failure";
                case 5004: return "Verification Failure";
                case 5005: return "Invalid Parameters";
                case 5006: return "Security Check Failure";
                case 5007: return "Invalid ComputerID";
                case 5008: return "Invalid Activation Data";
                case 5009: return "Unregistered Customer";
                case 5010: return "Invalid ProductID";
                case 5011: return "Invalid ProdOptionID";
                case 5012: return "Invalid Product Version";
                case 5013: return "No Remaining Activations";
                case 5014: return "Invalid Option Type";
                case 5015: return "Invalid InstallationID";
                case 5016: return "Deactivated Installation";
                case 5017: return "Invalid License Status";
                case 5018: return "No Remaining Deactivations";
                case 5019: return "License Expired";
                case 5020: return "Internal Authentication Failed";
                case 5021: return "Invalid IP Address";
                case 5022: return "Invalid System Time";
                case 5023: return "Protection PLUS 5 Access Not Enabled";
                case 5024: return "Invalid Xml Document";
                case 5025: return "Plug-in Failed";
                case 5026: return "Plug-in Processing Failed";
                case 5027: return "Invalid Network Session";
                case 5028: return "No Network Seats Remaining";
                case 5029: return "Invalid Trigger Code Data";
                case 5030: return "Protection PLUS 5 evaluation expired";
                case 5031: return "SOLO Server evaluation expired";
                // The range test is inclusive at 6000 and exclusive at 7000. So 6000 and 6999 give
                // "Custom Error", while 7000, 4999 and 0 give "Unknown".
                default: if (extendedErrorCode >= 6000 && extendedErrorCode < 7000) return "Custom Error"; else return "Unknown";
            }
        }

        /// <summary>
        /// Instantiates a new instance of this class.
        /// </summary>
        public LicenseError()
        {
            // Both codes end up 0 and there is no exception, so ErrorString returns the default
            // text and never appends a message.
            setErrorParameters(LicenseError.ERROR_NONE, null);
        }

        /// <summary>
        /// Instantiates a new instance of this class.
        /// </summary>
        public LicenseError(int e)
        {
            // The extended number is left at 0, so GetWebServiceErrorMessage on this instance
            // returns "Unknown".
            setErrorParameters(e, null);
        }

        /// <summary>
        /// Instantiates a new instance of this class.
        /// </summary>
        public LicenseError(int e, System.Exception ex)
        {
            // The exception is kept for ErrorException. Its Message is appended to ErrorString
            // only when e is not ERROR_NONE and ex is not null.
            setErrorParameters(e, ex);
        }

        /// <summary>
        /// Instantiates a new instance of this class.
        /// </summary>
        public LicenseError(int e, int ee)
        {
            // Carries a second code alongside the primary one. For example, new
            // LicenseError(ERROR_WEBSERVICE_RETURNED_FAILURE, 5013) gives ErrorString "The web
            // service returned an error." and GetWebServiceErrorMessage "No Remaining
            // Activations".
            setErrorParameters(e, ee, null);
        }

        /// <summary>
        /// Instantiates a new instance of this class.
        /// </summary>
        public LicenseError(int e, int ee, System.Exception ex)
        {
            setErrorParameters(e, ee, ex);
        }


        /// <summary>
        /// Passes 0 as the extended number, which GetWebServiceErrorMessage maps to "Unknown".
        /// </summary>
        private void setErrorParameters(int e, System.Exception ex)
        {
            setErrorParameters(e, 0, ex);
        }

        /// <summary>
        /// Stores the values as given, with no range check. Any int is accepted as either code, and
        /// ex may be null.
        /// </summary>
        private void setErrorParameters(int e, int extendedError, System.Exception ex)
        {
            errorNumber = e;
            extendedErrorNumber = extendedError;
            exception = ex;
        }

        /// <summary>
        /// Override Object.toString() to return the String description of the error.
        /// </summary>
        public override String ToString()
        {
            // Returns the same text as ErrorString, so an attached exception's message is part of
            // it. With ERROR_NONE the result is "No error.".
            return ErrorString;
        }

        /// <summary>
        /// The Exception that triggered this LicenseError, if any.
        /// </summary>
        public System.Exception ErrorException
        {
            // Null unless a constructor taking an exception received a non-null one.
            get{ return exception; }
        }

        /// <summary>
        /// The error status code for which to return information. This will be one of the following constants:<br />
        /// ERROR_NONE<br />
        /// ERROR_INVALID_DATA<br />
        /// ERROR_INVALID_SERVER_KEY<br />
        /// ERROR_INVALID_CLIENT_KEY<br />
        /// ERROR_DECRYPTION_FAILED<br />
        /// ERROR_VERIFICATION_FAILED<br />
        /// ERROR_ENCRYPTION_FAILED<br />
        /// ERROR_SIGNING_FAILED<br />
        /// ERROR_SESSION_VERIFICATION_FAILED<br />
        /// ERROR_INSTALLATIONID_REQUIRED<br />
        /// ERROR_TRIGGER_CODE_INVALID<br />
        /// ERROR_TRIGGER_CODE_EVENT_DATA_INVALID<br />
        /// ERROR_INVALID_LICENSE_TYPE<br />
        /// ERROR_XML_PARSER_FAILED<br />
        /// ERROR_XML_NODE_MISSING<br />
        /// ERROR_INVALID_ARGUMENTS<br />
        /// ERROR_CONTEXT_INVALID<br />
        /// ERROR_STRING_CONVERSION_FAILED<br />
        /// ERROR_DATETIME_CONVERSION_FAILED<br />
        /// ERROR_PLUS_EVALUATION_WARNING<br />
        /// ERROR_PLUS_EVALUATION_INVALID<br />
        /// ERROR_INVALID_PRODUCTID<br />
        /// ERROR_INVALID_PRODUCTOPTIONID<br />
        /// ERROR_WEBSERVICE_INVALID_CONFIGURATION<br />
        /// ERROR_WEBSERVICE_CALL_FAILED<br />
        /// ERROR_WEBSERVICE_RETURNED_FAILURE<br />
        /// ERROR_REQUIRED_SERVER_VALIDATION_FAILED<br />
        /// ERROR_HTTP_INITIALIZATION_FAILED<br />
        /// ERROR_HTTP_CONNECTION_FAILED<br />
        /// ERROR_HTTP_COULD_NOT_RESOLVE_HOST<br />
        /// ERROR_SSL_FAILED<br />
        /// ERROR_COULD_NOT_LOAD_LICENSE<br />
        /// ERROR_COULD_NOT_SAVE_LICENSE<br />
        /// ERROR_LICENSE_NOT_EFFECTIVE_YET<br />
        /// ERROR_LICENSE_EXPIRED<br />
        /// ERROR_LICENSE_ALIAS_VALIDATION_FAILED<br />
        /// ERROR_LICENSE_ALIAS_VALIDATION_TIME_MISMATCH<br />
        /// ERROR_COULD_NOT_SAVE_NETWORK_CERTIFICATE<br />
        /// ERROR_NETWORK_CERTIFICATE_INVALID_PATH<br />
        /// ERROR_NETWORK_CERTIFICATE_REQUIRED<br />
        /// ERROR_COULD_NOT_DELETE_FILE<br />
        /// ERROR_NETWORK_SEMAPHORE_INVALID_PATH<br />
        /// ERROR_NETWORK_LICENSE_FULL<br />
        /// ERROR_NETWORK_SEMAPHORE_LOCK_FAILED<br />
        /// ERROR_MODULE_NOT_ACTIVE<br />
        /// ERROR_COULD_NOT_OPEN_FILE<br />
        /// ERROR_COULD_NOT_READ_FILE<br />
        /// ERROR_COULD_NOT_WRITE_FILE<br />
        /// ERROR_COULD_NOT_OPEN_REGISTRY_KEY<br />
        /// ERROR_COULD_NOT_READ_REGISTRY_KEY<br />
        /// ERROR_COULD_NOT_WRITE_REGISTRY_KEY<br />
        /// ERROR_IO_OPERATION_FAILED<br />
        /// ERROR_COULD_NOT_READ_PERMISSIONS<br />
        /// ERROR_COULD_NOT_SET_PERMISSIONS<br />
        /// ERROR_SSL_CERTIFICATE_EXPORT_FAILED<br />
        /// ERROR_SSL_CERTIFICATE_UNAVAILABLE<br />
        /// ERROR_COULD_NOT_LOAD_VOLUME_DOWNLOADABLE_LICENSE<br />
        /// ERROR_SYSTEM_TIME_VERIFICATION_FAILED<br />
        /// ERROR_SYSTEM_TIME_INVALID<br />
        /// ERROR_VIRTUAL_MACHINE_DETECTED<br />
        /// ERROR_LICENSE_SYSTEM_IDENTIFIERS_DONT_MATCH<br />
        /// ERROR_PLATFORM_ERROR<br />
        /// ERROR_UNSUPPORTED_OS<br />
        /// ERROR_MEMORY_ALLOCATION<br />
        /// ERROR_LIBRARY_UNAVAILABLE<br />
        /// ERROR_LIBRARY_FUNCTION_UNAVAILABLE<br />
        /// </summary>
        public int ErrorNumber
        {
            // Returns the stored code as is, even when it matches none of the listed constants.
            get { return errorNumber; }
        }

        /// <summary>
        /// The String description for the error represented by ErrorNumber.
        /// </summary>
        public String ErrorString
        {
            // Builds the text afresh from the fields on every read; nothing is cached.
            get
            {
                String errorString = "";

                // Cases use the class constants, so a renumbered constant keeps its text. A new
                // constant needs its own case here, or it reads as the default text.
                switch (errorNumber)
                {
                    case LicenseError.ERROR_INVALID_DATA:						errorString = "Invalid data provided.";																break;
			        case LicenseError.ERROR_INVALID_SERVER_KEY:					errorString = "Invalid server key provided.";														break;
			        case LicenseError.ERROR_INVALID_CLIENT_KEY:					errorString = "Invalid client key provided.";														break;
			        case LicenseError.ERROR_DECRYPTION_FAILED:					errorString = "Decryption failed.";																	break;
			        case LicenseError.ERROR_VERIFICATION_FAILED:				errorString = "Verification failed.";																break;
			        case LicenseError.ERROR_ENCRYPTION_FAILED:					errorString = "Encryption failed.";																	break;
			        case LicenseError.ERROR_SIGNING_FAILED:						errorString = "Signing failed.";																	break;
			        // This code is worded for the user as an activation code that is no longer
			        // valid, not as a verification failure.
			        case LicenseError.ERROR_SESSION_VERIFICATION_FAILED:		errorString = "The activation code is no longer valid.";											break;
			        case LicenseError.ERROR_INSTALLATIONID_REQUIRED:			errorString = "An Installation ID is required, but is not present.";								break;
			        case LicenseError.ERROR_TRIGGER_CODE_INVALID:				errorString = "The activation code (Activation Code 1) is invalid.";								break;
			        case LicenseError.ERROR_TRIGGER_CODE_EVENT_DATA_INVALID:	errorString = "The activation data (Activation Code 2) is invalid.";								break;
			        case LicenseError.ERROR_INVALID_LICENSE_TYPE:				errorString = "Invalid/unsupported license type.";													break;
			        case LicenseError.ERROR_XML_PARSER_FAILED:					errorString = "The XML parser encountered an error.";												break;
			        case LicenseError.ERROR_XML_NODE_MISSING:					errorString = "XML node missing.";																	break;
			        case LicenseError.ERROR_INVALID_ARGUMENTS:					errorString = "Some or all of the arguments are invalid.";											break;
			        case LicenseError.ERROR_CONTEXT_INVALID:					errorString = "The API context is invalid.";														break;
			        case LicenseError.ERROR_STRING_CONVERSION_FAILED:			errorString = "String conversion failed.";															break;
			        case LicenseError.ERROR_DATETIME_CONVERSION_FAILED:			errorString = "Date-time conversion failed.";														break;
			        // This is a warning text, yet the code is not ERROR_NONE, so an attached
			        // exception's message is still appended to it.
			        case LicenseError.ERROR_PLUS_EVALUATION_WARNING:			errorString = "A Protection PLUS 5 evaluation Encryption Envelope is presently being used for your evaluation and testing purposes only. DO NOT distribute your application with the evaluation envelope!"; break;
			        case LicenseError.ERROR_PLUS_EVALUATION_INVALID:			errorString = "The Protection PLUS 5 evaluation Encryption Envelope is invalid or expired.";			break;
			        case LicenseError.ERROR_INVALID_PRODUCTID:					errorString = "The Product ID authorized in the license is invalid or not for this application.";	break;
			        case LicenseError.ERROR_INVALID_PRODUCTOPTIONID:			errorString = "The Product Option ID authorized in the license is invalid or not for this application.";			break;
			        case LicenseError.ERROR_WEBSERVICE_INVALID_CONFIGURATION:	errorString = "Web service configuration is not valid.";											break;
			        case LicenseError.ERROR_WEBSERVICE_CALL_FAILED:				errorString = "Web service call failed. Please check Internet connectivity.";										break;
			        case LicenseError.ERROR_WEBSERVICE_RETURNED_FAILURE:		errorString = "The web service returned an error.";													break;
			        case LicenseError.ERROR_REQUIRED_SERVER_VALIDATION_FAILED:	errorString = "Online validation is required, but could not be completed.";							break;
			        case LicenseError.ERROR_HTTP_INITIALIZATION_FAILED:			errorString = "The HTTP client failed to initialize.";												break;
			        case LicenseError.ERROR_HTTP_CONNECTION_FAILED:				errorString = "The server could not be reached. Verify that the computer is connected to the Internet, and that the firewall/proxy is set-up properly.";	break;
			        case LicenseError.ERROR_HTTP_COULD_NOT_RESOLVE_HOST:		errorString = "The server could not be located. Verify that the computer is connected to the Internet, and that the firewall/proxy is set-up properly.";	break;
			        case LicenseError.ERROR_SSL_FAILED:							errorString = "The HTTPS request (SSL) failed.";													break;
			        case LicenseError.ERROR_COULD_NOT_LOAD_LICENSE:				errorString = "The license could not be loaded.";													break;
			        case LicenseError.ERROR_COULD_NOT_SAVE_LICENSE:				errorString = "The license could not be saved.";													break;
			        case LicenseError.ERROR_LICENSE_NOT_EFFECTIVE_YET:			errorString = "The license is not effective as of yet.";											break;
			        case LicenseError.ERROR_LICENSE_EXPIRED:					errorString = "The license has expired.";															break;
			        case LicenseError.ERROR_LICENSE_ALIAS_VALIDATION_FAILED:	errorString = "The system time could not be verified.";												break;
			        case LicenseError.ERROR_LICENSE_ALIAS_VALIDATION_TIME_MISMATCH:		errorString = "The system time is not valid.";														break;
			        case LicenseError.ERROR_COULD_NOT_SAVE_NETWORK_CERTIFICATE:			errorString = "The Network Session Certificate could not be saved.";								break;
			        case LicenseError.ERROR_NETWORK_CERTIFICATE_INVALID_PATH:			errorString = "The Network Session Certificate's path is not valid.";								break;
			        case LicenseError.ERROR_NETWORK_CERTIFICATE_REQUIRED:				errorString = "A valid Network Session Certificate is required.";									break;
			        case LicenseError.ERROR_COULD_NOT_DELETE_FILE:						errorString = "Failed to delete the license file.";													break;
			        case LicenseError.ERROR_NETWORK_SEMAPHORE_INVALID_PATH:				errorString = "The network path is not valid or is unavailable.";									break;
			        case LicenseError.ERROR_NETWORK_LICENSE_FULL:						errorString = "The number of allowed concurrent users has been reached.";							break;
			        case LicenseError.ERROR_NETWORK_SEMAPHORE_LOCK_FAILED:				errorString = "Failed to create network semaphore.";												break;
			        // This reports a successful activation that still needs another one. It is
			        // still a non-zero code, so an attached exception's message is appended as for
			        // any error.
			        case LicenseError.ERROR_MODULE_NOT_ACTIVE:							errorString = "The activation was successful; however, another activation is required to enable use of this application.";						break;
			        case LicenseError.ERROR_COULD_NOT_OPEN_FILE:						errorString = "File could not be opened or is missing.";											break;
			        case LicenseError.ERROR_COULD_NOT_READ_FILE:						errorString = "File could not be read.";															break;
			        case LicenseError.ERROR_COULD_NOT_WRITE_FILE:						errorString = "File could not be written.";															break;
			        case LicenseError.ERROR_COULD_NOT_OPEN_REGISTRY_KEY:				errorString = "Registry key could not be opened/created or is missing.";							break;
			        case LicenseError.ERROR_COULD_NOT_READ_REGISTRY_KEY:				errorString = "Registry key value could not be read or is missing.";								break;
			        case LicenseError.ERROR_COULD_NOT_WRITE_REGISTRY_KEY:				errorString = "Registry key value could not be written.";											break;
			        case LicenseError.ERROR_IO_OPERATION_FAILED:						errorString = "I/O operation failed.";																break;
			        case LicenseError.ERROR_COULD_NOT_READ_PERMISSIONS:					errorString = "File or registry key's permissions could not be read.";								break;
			        case LicenseError.ERROR_COULD_NOT_SET_PERMISSIONS:					errorString = "File or registry key's permissions could not be set.";								break;
			        case LicenseError.ERROR_SSL_CERTIFICATE_EXPORT_FAILED:				errorString = "Failed to export the SSL client certificate bundle.";								break;
			        case LicenseError.ERROR_SSL_CERTIFICATE_UNAVAILABLE:				errorString = "The client certificate for SSL communication could not be found.";					break;
			        case LicenseError.ERROR_COULD_NOT_LOAD_VOLUME_DOWNLOADABLE_LICENSE:	errorString = "The volume or downloadable license file could not be found or loaded.";				break;
			        case LicenseError.ERROR_SYSTEM_TIME_VERIFICATION_FAILED:			errorString = "The system time could not be verified.";												break;
			        case LicenseError.ERROR_SYSTEM_TIME_INVALID:							errorString = "The system time is not valid.";														break;
			        case LicenseError.ERROR_VIRTUAL_MACHINE_DETECTED:					errorString = "This application determined it is running in a virtual machine.";					break;
			        case LicenseError.ERROR_LICENSE_SYSTEM_IDENTIFIERS_DONT_MATCH:		errorString = "The system could not be identified as the one to which this license was issued.";	break;
			        case LicenseError.ERROR_PLATFORM_ERROR:								errorString = "Platform API or system call failed.";												break;
			        case LicenseError.ERROR_UNSUPPORTED_OS:								errorString = "The current operating system is not supported by this feature or function.";			break;
			        case LicenseError.ERROR_MEMORY_ALLOCATION:							errorString = "Memory could not be allocated.";														break;
			        case LicenseError.ERROR_LIBRARY_UNAVAILABLE:						errorString = "Required library unavailable.";														break;
			        case LicenseError.ERROR_LIBRARY_FUNCTION_UNAVAILABLE:				errorString = "Required library function unavailable.";												break;
                    // ERROR_NONE has no case and lands here, together with every unlisted number;
                    // 9023 or 1 also reads as "No error.".
                    default:											                        errorString = "No error.";																			break;
                }

                // The exception message is appended, after one space, only for a non-zero code
                // with an exception present. With ERROR_NONE plus an exception, the text stays "No
                // error.".
                if (errorNumber != LicenseError.ERROR_NONE)
                    if (exception != null)
                        errorString += " " + exception.Message;

                // Example: new LicenseError(ERROR_COULD_NOT_READ_FILE, ex) with ex.Message "Access
                // is denied." returns "File could not be read. Access is denied.".
                return errorString;
            }
        }

        /// <summary>
        /// Secondary code, 0 unless one of the constructors taking ee set it;
        /// GetWebServiceErrorMessage(LicenseError) reads it.
        /// </summary>
        public int ExtendedErrorNumber
        {
            get { return extendedErrorNumber; }
        }

        /// <summary>
        /// These are written by setErrorParameters when the object is constructed and read back
        /// through the properties above.
        /// </summary>
        private System.Exception exception;
        private int errorNumber;
        private int extendedErrorNumber;
    }
}
