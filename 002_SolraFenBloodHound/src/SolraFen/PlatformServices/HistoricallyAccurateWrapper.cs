namespace SolraFen.PlatformServices
{
    using NinjaTrader.Data;
    using NinjaTrader.Indicator;

    /// <summary>
    /// Reads an indicator of another bar series as it stood at a bar of the main series: while
    /// BarsAgoMain is set, index 0 is the indicator's value on the last bar of its series that had
    /// closed when that main bar closed.
    /// </summary>
    public class HistoricallyAccurateWrapper : IDataSeries
    {
        private readonly IBarData _barData;
        private readonly IndicatorBase _indicator;
        private int _iBarsAgoMain = -1;

        public HistoricallyAccurateWrapper(IIndicatorServices parent, IndicatorBase indicator)
        {
            _barData = parent.GetService<IBarData>();
            _indicator = indicator;
        }

        /// <summary>
        /// Only an indicator on bars of its own can be read as it stood at a main bar.
        /// </summary>
        public static bool Supports(IndicatorBase indicator)
        {
            return indicator != null && indicator.Bars != null;
        }

        public int BarsAgoMain
        {
            set { _iBarsAgoMain = value; }
        }

        public void ResetBarsAgoMain()
        {
            _iBarsAgoMain = -1;
        }

        public int Count
        {
            get { return _indicator.Count; }
        }

        public bool IsValidPlot(int barIndex)
        {
            return _indicator.IsValidPlot(barIndex);
        }

        public double this[int barsAgo]
        {
            get
            {
                if (_iBarsAgoMain < 0)
                    return _indicator[barsAgo];
                Bars main = _barData.BarsArray[0];
                Bars own = _indicator.Bars;
                int iOwnBar = own.GetBar(main.GetTimeEnd(main.CurrentBar - _iBarsAgoMain));
                if (iOwnBar > 0 && own.GetTimeEnd(iOwnBar) > main.GetTimeEnd(main.CurrentBar - _iBarsAgoMain))
                    iOwnBar--;
                return _indicator[own.CurrentBar - iOwnBar + barsAgo];
            }
        }
    }
}
