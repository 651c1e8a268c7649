/*
 * Declares, as abstract members only, the settings a licensed product supplies; LicenseManager and
 * SolraFenLicense read them for the licence file path, the licence's key, product and aliases, and
 * the dialog options. LicenseManagerController creates subclasses through
 * Activator.CreateInstance, so each subclass needs a public parameterless constructor.
 */
namespace SolraFen.GarraVan
{
    using com.garravan.Client.Licensing;
    using com.garravan.Client.Utils;
    using System;
    using System.Collections.Generic;
    using System.Drawing;

    /// <summary>
    /// The licensing settings of one product: its key and licence file, the copies (aliases) kept
    /// of the licence, what the licence dialogs offer and show, and its trial and maintenance
    /// terms. A product supplies them by overriding every member.
    /// </summary>
    public abstract class LicenseConfiguration
    {
        public abstract string BuyMaintenanceLink(LicenseProductOption productOption);

        public abstract string TrialDialogSubTitle(int iTrialDaysLeft);

        /// <summary>
        /// Enumerated once, when SolraFenLicense is built, and each entry is passed to AddAlias;
        /// after a successful licence action the licence is also written to these aliases.
        /// </summary>
        public abstract List<LicenseAlias> Aliases { get; }

        public abstract bool AllowManualActivation { get; }

        public abstract bool AllowManualDeactivation { get; }

        public abstract bool AllowManualRefresh { get; }

        public abstract bool AllowManualTriggerCode { get; }

        /// <summary>
        /// Joined with LicenseFileName by Path.Combine to give the licence file path, and created
        /// as a directory before a new licence is written.
        /// </summary>
        public abstract string ApplicationDirectory { get; }

        public abstract string BuyNowLink { get; }

        public abstract Type CustomDataType { get; }

        public abstract Image DialogBannerGraphic { get; }

        /// <summary>
        /// Passed with ThisProductID and ThisProductVersion to the WritableLicense base
        /// constructor.
        /// </summary>
        public abstract AuthorEncryptionKey EncryptionKey { get; }

        public abstract int FreshEvaluationDuration { get; }

        public abstract string LicenseFileName { get; }

        public abstract int MaintenanceGracePeriodDays { get; }

        public abstract System.Drawing.Icon ManagementDialogCustomIcon { get; }

        public abstract string ManagementDialogTitle { get; }

        public abstract string ManualActionIV { get; }

        public abstract string ManualActionKey { get; }

        public abstract string MoreInfoLink { get; }

        public abstract int NonExpiringLicenseIDForTrialUpdate { get; }

        public abstract string RegistryParentPath { get; }

        public abstract int RegKey2Seed { get; }

        public abstract string SupportLink { get; }

        public abstract int ThisProductID { get; }

        public abstract string ThisProductVersion { get; }

        public abstract int TimeLimitedWarningDays { get; }

        public abstract string TrialDialogDescription { get; }

        public abstract string TrialProductName { get; }

        public abstract int TriggerCodeSeed { get; }
    }
}
