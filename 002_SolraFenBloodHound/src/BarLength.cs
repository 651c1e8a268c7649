/*
 * Maps the high-to-low range of recent bars onto a configurable output scale. OnCalculateValue
 * reduces the ranges of the last Period bars to the smallest, the average or the largest of them.
 * It converts the RangeMin and RangeMax price units to points. It returns BelowRangeMin at or
 * under the minimum, AboveRangeMax at or over the maximum, and a straight-line blend of the two in
 * between. ModifyPropertyCollection puts the current range limits into the output properties'
 * display names, and MemberwiseClone copies all settings onto another instance.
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
   
    [ConfidenceSolverType(EConfidenceSolvers.BarLength)]
    [Description("Calculate the ideal bar length. The solver evaluates to a number between Above Max and Below Min, depending where the bar length falls in the Range (Max and Min)")]
    [DisplayName("Bar Length")]
    public class BarLength : ConfidenceSolver
    {
        public enum EBarLengthEvalMode
        {
            Smallest,
            Average,
            Largest,
        }

        private EBarLengthEvalMode _eMode = EBarLengthEvalMode.Average;
        private int         _iPeriod = 1;
        /// <summary>
        /// These are the output values at the two ends of the scale; nothing orders them, so if
        /// AboveRangeMax is set below BelowRangeMin the result falls as the bar grows.
        /// </summary>
        private double      _dAboveRangeMax = 1.0;
        private double      _dBelowRangeMin = 0.0;
        private IndicatorPriceUnit _puRangeMax = new IndicatorPriceUnit(1.0);
        private IndicatorPriceUnit _puRangeMin = new IndicatorPriceUnit(0.0);

        public BarLength()
        {
            Name        = "Bar Length";
            Description = "Analyzing bar length";
        }

        /// <summary>
        /// Copies settings onto the given instance, which must be a BarLength; both price units are
        /// cloned so the copies can be edited independently.
        /// </summary>
        protected override ConfidenceSolver MemberwiseClone(ConfidenceSolver s)
        {
            var p = s as BarLength;
            p._dAboveRangeMax = _dAboveRangeMax;
            p._dBelowRangeMin = _dBelowRangeMin;
            p._eMode = _eMode;
            p._iPeriod = _iPeriod;
            p._puRangeMax = _puRangeMax.Clone() as IndicatorPriceUnit;
            p._puRangeMin = _puRangeMin.Clone() as IndicatorPriceUnit;
            return p;
        }

        /// <summary>
        /// Passes the current RangeMax and RangeMin text to the AboveRangeMax and BelowRangeMin
        /// descriptors so their {0} display names can show the limits; RefreshProperties.All on
        /// those two properties lets the grid re-read the labels after an edit.
        /// </summary>
        protected override void ModifyPropertyCollection(PropertyDescriptorCollection col)
        {
            base.ModifyPropertyCollection(col);
            RenamablePropertyDescriptor.StringFormatProperty(col, "AboveRangeMax", RangeMax.ToString());
            RenamablePropertyDescriptor.StringFormatProperty(col, "BelowRangeMin", RangeMin.ToString());
        }

        protected override double OnCalculateValue(IIndicatorServices parent, object Data, MarketPosition direction, int iBarsIndex, int iBarsAgo, BarsPeriodBarsAgo barsago)
        {
            // The bar at iBarsAgo seeds the result, so with Period 1 the loop does not run and
            // only that bar is measured.
            double dBarSize = High(parent)[iBarsAgo] - Low(parent)[iBarsAgo];
            // establish the range
            for(int i = 1; i < _iPeriod; ++i)
            {
                double dCurr = High(parent)[iBarsAgo+i] - Low(parent)[iBarsAgo+i];
                switch(_eMode)
                {
                    case EBarLengthEvalMode.Smallest: dBarSize = Math.Min(dCurr, dBarSize); break;
                    // Average mode sums here and divides once after the loop; e.g. ranges 4, 2 and
                    // 6 over Period 3 give 12 / 3 = 4.
                    case EBarLengthEvalMode.Average:  dBarSize += dCurr;                    break;
                    case EBarLengthEvalMode.Largest:  dBarSize = Math.Max(dCurr, dBarSize); break;
                }
            }
            // Period is never below 1, so this division is defined.
            if(_eMode == EBarLengthEvalMode.Average)
            {
                dBarSize /= _iPeriod;
            }
            // now get where the range falls in
            double dRangeMin = _puRangeMin.ValueInPoints(parent, BarsIndex, iBarsAgo);
            double dRangeMax = _puRangeMax.ValueInPoints(parent, BarsIndex, iBarsAgo);
            
            double dResult;
            // Example: Min 2 and Max 6 points with outputs 0 and 1; a size of 1 gives 0, a size of
            // 7 gives 1, and a size of 3 falls through to the interpolation.
            if(dBarSize <= dRangeMin) dResult = _dBelowRangeMin;
            else if(dBarSize >= dRangeMax) dResult = _dAboveRangeMax;
            else
            {
                double dRange = dRangeMax - dRangeMin;
                if(dRange == 0)
                    dResult = _dAboveRangeMax;
                else
                {
                    // Continuing the example: (3 - 2) / 4 = 0.25 of the range, scaled to 0.25 * (1
                    // - 0) + 0 = 0.25.
                    double dPercentOfRange = (dBarSize - dRangeMin) / dRange;
                    dResult = (dPercentOfRange * (_dAboveRangeMax - _dBelowRangeMin)) + _dBelowRangeMin;
                }
            }
            return dResult;
        }
        [DisplayName("At or Above {0} (Max)")]
        [Description("Value generated when range is above the max")]
        [GridCategory("Output")]
        public double AboveRangeMax
        {
            get { return _dAboveRangeMax; }
            set { _dAboveRangeMax = value; }
        }
        [DisplayName("At or Below {0} (Min)")]
        [Description("Value generated when range is below the min")]
        [GridCategory("Output")]
        public double BelowRangeMin
        {
            get { return _dBelowRangeMin; }
            set { _dBelowRangeMin = value; }
        }
        [Description("Examine the average, min or max range")]
        [DisplayName("Mode")]
        [GridCategory("Period")]
        public EBarLengthEvalMode Mode
        {
            get { return _eMode; }
            set { _eMode = value; }
        }
        /// <summary>
        /// Reports the Period as the number of bars the calculation reads, counting back from
        /// iBarsAgo.
        /// </summary>
        protected override int NumBarsForCalc
        {
            get { return _iPeriod; }
        }
        [DisplayName("Period")]
        [Description("The number of bars to examine, 0 is the current bar.")]
        [GridCategory("Period")]
        public int Period
        {
            get { return _iPeriod; }
            // Values under 1 are raised to 1, so the iBarsAgo bar is always measured and the
            // Average division never divides by zero.
            set { _iPeriod = Math.Max(1, value); }
        }
        [Description("The maximum range of the last period bars")]
        [DisplayName("Max")]
        [GridCategory("\rRange")]
        [RefreshProperties(RefreshProperties.All)]
        public IndicatorPriceUnit RangeMax
        {
            get { return _puRangeMax; }
            set { _puRangeMax = value; }
        }
        [Description("The minimum range of the last period bars")]
        [DisplayName("Min")]
        [GridCategory("\rRange")]
        [RefreshProperties(RefreshProperties.All)]
        public IndicatorPriceUnit RangeMin
        {
            get { return _puRangeMin; }
            set { _puRangeMin = value; }
        }
    }
}
