// Stand-in for the trading platform's order interface (not the platform itself): an order, only passed through for now.
namespace NinjaTrader.Cbi
{
    /// <summary>Marker for an order.</summary>
    public interface IOrder
    {
    }
}
