/*
 * Holds the per-node state for the long and short sides: a numeric output series for each side, an
 * optional pair of boolean signal series, the last value recorded for each side, and an opaque
 * Data object. The two lookup methods take a market position and pick the long member only when it
 * equals Long. Flat and Short both fall through to the short member. Dispose releases Data when it
 * is disposable, then the short and long output series.
 */
using System;
using SolraFen.PlatformServices;

namespace SolraFen.BloodHound.PlatformServices
{
	public class BloodHoundNodeStateData : IDisposable
	{
		IOutputBoolSeries _bLongSignals;
		IOutputBoolSeries _bShortSignals;
		/// <summary>
		/// Both last values start as NaN, so a caller can tell that no value has been recorded yet.
		/// </summary>
		double _dLastLongValue = double.NaN;
		double _dLastShortValue = double.NaN;
		/// <summary>
		/// Whatever the inner creator built for this node; Dispose also disposes it when it
		/// implements IDisposable.
		/// </summary>
		object _Data;
		IOutputDataSeries _LongOutput;
		IOutputDataSeries _ShortOutput;

		#region IDisposable Members

		public void Dispose()
		{
			if (Data is IDisposable)
				((IDisposable)Data).Dispose();
			_ShortOutput.Dispose();
			_LongOutput.Dispose();
		}

		#endregion

		/// <summary>
		/// Any direction other than Long, including Flat, returns the short value.
		/// </summary>
		public double GetLastvalue(NinjaTrader.Cbi.MarketPosition direction)
		{
			double res;
			if (direction == NinjaTrader.Cbi.MarketPosition.Long)
				res = LastLongValue;
			else
				res = LastShortValue;
			return res;
		}

		/// <summary>
		/// Uses the same rule as GetLastvalue: Long gives LongOutput, and every other position
		/// gives ShortOutput.
		/// </summary>
		public IOutputDataSeries GetOutput(NinjaTrader.Cbi.MarketPosition direction)
		{
			IOutputDataSeries res;
			if (direction == NinjaTrader.Cbi.MarketPosition.Long)
				res = LongOutput;
			else
				res = ShortOutput;
			return res;
		}

		public object Data
		{
			get { return _Data; }
			set { _Data = value; }
		}

		public double LastLongValue
		{
			get { return _dLastLongValue; }
			set { _dLastLongValue = value; }
		}

		public double LastShortValue
		{
			get { return _dLastShortValue; }
			set { _dLastShortValue = value; }
		}

		public IOutputDataSeries LongOutput
		{
			get { return _LongOutput; }
			set { _LongOutput = value; }
		}

		public IOutputBoolSeries LongSignals
		{
			get { return _bLongSignals; }
			set { _bLongSignals = value; }
		}

		public IOutputDataSeries ShortOutput
		{
			get { return _ShortOutput; }
			set { _ShortOutput = value; }
		}

		public IOutputBoolSeries ShortSignals
		{
			get { return _bShortSignals; }
			set { _bShortSignals = value; }
		}
	}
}
