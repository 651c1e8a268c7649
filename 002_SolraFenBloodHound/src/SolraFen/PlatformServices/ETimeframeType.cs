namespace SolraFen.PlatformServices
{
    /// <summary>
    /// The part a timeframe plays in a template. A hosting strategy that implements
    /// ITimeframeOverride can supply its own period for each typed timeframe; an untyped one is
    /// always used as the template defines it.
    /// </summary>
    public enum ETimeframeType
    {
        Untyped,
        Lower,
        Middle,
        Higher
    }
}
