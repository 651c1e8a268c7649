using NinjaTrader.Data;

namespace SolraFen.PlatformServices
{
    /// <summary>
    /// The bar data of the hosting indicator, one entry per bars series: index 0 is the chart's
    /// own series, the others are the series added for the template's timeframes, in the order
    /// they were added. Each series is indexed bars ago on its own bars.
    /// </summary>
    public interface IBarData
    {
        IDataSeries[] Opens { get; }
        IDataSeries[] Highs { get; }
        IDataSeries[] Lows { get; }
        IDataSeries[] Closes { get; }
        IDataSeries[] Volumes { get; }

        /// <summary>
        /// The bars of each series.
        /// </summary>
        Bars[] BarsArray { get; }

        /// <summary>
        /// The time each bar of each series ends.
        /// </summary>
        DateTimeSeries[] Times { get; }
    }
}
