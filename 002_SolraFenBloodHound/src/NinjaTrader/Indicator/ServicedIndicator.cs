using System;
using System.Collections.Generic;
using NinjaTrader.Data;
using NinjaTrader.PlatformServices;
using SolraFen.PlatformServices;

namespace NinjaTrader.Indicator
{
    /// <summary>
    /// An indicator that offers services to the solvers and logic nodes it runs, looked up by the
    /// service's interface type. It registers the services backed by the platform in its
    /// constructor: IIndicatorState, IBarData, IInstrumentInfo, IChartInfo, IIndicatorManager and
    /// IOutputDataCreator. A subclass adds its own with AddService in its constructor; a service
    /// added for a type already registered replaces it, so the subclass's stay.
    /// The platform services read the indicator's state when called, never a copy taken earlier:
    /// they are registered before the platform has set the indicator up on its bars.
    /// </summary>
    public class ServicedIndicator : Indicator, IIndicatorServices
    {
        private readonly ServiceRegistry _services;
        private readonly PlatformServiceProvider _platformServices;

        public ServicedIndicator()
        {
            _platformServices = new PlatformServiceProvider(this);
            _services = new ServiceRegistry(this, _platformServices);
        }

        #region IIndicatorServices

        /// <summary>
        /// Registers the service for T, replacing one registered before.
        /// </summary>
        public void AddService<T>(T service) => _services.Add(service);

        public T GetService<T>() => _services.Get<T>();

        public bool SupportsService<T>() => _services.Supports<T>();

        #endregion

        /// <summary>
        /// Ends the indicators made through the indicator manager and drops them.
        /// </summary>
        protected override void OnTermination()
        {
            base.OnTermination();
            _platformServices.RemoveAllIndicators();
        }

        /// <summary>
        /// The services backed by the platform, read from the indicator (or strategy) when called.
        /// </summary>
        internal class PlatformServiceProvider : IIndicatorState, IBarData, IInstrumentInfo, IChartInfo, IIndicatorManager, IOutputDataCreator
        {
            /// <summary>
            /// The tick size when the bars give none: no bars, or a single price level.
            /// </summary>
            private const double DefaultTickSize = 0.01;

            /// <summary>
            /// The most decimals a derived tick size has.
            /// </summary>
            private const int MaxTickDecimals = 8;

            private readonly IndicatorBase _indicator;
            // The indicators made for the solvers: by owner ID, then by key and bars (Bars compare
            // by identity).
            private readonly Dictionary<int, Dictionary<Tuple<string, Bars>, IndicatorBase>> _dicIndicators = new Dictionary<int, Dictionary<Tuple<string, Bars>, IndicatorBase>>();
            // The tick size derived for each bar series, found once.
            private readonly Dictionary<Bars, double> _dicTickSizes = new Dictionary<Bars, double>();

            public PlatformServiceProvider(IndicatorBase indicator)
            {
                _indicator = indicator;
            }

            #region IIndicatorState

            public int CurrentBar
            {
                get { return _indicator.CurrentBar; }
            }

            public bool Historical
            {
                get { return _indicator.Historical; }
            }

            public bool CalculateOnBarClose
            {
                get { return _indicator.CalculateOnBarClose; }
            }

            #endregion

            #region IBarData

            public IDataSeries[] Opens
            {
                get { return _indicator.Opens; }
            }

            public IDataSeries[] Highs
            {
                get { return _indicator.Highs; }
            }

            public IDataSeries[] Lows
            {
                get { return _indicator.Lows; }
            }

            public IDataSeries[] Closes
            {
                get { return _indicator.Closes; }
            }

            public IDataSeries[] Volumes
            {
                get { return _indicator.Volumes; }
            }

            public Bars[] BarsArray
            {
                get { return _indicator.BarsArray; }
            }

            public DateTimeSeries[] Times
            {
                get { return _indicator.Times; }
            }

            #endregion

            #region IInstrumentInfo

            /// <summary>
            /// The value rounded to the nearest tick, halves away from zero.
            /// </summary>
            public double Round2TickSize(int barsIndex, double value)
            {
                double dTickSize = GetTickSize(barsIndex);
                return Math.Round(Math.Round(value / dTickSize, MidpointRounding.AwayFromZero) * dTickSize, MaxTickDecimals + 2);
            }

            /// <summary>
            /// The platform's instrument here carries no tick size, so it is derived from the
            /// prices of the series' bars: the largest step that every open, high, low and close is
            /// a whole number of, to at most 8 decimals (prices of a 0.25 tick give 0.25).
            /// DefaultTickSize (0.01) when the bars have no two different prices.
            /// </summary>
            public double GetTickSize(int barsIndex)
            {
                Bars bars = _indicator.BarsArray[barsIndex];
                lock (_dicTickSizes)
                {
                    double dTickSize;
                    if (!_dicTickSizes.TryGetValue(bars, out dTickSize))
                    {
                        dTickSize = DeriveTickSize(bars);
                        _dicTickSizes.Add(bars, dTickSize);
                    }
                    return dTickSize;
                }
            }

            private static double DeriveTickSize(Bars bars)
            {
                var lstPrices = new List<double>();
                for (int i = 0; i < bars.Count; i++)
                {
                    IBar bar = bars.Get(i);
                    lstPrices.Add(bar.Open);
                    lstPrices.Add(bar.Close);
                    Bar full = bar as Bar;
                    if (full != null)
                    {
                        lstPrices.Add(full.High);
                        lstPrices.Add(full.Low);
                    }
                }
                if (lstPrices.Count == 0)
                    return DefaultTickSize;

                // The fewest decimals that write every price.
                int iDecimals = 0;
                double dScale = 1;
                while (iDecimals < MaxTickDecimals && !lstPrices.TrueForAll(p => IsWhole(p * dScale)))
                {
                    iDecimals++;
                    dScale *= 10;
                }
                long lFirst = (long)Math.Round(lstPrices[0] * dScale);
                long lSteps = 0;
                foreach (double dPrice in lstPrices)
                    lSteps = Gcd(lSteps, Math.Abs((long)Math.Round(dPrice * dScale) - lFirst));
                return lSteps == 0 ? DefaultTickSize : lSteps / dScale;
            }

            private static bool IsWhole(double value)
            {
                return Math.Abs(value - Math.Round(value)) < 1e-6;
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

            #endregion

            #region IChartInfo

            public Period[] BarsPeriods
            {
                get { return _indicator.BarsPeriods; }
            }

            #endregion

            #region IIndicatorManager

            /// <summary>
            /// The indicator filed for the owner under the key on the bars (the primary bars when
            /// null). A new one from create is set up on the bars, then brought up to date
            /// whenever it or one of its series is read.
            /// </summary>
            public T GetIndicator<T>(int ownerId, string key, Bars bars, Func<T> create) where T : IndicatorBase
            {
                if (bars == null)
                    bars = _indicator.Bars;
                var tKey = Tuple.Create(key ?? string.Empty, bars);
                lock (_dicIndicators)
                {
                    Dictionary<Tuple<string, Bars>, IndicatorBase> dicOwned;
                    if (!_dicIndicators.TryGetValue(ownerId, out dicOwned))
                    {
                        dicOwned = new Dictionary<Tuple<string, Bars>, IndicatorBase>();
                        _dicIndicators.Add(ownerId, dicOwned);
                    }
                    IndicatorBase indicator;
                    T typed;
                    if (dicOwned.TryGetValue(tKey, out indicator) && (typed = indicator as T) != null)
                        return typed;
                    if (create == null)
                        return null;
                    typed = create();
                    if (typed == null)
                        return null;
                    typed.SetUp(bars);
                    dicOwned[tKey] = typed;
                    return typed;
                }
            }

            /// <summary>
            /// Ends and drops every indicator filed for the owner.
            /// </summary>
            public void RemoveIndicatorsAssociatedWith(int ownerId)
            {
                Dictionary<Tuple<string, Bars>, IndicatorBase> dicOwned;
                lock (_dicIndicators)
                {
                    if (!_dicIndicators.TryGetValue(ownerId, out dicOwned))
                        return;
                    _dicIndicators.Remove(ownerId);
                }
                foreach (IndicatorBase indicator in dicOwned.Values)
                    indicator.Terminate();
            }

            public void RemoveAllIndicators()
            {
                List<int> lstOwners;
                lock (_dicIndicators)
                {
                    lstOwners = new List<int>(_dicIndicators.Keys);
                }
                foreach (int iOwner in lstOwners)
                    RemoveIndicatorsAssociatedWith(iOwner);
            }

            #endregion

            #region IOutputDataCreator

            public IOutputDataSeries CreateDataSeries()
            {
                return new NinjaTraderDataSeries(_indicator);
            }

            public IOutputBoolSeries CreateBoolSeries()
            {
                return new NinjaTraderBoolSeries(_indicator);
            }

            #endregion
        }

        /// <summary>
        /// The services of an indicator or strategy, by the service's interface type, starting with
        /// the platform-backed ones.
        /// </summary>
        internal class ServiceRegistry
        {
            private readonly Dictionary<Type, object> _dicServices = new Dictionary<Type, object>();
            private readonly object _owner;

            internal ServiceRegistry(object owner, PlatformServiceProvider platformServices)
            {
                _owner = owner;
                Add<IIndicatorState>(platformServices);
                Add<IBarData>(platformServices);
                Add<IInstrumentInfo>(platformServices);
                Add<IChartInfo>(platformServices);
                Add<IIndicatorManager>(platformServices);
                Add<IOutputDataCreator>(platformServices);
            }

            internal void Add<T>(T service)
            {
                if (service == null)
                    throw new ArgumentNullException("service");
                lock (_dicServices)
                {
                    _dicServices[typeof(T)] = service;
                }
            }

            internal T Get<T>()
            {
                object service;
                lock (_dicServices)
                {
                    if (!_dicServices.TryGetValue(typeof(T), out service))
                        throw new NotSupportedException(string.Format("{0} offers no {1} service.", _owner.GetType().Name, typeof(T).Name));
                }
                return (T)service;
            }

            internal bool Supports<T>()
            {
                lock (_dicServices)
                {
                    return _dicServices.ContainsKey(typeof(T));
                }
            }
        }
    }
}
