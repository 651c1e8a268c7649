// Stand-in for the trading platform's chart window (not the platform itself): a form holding one chart control.
using System.Drawing;
using System.Windows.Forms;

namespace NinjaTrader.Gui.Chart
{
    /// <summary>A window holding one chart control filling it.</summary>
    public class ChartWindow : Form
    {
        private readonly ChartControl _chartControl;

        /// <summary>Creates a chart window titled "Chart".</summary>
        public ChartWindow()
        {
            SuspendLayout();

            _chartControl = new ChartControl();
            _chartControl.Name = "chartControl";
            _chartControl.Dock = DockStyle.Fill;

            Text = "Chart";
            ClientSize = new Size(800, 500);
            Controls.Add(_chartControl);

            ResumeLayout(true);
        }

        /// <summary>The chart shown in the window.</summary>
        public ChartControl ChartControl
        {
            get { return _chartControl; }
        }
    }
}
