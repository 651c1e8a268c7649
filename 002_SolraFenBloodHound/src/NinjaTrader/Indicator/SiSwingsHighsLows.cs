using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Xml.Serialization;
using NinjaTrader.Data;
using NinjaTrader.Gui.Chart;

namespace NinjaTrader.Indicator
{
    /// <summary>
    /// Levels from the last NumberOfSwings swing tops and bottoms known on each bar (swings as
    /// in SiSwings, with Strength bars on each side). Each top or bottom gives a level moved
    /// PercentDistance percent of the swing that led to it back into that swing (0 is the
    /// extreme itself). The widest levels are the highest top and the lowest bottom, the
    /// tightest the lowest top and the highest bottom. A level holds no value until there is a
    /// top (bottom).
    /// </summary>
    [Description("The highest and lowest of the last swing tops and of the last swing bottoms: the widest and the tightest bounds the recent swings make.")]
    public class SiSwingsHighsLows : Indicator
    {
        private int _iNumberOfSwings = 3;
        private double _dPercentDistance;
        private int _iStrength = 3;
        private SwingTracker _tracker;

        protected override void Initialize()
        {
            Add(new Plot(Color.DarkGreen, PlotStyle.Line, "SwingTopsWidest"));
            Add(new Plot(Color.LimeGreen, PlotStyle.Line, "SwingTopsTightest"));
            Add(new Plot(Color.DarkRed, PlotStyle.Line, "SwingBottomsWidest"));
            Add(new Plot(Color.Salmon, PlotStyle.Line, "SwingBottomsTightest"));
            Overlay = true;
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

            // Tops and bottoms alternate, so 2N + 1 points hold N of each with the point before
            // each of them.
            List<SwingPoint> lstPoints = _tracker.LastPoints(CurrentBar, 2 * _iNumberOfSwings + 1);
            int iTops = 0, iBottoms = 0;
            double dTopsMax = double.MinValue, dTopsMin = double.MaxValue;
            double dBottomsMax = double.MinValue, dBottomsMin = double.MaxValue;
            for (int i = 0; i < lstPoints.Count; i++)
            {
                SwingPoint sp = lstPoints[i];
                SwingPoint spBefore = i + 1 < lstPoints.Count ? lstPoints[i + 1] : null;
                double dLevel = Level(sp, spBefore);
                if (sp.IsHigh && iTops < _iNumberOfSwings)
                {
                    iTops++;
                    dTopsMax = Math.Max(dTopsMax, dLevel);
                    dTopsMin = Math.Min(dTopsMin, dLevel);
                }
                else if (!sp.IsHigh && iBottoms < _iNumberOfSwings)
                {
                    iBottoms++;
                    dBottomsMax = Math.Max(dBottomsMax, dLevel);
                    dBottomsMin = Math.Min(dBottomsMin, dLevel);
                }
            }

            if (iTops > 0)
            {
                SwingTopsWidest[0] = dTopsMax;
                SwingTopsTightest[0] = dTopsMin;
            }
            if (iBottoms > 0)
            {
                SwingBottomsWidest[0] = dBottomsMin;
                SwingBottomsTightest[0] = dBottomsMax;
            }
        }

        /// <summary>
        /// The level of a swing point: moved PercentDistance percent of the swing from the point
        /// before back towards it; the point's price when there is no point before.
        /// </summary>
        private double Level(SwingPoint sp, SwingPoint spBefore)
        {
            if (spBefore == null || _dPercentDistance == 0)
                return sp.Price;
            return sp.Price + (spBefore.Price - sp.Price) * _dPercentDistance / 100.0;
        }

        #region Properties

        [Description("Number of swing tops and of swing bottoms back to consider.")]
        [GridCategory("Parameters")]
        public int NumberOfSwings
        {
            get { return _iNumberOfSwings; }
            set { _iNumberOfSwings = Math.Max(1, value); }
        }

        /// <summary>
        /// How far into its swing each level lies, in percent of the swing's length: 0 is the
        /// top or bottom itself, 50 half way back to the point before.
        /// </summary>
        [Description("The percent distance into the swing to use as the point: 0 is the top or bottom itself.")]
        [GridCategory("Parameters")]
        public double PercentDistance
        {
            get { return _dPercentDistance; }
            set { _dPercentDistance = value; }
        }

        /// <summary>
        /// The number of bars on each side of a swing point. Read when the indicator starts.
        /// </summary>
        [Description("The number of bars on each side of a swing top or bottom. The higher, the less sensitive to price fluctuations.")]
        [GridCategory("Parameters")]
        public int Strength
        {
            get { return _iStrength; }
            set { _iStrength = Math.Max(1, value); }
        }

        /// <summary>
        /// The highest of the last swing tops.
        /// </summary>
        [Browsable(false), XmlIgnore]
        public DataSeries SwingTopsWidest
        {
            get { return Values[0]; }
        }

        /// <summary>
        /// The lowest of the last swing tops.
        /// </summary>
        [Browsable(false), XmlIgnore]
        public DataSeries SwingTopsTightest
        {
            get { return Values[1]; }
        }

        /// <summary>
        /// The lowest of the last swing bottoms.
        /// </summary>
        [Browsable(false), XmlIgnore]
        public DataSeries SwingBottomsWidest
        {
            get { return Values[2]; }
        }

        /// <summary>
        /// The highest of the last swing bottoms.
        /// </summary>
        [Browsable(false), XmlIgnore]
        public DataSeries SwingBottomsTightest
        {
            get { return Values[3]; }
        }

        #endregion
    }
}
