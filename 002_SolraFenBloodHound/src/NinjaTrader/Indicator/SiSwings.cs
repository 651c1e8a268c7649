using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Xml.Serialization;
using NinjaTrader.Data;
using NinjaTrader.Gui.Chart;
using SolraFen.PlatformServices;

namespace NinjaTrader.Indicator
{
    /// <summary>
    /// Swing tops and bottoms of the bars, found with Strength bars on each side (see
    /// SwingTracker), the swings between them and the trend they make. Every value of a bar is
    /// what was known on that bar: a swing point shows Strength bars after its extreme.
    /// </summary>
    [Description("Swing tops and bottoms, the swings between them and the trend they make: higher highs and higher lows for up, lower highs and lower lows for down.")]
    public class SiSwings : Indicator
    {
        private IndicatorPriceUnit _puDoubleTopBottomStrength = new IndicatorPriceUnit();
        private double _dTickSize = 1;
        private int _iStrength = 3;
        private IntSeries _isOverallTrend;
        private IntSeries _isSwingDirection;
        private SwingTracker _tracker;

        protected override void Initialize()
        {
            Add(new Plot(Color.Green, PlotStyle.Line, "SwingHigh"));
            Add(new Plot(Color.Red, PlotStyle.Line, "SwingLow"));
            Overlay = true;
            _isOverallTrend = new IntSeries(this, MaximumBarsLookBack.Infinite);
            _isSwingDirection = new IntSeries(this, MaximumBarsLookBack.Infinite);
        }

        protected override void OnStartUp()
        {
            _tracker = new SwingTracker(_iStrength);
        }

        protected override void OnBarUpdate()
        {
            if (_tracker == null)
                _tracker = new SwingTracker(_iStrength);
            _tracker.OnBar(Bars, CurrentBar);

            SwingPoint spTop = null, spPreviousTop = null, spBottom = null, spPreviousBottom = null;
            List<SwingPoint> lstPoints = _tracker.LastPoints(CurrentBar, 4);
            foreach (SwingPoint sp in lstPoints)
            {
                if (sp.IsHigh)
                {
                    if (spTop == null)
                        spTop = sp;
                    else if (spPreviousTop == null)
                        spPreviousTop = sp;
                }
                else
                {
                    if (spBottom == null)
                        spBottom = sp;
                    else if (spPreviousBottom == null)
                        spPreviousBottom = sp;
                }
            }

            if (spTop != null)
                SwingHigh[0] = spTop.Price;
            if (spBottom != null)
                SwingLow[0] = spBottom.Price;

            int iTrend = 0;
            if (spPreviousTop != null && spPreviousBottom != null)
            {
                double dTolerance = DoubleTopBottomPoints();
                if (spTop.Price > spPreviousTop.Price + dTolerance && spBottom.Price > spPreviousBottom.Price + dTolerance)
                    iTrend = 1;
                else if (spTop.Price < spPreviousTop.Price - dTolerance && spBottom.Price < spPreviousBottom.Price - dTolerance)
                    iTrend = -1;
            }
            _isOverallTrend[0] = iTrend;
            _isSwingDirection[0] = lstPoints.Count == 0 ? 0 : lstPoints[0].IsHigh ? -1 : 1;
        }

        #region Methods

        /// <summary>
        /// The completed swings known on the bar barsAgo, newest first: count swings, after
        /// skipping the startAgo newest (0 starts with the newest). Fewer when there are not so
        /// many. The leg running from the last swing point is not a completed swing.
        /// </summary>
        public List<SwingLine> GetLastSwings(int barsAgo, int count, int startAgo)
        {
            Update();
            var lstSwings = new List<SwingLine>();
            int iBar = CurrentBar - barsAgo;
            startAgo = Math.Max(0, startAgo);
            if (_tracker == null || iBar < 0 || count <= 0)
                return lstSwings;
            List<SwingPoint> lstPoints = _tracker.LastPoints(iBar, startAgo + count + 1);
            for (int i = startAgo; i < startAgo + count && i + 1 < lstPoints.Count; i++)
            {
                SwingPoint spStart = lstPoints[i + 1];
                SwingPoint spEnd = lstPoints[i];
                lstSwings.Add(new SwingLine(spStart.Bar, spStart.Price, spEnd.Bar, spEnd.Price, _dTickSize));
            }
            return lstSwings;
        }

        /// <summary>
        /// How far apart two tops (or bottoms) may be and still count as a double top (bottom),
        /// in price points on the current bar.
        /// </summary>
        private double DoubleTopBottomPoints()
        {
            IndicatorPriceUnit pu = _puDoubleTopBottomStrength;
            if (pu == null)
                return 0;
            switch (pu.MeasureIn)
            {
                case EMSIndicatorMeasureIn.Ticks:
                    return pu.Value * _dTickSize;
                case EMSIndicatorMeasureIn.ATRMultiple:
                    double dPoints = pu.Value * AverageTrueRange(pu.ATRPeriod);
                    return _dTickSize > 0 ? Math.Round(dPoints / _dTickSize) * _dTickSize : dPoints;
                default:
                    return pu.Value;
            }
        }

        /// <summary>
        /// The mean true range of up to iPeriod bars ending on the current bar.
        /// </summary>
        private double AverageTrueRange(int iPeriod)
        {
            int iBars = Math.Min(Math.Max(1, iPeriod), CurrentBar + 1);
            double dSum = 0;
            for (int i = CurrentBar - iBars + 1; i <= CurrentBar; i++)
            {
                double dHigh = SwingTracker.High(Bars, i);
                double dLow = SwingTracker.Low(Bars, i);
                if (i > 0)
                {
                    double dPreviousClose = Bars.Get(i - 1).Close;
                    dHigh = Math.Max(dHigh, dPreviousClose);
                    dLow = Math.Min(dLow, dPreviousClose);
                }
                dSum += dHigh - dLow;
            }
            return dSum / iBars;
        }

        #endregion

        #region Properties

        /// <summary>
        /// The number of bars on each side of a swing point: 1 is very sensitive, higher values
        /// make fewer, larger swings. Read when the indicator starts.
        /// </summary>
        [Description("The number of bars on each side of a swing top or bottom. 1 is very sensitive; higher values make larger swings.")]
        [GridCategory("Parameters")]
        public int Strength
        {
            get { return _iStrength; }
            set { _iStrength = Math.Max(1, value); }
        }

        /// <summary>
        /// Two tops (or bottoms) this close in price are a double top (bottom): neither higher
        /// nor lower, so they make no trend. Null or 0 for exactly equal prices only.
        /// </summary>
        [Description("Maximum distance between two tops or bottoms for them to count as a double top or bottom.")]
        [GridCategory("Parameters")]
        public IndicatorPriceUnit DoubleTopBottomStrength
        {
            get { return _puDoubleTopBottomStrength; }
            set { _puDoubleTopBottomStrength = value; }
        }

        /// <summary>
        /// The tick size of the instrument, for TicksLength and amounts in ticks; 1 unless set.
        /// </summary>
        [Browsable(false), XmlIgnore]
        public double TickSize
        {
            get { return _dTickSize; }
            set { _dTickSize = value > 0 ? value : 1; }
        }

        /// <summary>
        /// The trend on each bar: 1 up (higher high and higher low), -1 down (lower high and
        /// lower low), 0 none.
        /// </summary>
        [Browsable(false), XmlIgnore]
        public IntSeries OverallTrend
        {
            get { return _isOverallTrend; }
        }

        /// <summary>
        /// The direction of the swing running on each bar: 1 up (from a bottom), -1 down (from a
        /// top), 0 before the first swing point.
        /// </summary>
        [Browsable(false), XmlIgnore]
        public IntSeries SwingDirection
        {
            get { return _isSwingDirection; }
        }

        /// <summary>
        /// The price of the last swing top known on each bar.
        /// </summary>
        [Browsable(false), XmlIgnore]
        public DataSeries SwingHigh
        {
            get { return Values[0]; }
        }

        /// <summary>
        /// The price of the last swing bottom known on each bar.
        /// </summary>
        [Browsable(false), XmlIgnore]
        public DataSeries SwingLow
        {
            get { return Values[1]; }
        }

        #endregion
    }
}
