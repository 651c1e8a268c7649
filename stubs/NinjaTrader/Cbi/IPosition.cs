// Stand-in for the trading platform's position interface (not the platform itself): a strategy's position.
namespace NinjaTrader.Cbi
{
    /// <summary>A position.</summary>
    public interface IPosition
    {
        MarketPosition MarketPosition { get; }

        /// <summary>The size of the position; 0 when flat.</summary>
        int Quantity { get; }

        /// <summary>The average entry price; 0 when flat.</summary>
        double AvgPrice { get; }
    }
}
