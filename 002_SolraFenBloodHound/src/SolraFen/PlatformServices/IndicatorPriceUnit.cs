using System;
using System.ComponentModel;
using System.Globalization;
using NinjaTrader.Data;

namespace SolraFen.PlatformServices
{
    /// <summary>
    /// An amount given in ticks, as a plain value or as a multiple of the average true range,
    /// which ValueInPoints turns into price points for a bar. It is written to template files
    /// with its three properties and edited in the property grid as an expandable item.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class IndicatorPriceUnit : ICloneable
    {
        private const int DefaultATRPeriod = 14;

        private double _dValue;
        private EMSIndicatorMeasureIn _eMeasureIn = EMSIndicatorMeasureIn.Value;
        private int _iATRPeriod = DefaultATRPeriod;

        /// <summary>
        /// A plain value of 0.
        /// </summary>
        public IndicatorPriceUnit()
        {
        }

        /// <summary>
        /// A plain value.
        /// </summary>
        public IndicatorPriceUnit(double dValue)
            : this(dValue, EMSIndicatorMeasureIn.Value)
        {
        }

        public IndicatorPriceUnit(double dValue, EMSIndicatorMeasureIn eMeasureIn)
            : this(dValue, eMeasureIn, DefaultATRPeriod)
        {
        }

        /// <summary>
        /// iATRPeriod is the number of bars the average true range is taken over when the unit
        /// is ATRMultiple.
        /// </summary>
        public IndicatorPriceUnit(double dValue, EMSIndicatorMeasureIn eMeasureIn, int iATRPeriod)
        {
            _dValue = dValue;
            _eMeasureIn = eMeasureIn;
            ATRPeriod = iATRPeriod;
        }

        #region Properties

        [DisplayName("Value")]
        [Description("The amount, in the unit chosen.")]
        [NotifyParentProperty(true), RefreshProperties(RefreshProperties.All)]
        public double Value
        {
            get { return _dValue; }
            set { _dValue = value; }
        }

        [DisplayName("Measured In")]
        [Description("Ticks of the instrument, a plain value, or a multiple of the average true range.")]
        [NotifyParentProperty(true), RefreshProperties(RefreshProperties.All)]
        public EMSIndicatorMeasureIn MeasureIn
        {
            get { return _eMeasureIn; }
            set { _eMeasureIn = value; }
        }

        [DisplayName("ATR Period")]
        [Description("The number of bars the average true range is taken over.")]
        [NotifyParentProperty(true), RefreshProperties(RefreshProperties.All)]
        public int ATRPeriod
        {
            get { return _iATRPeriod; }
            set { _iATRPeriod = Math.Max(1, value); }
        }

        #endregion

        #region Methods

        public object Clone()
        {
            return MemberwiseClone();
        }

        /// <summary>
        /// The amount in price points on the bar barsAgo of the series barsIndex, rounded to the
        /// tick size where it comes from the average true range.
        /// </summary>
        public double ValueInPoints(IIndicatorServices parent, int iBarsIndex, int iBarsAgo)
        {
            return ValueInPoints(parent, iBarsIndex, iBarsAgo, true);
        }

        /// <summary>
        /// The amount in price points on the bar barsAgo of the series barsIndex: ticks times the
        /// tick size, a plain value as it is, or the multiple of the average true range of the
        /// ATRPeriod bars up to that bar (fewer on the first bars, 0 before any). Only an amount
        /// from the average true range is rounded to the tick size, and only when
        /// bRoundToTickSize is true; amounts in ticks keep their fractions.
        /// </summary>
        public double ValueInPoints(IIndicatorServices parent, int iBarsIndex, int iBarsAgo, bool bRoundToTickSize)
        {
            switch (_eMeasureIn)
            {
                case EMSIndicatorMeasureIn.Ticks:
                    return _dValue * parent.GetService<IInstrumentInfo>().GetTickSize(iBarsIndex);
                case EMSIndicatorMeasureIn.ATRMultiple:
                    double dPoints = _dValue * AverageTrueRange(parent.GetService<IBarData>(), iBarsIndex, iBarsAgo);
                    if (bRoundToTickSize)
                        dPoints = parent.GetService<IInstrumentInfo>().Round2TickSize(iBarsIndex, dPoints);
                    return dPoints;
                default:
                    return _dValue;
            }
        }

        /// <summary>
        /// The mean true range of up to ATRPeriod bars ending barsAgo. A bar's true range is its
        /// high to low, stretched to the previous close when that lies outside; the oldest bar
        /// of the series has no previous close.
        /// </summary>
        private double AverageTrueRange(IBarData barData, int iBarsIndex, int iBarsAgo)
        {
            IDataSeries highs = barData.Highs[iBarsIndex];
            IDataSeries lows = barData.Lows[iBarsIndex];
            IDataSeries closes = barData.Closes[iBarsIndex];
            int iAvailable = highs.Count - iBarsAgo;
            int iBars = Math.Min(_iATRPeriod, iAvailable);
            if (iBars <= 0)
                return 0;
            double dSum = 0;
            for (int i = iBarsAgo; i < iBarsAgo + iBars; i++)
            {
                double dHigh = highs[i];
                double dLow = lows[i];
                if (i + 1 < highs.Count)
                {
                    double dPreviousClose = closes[i + 1];
                    dHigh = Math.Max(dHigh, dPreviousClose);
                    dLow = Math.Min(dLow, dPreviousClose);
                }
                dSum += dHigh - dLow;
            }
            return dSum / iBars;
        }

        /// <summary>
        /// The amount with its unit, such as "4 Ticks", "1.5" or "2 x ATR(14)".
        /// </summary>
        public override string ToString()
        {
            string strValue = _dValue.ToString("G", CultureInfo.CurrentCulture);
            switch (_eMeasureIn)
            {
                case EMSIndicatorMeasureIn.Ticks:
                    return strValue + (_dValue == 1 ? " Tick" : " Ticks");
                case EMSIndicatorMeasureIn.ATRMultiple:
                    return strValue + " x ATR(" + _iATRPeriod + ")";
                default:
                    return strValue;
            }
        }

        #endregion
    }
}
