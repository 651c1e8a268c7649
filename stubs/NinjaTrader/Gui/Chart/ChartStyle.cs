// Stand-in for the trading platform's chart style (not the platform itself): how wide bars are painted.
using System;

namespace NinjaTrader.Gui.Chart
{
    /// <summary>The style bars are painted with.</summary>
    public class ChartStyle
    {
        /// <summary>The painted width in pixels of a bar for a bar width setting: 1 + 2 * barWidth, at least 1.</summary>
        public int GetBarPaintWidth(int barWidth)
        {
            return Math.Max(1, 1 + 2 * barWidth);
        }
    }
}
