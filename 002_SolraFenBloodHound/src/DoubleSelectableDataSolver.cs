/*
 * Implements a solver that adds a second selectable data source ("Indicator B") beside the one
 * inherited from SelectableDataSolver. The second source's data type and IndicatorParams live in
 * _eDataType2 and _params2, are exposed through the "Indicator B" grid properties, are copied on
 * clone and are disposed with the solver. Per-run state is a Data2, which wraps the base Data and
 * adds long and short series caches for the second source; OnCreateStateData fills them up front
 * and Value2 refills either one lazily if it is null. Around each value calculation,
 * OnBeforeCalculateValue pushes the main bars-ago into a HistoricallyAccurateWrapper cache and
 * OnAfterCalculateValue resets it. OnSanityCheck requires valid plots on the second series before
 * deferring to the base checks.
 */
namespace SolraFen.BloodHound
{
	using System;
    using System.Collections.Generic;
	using System.ComponentModel;

	using NinjaTrader.Cbi;
	using NinjaTrader.Data;
	using NinjaTrader.Gui.Chart;
	using NinjaTrader.Indicator;
	using NinjaTrader.Utils;

	using SolraFen.Indicators;
	using SolraFen.PlatformServices;
	using SolraFen.Utils.Reflection;
	
	public abstract class DoubleSelectableDataSolver : SelectableDataSolver
	{
		/// <summary>
		/// Data type of the second source, defaulting to SwingLeg; it picks which series Value2 and
		/// OnCreateStateData build and which properties the "2" pass of ModifyPropertyCollection
		/// works with.
		/// </summary>
		private ESelectableData _eDataType2 = ESelectableData.SwingLeg;
		
		/// <summary>
		/// Backing store for every "Indicator B" property. It is cloned rather than shared in
		/// MemberwiseClone and disposed in Dispose.
		/// </summary>
		IndicatorParams _params2 = new IndicatorParams();

		protected DoubleSelectableDataSolver()
			: base()
		{
		}

		public override void Dispose()
		{
			// Base resources go first, then the second parameter set, which is skipped when null.
			base.Dispose();
			if (this._params2 != null)
				this._params2.Dispose();
		}

		protected override ConfidenceSolver MemberwiseClone(ConfidenceSolver s)
		{
			// The base copy is cast back to this type, so the two extra fields can be set on it.
			DoubleSelectableDataSolver Clone = base.MemberwiseClone(s) as DoubleSelectableDataSolver;
			Clone._eDataType2 = this._eDataType2;
			// A clone gets its own IndicatorParams, so editing the copy's B settings leaves the
			// original's untouched.
			Clone._params2 = this._params2.Clone() as IndicatorParams;
			return Clone;
		}

		protected override void ModifyPropertyCollection(PropertyDescriptorCollection col)
		{
			// The base adds the first source's properties; the overload below adds the second
			// source's, passing the suffix "2".
			base.ModifyPropertyCollection(col);

			ModifyPropertyCollection(col, _eDataType2, "2");

			// Every property in the "\r\rIndicator" category is re-added under "\r\rIndicator A"
			// through an OverridablePropertyDescriptor. The originals are only collected during
			// the loop and removed in the second pass below, so the A and B groups sit side by
			// side in the grid.
			List<PropertyDescriptor> remove = new List<PropertyDescriptor>();
			foreach (PropertyDescriptor pd in col)
			{
				if (pd.Category == "\r\rIndicator")	//	the only property that we are leaving alone in the regular display functions
				{
					remove.Add(pd);

					OverridablePropertyDescriptor converted = new OverridablePropertyDescriptor(pd);
					converted.OverrideCategory = "\r\rIndicator A";
					col.Add(converted);
				}
			}

			foreach (PropertyDescriptor pd in remove)
				col.Remove(pd);
		}

		protected override void OnAfterCalculateValue(IIndicatorServices parent, object Data, MarketPosition direction, int iBarsIndex, int iBarsAgo, BarsPeriodBarsAgo barsago)
		{
			// Undoes the BarsAgoMain set in OnBeforeCalculateValue, for the same cache and under
			// the same conditions. Data must be a Data2, as built by OnCreateStateData. Any
			// direction other than Long, Flat included, takes the short branch.
			base.OnAfterCalculateValue(parent, Data, direction, iBarsIndex, iBarsAgo, barsago);

			Data2 Data2 = Data as Data2;
			if (direction == MarketPosition.Long)
			{
				if (Data2.LongValueCache2 != null && Data2.LongValueCache2 is HistoricallyAccurateWrapper && iBarsAgo != 0)
				{
					((HistoricallyAccurateWrapper)Data2.LongValueCache2).ResetBarsAgoMain();
				}
			}
			else if (Data2.ShortValueCache2 != null && Data2.ShortValueCache2 is HistoricallyAccurateWrapper && iBarsAgo != 0)
				((HistoricallyAccurateWrapper)Data2.ShortValueCache2).ResetBarsAgoMain();
		}

		protected override void OnBeforeCalculateValue(IIndicatorServices parent, object Data, MarketPosition direction, int iBarsIndex, int iBarsAgo, BarsPeriodBarsAgo barsago)
		{
			// Before the value is computed, a HistoricallyAccurateWrapper cache for this direction
			// is given the main series' bars-ago from barsago. When iBarsAgo is 0 the wrapper is
			// left as it is, and a cache of any other type is never touched.
			base.OnBeforeCalculateValue(parent, Data, direction, iBarsIndex, iBarsAgo, barsago);

			Data2 Data2 = Data as Data2;
			if (direction == MarketPosition.Long)
			{
				if (Data2.LongValueCache2 != null && Data2.LongValueCache2 is HistoricallyAccurateWrapper && iBarsAgo != 0)
				{
					HistoricallyAccurateWrapper val = (HistoricallyAccurateWrapper)Data2.LongValueCache2;
					val.BarsAgoMain = barsago.MainBarsAgo;
				}
			}
			else if (Data2.ShortValueCache2 != null && Data2.ShortValueCache2 is HistoricallyAccurateWrapper && iBarsAgo != 0)
			{
				HistoricallyAccurateWrapper val = (HistoricallyAccurateWrapper)Data2.ShortValueCache2;
				val.BarsAgoMain = barsago.MainBarsAgo;
			}
		}

		protected override void OnCalcOnBarCloseChanged(IIndicatorServices parent, bool value)
		{
			base.OnCalcOnBarCloseChanged(parent, value);

			// Only runs when a second indicator is selected. The new bar-close mode is copied onto
			// that indicator, and then the indicators tied to this solver's ID are removed from
			// the manager.
			if (UserSelectedIndicator2 != null && this.UserSelectedIndicator2.Indicator != null)
			{
				this.UserSelectedIndicator2.Indicator.CalculateOnBarClose = value;
				parent.GetService<IIndicatorManager>().RemoveIndicatorsAssociatedWith(ID);
			}
		}

		protected override object OnCreateStateData(IIndicatorServices parent)
		{
			// Wraps the base state and pre-builds both direction caches with
			// SpecialDataSeriesFromDataType. Value2 only uses ValueFromDataType when a cache is
			// still null.
			return new Data2(base.OnCreateStateData(parent) as Data)
			{
				LongValueCache2 = this.SpecialDataSeriesFromDataType(parent, MarketPosition.Long, _eDataType2, this._params2),
				ShortValueCache2 = this.SpecialDataSeriesFromDataType(parent, MarketPosition.Short, _eDataType2, this._params2),
			};
		}

		protected override bool OnSanityCheck(IIndicatorServices parent, object data, MarketPosition direction, int iBarsIndex, int iBarsAgo, int iBarsBack, BarsPeriodBarsAgo barsago)
		{
			try
			{
				// A missing second series fails the check outright.
				if (this.Value2(parent, (Data2)data, direction) == null)
					return false;

				for (int i = 0; i < iBarsBack; i++)
				{
					// Checks iBarsBack consecutive bars, starting iBarsAgo bars back from the
					// current bar. Example: CurrentBar 100, iBarsAgo 2, iBarsBack 3 checks 98, 97
					// and 96; any invalid plot fails the check.
					int barsAgoOffset = CurrentBar(parent) - i - iBarsAgo;
					if (!this.Value2(parent, (Data2)data, direction).IsValidPlot(barsAgoOffset))
						return false;
				}
			}
			catch (BloodHoundRecoverableException e)
			{
				//	wait until the indicator is done calculating
				if (e.InnerException != null && e.InnerException is SolraFen.Indicators.IndicatorDataSeriesNotInitializedException)
				{
					// Only a BloodHoundRecoverableException whose inner exception reports an
					// uninitialized indicator series gets the special handling below; everything
					// else propagates.
					SolraFen.Indicators.IndicatorDataSeriesNotInitializedException dsnie = e.InnerException as SolraFen.Indicators.IndicatorDataSeriesNotInitializedException;
					SolraFen.PlatformServices.IIndicatorState state = parent.GetService<SolraFen.PlatformServices.IIndicatorState>();

					//	in the OnPreloaded, my indicators are calculated to their naturally late date (where Count == 0).  However, if I don't actually ask 
					//	the indicator to update until here, when there is a load-bang-up race with NT coloading indicators and indicator resources,
					//	all of a sudden in NT7 Count will be 4 when CurrentBar is 3 (for example).  
					if (!(state.Historical && state.CurrentBar < 5))
						throw e;

					// Reached only while historical and before bar 5. The indicator is updated on
					// demand and a warning is logged, but the exception still propagates from the
					// throw below.
					dsnie.Indicator.Update();

					parent.GetService<BloodHound.PlatformServices.IBloodHound>().Log(e.Message, LogLevel.Warning);
				}
				// Rethrown in every handled case, so this bar's check never succeeds while the
				// inner series is not ready.
				throw e;
			}

			// Reached only when the second series exists and every checked bar has a valid plot.
			return base.OnSanityCheck(parent, data, direction, iBarsIndex, iBarsAgo, iBarsBack, barsago);
		}

		protected override void OnSolverMoved(IIndicatorServices parent)
		{
			// Adds nothing to the base behaviour.
			base.OnSolverMoved(parent);
		}

		public override void OnSolverPropertyChanged(IIndicatorServices parent, string name, object oldValue)
		{
			base.OnSolverPropertyChanged(parent, name, oldValue);

			// Only two names are handled here: a bar-close change is copied onto the second
			// indicator, and both names drop the indicators tied to this solver's ID.
			SolraFen.PlatformServices.IIndicatorManager mgr = parent.GetService<SolraFen.PlatformServices.IIndicatorManager>();
			if (name == "CalcOnBarClose")
			{
				this.UserSelectedIndicator2.Indicator.CalculateOnBarClose = CalcOnBarClose;
				mgr.RemoveIndicatorsAssociatedWith(ID);
			}
			else if (name == "UserSelectedIndicator2")
				mgr.RemoveIndicatorsAssociatedWith(ID);
		}

		protected override void OnUpdate(IIndicatorServices parent)
		{
			base.OnUpdate(parent);

			try
			{
				// Forwards the update to the second selected indicator with this solver's bars.
				// Any failure is rewrapped as BloodHoundRecoverableException, with a null
				// LogicNode and this solver, which is the type OnSanityCheck catches.
				UserSelectedIndicator2.OnUpdate(parent, this, Bars(parent));
			}
			catch (Exception e)
			{
				throw new BloodHoundRecoverableException(e.Message, e, (LogicNode)null, this);
			}
		}

		protected IDataSeries Value2(IIndicatorServices parent, Data2 data, MarketPosition direction)
		{
			// Lazily fills and returns the cache for the given direction; every direction other
			// than Long uses the short cache. Once set, a cache is reused on later calls.
			if (direction == MarketPosition.Long)
			{
				if (data.LongValueCache2 == null)
					data.LongValueCache2 = this.ValueFromDataType(parent, direction, _eDataType2, this._params2);

				return data.LongValueCache2;
			}

			if (data.ShortValueCache2 == null)
				data.ShortValueCache2 = this.ValueFromDataType(parent, direction, _eDataType2, this._params2);

			return data.ShortValueCache2;
		}

		#region properties
		/// <summary>
		/// Every "Indicator B" property reads and writes through _params2. Its category has one
		/// leading \r, while the renamed A group has two.
		/// </summary>
		[GridCategory("\rIndicator B"),
		Description("Absolute value"),
		DisplayName("\rAbsolute Value")]
		public double AbsoluteVal2
		{
			get { return this._params2.AbsoluteVal; }
			set { this._params2.AbsoluteVal = value; }
		}

		/// <summary>
		/// RefreshProperties.All makes the grid re-read the property list when the type changes, so
		/// ModifyPropertyCollection can rebuild the B group for the new type.
		/// </summary>
		[GridCategory("\rIndicator B"),
		RefreshProperties(RefreshProperties.All),
		Description("Choose which type of data to analyze."),
		DisplayName("\r\r\rType")]
		public ESelectableData DataType2
		{
			get { return this._eDataType2; }
			set { this._eDataType2 = value; }
		}

		[GridCategory("\rIndicator B"),
		Description("Displacement for the indicator, for example if you want to examine the indicator value of 2 bars ago, set this to 2."),
		DisplayName("Displacement")]
		public int IndicatorDisplacement2
		{
			get { return this._params2.IndicatorDisplacement; }
			set { this._params2.IndicatorDisplacement = value; }
		}

		[GridCategory("\rIndicator B"),
        DisplayName("\r\rRegression Period"),
		Description("Linear regression channel period")]
		public int LinRegChannelPeriod2
		{
			get { return _params2.LinRegChannelPeriod; }
			set { _params2.LinRegChannelPeriod = value; }
		}

		[GridCategory("\rIndicator B"),
		Description("Width of the linear regression channel in standard deviations from the center regression line."),
        DisplayName("\r\rWidth in Deviations")]
		public double LinRegChannelWidthDev2
		{
			get { return _params2.LinRegChannelWidthDev; }
			set { _params2.LinRegChannelWidthDev = value; }
		}

		[GridCategory("\rIndicator B"),
		Description("Which part of the channel to consider for Long positions"),
		DisplayName("\rFor Long Evaluations")]
		public ESelectableLinRegChannel LongLinRegChannel2
		{
			get { return this._params2.LongLinRegChannel; }
			set { this._params2.LongLinRegChannel = value; }
		}

		[GridCategory("\rIndicator B"),
		Description("For Long positions: regard swing tops or bottoms"),
		DisplayName("\rLong: Bottoms or Tops")]
		public ESelectableSwingTopBottom LongSwingTopBottom2
		{
			get { return this._params2.LongSwingTopBottom; }
			set { this._params2.LongSwingTopBottom = value; }
		}

		[GridCategory("\rIndicator B"),
		Description("For Long positions: regard the tightest or widest swing in that past X swings"),
		DisplayName("\rLong: Widest or Tightest")]
		public ESelectableSwingWideTight LongSwingWideTight2
		{
			get { return this._params2.LongSwingWideTight; }
			set { this._params2.LongSwingWideTight = value; }
		}

		[GridCategory("\rIndicator B"),
		Description("Which part of the channel to consider for Short positions"),
		DisplayName("\rFor Short Evaluations")]
		public ESelectableLinRegChannel ShortLinRegChannel2
		{
			get { return this._params2.ShortLinRegChannel; }
			set { this._params2.ShortLinRegChannel = value; }
		}

		[GridCategory("\rIndicator B"),
		Description("For Short positions: regard swing tops or bottoms"),
		DisplayName("\rShort: Bottoms or Tops")]
		public ESelectableSwingTopBottom ShortSwingTopBottom2
		{
			get { return this._params2.ShortSwingTopBottom; }
			set { this._params2.ShortSwingTopBottom = value; }
		}

		[GridCategory("\rIndicator B"),
		Description("For Long positions: regard the tightest or widest swing in that past X swings"),
		DisplayName("\rShort: Widest or Tightest")]
		public ESelectableSwingWideTight ShortSwingWideTight2
		{
			get { return this._params2.ShortSwingWideTight; }
			set { this._params2.ShortSwingWideTight = value; }
		}

		[GridCategory("\rIndicator B"),
		Description("Number of swings back to consider."),
		DisplayName("\r\rNumber of Swings")]
		public int SwingNumberOf2
		{
			get { return this._params2.SwingNumberOf; }
			set { this._params2.SwingNumberOf = value; }
		}

		/// <summary>
		/// Hidden from the grid by Browsable(false), though it is still stored and cloned with
		/// _params2.
		/// </summary>
		[GridCategory("\rIndicator B"),
		Description("The percent distance of the swing to use as the point"),
		DisplayName("\r\rSwing Percent Distance"),
		Browsable(false)]
		public double SwingPercentDistance2
		{
			get { return this._params2.SwingPercentDistance; }
			set { this._params2.SwingPercentDistance = value; }
		}

		[GridCategory("\rIndicator B"),
		Description("Swing stregnth, the higher the number the less sensitive it is to price fluctuations, 3 is default."),
		DisplayName("\r\rSwing Sensitivity")]
		public int SwingStrength2
		{
			get { return this._params2.SwingStrength; }
			set { this._params2.SwingStrength = value; }
		}

		/// <summary>
		/// Changing this property triggers the handling of the "UserSelectedIndicator2" name in
		/// OnSolverPropertyChanged.
		/// </summary>
		[GridCategory("\rIndicator B"),
		Description("The indicator"),
		DisplayName("\r\rIndicator")]
		public UserSelectedIndicator UserSelectedIndicator2
		{
			get { return this._params2.UserSelectedIndicator; }
			set { this._params2.UserSelectedIndicator = value; }
		}
		#endregion
		
		/// <summary>
		/// Per-run state that carries the second source's long and short series on top of the base
		/// Data.
		/// </summary>
		protected class Data2 : 
			Data
		{
			public IDataSeries LongValueCache2;
			public IDataSeries ShortValueCache2;
			
			public Data2(Data original)
				: base(original)
			{
			}
			/// <summary>
			/// Sets both caches directly; the one-argument constructor leaves them null for Value2
			/// to fill later.
			/// </summary>
			public Data2(Data original, IDataSeries longvaluescache2, IDataSeries shortvaluecache2)
				: base(original)
			{
				this.LongValueCache2 = longvaluescache2;
				this.ShortValueCache2 = shortvaluecache2;
			}
		}
	}
}
