// Stand-in for the trading platform's part of running a script (not the platform itself): loads
// the bars of a CSV file, sets the indicator or strategy up on them, delivers them bar by bar and
// ends the script.
using System;
using NinjaTrader.Cbi;
using NinjaTrader.Data;
using NinjaTrader.Gui.Chart;
using NinjaTrader.Indicator;

namespace NinjaTrader
{
    public static class Runner
    {
        /// <summary>
        /// Runs the script over the bars of the file; afterBar is called after each primary bar.
        /// </summary>
        public static Bars Run(IndicatorBase script, string barsFile, string instrument, Period period, ChartControl chartControl = null, Action<IndicatorBase> afterBar = null)
        {
            Bars bars = Bars.Load(barsFile, new Instrument(instrument), period);
            script.ChartControl = chartControl;
            script.SetUp(bars);
            for (int i = 0; i < bars.Count; i++)
            {
                bars.CurrentBar = i;
                script.Update();
                afterBar?.Invoke(script);
            }
            script.Terminate();
            return bars;
        }
    }
}
