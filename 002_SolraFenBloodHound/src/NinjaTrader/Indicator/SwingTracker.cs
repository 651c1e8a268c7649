using System;
using System.Collections.Generic;
using NinjaTrader.Data;

namespace NinjaTrader.Indicator
{
    /// <summary>
    /// A swing top or bottom: the bar and price of the extreme, the bar on which it became known
    /// and the bar from which a later extreme replaced it (int.MaxValue while it stands).
    /// </summary>
    internal sealed class SwingPoint
    {
        public SwingPoint(int iBar, double dPrice, bool bIsHigh, int iConfirmedBar)
        {
            Bar = iBar;
            Price = dPrice;
            IsHigh = bIsHigh;
            ConfirmedBar = iConfirmedBar;
            ReplacedBar = int.MaxValue;
        }

        public int Bar { get; private set; }
        public double Price { get; private set; }
        public bool IsHigh { get; private set; }
        public int ConfirmedBar { get; private set; }
        public int ReplacedBar { get; set; }

        /// <summary>
        /// True when the point was known on the bar and not yet replaced.
        /// </summary>
        public bool StandsOn(int iBar)
        {
            return ConfirmedBar <= iBar && ReplacedBar > iBar;
        }
    }

    /// <summary>
    /// Finds the swing tops and bottoms of a bar series, fed one bar at a time. A bar is a swing
    /// top when its high is above the highs of the Strength bars before it and not below the
    /// highs of the Strength bars after it, so it is known Strength bars later; bottoms likewise
    /// with the lows. Tops and bottoms alternate, each top at the highest high since the bottom
    /// before it and each bottom at the lowest low since the top before it: a top that follows a
    /// top replaces it when it is higher and is ignored otherwise, and when a bottom follows a
    /// top, the top first moves to a higher high between them, if any (bottoms likewise). Every
    /// point is kept with the bars it stood on, so the swings known on any past bar can be read
    /// back.
    /// </summary>
    internal sealed class SwingTracker
    {
        private readonly List<SwingPoint> _lstHistory = new List<SwingPoint>();
        private readonly int _iStrength;
        private int _iLastBar = -1;
        private SwingPoint _spBeforeLast;
        private SwingPoint _spLast;

        public SwingTracker(int iStrength)
        {
            _iStrength = Math.Max(1, iStrength);
        }

        /// <summary>
        /// The number of bars on each side of a swing point.
        /// </summary>
        public int Strength
        {
            get { return _iStrength; }
        }

        /// <summary>
        /// The newest standing point; null before the first.
        /// </summary>
        public SwingPoint Last
        {
            get { return _spLast; }
        }

        /// <summary>
        /// Takes in the bar iBar of the bars, all bars up to it being complete. A bar already
        /// taken in is ignored. True when the points changed.
        /// </summary>
        public bool OnBar(Bars bars, int iBar)
        {
            if (iBar <= _iLastBar)
                return false;
            _iLastBar = iBar;
            int iCandidate = iBar - _iStrength;
            if (iCandidate - _iStrength < 0)
                return false;

            bool bTop = IsTop(bars, iCandidate);
            bool bBottom = IsBottom(bars, iCandidate);
            // An outside bar that is both keeps the side that alternates with the last point.
            if (bTop && bBottom)
            {
                if (_spLast != null && _spLast.IsHigh)
                    bTop = false;
                else
                    bBottom = false;
            }
            if (bTop)
                return Add(bars, new SwingPoint(iCandidate, High(bars, iCandidate), true, iBar));
            if (bBottom)
                return Add(bars, new SwingPoint(iCandidate, Low(bars, iCandidate), false, iBar));
            return false;
        }

        /// <summary>
        /// The points standing on the bar, newest first, at most iMax of them.
        /// </summary>
        public List<SwingPoint> LastPoints(int iBar, int iMax)
        {
            var lstPoints = new List<SwingPoint>();
            for (int i = _lstHistory.Count - 1; i >= 0 && lstPoints.Count < iMax; i--)
            {
                if (_lstHistory[i].StandsOn(iBar))
                    lstPoints.Add(_lstHistory[i]);
            }
            return lstPoints;
        }

        private bool Add(Bars bars, SwingPoint spNew)
        {
            if (_spLast != null && _spLast.IsHigh == spNew.IsHigh)
            {
                bool bFurther = spNew.IsHigh ? spNew.Price > _spLast.Price : spNew.Price < _spLast.Price;
                if (!bFurther)
                    return false;
                Replace(ExtremeSince(bars, spNew, _spBeforeLast));
                return true;
            }
            if (_spLast != null)
            {
                // The last point moves to the extreme of its side before the new point.
                SwingPoint spMoved = ExtremeBefore(bars, _spLast, spNew);
                if (spMoved != _spLast)
                    Replace(spMoved);
                spNew = ExtremeSince(bars, spNew, _spLast);
            }
            _lstHistory.Add(spNew);
            _spBeforeLast = _spLast;
            _spLast = spNew;
            return true;
        }

        private void Replace(SwingPoint spNew)
        {
            _spLast.ReplacedBar = spNew.ConfirmedBar;
            _lstHistory.Add(spNew);
            _spLast = spNew;
        }

        /// <summary>
        /// The point moved to the extreme of its side on the bars after the last point and before
        /// spNext, if one lies further; the point itself otherwise.
        /// </summary>
        private static SwingPoint ExtremeBefore(Bars bars, SwingPoint sp, SwingPoint spNext)
        {
            return Extreme(bars, sp, sp.Bar + 1, spNext.Bar - 1, spNext.ConfirmedBar);
        }

        /// <summary>
        /// The new point moved to the extreme of its side on the bars after spAnchor (the point
        /// before it) and before it, if one lies further; the point itself otherwise.
        /// </summary>
        private static SwingPoint ExtremeSince(Bars bars, SwingPoint spNew, SwingPoint spAnchor)
        {
            if (spAnchor == null)
                return spNew;
            return Extreme(bars, spNew, spAnchor.Bar + 1, spNew.Bar - 1, spNew.ConfirmedBar);
        }

        private static SwingPoint Extreme(Bars bars, SwingPoint sp, int iFrom, int iTo, int iConfirmedBar)
        {
            int iExtreme = -1;
            double dExtreme = sp.Price;
            for (int i = iFrom; i <= iTo; i++)
            {
                double d = sp.IsHigh ? High(bars, i) : Low(bars, i);
                if (sp.IsHigh ? d > dExtreme : d < dExtreme)
                {
                    dExtreme = d;
                    iExtreme = i;
                }
            }
            return iExtreme < 0 ? sp : new SwingPoint(iExtreme, dExtreme, sp.IsHigh, iConfirmedBar);
        }

        private bool IsTop(Bars bars, int iBar)
        {
            double dHigh = High(bars, iBar);
            for (int k = 1; k <= _iStrength; k++)
            {
                if (High(bars, iBar - k) >= dHigh || High(bars, iBar + k) > dHigh)
                    return false;
            }
            return true;
        }

        private bool IsBottom(Bars bars, int iBar)
        {
            double dLow = Low(bars, iBar);
            for (int k = 1; k <= _iStrength; k++)
            {
                if (Low(bars, iBar - k) <= dLow || Low(bars, iBar + k) < dLow)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// The high of the bar; the higher of open and close for a bar that has no high.
        /// </summary>
        public static double High(Bars bars, int iBar)
        {
            IBar bar = bars.Get(iBar);
            Bar full = bar as Bar;
            return full != null ? full.High : Math.Max(bar.Open, bar.Close);
        }

        /// <summary>
        /// The low of the bar; the lower of open and close for a bar that has no low.
        /// </summary>
        public static double Low(Bars bars, int iBar)
        {
            IBar bar = bars.Get(iBar);
            Bar full = bar as Bar;
            return full != null ? full.Low : Math.Min(bar.Open, bar.Close);
        }
    }
}
