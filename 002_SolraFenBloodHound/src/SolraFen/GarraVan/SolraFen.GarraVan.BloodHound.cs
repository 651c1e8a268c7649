/*
 * Supplies fixed licensing settings to the licensing library by overriding members of its
 * configuration base class. Most getters return constants, while a few compute values: purchase
 * links by product option name, the trial subtitle from days left, the application directory from
 * the platform's user data folder, and the product version from the assembly that holds
 * BloodHoundTemplate. One static author key is shared by the EncryptionKey property and by every
 * storage alias. The Aliases getter builds a new list on each read.
 */
namespace SolraFen.GarraVan
{
    using com.garravan.Client.Licensing;
    using com.garravan.Client.Utils;
    using Microsoft.Win32;
    using SolraFen.BloodHound;
    using SolraFen.Properties;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;
    using System.Reflection;
    using NinjaTrader.Cbi;

    /// <summary>
    /// Licensing settings for BloodHound, supplied to GarraVan by overriding
    /// LicenseConfiguration members. Most members are fixed constants.
    /// </summary>
    public class BloodHoundLicenseConfiguration : LicenseConfiguration
    {
        /// <summary>
        /// Maps a product option's name to its purchase link. The three known names are compared
        /// case-sensitively with ==, and any other name falls through to an empty string; a null
        /// productOption throws before any comparison.
        /// </summary>
        public override string BuyMaintenanceLink(LicenseProductOption productOption)
        {
            if (productOption.OptionName == "Standard")
            {
                return "http://www.vendor.example/buy-bloodhound/";
            }
            if (productOption.OptionName == "Professional")
            {
                return "http://www.vendor.example/buy-bloodhound/";
            }
            if (productOption.OptionName == "Premium")
            {
                return "http://www.vendor.example/buy-bloodhound/";
            }
            return string.Empty;
        }

        /// <summary>
        /// Chooses the subtitle from the days remaining: zero or a negative count gives the
        /// limited-features line, and 5 gives the line naming 5 more day(s); both end with a CR LF
        /// pair.
        /// </summary>
        public override string TrialDialogSubTitle(int iTrialDaysLeft)
        {
            if (iTrialDaysLeft <= 0)
                return "Your trial has limited features.\r\n";
            else
                return string.Format("Enjoy BloodHound Ultimate's features for {0} more day(s)\r\n", iTrialDaysLeft);
        }

        /// <summary>
        /// One key object, passed to every alias below and returned by EncryptionKey, so all stored
        /// license copies are built with the same key and changing it here changes it for all of
        /// them.
        /// </summary>
        private static AuthorEncryptionKey _authKey = new AuthorEncryptionKey(
                "YOUR_AUTHOR_ENCRYPTION_KEY_ID", 
"YOUR_AUTHOR_ENCRYPTION_KEY_DATA", false);
      
        /// <summary>
        /// Each read builds a fresh list of seven storage locations: three files under local
        /// application data, common application data and the system folder, and four registry
        /// values, three in the current user hive and one in the classes root hive.
        /// </summary>
        public override List<LicenseAlias> Aliases
        {
            get
            {
                List<LicenseAlias> vAliases = new List<LicenseAlias>
                {
                    new LicenseFileSystemAlias(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "dat6_.xml"), _authKey),
                    new LicenseWindowsRegistryAlias(@"Software\Microsoft\IllusHD\Current\Type\HD", _authKey, true, RegistryHive.CurrentUser, "EncodedData"),
                    new LicenseWindowsRegistryAlias(@"Software\Intel\DirectoryFindEx\Backup\Data\LocalRev", _authKey, true, RegistryHive.CurrentUser, "DBase"),
                    new LicenseWindowsRegistryAlias(@"Software\Classes\CLSID\{4c6d696b-e33e-4446-a5d6-ab4c1583128e}\Programmable", _authKey, true, RegistryHive.CurrentUser, "Version"),
                    new LicenseFileSystemAlias(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "productcode.xml"), _authKey),
                    new LicenseFileSystemAlias(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.System), "TypeData445.lt"), _authKey),
                    new LicenseWindowsRegistryAlias(@"CLSID\{221db52a-1d2d-4672-8b55-31ba25f3213b}\Programmable", _authKey, true, RegistryHive.ClassesRoot, "Version")
                };
                return vAliases;
            }
        }

        /// <summary>
        /// This and the three Allow* switches after it all return false.
        /// </summary>
        public override bool AllowManualActivation
        {
            get
            {
                bool allowManualActivation = false;
                return allowManualActivation;
            }
        }

        public override bool AllowManualDeactivation
        {
            get
            {
                bool allowManualDeactivation = false;
                return allowManualDeactivation;
            }
        }

        public override bool AllowManualRefresh
        {
            get
            {
                bool allowManualRefresh = false;
                return allowManualRefresh;
            }
        }

        public override bool AllowManualTriggerCode
        {
            get
            {
                bool allowManualTriggerCode = false;
                return allowManualTriggerCode;
            }
        }

        
        public override string ApplicationDirectory
        {
            get
            {
                // Plain concatenation adds no separator, so the path comes out right only when
                // UserDataDir already ends with a backslash.
                string applicationDirectory = NinjaTrader.Cbi.Core.UserDataDir + @"bin\Custom\";
                return applicationDirectory;
            }
        }

        public override string BuyNowLink
        {
            get
            {
                string buyNowLink = "http://www.vendor.example/buy-bloodhound/";
                return buyNowLink;
            }
        }

        /// <summary>
        /// Hands the library BloodHoundFeatureSet as the type of its custom license data.
        /// </summary>
        public override Type CustomDataType
        {
            get
            {
                Type customDataType = typeof(BloodHoundFeatureSet);
                return customDataType;
            }
        }

        public override Image DialogBannerGraphic
        {
            get
            {
                Image dialogBannerGraphic = Resources.BloodHoundBanner;
                return dialogBannerGraphic;
            }
        }

        /// <summary>
        /// Returns the same static key that every alias in Aliases was given.
        /// </summary>
        public override AuthorEncryptionKey EncryptionKey
        {
            get
            {
                AuthorEncryptionKey encryptionKey = _authKey;
                return encryptionKey;
            }
        }

        public override int FreshEvaluationDuration
        {
            get
            {
                int freshEvaluationDuration = 30;
                return freshEvaluationDuration;
            }
        }

        public override string LicenseFileName
        {
            get
            {
                string licenseFileName = "SolraFen.BloodHound.lic";
                return licenseFileName;
            }
        }

        /// <summary>
        /// This and the other integer settings below that return 0 pass a fixed zero to the base
        /// class, which decides what zero means.
        /// </summary>
        public override int MaintenanceGracePeriodDays
        {
            get
            {
                int maintenanceGracePeriodDays = 0;
                return maintenanceGracePeriodDays;
            }
        }

        public override System.Drawing.Icon ManagementDialogCustomIcon
        {
            get
            {
                System.Drawing.Icon managementDialogCustomIcon = null;
                return managementDialogCustomIcon;
            }
        }

        public override string ManagementDialogTitle
        {
            get
            {
                string managementDialogTitle = "SolraFen BloodHound Licensing";
                return managementDialogTitle;
            }
        }

        public override string ManualActionIV
        {
            get
            {
                string manualActionIV = "YOUR_MANUAL_ACTION_IV";
                return manualActionIV;
            }
        }

        public override string ManualActionKey
        {
            get
            {
                string manualActionKey = "YOUR_MANUAL_ACTION_KEY";
                return manualActionKey;
            }
        }

        public override string MoreInfoLink
        {
            get
            {
                string moreInfoLink = "http://www.vendor.example/product-comparison-chart/";
                return moreInfoLink;
            }
        }

        public override int NonExpiringLicenseIDForTrialUpdate
        {
            get
            {
                int nonExpiringLicenseIDForTrialUpdate = 0;
                return nonExpiringLicenseIDForTrialUpdate;
            }
        }

        /// <summary>
        /// Begins with a backslash and names a path under Software; the hive it is joined to is
        /// chosen by the base class.
        /// </summary>
        public override string RegistryParentPath
        {
            get
            {
                string registryParentPath = @"\Software\SolraFen\BloodHound";
                return registryParentPath;
            }
        }

        public override int RegKey2Seed
        {
            get
            {
                int regKey2Seed = 0;
                return regKey2Seed;
            }
        }

        public override string SupportLink
        {
            get
            {
                string supportLink = "http://www.vendor.example/support/contact-form/";
                return supportLink;
            }
        }

        public override int ThisProductID
        {
            get
            {
                int thisProductID = 0;
                return thisProductID;
            }
        }

        public override string ThisProductVersion
        {
            get
            {
                // Read from the file version of the assembly that defines BloodHoundTemplate, and
                // recomputed on every get.
                string thisProductVersion = IOHelper.GetAssemblyFileVersion(Assembly.GetAssembly(typeof(BloodHoundTemplate)));
                return thisProductVersion;
            }
        }

        public override int TimeLimitedWarningDays
        {
            get
            {
                int timeLimitedWarningDays = 0;
                return timeLimitedWarningDays;
            }
        }

         /// <summary>
         /// This description and the trial product name below come from the project resources, so
         /// they change with the resource file rather than with code.
         /// </summary>
         public override string TrialDialogDescription
        {
            get
            {
                string trialDialogDescription = Resources.BloodHoundTrialDescription;
                return trialDialogDescription;
            }
        }

        public override string TrialProductName
        {
            get
            {
                string trialProductName = Resources.BloodHound;
                return trialProductName;
            }
        }

        public override int TriggerCodeSeed
        {
            get
            {
                int triggerCodeSeed = 0;
                return triggerCodeSeed;
            }
        }
    }
}
