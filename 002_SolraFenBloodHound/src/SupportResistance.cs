/*
 * Scores the bar's close by its distance to the nearest support/resistance line. Candidate lines
 * come from up to three optional sources: the plots of a user-selected indicator, the nearest
 * multiple of a price interval, and one edge of a regression channel. NearestTargetLine picks the
 * closest candidate on the side set by the mode and trade direction, and returns 0 when there is
 * none. OnCalculateValue turns that distance into an output on a piecewise-linear ramp, or returns
 * a per-mode default. ModifyPropertyCollection hides settings that the current toggles make
 * irrelevant, and MemberwiseClone carries every setting into copies, so any new field must be
 * added there too.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Xml.Serialization;
using NinjaTrader.Cbi;
using NinjaTrader.Data;
using NinjaTrader.Indicator;
using NinjaTrader.Strategy;
using NinjaTrader.Utils;
using SolraFen.PlatformServices;
using SolraFen.Utils;
using SolraFen.Utils.Reflection;
using System.Linq;

namespace SolraFen.BloodHound
{
    [DisplayName("Support Resistance"), 
    Description("Evaluate how the closing price against a level of support and resistance (using an indicator values (plots) or regression channel). In Headwind mode, this ensures that there is at least your minimum distance, and in Tailwind mode ensures that you are as close as your minimum distance (for a bounce off the support/resistance line)"),
    ConfidenceSolverType(EConfidenceSolvers.SupportResistance)]
    public class SupportResistance : SelectableDataSolver
    {
        /// <summary>
        /// Builds a copy for the solver framework from the base copy, then sets each field of this
        /// class on it explicitly.
        /// </summary>
        protected override ConfidenceSolver MemberwiseClone(ConfidenceSolver s)
        {
            SupportResistance cs = base.MemberwiseClone(s) as SupportResistance;

            // Each IndicatorPriceUnit is replaced by the result of its Clone() rather than the
            // reference, so editing a distance on the copy cannot reach back into this instance
            // through a shared object.
            cs._puHWMinDistanceToNextLine = _puHWMinDistanceToNextLine.Clone() as IndicatorPriceUnit;
            cs._puHWIdealDistanceToNextLine = _puHWIdealDistanceToNextLine.Clone() as IndicatorPriceUnit;

            cs._puTWIdealDistanceToNextLine = _puTWIdealDistanceToNextLine.Clone() as IndicatorPriceUnit;
            cs._puTWMaxDistanceToNextLine = _puTWMaxDistanceToNextLine.Clone() as IndicatorPriceUnit;

            cs._puIgnoreIfWithinRange = _puIgnoreIfWithinRange.Clone() as IndicatorPriceUnit;

            cs._eMode = _eMode;

            cs._dOutputAtIdeal = _dOutputAtIdeal;
            cs._dOutputAtMin = _dOutputAtMin;
            cs._dOutputAtMax = _dOutputAtMax;
            cs._dOutputDefaultHeadwind = _dOutputDefaultHeadwind;
            cs._dOutputDefaultTailwind = _dOutputDefaultTailwind;

            cs._bUseChannel = _bUseChannel;
            cs._bUseIndicator = _bUseIndicator;
            cs._bMustAgreeWithSwingTrend = _bMustAgreeWithSwingTrend;
            cs.SwingSensitivity = SwingSensitivity;
            cs._iChannelPeriod = _iChannelPeriod;
            cs._dChannelWidth = _dChannelWidth;

            cs._bUsePricePointIntervals = _bUsePricePointIntervals;
            cs._dPricePointInterval = _dPricePointInterval;
            cs._bUsePricePointLowerLimit = _bUsePricePointLowerLimit;
            cs._bUsePricePointUpperLimit = _bUsePricePointUpperLimit;
            cs._dPricePointLowerLimit = _dPricePointLowerLimit;
            cs._dPricePointUpperLimit = _dPricePointUpperLimit;

            return cs;
        }
        /// <summary>
        /// Trims the property grid to match the current toggles; the toggles carry
        /// RefreshProperties.All, so the grid is rebuilt whenever one changes.
        /// </summary>
        protected override void ModifyPropertyCollection(PropertyDescriptorCollection col)
        {
            base.ModifyPropertyCollection(col);
            if(!_bUseChannel)
            {
                col.Remove(col.Find("ChannelPeriod", true));
                col.Remove(col.Find("ChannelWidth", true));
            }
            if(!_bUseIndicator)
            {
                // These names belong to the selectable-indicator settings of the base class; they
                // are only meaningful when the indicator is a line source.
                col.Remove("DataType");
                col.Remove("UserSelectedIndicator");
                col.Remove("IgnoreIfWithinRange");
                col.Remove("IndicatorDisplacement");
            }
            if (!_bUsePricePointIntervals)
            {
                col.Remove("PricePointInterval");
                col.Remove("PricePointUpperLimit");
                col.Remove("PricePointLowerLimit");
                col.Remove("UsePricePointLowerLimit");
                col.Remove("UsePricePointUpperLimit");
            }
            // The limit values can also be hidden on their own when their enabling checkbox is
            // off, even while intervals are in use.
            if (!_bUsePricePointUpperLimit)
            {
                col.Remove("PricePointUpperLimit");
            }
            if (!_bUsePricePointLowerLimit )
            {
                col.Remove("PricePointLowerLimit");
            }
            // ESRMode has only two values, so exactly one of these two blocks runs and hides the
            // settings of the other mode.
            if(_eMode != ESRMode.Headwind)
            {
                col.Remove("HWMinDist");
                col.Remove("HWIdealDist");
                col.Remove("OutputDefaultHeadwind");
                col.Remove("OutputAtMin");
                // OutputAtMax and OutputAtIdeal have display names with a {0} slot, and the
                // tailwind distance text is passed in for it; the headwind block below does the
                // same with the headwind distances.
                col.StringFormatProperty("OutputAtMax", TWMaxDist.ToString());
                col.StringFormatProperty("OutputAtIdeal", TWIdealDist.ToString());
            }
            if(_eMode != ESRMode.Tailwind)
            {
                col.Remove("TWMaxDist");
                col.Remove("TWIdealDist");
                col.Remove("OutputDefaultTailwind");
                col.Remove("OutputAtMax");
                col.Remove("MustAgreeWithSwingTrend");
                col.StringFormatProperty("OutputAtMin", HWMinDist.ToString());
                col.StringFormatProperty("OutputAtIdeal", HWIdealDist.ToString());
            }
        }

        /// <summary>
        /// Collects candidate lines and returns the nearest one on the relevant side of curPrice:
        /// above it for a headwind long or tailwind short, below it for a headwind short or
        /// tailwind long. It returns 0 when no candidate qualifies, so a real line at price 0 reads
        /// the same as no line.
        /// </summary>
        protected double NearestTargetLine(IIndicatorServices parent, Data data, MarketPosition direction, int iBarsAgo, double curPrice)
        {
            int j;
            List<double> targetLines = new List<double>();
            // Indicator values are kept only if they lie strictly on the relevant side of the
            // price; a plot exactly equal to curPrice is never a candidate.
            if (_bUseIndicator)
            {
                foreach (var dataSeries in Values(parent, data, direction))
                {
                    var testValue = dataSeries[iBarsAgo];
                    if ((_eMode == ESRMode.Headwind && ((direction == MarketPosition.Long && curPrice < testValue) || (direction == MarketPosition.Short && curPrice > testValue))) ||
                          (_eMode == ESRMode.Tailwind && ((direction == MarketPosition.Short && curPrice < testValue) || (direction == MarketPosition.Long && curPrice > testValue))))
                    {
                        targetLines.Add(testValue);
                    }
                }
                // The default range is 0, so the filter stays off unless set. Only the first
                // candidate lying strictly inside price ± range is dropped, and the scan then
                // stops.
                double range = _puIgnoreIfWithinRange.ValueInPoints(parent, BarsIndex, iBarsAgo);
                if (range > 0)
                {
                    for (int i = 0; i < targetLines.Count; i++)
                    {
                        if (curPrice < targetLines[i] + range && curPrice > targetLines[i] - range)
                        {
                            targetLines.RemoveAt(i);
                            break;
                        }
                    }
                }
            }
            // Adds one synthetic line at a multiple of the interval, rounded to the tick size.
            if (_bUsePricePointIntervals)
            {
                double testVal = 0;
                if (_eMode == ESRMode.Headwind)
                {
                    if (direction == MarketPosition.Long)
                    {
                        // Gives the next multiple strictly above the price. With price 90.3 and
                        // interval 0.5, upper is 90.8, 90.8 % 0.5 is 0.3, and the result is 90.5.
                        // At exactly 90.5, upper is 91.0 with remainder 0, so the result is 91.0.
                        double upper = curPrice + _dPricePointInterval;
                        testVal = Round2TickSize(parent, upper - ((upper) % (_dPricePointInterval)));
                    }
                    else
                    {
                        // Gives the multiple at or below the price. With price 90.3 and interval
                        // 0.5, lower is 89.8, 89.8 % 0.5 is 0.3, and the result is 90.0. At
                        // exactly 90.5 the remainder is 0 and the line sits on the price, which
                        // the at-or-below search still accepts.
                        double lower = curPrice - _dPricePointInterval;
                        testVal = Round2TickSize(parent, curPrice - ((lower) % (_dPricePointInterval)));
                    }
                }
                else //tailwind
                {
                    if (direction == MarketPosition.Long)
                    {
                        // Tailwind long bounces off the line below, so it uses the same formula as
                        // headwind short; the short branch mirrors headwind long.
                        double lower = curPrice - _dPricePointInterval;
                        testVal = Round2TickSize(parent, curPrice - ((lower) % (_dPricePointInterval)));
                    }
                    else
                    {
                        double upper = curPrice + _dPricePointInterval;
                        testVal = Round2TickSize(parent, upper - ((upper) % (_dPricePointInterval)));
                    }
                }
                // A rounded value of 0 is skipped because 0 already means "no line" to the caller.
                // Any other value still has to pass the optional lower and upper limits.
                if (testVal != 0)
                {
                    if (PricePointIntervalWithinLimits(testVal))
                        targetLines.Add(testVal);
                }
            }
            
            // Holds the answer; it stays 0 when no candidate is found.
            double smallestDistance = 0;
            if (direction == MarketPosition.Long && _eMode == ESRMode.Headwind || direction == MarketPosition.Short && _eMode == ESRMode.Tailwind)
            {
                if (_bUseChannel)
                {
                    // The channel edge is added without a side check; the comparisons below filter
                    // it like any other candidate.
                    targetLines.Add(RegChannel(parent).Upper[iBarsAgo]);
                }
                // The first loop seeds the result with the first candidate at or above the price.
                // If none exists, j ends at Count and the second loop does nothing. With price 100
                // and candidates [103, 101.5, 99], the seed is 103 and the minimum becomes 101.5.
                for (j = 0; j < targetLines.Count; ++j)
                {
                    if (targetLines[j] >= curPrice)
                    {
                        smallestDistance = targetLines[j];
                        break;
                    }
                }
                // Keeps the smallest candidate that is still at or above the price, which is the
                // line nearest overhead.
                for (int k = j + 1; k < targetLines.Count; ++k)
                {
                    if (targetLines[k] >= curPrice && targetLines[k] < smallestDistance)
                    {
                        smallestDistance = targetLines[k];
                    }
                }
            }
            else if (direction == MarketPosition.Short && _eMode == ESRMode.Headwind || direction == MarketPosition.Long && _eMode == ESRMode.Tailwind)
            {
                // Mirror of the upper case: it takes the lower channel edge, seeds with the first
                // candidate at or below the price, then keeps the largest such value, the line
                // nearest underneath.
                if (_bUseChannel)
                {
                    targetLines.Add(RegChannel(parent).Lower[iBarsAgo]);
                }
                for (j = 0; j < targetLines.Count; ++j)
                {
                    if (targetLines[j] <= curPrice)
                    {
                        smallestDistance = targetLines[j];
                        break;
                    }
                }
                for (int k = j + 1; k < targetLines.Count; ++k)
                {
                    if (targetLines[k] <= curPrice && targetLines[k] > smallestDistance)
                    {
                        smallestDistance = targetLines[k];
                    }
                }
            }
            return smallestDistance;
        }

        /// <summary>
        /// Measures the absolute distance from the close to the nearest line, in price points, and
        /// maps it onto the output settings for the active mode.
        /// </summary>
        protected override double OnCalculateValue(IIndicatorServices parent, object Data, MarketPosition direction, int iBarsIndex, int iBarsAgo, BarsPeriodBarsAgo barsago)
        {
            double closestLine =  NearestTargetLine(parent, (Data)Data, direction, iBarsAgo, Close(parent)[iBarsAgo]);
            // No line on the relevant side counts as a breakout and returns the mode's default
            // output.
            if(closestLine == 0)
                return _eMode == ESRMode.Headwind ? _dOutputDefaultHeadwind : _dOutputDefaultTailwind;

            double distance = Math.Abs(closestLine - Close(parent)[iBarsAgo]);
            if(_eMode == ESRMode.Headwind)
            {
                // The distances come from IndicatorPriceUnit settings (ticks, ATR multiples and so
                // on) and are turned into points for this bar before being compared with the price
                // distance.
                double outOfThisRange = _puHWMinDistanceToNextLine.ValueInPoints(parent, BarsIndex, iBarsAgo);
                double idealDist = _puHWIdealDistanceToNextLine.ValueInPoints(parent, BarsIndex, iBarsAgo);
                if(distance < outOfThisRange)
                    return _dOutputAtMin;
                // In headwind mode more room to the line scores higher: below the minimum returns
                // OutputAtMin, from minimum to ideal it ramps linearly, and beyond ideal it stays
                // at OutputAtIdeal.
                if(distance <= idealDist)
                {
                    // With tick 0.25 and the default 1 and 4 ticks, the minimum is 0.25 and the
                    // ideal is 1.0; a distance of 0.625 gives (0.375 / 0.75) = 0.5, which with
                    // outputs 0 and 1 returns 0.5.
                    double percent = Math.Min(1, (distance - outOfThisRange)/(idealDist - outOfThisRange));
                    return (_dOutputAtIdeal - _dOutputAtMin) * percent + _dOutputAtMin;
                }
                return _dOutputAtIdeal;
            }
            // Tailwind scores only when the swing check is off or SiSwings agrees with the trade
            // direction; a swing direction of -1 is read as short and any other value as long.
            if(_eMode == ESRMode.Tailwind && (!_bMustAgreeWithSwingTrend || (NinjaTraderIndicators.SiSwings(parent, ID, SwingSensitivity).SwingDirection[iBarsAgo] == -1 ? MarketPosition.Short : MarketPosition.Long) == direction))
            {
                double maxDistance = _puTWMaxDistanceToNextLine.ValueInPoints(parent, BarsIndex, iBarsAgo);
                double ideal = _puTWIdealDistanceToNextLine.ValueInPoints(parent, BarsIndex, iBarsAgo);
                // In tailwind mode nearness scores higher: beyond the maximum returns OutputAtMax,
                // from ideal to maximum the output falls linearly, and inside the ideal it stays
                // at OutputAtIdeal.
                if(distance > maxDistance)
                    return _dOutputAtMax;
                if(distance >= ideal)
                {
                    // Percent is 1 at the ideal distance and 0 at the maximum. With tick 1.0 and
                    // the default 0.3 and 1 ticks, a distance of 0.65 gives 1 − 0.35 / 0.7 = 0.5,
                    // so it returns halfway between OutputAtMax and OutputAtIdeal.
                    double percent = Math.Min(1, 1- ((distance - ideal)/(maxDistance - ideal)));
                    return (_dOutputAtIdeal - _dOutputAtMax) * percent + _dOutputAtMax;
                }
                return _dOutputAtIdeal;
            }

            // Reached when a tailwind swing check rejects the bar; the headwind block returns on
            // every path above.
            return _eMode == ESRMode.Headwind ? _dOutputDefaultHeadwind : _dOutputDefaultTailwind;
        }

        /// <summary>
        /// Both limits are inclusive, so a price equal to either limit passes. A limit is applied
        /// only when its checkbox is set, and the setters below keep both limits at or above 0.
        /// </summary>
        private bool PricePointIntervalWithinLimits(double price)
        {
            if (UsePricePointLowerLimit && price < PricePointLowerLimit)
                return false;
            if (UsePricePointUpperLimit)
                return price <= PricePointUpperLimit;
            return true;
        }

        /// <summary>
        /// Fetches the regression channel for the bound bars using this solver's ID, period and
        /// width; it is only called when the channel is in use.
        /// </summary>
        protected RegressionChannel RegChannel(IIndicatorServices parent)
        {
            return NinjaTraderIndicators.RegressionChannel(parent, ID, Bars(parent), _iChannelPeriod, _dChannelWidth);
        }

        [XmlIgnore, Browsable(false)]
        public override bool AllowMultiplePlots { get { return true; } }


        /// <summary>
        /// The setters clamp the period to at least 1 and the width to at least 0.
        /// </summary>
        [DisplayName("Period"), Description("Period of the channel"), GridCategory("Channel")]
        public int ChannelPeriod { get { return _iChannelPeriod; } set { _iChannelPeriod = Math.Max(1, value); } }

        [DisplayName("Width"), Description("Width of the channel"), GridCategory("Channel")]
        public double ChannelWidth { get { return _dChannelWidth; } set { _dChannelWidth = Math.Max(0, value); } }
        
        /// <summary>
        /// The leading \r characters do not show in the grid but sort ahead of printable
        /// characters, so they order the labels and categories within the grid.
        /// </summary>
        [DisplayName("Ideal Distance"), GridCategory("\rDistance Targets"), RefreshProperties(RefreshProperties.All),
        Description("The ideal distance to the next support/res line in headwind calculations")]
        public IndicatorPriceUnit HWIdealDist { get { return _puHWIdealDistanceToNextLine; } set { _puHWIdealDistanceToNextLine = value; } }

        [DisplayName("\rMinimum Distance"), GridCategory("\rDistance Targets"), RefreshProperties(RefreshProperties.All),
        Description("The minimum distance to the next support/res line in headwind calculations")]
        public IndicatorPriceUnit HWMinDist { get { return _puHWMinDistanceToNextLine; } set { _puHWMinDistanceToNextLine = value; } }

        [DisplayName("Ignore If Within Range"), GridCategory("\r\rIndicator"),
        Description("Ignore the support/resistance line if we are at the line already (within the specified range). 0 disables this feature.")]
        public IndicatorPriceUnit IgnoreIfWithinRange { get { return _puIgnoreIfWithinRange; } set { _puIgnoreIfWithinRange = value; } }

        [DisplayName("Must Agree with Swing Trend"), GridCategory("\r\r\rOptions"), 
        Description("The current price swing is in the direction of the trend - according to the SiSwing, useful for finding signals that are indeed moving away from the support/resistance line and not towards it.")]
        public bool MustAgreeWithSwingTrend { get { return _bMustAgreeWithSwingTrend; } set { _bMustAgreeWithSwingTrend = value; } }

        /// <summary>
        /// Reports how many bars must exist before a value can be computed: the larger of the
        /// channel period and the indicator's BarsRequired. It is 1 if indicator mode has no
        /// indicator chosen and 0 if neither source is on; with a channel period of 50 and an
        /// indicator needing 20 bars it reports 50.
        /// </summary>
        protected override int NumBarsForCalc
        {
            get
            {
                int periods = 0;
                int indic = 0;
                if (_bUseChannel)
                    periods = _iChannelPeriod;
                if (_bUseIndicator)
                    indic = UserSelectedIndicator.Indicator == null ? 1 : UserSelectedIndicator.Indicator.BarsRequired;
                return Math.Max(periods, indic);
            }
        }

        /// <summary>
        /// Shared by both modes as the top of the ramp; ModifyPropertyCollection fills its label
        /// with the active mode's ideal distance.
        /// </summary>
        [DisplayName("At {0} (Ideal Distance)"), GridCategory("\rOutput"),
        Description("Output of solver when we are at the ideal length from the support/resistance line. ")]
        public double OutputAtIdeal { get { return _dOutputAtIdeal; } set { _dOutputAtIdeal = value; } }

        [DisplayName("At {0} or More"), GridCategory("\rOutput"),
        Description("Output of the solver when we are as far as the maximum distance to a support/resistance line (tailwind calculation).")]
        public double OutputAtMax { get { return _dOutputAtMax; } set { _dOutputAtMax = value; } }

        [DisplayName("At {0} or Less"), GridCategory("\rOutput"),
        Description("Output of the solver when we are as close as the minimum distance to a support/resistance line (headwind calculation).")]
        public double OutputAtMin { get { return _dOutputAtMin; } set { _dOutputAtMin = value; } }

        [DisplayName("No Sup/Res (breakout)"), GridCategory("\rOutput"),
        Description("Default Value when there is no relevant support/resistance line in the way")]
        public double OutputDefaultHeadwind { get { return _dOutputDefaultHeadwind; } set { _dOutputDefaultHeadwind = value; } }

        [DisplayName("No Sup/Res (breakout)"), GridCategory("\rOutput"),
        Description("Default Value when there is no relevant support/resistance line behind you")]
        public double OutputDefaultTailwind { get { return _dOutputDefaultTailwind; } set { _dOutputDefaultTailwind = value; } }


        [DisplayName("\r\r\r\rInterval"), GridCategory("\r\rPrice Point Intervals"), RefreshProperties(RefreshProperties.All),
        Description("To set support and resistance areas to be at every half point, example: 90, 90.5, 91, 91.5, set the multiple to 0.5")]
        public double PricePointInterval { get { return _dPricePointInterval; } set { _dPricePointInterval = value; } }

        /// <summary>
        /// The description repeats the upper-limit wording, but this value is the lower bound
        /// checked in PricePointIntervalWithinLimits.
        /// </summary>
        [DisplayName("Lower Limit"), GridCategory("\r\rPrice Point Intervals"), Description("Specify an upper limit for the intervals")]
        public double PricePointLowerLimit { get { return _dPricePointLowerLimit; } set { _dPricePointLowerLimit = Math.Max(0, value); } }

        [DisplayName("\r\rUpper Limit"), GridCategory("\r\rPrice Point Intervals"), Description("Specify an upper limit for the intervals")]
        public double PricePointUpperLimit { get { return _dPricePointUpperLimit; } set { _dPricePointUpperLimit = Math.Max(0, value); } }
        
        [DisplayName("Mode"), GridCategory("\r\r\rOptions"), RefreshProperties(RefreshProperties.All), 
        Description("Select from treating sup/res lines as headwind (going into the line) or tailwind (bouncing away from the line)")]
        public ESRMode SupportResistanceMode { get { return _eMode; } set { _eMode = value; } }
        /// <summary>
        /// Tailwind scores a close near the line it bounces off; Headwind scores room before the
        /// line ahead.
        /// </summary>
        public enum ESRMode
        {
            Tailwind,
            Headwind
        }

        /// <summary>
        /// Read only when MustAgreeWithSwingTrend is on in tailwind mode, and passed straight to
        /// SiSwings.
        /// </summary>
        [DisplayName("Swing Sensitivity"), GridCategory("\r\r\rOptions"), Description("The SiSwing sensitivity setting for the Must Agree with Swing Trend setting.")]
        public int SwingSensitivity { get { return _iSwingSensitivity; } set { _iSwingSensitivity = value; } }

        [DisplayName("\rIdeal Distance"), GridCategory("\rDistance Targets"), RefreshProperties(RefreshProperties.All),
        Description("The ideal distance to the support/res line that the price is bouncing off of in tailwind calculations")]
        public IndicatorPriceUnit TWIdealDist { get { return _puTWIdealDistanceToNextLine; } set { _puTWIdealDistanceToNextLine = value; } }

        [DisplayName("Maximum Distance"), GridCategory("\rDistance Targets"), RefreshProperties(RefreshProperties.All),
        Description("The maximum distance to the next support/res line on tailwind calculations")]
        public IndicatorPriceUnit TWMaxDist { get { return _puTWMaxDistanceToNextLine; } set { _puTWMaxDistanceToNextLine = value; } }

        [DisplayName("Use Channel"), GridCategory("\r\r\rOptions"), RefreshProperties(RefreshProperties.All), 
        Description("Use the opposite edge of the channel as a support/resistance line")]
        public bool UseChannel { get { return _bUseChannel; } set { _bUseChannel = value; } }

        [DisplayName("Use Indicator"), GridCategory("\r\r\rOptions"), RefreshProperties(RefreshProperties.All), 
        Description("Use the selectable indicator as support/resistance line")]
        public bool UseIndicator { get { return _bUseIndicator; } set { _bUseIndicator = value; } }

        [DisplayName("Use Price Point Intervals"), GridCategory("\r\r\rOptions"), RefreshProperties(RefreshProperties.All), 
        Description("Use price multiples as support and resistance (ie: to set support and resistance areas to be at price points: 90, 90.5, 91, 91.5, set the multiple to 0.5)")]
        public bool UsePricePointIntervals { get { return _bUsePricePointIntervals; } set { _bUsePricePointIntervals = value; } }


        [DisplayName("\rSpecify Lower Limit"), GridCategory("\r\rPrice Point Intervals"), RefreshProperties(RefreshProperties.All),
        Description("Specify a lower limit for the intervals")]
        public bool UsePricePointLowerLimit { get { return _bUsePricePointLowerLimit; } set { _bUsePricePointLowerLimit = value; } }

        [DisplayName("\r\r\rSpecify Upper Limit"), GridCategory("\r\rPrice Point Intervals"), RefreshProperties(RefreshProperties.All),
        Description("Sepcify an upper limit for the intervals")]
        public bool UsePricePointUpperLimit { get { return _bUsePricePointUpperLimit; } set { _bUsePricePointUpperLimit = value; } }


        /// <summary>
        /// The swing check starts on, so tailwind mode filters by swing direction unless the user
        /// turns it off.
        /// </summary>
        private bool _bMustAgreeWithSwingTrend = true;
        private bool _bUseChannel;
        private bool _bUseIndicator;
        private bool _bUsePricePointIntervals;
        private bool _bUsePricePointLowerLimit;
        private bool _bUsePricePointUpperLimit;
        private double _dChannelWidth = 4;
        private double _dOutputAtIdeal = 1; 
        private double _dOutputAtMax;
        private double _dOutputAtMin;
        /// <summary>
        /// With no line ahead, headwind starts at full score 1, while tailwind with no line behind
        /// starts at 0.
        /// </summary>
        private double _dOutputDefaultHeadwind = 1;
        private double _dOutputDefaultTailwind;
        private double _dPricePointInterval = 1;
        private double _dPricePointLowerLimit;
        private double _dPricePointUpperLimit;
        /// <summary>
        /// A new solver starts in headwind mode, even though Tailwind is the enum's first value.
        /// </summary>
        private ESRMode _eMode = ESRMode.Headwind;
        private int _iChannelPeriod = 50;
        private int _iSwingSensitivity = 3;
        private IndicatorPriceUnit _puHWIdealDistanceToNextLine = new IndicatorPriceUnit(4, EMSIndicatorMeasureIn.Ticks);
        private IndicatorPriceUnit _puHWMinDistanceToNextLine = new IndicatorPriceUnit(1, EMSIndicatorMeasureIn.Ticks);
        /// <summary>
        /// A zero range leaves the ignore-if-within-range filter off until the user sets a positive
        /// value.
        /// </summary>
        private IndicatorPriceUnit _puIgnoreIfWithinRange = new IndicatorPriceUnit(0, EMSIndicatorMeasureIn.ATRMultiple);
        private IndicatorPriceUnit _puTWIdealDistanceToNextLine = new IndicatorPriceUnit(0.3, EMSIndicatorMeasureIn.Ticks);
        private IndicatorPriceUnit _puTWMaxDistanceToNextLine = new IndicatorPriceUnit(1, EMSIndicatorMeasureIn.Ticks);
    }
}
