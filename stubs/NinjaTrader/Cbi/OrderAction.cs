// Stand-in for the trading platform's order action enumeration (not the platform itself): the side of an order.
namespace NinjaTrader.Cbi
{
    /// <summary>The side of an order.</summary>
    public enum OrderAction
    {
        Buy,
        BuyToCover,
        Sell,
        SellShort
    }
}
