/*
 * Two confidence solvers score a bar from the swings found by the SiSwings indicator, which each
 * fetches through NinjaTraderIndicators.SiSwings using this solver's ID, the parent's bars and its
 * swing settings. SwingTrend turns the indicator's OverallTrend into a market position and returns
 * 1 when it matches the direction being asked about. SwingVolatility gathers recent swing lines
 * and combines their tick lengths by minimum, average or maximum. It converts that length to price
 * points and scales it linearly between a minimum and a target volatility, clamped to 0..1. Each
 * MemberwiseClone override copies settings into an instance it is given and clones the
 * IndicatorPriceUnit fields rather than assigning the same object.
 */
namespace SolraFen.BloodHound
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using NinjaTrader.Cbi;
	using NinjaTrader.Data;
	using NinjaTrader.Indicator;
	using SolraFen.Indicators;
	using SolraFen.PlatformServices;
	using NinjaTrader.Utils;
	
	[DisplayName("Dorschden Swing Trend")]
	[ConfidenceSolverType(EConfidenceSolvers.SwingTrend)]
	[Description("Outputs 1 if the current trend agrees with the direction. Looks for Lower Lows and Lower Highs (down trend), or Higher Lows and Higher Highs (up trend) to determine trend. Swings based on Dorschden's Price Action Swing indicator.")]
	public class SwingTrend: ConfidenceSolver
	{
		private int _iStrength = 15;
		private int _iSwingSensitivity = 3;
		/// <summary>
		/// The default threshold is 0.5 measured in ticks; it is passed to the swing indicator
		/// along with the sensitivity.
		/// </summary>
		private IndicatorPriceUnit _puDlbBTStrength = new IndicatorPriceUnit(0.5, EMSIndicatorMeasureIn.Ticks, 100);
		
		///<summary>Defines the sensitivity of double top/double bottoms. If two consecutive swing tops are within this value, they are considered double tops, and similiarly for bottoms.</summary>
		[GridCategory("Swing Parameters")]
		[Description("Maximum distance between two bottoms or tops to be considered a double top/bottom. IE: If the two consecutive bottoms are this close (or closer) in price, it is considered a double bottom, and similiarly for tops.")]
		[DisplayName("Double Top/Bottom Threshold")]
		public IndicatorPriceUnit DlbBTStrength { get {return _puDlbBTStrength;} set {_puDlbBTStrength = value;} }
		
		///<summary>Returns the swing object used for the confidence solver</summary>
		protected NinjaTrader.Indicator.SiSwings SiSwings(IIndicatorServices parent)
		{
			
			// Both OnCalculateValue and OnCreateStateData reach the indicator through here, with
			// the same ID, bars, sensitivity and threshold.
			return NinjaTraderIndicators.SiSwings(parent, ID, Bars(parent), _iSwingSensitivity, _puDlbBTStrength);
		}
		protected override int NumBarsForCalc { get { return 1; } }
		/// <summary>
		/// Values below 1 are raised to 1, so 0 or a negative sensitivity behaves as 1.
		/// </summary>
		[GridCategory("Swing Parameters")]
		[Description("The sensitivity for defining new swings. IE: 1 is very sensitive, 7 is less sensitive and will create larger swings.")]
		[DisplayName("\rSwing Sensitivity")]
		public int SwingSensitivity { get { return _iSwingSensitivity; } set { _iSwingSensitivity = Math.Max(1, value); } }
		
		/// <summary>
		/// s is cast with as, so it must be a SwingTrend; any other type gives null and the first
		/// assignment throws.
		/// </summary>
		protected override ConfidenceSolver MemberwiseClone(ConfidenceSolver s)
		{
			SwingTrend t = s as SwingTrend;
			t._iStrength = _iStrength;
			t._puDlbBTStrength = _puDlbBTStrength.Clone() as IndicatorPriceUnit;
			t._iSwingSensitivity = _iSwingSensitivity;
			
			return t;
		}
		
		protected override double OnCalculateValue(IIndicatorServices parent, object Data, MarketPosition direction, int iBarsIndex, int iBarsAgo, BarsPeriodBarsAgo barsago)
		{
			MarketPosition eTrend = MarketPosition.Flat;
			
			// 1 maps to Long, -1 to Short and 0 to Flat; any other value leaves eTrend at Flat.
			// Each test fetches the indicator again.
			if (SiSwings(parent).OverallTrend[iBarsAgo] == 1)
			{
				eTrend = MarketPosition.Long;
			}
			else if (SiSwings(parent).OverallTrend[iBarsAgo] == -1)
			{
				eTrend = MarketPosition.Short;
			}
			else if (SiSwings(parent).OverallTrend[iBarsAgo] == 0)
			{
				eTrend = MarketPosition.Flat;
			}
			
			double d;
			// Only an exact match scores 1: trend -1 with direction Short gives 1, with Long gives
			// 0. A Flat direction against a Flat trend also matches and gives 1.
			if (direction == eTrend)
			{
				d = 1;
			}
			else if (eTrend == MarketPosition.Flat)
			{
				d = 0;
			}
			else
				d = 0;
			
			return d;
		}
		
		///<summary>Setup the swing indicator so that it doesn't calc</summary>
		protected override object OnCreateStateData(IIndicatorServices parent)
		{
			base.OnCreateStateData(parent);
			
			// With CalculateOnBarClose off, the swing indicator updates within the bar instead of
			// only at bar close; null is returned because no state data is kept.
			SiSwings(parent).CalculateOnBarClose = false;
			
			return null;
		}
	}
	
	[DisplayName("Dorschden Swing Volatility")]
	[ConfidenceSolverType(EConfidenceSolvers.SwingVolatility)]
	[Description("Analyzes the last X swings and measure their length. If the average of the last X swings is less than the Minimum volatility, this solver evaluates to zero, otherwise it linearly increases to 1 as it approaches the target volatility. Swings based on Dorschden's Price Action Swing indicator.")]
	public class SwingVolatility: ConfidenceSolver
	{
		/// <summary>
		/// Chooses how the counted swing lengths are reduced to one number in OnCalculateValue.
		/// </summary>
		public enum ESwingVolatilityEvalMode {Minimum, Average, Maximum};
		
		private ESwingVolatilityEvalMode _eEvalMode = ESwingVolatilityEvalMode.Average;
		private bool			_bConsiderDirectionOnly;
		private int 			_iDoubleTBStrength = 15;
		private int 			_iNumberSwingsToEval = 3;
		private int				_iSwingSensitivity = 3;
		/// <summary>
		/// Zero by default, meaning evaluation starts at the most recent swing.
		/// </summary>
		private int				_iSwingStartAgo;
		private IndicatorPriceUnit	_puMinVolatility = new IndicatorPriceUnit();
		private IndicatorPriceUnit	_puTargetVolatility = new IndicatorPriceUnit();
		
		///<summary>Whether to only evaluate swings in the same direction as the direction in question or both directions</summary>
		[GridCategory("Output")]
		[Description("Consider only the direction in question")]
		[DisplayName("Direction In Question Only")]
		public bool ConsiderDirectionOnly { get { return _bConsiderDirectionOnly; } set { if (_bConsiderDirectionOnly != value) _bConsiderDirectionOnly = value; } }
		
		///<summary>Evaluation mode for ESwingVolatilityEvalMode</summary>
		[GridCategory("Output")]
		[Description("Evaluate the swings lengths to consider the maximum, minimum or average")]
		[DisplayName("Evaluation Mode")]
		public ESwingVolatilityEvalMode EvalMode { get { return _eEvalMode; } set { if (_eEvalMode != value) _eEvalMode = value; } }
		
		///<summary>The volatility where the output is 100% confidence</summary>
		[DisplayName("Target Volatility")]
		[Description("What's considered a good volatility swing in length")]
		[GridCategory("Targets")]
		public IndicatorPriceUnit GoodVolatility { get { return _puTargetVolatility; } set { _puTargetVolatility = value; } }
		
		///<summary>The volatility below which the output is 0% confidence</summary>
		[DisplayName("Minimum Volatility")]
		[Description("The minimum volatility before any points are awarded for this solver")]
		[GridCategory("Targets")]
		public IndicatorPriceUnit MinVolatility { get { return _puMinVolatility; } set { _puMinVolatility = value; } }
		
		protected override int NumBarsForCalc { get { return 1; } }
		
		///<summary>Number of swings to evaluate</summary>
		[GridCategory("Swing Parameters")]
		[Description("Number of swings to evaluate, each swing will have an equal weight on the final number")]
		[DisplayName("Number of Swings")]
		public int NumberSwingsToEval { get { return _iNumberSwingsToEval; } set { _iNumberSwingsToEval = Math.Max(1, value); } }
		
		///<summary>Controls the sensitivity of the swing indicator</summary>
		[GridCategory("Swing Parameters")]
		[Description("The sensitivity for defining new swings. IE: 1 is very sensitive, 7 is less sensitive and will create larger swings.")]
		[DisplayName("Swing Sensitivity")]
		public int SwingSensitivity { get { return _iSwingSensitivity; } set { _iSwingSensitivity = Math.Max(1, value); } }
		
		///<summary>Determies which swing to start evaluating from</summary>
		[DisplayName("Swing Start Ago")]
		[Description("Start evaluating from this swing number back. 0 is the most recent swing, 1 is next most recent swing and so on.")]
		[GridCategory("Swing Parameters")]
		public int SwingStartAgo { get { return _iSwingStartAgo; } set { _iSwingStartAgo = Math.Max(0, value); } }
		
		///<summary>Returns the swing object used for calculations</summary>
		protected NinjaTrader.Indicator.SiSwings Swings(IIndicatorServices parent)
		{
			// Unlike SwingTrend, no double top/bottom threshold is passed, only the sensitivity.
			return NinjaTraderIndicators.SiSwings(parent, ID, Bars(parent), SwingSensitivity);
		}
		
		/// <summary>
		/// ConsiderDirectionOnly and EvalMode are copied through their properties; the two
		/// volatility units are cloned.
		/// </summary>
		protected override ConfidenceSolver MemberwiseClone(ConfidenceSolver s)
		{
			SwingVolatility cs = s as SwingVolatility;
			cs._iDoubleTBStrength = _iDoubleTBStrength;
			cs._iSwingSensitivity = _iSwingSensitivity;
			cs._puTargetVolatility = _puTargetVolatility.Clone() as IndicatorPriceUnit;
			cs._puMinVolatility = _puMinVolatility.Clone() as IndicatorPriceUnit;
			cs._iNumberSwingsToEval = _iNumberSwingsToEval;
			cs._iSwingStartAgo = _iSwingStartAgo;
			cs.ConsiderDirectionOnly = ConsiderDirectionOnly;
			cs.EvalMode = EvalMode;
			
			return cs;
		}
		
		protected override double OnCalculateValue(IIndicatorServices parent, object Data, MarketPosition direction, int iBarsIndex, int iBarsAgo, BarsPeriodBarsAgo barsago)
		{
			// Asks for up to NumberSwingsToEval swings ending SwingStartAgo swings back from
			// iBarsAgo.
			List<SwingLine> lst = Swings(parent).GetLastSwings(iBarsAgo, NumberSwingsToEval, SwingStartAgo);
			double d = 0;
			double iNumSwings = 0;
			
			foreach (SwingLine l in lst)
			{
				// A skipped swing is not counted, so it does not lower the average.
				if (ConsiderDirectionOnly && l.Direction != direction)
					continue; // skip the entire swing
				
				
				double iLength = Math.Abs(l.TicksLength);
				iNumSwings++;
				// d equal to 0 doubles as "no value yet": with lengths 0 then 8 ticks in Minimum
				// mode the zero is replaced and the result is 8.
				if (d == 0)
				{
					d = iLength; // leave it as positive we'll take the absolute length of the swing
				}
				else 
				{
					switch (EvalMode)
					{
					case ESwingVolatilityEvalMode.Minimum:
						d = Math.Min(iLength, d);
						break;
					case ESwingVolatilityEvalMode.Average:
						d += iLength; // total the swings
						break;
					case ESwingVolatilityEvalMode.Maximum:
						d = Math.Max(iLength, d);
						break;
					}
				}
			}
			
			
			// Only Average divides, e.g. 10, 20 and 30 ticks total 60, giving 60 / 3 = 20. If no
			// swing was counted, d stays 0.
			if (EvalMode == ESwingVolatilityEvalMode.Average && iNumSwings > 0)
				d /= iNumSwings; // d contains our points, iNumSwings number of swings
			
			// Tick count times tick size gives price points, e.g. 20 ticks at a 0.25 tick size is
			// 5 points.
			double uniLength = TickSize(parent) * d;  // length in units
			double uniMinVolatility = _puMinVolatility.ValueInPoints(parent, BarsIndex, iBarsAgo);
			double uniGoodVolatility = _puTargetVolatility.ValueInPoints(parent, BarsIndex, iBarsAgo);
			
			// Below the minimum the result is 0 before any scaling.
			if (uniLength < uniMinVolatility)
				return 0;
			
			// A minimum of 2 and a target of 10 with a 5 point length gives (5 - 2) / 8 = 0.375;
			// lengths at or above the target are clamped to 1.
			return Math.Max(0, Math.Min(1, ((double)(uniLength - uniMinVolatility)/(uniGoodVolatility - uniMinVolatility))));
		}
	}
}
