/*
 * Turns the height of a regression channel into a confidence between 0 and 1. OnCalculateValue
 * takes upper minus lower at iBarsAgo and converts the minimum and ideal widths from their
 * IndicatorPriceUnit settings to points. It then scales linearly from 0 at the minimum to 1 at the
 * ideal and clamps outside that range, and the trade direction plays no part in the result.
 */
using System;
using System.ComponentModel;
using NinjaTrader.Cbi;
using NinjaTrader.Data;
using NinjaTrader.Indicator;
using NinjaTrader.PlatformServices;
using NinjaTrader.Strategy;
using NinjaTrader.Utils;
using SolraFen.PlatformServices;

namespace SolraFen.BloodHound
{
	[ConfidenceSolverType(EConfidenceSolvers.RegressionChannelWidth), DisplayName("Regression Channel Width"),
	 Description(
		 "Measures the regression channel width to see if it is at least Min Width.")
	]
	public class RegressionChannelWidth : ConfidenceSolver
	{
		#region copy constructor
		/// <summary>
		/// Copies the settings onto s, which has to be a RegressionChannelWidth. The two price
		/// units are passed through Clone rather than having their references assigned.
		/// </summary>
		protected override ConfidenceSolver MemberwiseClone(ConfidenceSolver s)
		{
			var rcw = s as RegressionChannelWidth;

			rcw._iPeriod = _iPeriod;
			rcw._dWidth = _dWidth;
			rcw._puMinWidth = _puMinWidth.Clone() as IndicatorPriceUnit;
			rcw._puIdealWidth = _puIdealWidth.Clone() as IndicatorPriceUnit;

			return rcw;
		}
		#endregion

		#region Calculation
		protected override double OnCalculateValue(IIndicatorServices parent, object Data, MarketPosition direction,
		                                           int iBarsIndex,
		                                           int iBarsAgo, BarsPeriodBarsAgo barsago)
		{
			double dUpper = RegChannel(parent).Upper[iBarsAgo];
			double dLower = RegChannel(parent).Lower[iBarsAgo];
			double dWidth = dUpper - dLower;
			// Both targets are converted for the bar being scored, so a tick-based setting is in
			// points before it is compared with the channel's price width.
			double dMinWidth = _puMinWidth.ValueInPoints(parent, BarsIndex, iBarsAgo);
			double dIdealWidth = _puIdealWidth.ValueInPoints(parent, BarsIndex, iBarsAgo);
			// Example: with a minimum of 1.0 and an ideal of 1.5 points, a 1.25-point channel
			// gives 0.25 / 0.5 = 0.5. A 2.0-point channel gives 2, which is capped at 1, and a
			// 0.8-point channel gives a negative ratio that Math.Max raises to 0.
			double dConfidence = Math.Min(1.0, (dWidth - dMinWidth)/
			                                   (dIdealWidth - dMinWidth));
			return Math.Max(0.0, dConfidence);
		}
		#endregion

		#region Properties
		#region Indicators
		protected NinjaTrader.Indicator.RegressionChannel RegChannel(IIndicatorServices parent)
		{
			return NinjaTraderIndicators.RegressionChannel(parent, ID, Bars(parent),
			                                               _iPeriod, _dWidth);
		}
		#endregion

		#region Inherited Properties
		/// <summary>
		/// Requires Period bars, the same period handed to the channel.
		/// </summary>
		protected override int NumBarsForCalc
		{
			get { return _iPeriod; }
		}
		#endregion

		#region Ninja Properties
		[GridCategory("Width Targets"), DisplayName("Minimum Width"),
		 Description("The minimum width before any points are awarded for this solver")]
		public IndicatorPriceUnit MinWidth
		{
			get { return _puMinWidth; }
			set { _puMinWidth = value; }
		}

		[GridCategory("Width Targets"), DisplayName("Ideal Width"),
		 Description("What's considered a good width swing in length")]
		public IndicatorPriceUnit IdealWdith
		{
			get { return _puIdealWidth; }
			set { _puIdealWidth = value; }
		}

		[GridCategory("Channel Parameters"), DisplayName("Period"), Description("The period for the channel")]
		public int Period
		{
			get { return _iPeriod; }
			set { _iPeriod = Math.Max(1, value); }
		}

		[GridCategory("Channel Parameters"), DisplayName("Width"), Description("The width of the channel")]
		public double Width
		{
			get { return _dWidth; }
			set { _dWidth = Math.Max(0, value); }
		}	
		#endregion
		#endregion
		#region Private Member Variables
		private double _dWidth = 4.0d;
		private int _iPeriod = 50;
		/// <summary>
		/// The defaults are 6 ticks ideal and 4 ticks minimum, so the score ramps from 0 to 1
		/// across a 2-tick range.
		/// </summary>
		private IndicatorPriceUnit _puIdealWidth = new IndicatorPriceUnit(6, EMSIndicatorMeasureIn.Ticks);
		private IndicatorPriceUnit _puMinWidth = new IndicatorPriceUnit(4, EMSIndicatorMeasureIn.Ticks);
		#endregion
	}
}
