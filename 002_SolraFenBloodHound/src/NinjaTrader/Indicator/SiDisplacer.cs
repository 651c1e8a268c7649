using System;
using System.ComponentModel;
using System.Drawing;
using NinjaTrader.Data;
using NinjaTrader.Gui.Chart;

namespace NinjaTrader.Indicator
{
    /// <summary>
    /// Its Input shifted Displacement bars to the right: the value on a bar is the input's value
    /// Displacement bars before it, none on the first Displacement bars. Read as an IDataSeries
    /// it reads the input directly, so it follows the input's own bars whatever bars it runs on;
    /// its plot is kept on its own bars for a chart.
    /// </summary>
    [Description("Shifts a series to the right: the value on each bar is the series' value a number of bars before.")]
    public class SiDisplacer : Indicator, IDataSeries
    {
        private int _iDisplacement = 1;

        protected override void Initialize()
        {
            Add(new Plot(Color.Orange, PlotStyle.Line, "Displaced"));
        }

        protected override void OnBarUpdate()
        {
            if (Input == null)
                return;
            // Bars delivered in a batch are taken in one by one while the input already stands on
            // the newest one, so the input is read relative to where it stands.
            int iInputLast = Input.Count - 1;
            int iIndex = CurrentBar - _iDisplacement;
            if (iIndex >= 0 && iIndex <= iInputLast && Input.IsValidPlot(iIndex))
                Displaced[0] = Input[iInputLast - iIndex];
        }

        #region IDataSeries

        /// <summary>
        /// The number of bars the input spans so far.
        /// </summary>
        public new int Count
        {
            get { return Input == null ? 0 : Input.Count; }
        }

        /// <summary>
        /// True when the input holds a value Displacement bars before the bar.
        /// </summary>
        public new bool IsValidPlot(int barIndex)
        {
            return Input != null && barIndex - _iDisplacement >= 0 && Input.IsValidPlot(barIndex - _iDisplacement);
        }

        /// <summary>
        /// The input's value Displacement bars before the bar barsAgo.
        /// </summary>
        public new double this[int barsAgo]
        {
            get { return Input == null ? 0 : Input[barsAgo + _iDisplacement]; }
        }

        #endregion

        #region Properties

        /// <summary>
        /// The number of bars the input is shifted by; 0 or more.
        /// </summary>
        [Description("The number of bars the series is shifted to the right.")]
        [GridCategory("Parameters")]
        public int Displacement
        {
            get { return _iDisplacement; }
            set { _iDisplacement = Math.Max(0, value); }
        }

        /// <summary>
        /// The displaced input on the indicator's own bars.
        /// </summary>
        [Browsable(false)]
        public DataSeries Displaced
        {
            get { return Values[0]; }
        }

        #endregion
    }
}
