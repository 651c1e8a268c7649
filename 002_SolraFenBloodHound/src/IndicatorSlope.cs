/*
 * Scores a trade direction from the slope of one selected data series. OnCreateStateData wraps the
 * base state in InSlopeData so that each state carries its own slope series. OnCalculateValue
 * writes the bar's slope into that series, storing either the LinRegSlope value directly or the
 * change over SlopePeriod bars divided by SlopePeriod. The slope's size is compared with MinSlope
 * and MaxSlope in points, and its sign with the requested direction, to choose among in-direction
 * outputs, against-direction outputs and a zero-slope output, interpolating linearly between the
 * At Min and At Max values. When LinRegSlope is selected, IndicatorFromDataType and
 * ValueFromDataType supply that indicator in place of the base series.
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
    /// Analyse the slope of an indicator.
    /// </summary>
    [ConfidenceSolverType(EConfidenceSolvers.IndicatorSlope)]
    [DisplayName("Indicator Slope"), Description("Analyse the slope of an indicator.")]
    public class IndicatorSlope : SelectableDataSolver
    {
        /// <summary>
        /// State object that OnCalculateValue receives as Data. It keeps the base state through the
        /// copy constructor and adds a series holding the computed slope for each bar.
        /// </summary>
        class InSlopeData : Data
        {
            public DataSeries Slope;

            public InSlopeData(Data orig, DataSeries slope) : base(orig)
            {
                Slope = slope;
            }
        }

        /// <summary>
        /// The SlopePeriod setter clamps this to at least 1, which keeps the slope division away
        /// from zero and makes the calculation look at least one bar back.
        /// </summary>
        private int _iSlopePeriod = 1;
        private IndicatorPriceUnit _puMaxSlope = new IndicatorPriceUnit();
        private IndicatorPriceUnit _puMinSlope = new IndicatorPriceUnit();

        // the different values to return
        private double _dValueAgainstDirectionAboveMax;
        /// <summary>
        /// Defaults: in the trade's direction, a slope from MinSlope up to MaxSlope in size scores
        /// from 0 at Min to 1 at Max, and 1 above Max. Every other case scores 0: slopes below Min,
        /// slopes against the direction, and a zero slope.
        /// </summary>
        private double _dValueAgainstDirectionAtMax;
        private double _dValueAgainstDirectionAtMin;
        private double _dValueAgainstDirectionLessThanMin;
        private double _dValueInDirectionAtMax = 1.0; // at max 
        private double _dValueInDirectionAtMin; // at min 
        private double _dValueInDirectionLessThanMin; // less than min
        private double _dValueInDirectionAboveMax = 1.0;
        private double _dValueSlopeZero;


        #region Events

        /// <summary>
        /// When the solver's DataType is LinRegSlope, the indicator is a LinRegSlope over this
        /// solver's bars using the parameters' LinRegChannelPeriod; any other type is left to the
        /// base class.
        /// </summary>
        protected override IndicatorBase IndicatorFromDataType(IIndicatorServices parent, MarketPosition direction, ESelectableData datatype, IndicatorParams p)
        {
            if (DataType == ESelectableData.LinRegSlope)
            {
                return NinjaTraderIndicators.LinRegSlope(parent, ID, Bars(parent), p.LinRegChannelPeriod);
            }

            return base.IndicatorFromDataType(parent, direction, datatype, p);
        }

        /// <summary>
        /// The base call first creates the copy. All settings are then copied onto it, with both
        /// slope thresholds cloned instead of shared; the InSlopeData state is not among these
        /// fields and comes from OnCreateStateData.
        /// </summary>
        protected override ConfidenceSolver MemberwiseClone(ConfidenceSolver s)
        {
            IndicatorSlope cs = base.MemberwiseClone(s) as IndicatorSlope;

            cs._iSlopePeriod = _iSlopePeriod;
            cs._puMinSlope = _puMinSlope.Clone() as IndicatorPriceUnit;
            cs._puMaxSlope = _puMaxSlope.Clone() as IndicatorPriceUnit;
            
            cs._dValueSlopeZero = _dValueSlopeZero;
            
            cs._dValueInDirectionLessThanMin = _dValueInDirectionLessThanMin;
            cs._dValueInDirectionAtMin = _dValueInDirectionAtMin;
            cs._dValueInDirectionAtMax = _dValueInDirectionAtMax;
            cs._dValueInDirectionAboveMax = _dValueInDirectionAboveMax;

            cs._dValueAgainstDirectionLessThanMin = _dValueAgainstDirectionLessThanMin;
            cs._dValueAgainstDirectionAtMin = _dValueAgainstDirectionAtMin;
            cs._dValueAgainstDirectionAtMax = _dValueAgainstDirectionAtMax;
            cs._dValueAgainstDirectionAboveMax = _dValueAgainstDirectionAboveMax;

            return cs;
        }

        /// <summary>
        /// In LinRegSlope mode, three channel properties are removed from the grid, because the
        /// LinRegSlope built in this class reads only LinRegChannelPeriod from the parameters. Each
        /// output label's {0} is then filled with MaxSlope for the Max outputs and MinSlope for the
        /// Min outputs.
        /// </summary>
        protected override void ModifyPropertyCollection(PropertyDescriptorCollection col)
        {
            base.ModifyPropertyCollection(col);

            if (DataType == ESelectableData.LinRegSlope)
            {
                PropertyDescriptorExtensions.Remove(col, "LinRegChannelWidthDev");
                PropertyDescriptorExtensions.Remove(col, "ShortLinRegChannel");
                PropertyDescriptorExtensions.Remove(col, "LongLinRegChannel");
            }

            RenamablePropertyDescriptor.StringFormatProperty(col, "ValueAgainstDirectionAboveMax", MaxSlope.ToString());
            RenamablePropertyDescriptor.StringFormatProperty(col, "ValueAgainstDirectionAtMax", MaxSlope.ToString());
            RenamablePropertyDescriptor.StringFormatProperty(col, "ValueAgainstDirectionAtMin", MinSlope.ToString());
            RenamablePropertyDescriptor.StringFormatProperty(col, "ValueAgainstDirectionLessThanMin", MinSlope.ToString());

            RenamablePropertyDescriptor.StringFormatProperty(col, "ValueInDirectionAboveMax", MaxSlope.ToString());
            RenamablePropertyDescriptor.StringFormatProperty(col, "ValueInDirectionAtMax", MaxSlope.ToString());
            RenamablePropertyDescriptor.StringFormatProperty(col, "ValueInDirectionAtMin", MinSlope.ToString());
            RenamablePropertyDescriptor.StringFormatProperty(col, "ValueInDirectionLessThanMin", MinSlope.ToString());
        }

        protected override Double OnCalculateValue(IIndicatorServices parent, Object Data, MarketPosition direction, int iBarsIndex, int iBarsAgo, BarsPeriodBarsAgo barsago)
        {
            // Data must be the InSlopeData made by OnCreateStateData; any other object makes the
            // as-cast yield null, and this line then throws.
            DataSeries dsSlope = (Data as InSlopeData).Slope;

            if (DataType == ESelectableData.LinRegSlope)
            {
                // LinRegSlope values are already slopes, so they are stored unchanged and
                // SlopePeriod plays no part.
                dsSlope.Set(iBarsAgo, Value(parent, (Data)Data, direction)[iBarsAgo]);
            }
            else
            {
                // Change per bar over SlopePeriod bars. With period 5, a value of 105 now and 100
                // five bars earlier gives (105 - 100) / 5 = 1. The line reads iBarsAgo +
                // SlopePeriod, which is why NumBarsForCalc returns SlopePeriod.
                dsSlope.Set(iBarsAgo, (Value(parent, (Data)Data, direction)[iBarsAgo] - Value(parent, (Data)Data, direction)[iBarsAgo + SlopePeriod]) / SlopePeriod);
            }

            double dMin = MinSlope.ValueInPoints(parent, BarsIndex, iBarsAgo, false);
            double dMax = MaxSlope.ValueInPoints(parent, BarsIndex, iBarsAgo, false);
            // Size and sign are handled separately: the thresholds test the size, while bLong and
            // bShort test whether the slope agrees with the trade direction.
            double dAbsolute = Math.Abs(dsSlope[iBarsAgo]);

            bool bLong = dsSlope[iBarsAgo] > 0.0;
            bool bShort = dsSlope[iBarsAgo] < 0.0;

            double dRet;

            // An exactly flat slope gets its own output for both directions, before any threshold
            // test.
            if (dsSlope[iBarsAgo] == 0.0)
            {
                dRet = _dValueSlopeZero;
            }
            else
            {
                // A rising slope for Long or a falling slope for Short counts as in direction.
                // Every other nonzero case takes the against branch, including any direction other
                // than Long or Short.
                if ((direction == MarketPosition.Long && bLong) || (direction == MarketPosition.Short && bShort)) // in direction
                {
                    // Both outer tests are strict, so a size equal to MinSlope or MaxSlope falls
                    // through to interpolation and yields exactly the At Min or At Max value.
                    if (dAbsolute < dMin) // less than min
                    {
                        dRet = _dValueInDirectionLessThanMin;
                    }
                    else if (dAbsolute > dMax) // above max
                    {
                        dRet = _dValueInDirectionAboveMax;
                    }
                    else
                    {
                        // Example: min 0.5, max 1.5 and slope 1 give (1 - 0.5) / (1.5 - 0.5) =
                        // 0.5, so with the defaults At Min 0 and At Max 1 the result is 0.5.
                        double dPercent = (dAbsolute - dMin) / (dMax - dMin);

                        dRet = (_dValueInDirectionAtMax - _dValueInDirectionAtMin) * dPercent + _dValueInDirectionAtMin;
                    }
                }
                else // otherwise, we assiume "against direction"
                {
                    if (dAbsolute < dMin) // less than min
                    {
                        dRet = _dValueAgainstDirectionLessThanMin;
                    }
                    else if (dAbsolute > dMax) // above max
                    {
                        dRet = _dValueAgainstDirectionAboveMax;
                    }
                    else
                    {
                        // Same interpolation as the in-direction case, but using the
                        // against-direction outputs.
                        double dPercent = (dAbsolute - dMin) / (dMax - dMin);

                        dRet = (_dValueAgainstDirectionAtMax - _dValueAgainstDirectionAtMin) * dPercent + _dValueAgainstDirectionAtMin;
                    }
                }
            }
            
            return dRet;
        }

        /// <summary>
        /// Builds the state object that OnCalculateValue later casts, wrapping the base state
        /// together with a fresh series from CreateDataSeries.
        /// </summary>
        protected override object OnCreateStateData(IIndicatorServices parent)
        {
            return new InSlopeData(base.OnCreateStateData(parent) as Data, CreateDataSeries(parent));
        }

        /// <summary>
        /// In LinRegSlope mode this returns the same LinRegSlope as IndicatorFromDataType, so the
        /// value read in OnCalculateValue is already the slope.
        /// </summary>
        protected override IDataSeries ValueFromDataType(IIndicatorServices parent, MarketPosition direction, ESelectableData datatype, IndicatorParams p)
        {
            if (DataType == ESelectableData.LinRegSlope)
            {
                return NinjaTraderIndicators.LinRegSlope(parent, ID, Bars(parent), p.LinRegChannelPeriod);
            }

            return base.ValueFromDataType(parent, direction, datatype, p);

        }

        #endregion

        #region Properties

        

        /// <summary>
        /// Size at which the interpolation reaches its At Max value, and above which the Greater
        /// Than Max outputs apply; OnCalculateValue converts it to points at each bar.
        /// </summary>
        [DisplayName("Maximum Slope")]
        [Description("Will evaluate to a 1 at this value or larger")]
        [GridCategory("\rParameters")]
        [RefreshProperties(RefreshProperties.All)]
        public IndicatorPriceUnit MaxSlope
        {
            get { return _puMaxSlope; }
            set { _puMaxSlope = value; }
        }

        /// <summary>
        /// Size below which the Less Than Min outputs apply. It is compared with the absolute
        /// slope, so it applies equally to rising and falling slopes.
        /// </summary>
        [DisplayName("Minimum Slope")]
        [Description("Slope has to be at least this value or larger")]
        [GridCategory("\rParameters")]
        [RefreshProperties(RefreshProperties.All)]
        public IndicatorPriceUnit MinSlope
        {
            get { return _puMinSlope; }
            set { _puMinSlope = value; }
        }
        
        /// <summary>
        /// The slope calculation reads the value SlopePeriod bars back from the current bar.
        /// </summary>
        protected override int NumBarsForCalc
        {
            get { return SlopePeriod; }
        }

        [DisplayName("\rSlope Period")]
        [Description("Number of bars to consider in the slope calculations.")]
        [GridCategory("\rParameters")]
        public int SlopePeriod
        {
            get { return _iSlopePeriod; }
            // Values below 1, including 0 and negatives, become 1.
            set { _iSlopePeriod = Math.Max(1, value); }
        }

        /// <summary>
        /// Leading \r characters order labels within a grid category, with more of them placing a
        /// label higher; ModifyPropertyCollection fills the {0} placeholder.
        /// </summary>
        [DisplayName("\r\r\r\rGreater Than {0} (Max)")]
        [Description("")]
        [GridCategory("Output - Against Direction")]
        public double ValueAgainstDirectionAboveMax
        {
            get { return _dValueAgainstDirectionAboveMax; }
            set { _dValueAgainstDirectionAboveMax = value; }
        }
        [DisplayName("\r\r\rAt {0} (Max)")]
        [Description("")]
        [GridCategory("Output - Against Direction")]
        public double ValueAgainstDirectionAtMax
        {
            get { return _dValueAgainstDirectionAtMax; }
            set { _dValueAgainstDirectionAtMax = value; }
        }
        [DisplayName("\r\rAt {0} (Min)")]
        [Description("")]
        [GridCategory("Output - Against Direction")]
        public double ValueAgainstDirectionAtMin
        {
            get { return _dValueAgainstDirectionAtMin; }
            set { _dValueAgainstDirectionAtMin = value; }
        }
        [DisplayName("\rLess Than {0} (Min)")]
        [Description("")]
        [GridCategory("Output - Against Direction")]
        public double ValueAgainstDirectionLessThanMin
        {
            get { return _dValueAgainstDirectionLessThanMin; }
            set { _dValueAgainstDirectionLessThanMin = value; }
        }

        [DisplayName("\r\r\r\rGreater Than {0} (Max)")]
        [Description("")]
        [GridCategory("Output - In Direction")]
        public double ValueInDirectionAboveMax
        {
            get { return _dValueInDirectionAboveMax; }
            set { _dValueInDirectionAboveMax = value; }
        }
        [DisplayName("\r\r\rAt {0} (Max)")]
        [Description("")]
        [GridCategory("Output - In Direction")]
        public double ValueInDirectionAtMax
        {
            get { return _dValueInDirectionAtMax; }
            set { _dValueInDirectionAtMax = value; }
        }
        [DisplayName("\r\rAt {0} (Min)")]
        [Description("")]
        [GridCategory("Output - In Direction")]
        public double ValueInDirectionAtMin
        {
            get { return _dValueInDirectionAtMin; }
            set { _dValueInDirectionAtMin = value; }
        }
        [DisplayName("\rLess Than {0} (Min)")]
        [Description("")]
        [GridCategory("Output - In Direction")]
        public double ValueInDirectionLessThanMin
        {
            get { return _dValueInDirectionLessThanMin; }
            set { _dValueInDirectionLessThanMin = value; }
        }

        /// <summary>
        /// Returned whenever the stored slope is exactly 0, for either direction.
        /// </summary>
        [DisplayName("Value At Slope Zero")]
        [Description("")]
        [GridCategory("Output")]
        public double ValueSlopeZero
        {
            get { return _dValueSlopeZero; }
            set { _dValueSlopeZero = value; }
        }

        #endregion
    }
}
