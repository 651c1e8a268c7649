using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Threading;
using NinjaTrader.Data;
using NinjaTrader.Indicator;

namespace SolraFen.PlatformServices
{
    /// <summary>
    /// The indicators solvers compute on, obtained through the parent's IIndicatorManager: each
    /// is filed under the owner ID (the solver's ID) and a key made of the method name and its
    /// arguments, so the same owner and arguments give the same running indicator, and
    /// IIndicatorManager.RemoveIndicatorsAssociatedWith(ownerId) drops them. The overloads
    /// without an owner ID share their indicators under owner 0. Without Bars an indicator runs
    /// on the parent's primary bars (IBarData.BarsArray[0]).
    /// </summary>
    public static class NinjaTraderIndicators
    {
        /// <summary>
        /// The owner ID of the indicators shared by every solver.
        /// </summary>
        public const int SharedOwnerId = 0;

        private static readonly ConditionalWeakTable<object, object> _cwtSeriesIds = new ConditionalWeakTable<object, object>();
        private static long _lNextSeriesId;

        #region Built-in indicators

        /// <summary>
        /// The simple moving average of the closes of the bars over period bars; shared.
        /// </summary>
        public static SMA SMA(IIndicatorServices parent, Bars bars, int period)
        {
            return Get(parent, SharedOwnerId, bars, Key("SMA", period), () => new SMA { Period = period });
        }

        /// <summary>
        /// The slope of the linear regression of the closes of the bars over period bars.
        /// </summary>
        public static LinRegSlope LinRegSlope(IIndicatorServices parent, int ownerId, Bars bars, int period)
        {
            return Get(parent, ownerId, bars, Key("LinRegSlope", period), () => new LinRegSlope { Period = period });
        }

        /// <summary>
        /// The regression channel of the closes of the bars over period bars, its bands width
        /// standard deviations from the middle.
        /// </summary>
        public static RegressionChannel RegressionChannel(IIndicatorServices parent, int ownerId, Bars bars, int period, double width)
        {
            return Get(parent, ownerId, bars, Key("RegressionChannel", period, width), () => new RegressionChannel { Period = period, Width = width });
        }

        #endregion

        #region Swings

        /// <summary>
        /// The swings of the parent's primary bars with strength bars on each side, tops and
        /// bottoms counting as double only at equal prices.
        /// </summary>
        public static SiSwings SiSwings(IIndicatorServices parent, int ownerId, int strength)
        {
            return SiSwings(parent, ownerId, null, strength);
        }

        /// <summary>
        /// The swings of the bars with strength bars on each side, tops and bottoms counting as
        /// double only at equal prices.
        /// </summary>
        public static SiSwings SiSwings(IIndicatorServices parent, int ownerId, Bars bars, int strength)
        {
            return SiSwings(parent, ownerId, bars, strength, null);
        }

        /// <summary>
        /// The swings of the bars with strength bars on each side; two tops (bottoms) within
        /// doubleTopBottomStrength of each other make a double top (bottom). The unit is copied.
        /// </summary>
        public static SiSwings SiSwings(IIndicatorServices parent, int ownerId, Bars bars, int strength, IndicatorPriceUnit doubleTopBottomStrength)
        {
            IndicatorPriceUnit pu = doubleTopBottomStrength == null ? null : (IndicatorPriceUnit)doubleTopBottomStrength.Clone();
            string strKey = pu == null
                ? Key("SiSwings", strength)
                : Key("SiSwings", strength, pu.Value, pu.MeasureIn, pu.ATRPeriod);
            bars = BarsOrPrimary(parent, bars);
            return Get(parent, ownerId, bars, strKey, () => new SiSwings
            {
                Strength = strength,
                DoubleTopBottomStrength = pu ?? new IndicatorPriceUnit(),
                TickSize = TickSize(parent, bars)
            });
        }

        /// <summary>
        /// The widest and tightest of the last numberOfSwings swing tops and bottoms of the bars,
        /// with strength bars on each side, each moved percentDistance percent into its swing.
        /// </summary>
        public static SiSwingsHighsLows SiSwingsHighsLows(IIndicatorServices parent, int ownerId, Bars bars, int numberOfSwings, double percentDistance, int strength)
        {
            return Get(parent, ownerId, bars, Key("SiSwingsHighsLows", numberOfSwings, percentDistance, strength), () => new SiSwingsHighsLows
            {
                NumberOfSwings = numberOfSwings,
                PercentDistance = percentDistance,
                Strength = strength
            });
        }

        #endregion

        #region Displacer

        /// <summary>
        /// The input shifted displacement bars to the right, filed for the owner.
        /// </summary>
        public static SiDisplacer SiDisplacer(IIndicatorServices parent, int ownerId, IDataSeries input, int displacement)
        {
            if (input == null)
                throw new ArgumentNullException("input");
            return Get(parent, ownerId, null, Key("SiDisplacer", SeriesId(input), displacement), () => new SiDisplacer
            {
                Input = input,
                Displacement = displacement
            });
        }

        /// <summary>
        /// The input shifted displacement bars to the right; shared.
        /// </summary>
        public static SiDisplacer SiDisplacer(IIndicatorServices parent, IDataSeries input, int displacement)
        {
            return SiDisplacer(parent, SharedOwnerId, input, displacement);
        }

        #endregion

        #region Helpers

        private static T Get<T>(IIndicatorServices parent, int ownerId, Bars bars, string key, Func<T> create) where T : IndicatorBase
        {
            if (parent == null)
                throw new ArgumentNullException("parent");
            bars = BarsOrPrimary(parent, bars);
            return parent.GetService<IIndicatorManager>().GetIndicator(ownerId, key, bars, create);
        }

        private static Bars BarsOrPrimary(IIndicatorServices parent, Bars bars)
        {
            if (bars != null)
                return bars;
            if (parent == null)
                throw new ArgumentNullException("parent");
            Bars[] barsArray = parent.GetService<IBarData>().BarsArray;
            if (barsArray == null || barsArray.Length == 0 || barsArray[0] == null)
                throw new InvalidOperationException("The indicator has no bars yet.");
            return barsArray[0];
        }

        /// <summary>
        /// The tick size of the bars' instrument from the parent's IInstrumentInfo; 1 when the
        /// parent offers none.
        /// </summary>
        private static double TickSize(IIndicatorServices parent, Bars bars)
        {
            if (!parent.SupportsService<IInstrumentInfo>())
                return 1;
            int iBarsIndex = 0;
            if (parent.SupportsService<IBarData>())
            {
                Bars[] barsArray = parent.GetService<IBarData>().BarsArray;
                iBarsIndex = barsArray == null ? -1 : Array.IndexOf(barsArray, bars);
                iBarsIndex = Math.Max(0, iBarsIndex);
            }
            return parent.GetService<IInstrumentInfo>().GetTickSize(iBarsIndex);
        }

        /// <summary>
        /// The method name and its arguments, such as "RegressionChannel(35,2)".
        /// </summary>
        private static string Key(string strMethod, params object[] args)
        {
            var parts = new string[args.Length];
            for (int i = 0; i < args.Length; i++)
                parts[i] = Convert.ToString(args[i] is double ? ((double)args[i]).ToString("R", CultureInfo.InvariantCulture) : args[i], CultureInfo.InvariantCulture);
            return strMethod + "(" + string.Join(",", parts) + ")";
        }

        /// <summary>
        /// A number naming the series object for as long as it lives, such as "#12".
        /// </summary>
        private static string SeriesId(object series)
        {
            object id = _cwtSeriesIds.GetValue(series, s => Interlocked.Increment(ref _lNextSeriesId));
            return "#" + id;
        }

        #endregion
    }
}
