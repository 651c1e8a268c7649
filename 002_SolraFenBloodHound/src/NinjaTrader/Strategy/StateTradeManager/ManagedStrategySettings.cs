namespace NinjaTrader.Strategy.StateTradeManager
{
    /// <summary>
    /// The settings of trades that the strategy manages with its own orders: the entries' signal
    /// names, and the stop loss (or trailing stop) and profit target placed with each entry, in
    /// Unit; 0 places none. The break-even move brings a fixed stop loss to the entry price (plus
    /// some ticks) once the trade has gone a number of ticks its way.
    /// </summary>
    public class ManagedStrategySettings
    {
        public ManagedStrategySettings(string strLongEntryName, string strShortEntryName, double dStopLoss, double dProfitTarget, bool bTrailStopLoss,
                                       ETradeManagerUnit eUnit, int iATRPeriod, bool bBreakEven, int iBreakEvenTriggerTicks, int iBreakEvenPlusTicks)
        {
            LongEntryName = strLongEntryName;
            ShortEntryName = strShortEntryName;
            StopLoss = dStopLoss;
            ProfitTarget = dProfitTarget;
            TrailStopLoss = bTrailStopLoss;
            Unit = eUnit;
            ATRPeriod = iATRPeriod;
            BreakEven = bBreakEven;
            BreakEvenTriggerTicks = iBreakEvenTriggerTicks;
            BreakEvenPlusTicks = iBreakEvenPlusTicks;
        }

        /// <summary>The signal name of long entries.</summary>
        public string LongEntryName { get; private set; }

        /// <summary>The signal name of short entries.</summary>
        public string ShortEntryName { get; private set; }

        public double StopLoss { get; private set; }

        public double ProfitTarget { get; private set; }

        /// <summary>True: the stop loss trails the price at its distance.</summary>
        public bool TrailStopLoss { get; private set; }

        public ETradeManagerUnit Unit { get; private set; }

        /// <summary>The period of the average true range when Unit is ATR.</summary>
        public int ATRPeriod { get; private set; }

        /// <summary>True: a fixed stop loss moves to break-even.</summary>
        public bool BreakEven { get; private set; }

        /// <summary>How many ticks the trade must have gone its way (the bar's best price) before the stop moves.</summary>
        public int BreakEvenTriggerTicks { get; private set; }

        /// <summary>The ticks beyond the entry price, in the trade's favour, that the stop moves to.</summary>
        public int BreakEvenPlusTicks { get; private set; }
    }
}
