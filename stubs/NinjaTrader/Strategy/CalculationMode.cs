// Stand-in for the trading platform's calculation mode enumeration (not the platform itself): how a
// stop loss, profit target or trailing stop value is read.
namespace NinjaTrader.Strategy
{
    /// <summary>How a stop loss, profit target or trailing stop value is read.</summary>
    public enum CalculationMode
    {
        /// <summary>A share of the entry price: 0.01 is 1 %.</summary>
        Percent,

        /// <summary>A price.</summary>
        Price,

        /// <summary>A number of ticks from the entry price.</summary>
        Ticks
    }
}
