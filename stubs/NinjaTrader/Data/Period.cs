// Stand-in for the trading platform's bar period types (not the platform itself).
using System;

namespace NinjaTrader.Data
{
    /// <summary>
    /// The kinds of bars. The order matters to the add-on: the types after LineBreak carry base
    /// period and reversal settings of their own.
    /// </summary>
    public enum PeriodType
    {
        Tick,
        Volume,
        Range,
        Second,
        Minute,
        Day,
        Week,
        Month,
        Year,
        Renko,
        LineBreak,
        Kagi,
        PointAndFigure
    }

    public enum MarketDataType
    {
        Ask,
        Bid,
        Last
    }

    public enum ReversalType
    {
        Percent,
        Tick
    }

    public enum PointAndFigurePriceType
    {
        Close,
        HighsAndLows
    }

    public enum MaximumBarsLookBack
    {
        TwoHundredFiftySix,
        Infinite
    }

    /// <summary>
    /// The period of a bar series, such as 5 minutes.
    /// </summary>
    public class Period
    {
        public Period(PeriodType id, int value)
        {
            Id = id;
            Value = value;
        }

        public PeriodType Id { get; set; }
        public int Value { get; set; }
        public int Value2 { get; set; }
        public PeriodType BasePeriodType { get; set; } = PeriodType.Minute;
        public int BasePeriodValue { get; set; } = 1;
        public MarketDataType MarketDataType { get; set; } = MarketDataType.Last;
        public PointAndFigurePriceType PointAndFigurePriceType { get; set; }
        public ReversalType ReversalType { get; set; }

        /// <summary>
        /// The length of one bar of a time-based period; zero for the other types.
        /// </summary>
        internal TimeSpan Length
        {
            get
            {
                switch (Id)
                {
                    case PeriodType.Second: return TimeSpan.FromSeconds(Value);
                    case PeriodType.Minute: return TimeSpan.FromMinutes(Value);
                    case PeriodType.Day: return TimeSpan.FromDays(Value);
                    case PeriodType.Week: return TimeSpan.FromDays(7 * Value);
                    default: return TimeSpan.Zero;
                }
            }
        }

        /// <summary>
        /// The display text, such as "5 Min".
        /// </summary>
        public override string ToString()
        {
            switch (Id)
            {
                case PeriodType.Second: return Value + " Sec";
                case PeriodType.Minute: return Value + " Min";
                case PeriodType.LineBreak: return Value + " LineBreak (" + new Period(BasePeriodType, BasePeriodValue) + ")";
                case PeriodType.Kagi: return Value + " Kagi (" + new Period(BasePeriodType, BasePeriodValue) + ")";
                case PeriodType.PointAndFigure: return Value + "x" + Value2 + " PointAndFigure (" + new Period(BasePeriodType, BasePeriodValue) + ")";
                default: return Value + " " + Id;
            }
        }
    }
}
