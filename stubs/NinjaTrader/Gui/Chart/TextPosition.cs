// Stand-in for the trading platform's fixed-text position enumeration (not the platform itself): where fixed text sits on a chart.
namespace NinjaTrader.Gui.Chart
{
    /// <summary>Where fixed text is placed on the chart.</summary>
    public enum TextPosition
    {
        /// <summary>The middle of the chart panel.</summary>
        Center,

        /// <summary>The top right corner of the chart panel.</summary>
        TopRight
    }
}
