namespace SolraFen.PlatformServices
{
    /// <summary>
    /// The running state of the indicator that hosts the solvers.
    /// </summary>
    public interface IIndicatorState
    {
        /// <summary>
        /// The bar being processed on the series in progress; -1 before the first bar.
        /// </summary>
        int CurrentBar { get; }

        /// <summary>
        /// True while the indicator works through historical bars.
        /// </summary>
        bool Historical { get; }

        /// <summary>
        /// True when the indicator calculates once per closed bar, false when it calculates on
        /// every tick.
        /// </summary>
        bool CalculateOnBarClose { get; }
    }
}
