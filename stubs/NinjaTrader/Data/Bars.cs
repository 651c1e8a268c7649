// Stand-in for the trading platform's bar series (not the platform itself): bars are read from a
// CSV file of time, open, high, low, close and volume, and series of other time-based periods are
// built by aggregating them. A bar's time is the time its period ends.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using NinjaTrader.Cbi;

namespace NinjaTrader.Data
{
    public interface IBar
    {
        DateTime Time { get; }
        double Open { get; }
        double Close { get; }
    }

    public class Bar : IBar
    {
        public Bar(DateTime time, double open, double high, double low, double close, long volume)
        {
            Time = time;
            Open = open;
            High = high;
            Low = low;
            Close = close;
            Volume = volume;
        }

        public DateTime Time { get; }
        public double Open { get; }
        public double High { get; }
        public double Low { get; }
        public double Close { get; }
        public long Volume { get; }
    }

    public class MarketData
    {
        public Connection Connection { get; } = new Connection();
    }

    /// <summary>
    /// A change of the market's price. The stand-in plays recorded bars only, so none is raised;
    /// a host may make one.
    /// </summary>
    public class MarketDataEventArgs : EventArgs
    {
        public MarketDataEventArgs(MarketDataType marketDataType, double price)
        {
            MarketDataType = marketDataType;
            Price = price;
        }

        public MarketDataType MarketDataType { get; }
        public double Price { get; }
    }

    /// <summary>
    /// The bars of one instrument and period, of which the host has delivered those up to
    /// CurrentBar.
    /// </summary>
    public class Bars
    {
        private readonly List<Bar> bars;

        public Bars(Instrument instrument, Period period, IEnumerable<Bar> bars)
        {
            Instrument = instrument;
            Period = period;
            this.bars = bars.OrderBy(b => b.Time).ToList();
        }

        /// <summary>
        /// Reads the bars of a CSV file: time, open, high, low, close, volume; a first line that
        /// does not start with a time is taken as a header.
        /// </summary>
        public static Bars Load(string path, Instrument instrument, Period period)
        {
            var list = new List<Bar>();
            foreach (string line in File.ReadAllLines(path))
            {
                string[] fields = line.Split(',');
                DateTime time;
                if (fields.Length < 6 || !DateTime.TryParse(fields[0].Trim(), CultureInfo.InvariantCulture, DateTimeStyles.None, out time))
                    continue;
                Func<int, double> price = i => double.Parse(fields[i].Trim(), CultureInfo.InvariantCulture);
                list.Add(new Bar(time, price(1), price(2), price(3), price(4), (long)price(5)));
            }
            return new Bars(instrument, period, list);
        }

        public Instrument Instrument { get; }
        public Period Period { get; }
        public MarketData MarketData { get; } = new MarketData();
        public int Count => bars.Count;

        /// <summary>
        /// The index of the newest bar delivered; -1 before the first.
        /// </summary>
        public int CurrentBar { get; set; } = -1;

        public IBar Get(int index) => bars[index];

        private double tickSize;

        /// <summary>
        /// The price step orders are priced in. The bars carry no tick size, so it is the largest
        /// step that every open, high, low and close is a whole number of (at most 8 decimals;
        /// 0.01 when the bars have fewer than two price levels).
        /// </summary>
        internal double TickSize
        {
            get
            {
                if (tickSize == 0)
                {
                    var prices = bars.SelectMany(b => new[] { b.Open, b.High, b.Low, b.Close }).ToList();
                    double scale = 1;
                    for (int decimals = 0; decimals < 8 && !prices.TrueForAll(p => Math.Abs(p * scale - Math.Round(p * scale)) < 1e-6); decimals++)
                        scale *= 10;
                    long steps = 0;
                    foreach (double price in prices)
                        steps = Gcd(steps, Math.Abs((long)Math.Round(price * scale) - (long)Math.Round(prices[0] * scale)));
                    tickSize = steps == 0 ? 0.01 : steps / scale;
                }
                return tickSize;
            }
        }

        private static long Gcd(long a, long b)
        {
            while (b != 0)
            {
                long t = a % b;
                a = b;
                b = t;
            }
            return a;
        }

        /// <summary>
        /// The price rounded to the nearest tick.
        /// </summary>
        internal double RoundToTick(double price)
        {
            return Math.Round(Math.Round(price / TickSize, MidpointRounding.AwayFromZero) * TickSize, 10);
        }

        internal Bar GetBarData(int index) => bars[index];

        public DateTime GetTimeEnd(int index) => bars[index].Time;

        /// <summary>
        /// The index of the first delivered bar whose period ends at or after the time; the newest
        /// delivered bar when none does.
        /// </summary>
        public int GetBar(DateTime time)
        {
            for (int i = 0; i <= CurrentBar; i++)
                if (bars[i].Time >= time)
                    return i;
            return CurrentBar;
        }

        /// <summary>
        /// The bars of another time-based period built from these; null for a period type that
        /// cannot be built from time bars.
        /// </summary>
        internal Bars Aggregate(Period period)
        {
            if (period.Value < 1 || (period.Length == TimeSpan.Zero && period.Id != PeriodType.Month && period.Id != PeriodType.Year))
                return null;
            var built = bars.GroupBy(b => PeriodEnd(b.Time, period)).Select(g => new Bar(g.Key, g.First().Open,
                g.Max(b => b.High), g.Min(b => b.Low), g.Last().Close, g.Sum(b => b.Volume)));
            return new Bars(Instrument, period, built);
        }

        /// <summary>
        /// The end of the period that holds a bar ending at the time.
        /// </summary>
        private static DateTime PeriodEnd(DateTime time, Period period)
        {
            DateTime start;
            if (period.Id == PeriodType.Month || period.Id == PeriodType.Year)
            {
                int months = period.Id == PeriodType.Month ? period.Value : 12 * period.Value;
                int index = (time.Year * 12 + time.Month - 1) / months * months;
                start = new DateTime(index / 12, index % 12 + 1, 1);
                return start == time ? time : start.AddMonths(months);
            }
            // Weeks start on Monday: day 0 of the ticks count is a Monday.
            long length = period.Length.Ticks;
            long ticks = time.Ticks;
            long end = (ticks + length - 1) / length * length;
            return new DateTime(end);
        }
    }
}
