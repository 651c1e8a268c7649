using System;
using System.Runtime.CompilerServices;
using NinjaTrader.Cbi;
using NinjaTrader.Indicator;
using SolraFen.PlatformServices;

namespace NinjaTrader.Strategy.StateTradeManager.ManagedStates
{
    /// <summary>
    /// The trade a managed trade manager is placing or holding: its settings (taken at its entry
    /// signal), direction, entry signal name and order, and fill price.
    /// </summary>
    public class ManagedStateData
    {
        public ManagedStrategySettings Settings { get; private set; }

        public MarketPosition Direction { get; private set; }

        public string EntryName { get; private set; }

        public IOrder EntryOrder { get; private set; }

        /// <summary>The entry's fill price; 0 until it fills.</summary>
        public double EntryPrice { get; internal set; }

        /// <summary>True once the stop loss has been moved to break-even.</summary>
        public bool BreakEvenDone { get; internal set; }

        internal void Start(ManagedStrategySettings settings, MarketPosition direction, string strEntryName, IOrder entryOrder)
        {
            Settings = settings;
            Direction = direction;
            EntryName = strEntryName;
            EntryOrder = entryOrder;
            EntryPrice = 0;
            BreakEvenDone = false;
        }

        /// <summary>
        /// The platform's value and calculation mode for a distance in the settings' unit: ticks
        /// and percent as they are; a multiple of the average true range in whole ticks (at least
        /// one), from the strategy's services.
        /// </summary>
        internal double ToPlatform(double dValue, ManagedStrategySettings settings, TradeContext<ManagedStrategySettings, ManagedStateData> context, out CalculationMode mode)
        {
            switch (settings.Unit)
            {
                case ETradeManagerUnit.Percent:
                    mode = CalculationMode.Percent;
                    return dValue;
                case ETradeManagerUnit.ATR:
                    mode = CalculationMode.Ticks;
                    return Math.Max(1, Math.Round(dValue * AverageTrueRange(settings.ATRPeriod, context) / TickSize(context)));
                default:
                    mode = CalculationMode.Ticks;
                    return dValue;
            }
        }

        internal double TickSize(TradeContext<ManagedStrategySettings, ManagedStateData> context)
        {
            return Services(context).GetService<IInstrumentInfo>().GetTickSize(0);
        }

        /// <summary>
        /// The average true range of the primary bars at the current bar, from an indicator the
        /// strategy's indicator manager keeps for this trade manager.
        /// </summary>
        private double AverageTrueRange(int iPeriod, TradeContext<ManagedStrategySettings, ManagedStateData> context)
        {
            IIndicatorManager manager = Services(context).GetService<IIndicatorManager>();
            return manager.GetIndicator(RuntimeHelpers.GetHashCode(this), "ATR " + iPeriod, null, () => new ATR { Period = iPeriod })[0];
        }

        private static IIndicatorServices Services(TradeContext<ManagedStrategySettings, ManagedStateData> context)
        {
            if (context.Services == null)
                throw new InvalidOperationException("Stops in ATR and the break-even move need a strategy that offers the platform services (ServicedStrategy).");
            return context.Services;
        }
    }
}
