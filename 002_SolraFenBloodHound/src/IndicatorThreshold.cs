/*
 * Maps one selected data value to a confidence output through five thresholds, A to E, with
 * separate output tables for long and short positions. OnCalculateValue reads the value at
 * iBarsAgo through the inherited Value accessor and finds the band it falls in. It then
 * interpolates linearly between the outputs at that band's two edges, and holds the end outputs
 * above A and below E. ModifyPropertyCollection relabels the ten output properties with the
 * current threshold numbers, and MemberwiseClone carries all fifteen settings into a copy.
 */
using System.ComponentModel;
using NinjaTrader.Cbi;
using NinjaTrader.Data;
using NinjaTrader.Gui.Chart;
using NinjaTrader.PlatformServices;
using NinjaTrader.Strategy;
using NinjaTrader.Utils;
using SolraFen.PlatformServices;
using SolraFen.Utils.Reflection;
using IBarsPeriodDataSeriesReadableFrom = SolraFen.PlatformServices.IBarsPeriodDataSeriesReadableFrom;

namespace SolraFen.BloodHound
{
	/// <summary>
	/// Registered under the IndicatorThreshold solver type. The SelectableDataSolver base supplies
	/// the data being read, and this class holds only the threshold and output tables.
	/// </summary>
	[ConfidenceSolverType(EConfidenceSolvers.IndicatorThreshold), DisplayName("Indicator Threshold"),
	 Description(
		 "Analyze an indicator against 4 possible threshold values A,B,C and D. If the indicator falls between thresholds, the output is linearly interpolated between the corresponding output values.")
	]
	public class IndicatorThreshold : SelectableDataSolver
	{
		#region copy constructor 
		/// <summary>
		/// Lets the base class produce the copy first, then writes the five thresholds and ten
		/// outputs onto it. A setting added to this class needs a matching line here to reach the
		/// copy.
		/// </summary>
		protected override ConfidenceSolver MemberwiseClone(ConfidenceSolver s)
		{
			var isf = base.MemberwiseClone(s) as IndicatorThreshold;

			isf._dThresholdA = _dThresholdA;
			isf._dThresholdB = _dThresholdB;
			isf._dThresholdC = _dThresholdC;
			isf._dThresholdD = _dThresholdD;
			isf._dThresholdE = _dThresholdE;

			isf._dLongValA = _dLongValA;
			isf._dLongValB = _dLongValB;
			isf._dLongValC = _dLongValC;
			isf._dLongValD = _dLongValD;
			isf._dLongValE = _dLongValE;

			isf._dShortValA = _dShortValA;
			isf._dShortValB = _dShortValB;
			isf._dShortValC = _dShortValC;
			isf._dShortValD = _dShortValD;
			isf._dShortValE = _dShortValE;

			return isf;
		}
		#endregion

		protected override void ModifyPropertyCollection(PropertyDescriptorCollection col)
		{
			base.ModifyPropertyCollection(col);

			// While every threshold is still at its default of zero, the static attribute labels
			// such as "At A or Greater" are kept. Once any threshold is set, all ten labels are
			// rebuilt with numbers.
			if (ThresholdA == 0 && ThresholdB == 0 && ThresholdC == 0 && ThresholdD == 0 && ThresholdE == 0)
				return;

			// Each label shows the actual threshold, so ThresholdA = 80 gives "At 80 or Greater".
			// The leading carriage returns run from four on A down to none on E, the same ranking
			// pattern the DisplayName attributes use, so A stays ahead of E.
			var strA = string.Format("\r\r\r\rAt {0} or Greater", ThresholdA);
			var strB = string.Format("\r\r\rAt {0}", ThresholdB);
			var strC = string.Format("\r\rAt {0}", ThresholdC);
			var strD = string.Format("\rAt {0}", ThresholdD);
			var strE = string.Format("At {0} or Less", ThresholdE);

			// Each output descriptor is wrapped in a renamed one, and only then is the original
			// removed, so one entry remains per property. pdc has to be looked up before removal
			// because the wrapper is built from it.
			var pdc = col["LongValA"];
			col.Add(
				new RenamablePropertyDescriptor(pdc, string.Empty,
				                                                            strA));
			col.Remove(pdc);

			pdc = col["LongValB"];
			col.Add(
				new RenamablePropertyDescriptor(pdc, string.Empty,
				                                                            strB));
			col.Remove(pdc);

			pdc = col["LongValC"];
			col.Add(
				new RenamablePropertyDescriptor(pdc, string.Empty,
				                                                            strC));
			col.Remove(pdc);

			pdc = col["LongValD"];
			col.Add(
					new RenamablePropertyDescriptor(pdc, string.Empty,
				                                                            strD));
			col.Remove(pdc);

			pdc = col["LongValE"];
			col.Add(
					new RenamablePropertyDescriptor(pdc, string.Empty,
				                                                            strE));
			col.Remove(pdc);

			// The short outputs reuse the long labels because both tables are banded by the same
			// five thresholds.
			pdc = col["ShortValA"];
			col.Add(
				new RenamablePropertyDescriptor(pdc, string.Empty,
				                                                            strA));
			col.Remove(pdc);

			pdc = col["ShortValB"];
			col.Add(
				new RenamablePropertyDescriptor(pdc, string.Empty,
				                                                            strB));
			col.Remove(pdc);

			pdc = col["ShortValC"];
			col.Add(
				new RenamablePropertyDescriptor(pdc, string.Empty,
				                                                            strC));
			col.Remove(pdc);

			pdc = col["ShortValD"];
			col.Add(
					new RenamablePropertyDescriptor(pdc, string.Empty,
				                                                            strD));
			col.Remove(pdc);

			pdc = col["ShortValE"];
			col.Add(
					new RenamablePropertyDescriptor(pdc, string.Empty,
				                                                            strE));
			col.Remove(pdc);

		}

		/// <summary>
		/// The branches test from the top band downward, and the first threshold the value reaches
		/// decides the band, so A is treated as the highest threshold and E as the lowest. Between
		/// two thresholds, the lower edge's output is the base and the fraction scales the step up
		/// to the upper edge's output.
		/// </summary>
		protected override double OnCalculateValue(IIndicatorServices parent, object Data, MarketPosition direction,
		                                           int iBarsIndex,
		                                           int iBarsAgo, BarsPeriodBarsAgo barsago)
		{
			// Reads the selected data for this direction, taking the value iBarsAgo bars back.
			double val = Value(parent, (SelectableDataSolver.Data)Data, direction)[iBarsAgo];
			double dInterpolated;
			double dDesiredVal;
			// A value strictly above A takes the A output unchanged. A value exactly at A falls
			// into the next branch, where the fraction is 1, so the result is still the A output.
			if (val > _dThresholdA)
			{
				if (direction == MarketPosition.Long)
					dDesiredVal = _dLongValA;
				else
					dDesiredVal = _dShortValA;
			}
			else if (val >= _dThresholdB)
			{
				// This is the fraction of the way from B up to A. Example: A = 80, B = 60 and a
				// value of 70 give 0.5; with LongValA = 1.0 and LongValB = 0.5, the long output is
				// 0.5 × 0.5 + 0.5 = 0.75.
				dInterpolated = (val - _dThresholdB)/
				                (_dThresholdA - _dThresholdB);
				if (direction == MarketPosition.Long)
					dDesiredVal = dInterpolated*(_dLongValA - _dLongValB) + _dLongValB;
				else
					dDesiredVal = dInterpolated*(_dShortValA - _dShortValB) + _dShortValB;
			}
			else if (val >= _dThresholdC)
			{
				// Same interpolation between C and B: at C the fraction is 0 and gives the C
				// output, and at B it is 1 and gives the B output.
				dInterpolated = (val - _dThresholdC)/
				                (_dThresholdB - _dThresholdC);
				if (direction == MarketPosition.Long)
					dDesiredVal = dInterpolated*(_dLongValB - _dLongValC) + _dLongValC;
				else
					dDesiredVal = dInterpolated*(_dShortValB - _dShortValC) + _dShortValC;
			}
			else if (val >= _dThresholdD)
			{
				dInterpolated = (val - _dThresholdD)/
				                (_dThresholdC - _dThresholdD);
				if (direction == MarketPosition.Long)
					dDesiredVal = dInterpolated*(_dLongValC - _dLongValD) + _dLongValD;
				else
					dDesiredVal = dInterpolated*(_dShortValC - _dShortValD) + _dShortValD;
			}
			else if (val >= _dThresholdE)
			{
				// This is the last interpolated band, from E up to D. Anything below E goes to the
				// flat E output.
				dInterpolated = (val - _dThresholdE)/
				                (_dThresholdD - _dThresholdE);
				if (direction == MarketPosition.Long)
					dDesiredVal = dInterpolated*(_dLongValD - _dLongValE) + _dLongValE;
				else
					dDesiredVal = dInterpolated*(_dShortValD - _dShortValE) + _dShortValE;
			}
			else
			{
				// Below E the E output is held, so past either end the result never extrapolates
				// beyond the configured outputs.
				if (direction == MarketPosition.Long)
					dDesiredVal = _dLongValE;
				else
					dDesiredVal = _dShortValE;
			}

			return dDesiredVal;
		}

		#region Inherited Properties
		/// <summary>
		/// Reports one bar as required, since the calculation reads a single value at iBarsAgo.
		/// </summary>
		protected override int NumBarsForCalc
		{
			get { return 1; }
		}
		#endregion

		#region Ninja Properties

		/// <summary>
		/// RefreshProperties.All makes the property grid requery the whole object after a threshold
		/// edit. This lets the output labels that show threshold numbers be redrawn.
		/// </summary>
		[GridCategory("\r\rThresholds"), DisplayName("\r\r\rA"),
		 RefreshProperties(RefreshProperties.All)]
		public double ThresholdA
		{
			get { return _dThresholdA; }
			set
			{
				if (_dThresholdA == value)
					return;

				_dThresholdA = value;
			}
		}

		[GridCategory("\r\rThresholds"), DisplayName("\r\rB"),
		 RefreshProperties(RefreshProperties.All)]
		public double ThresholdB
		{
			get { return _dThresholdB; }
			set
			{
				if (_dThresholdB == value)
					return;

				_dThresholdB = value;
			}
		}

		[GridCategory("\r\rThresholds"), DisplayName("\rC"),
		 RefreshProperties(RefreshProperties.All)]
		public double ThresholdC
		{
			get { return _dThresholdC; }
			set
			{
				if (_dThresholdC == value)
					return;

				_dThresholdC = value;
			}
		}

		[GridCategory("\r\rThresholds"), DisplayName("D"),
		 RefreshProperties(RefreshProperties.All)]
		public double ThresholdD
		{
			get { return _dThresholdD; }
			set
			{
				if (_dThresholdD == value)
					return;

				_dThresholdD = value;
			}
		}

		[GridCategory("\r\rThresholds"), DisplayName("E"),
		 RefreshProperties(RefreshProperties.All)]
		public double ThresholdE
		{
			get { return _dThresholdE; }
			set
			{
				if (_dThresholdE == value)
					return;

				_dThresholdE = value;
			}
		}

		/// <summary>
		/// This static label is shown only while all thresholds are zero; after that,
		/// ModifyPropertyCollection replaces it with a numbered one.
		/// </summary>
		[GridCategory("\rLong Output"), DisplayName("\r\r\rAt A or Greater")]
		public double LongValA
		{
			get { return _dLongValA; }
			set
			{
				if (_dLongValA == value)
					return;

				_dLongValA = value;
			}
		}

		[GridCategory("\rLong Output"), DisplayName("\r\rAt B")]
		public double LongValB
		{
			get { return _dLongValB; }
			set
			{
				if (_dLongValB == value)
					return;

				_dLongValB = value;
			}
		}

		[GridCategory("\rLong Output"), DisplayName("\rAt C")]
		public double LongValC
		{
			get { return _dLongValC; }
			set
			{
				if (_dLongValC == value)
					return;

				_dLongValC = value;
			}
		}

		[GridCategory("\rLong Output"), DisplayName("At D")]
		public double LongValD
		{
			get { return _dLongValD; }
			set
			{
				if (_dLongValD == value)
					return;

				_dLongValD = value;
			}
		}

		[GridCategory("\rLong Output"), DisplayName("At E or Less")]
		public double LongValE
		{
			get { return _dLongValE; }
			set
			{
				if (_dLongValE == value)
					return;

				_dLongValE = value;
			}
		}

		[GridCategory("Short Output"), DisplayName("\r\r\rAt A or Greater")]
		public double ShortValA
		{
			get { return _dShortValA; }
			set
			{
				if (_dShortValA == value)
					return;

				_dShortValA = value;
			}
		}

		[GridCategory("Short Output"), DisplayName("\r\rAt B")]
		public double ShortValB
		{
			get { return _dShortValB; }
			set
			{
				if (_dShortValB == value)
					return;

				_dShortValB = value;
			}
		}

		[GridCategory("Short Output"), DisplayName("\rAt C")]
		public double ShortValC
		{
			get { return _dShortValC; }
			set
			{
				if (_dShortValC == value)
					return;

				_dShortValC = value;
			}
		}

		[GridCategory("Short Output"), DisplayName("At D")]
		public double ShortValD
		{
			get { return _dShortValD; }
			set
			{
				if (_dShortValD == value)
					return;

				_dShortValD = value;
			}
		}

		[GridCategory("Short Output"), DisplayName("At E or Less")]
		public double ShortValE
		{
			get { return _dShortValE; }
			set
			{
				if (_dShortValE == value)
					return;

				_dShortValE = value;
			}
		}
		#endregion

		#region Private Member Variables
		/// <summary>
		/// Every field starts at zero, which is the state ModifyPropertyCollection checks for
		/// before relabelling.
		/// </summary>
		private double _dThresholdA;
		private double _dThresholdB;
		private double _dThresholdC;
		private double _dThresholdD;
		private double _dThresholdE;

		private double _dLongValA;
		private double _dLongValB;
		private double _dLongValC;
		private double _dLongValD;
		private double _dLongValE;

		private double _dShortValA;
		private double _dShortValB;
		private double _dShortValC;
		private double _dShortValD;
		private double _dShortValE;
		#endregion Private Member Variables
	}
}
