// Stand-in for the trading platform's indicator plot (not the platform itself): the pen, style and name of one plotted series.
using System.Drawing;

namespace NinjaTrader.Gui.Chart
{
    /// <summary>The pen, style and name of one plotted series.</summary>
    public class Plot
    {
        private readonly string _name;

        /// <summary>Creates a plot drawn with a 1 pixel pen of <paramref name="color"/>.</summary>
        public Plot(Color color, PlotStyle plotStyle, string name)
        {
            Pen = new Pen(color, 1f);
            PlotStyle = plotStyle;
            _name = name;
        }

        /// <summary>The pen the plot is drawn with.</summary>
        public Pen Pen { get; set; }

        /// <summary>How the plot is drawn.</summary>
        public PlotStyle PlotStyle { get; set; }

        /// <summary>The plot's name.</summary>
        public string Name
        {
            get { return _name; }
        }
    }
}
