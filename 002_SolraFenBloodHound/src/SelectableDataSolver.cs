/*
 * Supplies a solver with the data series it evaluates, chosen by the user as a constant, closes,
 * volume, a user-selected indicator, a swing series or a regression-channel line. Every setting
 * except the data type is stored in one IndicatorParams object, and the grid properties read and
 * write it. Per-state Data objects cache one series and one series array for each direction.
 * OnCreateStateData seeds those caches with special series, and Value and Values fill any that are
 * still empty on first use. OnBeforeCalculateValue and OnAfterCalculateValue bracket each
 * calculation to shift, then restore, the main-bar offset of historically accurate wrappers.
 */
#region Namespaces

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Design;
using NinjaTrader.Data;
using NinjaTrader.Cbi;
using NinjaTrader.Gui.Chart;
using NinjaTrader.Gui;
using NinjaTrader.Utils;
using SolraFen.Indicators;
using System.Xml.Serialization;
using SolraFen.PlatformServices;
using NinjaTrader.Indicator;
using SolraFen.BloodHound.PlatformServices;

#endregion

namespace SolraFen.BloodHound
{
    /// <summary>
    /// A base class for data solvers that require a dataseries of any type to operate on.
    /// </summary>
    public abstract class SelectableDataSolver : ConfidenceSolver, IUserSelectedIndicatorContainer
    {
        /// <summary>
        /// A helper class for generating absolute value data series for predicates.
        /// </summary>
        public class AbsoluteValueDataSeries : IDataSeries
        {
            #region Fields
            /// <summary>
            /// Backing store for the constant that every index of this series returns.
            /// </summary>
            private double m_dAbsoluteValue;
            #endregion

            #region Constructor

            /// <summary>
            /// Builds a series that holds the same value at every bar. For example, new
            /// AbsoluteValueDataSeries(50) gives 50 for this[0] and for this[7].
            /// </summary>
            public AbsoluteValueDataSeries(double dAbsVal) { AbsoluteValue = dAbsVal; }
            #endregion

            #region Properties

            public double AbsoluteValue
            {
                get { return m_dAbsoluteValue; }
                set { m_dAbsoluteValue = value; }
            }

            #endregion

            #region IDataSeries Members

            /// <summary>
            /// Two constant series are equal only when both are AbsoluteValueDataSeries and their
            /// values are equal with exact double comparison. Any other series type compares as
            /// different.
            /// </summary>
            public bool Compare(IDataSeries dsCompare) 
            {
                if (dsCompare is AbsoluteValueDataSeries)
                {
                    AbsoluteValueDataSeries d = (AbsoluteValueDataSeries)dsCompare;
                    return (d.AbsoluteValue == AbsoluteValue);
                }
                else
                    return false;
            }

            /// <summary>
            /// Fixed large count, so that any bars-back range a caller checks falls inside this
            /// series, whatever the chart length.
            /// </summary>
            public int Count
            {
                get { return 1000000; }
            }

            /// <summary>
            /// A constant exists at every bar, so no index is rejected.
            /// </summary>
            public bool IsValidPlot(int barIdx) { return true; }

            /// <summary>
            /// Ignores barsAgo entirely. This is what makes the series behave as a flat line.
            /// </summary>
            public double this[int barsAgo]
            {
                get { return AbsoluteValue; }
            }

            #endregion
        }


        /// <summary>
        /// A series of closes.
        /// </summary>
        public class ClosingValueDataSeries : IDataSeries
        {
            #region Fields
            /// <summary>
            /// Bar data and indicator state are both fetched once from the services in the
            /// constructor and reused by every read.
            /// </summary>
            private IBarData _BarData;
            private IIndicatorState _IndState;
            #endregion

            #region Constructor

            /// <summary>
            /// Binds the series to the close array at iBarIndex, which is one of the chart's bar
            /// series. The services must provide IIndicatorState and IBarData, because every member
            /// below dereferences them.
            /// </summary>
            public ClosingValueDataSeries(IIndicatorServices parent, int iBarIndex)
            {
                BarIndex = iBarIndex;
                _IndState = parent.GetService<IIndicatorState>();
                _BarData = parent.GetService<IBarData>();
            }
            #endregion

            #region Properties
            /// <summary>
            /// Index into the Closes collection. It is set only by the constructor and is the sole
            /// identity used by Compare.
            /// </summary>
            public int BarIndex { get; private set; }
            #endregion

            #region IDataSeries Members

            /// <summary>
            /// Two closing series match when they read the same bar series index, even if they were
            /// built from different services.
            /// </summary>
            public bool Compare(IDataSeries dsCompare)
            {
                if (dsCompare is ClosingValueDataSeries)
                {
                    ClosingValueDataSeries d = (ClosingValueDataSeries)dsCompare;
                    return (d.BarIndex == BarIndex);
                }
                else
                    return false;
            }

            /// <summary>
            /// Count and plot validity come from the bound bar series, not from the main chart.
            /// </summary>
            public int Count
            {
                get { return _BarData.Closes[BarIndex].Count; }
            }

            /// <summary>
            /// Delegates plot validity to the close series at BarIndex for the same bar index.
            /// </summary>
            public bool IsValidPlot(int barIdx)
            {
                return _BarData.Closes[BarIndex].IsValidPlot(barIdx);
            }

            public double this[int barsAgo]
            {
                get
                {

                    //this is kinda weird, but if this indicator is historical
                    //and the bar index is 0 (main chart) AND barsAgo == 0, get the latest bar.
                    //this should solve many issues about bar history.
                    if (_IndState.Historical
                        && _BarData.Closes[0].Count > 0
                        && barsAgo == 0)
                    {
                        // In this branch the main series (index 0) is read even when BarIndex
                        // points elsewhere. Any other case, such as barsAgo 1 or a live run, reads
                        // Closes[BarIndex][barsAgo].
                        return _BarData.Closes[0][0];
                    }
                    else
                        return _BarData.Closes[BarIndex][barsAgo];
                }
            }

            #endregion
        }

        #region Fields
        /// <summary>
        /// Defaults to a user-selected indicator. This value drives which series is built and which
        /// properties stay visible.
        /// </summary>
        private ESelectableData _eDataType = ESelectableData.UserIndicator;
        /// <summary>
        /// Shared holder for every setting below. MemberwiseClone replaces it with _params.Clone()
        /// instead of sharing the reference, and Dispose releases it.
        /// </summary>
        private IndicatorParams _params = new IndicatorParams();
        #endregion

        #region Properties

        //Description: Absolute value
        [Description("Absolute value")]
        [GridCategory("\r\rIndicator"), DisplayName("Absolute Value")]
        public double AbsoluteVal
        {
            // Every grid property here uses the same category string, so the grid groups them
            // together. Each property only forwards to _params.
            get { return _params.AbsoluteVal; }
            set { _params.AbsoluteVal = value; }
        }


        /// <summary>
        /// True to allow the double plot of these user selected indicators.
        /// </summary>
        [XmlIgnore, Browsable(false)]
        public virtual bool AllowMultiplePlots
        {
            // Returning false keeps the special-series path in SpecialDataSeriesFromDataType
            // available. A derived solver that returns true always falls back to the lazy series
            // from ValueFromDataType.
            get { return false; }
        }

        /// <summary>
        /// RefreshProperties.All makes the grid reload every property after the type changes, so
        /// the filtering in ModifyPropertyCollection can show the settings that belong to the new
        /// type.
        /// </summary>
        [Description("Choose which type of data to analyze."),
            DisplayName("\r\rType"),
            GridCategory("\r\rIndicator"),
            RefreshProperties(RefreshProperties.All)]
        public ESelectableData DataType
        {
            // The only setting not kept in _params, which is why MemberwiseClone copies it
            // separately.
            get { return _eDataType; }
            set { _eDataType = value; }
        }


        /// <summary>
        /// Displacement for the indicator, for example if you want to examine the indicator value of 2 bars ago,
        /// set this to 2.
        /// </summary>
        [GridCategory("\r\rIndicator"), DisplayName("Displacement")]
        [Description("Displacement for the indicator, for example if you want to examine the indicator value of 2 bars ago, set this to 2.")]
        public int IndicatorDisplacement
        {
            // A value above zero routes non-bool, non-int indicator output through a displacer,
            // and bool and int series receive it through their wrappers. On secondary bars, any
            // nonzero value also disables the special series.
            get { return _params.IndicatorDisplacement; }
            set { _params.IndicatorDisplacement = value; }
        }

        //Description: Linear regression channel period
        [Description("Linear regression channel period")]
        [GridCategory("\r\rIndicator"), DisplayName("\rRegression Period")]
        public int LinRegChannelPeriod
        {
            // Both regression values are passed to the RegressionChannel factory only when
            // DataType is LinReg.
            get { return _params.LinRegChannelPeriod; }
            set { _params.LinRegChannelPeriod = value; }
        }

        //Description: Width of the linear regression channel in standard deviations from the center regression line.
        [Description("Width of the linear regression channel in standard deviations from the center regression line.")]
        [GridCategory("\r\rIndicator"), DisplayName("\rWidth in Deviations")]
        public double LinRegChannelWidthDev
        {
            get { return _params.LinRegChannelWidthDev; }
            set { _params.LinRegChannelWidthDev = value; }
        }


        //Description: Which part of the channel to consider for Long evaluations
        [Description("Which part of the channel to consider for Long evaluations")]
        [GridCategory("\r\rIndicator"), DisplayName("For Long Evaluation")]
        public ESelectableLinRegChannel LongLinRegChannel
        {
            get { return _params.LongLinRegChannel; }
            set { _params.LongLinRegChannel = value; }
        }


        //Description: For Long positions: regard swing tops or bottoms
        [Description("For Long positions: regard swing tops or bottoms")]
        [GridCategory("\r\rIndicator"), DisplayName("Long: Bottoms or Tops")]
        public ESelectableSwingTopBottom LongSwingTopBottom
        {
            get { return _params.LongSwingTopBottom; }
            set { _params.LongSwingTopBottom = value; }
        }


        //Description: For Long positions: regard the tightest or widest swing in that past X swings
        [Description("For Long positions: regard the tightest or widest swing in that past X swings")]
        [GridCategory("\r\rIndicator"), DisplayName("Long: Widest or Tightest")]
        public ESelectableSwingWideTight LongSwingWideTight
        {
            get { return _params.LongSwingWideTight; }
            set { _params.LongSwingWideTight = value; }
        }

        //Description: Which part of the channel to consider for Short evaluations
        [Description("Which part of the channel to consider for Short evaluations")]
        [GridCategory("\r\rIndicator"), DisplayName("For Short Evaluation")]
        public ESelectableLinRegChannel ShortLinRegChannel
        {
            get { return _params.ShortLinRegChannel; }
            set { _params.ShortLinRegChannel = value; }
        }

        //Description: For Short positions: regard swing tops or bottoms
        [Description("For Short positions: regard swing tops or bottoms")]
        [GridCategory("\r\rIndicator"), DisplayName("Short: Bottoms or Tops")]
        public ESelectableSwingTopBottom ShortSwingTopBottom
        {
            get { return _params.ShortSwingTopBottom; }
            set { _params.ShortSwingTopBottom = value; }
        }


        //Description: For Long positions: regard the tightest or widest swing in that past X swings
        [Description("For Long positions: regard the tightest or widest swing in that past X swings")]
        [GridCategory("\r\rIndicator"), DisplayName("Short: Widest or Tightest")]
        public ESelectableSwingWideTight ShortSwingWideTight
        {
            get { return _params.ShortSwingWideTight; }
            set { _params.ShortSwingWideTight = value; }
        }

        //Description: Number of swings back to consider.
        [Description("Number of swings back to consider.")]
        [GridCategory("\r\rIndicator"), DisplayName("\rNumber of Swings")]
        public int SwingNumberOf
        {
            get { return _params.SwingNumberOf; }
            set { _params.SwingNumberOf = value; }
        }

        //Description: The percent distance of the swing to use as the point
        [Description("The percent distance of the swing to use as the point")]
        [GridCategory("\r\rIndicator"), DisplayName("\rSwing Percent Distance"), Browsable(false)]
        public double SwingPercentDistance
        {
            // Hidden from the grid by Browsable(false), yet still passed to the swing indicator
            // with the other swing settings.
            get { return _params.SwingPercentDistance; }
            set { _params.SwingPercentDistance = value; }
        }

        //Description: Swing stregnth, the higher the number the less sensitive it is to price fluctuations, 3 is default.
        [Description("Swing stregnth, the higher the number the less sensitive it is to price fluctuations, 3 is default.")]
        [GridCategory("\r\rIndicator"), DisplayName("\rSwing Sensitivity")]
        public int SwingStrength
        {
            get { return _params.SwingStrength; }
            set { _params.SwingStrength = value; }
        }

        //Description: The indicator
        [Description("The indicator")]
        [GridCategory("\r\rIndicator"), DisplayName("\rIndicator")]
        public UserSelectedIndicator UserSelectedIndicator
        {
            // Besides supplying values, this object gets OnUpdate calls each update and receives
            // CalcOnBarClose changes.
            get { return _params.UserSelectedIndicator; }
            set { _params.UserSelectedIndicator = value; }
        }

        #endregion

        #region Methods
        /// <summary>
        /// Base cleanup runs first, then the parameter holder is disposed if it exists.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            if (_params != null)
                _params.Dispose();
        }


        /// <summary>
        /// For special value series.
        /// </summary>
        protected virtual IndicatorBase IndicatorFromDataType(IIndicatorServices parent, MarketPosition direction, ESelectableData datatype, IndicatorParams p)
        {
            // Any failure while building the indicator is rethrown as a
            // BloodHoundRecoverableException that carries this solver.
            try
            {
                // Only the three indicator-backed types produce an instance. AbsoluteValue, Close,
                // Volume and any other value fall to default and yield null.
                switch (datatype)
                {
                    // The user's choice resolves its indicator through the indicator manager for
                    // the given direction, tied to this solver and its bars.
                    case ESelectableData.UserIndicator:
                        return p.UserSelectedIndicator.GetIndicator(
                        parent.GetService<IIndicatorManager>(),
                        direction, this, Bars(parent));

                    //LinReg and Swings need to be instantiated so that their plots can be checked correctly.
                    case ESelectableData.Swings:
                        // Each factory call is keyed by this solver's ID and its Bars, with the
                        // same parameters ValueFromDataType uses. The returned instance therefore
                        // matches the one whose plots are read there.
                        return NinjaTraderIndicators.SiSwingsHighsLows(
                        parent,
                        this.ID,
                        Bars(parent),
                        p.SwingNumberOf,
                        p.SwingPercentDistance,
                        p.SwingStrength);
                    case ESelectableData.LinReg:
                        return NinjaTraderIndicators.RegressionChannel(
                        parent,
                        this.ID,
                        Bars(parent),
                        p.LinRegChannelPeriod,
                        p.LinRegChannelWidthDev);
                    // Null here tells SpecialDataSeriesFromDataType that no indicator exists for
                    // this type.
                    default:
                        return null;
                }
            }
            catch (Exception e)
            {
                // Only the message and inner exception are kept, so callers such as OnSanityCheck
                // can inspect the original cause.
                throw new BloodHoundRecoverableException(e.Message, e, null, this);
            }
        }

 
        /// <summary>
        /// s must be a SelectableDataSolver. Otherwise copy is null and the first assignment
        /// throws. The data type and a clone of the parameters are copied onto it, and the same
        /// object is returned.
        /// </summary>
        protected override ConfidenceSolver MemberwiseClone(ConfidenceSolver s)
        {
            SelectableDataSolver copy = s as SelectableDataSolver;
            copy._eDataType = _eDataType;
            // Clone is used instead of assigning the reference, so later edits on the copy go to
            // its own parameter object.
            copy._params = _params.Clone() as IndicatorParams;
            return copy;
        }

        /// <summary>
        /// Filters the grid using the current data type and no suffix, which is the property set
        /// declared in this class.
        /// </summary>
        protected override void ModifyPropertyCollection(PropertyDescriptorCollection col)
        {
            ModifyPropertyCollection(col, _eDataType, "");
        }

        /// <summary>
        /// Removes from col every selectable-data property that does not belong to datatype. The
        /// suffix is appended to each name, so the same filtering can apply to a second group of
        /// properties whose names end with that suffix.
        /// </summary>
        protected void ModifyPropertyCollection(PropertyDescriptorCollection col,
            ESelectableData datatype, string suffix)
        {
            // Starts by marking all fourteen selectable-data properties as unwanted, keyed by
            // name. Each value is the descriptor found in col, searched case-insensitively.
            Dictionary<string, PropertyDescriptor> bad = new Dictionary<string, PropertyDescriptor>();
            bad.Add("AbsoluteVal" + suffix, col.Find("AbsoluteVal" + suffix, true));
            bad.Add("SwingPercentDistance" + suffix, col.Find("SwingPercentDistance" + suffix, true));
            bad.Add("SwingNumberOf" + suffix, col.Find("SwingNumberOf" + suffix, true));
            bad.Add("SwingStrength" + suffix, col.Find("SwingStrength" + suffix, true));
            bad.Add("LongSwingTopBottom" + suffix, col.Find("LongSwingTopBottom" + suffix, true));
            bad.Add("LongSwingWideTight" + suffix, col.Find("LongSwingWideTight" + suffix, true));
            bad.Add("ShortSwingTopBottom" + suffix, col.Find("ShortSwingTopBottom" + suffix, true));
            bad.Add("ShortSwingWideTight" + suffix, col.Find("ShortSwingWideTight" + suffix, true));
            bad.Add("LinRegChannelPeriod" + suffix, col.Find("LinRegChannelPeriod" + suffix, true));
            bad.Add("LinRegChannelWidthDev" + suffix, col.Find("LinRegChannelWidthDev" + suffix, true));
            bad.Add("LongLinRegChannel" + suffix, col.Find("LongLinRegChannel" + suffix, true));
            bad.Add("ShortLinRegChannel" + suffix, col.Find("ShortLinRegChannel" + suffix, true));
            bad.Add("UserSelectedIndicator" + suffix, col.Find("UserSelectedIndicator" + suffix, true));
            bad.Add("IndicatorDisplacement" + suffix, col.Find("IndicatorDisplacement" + suffix, true));


            // Each case takes the properties of the chosen type back out of the unwanted set. For
            // example, Swings keeps its seven swing settings, and the other seven are removed from
            // the grid. Close and Volume have no case, so all fourteen are removed.
            switch (datatype)
            {
                // An absolute value needs only the constant itself.
                case ESelectableData.AbsoluteValue:
                    bad.Remove("AbsoluteVal" + suffix);
                    break;
                // A user indicator needs the indicator choice and its displacement, and nothing
                // else.
                case ESelectableData.UserIndicator:
                    bad.Remove("UserSelectedIndicator" + suffix);
                    bad.Remove("IndicatorDisplacement" + suffix);
                    break;
                case ESelectableData.Swings:
                    bad.Remove("SwingPercentDistance" + suffix);
                    bad.Remove("SwingNumberOf" + suffix);
                    bad.Remove("SwingStrength" + suffix);
                    bad.Remove("LongSwingTopBottom" + suffix);
                    bad.Remove("LongSwingWideTight" + suffix);
                    bad.Remove("ShortSwingTopBottom" + suffix);
                    bad.Remove("ShortSwingWideTight" + suffix);
                    break;
                case ESelectableData.LinReg:
                    bad.Remove("LinRegChannelPeriod" + suffix);
                    bad.Remove("LinRegChannelWidthDev" + suffix);
                    bad.Remove("LongLinRegChannel" + suffix);
                    bad.Remove("ShortLinRegChannel" + suffix);
                    break;
            }


            // Whatever is still in the map is dropped from the grid's collection.
            foreach (PropertyDescriptor desc in bad.Values)
            {
                col.Remove(desc);
            }
        }

        /// <summary>
        /// Undoes the offset set by OnBeforeCalculateValue, under the same conditions, so the
        /// wrapper is back to its normal state for the next read.
        /// </summary>
        protected override void OnAfterCalculateValue(IIndicatorServices parent, object data, MarketPosition direction, int iBarsIndex, int iBarsAgo, BarsPeriodBarsAgo barsago)
        {
            Data d = (Data)data;
            // Long uses the long cache. Any other direction uses the short cache, as it does in
            // every method of this class.
            if (direction == MarketPosition.Long)
            {
                if (d.LongValueCache != null
                    && d.LongValueCache is HistoricallyAccurateWrapper
                    && iBarsAgo != 0)
                {
                    ((HistoricallyAccurateWrapper)d.LongValueCache).ResetBarsAgoMain();
                }
            }
            else
            {
                if (d.ShortValueCache != null
                    && d.ShortValueCache is HistoricallyAccurateWrapper
                    && iBarsAgo != 0)
                {
                    ((HistoricallyAccurateWrapper)d.ShortValueCache).ResetBarsAgoMain();
                }
            }
        }

        /// <summary>
        /// Runs before each value calculation. When the cached series is a historically accurate
        /// wrapper and the request looks back (iBarsAgo not 0), the wrapper is told how many
        /// main-series bars back this step is, taken from barsago.MainBarsAgo.
        /// </summary>
        protected override void OnBeforeCalculateValue(IIndicatorServices parent, object Data, MarketPosition direction, int iBarsIndex, int iBarsAgo, BarsPeriodBarsAgo barsago)
        {
            Data d = (Data)Data;
            if (direction == MarketPosition.Long)
            {
                // Lazy or null caches are skipped. Only a wrapper placed by OnCreateStateData or
                // Value can receive an offset.
                if (d.LongValueCache != null 
                    && d.LongValueCache is HistoricallyAccurateWrapper
                    && iBarsAgo != 0)
                {
                    HistoricallyAccurateWrapper wrap = (HistoricallyAccurateWrapper)d.LongValueCache;
                    // This offset stays in place until OnAfterCalculateValue calls
                    // ResetBarsAgoMain, so the two calls must be paired.
                    wrap.BarsAgoMain = barsago.MainBarsAgo;
                }
            }
            else
            {
                if (d.ShortValueCache != null
                    && d.ShortValueCache is HistoricallyAccurateWrapper
                    && iBarsAgo != 0)
                {
                    HistoricallyAccurateWrapper wrap = (HistoricallyAccurateWrapper)d.ShortValueCache;
                    wrap.BarsAgoMain = barsago.MainBarsAgo;
                }
            }
        }

        /// <summary>
        /// After the base handles the change, the new setting is pushed to the user indicator's
        /// instance, if one exists. The manager's indicators tied to this solver's ID are then
        /// removed.
        /// </summary>
        protected override void OnCalcOnBarCloseChanged(IIndicatorServices parent, bool value)
        {
            base.OnCalcOnBarCloseChanged(parent, value);
            // Both checks are needed, since the selection or its indicator instance can be absent.
            if (UserSelectedIndicator != null && UserSelectedIndicator.Indicator != null)
            {
                UserSelectedIndicator.Indicator.CalculateOnBarClose = value;
                parent.GetService<IIndicatorManager>().RemoveIndicatorsAssociatedWith(ID); 
            }
        }

        /// <summary>
        /// The base result is ignored. This class keeps its own Data object for each state.
        /// </summary>
        protected override object OnCreateStateData(IIndicatorServices parent)
        {
            base.OnCreateStateData(parent);
            // Single-series caches are pre-filled with special series, which may be null. The
            // array caches start null so that Values builds them on first use.
            Data d = new Data()
            {
                LongValueCache = SpecialDataSeriesFromDataType(parent, MarketPosition.Long, _eDataType, _params),
                LongValuesCache = null,
                ShortValueCache = SpecialDataSeriesFromDataType(parent, MarketPosition.Short, _eDataType, _params),
                ShortValuesCache = null,
            };
            return d;
        }

        /// <summary>
        /// Returns false when no series is available, or when one of the first iBarsBack bars is
        /// missing from a series type that can report gaps. If iBarsBack is zero or negative, only
        /// the null check applies.
        /// </summary>
        protected override bool OnSanityCheck(IIndicatorServices parent, object data, 
            MarketPosition direction, int iBarsIndex, int iBarsAgo, int iBarsBack, BarsPeriodBarsAgo barsago)
        {
            try
            {

                // The first Value call also fills the cache, so the calls inside the loop return
                // the same object.
                if (Value(parent, (Data)data, direction) == null)
                    return false;
                // Each index i from 0 to iBarsBack-1 is checked in turn. For example, with
                // iBarsBack 3, the indices checked are 0, 1 and 2.
                for (int i = 0; i < iBarsBack; i++)
                {
                    IDataSeries series = Value(parent, (Data)data, direction);
                    // Only DataSeries, BoolSeriesWrapper and IntSeriesWrapper are checked. Any
                    // other series, such as the constant, closing or wrapper types, passes every
                    // index.
                    if (series is DataSeries)
                    {
                        DataSeries ds = (DataSeries)series;
                        if (!ds.ContainsValue(i))
                            return false;
                    }
                    else if (series is BoolSeriesWrapper)
                    {
                        BoolSeriesWrapper b = (BoolSeriesWrapper)series;
                        if (!b.ContainsValue(i))
                            return false;
                    }
                    else if (series is IntSeriesWrapper)
                    {
                        IntSeriesWrapper ibs = (IntSeriesWrapper)series;
                        if (!ibs.ContainsValue(i))
                            return false;
                    }
                }

            }
            //if there's a recoverable exception, and it's about a not yet initialized datasource, try that datasource
            //or, in this case, that indicator's Update method first, then let it go if it still doesn't work out.
            catch (BloodHoundRecoverableException e)
            {
                // Only a recoverable exception caused by an uninitialised indicator series gets
                // special handling. Any other exception goes straight to the rethrow below.
                if (e.InnerException != null && e.InnerException is IndicatorDataSeriesNotInitializedException)
                {
                    IndicatorDataSeriesNotInitializedException x = e.InnerException as IndicatorDataSeriesNotInitializedException;
                    IIndicatorState state = parent.GetService<IIndicatorState>();
                    // The nudge applies only during a historical run within the first five bars.
                    // For example, CurrentBar 3 triggers Update, but CurrentBar 5 or a live run
                    // rethrows at once.
                    if (!state.Historical || state.CurrentBar >= 5)
                        throw e;
                    // Updating the indicator here lets a later check find its series initialised.
                    // The error is still logged and rethrown.
                    x.Indicator.Update();
                    parent.GetService<IBloodHound>().Log(e.Message, LogLevel.Error);
                }
                // In every path through this handler, the exception still leaves the method.
                throw e;
            }
            // Reached only when a series exists and none of the checked indices is missing.
            return true;
        }

        /// <summary>
        /// Adds nothing to the base behaviour.
        /// </summary>
        protected override void OnSolverMoved(IIndicatorServices parent)
        {
            base.OnSolverMoved(parent);
        }

        /// <summary>
        /// After the base handles the change, a change to CalcOnBarClose or to the indicator
        /// selection removes the indicators tied to this solver's ID. State data is then registered
        /// again for any property name.
        /// </summary>
        public override void OnSolverPropertyChanged(IIndicatorServices parent, string name, object oldValue)
        {
            base.OnSolverPropertyChanged(parent, name, oldValue);
            IIndicatorManager mgr = parent.GetService<IIndicatorManager>();
            // Here the indicator is read without a null check, so a selection with a built
            // indicator is expected when CalcOnBarClose changes.
            if (name == "CalcOnBarClose")
            {
                UserSelectedIndicator.Indicator.CalculateOnBarClose = CalcOnBarClose;
                mgr.RemoveIndicatorsAssociatedWith(ID);
            }
            else if (name == "UserSelectedIndicator")
            {
                // A new selection makes the indicators created for the old one obsolete.
                mgr.RemoveIndicatorsAssociatedWith(ID);
            }
            // Runs for every property name, including those not handled above.
            RegisterStateData(parent);
        }

        /// <summary>
        /// The user indicator is updated on every update, whatever DataType is. Failures are
        /// rethrown as recoverable exceptions.
        /// </summary>
        protected override void OnUpdate(IIndicatorServices parent)
        {
            base.OnUpdate(parent);
            try
            {
                UserSelectedIndicator.OnUpdate(parent, this,
                    Bars(parent));
            }
            catch (Exception e)
            {
                throw new BloodHoundRecoverableException(e.Message, e, null, this);
            }
        }

        /// <summary>
        /// For special value series.
        /// </summary>
        protected virtual IDataSeries SpecialDataSeriesFromDataType(
            IIndicatorServices parent, MarketPosition direction, ESelectableData datatype, 
            IndicatorParams p)
        {
            // A constant needs no bars, so it is returned on any bar series, unlike the other
            // types.
            if (datatype == ESelectableData.AbsoluteValue)
            {
                return new AbsoluteValueDataSeries(p.AbsoluteVal);
            }
            else
            {
                // All three conditions must hold: a secondary bar series, no displacement, and
                // single plots only. Failing any of them returns null, and Value later builds the
                // ordinary series instead.
                if (BarsIndex != 0 
                    && IndicatorDisplacement == 0
                    && (!AllowMultiplePlots))
                {
                    // For closes, the secondary series is read directly through
                    // ClosingValueDataSeries. For example, with BarsIndex 1 it reads Closes[1].
                    if (datatype == ESelectableData.Close)
                    {
                        return new ClosingValueDataSeries(parent, BarsIndex);
                    }
                    else
                    {
                        // Other types build their indicator instance. Types without one get null
                        // from IndicatorFromDataType.
                        IndicatorBase ind = IndicatorFromDataType(parent, direction, datatype, p);
                        // The wrapper is used only if it supports this indicator. Otherwise null
                        // means Value builds the ordinary series lazily.
                        if (HistoricallyAccurateWrapper.Supports(ind))
                            return new HistoricallyAccurateWrapper(parent, ind);
                        else
                            return null;
                    }
                }
                else
                    return null;
            }
        }


        /// <summary>
        /// Returns the cached single series for the direction and builds it on first use. A null
        /// result is not stored, so the next call tries again.
        /// </summary>
        protected IDataSeries Value(IIndicatorServices parent, Data data, MarketPosition direction)
        {
            if (direction == MarketPosition.Long)
            {
                if (data.LongValueCache == null)
                {
                    data.LongValueCache = ValueFromDataType(parent, direction, _eDataType, _params);
                }
                return data.LongValueCache;
            }
            else
            {
                if (data.ShortValueCache == null)
                {
                    data.ShortValueCache = ValueFromDataType(parent, direction, _eDataType, _params);
                }
                return data.ShortValueCache;
            }
        }

        /// <summary>
        /// For normal value series.
        /// </summary>
        protected virtual IDataSeries ValueFromDataType(IIndicatorServices parent, MarketPosition direction, ESelectableData datatype, IndicatorParams p)
        {
            // Every failure below, including the default case, is rethrown as a recoverable
            // exception that carries this solver.
            try
            {
                switch (datatype)
                {
                    // Each call creates a new constant series. Value keeps the first one it gets.
                    case ESelectableData.AbsoluteValue:
                        return new AbsoluteValueDataSeries(AbsoluteVal);
                    case ESelectableData.Close:
                        return Close(parent);
                    case ESelectableData.Volume:
                        return Volume(parent);
                    // The selected indicator's output is wrapped according to its runtime type.
                    case ESelectableData.UserIndicator:
                        IIndicatorManager mgr = parent.GetService<IIndicatorManager>();
                        object value = p.UserSelectedIndicator.GetValue(mgr, this, Bars(parent), direction);
                        // No output from the selection means no series, and OnSanityCheck then
                        // reports false.
                        if (value == null)
                            return null;
                        // Bool and int output always goes through a wrapper given the
                        // displacement, even when it is 0. Other output is displaced only when the
                        // displacement is above zero. For example, displacement 2 wraps it in
                        // SiDisplacer with a shift of 2.
                        if (value is BoolSeries)
                            return new BoolSeriesWrapper((BoolSeries)value,
                                p.IndicatorDisplacement);
                        else if (value is IntSeries)
                            return new IntSeriesWrapper((IntSeries)value,
                                p.IndicatorDisplacement);
                        else if (p.IndicatorDisplacement > 0)
                            return NinjaTraderIndicators.SiDisplacer(parent, this.ID, (IDataSeries)value, p.IndicatorDisplacement);
                        else
                            return (IDataSeries)value;

                    // The swing factory is called with this solver's ID and the current swing
                    // settings. The direction's two settings then pick one of four series.
                    case ESelectableData.Swings:
                        SiSwingsHighsLows ind = NinjaTraderIndicators.SiSwingsHighsLows(
                        parent,
                        this.ID,
                        Bars(parent),
                        p.SwingNumberOf, 
                        p.SwingPercentDistance,
                        p.SwingStrength);
                        // Top/bottom and wide/tight together pick the plot. Any combination not
                        // matched earlier, such as Tops with Widest, falls to SwingTopsWidest.
                        if (direction == MarketPosition.Long)
                        {
                            if (p.LongSwingTopBottom == ESelectableSwingTopBottom.Bottoms
                                && p.LongSwingWideTight == ESelectableSwingWideTight.Tightest)
                                return ind.SwingBottomsTightest;
                            else if (p.LongSwingTopBottom == ESelectableSwingTopBottom.Bottoms
                                && p.LongSwingWideTight == ESelectableSwingWideTight.Widest)
                                return ind.SwingBottomsWidest;
                            else if (p.LongSwingTopBottom == ESelectableSwingTopBottom.Tops
                                && p.LongSwingWideTight == ESelectableSwingWideTight.Tightest)
                                return ind.SwingTopsTightest;
                            else
                                return ind.SwingTopsWidest;
                        }
                        else
                        {
                            if (p.ShortSwingTopBottom == ESelectableSwingTopBottom.Bottoms
                                && p.ShortSwingWideTight == ESelectableSwingWideTight.Tightest)
                                return ind.SwingBottomsTightest;
                            else if (p.ShortSwingTopBottom == ESelectableSwingTopBottom.Bottoms
                                && p.ShortSwingWideTight == ESelectableSwingWideTight.Widest)
                                return ind.SwingBottomsWidest;
                            else if (p.ShortSwingTopBottom == ESelectableSwingTopBottom.Tops
                                && p.ShortSwingWideTight == ESelectableSwingWideTight.Tightest)
                                return ind.SwingTopsTightest;
                            else
                                return ind.SwingTopsWidest;
                        }
                    // Upper and Middle are matched by name, and any other channel setting reads
                    // Lower.
                    case ESelectableData.LinReg:
                        RegressionChannel lin = NinjaTraderIndicators.RegressionChannel(
                        parent,
                        this.ID,
                        Bars(parent),
                        p.LinRegChannelPeriod,
                        p.LinRegChannelWidthDev);
                        if (direction == MarketPosition.Long)
                        {
                            if (p.LongLinRegChannel == ESelectableLinRegChannel.Upper)
                                return lin.Upper;
                            else if (p.LongLinRegChannel == ESelectableLinRegChannel.Middle)
                                return lin.Middle;
                            else
                                return lin.Lower;
                        }
                        else
                        {
                            if (p.ShortLinRegChannel == ESelectableLinRegChannel.Upper)
                                return lin.Upper;
                            else if (p.ShortLinRegChannel == ESelectableLinRegChannel.Middle)
                                return lin.Middle;
                            else
                                return lin.Lower;
                        }
                    // Close and Volume are handled here, so only a type with no case at all
                    // reaches this throw.
                    default:
                        throw new Exception("Unhandled data type.");
                }
            }
            catch (Exception e)
            {
                throw new BloodHoundRecoverableException(e.Message, e, null, this);
            }
        }
        /// <summary>
        /// The array version of Value. It caches a series array for each direction on first use. A
        /// null result, which includes an indicator that returns no values, is not cached.
        /// </summary>
        protected IDataSeries [] Values(IIndicatorServices parent, Data data, MarketPosition direction)
        {
            if (direction == MarketPosition.Long)
            {
                // Filled only on demand, because OnCreateStateData leaves the array caches null.
                if (data.LongValuesCache == null)
                {
                    data.LongValuesCache = ValuesFromDataType(parent, direction, _eDataType, _params);
                }
                return data.LongValuesCache;
            }
            else
            {
                if (data.ShortValuesCache == null)
                {
                    data.ShortValuesCache = ValuesFromDataType(parent, direction, _eDataType, _params);
                }
                return data.ShortValuesCache;
            }
        }

        /// <summary>
        /// For normal value series.
        /// </summary>
        protected virtual IDataSeries[] ValuesFromDataType(IIndicatorServices parent, MarketPosition direction, ESelectableData datatype, IndicatorParams p)
        {
            // Follows ValueFromDataType case by case, but returns arrays. Built-in types give a
            // one-element array, and a user indicator gives one element for each value it reports.
            try
            {
                switch (datatype)
                {
                    case ESelectableData.AbsoluteValue:
                        return new IDataSeries[] { new AbsoluteValueDataSeries(AbsoluteVal) };
                    case ESelectableData.Close:
                        return new IDataSeries[] { Close(parent) };
                    case ESelectableData.Volume:
                        return new IDataSeries[] { Volume(parent) };
                    case ESelectableData.UserIndicator:
                        IIndicatorManager mgr = parent.GetService<IIndicatorManager>();
                        object[] values = p.UserSelectedIndicator.GetValues(mgr, this, Bars(parent), direction);
                        // Both null and empty output give null, so callers never receive an empty
                        // array.
                        if (values == null || values.Length == 0)
                            return null;
                        // The result array has one entry for each reported value, kept in the same
                        // order.
                        IDataSeries[] ser = new IDataSeries[values.Length];
                        for (int i = 0; i < values.Length; i++)
                        {
                            // Each element follows the same rules as the single-value path: bool
                            // and int wrappers always get the displacement, and any other element
                            // is displaced only when the displacement is above zero.
                            if (values[i] is BoolSeries)
                            {
                                BoolSeries bs = (BoolSeries)values[i];
                                ser[i] = new BoolSeriesWrapper(bs, p.IndicatorDisplacement);
                            }
                            else if (values[i] is IntSeries)
                            {
                                IntSeries ibs = (IntSeries)values[i];
                                ser[i] = new IntSeriesWrapper(ibs, p.IndicatorDisplacement);
                            }
                            else 
                                if (p.IndicatorDisplacement > 0)
                                {
                                    ser[i] = NinjaTraderIndicators.SiDisplacer(parent, (IDataSeries)values[i], p.IndicatorDisplacement);
                                }
                                else
                                    ser[i] = (IDataSeries)values[i];
                        }
                        return ser;

                    // Same selection as in ValueFromDataType, with the chosen swing plot wrapped
                    // in a one-element array.
                    case ESelectableData.Swings:
                        SiSwingsHighsLows ind = NinjaTraderIndicators.SiSwingsHighsLows(
                        parent,
                        this.ID,
                        Bars(parent),
                        p.SwingNumberOf,
                        p.SwingPercentDistance,
                        p.SwingStrength);
                        if (direction == MarketPosition.Long)
                        {
                            if (p.LongSwingTopBottom == ESelectableSwingTopBottom.Bottoms
                                && p.LongSwingWideTight == ESelectableSwingWideTight.Tightest)
                                return new IDataSeries[] { ind.SwingBottomsTightest };
                            else if (p.LongSwingTopBottom == ESelectableSwingTopBottom.Bottoms
                                && p.LongSwingWideTight == ESelectableSwingWideTight.Widest)
                                return new IDataSeries[] { ind.SwingBottomsWidest };
                            else if (p.LongSwingTopBottom == ESelectableSwingTopBottom.Tops
                                && p.LongSwingWideTight == ESelectableSwingWideTight.Tightest)
                                return new IDataSeries[] { ind.SwingTopsTightest };
                            else
                                return new IDataSeries[] { ind.SwingTopsWidest };
                        }
                        else
                        {
                            if (p.ShortSwingTopBottom == ESelectableSwingTopBottom.Bottoms
                                && p.ShortSwingWideTight == ESelectableSwingWideTight.Tightest)
                                return new IDataSeries[] { ind.SwingBottomsTightest };
                            else if (p.ShortSwingTopBottom == ESelectableSwingTopBottom.Bottoms
                                && p.ShortSwingWideTight == ESelectableSwingWideTight.Widest)
                                return new IDataSeries[] { ind.SwingBottomsWidest };
                            else if (p.ShortSwingTopBottom == ESelectableSwingTopBottom.Tops
                                && p.ShortSwingWideTight == ESelectableSwingWideTight.Tightest)
                                return new IDataSeries[] { ind.SwingTopsTightest };
                            else
                                return new IDataSeries[] { ind.SwingTopsWidest };
                        }
                    // Same channel selection as the single-value path, returned as a one-element
                    // array.
                    case ESelectableData.LinReg:
                        RegressionChannel lin = NinjaTraderIndicators.RegressionChannel(
                        parent,
                        this.ID,
                        Bars(parent),
                        p.LinRegChannelPeriod,
                        p.LinRegChannelWidthDev);
                        if (direction == MarketPosition.Long)
                        {
                            if (p.LongLinRegChannel == ESelectableLinRegChannel.Upper)
                                return new IDataSeries[] { lin.Upper };
                            else if (p.LongLinRegChannel == ESelectableLinRegChannel.Middle)
                                return new IDataSeries[] { lin.Middle };
                            else
                                return new IDataSeries[] { lin.Lower };
                        }
                        else
                        {
                            if (p.ShortLinRegChannel == ESelectableLinRegChannel.Upper)
                                return new IDataSeries[] { lin.Upper };
                            else if (p.ShortLinRegChannel == ESelectableLinRegChannel.Middle)
                                return new IDataSeries[] { lin.Middle };
                            else
                                return new IDataSeries[] { lin.Lower };
                        }
                    // Thrown only for a type with no case here. The catch below then rewraps it.
                    default:
                        throw new Exception("Unhandled data type.");
                }
            }
            catch (Exception e)
            {
                throw new BloodHoundRecoverableException(e.Message, e, null, this);
            }
        }
        #endregion


        #region Private Classes

        /// <summary>
        /// Per-state cache, created by OnCreateStateData and passed back as the state object to the
        /// calculation and sanity callbacks.
        /// </summary>
        protected class Data
        {
            /// <summary>
            /// Single series for long evaluations. It may hold a special series from creation, or
            /// it is filled by Value.
            /// </summary>
            public IDataSeries LongValueCache;
            public IDataSeries ShortValueCache;
            /// <summary>
            /// Array caches for each direction, filled only by Values.
            /// </summary>
            public IDataSeries[] LongValuesCache;
            public IDataSeries[] ShortValuesCache;


            public Data() { }
            /// <summary>
            /// Copies all four references, so both Data objects share the same series objects and
            /// arrays rather than getting new ones.
            /// </summary>
            public Data(Data copy)
            {
                LongValueCache = copy.LongValueCache;
                ShortValueCache = copy.ShortValueCache;
                LongValuesCache = copy.LongValuesCache;
                ShortValuesCache = copy.ShortValuesCache;
            }
        }
        #endregion
    }
}
