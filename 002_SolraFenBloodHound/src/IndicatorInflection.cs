/*
 * Scores a bar by whether the selected data's slope changed sign within a lookback window.
 * OnCalculateValue stores each bar's slope in the state's own DataSeries: for LinRegSlope it takes
 * the indicator value directly, and otherwise it takes a one-bar difference. Inflection then scans
 * up to LookbackPeriod bars with CheckFlatInflection. A hit yields SlopeInDirection or
 * SlopeAgainst, depending on whether its direction matches the evaluated one, reduced by
 * DecreaseOutputBy for each bar of age; a miss yields NoInflection. For LinRegSlope, both
 * indicator factories return NinjaTrader's LinRegSlope, and the channel-width and channel-side
 * properties are removed from the grid.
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
	using SolraFen.PlatformServices;
	using SolraFen.Indicators;
    using SolraFen.Utils.Reflection;
	
	/// <summary>
	/// Looks for a reversal in slope, that is, the point at which slope goes from positive to negative, or negative to positive.
	/// </summary>
	[ConfidenceSolverType(EConfidenceSolvers.IndicatorInflection)]
	[DisplayName("Indicator Inflection")]
	[Description("Looks for a reversal in slope, that is, the point at which slope goes from positive to negative, or negative to positive.")]
	public class IndicatorInflection :
		SelectableDataSolver
	{
		/// <summary>
		/// Kept at 1 or more by the LookbackPeriod setter. It bounds the scan in Inflection and
		/// feeds NumBarsForCalc.
		/// </summary>
		private int _iLookbackPeriod = 1;
		/// <summary>
		/// Defaults to 1, while the other outputs and the age decrement default to 0.
		/// </summary>
		private double _dSlopeInDirection = 1;
		private double _dSlopeAgainst;
		private double _dNoInflection;
		private double _dDecreaseOutputBy;
		#region helper functions
		/*
		 * HELPER FUNCTIONS
		 * */
		/// <summary>
		/// Check a bar for an inflection, returning the direction of the inflection
		/// </summary>
		/// <param name="slope"></param>
		/// <param name="iBarsAgo"></param>
		/// <param name="newDirection"></param>
		/// <returns>True if there is a direction change at said bar.</returns>
		private bool CheckFlatInflection(IDataSeries slope, int iBarsAgo, out MarketPosition newDirection)
		{
			// Returns no inflection when the slope series holds fewer values than iBarsAgo.
			if (slope.Count < iBarsAgo)
			{
				newDirection = MarketPosition.Flat;
				return false;
			}

			// A zero slope at the checked bar can never be an inflection.
			MarketPosition InflectDir = GetDirection(slope[iBarsAgo]);
			if (InflectDir == MarketPosition.Flat)
			{
				newDirection = MarketPosition.Flat;
				return false;
			}

			// Walks to older bars, skipping flat ones; the first non-flat bar decides. Example,
			// newest first: +0.5 at the checked bar, then 0, then -0.2 gives an inflection with
			// direction Long. A +0.3 in place of the -0.2 would give none.
			int i = iBarsAgo + 1;	//	start at 1 bar ago since we just checked bar 0.
			MarketPosition cur;
			while (i < slope.Count)
			{
				cur = GetDirection(slope[i]);

				//	if it's flat, continue
				if (cur != MarketPosition.Flat)
				{
					if (cur == InflectDir)
					{
						newDirection = MarketPosition.Flat;
						return false;
					}

					if (cur != InflectDir)
					{
						newDirection = InflectDir;
						return true;
					}
				}
				i++;
			}

			// If every older bar is flat, or there are none, the checked bar's direction is
			// reported as an inflection.
			newDirection = InflectDir;
			return true;
		}

		/// <summary>
		/// Gets the direction of a particular slope
		/// </summary>
		/// <param name="slope"></param>
		/// <returns></returns>
		private MarketPosition GetDirection(double slope)
		{
			// double.Epsilon is the smallest positive double, so only an exact zero is Flat here.
			// NaN fails the comparison and is also Flat.
			if (Math.Abs(slope) >= double.Epsilon)
			{
				if (slope < 0)
					return MarketPosition.Short;

				if (slope > 0)
					return MarketPosition.Long;
			}

			return MarketPosition.Flat;
		}

		#endregion
		#region ISelectableDataSolver
		protected override IndicatorBase IndicatorFromDataType(IIndicatorServices parent, MarketPosition direction, ESelectableData datatype, IndicatorParams p)
		{
			// Tests the solver's DataType property. Any other type falls through to the base
			// factory.
			if (this.DataType == ESelectableData.LinRegSlope)
				return NinjaTraderIndicators.LinRegSlope(parent, ID, Bars(parent), p.LinRegChannelPeriod);

			return base.IndicatorFromDataType(parent, direction, datatype, p);
		}
		#endregion
		protected bool Inflection(IDataSeries slope, int iBarsAgo, out MarketPosition direction, out int iInflectBarsBack)
		{
			// Tries bars iBarsAgo through iBarsAgo + lookback - 1, and i is the inflection's age.
			// Example: lookback 3, iBarsAgo 0, with the first sign change found at bar 2, gives
			// iInflectBarsBack 2. With none found, the result is Flat and -1.
			int i=0;
			while (i < _iLookbackPeriod)
			{
				int iBarsAgoCheck = i + iBarsAgo;
				if (CheckFlatInflection(slope, iBarsAgoCheck, out direction))
				{
					iInflectBarsBack = i;
					return true;
				}
				i++;
			}

			direction = MarketPosition.Flat;
			iInflectBarsBack = -1;
			return false;
		}
		protected override ConfidenceSolver MemberwiseClone(ConfidenceSolver s)
		{
			// Copies the five settings of this class onto the base clone.
			IndicatorInflection Ret = base.MemberwiseClone(s) as IndicatorInflection;
			Ret._iLookbackPeriod = this._iLookbackPeriod;
			Ret._dSlopeInDirection = this._dSlopeInDirection;
			Ret._dSlopeAgainst = this._dSlopeAgainst;
			Ret._dNoInflection = this._dNoInflection;
			Ret._dDecreaseOutputBy = this._dDecreaseOutputBy;

			return Ret;
		}
		protected override void ModifyPropertyCollection(PropertyDescriptorCollection col)
		{
			base.ModifyPropertyCollection(col);
			
			// With LinRegSlope, the channel-width and long/short channel-side settings are removed
			// from the grid.
			if (this.DataType == ESelectableData.LinRegSlope)
			{
				col.Remove("LinRegChannelWidthDev");
				col.Remove("ShortLinRegChannel");
				col.Remove("LongLinRegChannel");
			}
		}
		protected override double OnCalculateValue(IIndicatorServices parent, object data, MarketPosition direction, int iBarsIndex, int iBarsAgo, BarsPeriodBarsAgo barsago)
		{
			InInfData Data = data as InInfData;
			// This series persists in the state data, so slopes written on earlier bars are what
			// Inflection scans at older offsets.
			DataSeries slope = Data.Slope;
			if (this.DataType == ESelectableData.LinRegSlope)
				slope.Set(iBarsAgo, this.Value(parent, Data, direction)[iBarsAgo]);	//	no need to calc slope, it's built into the LinRegSlope indicator
			else
				slope.Set(iBarsAgo, this.Value(parent, Data, direction)[iBarsAgo] - this.Value(parent, Data, direction)[iBarsAgo + 1]);	//	calc: see what it is at RIGHT NOW and what it was 1 bar ago
	

			MarketPosition inInfDir = MarketPosition.Flat;
			int iInfBarsBack = -1;
			double retval;
			if (Inflection(slope, iBarsAgo, out inInfDir, out iInfBarsBack))
			{
				// Example: SlopeInDirection 1, DecreaseOutputBy 0.1 and a matching inflection 2
				// bars back return 1 - 0.2 = 0.8. A fresh inflection (age 0) takes no decrease.
				double decreaseby = (double)iInfBarsBack * _dDecreaseOutputBy;
				if (inInfDir == direction)
				{
					retval =  _dSlopeInDirection - decreaseby;
				}
				else
				{
					retval = _dSlopeAgainst - decreaseby;
				}
			}
			else
			{
				retval = _dNoInflection;
			}
			return retval;
		}

		protected override object OnCreateStateData(IIndicatorServices parent)
		{
			// Each state gets its own slope DataSeries from CreateDataSeries.
			return new InInfData(base.OnCreateStateData(parent) as Data, CreateDataSeries(parent) );
		}
		
		protected override IDataSeries ValueFromDataType(IIndicatorServices parent, MarketPosition direction, ESelectableData datatype, IndicatorParams p)
		{
			// Mirrors IndicatorFromDataType, so the value series and the indicator agree for
			// LinRegSlope.
			if (this.DataType == ESelectableData.LinRegSlope)
				return NinjaTraderIndicators.LinRegSlope(parent, ID, Bars(parent), p.LinRegChannelPeriod);

			return base.ValueFromDataType(parent, direction, datatype, p);
		}
		#region public properties
		[GridCategory("Output"),
        DisplayName("Output Decreases as Inflection Ages By"),
		Description("Decrease the output value by this amount the older the inflection signal. Example: if there was an inflection 3 bars ago, and the decrease amount is .1, the output will be dimnished by 0.3. Output can only be decreased a number of times equal to the Lookback period.")]
		public double DecreaseOutputBy
		{
			get { return this._dDecreaseOutputBy; }
			set { this._dDecreaseOutputBy = value; }
		}

		[GridCategory("\rSettings"),
		DisplayName("Lookback Period"),
        Description("Number of bars back to check for an indicator inflection event.")]
		public int LookbackPeriod
		{
			get { return _iLookbackPeriod; }
			// Zero or negative input is stored as 1.
			set { _iLookbackPeriod = Math.Max(1, value); }
		}

		[GridCategory("Output"),
		Description("The output when there is no inflection in slope."),
		DisplayName("\rNo Inflection")]
		public double NoInflection
		{
			get { return _dNoInflection; }
			set { _dNoInflection = value; }
		}

		protected override int NumBarsForCalc
		{
			get
			{
				// Two more than the lookback period, e.g. 3 with the default lookback of 1.
				return 2 + _iLookbackPeriod;
			}
		}

		[GridCategory("Output"),
		Description("The output when the slope has now switched in an unfavorable direction. IE: for longs, the indicator went from positive to negative slope."),
		DisplayName("Slope Against Direction")]
		public double SlopeAgainst
		{
			get { return _dSlopeAgainst; }
			set { _dSlopeAgainst = value; }
		}

		[GridCategory("Output"),
		Description("The output when the slope has now switched in a favorable direction. IE: for longs, the indicator went from negative to positive slope."),
		DisplayName("\r\rSlope In Direction")]
		public double SlopeInDirection
		{
			get { return _dSlopeInDirection; }
			set { _dSlopeInDirection = value; }
		}
		#endregion
		
		/// <summary>
		/// Base state plus the slope history written by OnCalculateValue.
		/// </summary>
		private class InInfData :
			Data
		{
			public DataSeries Slope;
			public InInfData(Data orig, DataSeries slope)
				: base(orig)
			{
				this.Slope = slope;
			}
		}
	}
}
