using System;
using NinjaTrader.Data;
using NinjaTrader.Indicator;
using SolraFen.PlatformServices;

namespace NinjaTrader.PlatformServices
{
    /// <summary>
    /// An output series of flags kept as a platform BoolSeries on the owner indicator's primary
    /// bars, keeping every bar. After Dispose it holds no series and its members throw.
    /// </summary>
    public class NinjaTraderBoolSeries : IOutputBoolSeries
    {
        private BoolSeries _boolSeries;

        /// <summary>
        /// A new series on the owner's bars.
        /// </summary>
        public NinjaTraderBoolSeries(IndicatorBase owner)
            : this(new BoolSeries(NinjaTraderDataSeries.CheckOwner(owner), MaximumBarsLookBack.Infinite))
        {
        }

        /// <summary>
        /// Wraps an existing series.
        /// </summary>
        public NinjaTraderBoolSeries(BoolSeries boolSeries)
        {
            if (boolSeries == null)
                throw new ArgumentNullException("boolSeries");
            _boolSeries = boolSeries;
        }

        /// <summary>
        /// The platform series; null once disposed.
        /// </summary>
        public BoolSeries BoolSeries
        {
            get { return _boolSeries; }
        }

        public bool this[int barsAgo]
        {
            get { return Series[barsAgo]; }
            set { Series[barsAgo] = value; }
        }

        public bool ContainsValue(int barsAgo)
        {
            return Series.ContainsValue(barsAgo);
        }

        public int Count
        {
            get { return Series.Count; }
        }

        public void Reset(int barsAgo)
        {
            Series.Reset(barsAgo);
        }

        public void Dispose()
        {
            _boolSeries = null;
        }

        private BoolSeries Series
        {
            get
            {
                if (_boolSeries == null)
                    throw new ObjectDisposedException(GetType().Name);
                return _boolSeries;
            }
        }
    }
}
