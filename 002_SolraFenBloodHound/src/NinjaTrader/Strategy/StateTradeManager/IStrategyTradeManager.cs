using NinjaTrader.Cbi;
using NinjaTrader.Data;

namespace NinjaTrader.Strategy.StateTradeManager
{
    /// <summary>
    /// Places and follows a strategy's trades: the strategy passes on its lifecycle and order
    /// events and, on each bar, the entry and exit signals; the manager turns them into orders.
    /// </summary>
    public interface IStrategyTradeManager
    {
        /// <summary>Called from the strategy's Initialize.</summary>
        void Initialize();

        void OnStartUp();

        void OnTermination();

        /// <summary>
        /// The signals of the strategy's bar: enter long or short (a conflicting pair enters
        /// neither), leave a long or short position.
        /// </summary>
        void OnBarUpdate(bool bEnterLong, bool bEnterShort, bool bExitLong, bool bExitShort);

        void OnExecution(IExecution execution);

        void OnOrderUpdate(IOrder order);

        void OnPositionUpdate(IPosition position);

        void OnMarketData(MarketDataEventArgs e);

        /// <summary>The position the manager holds now.</summary>
        MarketPosition GetCurrentPos();

        /// <summary>Leaves every position and cancels a pending entry.</summary>
        void ClosePositions();
    }
}
