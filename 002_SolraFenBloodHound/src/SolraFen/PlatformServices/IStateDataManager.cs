namespace SolraFen.PlatformServices
{
    /// <summary>
    /// Keeps state data of type T per key (a node, solver or logic template, compared by
    /// identity) for the indicator that runs them.
    /// </summary>
    public interface IStateDataManager<T>
    {
        /// <summary>
        /// Returns the data kept for the key. When there is none, the creator makes it and it is
        /// kept; with a null creator the default of T (null) is returned instead.
        /// </summary>
        T GetStateData(object key, IIndicatorServices context, IStateDataCreator<T> creator);

        /// <summary>
        /// Makes fresh data for the key with the creator and keeps it, replacing (and disposing)
        /// any data kept before.
        /// </summary>
        void RegisterStateData(object key, IIndicatorServices context, IStateDataCreator<T> creator);

        /// <summary>
        /// Forgets the data kept for the key and disposes it.
        /// </summary>
        void RemoveStateData(object key);
    }
}
