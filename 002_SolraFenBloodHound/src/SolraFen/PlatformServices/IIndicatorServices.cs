namespace SolraFen.PlatformServices
{
    /// <summary>
    /// The services an indicator offers to the solvers and logic nodes it runs, looked up by the
    /// service's interface type.
    /// </summary>
    public interface IIndicatorServices
    {
        /// <summary>
        /// Returns the service registered for T. Throws when no such service is registered, so
        /// check SupportsService first where a service is optional.
        /// </summary>
        T GetService<T>();

        /// <summary>
        /// True when a service is registered for T.
        /// </summary>
        bool SupportsService<T>();
    }
}
