namespace SolraFen.GarraVan
{
    using com.garravan.Client.Licensing;
    using System.Collections.Generic;

    /// <summary>
    /// The licence of a product, bound to this machine's network cards, with the key, product and
    /// aliases its configuration names.
    /// </summary>
    public class SolraFenLicense : WritableLicense
    {
        public SolraFenLicense(LicenseConfiguration configuration)
            : base(configuration.EncryptionKey, true, true, configuration.ThisProductID, configuration.ThisProductVersion,
                new List<SystemIdentifierAlgorithm> { new NicIdentifierAlgorithm() })
        {
            foreach (LicenseAlias alias in configuration.Aliases)
                AddAlias(alias);
        }
    }
}
