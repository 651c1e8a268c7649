/*
 * Scores a trade direction by comparing two indicator series, A and B, on one bar.
 * OnCalculateValue takes A minus B and measures it against a small and a large threshold, both
 * converted to points, then picks or interpolates one of five configured outputs for Long or one
 * of five for Short. Differences inside the small band give the neutral output. Between small and
 * large, the output moves linearly from the small value to the large value, and beyond large it is
 * held at the large value. MemberwiseClone copies every setting into the copy made by the base
 * class, and ModifyPropertyCollection writes the current thresholds into the output labels.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;

using NinjaTrader.Cbi;
using NinjaTrader.Data;
using NinjaTrader.Indicator;
using NinjaTrader.Utils;

using SolraFen.PlatformServices;

using SolraFen.Indicators;
using SolraFen.Utils;

using SolraFen.Utils.Reflection;

namespace SolraFen.BloodHound
{
    /// <summary>
    /// Indicator comparison that allows you to compare two indicators
    /// and return a value based on that comparison.
    /// </summary>
    [ConfidenceSolverType(EConfidenceSolvers.IndicatorComparison)]
    [DisplayName("Indicator Comparison"), Description("Compare the values of two indicators against each other. Think of indicator A as like a fast moving indicator, and B the slow moving indicator. When A>B, the fast is above the slow, and A<B, the fast is below the slow.")]
    public class IndicatorComparison : DoubleSelectableDataSolver
    {
        /// <summary>
        /// Indicates different comparison measures against the two indicators (A and B)
        /// </summary>
        public enum ECIMode { Difference, Ratio };

        // these are used to return the values
        private double _dLongGreaterByLarge = 1;
        /// <summary>
        /// Defaults, with the unset fields at 0: a Long scores 1 when A is above B by at least the
        /// small amount and 0 otherwise, while a Short scores 1 when A is below B by at least the
        /// small amount and 0 otherwise.
        /// </summary>
        private double _dLongGreaterBySmall = 1;
        private double _dLongLessByLarge;
        private double _dLongLessBySmall;
        private double _dLongNeutral;
        private double _dShortGreaterByLarge;
        private double _dShortGreaterBySmall;
        private double _dShortLessByLarge = 1;
        private double _dShortLessBySmall = 1;
        private double _dShortNeutral;
        /// <summary>
        /// Only Difference is acted on in OnCalculateValue; with any other mode the result stays 0.
        /// </summary>
        private ECIMode _eMode;
        /// <summary>
        /// Both thresholds start at 0 in value units. With small and large both 0, any nonzero
        /// difference is divided by zero, giving an infinite fraction that Math.Min clamps to 1, so
        /// the large output is used; an exact zero difference is neutral.
        /// </summary>
        private IndicatorPriceUnit _puLargeAmount = new IndicatorPriceUnit(0, EMSIndicatorMeasureIn.Value);
        private IndicatorPriceUnit _puSmallAmount = new IndicatorPriceUnit(0, EMSIndicatorMeasureIn.Value);

        /// <summary>
        /// The base call must come first because it creates the object the fields are written to.
        /// The mode and the doubles are copied as values, while each price unit goes through
        /// Clone() instead of sharing this solver's reference.
        /// </summary>
        protected override ConfidenceSolver MemberwiseClone(ConfidenceSolver  s)
        {
            IndicatorComparison cs = base.MemberwiseClone(s) as IndicatorComparison;
            
            cs._eMode              = _eMode;
            cs._dLongGreaterBySmall = _dLongGreaterBySmall;
	        cs._dLongGreaterByLarge = _dLongGreaterByLarge;
	        cs._dLongNeutral       = _dLongNeutral;
            cs._dLongLessBySmall    = _dLongLessBySmall;
	        cs._dLongLessByLarge    = _dLongLessByLarge;
            cs._dShortGreaterBySmall = _dShortGreaterBySmall;
	        cs._dShortGreaterByLarge = _dShortGreaterByLarge;
	        cs._dShortNeutral        = _dShortNeutral;
            cs._dShortLessBySmall    = _dShortLessBySmall;
	        cs._dShortLessByLarge    = _dShortLessByLarge;

            cs._puSmallAmount      = _puSmallAmount.Clone() as IndicatorPriceUnit;
            cs._puLargeAmount      = _puLargeAmount.Clone() as IndicatorPriceUnit;

            return cs;
        }

        /// <summary>
        /// Runs the base changes first, then fills the {0} placeholder in each output's label.
        /// ByLarge outputs show LargeAmount and BySmall outputs show SmallAmount; for example, "(A
        /// &gt; B) By {0} or More" shows the large amount's text. RefreshProperties.All on both
        /// amounts makes the grid re-read its properties after an edit, so the labels can follow
        /// the new thresholds.
        /// </summary>
        protected override void ModifyPropertyCollection(PropertyDescriptorCollection col)
        {
            base.ModifyPropertyCollection(col);

            RenamablePropertyDescriptor.StringFormatProperty(col, "LongGreaterByLarge", LargeAmount.ToString());
            RenamablePropertyDescriptor.StringFormatProperty(col, "LongGreaterBySmall", SmallAmount.ToString());
            RenamablePropertyDescriptor.StringFormatProperty(col, "LongLessByLarge", LargeAmount.ToString());
            RenamablePropertyDescriptor.StringFormatProperty(col, "LongLessBySmall", SmallAmount.ToString());

            RenamablePropertyDescriptor.StringFormatProperty(col, "ShortGreaterByLarge", LargeAmount.ToString());
            RenamablePropertyDescriptor.StringFormatProperty(col, "ShortGreaterBySmall", SmallAmount.ToString());
            RenamablePropertyDescriptor.StringFormatProperty(col, "ShortLessByLarge", LargeAmount.ToString());
            RenamablePropertyDescriptor.StringFormatProperty(col, "ShortLessBySmall", SmallAmount.ToString());
        }

        /// <summary>
        /// Returns the score for the bar iBarsAgo back. It reads A and B at that same bar, converts
        /// both thresholds to points there, then checks the sign and size of A - B against the
        /// small amount for the requested direction. The result stays 0 for any direction other
        /// than Long or Short.
        /// </summary>
        protected override double OnCalculateValue(IIndicatorServices parent, object Data, NinjaTrader.Cbi.MarketPosition direction, int iBarsIndex, int iBarsAgo, BarsPeriodBarsAgo barsago) 
        {
            double dRet = 0;
    
	        if (_eMode == ECIMode.Difference)
	        {
               // Positive when A is above B. Value and Value2 read the two selected series; Data
               // has to be a Data2 state object for the cast to succeed.
               double dInternal = Value(parent, (Data2)Data, direction)[iBarsAgo] - Value2(parent, (Data2)Data, direction)[iBarsAgo];
               // Both thresholds are converted with the same bar offset as the difference, so all
               // three numbers are compared in points at that bar.
               double dSmallAmount = _puSmallAmount.ValueInPoints(parent, BarsIndex, iBarsAgo, false);
               double dLargeAmount = _puLargeAmount.ValueInPoints(parent, BarsIndex, iBarsAgo, false);
               double dPercent; // between 0 and 1 - used to interpolate

               // now we have our small amount and large amount - figure out the levels

               if (direction == NinjaTrader.Cbi.MarketPosition.Long)
               {
                   // The > 0 test keeps an exact zero difference out of this branch when the small
                   // amount is 0, so that case reaches neutral. Example: small 2, large 6 and A -
                   // B = 4 give (4 - 2) / (6 - 2) = 0.5, so with LongGreaterBySmall 0.2 and
                   // LongGreaterByLarge 1 the result is 0.6. A - B = 9 gives 1.75, which is
                   // clamped to 1 and returns 1.
                   if(dInternal > 0 && dInternal >= dSmallAmount)
                   {
                        // we're going to be above the "small" amount, so figure out our percentage
                        dPercent = Math.Min(1.0, (dInternal - dSmallAmount) / (dLargeAmount - dSmallAmount));
                        // at this point, dPercent is the percentage between small and large, restricted to 1 (100%) - we can now apply linear interpolation
                        dRet = (LongGreaterByLarge - LongGreaterBySmall) * dPercent + LongGreaterBySmall;
                   }
                   else if(dInternal < 0 && dInternal <= -dSmallAmount)
                   {
                        // we're going to be below the "small" amount, so figure out our percentage

                        // note, this could be a negative delta..
                        dPercent = Math.Min(1.0, (-dInternal - dSmallAmount) / (dLargeAmount - dSmallAmount));
                        
                       // at this point, dPercent is the percentage between small and large, restricted to 1 (100%) - we can now apply linear interpolation
                       dRet = (LongLessByLarge - LongLessBySmall) * dPercent + LongLessBySmall;
                   }
                   else
                   {
                       // now we're nuetral between the small amount
                       dRet = LongNeutral;
                   }
               }
               else if (direction == NinjaTrader.Cbi.MarketPosition.Short)
               {
                   // Uses the same band tests as the Long branch but reads the Short outputs; in
                   // both branches the size of A - B, not its sign, sets the interpolation
                   // fraction.
                   if (dInternal > 0 && dInternal >= dSmallAmount)
                   {
                       dPercent = Math.Min(1.0, (dInternal - dSmallAmount) / (dLargeAmount - dSmallAmount));
                       dRet = (ShortGreaterByLarge - ShortGreaterBySmall) * dPercent + ShortGreaterBySmall;
                   }
                   else if (dInternal < 0 && dInternal <= -dSmallAmount)
                   {
                       // Negating dInternal means a difference of -4 with small 2 and large 6 also
                       // gives a fraction of 0.5.
                       dPercent = Math.Min(1.0, (-dInternal - dSmallAmount) / (dLargeAmount - dSmallAmount));
                       dRet = (ShortLessByLarge - ShortLessBySmall) * dPercent + ShortLessBySmall;
                   }
                   else
                   {
                       dRet = ShortNeutral;
                   }
               }
	        }
	
	        return dRet;
        }

        #region Properties

        /// <summary>
        /// Threshold at or beyond which a difference gets the ByLarge output. It is expected to
        /// exceed SmallAmount, so that the interpolation fraction runs from 0 up to 1.
        /// </summary>
        [DisplayName("Large Amount")]
        [Description("What is considered a large difference for (A-B) or ratio for (A/B)")]
        [GridCategory("\rDifference: (A-B)")]
        [RefreshProperties(RefreshProperties.All)]
        public IndicatorPriceUnit LargeAmount
        {
            get { return _puLargeAmount; }
            set { _puLargeAmount = value; }
        }
        /// <summary>
        /// Leading \r characters sort labels earlier within an alphabetically sorted property grid,
        /// so more of them place a label higher; ModifyPropertyCollection fills the {0}
        /// placeholder.
        /// </summary>
        [DisplayName("\r\r\r\r(A > B) By {0} or More")]
        [Description("Value when indicator A > B by the Large amount or more.")]
        [GridCategory("Long Output")]
        public double LongGreaterByLarge
        {
            get { return _dLongGreaterByLarge; }
            set { _dLongGreaterByLarge = value; }
        }
        [DisplayName("\r\r\r(A > B) By {0}")]
        [Description("Value when indicator A > B by at least the Small amount.")]
        [GridCategory("Long Output")]
        public double LongGreaterBySmall
        {
            get { return _dLongGreaterBySmall; }
            set { _dLongGreaterBySmall = value; }
        }
        [DisplayName("(A < B) By {0} or More")]
        [Description("Value when indicator A < B by the Large amount or more.")]
        [GridCategory("Long Output")]
        public double LongLessByLarge
        {
            get { return _dLongLessByLarge; }
            set { _dLongLessByLarge = value; }
        }
        [DisplayName("\r(A < B) By {0}")]
        [Description("Value when indicator A < B by at least the Small amount.")]
        [GridCategory("Long Output")]
        public double LongLessBySmall
        {
            get { return _dLongLessBySmall; }
            set { _dLongLessBySmall = value; }
        }
        [DisplayName("\r\r(A - B) Neutral")]
        [Description("Value when the difference between Abs(A - B) is smaller than the smaller amount.")]
        [GridCategory("Long Output")]
        public double LongNeutral
        {
            get { return _dLongNeutral; }
            set { _dLongNeutral = value; }
        }
        /// <summary>
        /// Only the current bar of each series is read, so one bar is enough.
        /// </summary>
        protected override int NumBarsForCalc
        {
            get { return 1; }
        }
        [DisplayName("\r\r\r\r(A > B) By {0} or More")]
        [Description("Value when indicator A > B by the Large amount or more.")]
        [GridCategory("Short Output")]
        public double ShortGreaterByLarge
        {
            get { return _dShortGreaterByLarge; }
            set { _dShortGreaterByLarge = value; }
        }
        [DisplayName("\r\r\r(A > B) By {0}")]
        [Description("Value when indicator A > B by at least the Small amount.")]
        [GridCategory("Short Output")]
        public double ShortGreaterBySmall
        {
            get { return _dShortGreaterBySmall; }
            set { _dShortGreaterBySmall = value; }
        }
        [DisplayName("(A < B) By {0} or More")]
        [Description("Value when indicator A < B by the Large amount or more.")]
        [GridCategory("Short Output")]
        public double ShortLessByLarge
        {
            get { return _dShortLessByLarge; }
            set { _dShortLessByLarge = value; }
        }
        [DisplayName("\r(A < B) By {0}")]
        [Description("Value when indicator A < B by at least the Small amount.")]
        [GridCategory("Short Output")]
        public double ShortLessBySmall
        {
            get { return _dShortLessBySmall; }
            set { _dShortLessBySmall = value; }
        }
        [DisplayName("\r\r(A - B) Neutral")]
        [Description("Value when the difference between Abs(A - B) is smaller than the smaller amount.")]
        [GridCategory("Short Output")]
        public double ShortNeutral
        {
            get { return _dShortNeutral; }
            set { _dShortNeutral = value; }
        }
        /// <summary>
        /// Half-width of the neutral band: a difference whose size is below this gets the Neutral
        /// output. A difference of exactly this size gets the BySmall output, because the
        /// interpolation fraction is 0 there.
        /// </summary>
        [DisplayName("Small Amount")]
        [Description("What is considered a small difference for (A-B) or ratio for (A/B)")]
        [GridCategory("\rDifference: (A-B)")]
        [RefreshProperties(RefreshProperties.All)]
        public IndicatorPriceUnit SmallAmount
        {
            get { return _puSmallAmount; }
            set { _puSmallAmount = value; }
        }

        #endregion
    }
}
