namespace SolraFen.PlatformServices
{
    /// <summary>
    /// The owner of a UserSelectedIndicator (a solver): the indicators made for it are filed
    /// under its ID with the indicator manager.
    /// </summary>
    public interface IUserSelectedIndicatorContainer
    {
        int ID { get; }
    }
}
