// Stand-in for the trading platform's drawing-object interface (not the platform itself): an object drawn on a chart, known by its tag.
namespace NinjaTrader.Gui.Chart
{
    /// <summary>An object drawn on a chart.</summary>
    public interface IDrawObject
    {
        /// <summary>The tag that identifies the object.</summary>
        string Tag { get; }
    }
}
