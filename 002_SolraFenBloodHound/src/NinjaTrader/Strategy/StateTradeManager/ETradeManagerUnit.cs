namespace NinjaTrader.Strategy.StateTradeManager
{
    /// <summary>
    /// The unit of a managed trade's stop loss, profit target and trailing stop.
    /// </summary>
    public enum ETradeManagerUnit
    {
        /// <summary>Ticks of the instrument from the entry price.</summary>
        Ticks,

        /// <summary>Multiples of the average true range of the primary bars, taken at the entry signal.</summary>
        ATR,

        /// <summary>A share of the entry price: .10 is 10%.</summary>
        Percent
    }
}
