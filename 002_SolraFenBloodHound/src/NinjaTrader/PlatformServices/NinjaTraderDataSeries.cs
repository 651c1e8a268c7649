using NinjaTrader.Data;
using NinjaTrader.Indicator;
using SolraFen.PlatformServices;

namespace NinjaTrader.PlatformServices
{
    /// <summary>
    /// An output series of numbers kept as a platform DataSeries on the owner indicator's primary
    /// bars, keeping every bar.
    /// </summary>
    public class NinjaTraderDataSeries : NinjaTraderSeries<double>, IOutputDataSeries
    {
        /// <summary>
        /// A new series on the owner's bars.
        /// </summary>
        public NinjaTraderDataSeries(IndicatorBase owner)
            : this(new DataSeries(CheckOwner(owner), MaximumBarsLookBack.Infinite))
        {
        }

        /// <summary>
        /// Wraps an existing series.
        /// </summary>
        public NinjaTraderDataSeries(DataSeries dataSeries)
            : base(dataSeries)
        {
        }

        /// <summary>
        /// The platform series; null once disposed.
        /// </summary>
        public DataSeries DataSeries
        {
            get { return (DataSeries)PlatformSeries; }
        }
    }
}
