// Stand-in for the trading platform's execution interface (not the platform itself): an order execution (fill).
using System;

namespace NinjaTrader.Cbi
{
    /// <summary>An order execution (fill).</summary>
    public interface IExecution
    {
        /// <summary>The name of the order that was filled.</summary>
        string Name { get; }

        /// <summary>The order that was filled.</summary>
        IOrder Order { get; }

        /// <summary>The fill price.</summary>
        double Price { get; }

        /// <summary>The quantity filled.</summary>
        int Quantity { get; }

        /// <summary>Long for a buy, Short for a sell.</summary>
        MarketPosition MarketPosition { get; }

        /// <summary>The time of the fill: the end time of the bar it was filled in.</summary>
        DateTime Time { get; }
    }
}
