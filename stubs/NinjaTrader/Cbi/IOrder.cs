// Stand-in for the trading platform's order interface (not the platform itself): an order of a strategy.
namespace NinjaTrader.Cbi
{
    /// <summary>An order.</summary>
    public interface IOrder
    {
        /// <summary>The order's name: the signal name of an entry, else the platform's name for the order.</summary>
        string Name { get; }

        OrderType OrderType { get; }
        OrderState OrderState { get; }

        /// <summary>The fill price; 0 until filled.</summary>
        double AvgFillPrice { get; }

        double LimitPrice { get; }
        double StopPrice { get; }
    }
}
