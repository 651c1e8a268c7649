/*
 * Computes long and short confidence series for a chart from a template of confidence solvers, and
 * turns them into long and short signals using thresholds and an optional long-to-short ratio.
 * Initialize registers one extra bars series for each solver timeframe and sets up the plots and
 * lines. OnBarUpdate then fills history bar by bar on the primary series and handles live bars
 * through SolveCurrent. Each pass runs raw solver values, then logic (an average or logic
 * templates), then signals. A toolbar button, a logic combo box and a settings form feed edits
 * back in as custom events that re-solve all history or part of it. _Template is the lock shared
 * by bar updates and UI handlers, and _bRefreshRequired stops all solving once a bars-period edit
 * needs the indicator reloaded.
 */
using SolraFen.BloodHound;
using SolraFen.BloodHound.PlatformServices;
using SolraFen.Indicators;
using SolraFen.PlatformServices;
using SolraFen.Properties;
using SolraFen.Utils;
using SolraFen.Utils.PropertyGrid;
using SolraFen.Utils.Reflection;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;
using NinjaTrader.Cbi;
using NinjaTrader.Data;
using NinjaTrader.Gui.Chart;
using NinjaTrader.Gui.Design;
using NinjaTrader.PlatformServices;
using NinjaTrader.Utils;

namespace NinjaTrader.Indicator
{
    #region SiBloodHound

    /// <summary>
    /// Indicator that serves itself as IBloodHound and its state manager as IStateDataManager, so
    /// template nodes can reach both through GetService. It implements ICustomTypeDescriptor only
    /// so that GetProperties(Attribute[]) can hide grid properties that depend on other settings.
    /// </summary>
    [Description("A pluginable indicator that allows you figure out the confidence of a potential trade")]
    public class SiBloodHound : ServicedIndicator, ICustomTypeDescriptor, IBloodHound
    {
        /// <summary>
        /// Global default for the ratio check in LongSignal and ShortSignal; a logic template with
        /// OverrideThresholdSettings supplies its own value instead.
        /// </summary>
        private bool _bConfidenceUseCompare = false;
        /// <summary>
        /// When true, each logic template gets its own confidence and signal series in its state
        /// data. When false, only the selected template (or the solver average) is evaluated into
        /// Values[0] and Values[1].
        /// </summary>
        private bool _bEvaluateAllLogicTemplates = false;
        /// <summary>
        /// Re-entry guard for OnBarUpdate: set before the template update and solve and cleared
        /// after them. Initialize and OnStartUp also clear it.
        /// </summary>
        private volatile bool _bInUpdate;
        /// <summary>
        /// Lets OnBarUpdate call OnStartUp itself on the first update if the platform has not
        /// already done so.
        /// </summary>
        private volatile bool _bOnStartUpCalled = false;
        private bool _bPlayAlertSound;
        /// <summary>
        /// Static and shared by every instance, keyed by Instrument.Id. Holds the largest
        /// BarsArray.Length that any instance on that instrument has recorded through
        /// SetTimeframesExpected. Initialize pads with daily series up to this count.
        /// </summary>
        private static readonly Dictionary<string, int> _dicTimeframesExpected = new Dictionary<string, int>();
        /// <summary>
        /// Set when a bars-period list or bars-period property changes. While set, every Solve and
        /// Resolve method returns at once and OnBarUpdate only draws the press-F5 message.
        /// OnStartUp is the only place that clears it.
        /// </summary>
        private bool _bRefreshRequired;
        private BoolSeries _bsLongSignals;
        private bool _bShowRacingStripes = true;
        /// <summary>
        /// In tick mode (CalculateOnBarClose false), limits the alert sound to once per primary
        /// bar. It is cleared on the first tick of each bar.
        /// </summary>
        private bool _bSoundAlertPlayed;
        private BoolSeries _bsShortSignals;
        private bool _bWarnedAboutTrial = false;
        /// <summary>
        /// A long signal with comparison enabled needs long confidence greater than 1.5 times the
        /// absolute short confidence by default, and likewise for short.
        /// </summary>
        private double _dConfidenceCompareRatio = 1.5D;
        /// <summary>
        /// One stored recoverable exception per object ID; a new exception for the same ID replaces
        /// the old one. DrawRecoverableErrorMessage renders every entry.
        /// </summary>
        private Dictionary<int, BloodHoundRecoverableException> _dicExceptions = new Dictionary<int, BloodHoundRecoverableException>();
        /// <summary>
        /// Maps each requested SolverBarsPeriod to the BarsArray index that Add assigned to it. It
        /// is recreated empty in Initialize, so numbering restarts at 1 there.
        /// </summary>
        private Dictionary<SolverBarsPeriod, int> _dicRequestBarsIndices;
        /// <summary>
        /// Both thresholds are positive numbers. The short threshold is drawn as a negative line
        /// and compared against the absolute short confidence.
        /// </summary>
        private double _dLongThreshold = 0.8D;
        private double _dShortThreshold = 0.8D;
        private Font _ftLargeMessage = new Font(FontFamily.GenericSansSerif, 12F);
        private Font _ftSmallMessage = new Font(FontFamily.GenericSansSerif, 8F);
        /// <summary>
        /// Settings form, created only when a chart is present. OnShowBloodHoundDialog recreates it
        /// if the user closed it, and OnTermination closes and disposes it.
        /// </summary>
        private BloodHoundForm _formEditSettings;
        private string _strAlertSound;
        /// <summary>
        /// Handle of the drawn error text, kept so it can be removed once no exceptions remain.
        /// </summary>
        private ITextFixed _tfErrorMessage;
        /// <summary>
        /// Holds per-node state data (long/short output series, signal series, last values). The
        /// constructor registers it as the IStateDataManager service, and GetNodeDataSeries reads
        /// it back through that service.
        /// </summary>
        private GenericStateDataManager<BloodHoundNodeStateData> _stateDataManager = new GenericStateDataManager<BloodHoundNodeStateData>();
        /// <summary>
        /// The template is both the model and the monitor that serializes bar updates against UI
        /// events. Almost every method that reads or changes it does so inside lock(_Template).
        /// </summary>
        private BloodHoundTemplate _Template = new BloodHoundTemplate();
        private ToolStrip _toolStrip;
        private ToolStripButton _toolStripButton;
        private ToolStripComboBox _toolStripComboBox;
        private ToolStripSeparator _toolStripSeparator;

        #region Static StaticDate
        /// <summary>
        /// Wraps the nullable date in a class because a Nullable&lt;DateTime&gt; field cannot be
        /// marked volatile, while a reference to this class can.
        /// </summary>
        class StaticDate
        {
            public DateTime? LatestDate = null;
        }
        /// <summary>
        /// Static, so every instance shares it. Initialize stamps it with the current time.
        /// </summary>
        private static volatile StaticDate _stLatestDate = new StaticDate();
        #endregion


        public SiBloodHound()
        {
            // Both services must exist before Initialize, because _Template.Initialize(this) and
            // the state-data lookups resolve them through GetService.
            AddService((IBloodHound)this);
            AddService<IStateDataManager<BloodHoundNodeStateData>>(_stateDataManager);
        }

        /// <summary>
        /// Registers one solver timeframe as an extra bars series and returns the BarsArray index
        /// it should occupy. That index equals the count of earlier registrations plus one, so
        /// calls must happen in the same order the platform appends series, and only from
        /// Initialize.
        /// </summary>
        private int Add(SolverBarsPeriod bar)
        {
            // A strategy implementing ITimeframeOverride may swap any typed timeframe for its own
            // period; a null override keeps the template's period.
            if(bar.TimeframeType != ETimeframeType.Untyped && Strategy is ITimeframeOverride)
            {
                SolverBarsPeriod sbpOverride = ((ITimeframeOverride)Strategy).GetOverrideFor(bar.TimeframeType);
                if(sbpOverride != null)
                {
                    bar = sbpOverride;
                }
            }
            // Each special chart type has its own platform Add overload. An empty Instrument on
            // the period means the chart's own instrument.
            if(bar.ID == PeriodType.LineBreak)
            {
                if(string.IsNullOrEmpty(bar.Instrument))
                {
                    AddLineBreak(Instrument.FullName, bar.BasePeriodType, bar.BasePeriodValue, bar.Value, bar.MarketDataType);
                }
                else
                {
                    AddLineBreak(bar.Instrument, bar.BasePeriodType, bar.BasePeriodValue, bar.Value, bar.MarketDataType);
                }
            }
            else if(bar.ID == PeriodType.Renko)
            {
                if(string.IsNullOrEmpty(bar.Instrument))
                {
                    AddRenko(Instrument.FullName, bar.Value, bar.MarketDataType);
                }
                else
                {
                    AddRenko(bar.Instrument, bar.Value, bar.MarketDataType);
                }
            }
            else if(bar.ID == PeriodType.Kagi)
            {
                if(string.IsNullOrEmpty(bar.Instrument))
                {
                    AddKagi(Instrument.FullName, bar.BasePeriodType, bar.BasePeriodValue, bar.ReversalKagi, bar.ReversalType, bar.MarketDataType);
                }
                else
                {
                    AddKagi(bar.Instrument, bar.BasePeriodType, bar.BasePeriodValue, bar.ReversalKagi, bar.ReversalType, bar.MarketDataType);
                }
            }
            else if(bar.ID == PeriodType.PointAndFigure)
            {
                if (string.IsNullOrEmpty(bar.Instrument))
                {
                    AddPointAndFigure(Instrument.FullName, bar.BasePeriodType, bar.BasePeriodValue, bar.BoxSize, bar.ReversalPointAndFigure, bar.PointAndFigurePriceType, bar.MarketDataType);
                }
                else
                {
                    AddPointAndFigure(bar.Instrument, bar.BasePeriodType, bar.BasePeriodValue, bar.BoxSize, bar.ReversalPointAndFigure, bar.PointAndFigurePriceType, bar.MarketDataType);
                }
            }
            else
            {
                // The short overload is only used for the chart instrument with Last data; any
                // other instrument or market data type goes through the full overload.
                if (string.IsNullOrEmpty(bar.Instrument) && bar.MarketDataType == MarketDataType.Last)
                {
                    Add(bar.ID, bar.Value);
                }
                else
                {
                    Add(bar.Instrument, bar.ID, bar.Value, bar.MarketDataType);
                }
            }

            // Example: with no earlier registrations the first period gets index 1 and the second
            // gets index 2, because index 0 is the primary series.
            int iBarsIndex = _dicRequestBarsIndices.Count + 1;
            bar.BarsIndex = iBarsIndex;
            // The chosen index is written back onto the period too, so solvers can read their own
            // BarsIndex. Adding the same key twice throws from Dictionary.Add.
            _dicRequestBarsIndices.Add(bar, iBarsIndex);

            // For period IDs whose enum value is above LineBreak, the platform's Period at that
            // index is overwritten with every field of the SolverBarsPeriod, including Value2,
            // which no Add overload above takes.
            if(bar.ID > PeriodType.LineBreak)
            {
                Period barsPeriod = BarsPeriods[iBarsIndex];
                barsPeriod.BasePeriodType = bar.BasePeriodType;
                barsPeriod.BasePeriodValue = bar.BasePeriodValue;
                barsPeriod.MarketDataType = bar.MarketDataType;
                barsPeriod.PointAndFigurePriceType = bar.PointAndFigurePriceType;
                barsPeriod.ReversalType = bar.ReversalType;
                barsPeriod.Value = bar.Value;
                barsPeriod.Value2 = bar.Value2;
            }

            return iBarsIndex;
        }

        /// <summary>
        /// Converts a bars-ago on the primary series into the matching bars-ago on another series,
        /// aligned by time. It returns 0 if either series has not produced a bar yet.
        /// </summary>
        private int CalcBarsAgoForBarIndex(int iBarsIndex, int iMainBarsAgo)
        {
            int i;
            if (Bars.CurrentBar < 0 || BarsArray[iBarsIndex].CurrentBar < 0)
            {
                i = 0;
            }
            else
            {
                // The end time of the primary bar being solved is the moment to align to.
                DateTime previousEndTime = Bars.GetTimeEnd(Bars.CurrentBar - iMainBarsAgo);
                int barUsedForThisBar = BarsArray[iBarsIndex].GetBar(previousEndTime);
                // When GetBar lands on a secondary bar stamped after that end time, that bar was
                // not complete yet. Historically, or when looking back, it steps to the previous
                // bar so only closed data is used. Example: a primary bar ending at 10:05 maps to
                // a 15-minute bar stamped 10:15 at index 40, so it uses 39; with that series'
                // CurrentBar at 42, the result is 3.
                if ((Historical || iMainBarsAgo != 0) && (BarsArray[iBarsIndex].Get(barUsedForThisBar).Time > previousEndTime && barUsedForThisBar > 0))
                {
                    barUsedForThisBar--;
                }

                // Bars-ago is measured from the secondary series' own CurrentBar, not the
                // primary's.
                i = BarsArray[iBarsIndex].CurrentBar - barUsedForThisBar;
            }
            return i;
        }

        /// <summary>
        /// Removes the recoverable exception stored for the given object and redraws the error message.
        /// </summary>
        /// <param name="iObjectID"></param>
        public void ClearRecoverableException(int iObjectID)
        {
            IndicatorBase.CustomEvent ceRedraw = null;
            if (_dicExceptions.ContainsKey(iObjectID))
            {
                _dicExceptions.Remove(iObjectID);
                if (ceRedraw == null)
                {
                    ceRedraw = delegate
                    {
                        DrawRecoverableErrorMessage();
                    };
                }
                // The redraw goes through TriggerCustomEvent, the same route every other redraw
                // and re-solve in this class takes.
                TriggerCustomEvent(ceRedraw, null);
            }
        }

        /// <summary>
        /// The form edits the same _Template instance the indicator solves from. Every event wired
        /// here must be unwired in RemoveBloodHoundFormLinks. Added and removed bars periods share
        /// one handler.
        /// </summary>
        private void CreateBloodHoundForm()
        {
            _formEditSettings = new BloodHoundForm(_Template, true);
            _formEditSettings.LogicChanged += OnLogicTemplateChanged;
            _formEditSettings.PropertyChanged += OnPropertyValueChanged;
            _formEditSettings.LogicTemplateAdded += OnLogicTemplateAdded;
            _formEditSettings.LogicTemplateRemoved += OnLogicTemplateRemoved;
            _formEditSettings.SolverAdded += OnSolverAdded;
            _formEditSettings.SolverRemoved += OnSolverRemoved;
            _formEditSettings.SolverMoved += OnSolverMoved;
            _formEditSettings.BarsPeriodAdded += OnSolverBarsPeriodListChanged;
            _formEditSettings.BarsPeriodRemoved += OnSolverBarsPeriodListChanged;
        }

        public BoolSeries CreateBoolSeries()
        {
            // Infinite lookback, so series handed to template nodes keep every bar, matching the
            // indicator's own MaximumBarsLookBack set in Initialize.
            BoolSeries bsNew = new BoolSeries(this, MaximumBarsLookBack.Infinite);
            return bsNew;
        }

        public DataSeries CreateDataSeries()
        {
            DataSeries dsNew = new DataSeries(this, MaximumBarsLookBack.Infinite);
            return dsNew;
        }

        public IntSeries CreateIntSeries()
        {
            IntSeries isNew = new IntSeries(this, MaximumBarsLookBack.Infinite);
            return isNew;
        }

        /// <summary>
        /// Adds a separator, a template button and a logic combo box to the chart's "tsrTool"
        /// strip. Item names carry the template's hash code so RemoveToolStripButtons can find them
        /// by key.
        /// </summary>
        private void CreateToolButton()
        {
            if (ChartControl != null)
            {
                //Find our tool strip

                _toolStrip = (ToolStrip)ChartControl.Controls["tsrTool"];
                // The suffix is recomputed in RemoveToolStripButtons, so both calls must see the
                // same _Template object for removal by key to match.
                var templateName = _Template != null ? _Template.GetHashCode().ToString() : GetHashCode().ToString();
                // Existing items with the same names are removed first, so repeated calls do not
                // stack duplicate controls.
                RemoveToolStripButtons();


                _toolStripSeparator = new ToolStripSeparator();
                _toolStripSeparator.Name = "separator" + templateName;
                _toolStrip.Items.Add(_toolStripSeparator);

                //Create our button

                _toolStripButton = new ToolStripButton(SolraFen.Properties.Resources.BloodHoundTemplate);

                _toolStripButton.Name = "toggleBloodHoundDialog" + templateName;
                _toolStripButton.Click += OnShowBloodHoundDialog;
                _toolStripButton.Enabled = true;
                _toolStripButton.ForeColor = Color.DarkBlue;
                _toolStrip.Items.Add(_toolStripButton);

                _toolStripComboBox = new ToolStripComboBox("selectCurrentLogicTemplate" + templateName);
                _toolStripComboBox.SelectedIndexChanged += OnLogicTemplateSelected;
                _toolStripComboBox.AutoSize = true;
                _toolStripComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
                _toolStrip.Items.Add(_toolStripComboBox);
                // Fills the combo box and button text from the current template.
                UpdateToolButton();
            }
        }

        /// <summary>
        /// Custom-event callbacks: each unpacks the state object given to TriggerCustomEvent and
        /// runs the matching resolve inside the indicator's event context.
        /// </summary>
        private void CustomEventResolveAll(object state)
        {
            TraceLog("CustomEventResolveAll()");
            ResolveAll();
        }

        private void CustomEventResolveLogicOnly(object state)
        {
            // A null state means every logic template; ResolveLogicOnly passes it on unchanged.
            LogicTemplate logicTemplate = (LogicTemplate)state;
            ResolveLogicOnly(logicTemplate);
        }

        private void CustomEventResolveSolversOnly(object state)
        {
            ResolveSolversOnly((IEnumerable<ConfidenceSolver>)state);
        }

        /// <summary>
        /// Rebuilds the error banner from all stored recoverable exceptions, or removes the banner
        /// when none remain.
        /// </summary>
        private void DrawRecoverableErrorMessage()
        {
            if (_dicExceptions.Count > 0)
            {
                // Each entry is tagged by logic node when present, otherwise by solver, then
                // followed by its message on its own line. Example: one solver named RSI with
                // message "bad input" gives "Errors: [Solver: RSI] bad input".
                StringBuilder sb = new StringBuilder("Errors: ");
                foreach (BloodHoundRecoverableException ex in _dicExceptions.Values)
                {
                    if (ex.LogicNode != null)
                    {
                        sb.AppendFormat("[Logic Node: {0}] ", ex.LogicNode.Name);
                    }
                    else if (ex.Solver != null)
                    {
                        sb.AppendFormat("[Solver: {0}] ", ex.Solver.Name);
                    }

                    sb.AppendLine(ex.Message);
                }


                // The fixed tag "ErrorMessage" makes each call replace the earlier banner instead
                // of adding another.
                _tfErrorMessage = DrawTextFixed("ErrorMessage", sb.ToString(), TextPosition.TopRight, Color.White, _ftSmallMessage, Color.Black, Color.Red, 100);
                lock(_Template)
                {
                    // Every redraw with errors also writes a warning to the log.
                    Log(("BloodHound template errors in template: " + _Template.Name) + sb.ToString(), LogLevel.Warning);
                }
            }
            else
            {
                if (_tfErrorMessage != null)
                {
                    RemoveDrawObject(_tfErrorMessage);
                    _tfErrorMessage = null;
                }
            }
        }

        private void DrawRefreshRequireMessage()
        {
            // The constant tag means repeated calls from OnBarUpdate replace the same centered
            // text.
            DrawTextFixed("RefreshReqMessage", Resources.PressTheF5KeyToUpdateBloodHound, TextPosition.Center, Color.White, _ftLargeMessage, Color.Red, Color.Black, 100);
        }


        /// <summary>
        /// The ICustomTypeDescriptor members all delegate to the type-level TypeDescriptor, except
        /// GetProperties(Attribute[]) which filters, and GetPropertyOwner.
        /// </summary>
        public AttributeCollection GetAttributes()
        {
            return TypeDescriptor.GetAttributes(GetType());
        }

        public string GetClassName()
        {
            return TypeDescriptor.GetClassName(GetType());
        }

        public string GetComponentName()
        {
            return TypeDescriptor.GetComponentName(GetType());
        }

        public TypeConverter GetConverter()
        {
            return TypeDescriptor.GetConverter(GetType());
        }

        public EventDescriptor GetDefaultEvent()
        {
            return TypeDescriptor.GetDefaultEvent(GetType());
        }

        public PropertyDescriptor GetDefaultProperty()
        {
            return TypeDescriptor.GetDefaultProperty(GetType());
        }

        public object GetEditor(Type editorBaseType)
        {
            return TypeDescriptor.GetEditor(GetType(), editorBaseType);
        }

        public EventDescriptorCollection GetEvents()
        {
            return TypeDescriptor.GetEvents(GetType());
        }

        public EventDescriptorCollection GetEvents(Attribute[] attributes)
        {
            return TypeDescriptor.GetEvents(GetType(), attributes);
        }

        /// <summary>
        /// Returns the long or short confidence value for the given logic template.
        /// </summary>
        /// <param name="direction"></param>
        /// <param name="iLogicTemplateID"></param>
        /// <param name="iBarsAgo"></param>
        /// <returns></returns>
        public double GetLogicConfidenceValue(MarketPosition direction, int iLogicTemplateID, int iBarsAgo)
        {
            LogicTemplate logicTemplate = _Template.GetLogicTemplate(iLogicTemplateID);
            double dValue;
            if (direction == MarketPosition.Long)
            {
                if (EvaluateAllLogicTemplates && iLogicTemplateID != -1 && logicTemplate != null)
                {
                    DataSeries dsLogicResults = LogicTemplateConfidence(logicTemplate, MarketPosition.Long);
                    dValue = dsLogicResults[iBarsAgo];
                }
                else
                {
                    dValue = Values[0][iBarsAgo]; // Long Confidence
                }
            }
            else
            {
                if (EvaluateAllLogicTemplates && iLogicTemplateID != -1 && logicTemplate != null)
                {
                    DataSeries dsLogicResults = LogicTemplateConfidence(logicTemplate, MarketPosition.Short);
                    // Per-template short series are stored as zero or negative by SolveLogic, so
                    // negating gives a positive value. The Values[1] path returns the stored value
                    // unchanged.
                    dValue = -dsLogicResults[iBarsAgo];
                }
                else
                {
                    dValue = Values[1][iBarsAgo]; // Short Confidence
                }
            }
            return dValue;
        }

        /// <summary>
        /// Returns the long or short signals for the given logic template (or the selected logic template if -1).
        /// </summary>
        /// <param name="direction"></param>
        /// <param name="iLogicTemplateID"></param>
        /// <param name="iBarsAgo"></param>
        /// <returns></returns>
        public bool GetLogicSignalValue(MarketPosition direction, int iLogicTemplateID, int iBarsAgo)
        {
            LogicTemplate logicTemplate = _Template.GetLogicTemplate(iLogicTemplateID);
            bool bValue;
            if (direction == MarketPosition.Long)
            {
                if (EvaluateAllLogicTemplates && iLogicTemplateID != -1 && logicTemplate != null)
                {
                    BoolSeries bsLogicSignals = LogicTemplateSignals(logicTemplate, MarketPosition.Long);
                    bValue = bsLogicSignals[iBarsAgo];
                }
                else
                {
                    bValue = LongSignals[iBarsAgo];
                }
            }
            else
            {
                if (EvaluateAllLogicTemplates && iLogicTemplateID != -1 && logicTemplate != null)
                {
                    BoolSeries bsLogicSignals = LogicTemplateSignals(logicTemplate, MarketPosition.Short);
                    bValue = bsLogicSignals[iBarsAgo];
                }
                else
                {
                    bValue = ShortSignals[iBarsAgo];
                }
            }
            return bValue;
        }

        /// <summary>
        /// Fetches a node's long or short output series from the state data manager, passing the
        /// node itself as the creation argument. It throws if no state exists. Any direction other
        /// than Long yields the short series.
        /// </summary>
        public DataSeries GetNodeDataSeries(LogicTemplateChild node, MarketPosition direction)
        {
            BloodHoundNodeStateData stateData = GetService<IStateDataManager<BloodHoundNodeStateData>>().GetStateData(node, this, node);
            if (stateData == null)
            {
                throw new InvalidOperationException("State Data should have been dynamically created.");
            }
            DataSeries dsTemp;
            if (direction != MarketPosition.Long)
            {
                dsTemp = ((NinjaTraderDataSeries)stateData.ShortOutput).DataSeries;
            }
            else
            {
                dsTemp = ((NinjaTraderDataSeries)stateData.LongOutput).DataSeries;
            }

            return dsTemp;
        }


        /// <summary>
        /// The unfiltered overload; only the attribute-filtered one below hides properties.
        /// </summary>
        public PropertyDescriptorCollection GetProperties()
        {
            return TypeDescriptor.GetProperties(GetType());
        }

        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            PropertyDescriptorCollection colProps = TypeDescriptor.GetProperties(GetType(), attributes);
            // TypeDescriptor returns a read-only collection, so the descriptors are copied into a
            // new collection that ModifyProperties can remove from.
            PropertyDescriptor[] newProps = new PropertyDescriptor[colProps.Count];
            colProps.CopyTo(newProps, 0);

            // Create a PropertyDescriptorCollection from the newly filled list.
            PropertyDescriptorCollection retProps = new PropertyDescriptorCollection(newProps);
            ModifyProperties(retProps);
            return retProps;
        }

        /// <summary>
        /// Every property descriptor belongs to this indicator, so the grid always edits this
        /// instance.
        /// </summary>
        public object GetPropertyOwner(PropertyDescriptor pd)
        {
            return this;
        }

        /// <summary>
        /// Returns the recoverable exception stored for the given object, or null.
        /// </summary>
        /// <param name="iObjectID"></param>
        /// <returns></returns>
        public BloodHoundRecoverableException GetRecoverableException(int iObjectID)
        {
            if (_dicExceptions.ContainsKey(iObjectID))
            {
                return _dicExceptions[iObjectID];
            }
            else
            {
                return null;
            }
        }

        public DataSeries GetSolverDataSeries(int iSolverID, MarketPosition direction)
        {
            return GetNodeDataSeries(_Template.GetSolverFromID(iSolverID), direction);
        }

        /// <summary>
        /// Returns the specified solver value
        /// </summary>
        /// <param name="iSolverID"></param>
        /// <param name="direction"></param>
        /// <param name="iBarsAgo"></param>
        /// <returns></returns>
        public double GetSolverValue(int iSolverID, MarketPosition direction, int iBarsAgo)
        {
            if (_Template != null)
            {
                ConfidenceSolver solver = _Template.GetSolverFromID(iSolverID);
                if (solver == null)
                {
                    return 0;
                }

                DataSeries dsSolver = GetNodeDataSeries(solver, direction);
                // Bars reset by SetDestSolverValue for a NaN result count as empty here and yield
                // 0.
                if (dsSolver.ContainsValue(iBarsAgo))
                {
                    return Math.Abs(dsSolver[iBarsAgo]);
                }
            }

            return 0;
        }

        /// <summary>
        /// Data-series-not-initialized errors, direct or as the inner exception, are only logged at
        /// Alert level. Every other exception goes to the shared handler along with the template
        /// and chart.
        /// </summary>
        private void HandleException(Exception ex)
        {
            if ((ex is IndicatorDataSeriesNotInitializedException) || (ex.InnerException != null && ex.InnerException is IndicatorDataSeriesNotInitializedException))
            {
                //Dont handle these exceptions. Simple Logging will do here.
                Log(ex.Message, LogLevel.Alert);
            }
            else
            {
                BloodHoundExceptionHandler.HandleException(ex, _Template, ChartControl, false);
            }
        }

        #region Initialization and Destruction

        /// <summary>
        ///  This method is called when the indicator is created and only executed once.  Create objects that are of long term value for the life time of the instance of the indicator.
        /// </summary>
        protected override void Initialize()
        {
            try
            {
                ResolveDomainForPropertyGrid.ResolveDomainsForPropertyGrid();
                // Stamps the shared static date with the current time.
                SiBloodHound._stLatestDate.LatestDate = DateTime.Now;
                _bInUpdate = false;
                _bOnStartUpCalled = false;
                // A fresh map, so Add numbers extra series from 1 again.
                _dicRequestBarsIndices = new Dictionary<SolverBarsPeriod, int>();
                Overlay = false;
                ForceMaximumBarsLookBack256 = false;
                // Infinite lookback here pairs with the 256 cap in the Resolve methods, which
                // applies only if a 256 lookback is forced later.
                MaximumBarsLookBack = MaximumBarsLookBack.Infinite;
                DrawOnPricePanel = false;

                // With no template or instrument nothing else is set up: no plots, lines, series
                // or signal buffers.
                if (_Template != null && Instrument != null)
                {
                    // Signal buffers are created before the template initializes, so nodes can
                    // rely on them.
                    ShortSignals = new BoolSeries(this, MaximumBarsLookBack);
                    LongSignals = new BoolSeries(this, MaximumBarsLookBack);

                    lock (_Template)
                    {
                        // Setup Plots
                        Add(new Plot(Color.Transparent, PlotStyle.Bar, "Long Confidence"));
                        // Plots 0 and 1 back Values[0] (ConfidenceLong) and Values[1]
                        // (ConfidenceShort). They start transparent so OnStartUp can tell they
                        // were never colored and give them green/red and the chart's bar width.
                        Plots[0].Pen.Width = 3F;
                        Plots[0].PlotStyle = PlotStyle.Bar;
                        Add(new Plot(Color.Transparent, PlotStyle.Bar, "Short Confidence"));
                        Plots[1].Pen.Width = 3F;
                        Plots[1].PlotStyle = PlotStyle.Bar;

                        #region Setup the BarsPeriods for each solver

                        // Setup our bar periods
                        foreach (SolverBarsPeriod sbp in _Template.Timeframes)
                        {
                            // DefaultPeriod entries are not added as extra series and get no entry
                            // in _dicRequestBarsIndices.
                            if (!(sbp is DefaultPeriod))
                            {
                                Add(sbp);
                            }
                        }

                        //Add a stub entry if we need to. The NT framework relies on this first entry.
                        lock (_dicTimeframesExpected)
                        {
                            // Pads with daily series until BarsArray reaches the count recorded
                            // for this instrument. Example: expected 5 with 3 template timeframes
                            // adds 2 Day series. These padding series are not recorded in
                            // _dicRequestBarsIndices.
                            if (Instrument != null && _dicTimeframesExpected.ContainsKey(Instrument.Id))
                            {
                                int iTimeframesExpected = _dicTimeframesExpected[Instrument.Id];
                                for (int iCount = 0; iCount < iTimeframesExpected - _Template.Timeframes.Count; iCount++)
                                {
                                    Add(PeriodType.Day, 1);
                                }
                            }
                        }
                        #endregion

                        // Reserves twenty line plots after the two confidence plots, a long and a
                        // short one for each of 0 to 9.
                        for (int iDummyPlot = 0; iDummyPlot < 10; iDummyPlot++)
                        {
                            Add(new Plot(Color.Green, PlotStyle.Line, "Long " + iDummyPlot));
                            Add(new Plot(Color.Red, PlotStyle.Line, "Short " + iDummyPlot));
                        }
                        // Line order matters: the LongThreshold setter writes Lines[0] and the
                        // ShortThreshold setter writes Lines[1] (negated).
                        Add(new Line(Color.GreenYellow, _dLongThreshold, "Long Threshold"));
                        Add(new Line(Color.OrangeRed, -_dShortThreshold, "Short Threshold"));
                        Add(new Line(Color.White, 0, "Divider"));

                        // Per-template state must be registered before anything reads it through
                        // LogicTemplateConfidence or LogicTemplateSignals, which return null
                        // without it.
                        if(EvaluateAllLogicTemplates && _Template.HasLogicTemplates)
                        {
                            CreateBloodHoundNodeStateDataWrapper wrapper = new CreateBloodHoundNodeStateDataWrapper(true, null);
                            foreach (LogicTemplate logicTemplate in _Template.LogicTemplates)
                            {
                                GetService<IStateDataManager<BloodHoundNodeStateData>>().RegisterStateData(logicTemplate, this, wrapper);
                            }
                        }

                        // The template initializes last, once plots, series and bars indices
                        // exist.
                        _Template.Initialize(this);
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are reported through HandleException and then rethrown to the
                // platform.
                HandleException(ex);
                throw ex;
            }

        }

        /// <summary>
        /// With all templates evaluated, returns that template's own confidence series, or null if
        /// none is registered. Otherwise the template is ignored and the main output series is
        /// returned.
        /// </summary>
        private DataSeries LogicTemplateConfidence(LogicTemplate logicTemplate, MarketPosition direction)
        {
            if (EvaluateAllLogicTemplates)
            {
                BloodHoundNodeStateData sdbhnTemp = GetService<IStateDataManager<BloodHoundNodeStateData>>().GetStateData(logicTemplate, this, null);
                if (sdbhnTemp == null)
                {
                    return null;
                }
                else
                {
                    if (direction == MarketPosition.Long)
                    {
                        return ((NinjaTraderDataSeries)sdbhnTemp.LongOutput).DataSeries;
                    }
                    else
                    {
                        return ((NinjaTraderDataSeries)sdbhnTemp.ShortOutput).DataSeries;
                    }
                }
            }
            else
            {
                if (direction == MarketPosition.Long)
                {
                    return Values[0];
                }
                else
                {
                    return Values[1];
                }
            }
        }

        /// <summary>
        /// Same rule as LogicTemplateConfidence, but for signal series; without evaluate-all it
        /// returns LongSignals or ShortSignals.
        /// </summary>
        private BoolSeries LogicTemplateSignals(LogicTemplate logicTemplate, MarketPosition direction)
        {
            if (EvaluateAllLogicTemplates)
            {
                BloodHoundNodeStateData sdbhnTemp = GetService<IStateDataManager<BloodHoundNodeStateData>>().GetStateData(logicTemplate, this, null);
                if (sdbhnTemp == null)
                {
                    return null;
                }
                else
                {
                    if (direction == MarketPosition.Long)
                    {
                        return ((NinjaTraderBoolSeries)sdbhnTemp.LongSignals).BoolSeries;
                    }
                    else
                    {
                        return ((NinjaTraderBoolSeries)sdbhnTemp.ShortSignals).BoolSeries;
                    }
                }
            }
            else
            {
                if (direction == MarketPosition.Long)
                {
                    return LongSignals;
                }
                else
                {
                    return ShortSignals;
                }
            }
        }

        /// <summary>
        /// Returns whether the long confidence produces a long signal.
        /// </summary>
        /// <param name="dLongConfidence"></param>
        /// <param name="dShortConfidence"></param>
        /// <returns></returns>
        private bool LongSignal(double dLongConfidence, double dShortConfidence, LogicTemplate logicTemplate)
        {
            double dThreshold;
            bool bConfidenceUseCompare;
            double dConfidenceCompareRatio;
            // A logic template can replace all three settings at once; with no template, or no
            // override, the indicator's own properties apply.
            if (logicTemplate != null && logicTemplate.OverrideThresholdSettings)
            {
                dThreshold = logicTemplate.LongThreshold;
                bConfidenceUseCompare = logicTemplate.ConfidenceUseCompare;
                dConfidenceCompareRatio = logicTemplate.ConfidenceCompareRatio;

            }
            else
            {
                dThreshold = LongThreshold;
                bConfidenceUseCompare = ConfidenceUseCompare;
                dConfidenceCompareRatio = ConfidenceCompareRatio;
            }
            // Long confidence below the threshold never signals, whatever the comparison says.
            if(dLongConfidence < dThreshold)
            {
                return false;
            }
            // With comparison on, a zero short confidence passes, and otherwise long divided by
            // absolute short must exceed the ratio. Example: threshold 0.8, ratio 1.5, long 0.9,
            // short -0.5 gives 1.8 and a signal; with short -0.7 it gives about 1.29 and no
            // signal.
            return !(bConfidenceUseCompare) || ( (Math.Abs(dShortConfidence) == 0) || (((dLongConfidence / (Math.Abs(dShortConfidence))) > dConfidenceCompareRatio)));
        }

        /// <summary>
        /// Hides the ratio while comparison is off and the sound file while sound is off. The
        /// RefreshProperties attributes on the two toggles make the grid query again, so these
        /// removals take effect right away.
        /// </summary>
        private void ModifyProperties(PropertyDescriptorCollection col)
        {
            if (ConfidenceUseCompare == false)
            {
                col.Remove("ConfidenceCompareRatio");
            }

            if(PlayAlertSound == false)
            {
                col.Remove("AlertSound");
            }
        }

        /// <summary>
        /// Builds a text report of each enabled solver's long and short values and notes for one
        /// bar. It only does so while the primary series is in progress and a template exists;
        /// otherwise it returns an empty string.
        /// </summary>
        public string Notes(int iBarsAgo)
        {
            StringBuilder sb = new StringBuilder();
            if(BarsInProgress == 0 && _Template != null)
            {
                lock(_Template)
                {
                    if (ConfidenceLong.Count > 0 && ConfidenceShort.Count > 0)
                    {
                        // Index 0 of this list is the primary bars-ago; each later index is the
                        // aligned bars-ago on that BarsArray series.
                        List<int> lstBarsAgoForBarsIndex = new List<int>() { iBarsAgo };
                        for (int iBarsIndex = 1; iBarsIndex < BarsArray.Length; iBarsIndex++)
                        {
                            lstBarsAgoForBarsIndex.Add(CalcBarsAgoForBarIndex(iBarsIndex, iBarsAgo));
                        }

                        // Each requested period maps to its own aligned bars-ago, so a solver can
                        // read other timeframes at the matching moment.
                        Dictionary<SolverBarsPeriod, int> bpBarsAgo = new Dictionary<SolverBarsPeriod, int>(new SolverBarsPeriodComparer());
                        Dictionary<SolverBarsPeriod, int> requestedBarsIndexes = new Dictionary<SolverBarsPeriod, int>(_dicRequestBarsIndices);
                        foreach (SolverBarsPeriod bp in _dicRequestBarsIndices.Keys)
                        {
                            int iBarsIndex = ReqBarsIndex(bp);
                            bpBarsAgo.Add(bp, lstBarsAgoForBarsIndex[iBarsIndex]);
                        }

                        BarsPeriodBarsAgo barAgo = new BarsPeriodBarsAgo(bpBarsAgo, requestedBarsIndexes, iBarsAgo);

                        for(int iSolver = 0; iSolver < _Template.Solvers.Count; iSolver++)
                        {
                            ConfidenceSolver solver = _Template.Solvers[iSolver];
                            if(!solver.Enabled)
                            {
                                continue;
                            }
                            // A value already stored for the bar is read back through
                            // GetSolverValue. Otherwise the solver computes it now at its own
                            // series' bars-ago, without storing the result.
                            double dValue = GetNodeDataSeries(solver, MarketPosition.Long).ContainsValue(iBarsAgo) ? GetSolverValue(solver.ID, MarketPosition.Long, iBarsAgo) : solver.CalculateValue(this, MarketPosition.Long, solver.BarsIndex, lstBarsAgoForBarsIndex[solver.BarsIndex], barAgo);
                            double dValue2 = GetNodeDataSeries(solver, MarketPosition.Short).ContainsValue(iBarsAgo) ? GetSolverValue(solver.ID, MarketPosition.Short, iBarsAgo) : solver.CalculateValue(this, MarketPosition.Short, solver.BarsIndex, lstBarsAgoForBarsIndex[solver.BarsIndex], barAgo);
                            
                            string strVal1 = solver.Notes(MarketPosition.Long, solver.BarsIndex, lstBarsAgoForBarsIndex[solver.BarsIndex], barAgo, dValue);
                            string strVal2 = solver.Notes(MarketPosition.Short, solver.BarsIndex, lstBarsAgoForBarsIndex[solver.BarsIndex], barAgo, dValue2);
                            // Each solver contributes three lines: its name, then indented Long
                            // and Short notes.
                            sb.AppendFormat("{0}\r\n  Long: {1}\r\n  Short: {2}\r\n", solver.ToString(), strVal1, strVal2);
                        }
                    }
                }
            }
            return sb.ToString();
        }


        #endregion

        #region Events

        /// <summary>
        /// Called on each bar update event (incoming tick)
        /// </summary>
        protected override void OnBarUpdate()
        {
            try
            {
                // The platform may reach OnBarUpdate before OnStartUp has run, so it is forced
                // here once.
                if (!_bOnStartUpCalled)
                {
                    OnStartUp();
                }

                // After a bars-period edit nothing is solved until the indicator is reloaded; only
                // the prompt is redrawn.
                if (_bRefreshRequired)
                {
                    DrawRefreshRequireMessage();
                    return;
                }

                // CurrentBar of -1 means no bar exists yet.
                if (_bInUpdate == false && CurrentBar != -1)
                {
                    _bInUpdate = true;
                    if (_Template != null)
                    {
                        lock (_Template)
                        {
                            // The template updates on every series' update, including secondary
                            // ones, before anything is solved.
                            _Template.Update(this);
                            if (ConfidenceLong.Count > 0 && ConfidenceShort.Count > 0)
                            {
                                // Historical bars are solved only on primary-series updates, so
                                // each primary bar is solved once with all secondary series
                                // already aligned.
                                if (Historical)
                                {
                                    if (BarsInProgress == 0) //Check Main Data Series)
                                    {
                                        SolveHistorical(0);
                                    }
                                }
                                else
                                {
                                    // Live updates go through SolveCurrent on every series; it
                                    // decides per solver which updates to compute.
                                    SolveCurrent();

                                    if (string.IsNullOrEmpty(AlertSound) == false && PlayAlertSound)
                                    {
                                        if (BarsInProgress == 0)
                                        {
                                            // In tick mode the played flag resets on each bar's
                                            // first tick, so a signal sounds once per bar. In
                                            // bar-close mode every primary update with a signal
                                            // plays the sound.
                                            if (CalculateOnBarClose == false && FirstTickOfBar)
                                            {
                                                _bSoundAlertPlayed = false;
                                            }
                                            if ((LongSignals[0] || ShortSignals[0]) && (CalculateOnBarClose || _bSoundAlertPlayed == false))
                                            {
                                                PlaySound(AlertSound);
                                                if (CalculateOnBarClose == false)
                                                {
                                                    _bSoundAlertPlayed = true;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // With no template, the current bar's outputs are cleared instead of left
                        // stale.
                        ConfidenceLong.Reset();
                        ConfidenceShort.Reset();
                    }

                    _bInUpdate = false;
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
                throw ex;
            }
        }

        /// <summary>
        /// Registers per-template state for a newly added template when evaluate-all is on, then
        /// rebuilds the combo box. No re-solve is queued here.
        /// </summary>
        private void OnLogicTemplateAdded(object sender, LogicChangedEventArgs e)
        {
            if (_Template != null)
            {
                lock(_Template)
                {
                    if (EvaluateAllLogicTemplates && e.LogicTemplate != null)
                    {
                        GetService<IStateDataManager<BloodHoundNodeStateData>>().RegisterStateData(e.LogicTemplate, this, new CreateBloodHoundNodeStateDataWrapper(true, null));
                    }

                    UpdateToolButton();
                }
            }
        }

        private void OnLogicTemplateChanged(object sender, LogicChangedEventArgs e)
        {
            if (_Template != null)
            {
                lock(_Template)
                {
                    // Changed nodes are marked dirty before the re-solve, so they recompute rather
                    // than reuse cached results.
                    foreach (LogicNode solver in e.LogicNodesChanged)
                    {
                        solver.SetDirty(this);
                    }
                    // Only that template's logic and signals are re-solved; raw solver values are
                    // kept.
                    TriggerResolveLogicOnly(e.LogicTemplate);
                    UpdateToolButton();
                }
            }
        }

        /// <summary>
        /// Drops the removed template's state and rebuilds the combo box. It then re-solves all
        /// logic directly rather than through a custom event.
        /// </summary>
        private void OnLogicTemplateRemoved(object sender, LogicChangedEventArgs e)
        {
            if (_Template != null)
            {
                lock(_Template)
                {
                    if (EvaluateAllLogicTemplates && e.LogicTemplate != null)
                    {
                        GetService<IStateDataManager<BloodHoundNodeStateData>>().RemoveStateData(e.LogicTemplate);
                    }
                    UpdateToolButton();

                    ResolveLogicOnly(null);
                }
            }
        }

        private void OnLogicTemplateSelected(object sender, EventArgs e)
        {
            if (_toolStripComboBox.SelectedItem != null)
            {
                if (_Template != null)
                {
                    LogicTemplate selected = _toolStripComboBox.SelectedItem as LogicTemplate;

                    lock(_Template)
                    {
                        // ID -2 is the "<Edit>" placeholder added by UpdateToolButton. It opens
                        // the form and moves the selection back to the active template. That
                        // selection change re-enters this handler with an ID equal to
                        // SelectedLogicID, so nothing else happens.
                        if (selected.ID == -2)
                        {
                            // Show the edit dialog

                            OnShowBloodHoundDialog(this, e);

                            // And select after clearing selection from our current item
                            foreach (LogicTemplate logicTemplate in _toolStripComboBox.Items)
                            {
                                if (logicTemplate.ID == _Template.SelectedLogicID)
                                {
                                    _toolStripComboBox.SelectedItem = logicTemplate;
                                    return;
                                }
                            }
                            return;
                        }
                        else if (selected.ID != _Template.SelectedLogicID)
                        {
                            // ID -1 is the "<No Logic Selected>" placeholder and clears the
                            // selection, which makes SolveLogic fall back to the solver average.
                            if (selected.ID == -1)
                            {
                                _Template.SelectedLogicTemplate = null;
                            }
                            else
                            {
                                _Template.SelectedLogicID = selected.ID;
                            }

                            TriggerResolveLogicOnly(selected);
                        }
                    }
                }
            }
        }

        protected override void OnMarketData(MarketDataEventArgs e)
        {
            base.OnMarketData(e);
        }

        /// <summary>
        /// Routes a property-grid edit from the form to the template and decides how much has to be
        /// recomputed.
        /// </summary>
        private void OnPropertyValueChanged(object sender, PropertyValueChangedEventArgs e)
        {
            IndicatorBase.CustomEvent ceRedraw = null;
            if (_Template != null)
            {
                lock(_Template)
                {
                    if (e != null)
                    {
                        GridItem parentItem = e.ChangedItem.Parent;
                        // Walks up from the edited item to the nearest solver, logic node or bars
                        // period, or to the grid root.
                        while(!(parentItem.Value is SolverBarsPeriod) && !(parentItem.Value is LogicNode) && parentItem.Parent != null && !(parentItem.Value is ConfidenceSolver))
                        {
                            parentItem = parentItem.Parent;
                        }
                        // Changing a period's type or base type resets its other fields to that
                        // type's defaults.
                        if(parentItem.Value is SolverBarsPeriod && (e.ChangedItem.PropertyDescriptor.Name == "ID" || e.ChangedItem.PropertyDescriptor.Name == "BasePeriodType"))
                        {
                            ((SolverBarsPeriod)parentItem.Value).SetDefaultValues();
                        }
                        // Once a refresh is pending, further edits are not forwarded, because they
                        // will be picked up on reload.
                        if(!_bRefreshRequired)
                        {
                            if(parentItem.Value is ConfidenceSolver)
                            {
                                ConfidenceSolver solver = (ConfidenceSolver)parentItem.Value;
                                _Template.SolverPropertyChanged(this, solver, e.ChangedItem.PropertyDescriptor.Name, e.OldValue);
                            }
                            else if(parentItem.Value is LogicNode)
                            {
                                LogicNode node = (LogicNode)parentItem.Value;
                                _Template.LogicNodePropertyChanged(this, node, e.ChangedItem.PropertyDescriptor.Name, e.OldValue);
                            }
                            else if(parentItem.Value is SolverBarsPeriod)
                            {
                                SolverBarsPeriod barsPeriod = (SolverBarsPeriod)parentItem.Value;
                                // Bars series are only added in Initialize, so any bars-period
                                // edit stops solving and asks for a reload.
                                _bRefreshRequired = true;
                                if (ceRedraw == null)
                                {
                                    ceRedraw = delegate
                                    {
                                        DrawRefreshRequireMessage();
                                    };
                                }
                                TriggerCustomEvent(ceRedraw, null);
                            }
                        }
                    }
                    else
                    {
                        if (!_bRefreshRequired)
                        {
                            // A null event args notifies the template with an empty property name
                            // and no solver.
                            _Template.SolverPropertyChanged(this, null, string.Empty, null);
                        }
                    }

                    if (!_bRefreshRequired)
                    {
                        // Any forwarded edit re-solves all history: raw values, logic and signals.
                        TriggerCustomEvent(new CustomEvent(CustomEventResolveAll), 0, null);
                    }
                }
                UpdateToolButton();
            }
        }

        private void OnShowBloodHoundDialog(object sender, EventArgs e)
        {
            // Toggles the form. With no form, as on a chart-less instance, the click does nothing;
            // a disposed form is rebuilt before showing.
            if (_formEditSettings != null)
            {
                if (_formEditSettings.Visible == true)
                {
                    _formEditSettings.Hide();
                    return;
                }
                else
                {
                    if (_formEditSettings.IsDisposed)
                    {
                        CreateBloodHoundForm();
                    }
                    _formEditSettings.Show();
                }
            }
        }

        private void OnSolverAdded(object sender, SolverListChangedArgs e)
        {
            if (_Template != null)
            {
                lock(_Template)
                {
                    // A timeframe set to Inherit follows the indicator's CalculateOnBarClose; any
                    // other setting forces bar-close calculation for this solver. Example:
                    // indicator in tick mode with timeframe Enabled gives true.
                    e.Solver.SetCalcOnBarClose(this, _Template.GetTimeframe(e.Solver.BarsIndex).CalculateOnBarClose == ECalculateOnBarCloseOverride.Inherit ? CalculateOnBarClose : true);

                    if (!_bRefreshRequired)
                    {
                        // State is registered before the re-solve below, because GetNodeDataSeries
                        // throws when it is missing.
                        e.Solver.RegisterStateData(this);
                    }

                    ConfidenceSolver[] solvers = new ConfidenceSolver[] { e.Solver };

                    if (!_bRefreshRequired)
                    {
                        // Only the new solver's raw values are computed; logic and signals are
                        // then re-solved for every bar.
                        TriggerCustomEvent(new CustomEvent(CustomEventResolveSolversOnly), 0, solvers);
                    }
                }
            }
        }

        private void OnSolverBarsPeriodListChanged(object sender, BarsPeriodListChangedArgs e)
        {
            IndicatorBase.CustomEvent ceRedraw = null;
            if (_Template != null)
            {
                lock(_Template)
                {
                    // Records the new series count for this instrument, so the reload pads to at
                    // least that many series.
                    SetTimeframesExpected();
                    _bRefreshRequired = true;
                    if (ceRedraw == null)
                    {
                        ceRedraw = delegate
                        {
                            DrawRefreshRequireMessage();
                        };
                    }
                    TriggerCustomEvent(ceRedraw, null);
                }

            }
        }

        /// <summary>
        /// A moved solver may now sit on another bars index. It drops indicators tied to its ID,
        /// recomputes its bar-close mode for the new timeframe, lets it react, re-registers its
        /// state and re-solves only it.
        /// </summary>
        private void OnSolverMoved(object sender, SolverListChangedArgs e)
        {
            if (_bRefreshRequired == false)
            {
                GetService<IIndicatorManager>().RemoveIndicatorsAssociatedWith(e.Solver.ID);
                e.Solver.SetCalcOnBarClose(this, _Template.GetTimeframe(e.Solver.BarsIndex).CalculateOnBarClose == ECalculateOnBarCloseOverride.Inherit ? CalculateOnBarClose : true);
                e.Solver.SolverMoved(this);
                e.Solver.RegisterStateData(this);
                TriggerCustomEvent(new CustomEvent(CustomEventResolveSolversOnly), 0, new ConfidenceSolver[] { e.Solver });
            }
        }

        private void OnSolverRemoved(object sender, SolverListChangedArgs e)
        {
            if (_Template != null)
            {
                lock(_Template)
                {
                    // Indicators created for the solver and its state data go away with it.
                    GetService<IIndicatorManager>().RemoveIndicatorsAssociatedWith(e.Solver.ID);
                    e.Solver.RemoveStateData(this);

                    // Only the solver-average output depends directly on every solver, so logic is
                    // re-solved only when no logic template drives the output.
                    if (_Template.HasLogicTemplates == false || _Template.SelectedLogicTemplate == null)
                    {
                        TriggerResolveLogicOnly(null);
                    }
                }

            }
        }

        /// <summary>
        /// Called when the indicator is first initialized.
        /// </summary>
        protected override void OnStartUp()
        {
            try
            {
                // Set first, so an OnBarUpdate running during startup does not call OnStartUp
                // again.
                _bOnStartUpCalled = true;
                _bInUpdate = false;
                // The only place the refresh flag is cleared, so a reload resumes solving.
                _bRefreshRequired = false;
                lock (_Template)
                {
                    _Template.Startup(this);
                }
                int iBarPaintWidth = 3;
                if (ChartControl != null)
                {
                    // Uses the chart's bar paint width when a chart exists, otherwise 3.
                    iBarPaintWidth = ChartControl.ChartStyle.GetBarPaintWidth(ChartControl.BarWidth);
                }
                // Only transparent pens are replaced, so colors the user picked survive a restart.
                if (Plots[0].Pen.Color == Color.Transparent)
                {
                    Plots[0].Pen.Color = Color.Green;
                    Plots[0].Pen.Width = iBarPaintWidth;
                }
                if (Plots[1].Pen.Color == Color.Transparent)
                {
                    Plots[1].Pen.Color = Color.Red;
                    Plots[1].Pen.Width = iBarPaintWidth;
                }

                // Form and toolbar need a chart; CreateToolButton checks for one itself.
                if (ChartControl != null)
                {
                    CreateBloodHoundForm();
                }

                CreateToolButton();

                string value = string.Empty;
                if (Strategy != null)
                {
                    value = " in strategy " + Strategy.ToString();
                }

                Log(string.Format("SiBloodHound({0}) started template ID({1}){2}", GetHashCode(), _Template.GetHashCode(), value), LogLevel.Information);
                // Records this instance's series count so that later instances on the same
                // instrument pad to match.
                SetTimeframesExpected();
            }
            catch (Exception ex)
            {
                HandleException(ex);
                throw ex;
            }
        }

        /// <summary>
        ///  This method is called when the indicator is turned off or the chart window is closed.  Destroy anything created in initialize or add lifetime.
        /// </summary>
        protected override void OnTermination()
        {
            try
            {
                base.OnTermination();

                if (_formEditSettings != null)
                {
                    // Handlers are detached before Close and Dispose, so closing the form does not
                    // call back into a terminating indicator.
                    RemoveBloodHoundFormLinks();
                    _formEditSettings.Close();
                    _formEditSettings.Dispose();
                }

                if (_toolStrip != null)
                {
                    RemoveToolStripButtons();
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
                throw ex;
            }
        }

        /// <summary>
        /// Must mirror the subscription list in CreateBloodHoundForm exactly.
        /// </summary>
        private void RemoveBloodHoundFormLinks()
        {
            if (_formEditSettings != null)
            {
                _formEditSettings.LogicChanged -= OnLogicTemplateChanged;
                _formEditSettings.PropertyChanged -= OnPropertyValueChanged;
                _formEditSettings.LogicTemplateAdded -= OnLogicTemplateAdded;
                _formEditSettings.LogicTemplateRemoved -= OnLogicTemplateRemoved;
                _formEditSettings.SolverAdded -= OnSolverAdded;
                _formEditSettings.SolverRemoved -= OnSolverRemoved;
                _formEditSettings.SolverMoved -= OnSolverMoved;
                _formEditSettings.BarsPeriodAdded -= OnSolverBarsPeriodListChanged;
                _formEditSettings.BarsPeriodRemoved -= OnSolverBarsPeriodListChanged;
            }
        }

        private void RemoveToolStripButtons()
        {
            // Keys are rebuilt from the same template-hash suffix CreateToolButton used. Items are
            // removed only if present, so repeated calls are harmless.
            var templateName = _Template != null ? _Template.GetHashCode().ToString() : GetHashCode().ToString();

            if (_toolStrip != null)
            {
                if (_toolStrip.Items.ContainsKey("separator" + templateName))
                {
                    _toolStrip.Items.RemoveByKey("separator" + templateName);
                }
                if (_toolStripButton != null)
                {
                    _toolStripButton.Click -= OnShowBloodHoundDialog;
                }

                if (_toolStrip.Items.ContainsKey("toggleBloodHoundDialog" + templateName))
                {
                    _toolStrip.Items.RemoveByKey("toggleBloodHoundDialog" + templateName);
                }
                if (_toolStripComboBox != null)
                {
                    _toolStripComboBox.SelectedIndexChanged -= OnLogicTemplateSelected;
                }

                if (_toolStrip.Items.ContainsKey("selectCurrentLogicTemplate" + templateName))
                {
                    _toolStrip.Items.RemoveByKey("selectCurrentLogicTemplate" + templateName);
                }
            }
        }

        #endregion

        #region ResolveAll
        /// <summary>
        /// Returns the bars index assigned to the requested bars period.
        /// </summary>
        /// <param name="req"></param>
        public int ReqBarsIndex(SolverBarsPeriod req)
        {
            // Throws from the Dictionary indexer for a period that Add never registered.
            int iReq = _dicRequestBarsIndices[req];
            return iReq;
        }

        /// <summary>
        /// Recomputes raw solver values, logic and signals for all history, from the oldest bar
        /// toward bar 1 bars ago. It runs inside the template lock with chart repainting suspended.
        /// </summary>
        private void ResolveAll()
        {
            TraceLog("ResolveAll 1");
            if (!_bRefreshRequired)
            {
                ChartControl chartControl = this.ChartControl ?? ((Strategy != null) ? Strategy.ChartControl : null);

                if (_Template != null)
                {
                    lock (_Template)
                    {
                        try
                        {
                            if (chartControl != null)
                            {
                                // Window updates stay locked for the whole loop; the finally block
                                // always unlocks, even if a solver throws.
                                WinUtils.LockWindowUpdate(chartControl);
                            }

                            _Template.Update(this);
                            // Example: CurrentBar 500 loops from 499 down to 0; with a 256
                            // lookback it starts at 255 instead.
                            int iCurrentBar = MaximumBarsLookBack == MaximumBarsLookBack.TwoHundredFiftySix || ForceMaximumBarsLookBack256 ? Math.Min(CurrentBar, 256) : CurrentBar;
                            for (int iLookback = iCurrentBar - 1; iLookback >= 0; iLookback--)
                            {
                                SolveHistorical(iLookback);
                            }
                        }
                        finally
                        {
                            if (chartControl != null)
                            {
                                WinUtils.UnlockWindowUpdate(chartControl);
                            }
                        }

                        if (chartControl != null)
                        {
                            // One repaint after the loop shows all the recomputed bars at once.
                            chartControl.ChartPanel.Invalidate();
                        }
                    }
                }
            }

        }

        #endregion

        #region ResolveLogicOnly
        /// <summary>
        /// Re-solves logic and signals over history from stored solver values, for one template or,
        /// with null, for all. Solvers are not recomputed and the template is not updated.
        /// </summary>
        private void ResolveLogicOnly(LogicTemplate logicTemplate)
        {
            if (!_bRefreshRequired)
            {
                ChartControl chartControl = this.ChartControl ?? ((Strategy != null) ? Strategy.ChartControl : null);
                if (_Template != null)
                {
                    lock (_Template)
                    {
                        try
                        {
                            if (chartControl != null)
                            {
                                WinUtils.LockWindowUpdate(chartControl);
                            }

                            // Same history range and 256 cap as ResolveAll.
                            int iCurrentBar = MaximumBarsLookBack == MaximumBarsLookBack.TwoHundredFiftySix || ForceMaximumBarsLookBack256 ? Math.Min(CurrentBar, 256) : CurrentBar;
                            for (int iLookback = iCurrentBar - 1; iLookback >= 0; iLookback--)
                            {
                                SolveLogic(iLookback, logicTemplate);
                                SolveSignals(iLookback, logicTemplate);
                            }
                        }
                        finally
                        {
                            if (chartControl != null)
                            {
                                WinUtils.UnlockWindowUpdate(chartControl);
                            }
                        }

                        if (chartControl != null)
                        {
                            chartControl.ChartPanel.Invalidate();
                        }
                    }
                }

            }

        }

        #endregion

        #region ResolveSolversOnly
        /// <summary>
        /// Recomputes raw values for only the given solvers on every historical bar, then re-solves
        /// all logic and signals, since any template may depend on them.
        /// </summary>
        private void ResolveSolversOnly(IEnumerable<ConfidenceSolver> solvers)
        {
            if (!_bRefreshRequired)
            {
                ChartControl chartControl = this.ChartControl ?? ((Strategy != null) ? Strategy.ChartControl : null);

                if (_Template != null)
                {
                    lock (_Template)
                    {
                        try
                        {
                            if (chartControl != null)
                            {
                                WinUtils.LockWindowUpdate(chartControl);
                            }

                            _Template.Update(this);
                            int iCurrentBar = MaximumBarsLookBack == MaximumBarsLookBack.TwoHundredFiftySix || ForceMaximumBarsLookBack256 ? Math.Min(CurrentBar, 256) : CurrentBar;

                            for (int iLookback = iCurrentBar - 1; iLookback >= 0; iLookback--)
                            {
                                // Bars-ago alignment is rebuilt per bar, exactly as
                                // SolveHistorical does it.
                                List<int> lstBarsAgoForBarsIndex = new List<int>() { iLookback };
                                for (int iBarsIndex = 1; iBarsIndex < BarsArray.Length; iBarsIndex++)
                                {
                                    lstBarsAgoForBarsIndex.Add(CalcBarsAgoForBarIndex(iBarsIndex, iLookback));
                                }
                                Dictionary<SolverBarsPeriod, int> bpBarsAgo = new Dictionary<SolverBarsPeriod, int>(new SolverBarsPeriodComparer());
                                Dictionary<SolverBarsPeriod, int> requestedBarsIndexes = new Dictionary<SolverBarsPeriod, int>(_dicRequestBarsIndices);
                                foreach (SolverBarsPeriod bp in _dicRequestBarsIndices.Keys)
                                {
                                    int iBarsIndex = ReqBarsIndex(bp);
                                    bpBarsAgo.Add(bp, lstBarsAgoForBarsIndex[iBarsIndex]);
                                }

                                BarsPeriodBarsAgo barAgo = new BarsPeriodBarsAgo(bpBarsAgo, requestedBarsIndexes, iLookback);
                                SolveRawSolverValues(iLookback, lstBarsAgoForBarsIndex, barAgo, solvers);

                                SolveLogic(iLookback);
                                SolveSignals(iLookback);
                            }
                        }
                        finally
                        {
                            if (chartControl != null)
                            {
                                WinUtils.UnlockWindowUpdate(chartControl);
                            }
                        }

                        if (chartControl != null)
                        {
                            chartControl.ChartPanel.Invalidate();
                        }
                    }
                }

            }

        }


        #endregion

        #region Locals
        /// <summary>
        /// The panel background is always set; the whole-chart background only when racing stripes
        /// are on.
        /// </summary>
        private void SetBackColors(int iBarsAgo, ref Color b, ref Color BackColorAll)
        {
            BackColorSeries[iBarsAgo] = b;
            if (_bShowRacingStripes)
            {
                BackColorAllSeries[iBarsAgo] = BackColorAll;
            }
        }

        /// <summary>
        /// Short values are stored negated, so a short 0.7 becomes -0.7. A NaN result resets the
        /// bar, so it reads as empty and GetSolverValue returns 0 for it.
        /// </summary>
        private static void SetDestSolverValue(MarketPosition direction, int iBarsAgo, DataSeries dest, double dSolverValue)
        {
            if(!double.IsNaN(dSolverValue))
            {
                dest.Set(iBarsAgo, direction == MarketPosition.Long ? dSolverValue : -dSolverValue);
            }
            else
            {
                dest.Reset(iBarsAgo);
            }
        }

        /// <summary>
        /// Stores a recoverable exception for the given object and redraws the error message.
        /// </summary>
        /// <param name="iObjectID"></param>
        /// <param name="e"></param>
        public void SetRecoverableException(int iObjectID, BloodHoundRecoverableException e)
        {
            // Replaces a stored exception only when it is a different instance, adds it when the
            // ID is new, and clears the entry when e is null. Storing the same instance again
            // triggers no redraw.
            IndicatorBase.CustomEvent ceRecoverableException_1 = null; IndicatorBase.CustomEvent ceRecoverableException_2 = null;
            if (e != null)
            {
                if (_dicExceptions.ContainsKey(iObjectID) && _dicExceptions[iObjectID] != e)
                {
                    _dicExceptions[iObjectID] = e;
                    if (ceRecoverableException_1 == null)
                    {
                        ceRecoverableException_1 = delegate
                        {
                            DrawRecoverableErrorMessage();
                        };
                    }
                    TriggerCustomEvent(ceRecoverableException_1, null);
                }
                else if (!_dicExceptions.ContainsKey(iObjectID))
                {
                    _dicExceptions.Add(iObjectID, e);
                    if (ceRecoverableException_2 == null)
                    {
                        ceRecoverableException_2 = delegate
                        {
                            DrawRecoverableErrorMessage();
                        };
                    }
                    TriggerCustomEvent(ceRecoverableException_2, null);
                }
            }
            else
            {
                ClearRecoverableException(iObjectID);
            }
        }

        /// <summary>
        /// Keeps the largest series count seen for the instrument. Example: stored 3 and this
        /// instance has 5, so it becomes 5; a later instance with 2 leaves it at 5.
        /// </summary>
        private  void SetTimeframesExpected()
        {
            if(Instrument != null)
            {
                lock(_dicTimeframesExpected)
                {
                    string strId = Instrument.Id;
                    if (_dicTimeframesExpected.ContainsKey(strId))
                    {
                        _dicTimeframesExpected[strId] = Math.Max(BarsArray.Length, _dicTimeframesExpected[strId]);
                    }
                    else
                    {
                        _dicTimeframesExpected.Add(strId, BarsArray.Length);
                    }
                }
            }
        }

        /// <summary>
        /// Explicit interface member so template nodes can log through the indicator's Log.
        /// </summary>
        void IBloodHound.Log(string message, LogLevel level)
        {
            Log(message, level);
        }

        /// <summary>
        /// Mirror of LongSignal, using the short threshold and the absolute short confidence.
        /// </summary>
        private bool ShortSignal(double dLongConfidence, double dShortConfidence, LogicTemplate logicTemplate = null)
        {
            double dThreshold;
            bool bConfidenceUseCompare;
            double dConfidenceCompareRatio;
            if (logicTemplate != null && logicTemplate.OverrideThresholdSettings)
            {
                dThreshold = logicTemplate.ShortThreshold;
                bConfidenceUseCompare = logicTemplate.ConfidenceUseCompare;
                dConfidenceCompareRatio = logicTemplate.ConfidenceCompareRatio;

            }
            else
            {
                dThreshold = ShortThreshold;
                bConfidenceUseCompare = ConfidenceUseCompare;
                dConfidenceCompareRatio = ConfidenceCompareRatio;
            }
            if (Math.Abs(dShortConfidence) < dThreshold)
            {
                return false;
            }
            // Example: ratio 1.5, short -0.9 and long 0.4 give 2.25 and a signal. A long
            // confidence of 0 passes the comparison outright.
            return !bConfidenceUseCompare || ((dLongConfidence == 0 || (Math.Abs(dShortConfidence) / dLongConfidence > dConfidenceCompareRatio)));
        }

        #endregion

        #region SolveCurrent

        /// <summary>
        /// Handles live updates on every series' update. It computes each solver's value, writes it
        /// into the solver's series at bar 0 on primary-series updates, then re-solves logic and
        /// signals for bar 0.
        /// </summary>
        private void SolveCurrent()
        {
            if (!_bRefreshRequired)
            {
                // Live bars always align at bars-ago 0 on every requested series.
                Dictionary<SolverBarsPeriod, int> bpBarsAgo = new Dictionary<SolverBarsPeriod, int>(new SolverBarsPeriodComparer());
                foreach (SolverBarsPeriod bp in _dicRequestBarsIndices.Keys)
                {
                    bpBarsAgo.Add(bp, 0);
                    ReqBarsIndex(bp);
                }
                BarsPeriodBarsAgo barAgo = new BarsPeriodBarsAgo(bpBarsAgo, _dicRequestBarsIndices, 0);

                if (_Template != null)
                {
                    foreach (ConfidenceSolver solver in _Template.Solvers)
                    {
                        DataSeries dsSolverLong = GetNodeDataSeries(solver, MarketPosition.Long);
                        DataSeries dsSolverShort = GetNodeDataSeries(solver, MarketPosition.Short);

                        SolverBarsPeriod sbp = _Template.Timeframes[solver.BarsIndex];
                        ECalculateOnBarCloseOverride calculateOnBarClose = sbp.CalculateOnBarClose;

                        // A tick-mode indicator with a solver whose timeframe forces bar-close: on
                        // primary updates, solvers on other series read their last completed bar
                        // (bars-ago 1). A solver on the primary series is skipped here.
                        if (!CalculateOnBarClose && calculateOnBarClose == ECalculateOnBarCloseOverride.Enabled)
                        {
                            if (BarsInProgress == 0 && BarsInProgress != solver.BarsIndex)
                            {
                                double dSolverLong = solver.CalculateValue(this, MarketPosition.Long, solver.BarsIndex, 1, barAgo);
                                double dSolverShort = solver.CalculateValue(this, MarketPosition.Short, solver.BarsIndex, 1, barAgo);

                                SetDestSolverValue(MarketPosition.Long, 0, dsSolverLong, dSolverLong);
                                SetDestSolverValue(MarketPosition.Short, 0, dsSolverShort, dSolverShort);
                            }
                        }
                        else
                        {
                            BloodHoundNodeStateData sdbhnNode = GetService<IStateDataManager<BloodHoundNodeStateData>>().GetStateData(solver, this, solver);

                            // Values are computed on the solver's own series updates in bar-close
                            // mode, or on primary updates in tick mode. They are kept in state
                            // data as the last long and short values.
                            if ((BarsInProgress == solver.BarsIndex && CalculateOnBarClose) || (BarsInProgress == 0 && !CalculateOnBarClose))
                            {
                                double dSolverLong = solver.CalculateValue(this, MarketPosition.Long, solver.BarsIndex, 0, barAgo);
                                double dSolverShort = solver.CalculateValue(this, MarketPosition.Short, solver.BarsIndex, 0, barAgo);

                                sdbhnNode.LastLongValue = dSolverLong;
                                sdbhnNode.LastShortValue = dSolverShort;
                            }

                            // Stored last values are copied into the series only on primary
                            // updates, so a secondary-series value holds until the next primary
                            // update.
                            if (BarsInProgress == 0)
                            {
                                SetDestSolverValue(MarketPosition.Long, 0, dsSolverLong, sdbhnNode.LastLongValue);
                                SetDestSolverValue(MarketPosition.Short, 0, dsSolverShort, sdbhnNode.LastShortValue);
                            }
                        }
                    }
                    // Logic and signals are re-solved after every update, including
                    // secondary-series ones.
                    SolveLogic(0);
                    SolveSignals(0);
                }
            }

        }
        #endregion

        #region SolveHistorical

        /// <summary>
        /// Solves one historical primary bar in dependency order: raw solver values, then logic
        /// from them, then signals from the confidence.
        /// </summary>
        private void SolveHistorical(int iBarsAgoMain)
        {
            if (!_bRefreshRequired)
            {
                TraceLog("SolveHistorical({0}", iBarsAgoMain);
                List<int> lstBarsAgoForBarsIndex = new List<int>() { iBarsAgoMain };
                for (int iBarsIndex = 1; iBarsIndex < BarsArray.Length; iBarsIndex++)
                {
                    lstBarsAgoForBarsIndex.Add(CalcBarsAgoForBarIndex(iBarsIndex, iBarsAgoMain));
                }
                Dictionary<SolverBarsPeriod, int> bpBarsAgo = new Dictionary<SolverBarsPeriod, int>(new SolverBarsPeriodComparer());
                Dictionary<SolverBarsPeriod, int> requestedBarsIndexes = new Dictionary<SolverBarsPeriod, int>(_dicRequestBarsIndices);
                foreach (SolverBarsPeriod bp in _dicRequestBarsIndices.Keys)
                {
                    int iBarsIndex = ReqBarsIndex(bp);
                    bpBarsAgo.Add(bp, lstBarsAgoForBarsIndex[iBarsIndex]);
                }

                BarsPeriodBarsAgo barAgo = new BarsPeriodBarsAgo(bpBarsAgo, requestedBarsIndexes, iBarsAgoMain);
                SolveRawSolverValues(iBarsAgoMain, lstBarsAgoForBarsIndex, barAgo);
                SolveLogic(iBarsAgoMain);
                SolveSignals(iBarsAgoMain);
            }
        }
        #endregion

        #region SolveLogic
        /// <summary>
        /// Fills the confidence outputs for one bar. An empty template gives 1 for both. With no
        /// logic template selected it averages the enabled solvers. With evaluate-all it fills each
        /// template's series and copies the selected template's values into the main outputs;
        /// otherwise only the selected template is evaluated.
        /// </summary>
        private void SolveLogic(int iMainBarsAgo, LogicTemplate logicTemplate = null)
        {
            if (!_bRefreshRequired)
            {
                TraceLog("SolveLogic({0}, {1}", iMainBarsAgo, (logicTemplate != null ? logicTemplate.Name : "all"));

                if (_Template.IsEmpty)
                {
                    // Both outputs are set to 1 here, including the short series that is otherwise
                    // zero or negative.
                    ConfidenceLong[iMainBarsAgo] = ConfidenceShort[iMainBarsAgo] = 1;
                    return;
                }
                double dLongConfidence = 0;
                double dShortConfidence = 0;
                // Example: two enabled solvers with long 0.6 and 1.0 and short 0.2 and 0.4 give
                // long 0.8 and short 0.3, stored as -0.3. With no enabled solvers both become 0.
                if (!_Template.HasLogicTemplates || _Template.SelectedLogicTemplate == null)
                {
                    double dCntr = 0;
                    for (int iSolver = 0; iSolver < _Template.Solvers.Count; iSolver++)
                    {
                        ConfidenceSolver solver = _Template.Solvers[iSolver];
                        if (solver.Enabled)
                        {
                            dCntr++;
                            dLongConfidence += GetSolverValue(solver.ID, MarketPosition.Long, iMainBarsAgo);
                            dShortConfidence += GetSolverValue(solver.ID, MarketPosition.Short, iMainBarsAgo);
                        }
                    }
                    if(dCntr > 0)
                    {
                        dLongConfidence /= dCntr;
                        dShortConfidence /= dCntr;
                    }
                    else
                    {
                        dLongConfidence = 0;
                        dShortConfidence = 0;
                    }


                    ConfidenceLong[iMainBarsAgo] = Math.Max(0, dLongConfidence);
                    ConfidenceShort[iMainBarsAgo] = -Math.Max(0, dShortConfidence);

                }
                if (EvaluateAllLogicTemplates)
                {
                    // With one template given, only its series change, and the main outputs change
                    // only if it is the selected template.
                    if (logicTemplate != null)
                    {
                        dLongConfidence = Math.Max(0, logicTemplate.EvaluateLogic(this, MarketPosition.Long, iMainBarsAgo));
                        dShortConfidence = -Math.Max(0, logicTemplate.EvaluateLogic(this, MarketPosition.Short, iMainBarsAgo));
                        DataSeries dsLogicConfidence = LogicTemplateConfidence(logicTemplate, MarketPosition.Long);
                        DataSeries dsLogicConfidence_2 = LogicTemplateConfidence(logicTemplate, MarketPosition.Short);

                        dsLogicConfidence[iMainBarsAgo] = dLongConfidence;
                        dsLogicConfidence_2[iMainBarsAgo] = dShortConfidence;

                        // Don't forget to set our output values if it is our current logic template:
                        if(logicTemplate == _Template.SelectedLogicTemplate)
                        {
                            ConfidenceLong[iMainBarsAgo] = dLongConfidence;
                            ConfidenceShort[iMainBarsAgo] = dShortConfidence;
                        }
                    }
                    else
                    {
                        // With no template given, every template is evaluated, and the one whose
                        // ID matches SelectedLogicID also sets the main outputs.
                        foreach (LogicTemplate logicTemplateToEval in _Template.LogicTemplates)
                        {
                            dLongConfidence = Math.Max(0, logicTemplateToEval.EvaluateLogic(this, MarketPosition.Long, iMainBarsAgo));
                            dShortConfidence = -Math.Max(0, logicTemplateToEval.EvaluateLogic(this, MarketPosition.Short, iMainBarsAgo));
                            DataSeries dsLogicConfidence = LogicTemplateConfidence(logicTemplateToEval, MarketPosition.Long);
                            DataSeries dsLogicConfidence_2 = LogicTemplateConfidence(logicTemplateToEval, MarketPosition.Short);

                            dsLogicConfidence[iMainBarsAgo] = dLongConfidence;
                            dsLogicConfidence_2[iMainBarsAgo] = dShortConfidence;

                            // Don't forget to set our output values if it is our current logic template:
                            if (logicTemplateToEval.ID == _Template.SelectedLogicID)
                            {
                                ConfidenceLong[iMainBarsAgo] = dLongConfidence;
                                ConfidenceShort[iMainBarsAgo] = dShortConfidence;
                            }
                        }
                    }
                }
                else
                {
                    if (_Template.SelectedLogicTemplate != null)
                    {
                        // Template results are clamped at 0, and short is stored negated, as in
                        // the average branch.
                        dLongConfidence = Math.Max(0, _Template.SelectedLogicTemplate.EvaluateLogic(this, MarketPosition.Long, iMainBarsAgo));
                        dShortConfidence = -Math.Max(0, _Template.SelectedLogicTemplate.EvaluateLogic(this, MarketPosition.Short, iMainBarsAgo));

                        ConfidenceLong[iMainBarsAgo] = dLongConfidence;
                        ConfidenceShort[iMainBarsAgo] = dShortConfidence;
                    }
                }
            }
        }

        /// <summary>
        /// Computes and stores raw long and short values for the given solvers, or all template
        /// solvers when null, at bar iBarsAgo. It checks no Enabled flag, and each solver reads its
        /// own series at its aligned bars-ago.
        /// </summary>
        private void SolveRawSolverValues(int iBarsAgo, List<int> lstBarsAgoForBarsIndex, BarsPeriodBarsAgo barsReq, IEnumerable<ConfidenceSolver> listSolvers = null)
        {
            TraceLog("SolveRawSolverValues({0})", iBarsAgo);
            if (_Template == null || _bRefreshRequired)
            {
                return;
            }

            IEnumerable<ConfidenceSolver> solvers = listSolvers != null ? listSolvers : _Template.Solvers;
            foreach (ConfidenceSolver solver in solvers)
            {
                DataSeries dsLong = GetNodeDataSeries(solver, MarketPosition.Long);
                DataSeries dsShort = GetNodeDataSeries(solver, MarketPosition.Short);

                double dValueLong = solver.CalculateValue(this, MarketPosition.Long, solver.BarsIndex, lstBarsAgoForBarsIndex[solver.BarsIndex], barsReq);
                double dValueShort = solver.CalculateValue(this, MarketPosition.Short, solver.BarsIndex, lstBarsAgoForBarsIndex[solver.BarsIndex], barsReq);

                TraceLog("Calc done for solver {0}: Value L[{1}] S[{2}]", solver.ToString(), dValueLong, dValueShort);
                SetDestSolverValue(MarketPosition.Long, iBarsAgo, dsLong, dValueLong);
                SetDestSolverValue(MarketPosition.Short, iBarsAgo, dsShort, dValueShort);
            }
        }

        #endregion

        #region SolveSignals



        /// <summary>
        /// Fills the signal buffers for one bar from the confidence already solved for it, so it
        /// must run after SolveLogic for the same bar. An empty template gives no signals.
        /// </summary>
        private void SolveSignals(int iMainBarsAgo, LogicTemplate logicTemplate = null)
        {
            if (!_bRefreshRequired)
            {
                TraceLog("SolveSignals({0}, {1})", iMainBarsAgo, logicTemplate != null ? logicTemplate.Name : "All");
                if (_Template.IsEmpty)
                {
                    LongSignals[iMainBarsAgo] = false;
                    ShortSignals[iMainBarsAgo] = false;
                    return;
                }

                // The main signals are recomputed unless a specific, non-selected template is
                // being re-solved while evaluate-all is on. They use the selected template's
                // threshold overrides, if any.
                if (logicTemplate == null || _Template.SelectedLogicID == -1 || _Template.SelectedLogicTemplate == logicTemplate || !EvaluateAllLogicTemplates)
                {
                    LongSignals[iMainBarsAgo] = LongSignal(ConfidenceLong[iMainBarsAgo], ConfidenceShort[iMainBarsAgo], _Template.SelectedLogicTemplate);
                    ShortSignals[iMainBarsAgo] = ShortSignal(ConfidenceLong[iMainBarsAgo], ConfidenceShort[iMainBarsAgo], _Template.SelectedLogicTemplate);
                    // Background and plot colors are refreshed whenever the main signals change.
                    UpdateColors(iMainBarsAgo);
                }
                if (EvaluateAllLogicTemplates)
                {

                    // Per-template signals use each template's own confidence series and its own
                    // overrides.
                    if (logicTemplate != null)
                    {
                        double dSigVal = LogicTemplateConfidence(logicTemplate, MarketPosition.Long)[iMainBarsAgo];
                        double dSigVal2 = LogicTemplateConfidence(logicTemplate, MarketPosition.Short)[iMainBarsAgo];

                        LogicTemplateSignals(logicTemplate, MarketPosition.Long)[iMainBarsAgo] = LongSignal(dSigVal, dSigVal2, logicTemplate);
                        LogicTemplateSignals(logicTemplate, MarketPosition.Short)[iMainBarsAgo] = ShortSignal(dSigVal, dSigVal2, logicTemplate);
                    }
                    else
                    {
                        foreach (LogicTemplate logicTemplateToEval in _Template.LogicTemplates)
                        {
                            double dSigVal = LogicTemplateConfidence(logicTemplateToEval, MarketPosition.Long)[iMainBarsAgo];
                            double dSigVal2 = LogicTemplateConfidence(logicTemplateToEval, MarketPosition.Short)[iMainBarsAgo];

                            LogicTemplateSignals(logicTemplateToEval, MarketPosition.Long)[iMainBarsAgo] = LongSignal(dSigVal, dSigVal2, logicTemplateToEval);
                            LogicTemplateSignals(logicTemplateToEval, MarketPosition.Short)[iMainBarsAgo] = ShortSignal(dSigVal, dSigVal2, logicTemplateToEval);
                        }
                    }
                }
            }
        }
        #endregion

        #region ToString
        /// <summary>
        ///             Returns a <see cref="System.String">String</see> that represents this instance.
        /// 
        /// </summary>
        /// <returns>
        ///             A <see cref="System.String">String</see> that represents this instance.
        /// 
        /// </returns>
        public override string ToString()
        {
            // The format is "<resource text>: <template name or Unnamed resource>[ : <selected
            // logic name>] (<primary period>, <each extra period>)". Without a template only the
            // resource text is returned.
            string strTemp = Resources.BloodHound;
            if (_Template == null)
            {
                return strTemp;
            }

            string strBarsPeriod = string.Empty;
            if (_Template.SelectedLogicTemplate != null)
            {
                strBarsPeriod = " : " + _Template.SelectedLogicTemplate.Name;
            }
            string strTemp2 = BarsPeriod.ToString();
            for (int iBarsPeriod = 1; iBarsPeriod < BarsPeriods.Length; iBarsPeriod++)
            {
                strTemp2 += ", " + BarsPeriods[iBarsPeriod].ToString();
            }
            return string.Format("{3}: {0}{1} ({2})", _Template.Name == string.Empty ? Resources.Unnamed : _Template.Name, strBarsPeriod, strTemp2, strTemp);
        }
        #endregion

        #region TraceLog
        public void TraceLog(string message, params object[] args)
        {
        }
        #endregion


        #region ResolveLogicOnly
        /// <summary>
        /// Queues a logic-only re-solve; null means every template. Nothing is queued while a
        /// refresh is pending.
        /// </summary>
        private void TriggerResolveLogicOnly(LogicTemplate logicTemplate)
        {
            TraceLog("TriggerResolveLogicOnly({0})", (logicTemplate != null ? logicTemplate.Name : "All"));
            if (!_bRefreshRequired)
            {
                TriggerCustomEvent(new CustomEvent(CustomEventResolveLogicOnly), 0, logicTemplate);
            }
        }
        #endregion

        #region UpdateColors
        /// <summary>
        /// Tints the bar's background from its signals: a half-and-half mix of long and short
        /// colors when both fire, otherwise the single signal's color, each blended with the chart
        /// background. With no signal the plain background is written, which clears an earlier
        /// tint.
        /// </summary>
        private void UpdateColors(int iBarsAgo)
        {
            // Only when a chart exists and CurrentBar has reached BarsRequired; plot colors below
            // are set either way.
            if (ChartControl != null && CurrentBar >= BarsRequired)
            {
                Color b = ChartControl.BackColor;
                Color BackColorAll = ChartControl.BackColor;
                if(LongSignals[iBarsAgo] && ShortSignals[iBarsAgo])
                {
                    // Both signals use blend weights 0.3 and 0.2; a single signal uses 0.40 and
                    // 0.25 for the panel and whole-chart colors.
                    Color blendPr = WinUtils.Blend(LongColor, ShortColor, 0.5);
                    b = WinUtils.Blend(blendPr, ChartControl.BackColor, 0.3);
                    BackColorAll = WinUtils.Blend(blendPr, ChartControl.BackColor, 0.2);
                }
                else if(LongSignals[iBarsAgo])
                {
                    Color longPr = LongColor;
                    b = WinUtils.Blend(longPr, ChartControl.BackColor, 0.40);
                    BackColorAll = WinUtils.Blend(longPr, ChartControl.BackColor, 0.25);
                }
                else if(ShortSignals[iBarsAgo])
                {
                    Color shortPr = ShortColor;
                    b = WinUtils.Blend(shortPr, ChartControl.BackColor, 0.40);
                    BackColorAll = WinUtils.Blend(shortPr, ChartControl.BackColor, 0.25);
                }
                SetBackColors(iBarsAgo, ref b, ref BackColorAll);
            }

            PlotColors[0][iBarsAgo] = Plots[0].Pen.Color;
            PlotColors[1][iBarsAgo] = Plots[1].Pen.Color;
        }
        #endregion

        #region UpdateToolButton

        /// <summary>
        /// Rebuilds the button text and the combo box from the template. The two placeholder items
        /// always come first: -1 for no logic and -2 for edit.
        /// </summary>
        private void UpdateToolButton()
        {
            lock(_Template)
            {
                if (_toolStrip != null)
                {
                    // Falls back to the resource name when the template has no name.
                    string name = this._Template != null && !string.IsNullOrEmpty(this._Template.Name) ? this._Template.Name : SolraFen.Properties.Resources.BloodHoundTemplate;
                    _toolStripButton.Text = name;

                    _toolStripComboBox.Items.Clear();


                    LogicTemplate noLogicTemplate = new LogicTemplate(-1, "<No Logic Selected>", "Default logic template.");
                    _toolStripComboBox.Items.Add(noLogicTemplate);
                    LogicTemplate editTemplate = new LogicTemplate(-2, "<Edit>", "Edit placeholder");
                    _toolStripComboBox.Items.Add(editTemplate);
                    LogicTemplate selectedLogic = noLogicTemplate;
                    if (_Template.HasLogicTemplates)
                    {
                        foreach (LogicTemplate newLogicTemplate in _Template.LogicTemplates)
                        {
                            _toolStripComboBox.Items.Add(newLogicTemplate);

                            if (newLogicTemplate.ID == _Template.SelectedLogicID)
                            {
                                selectedLogic = newLogicTemplate;
                            }
                        }
                    }

                    // Setting SelectedItem raises SelectedIndexChanged, which enters
                    // OnLogicTemplateSelected. If the selected item's ID equals SelectedLogicID,
                    // that handler changes nothing.
                    _toolStripComboBox.SelectedItem = selectedLogic;
                }
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// Shown in the grid only while PlayAlertSound is true. The leading \r characters in the
        /// category and display names are part of those strings and change how they sort among
        /// other entries.
        /// </summary>
        [Editor(typeof(NTSoundAlertFileEditor), typeof(UITypeEditor))]
        [Description("Play an alert sound when there is a signal.")]
        [Gui.Design.DisplayName("Alert Sound File")]
        [GridCategory("\r" + "\r" + "Settings")]
        public string AlertSound
        {
            get
            {
                return _strAlertSound;
            }
            set
            {
                _strAlertSound = value;
            }
        }

        /// <summary>
        /// Hidden in the grid while ConfidenceUseCompare is false; templates with
        /// OverrideThresholdSettings use their own ratio.
        /// </summary>
        [Description("If this number is 1.5, a Long signal is only valid if the long confidecnce is 1.5 times greater than the short confidence and vice versa.")]
        [GridCategory("\r" + "Signals")]
        [Gui.Design.DisplayName("\r" + "Compare Confidence Ratio")]
        public double ConfidenceCompareRatio
        {
            get
            {
                return _dConfidenceCompareRatio;
            }
            set
            {
                _dConfidenceCompareRatio = value;
            }
        }

        /// <summary>
        /// Plot 0's values. SolveLogic writes them as zero or positive, except for the
        /// empty-template case.
        /// </summary>
        [XmlIgnore]
        [Browsable(false)]
        public DataSeries ConfidenceLong
        {
            get
            {
                return Values[0];
            }
        }

        /// <summary>
        /// Plot 1's values, stored as zero or negative so short bars draw below the divider, except
        /// for the empty-template case.
        /// </summary>
        [Browsable(false)]
        [XmlIgnore]
        public DataSeries ConfidenceShort
        {
            get
            {
                return Values[1];
            }
        }

        /// <summary>
        /// RefreshProperties.All makes the grid reload its properties, so ModifyProperties can show
        /// or hide the ratio immediately.
        /// </summary>
        [Description("Compare the long and short and make sure the direction in question is greater than the opposite direction (by a factor of the Confidence Ratio)")]
        [Gui.Design.DisplayName("\r" + "\r" + "Compare Long and Short Confidence")]
        [RefreshProperties(RefreshProperties.All)]
        [GridCategory("\r" + "Signals")]
        public bool ConfidenceUseCompare
        {
            get
            {
                return _bConfidenceUseCompare;
            }
            set
            {
                _bConfidenceUseCompare = value;
            }
        }

        /// <summary>
        /// Passes straight through to the template's selection.
        /// </summary>
        [Browsable(false)]
        public int CurrentSelectedLogicID
        {
            get
            {
                return _Template.SelectedLogicID;
            }
            set
            {
                _Template.SelectedLogicID = value;
            }
        }

        /// <summary>
        /// Per-template state is registered only in Initialize and when a template is added, so
        /// this must already be true by then for per-template series to exist.
        /// </summary>
        [Browsable(false)]
        public bool EvaluateAllLogicTemplates
        {
            get
            {
                return _bEvaluateAllLogicTemplates;
            }
            set
            {
                if(_bEvaluateAllLogicTemplates != value)
                {
                    _bEvaluateAllLogicTemplates = value;
                }
            }
        }

        private bool IsMarketReplay
        {
            get
            {
                if (Bars.MarketData != null && Bars.MarketData.Connection != null && Bars.MarketData.Connection.Options != null && Bars.MarketData.Connection.Options.Provider == Provider.Playback)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// The long plot's pen color also drives the background tints in UpdateColors.
        /// </summary>
        [XmlIgnore]
        [Browsable(false)]
        private Color LongColor
        {
            get
            {
                return Plots[0].Pen.Color;
            }
        }

        /// <summary>
        /// Created in Initialize with the indicator's MaximumBarsLookBack; SolveSignals writes it,
        /// and the alert logic reads bar 0.
        /// </summary>
        [XmlIgnore]
        [Browsable(false)]
        public BoolSeries LongSignals
        {
            get
            {
                return _bsLongSignals;
            }
            set
            {
                _bsLongSignals = value;
            }
        }

        /// <summary>
        /// Moves the drawn long threshold line, Lines[0], once lines exist; before Initialize only
        /// the field is set, and Initialize draws the line from it.
        /// </summary>
        [Description("The long confidence must be above this for a signal to be valid")]
        [Gui.Design.DisplayName("Long Threshold")]
        [GridCategory("\r" + "Signals")]
        public double LongThreshold
        {
            get
            {
                return _dLongThreshold;
            }
            set
            {
                _dLongThreshold = value;
                if (Lines.Length > 0)
                {
                    Lines[0].Value = value;
                }
            }
        }

        /// <summary>
        /// RefreshProperties.All lets ModifyProperties show or hide AlertSound as soon as this
        /// changes.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [Description("Play an alert sound when there is a signal.")]
        [Gui.Design.DisplayName("\r" + "Play Alert Sound")]
        [GridCategory("\r" + "\r" + "Settings")]
        public bool PlayAlertSound
        {
            get
            {
                return _bPlayAlertSound;
            }
            set
            {
                _bPlayAlertSound = value;
            }
        }

        /// <summary>
        /// The short plot's pen color, used for the short background tints.
        /// </summary>
        [XmlIgnore]
        [Browsable(false)]
        private Color ShortColor
        {
            get
            {
                return Plots[1].Pen.Color;
            }
        }

        /// <summary>
        /// Created in Initialize alongside LongSignals and filled by SolveSignals.
        /// </summary>
        [XmlIgnore]
        [Browsable(false)]
        public BoolSeries ShortSignals
        {
            get
            {
                return _bsShortSignals;
            }
            set
            {
                _bsShortSignals = value;
            }
        }

        /// <summary>
        /// Kept positive; the line at Lines[1] is drawn at the negated value, and ShortSignal
        /// compares it to the absolute short confidence.
        /// </summary>
        [Description("The short confidence must be above this for a signal to be valid")]
        [Gui.Design.DisplayName("Short Threshold")]
        [GridCategory("\r" + "Signals")]
        public double ShortThreshold
        {
            get
            {
                return _dShortThreshold;
            }
            set
            {
                _dShortThreshold = value;
                if (Lines.Length > 0)
                {
                    Lines[1].Value = -value;
                }
            }
        }

        /// <summary>
        /// Controls only the whole-chart background; the panel background is tinted either way.
        /// </summary>
        [Description("Change the background color when the confidence is above or below the threshold.")]
        [Gui.Design.DisplayName("\r" + "\r" + "Show Racing Stripes")]
        [GridCategory("\r" + "\r" + "Settings")]
        public bool ShowRacingStripes
        {
            get
            {
                return _bShowRacingStripes;
            }
            set
            {
                _bShowRacingStripes = value;
            }
        }

        /// <summary>
        /// Marked XmlIgnore, so the template object itself is not serialized; TemplateFile is the
        /// public setting that reloads it from disk.
        /// </summary>
        [GridCategory("\r" + "\r" + "Settings")]
        [XmlIgnore]
        [TypeConverter(typeof(BloodHoundTemplate.BloodHoundTemplateTypeConverter))]
        [Gui.Design.DisplayName("\r" + "\r" + "\r" + "Template")]
        [Editor(typeof(BloodHoundTemplate.BloodHoundTemplateEditor), typeof(UITypeEditor))]
        public BloodHoundTemplate Template
        {
            get
            {
                return _Template;
            }
            set
            {
                _Template = value;
            }
        }

        /// <summary>
        /// Hidden from the grid but not XmlIgnore, so the template file name is the persisted form
        /// of the template.
        /// </summary>
        [Browsable(false)]
        public string TemplateFile
        {
            get
            {
                return _Template.TemplatesFile;
            }
            set
            {
                // A reload happens only for a non-empty name, and only when there is no template,
                // the template is empty or it came from another file. The old template is disposed
                // before loading.
                if ((_Template == null || _Template.IsEmpty || _Template.TemplatesFile != value) && string.IsNullOrEmpty(value) == false)
                {
                    if (_Template != null)
                    {
                        _Template.Dispose();
                    }
                    string strFilename = NTExtensions.AddWorkingDirectory(BloodHoundTemplate.WorkingDirectory, value);
                    try
                    {
                        // The path is resolved against the template working directory. A load
                        // failure is logged as an error and not rethrown.
                        _Template = BloodHoundTemplate.LoadFromFile(strFilename);
                    }
                    catch(Exception ex)
                    {
                        string strMessage = string.Format(Resources.BloodHoundFailedToLoadTemplateFileX0X1, strFilename, ex.Message);
                        Log(strMessage, LogLevel.Error);
                    }
                }
            }
        }
        #endregion
    }
    #endregion
}
