// Stand-in for the trading platform's part of running a script (not the platform itself): loads
// the bars of a CSV file, sets the indicator or strategy up on them, delivers them bar by bar and
// ends the script; or runs it on a chart window, as the platform shows an indicator on a chart.
using System;
using System.Windows.Forms;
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

        /// <summary>
        /// Runs a script on the chart window, as the platform shows an indicator on a chart: when
        /// the window loads, the script that createScript makes is set up on the bars of the file
        /// with the window's chart control and shown on it, then the bars are delivered, all at
        /// once (interval 0) or one a tick of a timer of interval milliseconds; afterBar is called
        /// after each. F5 on the window reloads the script, as the platform's F5 does: the script
        /// ends and a new one from createScript runs from the first bar. Closing the window ends
        /// the script. An exception from the script is logged and stops its bars, as the platform
        /// does. The caller shows the window.
        /// </summary>
        public static void RunOnChart(Func<IndicatorBase> createScript, string barsFile, string instrument, Period period, ChartWindow window, int interval = 0, Action<IndicatorBase> afterBar = null)
        {
            ChartControl chartControl = window.ChartControl;
            IndicatorBase script = null;
            Bars bars = null;
            var timer = new Timer { Interval = Math.Max(1, interval) };
            Func<Action, bool> guard = action =>
            {
                try
                {
                    action();
                    return true;
                }
                catch (Exception ex)
                {
                    timer.Stop();
                    script?.Log("Error on running " + script.GetType().Name + ": " + ex.Message, LogLevel.Error);
                    return false;
                }
            };
            Func<bool> deliver = () => bars != null && bars.CurrentBar + 1 < bars.Count && guard(() =>
            {
                bars.CurrentBar++;
                script.Update();
                afterBar?.Invoke(script);
            });
            Action end = () =>
            {
                timer.Stop();
                if (script != null)
                {
                    chartControl.Scripts.Remove(script);
                    guard(script.Terminate);
                    script = null;
                    bars = null;
                }
            };
            Action start = () =>
            {
                end();
                bars = Bars.Load(barsFile, new Instrument(instrument), period);
                script = createScript();
                script.ChartControl = chartControl;
                chartControl.Scripts.Add(script);
                if (guard(() => script.SetUp(bars)))
                {
                    if (interval > 0)
                        timer.Start();
                    else
                        while (deliver()) { }
                }
                chartControl.ChartPanel.Invalidate();
            };
            timer.Tick += (sender, e) =>
            {
                if (!deliver())
                    timer.Stop();
            };
            window.KeyPreview = true;
            window.Load += (sender, e) => start();
            window.KeyDown += (sender, e) =>
            {
                if (e.KeyCode == Keys.F5)
                {
                    e.Handled = true;
                    start();
                }
            };
            window.FormClosed += (sender, e) =>
            {
                end();
                timer.Dispose();
            };
        }
    }
}
