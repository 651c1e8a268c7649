// Stand-in for the trading platform's market position enumeration (not the platform itself): flat, long or short.
namespace NinjaTrader.Cbi
{
    /// <summary>The side of a position.</summary>
    public enum MarketPosition
    {
        /// <summary>No position.</summary>
        Flat,

        /// <summary>A long position.</summary>
        Long,

        /// <summary>A short position.</summary>
        Short
    }
}
