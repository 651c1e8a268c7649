namespace SolraFen.PlatformServices
{
    /// <summary>
    /// Makes the state data kept for one key (a node, solver or logic template) while an
    /// indicator runs.
    /// </summary>
    public interface IStateDataCreator<T>
    {
        T CreateStateData(IIndicatorServices context);
    }
}
