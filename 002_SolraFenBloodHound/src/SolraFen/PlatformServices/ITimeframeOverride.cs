namespace SolraFen.PlatformServices
{
    /// <summary>
    /// Implemented by a hosting strategy that supplies its own period for the typed timeframes
    /// of a template.
    /// </summary>
    public interface ITimeframeOverride
    {
        /// <summary>
        /// The period to use for timeframes of the type, or null to keep the template's own.
        /// </summary>
        SolverBarsPeriod GetOverrideFor(ETimeframeType timeframeType);
    }
}
