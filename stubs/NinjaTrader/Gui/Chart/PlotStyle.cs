// Stand-in for the trading platform's plot style enumeration (not the platform itself): how a plot is drawn.
namespace NinjaTrader.Gui.Chart
{
    /// <summary>How a plot is drawn on the chart.</summary>
    public enum PlotStyle
    {
        /// <summary>A vertical bar per value.</summary>
        Bar,

        /// <summary>A line joining the values.</summary>
        Line
    }
}
