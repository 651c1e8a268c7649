using System;
using NinjaTrader.Data;
using NinjaTrader.Indicator;
using SolraFen.PlatformServices;

namespace NinjaTrader.PlatformServices
{
    /// <summary>
    /// An output series of numbers kept as a platform DataSeries on the owner indicator's
    /// primary bars, keeping every bar. After Dispose it holds no series and its members throw.
    /// </summary>
    public class NinjaTraderDataSeries : IOutputDataSeries
    {
        private DataSeries _dataSeries;

        /// <summary>
        /// A new series on the owner's bars.
        /// </summary>
        public NinjaTraderDataSeries(IndicatorBase owner)
            : this(new DataSeries(CheckOwner(owner), MaximumBarsLookBack.Infinite))
        {
        }

        /// <summary>
        /// Wraps an existing series.
        /// </summary>
        public NinjaTraderDataSeries(DataSeries dataSeries)
        {
            if (dataSeries == null)
                throw new ArgumentNullException("dataSeries");
            _dataSeries = dataSeries;
        }

        /// <summary>
        /// The platform series; null once disposed.
        /// </summary>
        public DataSeries DataSeries
        {
            get { return _dataSeries; }
        }

        public double this[int barsAgo]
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
            _dataSeries = null;
        }

        private DataSeries Series
        {
            get
            {
                if (_dataSeries == null)
                    throw new ObjectDisposedException(GetType().Name);
                return _dataSeries;
            }
        }

        internal static IndicatorBase CheckOwner(IndicatorBase owner)
        {
            if (owner == null)
                throw new ArgumentNullException("owner");
            return owner;
        }
    }
}
