// Stand-in for the trading platform's position interface (not the platform itself): a position, only passed through for now.
namespace NinjaTrader.Cbi
{
    /// <summary>Marker for a position.</summary>
    public interface IPosition
    {
    }
}
