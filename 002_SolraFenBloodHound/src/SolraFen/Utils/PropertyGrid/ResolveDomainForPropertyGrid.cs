using System;
using System.Reflection;

namespace SolraFen.Utils.PropertyGrid
{
    /// <summary>
    /// Helps the property grid find this add-on's types. A host that loads add-ons from a folder
    /// or from bytes leaves their assemblies outside the default load context, so a type converter
    /// or editor named by an attribute cannot be resolved by name. This answers such requests with
    /// an assembly that is already loaded.
    /// </summary>
    public static class ResolveDomainForPropertyGrid
    {
        private static readonly object _lock = new object();
        private static bool _bRegistered;

        /// <summary>
        /// Registers the resolver for the current application domain. Calling it again does
        /// nothing.
        /// </summary>
        public static void ResolveDomainsForPropertyGrid()
        {
            lock (_lock)
            {
                if (_bRegistered)
                    return;
                AppDomain.CurrentDomain.AssemblyResolve += OnAssemblyResolve;
                _bRegistered = true;
            }
        }

        /// <summary>
        /// A loaded assembly with the requested full name, or else with the same simple name; null
        /// when none is loaded.
        /// </summary>
        private static Assembly OnAssemblyResolve(object sender, ResolveEventArgs args)
        {
            string strSimpleName;
            try
            {
                strSimpleName = new AssemblyName(args.Name).Name;
            }
            catch (Exception)
            {
                return null;
            }

            Assembly bySimpleName = null;
            foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                AssemblyName loaded = asm.GetName();
                if (string.Equals(loaded.FullName, args.Name, StringComparison.OrdinalIgnoreCase))
                    return asm;
                if (bySimpleName == null && string.Equals(loaded.Name, strSimpleName, StringComparison.OrdinalIgnoreCase))
                    bySimpleName = asm;
            }
            return bySimpleName;
        }
    }
}
