using System;
using NinjaTrader.Data;
using NinjaTrader.Indicator;

namespace NinjaTrader.PlatformServices
{
    /// <summary>
    /// An output series kept as a platform series on the owner indicator's primary bars. After
    /// Dispose it holds no series and its members throw.
    /// </summary>
    public abstract class NinjaTraderSeries<T> : IDisposable
    {
        private Series<T> _series;

        protected NinjaTraderSeries(Series<T> series)
        {
            if (series == null)
                throw new ArgumentNullException("series");
            _series = series;
        }

        /// <summary>
        /// The platform series; null once disposed.
        /// </summary>
        protected Series<T> PlatformSeries
        {
            get { return _series; }
        }

        public T this[int barsAgo]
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
            _series = null;
        }

        private Series<T> Series
        {
            get
            {
                if (_series == null)
                    throw new ObjectDisposedException(GetType().Name);
                return _series;
            }
        }

        protected static IndicatorBase CheckOwner(IndicatorBase owner)
        {
            if (owner == null)
                throw new ArgumentNullException("owner");
            return owner;
        }
    }
}
