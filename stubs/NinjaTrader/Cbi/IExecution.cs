// Stand-in for the trading platform's execution interface (not the platform itself): an order execution (fill), only passed through for now.
namespace NinjaTrader.Cbi
{
    /// <summary>Marker for an order execution (fill).</summary>
    public interface IExecution
    {
    }
}
