using System;
using System.Collections.Generic;
using System.Xml;
using Microsoft.Win32;
using com.garravan.Client.Encryption;
using com.garravan.Client.Utils;

namespace com.garravan.Client.Licensing
{
    /// <summary>
    /// LicenseAlias is the base for a copy of a license which is stored inside of a Windows Registry key or inside of the
    /// file system of the machine.  The copy is signed, can be encrypted, and is validated before it is used.
    /// </summary>
    /// <remarks>
    /// <para>
    /// This class should only be used to implement instances of license aliases that can not be replicated.  A copy buster type of software
    /// or limited distribution software would be good candidates - software that should *not* be installed on more than one machine.
    /// </para>
    /// <para>
    /// Using this class is fairly simple.  First, construct a <see cref="LicenseFileSystemAlias"/> or
    /// <see cref="LicenseWindowsRegistryAlias"/> object as needed.  The <see cref="CheckAlias()"/> method can be called to
    /// check the validity of the alias and its contents.  <see cref="WriteAlias"/> can be used to
    /// create an alias.  <see cref="DeleteAlias"/> can be used to delete/remove the specified alias location.
    /// </para>
    /// </remarks>
    public abstract class LicenseAlias
    {
        internal const int ErrorFailedXmlLoad = 9001;
        internal const int ErrorNoClientKeyLoaded = 9002;
        internal const int ErrorInvalidClientKey = 9003;
        internal const int ErrorFailedXmlDecrypt = 9004;
        internal const int ErrorFailedSignatureVerification = 9005;
        internal const int ErrorClientKeyTooShort = 9020;
        internal const int ErrorFailedToReadAlias = 9200;
        internal const int ErrorFailedToWriteAlias = 9201;
        internal const int ErrorAliasValidationIncomplete = 9204;
        internal const int ErrorAliasValidationFailed = 9205;
        internal const int ErrorFailedToDeleteAlias = 9209;

        bool                _useEncryption = true;
        string              _contents;
        public string       Contents { get { return _contents; } }

        DateTime            _lastUpdated = DateTime.MinValue;
        public DateTime     LastUpdated { get { return _lastUpdated; } }

        protected LicenseError m_lastError = new LicenseError(0);
        public LicenseError LastError { get { return m_lastError; } }

        RsaHelper           _rsa_helper;
        string              _location = "";
        public string       Location { get { return _location; } }

        LocationType        _location_type;
        public LocationType Type { get { return _location_type; } }

        /// <summary>
        /// Tells the constructor where this LicenseAlias file has been/will be stored.
        /// </summary>
        public enum LocationType
        {
            Unknown,            /// <summary>The type of storage system is not known or not specified.</summary>
            FileSystem,         /// <summary>The file system stores the license alias contents.</summary>
            WindowsRegistry     /// <summary>The Windows registry is used to store the license alias contents.</summary>
        }

        /// <summary>
        /// Constructs a LicenseAlias, without specifying an actual implemented alias.
        /// </summary>
        /// <param name="location">The physical location of where the alias will be stored.</param>
        /// <param name="type">The type of storage system that will be used to store the alias.</param>
        /// <param name="encryptionKey">A valid client public or private key which will be used when the license alias is written.</param>
        /// <param name="useEncryption">The public key must be provided so that the alias can be verified as being genuine, and this
        /// parameter determines whether or not the alias is encrypted when stored as well.</param>
        /// <remarks>
        /// The encryptionKey parameter should be the public key, which can be obtained from an Author object,
        /// or can be the full XML contents of the client-specific key blob (which is either the public or private
        /// key, depending upon whether the XML contains a "dsBlob" element or not).
        /// </remarks>
        public LicenseAlias(string location, LocationType type, AuthorEncryptionKey encryptionKey, bool useEncryption)
        {
            _location = location;
            _location_type = type;
            _useEncryption = useEncryption;

            if (encryptionKey.LastError.ErrorNumber != 0)
            {
                m_lastError = encryptionKey.LastError;
            }
            else
            {
                try
                {
                    _rsa_helper = encryptionKey.GetClientKey();
                }
                catch (Exception exception)
                {
                    m_lastError = new LicenseError(ErrorInvalidClientKey, exception);
                }
            }
        }

        /// <summary>
        /// Constructs a LicenseAlias, without specifying an actual implemented alias.
        /// </summary>
        /// <param name="location">The physical location of where the alias will be stored.</param>
        /// <param name="type">The type of storage system that will be used to store the alias.</param>
        /// <param name="clientKey">A valid client public or private key which will be used when the license alias is written.</param>
        /// <param name="useEncryption">The public key must be provided so that the alias can be verified as being genuine, and this
        /// parameter determines whether or not the alias is encrypted when stored as well.</param>
        /// <remarks>
        /// The clientKey parameter can be the public key, which can be obtained from an Author object, or
        /// can be the full XML contents of the client-specific key blob (which is either the public or private
        /// key, depending upon whether the XML contains a "dsBlob" element or not).
        /// </remarks>
        [Obsolete("This construction will be removed in a future release to enhance security.  Please use the constructor overload which uses an AuthorEncryptionKey object instead.")]
        public LicenseAlias(string location, LocationType type, string clientKey, bool useEncryption)
        {
            _location = location;
            _location_type = type;
            _useEncryption = useEncryption;

            _rsa_helper = new RsaHelper();
            try
            {
                _rsa_helper.SetKeysFromCspBlob(clientKey);
            }
            catch (Exception exception)
            {
                m_lastError = new LicenseError(ErrorInvalidClientKey, exception);
            }
        }

        /// <summary>
        /// Checks the validity of a license alias file
        /// </summary>
        /// <param name="alias">The XML (without encryption) of a license contained within an alias</param>
        /// <returns>True if the alias is valid; otherwise, false is returned</returns>
        protected virtual bool CheckAlias(string alias)
        {
            _contents = alias;

            // these errors are set if there is a problem loading the client key
            if (ErrorInvalidClientKey == m_lastError.ErrorNumber ||
                ErrorNoClientKeyLoaded == m_lastError.ErrorNumber ||
                ErrorClientKeyTooShort == m_lastError.ErrorNumber)
            {
                return false;
            }

            // load alias
            XmlDocument xmlDoc;
            try
            {
                xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(alias);
            }
            catch (Exception exception)
            {
                m_lastError = new LicenseError(ErrorFailedXmlLoad, exception);
                return false;
            }

            // decrypt if necessary
            try
            {
                if (_useEncryption)
                {
                    _rsa_helper.DecryptXmlDocument(ref xmlDoc);
                }
            }
            catch (Exception exception)
            {
                m_lastError = new LicenseError(ErrorFailedXmlDecrypt, exception);
                return false;
            }

            // verify signature
            try
            {
                if (!_rsa_helper.VerifyXmlDocument(xmlDoc))
                {
                    m_lastError = new LicenseError(ErrorFailedSignatureVerification);
                    return false;
                }
            }
            catch (Exception exception)
            {
                m_lastError = new LicenseError(ErrorFailedSignatureVerification, exception);
                return false;
            }

            // verify alias time differential
            XmlHelper.GetNodeValue(xmlDoc, "descendant::GarraVan/PrivateData/License/LastUpdated", ref _lastUpdated);
            if (_lastUpdated == DateTime.MinValue)
            {
                m_lastError = new LicenseError(ErrorAliasValidationIncomplete, new Exception("Alias validation could not be completed."));
                return false;
            }

            if (_lastUpdated > DateTime.UtcNow)
            {
                m_lastError = new LicenseError(ErrorAliasValidationFailed, new Exception("Alias validation failed."));
                return false;
            }

            return true;
        }
        
        /// <summary>
        /// A helper function which returns the most current license alias contained within a collection of license aliases.
        /// </summary>
        /// <param name="aliases">A collection (List) of license alias objects, all of which can have different locations,
        /// types, and client keys.</param>
        public static LicenseAlias GetMostCurrentAlias(List<LicenseAlias> aliases)
        {
            LicenseAlias mostCurrentAlias = aliases[0];
            foreach (LicenseAlias alias in aliases)
            {
                if (alias.LastUpdated > mostCurrentAlias.LastUpdated)
                {
                    mostCurrentAlias = alias;
                }
            }

            return mostCurrentAlias;
        }

        /// <summary>
        /// Deletes the location referenced by this alias.
        /// </summary>
        public abstract bool DeleteAlias();


        /// <summary>
        /// Checks the alias location for a valid license alias.
        /// </summary>
        /// <returns>True if the alias is valid; otherwise, false is returned.</returns>
        public abstract bool CheckAlias();

        /// <summary>
        /// Writes a license alias into this alias.
        /// </summary>
        /// <param name="license">The full contents of a license from a license file (can be encrypted or unencrypted).</param>
        public abstract bool WriteAlias(string license);

    }


    /// <summary>
    /// A subclass of <see cref="LicenseAlias"/> which implements a file system alias.
    /// </summary>
    public class LicenseFileSystemAlias : LicenseAlias
    {
        /// <summary>
        /// Constructs a LicenseFileAlias based upon the location provided, which must be a valid file path on the file system.
        /// </summary>
        /// <param name="location">The physical location of where the alias will be stored.</param>
        /// <param name="encryptionKey">A valid client public or private key which will be used when the license alias is written.</param>
        /// <param name="useEncryption">Determines whether or not the license alias will be encrypted on the file system.</param>
        /// <remarks>
        /// The encryptionKey parameter should be the public key, which can be obtained from an Author object,
        /// or can be the full XML contents of the client-specific key blob (which is either the public or private
        /// key, depending upon whether the XML contains a "dsBlob" element or not).
        /// </remarks>
        public LicenseFileSystemAlias(string location, AuthorEncryptionKey encryptionKey, bool useEncryption)
            : base(location, LicenseAlias.LocationType.FileSystem, encryptionKey, useEncryption)
        {
        }

        /// <summary>
        /// An encrypted alias in the file at location.
        /// </summary>
        public LicenseFileSystemAlias(string location, AuthorEncryptionKey encryptionKey)
            : this(location, encryptionKey, true)
        {
        }

        /// <summary>
        /// Constructs a LicenseFileAlias based upon the location provided, which must be a valid file path on the file system.
        /// </summary>
        /// <param name="location">The physical location of where the alias will be stored.</param>
        /// <param name="clientKey">A valid client public or private key which will be used when the license alias is written.</param>
        /// <param name="useEncryption">The public key must be provided so that the alias can be verified as being genuine, and this
        /// parameter determines whether or not the license alias is encrypted on the file system.</param>
        /// <remarks>
        /// The clientKey parameter can be the public key, which can be obtained from an Author object, or
        /// can be the full XML contents of the client-specific key blob (which is either the public or private
        /// key, depending upon whether the XML contains a "dsBlob" element or not).
        /// </remarks>
        [Obsolete("This construction will be removed in a future release to enhance security.  Use a constructor overload which uses an AuthorEncryptionKey object instead.")]
        public LicenseFileSystemAlias(string location, string clientKey, bool useEncryption)
            : base(location, LicenseAlias.LocationType.FileSystem, clientKey, useEncryption)
        {
        }
	
        /// <summary>
        /// Checks the validity of the alias.
        /// </summary>
        /// <returns>True if the alias is valid; otherwise, false is returned</returns>
        public override bool CheckAlias()
        {
            string alias = "";
            try
            {
                alias = System.IO.File.ReadAllText(Location);
                return base.CheckAlias(alias);
            }
            catch (Exception exception)
            {
                m_lastError = new LicenseError(ErrorFailedToReadAlias, exception);
                return false;
            }
        }

        /// <summary>
        /// Deletes the specified location.
        /// </summary>
        public override bool DeleteAlias()
        {
            try
            {
                System.IO.File.Delete(Location);
            }
            catch (Exception exception)
            {
                m_lastError = new LicenseError(ErrorFailedToDeleteAlias, exception);
                return false;
            }

            return true;
        }
        
        /// <summary>
        /// Writes an alias into the Location referenced by this class.
        /// </summary>
        /// <param name="license">The full contents of a license from a license file (can be encrypted or unencrypted).</param>
        public override bool WriteAlias(string license)
        {
            try
            {
                System.IO.File.WriteAllText(Location, license);

                // and give it permissions to everyone
                try
                {
                    System.Security.AccessControl.FileSecurity fileSecurity = System.IO.File.GetAccessControl(Location);
                    fileSecurity.AddAccessRule(new System.Security.AccessControl.FileSystemAccessRule(IOHelper.GetEveryoneAccountNameString(), System.Security.AccessControl.FileSystemRights.FullControl, System.Security.AccessControl.AccessControlType.Allow));
                    System.IO.File.SetAccessControl(Location, fileSecurity);
                }
                catch (Exception)
                {
                }
            }
            catch (Exception exception)
            {
                m_lastError = new LicenseError(ErrorFailedToWriteAlias, exception);
                return false;
            }
            return true;
        }
    }


    /// <summary>
    /// A class which implements a Windows registry alias in the LicenseAlias for automated licensing.  This class can be used to determine whether
    /// or not a license alias exists in the specified registry location, and will validate it using the provided client key.  The code can determine
    /// whether or not the save was successful in order to be able to automatically retry the save process via the program itself, to prevent
    /// odd installation errors.
    /// </summary>
    public class LicenseWindowsRegistryAlias : LicenseAlias
    {
        RegistryHive            _registryHive = RegistryHive.LocalMachine;
        string                  _value;

        /// <summary>
        /// The root key will be the Windows registry key HKEY_LOCAL_MACHINE
        /// </summary>
        /// <param name="location">The physical location of where the alias will be stored.</param>
        /// <param name="encryptionKey">A valid client public or private key which will be used when the license alias is written.</param>
        /// <param name="useEncryption">Determines whether or not the alias will be encrypted inside of the Windows registry.</param>
        /// <param name="value">The value inside the location which will be used to store and read the alias.</param>
        /// <remarks>
        /// 
        /// <para>
        /// The encryptionKey parameter should be the public key, which can be obtained from an Author object,
        /// or can be the full XML contents of the client-specific key blob (which is either the public or private
        /// key, depending upon whether the XML contains a "dsBlob" element or not).
        /// </para>
        /// 
        /// <para>
        /// The location is the path of the subkey below the root key, and the value parameter is the name of the
        /// registry value that will contain the alias.
        /// </para>
        /// 
        /// </remarks>
        public LicenseWindowsRegistryAlias(string location, AuthorEncryptionKey encryptionKey, bool useEncryption, string value)
            : base(location, LicenseAlias.LocationType.WindowsRegistry, encryptionKey, useEncryption)
        {
            _value = value;
        }

        /// <summary>
        /// The root key will be the Windows registry key HKEY_LOCAL_MACHINE
        /// </summary>
        /// <param name="location">The physical location of where the alias will be stored.</param>
        /// <param name="clientKey">A valid client public or private key which will be used when the license alias is written.</param>
        /// <param name="useEncryption">The public key must be provided so that the alias can be verified as being genuine, and this
        /// parameter determines whether or not the alias is encrypted inside of the Windows registry.</param>
        /// <param name="value">The value inside the location which will be used to store and read the alias.</param>
        /// <remarks>
        /// 
        /// <para>
        /// The clientKey parameter can be the public key, which can be obtained from an Author object, or
        /// can be the full XML contents of the client-specific key blob (which is either the public or private
        /// key, depending upon whether the XML contains a "dsBlob" element or not).
        /// </para>
        /// 
        /// <para>
        /// The location is the path of the subkey below the root key, and the value parameter is the name of the
        /// registry value that will contain the alias.
        /// </para>
        /// 
        /// </remarks>
        [Obsolete("This construction will be removed in a future release to enhance security.  Please use the constructor overload which uses an AuthorEncryptionKey object instead.")]
        public LicenseWindowsRegistryAlias(string location, string clientKey, bool useEncryption, string value)
            : base(location, LicenseAlias.LocationType.WindowsRegistry, clientKey, useEncryption)
        {
            _value = value;
        }

        /// <summary>
        /// The root key will be the same as the one specified as the "root" parameter
        /// </summary>
        /// <param name="location">The physical location of where the alias will be stored.</param>
        /// <param name="encryptionKey">A valid client public or private key which will be used when the license alias is written.</param>
        /// <param name="useEncryption">The public key must be provided so that the alias can be verified as being genuine, and this
        /// parameter determines whether or not the alias is encrypted inside of the Windows registry.</param>
        /// <param name="root">The root Windows registry key the license alias should be stored in/read from.</param>
        /// <param name="value">The value inside the location which will be used to store and read the alias.</param>
        /// <remarks>
        ///  
        /// <para>
        /// The encryptionKey parameter should be the public key, which can be obtained from an Author object,
        /// or can be the full XML contents of the client-specific key blob (which is either the public or private
        /// key, depending upon whether the XML contains a "dsBlob" element or not).
        /// </para>
        /// 
        /// <para>
        /// Only the ClassesRoot, CurrentUser and LocalMachine root keys are supported.  The location is the path of the
        /// subkey below the root key, and the value parameter is the name of the registry value that will contain the alias.
        /// </para>
        /// 
        /// </remarks>
        public LicenseWindowsRegistryAlias(string location, AuthorEncryptionKey encryptionKey, bool useEncryption, RegistryHive root, string value)
            : base(location, LicenseAlias.LocationType.WindowsRegistry, encryptionKey, useEncryption)
        {
            _registryHive = root;
            _value = value;
        }

        /// <summary>
        /// The root key will be the same as the one specified as the "root" parameter
        /// </summary>
        /// <param name="location">The physical location of where the alias will be stored.</param>
        /// <param name="clientKey">A valid client public or private key which will be used when the license alias is written.</param>
        /// <param name="useEncryption">The public key must be provided so that the alias can be verified as being genuine, and this
        /// parameter determines whether or not the alias is encrypted inside of the Windows registry.</param>
        /// <param name="root">The root Windows registry key the license alias should be stored in/read from.</param>
        /// <param name="value">The value inside the location which will be used to store and read the alias.</param>
        /// <remarks>
        /// 
        /// <para>
        /// The clientKey parameter can be the public key, which can be obtained from an Author object, or
        /// can be the full XML contents of the client-specific key blob (which is either the public or private
        /// key, depending upon whether the XML contains a "dsBlob" element or not).
        /// </para>
        /// 
        /// <para>
        /// Only the ClassesRoot, CurrentUser and LocalMachine root keys are supported.  The location is the path of the
        /// subkey below the root key, and the value parameter is the name of the registry value that will contain the alias.
        /// </para>
        /// 
        /// </remarks>
        [Obsolete("This construction will be removed in a future release to enhance security.  Use a constructor overload which uses an AuthorEncryptionKey object instead.")]
        public LicenseWindowsRegistryAlias(string location, string clientKey, bool useEncryption, RegistryHive root, string value)
            : base(location, LicenseAlias.LocationType.WindowsRegistry, clientKey, useEncryption)
        {
            _registryHive = root;
            _value = value;
        }
        
        /// <summary>
        /// Checks the validity of the alias.
        /// </summary>
        /// <returns>True if the alias is valid; otherwise, false is returned.</returns>
        public override bool CheckAlias()
        {
            string alias = "";

            switch (_registryHive)
            {
                case RegistryHive.ClassesRoot:
                    alias = _ReadCurrentRegistryValue(Registry.ClassesRoot);
                break;

                case RegistryHive.CurrentUser:
                    alias = _ReadCurrentRegistryValue(Registry.CurrentUser);
                break;

                case RegistryHive.LocalMachine:
                    alias = _ReadCurrentRegistryValue(Registry.LocalMachine);
                break;

                default:
                    m_lastError = new LicenseError(ErrorFailedToReadAlias, new Exception("Unsupported Windows registry location referenced."));
                    return false;
            }

            if (String.IsNullOrEmpty(alias))
            {
                m_lastError = new LicenseError(ErrorFailedToReadAlias, new Exception("Could not open or read the alias file - the file might be empty, might not exist, or might not have sufficient permissions"));
                return false;
            }

            return base.CheckAlias(alias);
        }

        /// <summary>
        /// Deletes the specified location.
        /// </summary>
        public override bool DeleteAlias()
        {
            try
            {
                switch (_registryHive)
                {
                    case RegistryHive.ClassesRoot:
                        _DeleteCurrentRegistryValue(Registry.ClassesRoot);
                    break;

                    case RegistryHive.CurrentUser:
                        _DeleteCurrentRegistryValue(Registry.CurrentUser);
                    break;

                    case RegistryHive.LocalMachine:
                        _DeleteCurrentRegistryValue(Registry.LocalMachine);
                    break;

                    default:
                        m_lastError = new LicenseError(ErrorFailedToDeleteAlias, new Exception("Unsupported Windows registry location referenced."));
                        return false;
                }
            }
            catch (Exception exception)
            {
                m_lastError = new LicenseError(ErrorFailedToDeleteAlias, exception);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Writes an alias into the Location referenced by this class.
        /// </summary>
        /// <param name="license">The full contents of a license from a license file (can be encrypted or unencrypted).</param>
        public override bool WriteAlias(string license)
        {
            try
            {
                switch (_registryHive)
                {
                    case RegistryHive.ClassesRoot:
                        _WriteCurrentRegistryValue(Registry.ClassesRoot, license);
                    break;

                    case RegistryHive.CurrentUser:
                        _WriteCurrentRegistryValue(Registry.CurrentUser, license);
                    break;
                        
                    case RegistryHive.LocalMachine:
                        _WriteCurrentRegistryValue(Registry.LocalMachine, license);
                    break;

                    default:
                        m_lastError = new LicenseError(ErrorFailedToWriteAlias, new Exception("Unsupported Windows registry location referenced."));
                        return false;
                }

            }
            catch (Exception exception)
            {
                m_lastError = new LicenseError(ErrorFailedToWriteAlias, exception);
                return false;
            }
            return true;
        }

        void _WriteCurrentRegistryValue(RegistryKey registryKey, string value)
        {
            RegistryKey regKey = registryKey.OpenSubKey(Location, true);
            if (null == regKey)
            {
                System.Security.AccessControl.RegistrySecurity security = new System.Security.AccessControl.RegistrySecurity();
                security.AddAccessRule(new System.Security.AccessControl.RegistryAccessRule(IOHelper.GetEveryoneAccountNameString(), System.Security.AccessControl.RegistryRights.FullControl, System.Security.AccessControl.AccessControlType.Allow));

                regKey = registryKey.CreateSubKey(Location, RegistryKeyPermissionCheck.ReadWriteSubTree, security);
                if (null == regKey)
                {
                    throw new Exception("Unable to create the registry key");
                }
            }
            else
            {
                // allow everyone FULL control
                try
                {
                    System.Security.AccessControl.RegistrySecurity security = new System.Security.AccessControl.RegistrySecurity();
                    security.GetAccessRules(true, true, typeof(System.Security.Principal.SecurityIdentifier));

                    security.AddAccessRule(new System.Security.AccessControl.RegistryAccessRule(IOHelper.GetEveryoneAccountNameString(), System.Security.AccessControl.RegistryRights.FullControl, System.Security.AccessControl.AccessControlType.Allow));
                    regKey.SetAccessControl(security);
                }
                catch (Exception) { }
            }

            regKey.SetValue(_value, value, RegistryValueKind.String);
            regKey.Close();
        }

        string _ReadCurrentRegistryValue(RegistryKey registryKey)
        {
            string value = "";
            RegistryKey regKey = registryKey.OpenSubKey(Location);
            if (null == regKey)
            {
                return "";
            }

            value = (string)regKey.GetValue(_value, "");
            regKey.Close();
            return value;
        }

        void _DeleteCurrentRegistryValue(RegistryKey registryKey)
        {
            registryKey.DeleteSubKey(Location, false);
        }
    }

}
