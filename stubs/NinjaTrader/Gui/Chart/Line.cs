// Stand-in for the trading platform's indicator horizontal line (not the platform itself): a fixed level drawn across the chart.
using System.Drawing;

namespace NinjaTrader.Gui.Chart
{
    /// <summary>A horizontal line drawn at a fixed value.</summary>
    public class Line
    {
        private readonly string _name;

        /// <summary>Creates a line at <paramref name="value"/> drawn with a 1 pixel pen of <paramref name="color"/>.</summary>
        public Line(Color color, double value, string name)
        {
            Pen = new Pen(color, 1f);
            Value = value;
            _name = name;
        }

        /// <summary>The pen the line is drawn with.</summary>
        public Pen Pen { get; set; }

        /// <summary>The value the line is drawn at.</summary>
        public double Value { get; set; }

        /// <summary>The line's name.</summary>
        public string Name
        {
            get { return _name; }
        }
    }
}
