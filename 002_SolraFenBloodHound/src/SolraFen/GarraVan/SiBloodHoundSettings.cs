/*
 * Exposes two user-scoped settings through one synchronized Default instance; changed values
 * persist for the user only when Save is called on it.
 */
namespace SolraFen.GarraVan
{
    using System;
    using System.Configuration;

    /// <summary>
    /// The user's BloodHound settings, kept on this machine in the user's settings file.
    /// </summary>
    internal sealed class SiBloodHoundSettings : ApplicationSettingsBase
    {
        private static readonly SiBloodHoundSettings _default = (SiBloodHoundSettings)Synchronized(new SiBloodHoundSettings());

        public static SiBloodHoundSettings Default
        {
            get { return _default; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool AutoCheckUpdate
        {
            get { return (bool)this["AutoCheckUpdate"]; }
            set { this["AutoCheckUpdate"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0001-01-01T00:00:00")]
        public DateTime LastUpdateCheck
        {
            get { return (DateTime)this["LastUpdateCheck"]; }
            set { this["LastUpdateCheck"] = value; }
        }
    }
}
