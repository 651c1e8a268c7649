// Stand-in for the trading platform's core settings (not the platform itself): the user data folder of this machine.
using System;
using System.Configuration;
using System.IO;

namespace NinjaTrader.Cbi
{
    /// <summary>Core settings of the platform.</summary>
    public static class Core
    {
        /// <summary>The appSettings key that overrides the user data folder.</summary>
        private const string UserDataDirKey = "NinjaTrader.UserDataDir";

        /// <summary>
        /// The user data folder, ending in a directory separator: appSettings "NinjaTrader.UserDataDir"
        /// or else &lt;home&gt;/Documents/NinjaTrader 7/. The folder is created if missing.
        /// </summary>
        public static string UserDataDir
        {
            get
            {
                // Read from the program's configuration file itself: under Mono, once a library's
                // settings have been loaded, AppSettings no longer sees a test run's .config.
                string folder = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None).AppSettings.Settings[UserDataDirKey]?.Value;
                if (string.IsNullOrWhiteSpace(folder))
                {
                    string home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                    folder = Path.Combine(Path.Combine(home, "Documents"), "NinjaTrader 7");
                }
                else
                {
                    folder = Environment.ExpandEnvironmentVariables(folder.Trim());
                }

                folder = Path.GetFullPath(folder);
                Directory.CreateDirectory(folder);

                if (folder[folder.Length - 1] != Path.DirectorySeparatorChar
                    && folder[folder.Length - 1] != Path.AltDirectorySeparatorChar)
                {
                    folder += Path.DirectorySeparatorChar;
                }
                return folder;
            }
        }
    }
}
