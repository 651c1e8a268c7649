using NinjaTrader.Data;
using NinjaTrader.Indicator;
using SolraFen.PlatformServices;

namespace NinjaTrader.PlatformServices
{
    /// <summary>
    /// An output series of flags kept as a platform BoolSeries on the owner indicator's primary
    /// bars, keeping every bar.
    /// </summary>
    public class NinjaTraderBoolSeries : NinjaTraderSeries<bool>, IOutputBoolSeries
    {
        /// <summary>
        /// A new series on the owner's bars.
        /// </summary>
        public NinjaTraderBoolSeries(IndicatorBase owner)
            : this(new BoolSeries(CheckOwner(owner), MaximumBarsLookBack.Infinite))
        {
        }

        /// <summary>
        /// Wraps an existing series.
        /// </summary>
        public NinjaTraderBoolSeries(BoolSeries boolSeries)
            : base(boolSeries)
        {
        }

        /// <summary>
        /// The platform series; null once disposed.
        /// </summary>
        public BoolSeries BoolSeries
        {
            get { return (BoolSeries)PlatformSeries; }
        }
    }
}
