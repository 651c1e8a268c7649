/*
 * Scores where the close sits relative to a regression channel and returns one of six configured
 * zone outputs. OnCalculateValue reads the channel's upper, middle and lower lines at iBarsAgo and
 * adds the midpoint between upper and middle and the midpoint between middle and lower. It then
 * tests the close from one edge inward to choose a zone: longs count zones from the top and shorts
 * from the bottom. RegChannel supplies the channel from the Period and Width settings, and
 * NumBarsForCalc also reports Period as the history required.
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
	[ConfidenceSolverType(EConfidenceSolvers.RegressionChannelPosition), DisplayName("Regression Channel Position"),
	 Description(
		 "Analyse the closing price in relation to a regression channel. The regression channel is divided into 6 equal zones (A-F). The output is calculated as a linear interpolation of your chosen output values.")
	]
	public class RegressionChannelPosition : ConfidenceSolver
	{
		#region copy constructor
		/// <summary>
		/// Writes this solver's eight settings onto s, which has to be a RegressionChannelPosition,
		/// and returns that same object.
		/// </summary>
		protected override ConfidenceSolver MemberwiseClone(ConfidenceSolver s)
		{
			var rcp = s as RegressionChannelPosition;

			rcp._dValZoneA = _dValZoneA;
			rcp._dValZoneB = _dValZoneB;
			rcp._dValZoneC = _dValZoneC;
			rcp._dValZoneD = _dValZoneD;
			rcp._dValZoneE = _dValZoneE;
			rcp._dValZoneF = _dValZoneF;
			rcp._iPeriod = _iPeriod;
			rcp._dWidth = _dWidth;

			return rcp;
		}
		#endregion

		#region Calculation
		protected override double OnCalculateValue(IIndicatorServices parent, object Data, MarketPosition direction,
		                                           int iBarsIndex,
		                                           int iBarsAgo, BarsPeriodBarsAgo barsago)
		{
			double dUpper = RegChannel(parent).Upper[iBarsAgo];
			double dMiddle = RegChannel(parent).Middle[iBarsAgo];
			double dLower = RegChannel(parent).Lower[iBarsAgo];
			// These are the quarter lines. With upper 110, middle 100 and lower 90, dUM is 105 and
			// dLM is 95, which splits the channel into four 5-point bands plus the areas above and
			// below it.
			double dUM = 0.5d*(dUpper + dMiddle);
			double dLM = 0.5d*(dLower + dMiddle);

			// For longs, each test is ≥ working down from the top, so a close exactly on a line
			// takes the zone above it. The zone's output is returned as is. With the lines above,
			// a close of 103 is below 105 but at least 100, giving zone C.
			if (direction == MarketPosition.Long)
			{
				if (Close(parent)[iBarsAgo] >= dUpper)
					return _dValZoneA;
				if (Close(parent)[iBarsAgo] >= dUM)
					return _dValZoneB;
				if (Close(parent)[iBarsAgo] >= dMiddle)
					return _dValZoneC;
				if (Close(parent)[iBarsAgo] >= dLM)
					return _dValZoneD;
				if (Close(parent)[iBarsAgo] >= dLower)
					return _dValZoneE;

				return _dValZoneF;
			}
			else
			{
				// Shorts mirror the long tests using ≤ from the bottom, so zone A is at or under
				// the lower line and zone F is above the upper line. A close of 103 passes ≤ 105
				// but fails ≤ 100, giving zone D.
				if (Close(parent)[iBarsAgo] <= dLower)
					return _dValZoneA;
				if (Close(parent)[iBarsAgo] <= dLM)
					return _dValZoneB;
				if (Close(parent)[iBarsAgo] <= dMiddle)
					return _dValZoneC;
				if (Close(parent)[iBarsAgo] <= dUM)
					return _dValZoneD;
				if (Close(parent)[iBarsAgo] <= dUpper)
					return _dValZoneE;

				return _dValZoneF;
			}
		}
		#endregion

		#region Properties
		/// <summary>
		/// Requests the regression channel from NinjaTraderIndicators, keyed with this solver's ID
		/// and the parent's bars, using the current Period and Width. OnCalculateValue calls this
		/// once for each line it reads.
		/// </summary>
		protected NinjaTrader.Indicator.RegressionChannel RegChannel(IIndicatorServices parent)
		{
			return NinjaTraderIndicators.RegressionChannel(parent, ID, Bars(parent),
			                                               _iPeriod, _dWidth);
		}

		#region Inherited Properties
		/// <summary>
		/// Requires Period bars, the same period handed to the channel.
		/// </summary>
		protected override int NumBarsForCalc
		{
			get { return Period; }
		}

		#region Ninja Properties
		[GridCategory("Channel Parameters"), DisplayName("Period"), Description("The period for the channel")]
		public int Period
		{
			get { return _iPeriod; }
			// Clamped to at least 1, so a zero or negative entry becomes 1.
			set { _iPeriod = Math.Max(1, value); }
		}

		[GridCategory("Output"), DisplayName("Zone A"), Description("For longs: Zone A is above the upper line. The channel is divided into zones A-F. If you are evaluating a long position, A is above the upper channel, F is below the lower channel (vice-versa for short), thus A is typically not favorable for going long, and F is generally favorable.")]
		public double ValZoneA
		{
			get { return _dValZoneA; }
			// Each zone output is clamped at zero, so a negative entry is stored as 0.
			set { _dValZoneA = Math.Max(0, value); }
		}

		[GridCategory("Output"), DisplayName("Zone B"), Description("For longs: Zone B is below the upper line. The channel is divided into zones A-F. If you are evaluating a long position, A is above the upper channel, F is below the lower channel (vice-versa for short), thus A is typically not favorable for going long, and F is generally favorable.")]
		public double ValZoneB
		{
			get { return _dValZoneB; }
			set { _dValZoneB = Math.Max(0, value); }
		}

		[GridCategory("Output"), DisplayName("Zone C"), Description("For longs: Zone C is just above the middle line. The channel is divided into zones A-F. If you are evaluating a long position, A is above the upper channel, F is below the lower channel (vice-versa for short), thus A is typically not favorable for going long, and F is generally favorable.")]
		public double ValZoneC
		{
			get { return _dValZoneC; }
			set { _dValZoneC = Math.Max(0, value); }
		}

		[GridCategory("Output"), DisplayName("Zone D"), Description("For longs: Zone D is just below the mid line. The channel is divided into zones A-F. If you are evaluating a long position, A is above the upper channel, F is below the lower channel (vice-versa for short), thus A is typically not favorable for going long, and F is generally favorable.")]
		public double ValZoneD
		{
			get { return _dValZoneD; }
			set { _dValZoneD = Math.Max(0, value); }
		}

		[GridCategory("Output"), DisplayName("Zone E"), Description("Zone E is just above the lower line. The channel is divided into zones A-F. If you are evaluating a long position, A is above the upper channel, F is below the lower channel (vice-versa for short), thus A is typically not favorable for going long, and F is generally favorable.")]
		public double ValZoneE
		{
			get { return _dValZoneE; }
			set { _dValZoneE = Math.Max(0, value); }
		}

		[GridCategory("Output"), DisplayName("Zone F"), Description("Zone F is below the lower line. The channel is divided into zones A-F. If you are evaluating a long position, A is above the upper channel, F is below the lower channel (vice-versa for short), thus A is typically not favorable for going long, and F is generally favorable.")]
		public double ValZoneF
		{
			get { return _dValZoneF; }
			set { _dValZoneF = Math.Max(0, value); }
		}

		[GridCategory("Channel Parameters"), DisplayName("Width"), Description("The width of the channel")]
		public double Width
		{
			get { return _dWidth; }
			// Clamped at zero, so a negative width entry is stored as 0.
			set { _dWidth = Math.Max(0, value); }
		}
		#endregion
		#endregion
		#endregion
		#region Private Member Variables
		/// <summary>
		/// Defaults rise from 0 at A to 1.0 at E and F, so for longs a close low in the channel or
		/// under it scores highest. The channel defaults to 50 bars with a width of 4.0.
		/// </summary>
		private double _dValZoneA;
		private double _dValZoneB = 0.1d;
		private double _dValZoneC = 0.3d;
		private double _dValZoneD = 0.5d;
		private double _dValZoneE = 1.0d;
		private double _dValZoneF = 1.0d;
		private double _dWidth = 4.0d;
		private int _iPeriod = 50;
		#endregion
	}
}
