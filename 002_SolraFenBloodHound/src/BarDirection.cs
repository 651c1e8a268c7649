/*
 * Scores how many of a run of past bars moved in a requested direction and returns that as a
 * confidence value. OnCalculateValue walks back NumberBarsToJudge bars, offset by StartBarsAgo.
 * For each bar it asks BarInDirection whether the close-minus-open body clears the minimum size in
 * the wanted direction. Mode then turns the count of matches into either a fraction or a 1/0
 * answer. The property setters clamp the counts, and MemberwiseClone copies every setting onto
 * another instance.
 */
namespace SolraFen.BloodHound
{
    using System;
    using System.Linq;
    using System.ComponentModel;

    using NinjaTrader.Cbi;
    using NinjaTrader.Data;
    using PlatformServices;
    using SolraFen.PlatformServices;
    using SolraFen.Utils.Reflection;
    using NinjaTrader.Utils;

    [ConfidenceSolverType(EConfidenceSolvers.BarDirection)]
    [Description("Determines that the bar direction agrees. Can be specified to look over a period of past bars and calculate a percent that those bars are in the favored direction.")]
    [DisplayName("Bar Direction")]
    public class BarDirection : ConfidenceSolver
    {
        [TypeConverter(typeof(SolraFen.Utils.EnumDescriptionConverter))]
        public enum EBDMode
        {
            [Description("All or Nothing")]
            AllOrNothing,
            [Description("Percent")]
            Percent,
        }
        private EBDMode _eMode = EBDMode.Percent;
        private int _iNumberBarsToJudge = 1;
        private IndicatorPriceUnit _puMinBarSize
            = new IndicatorPriceUnit(1.0, EMSIndicatorMeasureIn.Ticks);
        private int _iStartBarsAgo;

        /// <summary>
        /// A bar is Long when its rounded body is at least the minimum size in points, Short when
        /// it is at most minus that size, and Flat otherwise, so a bar with a smaller body matches
        /// neither Long nor Short.
        /// </summary>
        protected bool BarInDirection(IIndicatorServices parent, MarketPosition dir, IBar bar, int iBarsAgo)
        {
            MarketPosition direction = MarketPosition.Flat;
            double dClose2Open = Round2TickSize(parent, (bar.Close - bar.Open));
            double dMinSize = _puMinBarSize.ValueInPoints(parent, BarsIndex, iBarsAgo);
            if (dClose2Open >= dMinSize)
            {
                direction = MarketPosition.Long;
            }
            if (dClose2Open <= -dMinSize)
            {
                direction = MarketPosition.Short;
            }
            return (direction == dir);
        }

        /// <summary>
        /// Fills the passed instance, which must be a BarDirection, with this solver's settings;
        /// the price unit is cloned so the two solvers do not share one mutable object.
        /// </summary>
        protected override ConfidenceSolver MemberwiseClone(ConfidenceSolver s)
        {
            var p = s as BarDirection;
            p._iNumberBarsToJudge = _iNumberBarsToJudge;
            p._iStartBarsAgo = _iStartBarsAgo;
            p._puMinBarSize = _puMinBarSize.Clone() as IndicatorPriceUnit;
            p._eMode = _eMode;
            return p;
        }

        /// <summary>
        /// Evaluate price actions across the past X bars
        /// </summary>
        protected override double OnCalculateValue(IIndicatorServices parent, object Data, MarketPosition direction, int iBarsIndex, int iBarsAgo, BarsPeriodBarsAgo barsago)
        {
            int iBullCount = 0;
            for (int i = 0; i < _iNumberBarsToJudge; i++)
            {
                // Example: CurrentBar 100, iBarsAgo 0, StartBarsAgo 2 and three bars judged give
                // indices 98, 97 and 96.
                int iBarIndex = Bars(parent).CurrentBar - (iBarsAgo + i + _iStartBarsAgo);
                if (BarInDirection(parent, direction, Bars(parent).Get(iBarIndex), iBarsAgo))
                {
                    iBullCount++;
                }
            }
            // With 2 of 3 bars matching, Percent gives 0.667 and AllOrNothing gives 0.0; the
            // divisor cannot be zero because NumberBarsToJudge is clamped to at least 1.
            return (_eMode == EBDMode.AllOrNothing) 
                ? (iBullCount == _iNumberBarsToJudge) ? 1.0 : 0.0
                : ((double)iBullCount / (double)_iNumberBarsToJudge);
        }

        [Description("Minimum size to be considered a directional bar")]
        [DisplayName("Minimum Bar Size")]
        [GridCategory("Options")]
        public IndicatorPriceUnit MinBarSize
        {
            get { return _puMinBarSize; }
            set { if (_puMinBarSize.Value > 0) _puMinBarSize = value; }
        }

        [Description("All or nothing, or percent")]
        [DisplayName("Mode")]
        [GridCategory("Options")]
        public EBDMode Mode
        {
            get { return _eMode; }
            set { _eMode = value; }
        }

        /// <summary>
        /// The furthest offset reached is StartBarsAgo plus the judged count, e.g. 2 + 3 = 5 bars.
        /// </summary>
        protected override int NumBarsForCalc
        {
            get { return _iNumberBarsToJudge + _iStartBarsAgo; }
        }

        [Description("The number of bars to examine")]
        [DisplayName("Number Bars")]
        [GridCategory("Options")]
        public int NumberBarsToJudge
        {
            get { return _iNumberBarsToJudge; }
            // Clamped to at least 1, which keeps the Percent division defined and makes sure at
            // least one bar is judged.
            set { _iNumberBarsToJudge = Math.Max(1, value); }
        }

        [Description("Number of bars to start ago")]
        [DisplayName("Start Bars Ago")]
        [GridCategory("Options")]
        public int StartBarsAgo
        {
            get { return _iStartBarsAgo; }
            // Negative values are raised to 0, so the newest judged bar is never later than the
            // iBarsAgo bar.
            set { _iStartBarsAgo = Math.Max(0, value); }
        }
    }
}
