/*
 * Exposes licensing to the rest of the program: FeatureSet returns the unlicensed feature set on
 * every call, and LicenseManager asks the controller for the manager tied to the BloodHound
 * license configuration type.
 */
namespace SolraFen.GarraVan
{
    using SolraFen.BloodHound;

    internal static class BloodHoundLicense
    {
        #region internal fields
        internal static BloodHoundFeatureSet FeatureSet
        {
            get
            {
                BloodHoundFeatureSet returnFeatures = BloodHoundFeatureSet.UnlicensedFeatures;
                return returnFeatures;
            }
        }

        internal static LicenseManager LicenseManager
        {
            get { return LicenseManagerController.GetLicenseManager(typeof(BloodHoundLicenseConfiguration)); }
        }
        #endregion
    }
}
