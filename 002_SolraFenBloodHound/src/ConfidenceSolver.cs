#region Using declarations
using System;
using System.Windows.Forms;
using NinjaTrader.Cbi;
using NinjaTrader.Data;
using SolraFen.PlatformServices;
using System.Xml.Serialization;
using System.Drawing.Design;
using System.ComponentModel;
using SolraFen.Properties;
using NinjaTrader.Indicator;
using NinjaTrader.Utils;
using System.Drawing;
using SolraFen.BloodHound.PlatformServices;
#endregion

namespace SolraFen.BloodHound
{
    /// ============================================
    /// ConfidenceSolver
    /// ============================================
    [Serializable, DisplayName("Confidence Solver")]
    public abstract class ConfidenceSolver : LogicTemplateChild, ICloneable, IDisposable
    {
        /// <summary>
        /// Get a memberwise copy of the current object instance.
        /// </summary>
        /// <returns>A copy of the current ConfidenceSolver.</returns>
        protected abstract ConfidenceSolver MemberwiseClone(ConfidenceSolver s);

        /// <summary>
        /// Invoked in response to a call to SolverMoved()
        /// </summary>
        protected virtual void OnSolverMoved(IIndicatorServices parent)
        {
        }

        /// <summary>
        /// Invoked in response to setting the "Calculate on Bar Close" setting
        /// </summary>
        protected virtual void OnCalcOnBarCloseChanged(IIndicatorServices parent, bool value)
        {

        }
        
        /// <summary>
        /// ConfidenceSolver was Moved via SolverMoved() to a new position
        /// </summary>
        public void SolverMoved(IIndicatorServices parent)
        {
            OnSolverMoved(parent);
        }

        /// <summary>
        /// Update this ConfidenceSolvers state based on the current data
        /// </summary>
        protected virtual void OnUpdate(IIndicatorServices parent)
        {
        }

        /// <summary>
        /// Update this ConfidenceSolver
        /// </summary>
        public void Update(IIndicatorServices parent)
        {
            OnUpdate(parent);
        }

        /// <summary>
        /// The BloodHound parent has reached a state where the active property was modified.
        /// </summary>
        public virtual void OnSolverPropertyChanged(IIndicatorServices parent, string name, object oldValue)
        {
        }

        /// <summary>
        /// Defaults to true, so a new solver is calculated only on bar close until
        /// SetCalcOnBarClose says otherwise.
        /// </summary>
        private bool _bCalcOnBarClose = true;

        /// <summary>
        /// If true, the BloodHound parent will only calculate this indicator
        /// when a Bar is Closed.
        /// </summary>
        [Browsable(false),XmlIgnore]
        public bool CalcOnBarClose
        {
            get { return _bCalcOnBarClose; }
        }

        /// <summary>
        /// The property has no setter, so this is the only way to change the flag while also
        /// informing the subclass.
        /// </summary>
        public void SetCalcOnBarClose(IIndicatorServices parent, bool value)
        {
            // OnCalcOnBarCloseChanged fires only on an actual change, so setting the same value
            // twice does not notify the subclass.
            if (_bCalcOnBarClose != value)
            {
                _bCalcOnBarClose = value;
                OnCalcOnBarCloseChanged(parent, value);
            }
        }

        /// <summary>
        /// The value to return if we get an exception inside OnCalculateValue()
        /// </summary>
        protected virtual double DefaultValueOnException { get { return 0.0; } }

        /// <summary>
        /// The value to return if OnSanityCheck() failed
        /// </summary>
        protected virtual double DefaultValueOnFailedSanityCheck { get { return 0.0; } }

        /// <summary>
        /// Based on the values passed in, return a numeric value that represents this ConfidenceSolver's rating
        /// of the existing conditions.
        /// 
        /// Return 0.0 (no problems, or not probable) to 1.0 (the state exists now, or is likely to exist very soon).
        /// 
        /// Return 0.5 to express No Opinion.
        /// </summary>
        /// <param name="direction">The current evaluation direction (Long/Short)</param>
        /// <param name="barsago">The bars back, from CurrentBar</param>
        protected abstract double OnCalculateValue(IIndicatorServices parent, object Data, MarketPosition direction, int iBarsIndex, int iBarsAgo, BarsPeriodBarsAgo barsago);

        /// <summary>
        /// Start a new Sanity-check cycle. Reset all buffers as appriopriate
        /// 
        /// Return TRUE if the state is okay for this solver to evaluate.
        /// 
        /// Return FALSE if the state does not look right.
        /// 
        /// If OnSanityCheck fails, CalculateValue will return the DefaultValueOnFailedSanityCheck.
        /// </summary>
        protected virtual bool OnSanityCheck(IIndicatorServices parent, object data, MarketPosition direction, int iBarsIndex, int iBarsAgo, int iBarsBack, BarsPeriodBarsAgo barsago)
        {
            return true;
        }


        /// <summary>
        /// The number of Bars Required to begin calculation for this ConfidenceSolver.
        /// </summary>
        protected abstract int NumBarsForCalc { get; }

        /// <summary>
        /// Calculate the value of this ConfidenceSolver
        /// </summary>
        public double CalculateValue(IIndicatorServices parent, MarketPosition direction, int iBarsIndex, int iBarsAgo, BarsPeriodBarsAgo barsago)
        {
            // Holds the rating between the inner try and OnAfterCalculateValue.
            double v = 0;

            try
            {
                // A solver that already has a recoverable exception recorded for its ID returns
                // 0.0 without calculating, until that record is replaced in the IBloodHound
                // service.
                if (GetRecoverableException(parent) == null)
                {
                    // The inner state object is fetched before the guards below, so it is fetched
                    // even when a guard returns early.
                    var data = GetInnerStateObject(parent);

                    // Flat has no long or short side to rate, so it always rates 0.0 and skips the
                    // sanity check.
                    if (direction == MarketPosition.Flat)
                        return 0.0;

                    // Uses NumBarsForCalc as the lookback. With iBarsAgo 5 and NumBarsForCalc 15,
                    // CurrentBar must be at least 21.
                    if (HasEnoughBars(parent, iBarsAgo, NumBarsForCalc) == false)
                        return 0.0;

                    // Runs only after the bar-count guard, so an OnSanityCheck override can assume
                    // NumBarsForCalc bars exist behind iBarsAgo.
                    if (OnSanityCheck(parent, data, direction, iBarsIndex, iBarsAgo, NumBarsForCalc, barsago) == false)
                        return DefaultValueOnFailedSanityCheck;

                    // Direction filter. With Evaluate set to LongOnly, a Short request returns 0.0
                    // here, before OnBeforeCalculateValue and OnCalculateValue run, so a filtered
                    // side never touches the derived solver's state.
                    if (Evaluate != ELongShortEvaluation.Both && !(direction == MarketPosition.Long && Evaluate == ELongShortEvaluation.LongOnly) && !(direction == MarketPosition.Short && Evaluate == ELongShortEvaluation.ShortOnly))
                        return 0.0;

                    OnBeforeCalculateValue(parent, data, direction, iBarsIndex, iBarsAgo, barsago);

                    // Any exception from OnCalculateValue is wrapped as a
                    // BloodHoundRecoverableException so the outer catch records it. Exceptions
                    // from the guards, OnBeforeCalculateValue or OnAfterCalculateValue are not
                    // caught here unless they are already that type.
                    try
                    {
                        if (_bInvertValue == false)
                        {
                            v = OnCalculateValue(parent, data, direction, iBarsIndex, iBarsAgo, barsago);
                        }
                        else
                        {
                            // Inverting maps the 0..1 range onto itself: 0.2 becomes 0.8, and 0.5
                            // (no opinion) stays 0.5.
                            v = 1 - OnCalculateValue(parent, data, direction, iBarsIndex, iBarsAgo, barsago);
                        }
                    }
                    catch (Exception ex)
                    {
                        BloodHoundRecoverableException ex2 = new BloodHoundRecoverableException(ex.Message, ex, (LogicNode)null, this);
                        throw ex2;
                    }

                    // Skipped when OnCalculateValue throws, so per-calculation cleanup placed here
                    // does not run for a failed calculation.
                    OnAfterCalculateValue(parent, data, direction, iBarsIndex, iBarsAgo, barsago);

                    return v;
                }
                else
                    return 0.0;
            }
            catch (BloodHoundRecoverableException ex)
            {
                // The failure is stored per solver ID and listeners are notified; the caller only
                // sees 0.0, and later calls return 0.0 through the check at the top.
                SetRecoverableException(parent, ex);
                return 0.0;
            }
        }

        /// <summary>
        /// Invoked before a calculation of this Confidence Solver.
        /// </summary>
        protected virtual void OnBeforeCalculateValue(IIndicatorServices parent, object Data, MarketPosition direction, int iBarsIndex, int iBarsAgo, BarsPeriodBarsAgo barsago)
        {
        }

        /// <summary>
        /// Invoked after a calculation to prepare this Confidence Solver
        /// for the next calculation.
        /// </summary>
        protected virtual void OnAfterCalculateValue(IIndicatorServices parent, object Data, MarketPosition direction, int iBarsIndex, int iBarsAgo, BarsPeriodBarsAgo barsago)
        {
        }

        /// <summary>
        /// A textual rating of the given value.
        /// </summary>
        public virtual string Notes(MarketPosition dir, int iBarsIndex, int iBarsAgo, BarsPeriodBarsAgo barsReq, double value)
        {
            // Maps a 0..1 rating to a text band of width 0.1 centred on 0.5. Values below 0 fall
            // in the lowest band and values above 1 in the highest.
            if (value < 0.15)
                return Resources.ExtremelyBad;
            if (value >= 0.15 && value < 0.25)
                return Resources.VeryBad;
            if (value >= 0.25 && value < 0.35)
                return Resources.Bad;
            if (value >= 0.35 && value < 0.45)
                return Resources.SomewhatBad;
            if (value >= 0.45 && value < 0.55)
                return Resources.Neutral;
            if (value >= 0.55 && value < 0.65)
                return Resources.SomewhatGood;
            if (value >= 0.65 && value < 0.75)
                return Resources.Good;
            if (value >= 0.85 && value < 0.95)
                return Resources.VeryGood;
            if (value >= 0.95)
                return Resources.ExtremelyGood;

            // Reached for any value not matched by the bands above, including NaN.
            return string.Empty;
        }

        public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            // The descriptors are copied into a new collection so that ModifyPropertyCollection
            // can add or remove entries without altering the collection TypeDescriptor returned.
            PropertyDescriptorCollection col = TypeDescriptor.GetProperties(this.GetType(), attributes);
            PropertyDescriptor[] array = new PropertyDescriptor[col.Count];
            col.CopyTo(array, 0);
            PropertyDescriptorCollection ret = new PropertyDescriptorCollection(array);

            ModifyPropertyCollection(ret);

            return ret;
        }

        protected virtual void ModifyPropertyCollection(PropertyDescriptorCollection col)
        {
        }

        /// <summary>
        /// All grid properties are read from this object itself, so the grid edits the solver
        /// directly.
        /// </summary>
        public override object GetPropertyOwner(PropertyDescriptor pd)
        {
            return this;
        }

        protected ConfidenceSolver()
        {
        }

        #region Internal Members

        /// <summary>
        /// InvertValue : True when the Calculated Value is 1.0 - x
        /// </summary>
        private bool _bInvertValue = false;


        /// <summary>
        /// Evaluate
        /// </summary>
        private ELongShortEvaluation _eEvaluate = ELongShortEvaluation.Both;

        /// <summary>
        /// Enabled : If false this Confidence Solver will do nothing.
        /// </summary>
        private bool _bEnabled = true;

        /// <summary>
        /// Plot Color for values from this solver.
        /// </summary>
        private Color _colPlotColor = Color.Transparent;

        /// <summary>
        /// Description
        /// </summary>
        private string _strDescription = string.Empty;

        /// <summary>
        /// Name
        /// </summary>
        private string _strName = string.Empty;

        /// <summary>
        /// The display symbol of this ConfidenceSolver
        /// </summary>
        private string _strSymbol = string.Empty;

        /// <summary>
        /// BarsIndex
        /// </summary>
        private int _iBarsIndex;

        public const int UndefinedID = -1;

        #endregion

        #region Serialized Members

        /// <summary>
        /// Description
        /// </summary>
        [GridCategory("\r\r\r\r\rDisplay"), DisplayName("\rDescription")]
        public string Description
        {
            get
            {
                // With no explicit description, the text of the type's DescriptionAttribute is
                // cached here. That is why an empty value can never be stored: the next read
                // refills it from the attribute.
                if (string.IsNullOrEmpty(_strDescription))
                {
                    object[] attr = GetType().GetCustomAttributes(typeof(DescriptionAttribute), true);
                    if (attr != null && attr.Length >= 1)
                    {
                        DescriptionAttribute da = (DescriptionAttribute)attr[0];
                        _strDescription = da.Description;
                    }
                }

                return _strDescription;
            }
            set { _strDescription = value; }
        }

        /// <summary>
        /// The Name of this ConfidenceSolver 
        /// </summary>
        /// <remarks>Each ConfidenceSolver in a particular Set (BloodHoundIndicator instance) should have a unique name</remarks>
        [GridCategory("\r\r\r\r\rDisplay"), DisplayName("\r\rName")]
        public override string Name
        {
            get
            {
                // Like Description, an empty name falls back to the type's display name and is
                // cached.
                if (string.IsNullOrEmpty(_strName))
                    _strName = GetType().GetDisplayNameFromAttributes();

                return _strName;
            }
            set
            {
                _strName = value;

                // A symbol is derived only while none exists. Renaming "trend" with an empty
                // symbol gives "T", and later renames keep that "T".
                if (string.IsNullOrEmpty(_strSymbol) && string.IsNullOrEmpty(_strName) == false)
                    _strSymbol = char.ToUpper(_strName[0]).ToString();
            }
        }

        /// <summary>
        /// The Color to use when plotting this ConfidenceSolver values.
        /// </summary>
        [GridCategory("\r\r\r\r\rDisplay"), DisplayName("Color of Plot"), XmlIgnore()]
        public Color PlotColor
        {
            get
            {
                return _colPlotColor;
            }
            set
            {
                _colPlotColor = value;
            }
        }

        /// <summary>
        /// PlotColor is XmlIgnore because Color does not serialize to XML; this string form carries
        /// it through saved settings.
        /// </summary>
        [Browsable(false)]
        public string PlotColorSerialize
        {
            get
            {
                return NinjaTrader.Gui.Design.SerializableColor.ToString(PlotColor);
            }
            set
            {
                PlotColor = NinjaTrader.Gui.Design.SerializableColor.FromString(value);
            }
        }

        /// <summary>
        /// The Symbol of this ConfidenceSolver for display purposes if
        /// it won't fit into requested spacing.
        /// </summary>
        /// <remarks>The Symbol of each ConfidenceSolver in a particular Set (BloodHoundIndicator instance) should be unique</remarks>
        [GridCategory("\r\r\r\r\rDisplay"), DisplayName("\r\rSymbol")]
        public string Symbol
        {
            get { return _strSymbol; }
            set { _strSymbol = value; }
        }

        /// <summary>
        /// The Solver's Type.
        /// </summary>
        [XmlIgnore()]
        [Browsable(false)]
        public EConfidenceSolvers SolverType
        {
            get
            {
                // Read from the type's attribute on every access; a type without
                // ConfidenceSolverTypeAttribute reports EConfidenceSolvers.None.
                object[] attrs = GetType().GetCustomAttributes(typeof(ConfidenceSolverTypeAttribute), true);

                if (attrs != null && attrs.Length >= 1)
                {
                    var csta = (ConfidenceSolverTypeAttribute)attrs[0];
                    return csta.SolverType;
                }
                return EConfidenceSolvers.None;
            }
        }

        /// <summary>
        /// InvertValue : True when the Calculated Value is 1.0 - x
        /// </summary>
        [GridCategory("\r\r\r\rBehavior")]
        [DisplayName("Invert Value"), Description("Change the value to (1 - value)")]
        public bool InvertValue
        {
            get { return _bInvertValue; }
            set { _bInvertValue = value; }
        }

        /// <summary>
        /// Evaluate
        /// </summary>
        [GridCategory("\r\r\r\rBehavior")]
        [Description("Evaluation options: choose to make this Solver only evaluate the Long or Short side, or evaluate both sides.")]
        public ELongShortEvaluation Evaluate
        {
            get { return _eEvaluate; }
            set { _eEvaluate = value; }
        }

        /// <summary>
        /// Enabled : If false this Confidence Solver will do nothing.
        /// </summary>
        [GridCategory("\r\r\r\rBehavior"), Description("Enabled")]
        public bool Enabled
        {
            get { return _bEnabled; }
            set { _bEnabled = value; }
        }

        /// <summary>
        /// BarsIndex : The BarsArrayIndex for which this ConfidenceSolver is setup for
        /// </summary>
        [Browsable(false)]
        public int BarsIndex
        {
            get { return _iBarsIndex; }
            set { _iBarsIndex = value; }
        }

        #endregion

        #region MultiThreaded Support

        public event UnhandledExceptionEventHandler NotifySolverRecoverableException;

        /// <summary>
        /// Reference comparison: the stored exception is replaced, and listeners are notified, only
        /// when a different instance is set, so storing the same instance again raises no event.
        /// </summary>
        protected internal void SetRecoverableException(IIndicatorServices parent, BloodHoundRecoverableException value)
        {
            var bh = parent.GetService<IBloodHound>();

            if (bh.GetRecoverableException(ID) != value)
            {
                bh.SetRecoverableException(ID, value);

                if (NotifySolverRecoverableException != null)
                {
                    // The event argument is non-terminating (false), so a recorded error does not
                    // stop the runtime.
                    NotifySolverRecoverableException(this, new UnhandledExceptionEventArgs(value, false));
                }
            }
        }

        protected internal void SetRecoverableException(IIndicatorServices parent, string msg)
        {
            SetRecoverableException(parent, new BloodHoundRecoverableException(msg, (LogicNode)null, this));
        }

        protected internal void SetRecoverableException(IIndicatorServices parent, string msg, params object[] args)
        {
            // msg is a composite format string; braces meant literally in it must be doubled.
            SetRecoverableException(parent, string.Format(msg, args));
        }

        protected internal BloodHoundRecoverableException GetRecoverableException(IIndicatorServices parent)
        {
            var bh = parent.GetService<IBloodHound>();

            return bh.GetRecoverableException(ID);
        }
        #endregion

        #region Utility Functions

        /// <summary>
        /// All series accessors index by BarsIndex, so they read the bars series this solver is set
        /// up for, not necessarily the primary one.
        /// </summary>
        public IDataSeries Open(IIndicatorServices parent)
        {
            return parent.GetService<IBarData>().Opens[BarsIndex];
        }

        public IDataSeries High(IIndicatorServices parent)
        {
            return parent.GetService<IBarData>().Highs[BarsIndex];
        }

        public IDataSeries Low(IIndicatorServices parent)
        {
            return parent.GetService<IBarData>().Lows[BarsIndex];
        }

        public IDataSeries Close(IIndicatorServices parent)
        {
            return parent.GetService<IBarData>().Closes[BarsIndex];
        }

        public IDataSeries Volume(IIndicatorServices parent)
        {
            return parent.GetService<IBarData>().Volumes[BarsIndex];
        }


        public Bars Bars(IIndicatorServices parent)
        {
            return parent.GetService<IBarData>().BarsArray[BarsIndex];
        }

        public int CurrentBar(IIndicatorServices parent)
        {
            return parent.GetService<IBarData>().BarsArray[BarsIndex].CurrentBar;
        }

        public double Round2TickSize(IIndicatorServices parent, double value)
        {
            return parent.GetService<IInstrumentInfo>().Round2TickSize(BarsIndex, value);
        }

        public double TickSize(IIndicatorServices parent)
        {
            return parent.GetService<IInstrumentInfo>().GetTickSize(BarsIndex);
        }

        #endregion

        #region Solver Requirements

        public Bars ReqBars(IIndicatorServices parent, SolverBarsPeriod req)
        {
            return parent.GetService<IBarData>().BarsArray[this.ReqBarsIndex(parent, req)];
        }

        public int ReqBarsIndex(IIndicatorServices parent, SolverBarsPeriod req)
        {
            return parent.GetService<IBloodHound>().ReqBarsIndex(req);
        }

        public bool HasEnoughBars(IIndicatorServices parent, int iBarsAgo, int iNeedBars)
        {
            // Strictly greater: CurrentBar must exceed iBarsAgo plus iNeedBars, so with 3 bars ago
            // and 10 needed it must be 14 or more.
            return CurrentBar(parent) > (iBarsAgo + iNeedBars);
        }

        public bool HasEnoughBars(IIndicatorServices parent, SolverBarsPeriod req, int iBarsAgoReq, int iNeedBars)
        {
            // The same rule applied to a requested period's bars, with a barsAgo counted on that
            // series.
            return ReqBars(parent, req).CurrentBar > (iBarsAgoReq + iNeedBars);
        }

        #endregion

        #region Data Series Support Methods

        /// <summary>
        /// Create BoolSeries from prototype Indicator
        /// </summary>
        protected BoolSeries CreateBoolSeries(IIndicatorServices parent)
        {
            // A one-period SMA over this solver's bars is used only as the host that sizes the
            // series. MaximumBarsLookBack.Infinite keeps every bar, so old values stay readable.
            return new BoolSeries(NinjaTraderIndicators.SMA(parent, Bars(parent), 1), MaximumBarsLookBack.Infinite);
        }

        /// <summary>
        /// Create DataSeries from prototype Indicator
        /// </summary>
        protected DataSeries CreateDataSeries(IIndicatorServices parent)
        {
            return new DataSeries(NinjaTraderIndicators.SMA(parent, Bars(parent), 1), MaximumBarsLookBack.Infinite);
        }

        /// <summary>
        /// Create IntSeries from prototype Indicator
        /// </summary>
        protected IntSeries CreateIntSeries(IIndicatorServices parent)
        {
            return new IntSeries(NinjaTraderIndicators.SMA(parent, Bars(parent), 1), MaximumBarsLookBack.Infinite);
        }

        #endregion

        #region ToString() Overrides

        /// <summary>
        /// Returns the Name of this ConfidenceSolver.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
        #endregion

        #region ICloneable Members

        /// <summary>
        /// Create a clone of this ConfidenceSolver.
        /// </summary>
        public object Clone()
        {
            // The type must have a public parameterless constructor, or CreateInstance throws.
            // Base fields are copied here; the subclass's own fields are copied by
            // MemberwiseClone(s).
            ConfidenceSolver s = (ConfidenceSolver)System.Activator.CreateInstance(GetType());
            s._strName = (string)this._strName.Clone();
            s._strDescription = (string)this._strDescription.Clone();
            s._bEnabled = this._bEnabled;
            s._eEvaluate = this._eEvaluate;
            s._colPlotColor = this.PlotColor;
            // The clone keeps the same ID, so it shares the recoverable-exception slot kept under
            // that ID.
            s.ID = this.ID;
            s._iBarsIndex = this._iBarsIndex;
            s._strSymbol = this._strSymbol;
            s._bInvertValue = this._bInvertValue;
            s._bCalcOnBarClose = this._bCalcOnBarClose;

            return MemberwiseClone(s);
        }

        #endregion

        #region IDisposable Members

        public virtual void Dispose()
        {
        }

        #endregion
    }
}
