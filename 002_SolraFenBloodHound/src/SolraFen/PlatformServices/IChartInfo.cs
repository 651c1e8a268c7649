using NinjaTrader.Data;

namespace SolraFen.PlatformServices
{
    /// <summary>
    /// Facts about the chart the indicator runs on.
    /// </summary>
    public interface IChartInfo
    {
        /// <summary>
        /// The period of each bars series, indexed like IBarData.BarsArray.
        /// </summary>
        Period[] BarsPeriods { get; }
    }
}
