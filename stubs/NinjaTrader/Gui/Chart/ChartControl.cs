// Stand-in for the trading platform's chart control (not the platform itself): a tool strip on top and a plain panel showing the back color
// and the fixed texts of the scripts shown on the chart (no bars or plots are painted).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using NinjaTrader.Indicator;

namespace NinjaTrader.Gui.Chart
{
    /// <summary>A chart: a tool strip named "tsrTool" at the top and a panel filling the rest.</summary>
    public class ChartControl : UserControl
    {
        private readonly ToolStrip _toolStrip;
        private readonly Panel _chartPanel;
        private readonly ChartStyle _chartStyle;
        private readonly List<IndicatorBase> _scripts = new List<IndicatorBase>();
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
            _chartPanel.Paint += PaintTexts;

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

        /// <summary>The scripts shown on the chart (Runner.RunOnChart adds and removes them).</summary>
        internal IList<IndicatorBase> Scripts
        {
            get { return _scripts; }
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

        // Paints each fixed text of the scripts at its place, on its area colour, framed in its outline colour.
        private void PaintTexts(object sender, PaintEventArgs e)
        {
            foreach (var text in _scripts.SelectMany(s => s.DrawObjects).OfType<IndicatorBase.TextFixed>())
            {
                Font font = text.Font ?? Font;
                SizeF size = e.Graphics.MeasureString(text.Text, font);
                float x = text.TextPosition == TextPosition.Center ? (_chartPanel.Width - size.Width) / 2 : _chartPanel.Width - size.Width - 8;
                float y = text.TextPosition == TextPosition.Center ? (_chartPanel.Height - size.Height) / 2 : 8;
                var area = new RectangleF(x - 3, y - 3, size.Width + 6, size.Height + 6);
                using (var brush = new SolidBrush(Color.FromArgb(Math.Max(0, Math.Min(10, text.AreaOpacity)) * 255 / 10, text.AreaColor)))
                    e.Graphics.FillRectangle(brush, area);
                using (var pen = new Pen(text.OutlineColor))
                    e.Graphics.DrawRectangle(pen, area.X, area.Y, area.Width, area.Height);
                using (var brush = new SolidBrush(text.TextColor))
                    e.Graphics.DrawString(text.Text, font, brush, x, y);
            }
        }
    }
}
