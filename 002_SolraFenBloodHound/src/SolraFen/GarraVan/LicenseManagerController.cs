/*
 * Caches one LicenseManager per configuration type in a static dictionary guarded by a lock, so
 * callers asking for the same type share one licence and one dialog set.
 */
namespace SolraFen.GarraVan
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Hands out one licence manager per licence configuration type.
    /// </summary>
    public static class LicenseManagerController
    {
        private static readonly Dictionary<Type, LicenseManager> _managers = new Dictionary<Type, LicenseManager>();

        public static LicenseManager GetLicenseManager(Type configurationType)
        {
            lock (_managers)
            {
                LicenseManager manager;
                if (!_managers.TryGetValue(configurationType, out manager))
                {
                    // If the type lacks a public parameterless constructor or does not derive from
                    // LicenseConfiguration, this throws and nothing is cached.
                    manager = new LicenseManager((LicenseConfiguration)Activator.CreateInstance(configurationType));
                    _managers.Add(configurationType, manager);
                }
                return manager;
            }
        }
    }
}
