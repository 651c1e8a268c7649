/*
 * Adapts a BoolSeries to the double-valued IDataSeries interface so boolean data can be read like
 * a numeric series. The indexer shifts the requested bar by Displacement and maps true to 1.0 and
 * false to 0.0. Count, ContainsValue and IsValidPlot forward to the wrapped series and pass their
 * index through unchanged.
 */
using System.Xml.Serialization;

using NinjaTrader.Data;

namespace SolraFen.BloodHound {
	public class BoolSeriesWrapper : IDataSeries {
		#region Member

		BoolSeries _Data;
		int _iDisplacement;

		#endregion

		#region Constructor

		public BoolSeriesWrapper(BoolSeries data, int iDisplacement) {
			Displacement = iDisplacement;
			Data = data;
		}

		#endregion

		#region Public Functions
		#pragma warning disable SL1003
		#pragma warning disable SL1004
		public bool ContainsValue(int iBarsAgo) {
			return _Data.ContainsValue(iBarsAgo);
		}

		public bool IsValidPlot(int barIdx) {
			return Data.IsValidPlot(barIdx);
		}
		#pragma warning restore SL1003
		#pragma warning restore SL1004
		#endregion

		#region Properties

		public int Count {
			#pragma warning disable SL1003
			get { return Data.Count; }
			#pragma warning restore SL1003
		}

		public BoolSeries Data {
			#pragma warning disable SL1003
			get { return _Data; }
			#pragma warning restore SL1003
			set {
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
			// Example: barsAgo 2 with Displacement 3 reads Data[5], and a true value there yields
			// 1.0.
			get { return Data[barsAgo + Displacement] == true ? 1.0 : 0.0; }
			#pragma warning restore SL1002
		}


		#endregion
	}
}
