/*
 * Runs a NinjaTrader strategy that turns BloodHound indicator signals into entry and exit flags
 * and hands them to a trade manager. Initialize builds the trade manager (an ATM-template manager
 * or a state-based managed one), adds the BloodHound indicator when a non-empty template is
 * loaded, and then initializes the manager. On each bar, OnBarUpdate reads entry signals from the
 * chosen entry logic template or from the indicator's default signal series. It filters them
 * through the manual control panel and the flat-only and historical rules, reads exit signals, and
 * passes all four flags to the manager. Execution, order, position, market data, startup and
 * termination callbacks forward to the same manager, and most of them route exceptions to
 * BloodHoundExceptionHandler. The ICustomTypeDescriptor methods let subclasses reshape the
 * property grid through MemberProperties.
 */
namespace NinjaTrader.Strategy
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Drawing.Design;
	using System.Linq;
	using System.Text;
	using System.Windows.Forms;
	using System.Xml.Serialization;

	using NinjaTrader.Cbi;
	using NinjaTrader.Data;
	using NinjaTrader.Gui.Chart;
	using NinjaTrader.Gui.Design;
	using NinjaTrader.Indicator;

	using SolraFen.BloodHound;
	using SolraFen.Controls;
	using SolraFen.PlatformServices;
	using SolraFen.GarraVan;
	using SolraFen.GarraVan.FeatureSets;
	using SolraFen.Utils;

	using NinjaTrader.Strategy;
	using NinjaTrader.Strategy.StateTradeManager;
	using NinjaTrader.Strategy.StateTradeManager.ATMStates;
	using NinjaTrader.Strategy.StateTradeManager.ManagedStates;
	
	using NinjaTrader.Utils;

	public partial class SiRaven : ServicedStrategy
	{
		private bool                    _bEnterOnlyWhenFlat               = false;
		private bool                    _bTrailStopLoss                   = false;
		private bool                    _ConfidenceUseCompare             = false;
		private double                  _dProfitTarget                    = 0;
		private double                  _dStopLoss                        = 0;
		/// <summary>
		/// Decides which manager CreateTradeManager builds, and whether the manual panel shows
		/// position info.
		/// </summary>
		private ERavenManagementType    _eManagementType                  = ERavenManagementType.ATM;
		/// <summary>
		/// Stays null until InitManualTradeControls can build the panel on the chart's UI thread.
		/// </summary>
		private SolraFen.Controls.ManualTraderControl _frmControls = null;
		/// <summary>
		/// Assigned in Initialize; every event handler below dereferences it, so they rely on
		/// Initialize having run first.
		/// </summary>
		private IStrategyTradeManager   _TradeManager                     = null;
		/// <summary>
		/// Chart text drawn by DrawMinorWarning; OnBarUpdate removes it and sets it back to null
		/// once it has expired.
		/// </summary>
		private ITextFixed              _warningText                      = null;

		[Description("Specify the name of the ATM Template to be used as the trade manager")]
		[Gui.Design.DisplayNameAttribute("ATM Template Name")]
		[GridCategory("\rTrade Management")]
		public string ATMTemplateName
		{
			get { return _strATMTemplateName;  }
			set { _strATMTemplateName = value; }
		}

		[Description("Period for the ATR")]
		[GridCategory("\rTrade Management")]
		[Gui.Design.DisplayNameAttribute("ATR Period")]
		public int ATRPeriod
		{
			get { return _iATRPeriod;  }
			set { _iATRPeriod = value; }
		}

		[Browsable(false)]
		public string BHTemplateFile
		{
			get { return _BHTemplate.TemplatesFile; }
			// Reloads only when the path is non-empty and the current template is missing, empty
			// or points at another file. The reload carries over the previously selected logic ID,
			// or uses 0 when there was no template or the ID was -1.
			set
			{
				if ((string.IsNullOrEmpty(value) == false) && ((_BHTemplate == null) || (_BHTemplate.IsEmpty) || (_BHTemplate.TemplatesFile != value)))
				{
					int iLogicIdx = 0;
					if ((_BHTemplate != null) && (_BHTemplate.SelectedLogicID != -1))
						iLogicIdx = _BHTemplate.SelectedLogicID;

					_BHTemplate = SolraFen.BloodHound.BloodHoundTemplate.LoadFromFile(SolraFen.BloodHound.BloodHoundTemplate.WorkingDirectory.AddWorkingDirectory(value));
					_BHTemplate.SelectedLogicID = iLogicIdx;
				}

				// Runs whether or not a reload happened, so the current template always records
				// the path that was last assigned.
				_BHTemplate.TemplatesFile = value;
			}
		}

		[XmlIgnore]
		[Browsable(false)]
		public SiBloodHound BloodHound
		{
			get
			{
				// Returns null when there is no template or it is empty. Otherwise each read calls
				// the SiBloodHound extension with the current confidence, threshold and stripe
				// settings.
				return (_BHTemplate != null && !_BHTemplate.IsEmpty ? 
					SiBloodHoundServiceExt.SiBloodHound(this, ConfidenceCompareRatio, ConfidenceUseCompare, LongThreshold, ShortThreshold, ShowRacingStripes, BloodHoundTemplate, true) : null);
			}
		}
		
		[XmlIgnore]
		[RefreshProperties(RefreshProperties.All)]
		[GridCategory("\rBloodHound")]
		[Gui.Design.DisplayNameAttribute("\r\r\rTemplate")]
		[Editor(typeof(SolraFen.BloodHound.BloodHoundTemplate.BloodHoundTemplateEditor), typeof(UITypeEditor))]
		[TypeConverter(typeof(SolraFen.BloodHound.BloodHoundTemplate.BloodHoundTemplateTypeConverter))]
		public BloodHoundTemplate BloodHoundTemplate
		{
			get { return _BHTemplate; }
			set 
			{ 
				// After the swap, an entry or exit index the new template doesn't define is reset
				// to -1. OnBarUpdate then uses the default signals and skips exit checks.
				_BHTemplate = value;
				if (_iEntryLogicTemplate != -1 && _BHTemplate.GetLogicTemplate(_iEntryLogicTemplate) == null)
					_iEntryLogicTemplate = -1;

				if (_iExitLogicTemplate != -1 && _BHTemplate.GetLogicTemplate(_iExitLogicTemplate) == null)
					_iExitLogicTemplate = -1;
			}
		}

		[GridCategory("\rBloodHound")]
		[Gui.Design.DisplayNameAttribute("Confidence Compare Ratio")]
		[Description("Relevant only when no logic template is defined. The ratio between long and short confidence values has to be at least this high to generate a long signal and vice-versa.")]
		public double ConfidenceCompareRatio
		{
			get { return _ConfidenceCompareRatio; }
			set { _ConfidenceCompareRatio = value; }
		}

		[GridCategory("\rBloodHound")]
		[Gui.Design.DisplayNameAttribute("\rConfidence Use Compare")]
		[Description("Relevant only when no logic template is defined. Test the long and short confidence compare ratio to generate signals, otherwise ignore it.")]
		[RefreshProperties(RefreshProperties.All)]
		public bool ConfidenceUseCompare
		{
			get { return _ConfidenceUseCompare; }
			set { _ConfidenceUseCompare = value; }
		}

		[GridCategory("\rOptions")]
		[Gui.Design.DisplayNameAttribute("\r\rEnter Only When Flat")]
		[Description("Only allow entries when the position is flat.")]
		public bool EnterOnlyWhenFlat
		{
			get { return _bEnterOnlyWhenFlat;  }
			set { _bEnterOnlyWhenFlat = value; }
		}

		[GridCategory("\rBloodHound")]
		[Gui.Design.DisplayNameAttribute("\r\rEntry Logic")]
		[TypeConverter(typeof(SolraFen.BloodHound.BloodHoundTemplate.BloodHoundLogicDropDownSelectorTypeConverter))]
		public string EntryLogicTemplate
		{
			// The drop-down converter works with strings, so the integer index round-trips as
			// text. int.Parse throws on non-numeric input, and "-1" means no logic is selected.
			get { return _iEntryLogicTemplate.ToString(); }
			set { _iEntryLogicTemplate = int.Parse(value); }
		}

		[GridCategory("\rBloodHound")]
		[Gui.Design.DisplayNameAttribute("\r\rExit Logic")]
		[TypeConverter(typeof(SolraFen.BloodHound.BloodHoundTemplate.BloodHoundLogicDropDownSelectorTypeConverter))]
		public string ExitLogicTemplate
		{
			get { return _iExitLogicTemplate.ToString(); }
			set { _iExitLogicTemplate = int.Parse(value); }
		}

		[GridCategory("\rOptions")]
		[Gui.Design.DisplayNameAttribute("\rCalculate Historical Trades")]
		[Description("Calculate simulated positions over historical data.")]
		public bool HistoricalTradesAllowed
		{
			get { return _bHistoricalTradesAllowed; }
			set { _bHistoricalTradesAllowed = value; }
		}

		[GridCategory("\rBloodHound")]
		[Gui.Design.DisplayNameAttribute("Long Threshold")]
		[Description("Relevant only when no logic template is defined. Long confidence must be at least this high to be a valid long signal.")]
		public double LongThreshold
		{
			get { return _LongThreshold; }
			set { _LongThreshold = value; }
		}

		[GridCategory("\rTrade Management")]
		[Gui.Design.DisplayNameAttribute("\r\r\rManage Trades Using")]
		[Description("Manage the trade using: Default - NinjaTrader's stop loss and profit target. ATM - Specify an NinjaTrader ATM Strategy.")]
		[RefreshProperties(RefreshProperties.All)]
		public ERavenManagementType ManagementType
		{
			get { return _eManagementType;  }
			set { _eManagementType = value; }
		}

		[Browsable(false)]
		[XmlIgnore]
		protected SolraFen.Controls.ManualTraderControl ManualControls
		{
			get { return _frmControls; }
		}

		[GridCategory("\rTrade Management")]
		[Gui.Design.DisplayNameAttribute("\rMeasurement Unit")]
		[Description("The unit of measurement for the Profit Target and Stop Loss")]
		[RefreshProperties(RefreshProperties.All)]
		public ETradeManagerUnit MeasurementUnit
		{
			get { return _eMeasurementUnit;  }
			set { _eMeasurementUnit = value; }
		}

		[GridCategory("\rTrade Management")]
		[Gui.Design.DisplayNameAttribute("Profit Target")]
		[Description("The profit target measured in the units specified by Measurement Unit. 0 means no profit target. When using percent, use decimal places: .10 equals 10%")]
		public double ProfitTarget
		{
			get { return _dProfitTarget;  }
			set { _dProfitTarget = value; }
		}
		
		[GridCategory("\rBloodHound")]
		[Gui.Design.DisplayNameAttribute("Short Threshold")]
		[Description("Relevant only when no logic template is defined. Short confidence must be at least this high to be a valid short signal.")]
		public double ShortThreshold
		{
			get { return _ShortThreshold; }
			set { _ShortThreshold = value; }
		}
		
		[GridCategory("\rBloodHound")]
		[Gui.Design.DisplayNameAttribute("Show Racing Stripes")]
		[Description("Display the long and short signal zones.")]
		public bool ShowRacingStripes
		{
			get { return _ShowRacingStripes; }
			set	{ _ShowRacingStripes = value; }
		}

		[Browsable(false)]
		[XmlIgnore]
		public bool ShowSelectedTemplate { get { return false; } }

		[GridCategory("\rTrade Management")]
		[Gui.Design.DisplayNameAttribute("Stop Loss")]
		[Description("The stop loss measured in the units specified by Measurement Unit. 0 means no stop loss. When using percent, use decimal places: .10 equals 10%")]
		public double StopLoss
		{
			get { return _dStopLoss;  }
			set { _dStopLoss = value; }
		}

		[Browsable(false)]
		[XmlIgnore]
		protected IStrategyTradeManager TradeManager { get { return _TradeManager; } }

		[GridCategory("\rTrade Management")]
		[Gui.Design.DisplayNameAttribute("Trail The Stop Loss")]
		[Description("Whether or not to trail the stop loss as the price moves in your favor")]
		public bool TrailStopLoss
		{
			get { return _bTrailStopLoss; }
			set
			{
				// Writing only when the value changes has the same effect as a plain assignment;
				// nothing else reacts to the change here.
				if (_bTrailStopLoss != value)
				{
					_bTrailStopLoss = value;
				}
			}
		}

		protected virtual SolraFen.GarraVan.FeatureSets.IStrategyFeatureSet 
							FeatureSet { get { return BloodHoundLicense.FeatureSet; } }

		protected virtual SolraFen.GarraVan.LicenseManager	
						LicenseManager { get { return BloodHoundLicense.LicenseManager; } }

		protected virtual IStrategyTradeManager CreateTradeManager()
		{
			// ATM mode needs only the template name. Any other mode gets the state machine, which
			// receives this strategy in three argument positions and reads its stop and target
			// values through IRetrieveSettings<ManagedStrategySettings>.
			if (ManagementType == ERavenManagementType.ATM)
				return new ATMTradeManager(_strATMTemplateName, this);

			return 
				new StateTradeManager<ManagedStrategySettings, ManagedStateData>(new ManagedStatesFactory(), this, this, this);
		}

        /// <summary>
        /// These ICustomTypeDescriptor members forward to TypeDescriptor for the runtime type, so
        /// subclasses report their own attributes, events and converters.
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

        public PropertyDescriptorCollection GetProperties()
        {
			return TypeDescriptor.GetProperties(GetType());
        }

        public virtual PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
			// The filtered descriptors are copied into an array and wrapped in a new collection.
			// MemberProperties can then add or remove entries without touching the collection
			// TypeDescriptor returned.
			PropertyDescriptorCollection col = TypeDescriptor.GetProperties(GetType(), attributes);
            PropertyDescriptor[] pdc = new PropertyDescriptor[col.Count];
            col.CopyTo(pdc, 0);
            PropertyDescriptorCollection col2 = new PropertyDescriptorCollection(pdc);
            MemberProperties(col2);
            return col2;
        }

        public object GetPropertyOwner(PropertyDescriptor pd)
        {
            // Every descriptor resolves to this strategy as its owner, so property-grid edits land
            // on this instance.
            return this;
        }

        protected override void Initialize()
        {
			base.Initialize();
			// The manager is created before SetFeatureSettings runs, so it follows the
			// ManagementType value in effect at this point.
			_TradeManager = CreateTradeManager();
			// The indicator is added only for a non-empty template. Selecting either an entry or
			// an exit logic turns on evaluation of all logic templates, because
			// GetLogicSignalValue reads results by logic ID.
			if (BloodHound != null && !_BHTemplate.IsEmpty)
			{
				Add(BloodHound);
				if (_iEntryLogicTemplate != -1 || _iExitLogicTemplate != -1)
					BloodHound.EvaluateAllLogicTemplates = true;
			}
			SetFeatureSettings();
			_TradeManager.Initialize();
        }

		protected virtual void InitManualTradeControls()
		{
			// A panel that already exists is simply shown again. A new one is built only when a
			// chart exists and the call is already on the chart's UI thread (InvokeRequired is
			// false); otherwise nothing happens.
			if (ManualControls != null)
				ManualControls.Show();
			else 
				if (ChartControl != null && !ChartControl.InvokeRequired)
				{
					// Layout stays suspended while the panel is docked right, wired to
					// OnCloseClicked and added, then resumes once at the end.
					ChartControl.SuspendLayout();
					_frmControls = new SolraFen.Controls.ManualTraderControl(this);
					ManualControls.DistiguishLongShortEnable = false;
					ManualControls.Dock = DockStyle.Right;
					ManualControls.CloseClicked += new EventHandler(OnCloseClicked);
					ChartControl.Controls.Add(ManualControls);
					if (ManagementType == ERavenManagementType.ATM)
						ManualControls.PositionInfo = false;

					ChartControl.ResumeLayout();
				}
		}
  
		/// <summary>
		/// Hook for subclasses to edit the descriptor list built in GetProperties(Attribute[]); the
		/// base version leaves it unchanged.
		/// </summary>
		protected virtual void MemberProperties(PropertyDescriptorCollection col)
		{
		}

		/// <summary>
		/// Gets settings for managed stops and targets
		/// </summary>
        ManagedStrategySettings IRetrieveSettings<ManagedStrategySettings>.GetSettings()
        {
			// Falls back to "Raven" when there is no template. For a template named "Trend", the
			// long and short signal names become "Trend Long" and "Trend Short".
			string strBHTemplateName = BloodHoundTemplate != null ? BloodHoundTemplate.Name : "Raven";
            return
                new ManagedStrategySettings(strBHTemplateName + " Long", strBHTemplateName + " Short", 
											StopLoss, ProfitTarget, TrailStopLoss, MeasurementUnit, ATRPeriod, false, 0, 0);
        }

		/// <summary>
		/// ATM management needs nothing beyond the template name; stops and targets come from that
		/// ATM template.
		/// </summary>
		ATMStrategySettings IRetrieveSettings<ATMStrategySettings>.GetSettings() { return new ATMStrategySettings(ATMTemplateName); }

		protected override void OnBarUpdate()
		{				
			try
			{				
				// The warning is cleared on the first bar whose time is at least one second after
				// the bar on which it was drawn. For example, a warning drawn at 10:00:00 clears
				// on a bar stamped 10:00:01 or later.
				if (_warningText != null && _dtTimeWarning != DateTime.MinValue && Time[0].Subtract(_dtTimeWarning).TotalSeconds >= 1)
				{
					this.RemoveDrawObject(_warningText);
					_warningText = null;
				}

				bool bLong = false;
				bool bShort = false;
				// Entry signals come from the selected entry logic only when the template defines
				// logic templates. Otherwise the indicator's LongSignals and ShortSignals at the
				// current bar are used.
				if (BloodHoundTemplate.HasLogicTemplates && _iEntryLogicTemplate != -1)
				{
					bLong = BloodHound.GetLogicSignalValue(MarketPosition.Long, _iEntryLogicTemplate, 0);
					bShort = BloodHound.GetLogicSignalValue(MarketPosition.Short, _iEntryLogicTemplate, 0);
				} else
				{
					bLong = BloodHound.LongSignals[0];
					bShort = BloodHound.ShortSignals[0];
				}

				// A visible manual panel can veto each direction on its own; a hidden panel has no
				// effect.
				if (ManualControls != null && ManualControls.Visible)
				{
					bLong &= ManualControls.LongAllowed;
					bShort &= ManualControls.ShortAllowed;
				}

				StringBuilder strbMsg = new StringBuilder();

				/// Make sure entries are allowed
				MarketPosition mp = _TradeManager.GetCurrentPos();
				// Because && binds tighter than ||, entries are cleared either when flat-only mode
				// is on and a position is open, or when the bar is historical and historical
				// trades are off.
				if (EnterOnlyWhenFlat && mp != MarketPosition.Flat || (!HistoricalTradesAllowed && Historical))
				{
					// Only the flat-only case produces a message, and only when a signal was
					// actually suppressed. With bLong true and a short position, the text reads
					// "Long trade ignored due to existing Short position."; if both signals were
					// true, it still says "Long".
					if (EnterOnlyWhenFlat && mp != MarketPosition.Flat && (bLong || bShort))
						strbMsg.AppendFormat("{0} trade ignored due to existing {1} position.", (bLong ? "Long" : "Short"), mp);

					bLong = false;
					bShort = false;
				}
				
				// Stamping the time here is what lets the check at the top of the next bars expire
				// the warning.
				if (string.IsNullOrEmpty(strbMsg.ToString()) == false)
				{
					_dtTimeWarning = Time[0];
					_warningText = this.DrawMinorWarning(strbMsg.ToString());
				}
					
				bool bExitLong = false;
				bool bExitShort = false;
				// Exits are read crosswise: the exit logic's short signal closes longs and its
				// long signal closes shorts. Exit flags are not cleared by the flat-only or
				// historical rules.
				if (_iExitLogicTemplate != -1)
				{
					bExitLong = BloodHound.GetLogicSignalValue(MarketPosition.Short, _iExitLogicTemplate, 0);
					bExitShort = BloodHound.GetLogicSignalValue(MarketPosition.Long, _iExitLogicTemplate, 0);
				}

				// The manager receives all four flags on every bar, including bars where all of
				// them are false.
				_TradeManager.OnBarUpdate(bLong, bShort, bExitLong, bExitShort);
			}
			catch(Exception exc)
			{
				// Exceptions are reported rather than rethrown, so a failing bar does not stop
				// later bar processing.
				BloodHoundExceptionHandler.HandleException(exc, BloodHoundTemplate, ChartControl, false);
			}
		}

		private void OnCloseClicked(object sender, EventArgs e)
		{
			// Closing goes through TriggerCustomEvent instead of running directly in the button's
			// click handler, so the manager is called within the strategy's own event handling.
			TriggerCustomEvent(delegate(object state) { _TradeManager.ClosePositions(); }, 0, null);
		}

        protected override void OnExecution(IExecution execution)
        {			
			try
			{
				// The base class handles the execution before the manager sees it; the same order
				// holds for order and position updates.
				base.OnExecution(execution);
	            _TradeManager.OnExecution(execution);
			}
			catch(Exception exc)
			{
				BloodHoundExceptionHandler.HandleException(exc, BloodHoundTemplate, ChartControl, false);
			}
        }

        protected override void OnMarketData(MarketDataEventArgs e)
        {
			try
			{
				// The manual panel gets each market data event before the trade manager does.
				if (ManualControls != null)
					ManualControls.UpdateMarketData(this, e);

				_TradeManager.OnMarketData(e);
			}
			catch(Exception exc)
			{
				BloodHoundExceptionHandler.HandleException(exc, BloodHoundTemplate, ChartControl, false);
			}
        }

        protected override void OnOrderUpdate(IOrder order)
        {			
			try
			{
				base.OnOrderUpdate(order);
	            _TradeManager.OnOrderUpdate(order);
			}
			catch(Exception exc)
			{
				BloodHoundExceptionHandler.HandleException(exc, BloodHoundTemplate, ChartControl, false);
			}
        }

        protected override void OnPositionUpdate(IPosition pos)
        {			
			try
			{
				base.OnPositionUpdate(pos);
				if (ManualControls != null)
					ManualControls.UpdatePosition(this, pos);

	            _TradeManager.OnPositionUpdate(pos);
			}
			catch(Exception exc)
			{
				BloodHoundExceptionHandler.HandleException(exc, BloodHoundTemplate, ChartControl, false);
			}
        }

		protected override void OnStartUp()
		{			
			try
			{
				base.OnStartUp();
				// Runs again here, before InitManualTradeControls reads ManagementType to decide
				// whether to hide position info.
				SetFeatureSettings();
				InitManualTradeControls();
				_TradeManager.OnStartUp();
			}
			catch (Exception exc)
			{
				BloodHoundExceptionHandler.HandleException(exc, BloodHoundTemplate, ChartControl, false);
			}
		}

        protected override void OnTermination()
        {
            // Unlike the other callbacks, this has no try/catch. The panel is only hidden, not
            // removed from the chart, and InitManualTradeControls reshows it if the strategy
            // starts again.
            base.OnTermination();
            _TradeManager.OnTermination();
			// clean up manual trade controls
			if (ManualControls != null)
				ManualControls.Hide();            
        }

		protected virtual void SetFeatureSettings()
		{
			// The base version forces ATM management. Initialize and OnStartUp call it, and
			// subclasses can override it to set other values.
			ManagementType = ERavenManagementType.ATM;
		}

		protected void TraceLog(string main, params object[] args)
        {
		}
	}
}
