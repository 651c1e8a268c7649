// Stand-in for the trading platform's order state enumeration (not the platform itself): where an order stands.
namespace NinjaTrader.Cbi
{
    /// <summary>Where an order stands.</summary>
    public enum OrderState
    {
        Working,
        Filled,
        Cancelled
    }
}
