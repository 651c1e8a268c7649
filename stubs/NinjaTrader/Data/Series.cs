// Stand-in for the trading platform's data series (not the platform itself): values kept per bar
// of their owner's primary bars (or, for the owner's price and time series, of one of its bar
// series), read and written bars ago, with slots that are not set yet.
using System;
using System.Collections.Generic;
using System.Drawing;
using NinjaTrader.Indicator;

namespace NinjaTrader.Data
{
    public interface IDataSeries
    {
        int Count { get; }
        bool IsValidPlot(int barIndex);
        double this[int barsAgo] { get; }
    }

    /// <summary>
    /// Values of type T, one slot per bar of the owner's primary bars. Reading brings the owner up
    /// to date first.
    /// </summary>
    public abstract class Series<T>
    {
        private readonly IndicatorBase owner;
        private readonly int barsIndex;
        private readonly List<T> values = new List<T>();
        private readonly List<bool> isSet = new List<bool>();

        protected Series(IndicatorBase owner) : this(owner, 0)
        {
        }

        /// <summary>
        /// A series on the owner's bar series barsIndex.
        /// </summary>
        internal Series(IndicatorBase owner, int barsIndex)
        {
            this.owner = owner;
            this.barsIndex = barsIndex;
        }

        private int Index(int barsAgo)
        {
            owner.Update();
            int[] currentBars = owner.CurrentBars;
            return (barsIndex < currentBars.Length ? currentBars[barsIndex] : -1) - barsAgo;
        }

        /// <summary>
        /// The number of bars the series spans so far.
        /// </summary>
        public int Count => Index(0) + 1;

        public T this[int barsAgo]
        {
            get
            {
                int index = Index(barsAgo);
                return index >= 0 && index < values.Count && isSet[index] ? values[index] : default(T);
            }
            set
            {
                int index = Index(barsAgo);
                while (values.Count <= index)
                {
                    values.Add(default(T));
                    isSet.Add(false);
                }
                values[index] = value;
                isSet[index] = true;
            }
        }

        public bool ContainsValue(int barsAgo)
        {
            return IsValidPlot(Index(barsAgo));
        }

        public bool IsValidPlot(int barIndex)
        {
            return barIndex >= 0 && barIndex < isSet.Count && isSet[barIndex];
        }

        public void Reset()
        {
            Reset(0);
        }

        public void Reset(int barsAgo)
        {
            int index = Index(barsAgo);
            if (index >= 0 && index < isSet.Count)
            {
                values[index] = default(T);
                isSet[index] = false;
            }
        }
    }

    public class DataSeries : Series<double>, IDataSeries
    {
        public DataSeries(IndicatorBase owner) : base(owner)
        {
        }

        public DataSeries(IndicatorBase owner, MaximumBarsLookBack lookBack) : base(owner)
        {
        }

        internal DataSeries(IndicatorBase owner, int barsIndex) : base(owner, barsIndex)
        {
        }

        public void Set(int barsAgo, double value)
        {
            this[barsAgo] = value;
        }
    }

    public class BoolSeries : Series<bool>
    {
        public BoolSeries(IndicatorBase owner, MaximumBarsLookBack lookBack) : base(owner)
        {
        }
    }

    public class IntSeries : Series<int>
    {
        public IntSeries(IndicatorBase owner, MaximumBarsLookBack lookBack) : base(owner)
        {
        }

        public void Set(int value)
        {
            this[0] = value;
        }
    }

    public class DateTimeSeries : Series<DateTime>
    {
        public DateTimeSeries(IndicatorBase owner) : base(owner)
        {
        }

        internal DateTimeSeries(IndicatorBase owner, int barsIndex) : base(owner, barsIndex)
        {
        }
    }

    public class ColorSeries : Series<Color>
    {
        public ColorSeries(IndicatorBase owner) : base(owner)
        {
        }
    }
}
