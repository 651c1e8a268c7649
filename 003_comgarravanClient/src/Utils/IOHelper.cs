using System;
using System.IO;
using System.Security.Principal;
using System.Reflection;
using Microsoft.Win32;

namespace com.garravan.Client.Utils
{
    /// <summary>
    /// Provides general helper routines for file system related operations
    /// </summary>
    public class IOHelper
    {
        /// <summary>
        /// Static method used to determine the version number of the provided assembly
        /// </summary>
        /// <param name="assembly">The assembly that should have its file version returned</param>
        /// <returns>String containing the version number of the provided assembly, empty string if the version could not be acquired</returns>
        public static string GetAssemblyFileVersion(Assembly assembly)
        {
            string assemblyVersion = "";

            try
            {
                // The Version constructor throws when FileVersion is null or not numeric, which
                // the catch below turns into an empty string.
                Version version = new Version(System.Diagnostics.FileVersionInfo.GetVersionInfo(assembly.Location).FileVersion);

                // Handle the case where the numeric value specified in the version is very large
                if (version.Major >= 0 && version.Major <= 99999 && version.Minor >= 0 && version.Minor <= 99999 && version.Build >= 0 && version.Build <= 99999 && version.Revision >= 0 && version.Revision <= 99999)
                    assemblyVersion = version.ToString(4);
            }
            catch (Exception)
            {
                // Ignore errors
            }

            return assemblyVersion;
        }

        /// <summary>
        /// Static method used to determine the string used to identify the "Everyone" account name
        /// </summary>
        /// <returns>String containinng the name of the "Everyone" account, depends on the user's language settings</returns>
        public static string GetEveryoneAccountNameString()
        {
            // The well-known SID is translated instead of hard-coding a name, because the account
            // name is localized.
            return new SecurityIdentifier(WellKnownSidType.WorldSid, null).Translate(typeof(NTAccount)).ToString();
        }

        /// <summary>
        /// Static method used to convert a letter based path to a UNC based path
        /// </summary>
        /// <param name="path">The letter based path</param>
        /// <returns>The UNC based path</returns>
        /// <remarks>The registry method used is not supported on Windows NT4 and below, so it is up to the caller to use this method accordingly</remarks>
        public static string ToUncPath(string path)
        {
            // Make sure the path is not already a UNC path
            if (path.Length < 3 || path.Substring(0, 2) == @"\\")
                return path;

            // Attempt to convert letter based path to UNC
            try
            {
                // Attempt to query registry to obtain associated UNC path
                string uncRootPath = (string)Registry.CurrentUser.OpenSubKey(@"Network\" + path[0]).GetValue("RemotePath");

                if (string.IsNullOrEmpty(uncRootPath))
                    return path;

                // If location contains folders, append them to the UNC path
                if (path.Length >= 4)
                    return Path.Combine(uncRootPath.ToLowerInvariant(), path.Substring(3, path.Length - 3).ToLowerInvariant());
                else
                    return uncRootPath.ToLowerInvariant();
            }
            catch
            {
                // If any of the above commands fail, just return the original location as is
                return path;
            }
        }
    }
}
