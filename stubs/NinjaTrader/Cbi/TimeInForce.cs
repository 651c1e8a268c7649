// Stand-in for the trading platform's time-in-force enumeration (not the platform itself): how long an order works.
// The stand-in keeps every order working until it is filled or cancelled.
namespace NinjaTrader.Cbi
{
    /// <summary>How long an order works.</summary>
    public enum TimeInForce
    {
        Day,
        Gtc
    }
}
