using NinjaTrader.Cbi;

namespace NinjaTrader.Indicator
{
    /// <summary>
    /// One swing: the move from a swing bottom to the next top (up, Long) or from a top to the
    /// next bottom (down, Short). Bars are indexes on the swing indicator's bars.
    /// </summary>
    public class SwingLine
    {
        private readonly int _iStartBar;
        private readonly double _dStartPrice;
        private readonly int _iEndBar;
        private readonly double _dEndPrice;
        private readonly double _dTickSize;

        /// <summary>
        /// A swing from the start bar and price to the end bar and price; dTickSize turns its
        /// length into ticks (a size of 0 or less counts as 1).
        /// </summary>
        public SwingLine(int iStartBar, double dStartPrice, int iEndBar, double dEndPrice, double dTickSize)
        {
            _iStartBar = iStartBar;
            _dStartPrice = dStartPrice;
            _iEndBar = iEndBar;
            _dEndPrice = dEndPrice;
            _dTickSize = dTickSize > 0 ? dTickSize : 1;
        }

        /// <summary>
        /// The bar of the swing point the swing starts at.
        /// </summary>
        public int StartBar
        {
            get { return _iStartBar; }
        }

        public double StartPrice
        {
            get { return _dStartPrice; }
        }

        /// <summary>
        /// The bar of the swing point the swing ends at.
        /// </summary>
        public int EndBar
        {
            get { return _iEndBar; }
        }

        public double EndPrice
        {
            get { return _dEndPrice; }
        }

        /// <summary>
        /// Long for an up swing, Short for a down swing.
        /// </summary>
        public MarketPosition Direction
        {
            get { return _dEndPrice >= _dStartPrice ? MarketPosition.Long : MarketPosition.Short; }
        }

        /// <summary>
        /// The number of bars from start to end.
        /// </summary>
        public int BarsLength
        {
            get { return _iEndBar - _iStartBar; }
        }

        /// <summary>
        /// The price move from start to end: positive up, negative down.
        /// </summary>
        public double Length
        {
            get { return _dEndPrice - _dStartPrice; }
        }

        /// <summary>
        /// The price move from start to end in ticks: positive up, negative down.
        /// </summary>
        public double TicksLength
        {
            get { return Length / _dTickSize; }
        }

        public override string ToString()
        {
            return string.Format("{0} {1}@{2} -> {3}@{4} ({5:0.##} ticks)", Direction, _iStartBar, _dStartPrice, _iEndBar, _dEndPrice, TicksLength);
        }
    }
}
