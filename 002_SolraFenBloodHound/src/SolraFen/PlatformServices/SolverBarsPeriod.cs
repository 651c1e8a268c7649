using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using NinjaTrader.Data;

namespace SolraFen.PlatformServices
{
    /// <summary>
    /// A timeframe of a template: the settings of a bars series that the indicator adds for the
    /// solvers that run on it. Value holds the main number of each period type (the minutes of a
    /// minute period, the brick size of Renko, the line count of LineBreak, the reversal of Kagi,
    /// the box size of PointAndFigure) and Value2 the reversal of PointAndFigure; BoxSize,
    /// ReversalKagi and ReversalPointAndFigure are the same numbers under the names the property
    /// grid shows. Objects are compared by identity; SolverBarsPeriodComparer compares settings.
    /// </summary>
    [Serializable]
    [XmlInclude(typeof(DefaultPeriod))]
    public class SolverBarsPeriod : ICloneable, ICustomTypeDescriptor
    {
        private PeriodType _eID = PeriodType.Minute;
        private int _iValue;
        private int _iValue2;
        private PeriodType _eBasePeriodType = PeriodType.Minute;
        private int _iBasePeriodValue = 1;
        private ReversalType _eReversalType = ReversalType.Tick;
        private PointAndFigurePriceType _ePointAndFigurePriceType = PointAndFigurePriceType.Close;
        private MarketDataType _eMarketDataType = MarketDataType.Last;
        private string _strInstrument;
        private ETimeframeType _eTimeframeType = ETimeframeType.Untyped;
        private ECalculateOnBarCloseOverride _eCalculateOnBarClose = ECalculateOnBarCloseOverride.Strategy;
        private int _iBarsIndex;

        /// <summary>
        /// A 5 minute period.
        /// </summary>
        public SolverBarsPeriod()
        {
            SetDefaultValues();
        }

        #region Properties

        [GridCategory("Period"), DisplayName("\rType"), RefreshProperties(RefreshProperties.All)]
        [Description("The kind of bars.")]
        public PeriodType ID
        {
            get { return _eID; }
            set { _eID = value; }
        }

        [GridCategory("Period"), DisplayName("Value")]
        [Description("The size of each bar: ticks, contracts, range, seconds, minutes, days, weeks, months or years; the brick size for Renko, the line count for LineBreak.")]
        public int Value
        {
            get { return _iValue; }
            set { _iValue = value; }
        }

        /// <summary>
        /// The second number of the period: the reversal of PointAndFigure.
        /// </summary>
        [Browsable(false)]
        public int Value2
        {
            get { return _iValue2; }
            set { _iValue2 = value; }
        }

        [GridCategory("Period"), DisplayName("Box Size")]
        [Description("The box size of PointAndFigure bars, in ticks.")]
        [XmlIgnore]
        public int BoxSize
        {
            get { return _iValue; }
            set { _iValue = value; }
        }

        [GridCategory("Period"), DisplayName("Reversal")]
        [Description("The reversal of Kagi bars.")]
        [XmlIgnore]
        public int ReversalKagi
        {
            get { return _iValue; }
            set { _iValue = value; }
        }

        [GridCategory("Period"), DisplayName("Reversal")]
        [Description("The number of boxes that make a reversal of PointAndFigure bars.")]
        [XmlIgnore]
        public int ReversalPointAndFigure
        {
            get { return _iValue2; }
            set { _iValue2 = value; }
        }

        [GridCategory("Period"), DisplayName("Reversal Type")]
        [Description("Whether the Kagi reversal is in ticks or percent.")]
        public ReversalType ReversalType
        {
            get { return _eReversalType; }
            set { _eReversalType = value; }
        }

        [GridCategory("Period"), DisplayName("Price Type")]
        [Description("The prices PointAndFigure bars are built from.")]
        public PointAndFigurePriceType PointAndFigurePriceType
        {
            get { return _ePointAndFigurePriceType; }
            set { _ePointAndFigurePriceType = value; }
        }

        [GridCategory("Base Period"), DisplayName("\rType"), RefreshProperties(RefreshProperties.All)]
        [Description("The kind of bars LineBreak, Kagi and PointAndFigure bars are built from.")]
        public PeriodType BasePeriodType
        {
            get { return _eBasePeriodType; }
            set { _eBasePeriodType = value; }
        }

        [GridCategory("Base Period"), DisplayName("Value")]
        [Description("The size of the bars LineBreak, Kagi and PointAndFigure bars are built from.")]
        public int BasePeriodValue
        {
            get { return _iBasePeriodValue; }
            set { _iBasePeriodValue = value; }
        }

        [GridCategory("Data"), DisplayName("Market Data")]
        [Description("The prices the bars are built from.")]
        public MarketDataType MarketDataType
        {
            get { return _eMarketDataType; }
            set { _eMarketDataType = value; }
        }

        [GridCategory("Data"), DisplayName("Instrument")]
        [Description("The full name of the instrument; empty for the chart's instrument.")]
        public string Instrument
        {
            get { return _strInstrument; }
            set { _strInstrument = value; }
        }

        [GridCategory("Options"), DisplayName("Timeframe Type")]
        [Description("A typed timeframe can be replaced by a period the hosting strategy supplies.")]
        public ETimeframeType TimeframeType
        {
            get { return _eTimeframeType; }
            set { _eTimeframeType = value; }
        }

        [GridCategory("Options"), DisplayName("Calculate On Bar Close")]
        [Description("How the solvers on this timeframe set calculate-on-bar-close.")]
        public ECalculateOnBarCloseOverride CalculateOnBarClose
        {
            get { return _eCalculateOnBarClose; }
            set { _eCalculateOnBarClose = value; }
        }

        /// <summary>
        /// The index of the bars series added for this period, given while the indicator runs;
        /// 0 is the chart's own series.
        /// </summary>
        [Browsable(false), XmlIgnore]
        public int BarsIndex
        {
            get { return _iBarsIndex; }
            set { _iBarsIndex = value; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Sets the values to the defaults of the period type and base period type: used after
        /// either of them changes. The types, instrument, market data, timeframe type and
        /// calculate-on-bar-close override are kept.
        /// </summary>
        public void SetDefaultValues()
        {
            _iValue = GetDefaultValue(_eID);
            _iValue2 = _eID == PeriodType.PointAndFigure ? 3 : 0;
            if (UsesBasePeriod(_eID))
            {
                if (_eBasePeriodType >= PeriodType.Renko)
                    _eBasePeriodType = PeriodType.Minute;
                _iBasePeriodValue = GetDefaultValue(_eBasePeriodType);
            }
            else
            {
                _eBasePeriodType = PeriodType.Minute;
                _iBasePeriodValue = 1;
            }
            _eReversalType = ReversalType.Tick;
            _ePointAndFigurePriceType = PointAndFigurePriceType.Close;
        }

        /// <summary>
        /// A copy with the same settings and bars index.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }

        /// <summary>
        /// The platform's text for the period (such as "5 Min"), followed by the instrument, a
        /// market data type other than Last and the timeframe type when there are any.
        /// </summary>
        public override string ToString()
        {
            var period = new Period(_eID, _iValue)
            {
                Value2 = _iValue2,
                BasePeriodType = _eBasePeriodType,
                BasePeriodValue = _iBasePeriodValue,
                MarketDataType = _eMarketDataType,
                PointAndFigurePriceType = _ePointAndFigurePriceType,
                ReversalType = _eReversalType
            };
            string text = period.ToString();
            if (!string.IsNullOrEmpty(_strInstrument))
                text += " " + _strInstrument;
            if (_eMarketDataType != MarketDataType.Last)
                text += " " + _eMarketDataType;
            if (_eTimeframeType != ETimeframeType.Untyped)
                text += " [" + _eTimeframeType + "]";
            return text;
        }

        /// <summary>
        /// True for the period types built from bars of a base period.
        /// </summary>
        private static bool UsesBasePeriod(PeriodType type)
        {
            return type == PeriodType.LineBreak || type == PeriodType.Kagi || type == PeriodType.PointAndFigure;
        }

        private static int GetDefaultValue(PeriodType type)
        {
            switch (type)
            {
                case PeriodType.Tick: return 100;
                case PeriodType.Volume: return 1000;
                case PeriodType.Range: return 4;
                case PeriodType.Second: return 30;
                case PeriodType.Minute: return 5;
                case PeriodType.Renko: return 4;
                case PeriodType.LineBreak: return 3;
                case PeriodType.Kagi: return 2;
                default: return 1;
            }
        }

        /// <summary>
        /// True when the property applies to the period type, so the grid shows it.
        /// </summary>
        private bool IsShown(string name)
        {
            switch (name)
            {
                case "Value":
                    return _eID != PeriodType.Kagi && _eID != PeriodType.PointAndFigure;
                case "BoxSize":
                case "ReversalPointAndFigure":
                case "PointAndFigurePriceType":
                    return _eID == PeriodType.PointAndFigure;
                case "ReversalKagi":
                case "ReversalType":
                    return _eID == PeriodType.Kagi;
                case "BasePeriodType":
                case "BasePeriodValue":
                    return UsesBasePeriod(_eID);
                default:
                    return true;
            }
        }

        #endregion

        #region ICustomTypeDescriptor Members

        AttributeCollection ICustomTypeDescriptor.GetAttributes()
        {
            return TypeDescriptor.GetAttributes(this, true);
        }

        string ICustomTypeDescriptor.GetClassName()
        {
            return TypeDescriptor.GetClassName(this, true);
        }

        string ICustomTypeDescriptor.GetComponentName()
        {
            return TypeDescriptor.GetComponentName(this, true);
        }

        TypeConverter ICustomTypeDescriptor.GetConverter()
        {
            return TypeDescriptor.GetConverter(this, true);
        }

        EventDescriptor ICustomTypeDescriptor.GetDefaultEvent()
        {
            return TypeDescriptor.GetDefaultEvent(this, true);
        }

        PropertyDescriptor ICustomTypeDescriptor.GetDefaultProperty()
        {
            return TypeDescriptor.GetDefaultProperty(this, true);
        }

        object ICustomTypeDescriptor.GetEditor(Type editorBaseType)
        {
            return TypeDescriptor.GetEditor(this, editorBaseType, true);
        }

        EventDescriptorCollection ICustomTypeDescriptor.GetEvents()
        {
            return TypeDescriptor.GetEvents(this, true);
        }

        EventDescriptorCollection ICustomTypeDescriptor.GetEvents(Attribute[] attributes)
        {
            return TypeDescriptor.GetEvents(this, attributes, true);
        }

        PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties()
        {
            return ((ICustomTypeDescriptor)this).GetProperties(null);
        }

        /// <summary>
        /// Only the properties that apply to the period type.
        /// </summary>
        PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties(Attribute[] attributes)
        {
            var lstShown = new List<PropertyDescriptor>();
            foreach (PropertyDescriptor pd in TypeDescriptor.GetProperties(this, attributes, true))
            {
                if (IsShown(pd.Name))
                    lstShown.Add(pd);
            }
            return new PropertyDescriptorCollection(lstShown.ToArray());
        }

        object ICustomTypeDescriptor.GetPropertyOwner(PropertyDescriptor pd)
        {
            return this;
        }

        #endregion
    }
}
