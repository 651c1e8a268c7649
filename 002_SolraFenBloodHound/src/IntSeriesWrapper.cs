/*
 * Adapts an IntSeries to the IDataSeries interface so integer data can be read like a numeric
 * series. The indexer reads the wrapped series at barsAgo plus Displacement and widens the int to
 * double. Count, ContainsValue and IsValidPlot forward directly to the wrapped series with their
 * index unchanged.
 */
using System.Xml.Serialization;

using NinjaTrader.Data;

namespace SolraFen.BloodHound {
	public class IntSeriesWrapper : IDataSeries {
		#region Member

		IntSeries _Data;
		int _iDisplacement;

		#endregion

		#region Constructor

		public IntSeriesWrapper(IntSeries data, int displacement) {
			Data = data;
			Displacement = displacement;
		}

		#endregion

		#region Public Functions
		#pragma warning disable SL1003
		#pragma warning disable SL1004
		public bool ContainsValue(int iBarsAgo) {
			#pragma warning restore SL1003
			#pragma warning restore SL1004
			return _Data.ContainsValue(iBarsAgo);
		}
		#pragma warning disable SL1003
		#pragma warning disable SL1004
		public bool IsValidPlot(int barIdx) {
			#pragma warning restore SL1003
			#pragma warning restore SL1004
			return Data.IsValidPlot(barIdx);
		}

		#endregion

		#region Properties

		public int Count {
			#pragma warning disable SL1003
			get { return Data.Count; }
			#pragma warning restore SL1003
		}

		public IntSeries Data {
			#pragma warning disable SL1003
			get { return _Data; }
			#pragma warning restore SL1003
			set {
				// Assigns only when the reference differs and has no other side effect, so a
				// swapped series is used from the next read on.
				if (_Data != value) {
					_Data = value;
				}
			}
		}

		public int Displacement {
			#pragma warning disable SL1003
			get { return _iDisplacement; }
			#pragma warning restore SL1003
			set { _iDisplacement = value; }
		}

		#endregion

		#region Indexers
		#pragma warning disable SL1003
		public double this[int barsAgo] {
			#pragma warning restore SL1003
			#pragma warning disable SL1002
			// With Displacement 1, this[0] returns Data[1], so each read looks one bar further
			// back; a negative Displacement looks forward by the same count.
			get { return Data[barsAgo + Displacement]; }
			#pragma warning restore SL1002
		}

		#endregion
	}
}
