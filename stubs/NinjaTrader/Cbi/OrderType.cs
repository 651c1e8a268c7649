// Stand-in for the trading platform's order type enumeration (not the platform itself): how an order is priced.
namespace NinjaTrader.Cbi
{
    /// <summary>How an order is priced.</summary>
    public enum OrderType
    {
        Limit,
        Market,
        Stop
    }
}
