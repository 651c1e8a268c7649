// Stand-in for the trading platform's fixed-text drawing interface (not the platform itself): text drawn at a fixed place on a chart.
namespace NinjaTrader.Gui.Chart
{
    /// <summary>Text drawn at a fixed place on the chart.</summary>
    public interface ITextFixed : IDrawObject
    {
        /// <summary>The text shown.</summary>
        string Text { get; }

        /// <summary>Where the text is placed.</summary>
        TextPosition TextPosition { get; }
    }
}
