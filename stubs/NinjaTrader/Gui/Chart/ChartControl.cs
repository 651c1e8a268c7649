// Stand-in for the trading platform's chart control (not the platform itself): a tool strip on top and a plain panel showing the back color.
using System.Windows.Forms;

namespace NinjaTrader.Gui.Chart
{
    /// <summary>A chart: a tool strip named "tsrTool" at the top and a panel filling the rest.</summary>
    public class ChartControl : UserControl
    {
        private readonly ToolStrip _toolStrip;
        private readonly Panel _chartPanel;
        private readonly ChartStyle _chartStyle;
        private int _barWidth = 1;

        /// <summary>Creates an empty chart.</summary>
        public ChartControl()
        {
            _chartStyle = new ChartStyle();

            SuspendLayout();

            _toolStrip = new ToolStrip();
            _toolStrip.Name = "tsrTool";
            _toolStrip.Dock = DockStyle.Top;

            _chartPanel = new Panel();
            _chartPanel.Name = "pnlChart";
            _chartPanel.Dock = DockStyle.Fill;

            Controls.Add(_toolStrip);
            Controls.Add(_chartPanel);
            // The fill control is docked last, so it takes what the tool strip leaves.
            _chartPanel.BringToFront();

            ResumeLayout(true);
        }

        /// <summary>The panel the chart is shown in.</summary>
        public Control ChartPanel
        {
            get { return _chartPanel; }
        }

        /// <summary>The style bars are painted with.</summary>
        public ChartStyle ChartStyle
        {
            get { return _chartStyle; }
        }

        /// <summary>The bar width setting (default 1).</summary>
        public int BarWidth
        {
            get { return _barWidth; }
            set
            {
                if (_barWidth != value)
                {
                    _barWidth = value;
                    _chartPanel.Invalidate();
                }
            }
        }
    }
}
