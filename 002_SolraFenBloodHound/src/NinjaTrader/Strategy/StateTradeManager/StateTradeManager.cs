using System;
using NinjaTrader.Cbi;
using NinjaTrader.Data;
using SolraFen.PlatformServices;

namespace NinjaTrader.Strategy.StateTradeManager
{
    /// <summary>
    /// The entry and exit signals of one bar.
    /// </summary>
    public struct TradeSignals
    {
        public TradeSignals(bool bEnterLong, bool bEnterShort, bool bExitLong, bool bExitShort)
            : this()
        {
            EnterLong = bEnterLong;
            EnterShort = bEnterShort;
            ExitLong = bExitLong;
            ExitShort = bExitShort;
        }

        public bool EnterLong { get; private set; }
        public bool EnterShort { get; private set; }
        public bool ExitLong { get; private set; }
        public bool ExitShort { get; private set; }

        /// <summary>
        /// The direction to enter: Long or Short when exactly one entry signal is on, else Flat.
        /// </summary>
        public MarketPosition Entry
        {
            get { return EnterLong == EnterShort ? MarketPosition.Flat : (EnterLong ? MarketPosition.Long : MarketPosition.Short); }
        }

        /// <summary>True when the signals leave a position of this direction.</summary>
        public bool Exits(MarketPosition direction)
        {
            return direction == MarketPosition.Long ? ExitLong : direction == MarketPosition.Short && ExitShort;
        }
    }

    /// <summary>
    /// What the states of a trade manager work with: the strategy that places the orders, the
    /// settings, the services of the strategy (null when it offers none) and the manager's state
    /// data.
    /// </summary>
    public class TradeContext<TSettings, TStateData>
    {
        private readonly IRetrieveSettings<TSettings> _settings;

        public TradeContext(Strategy strategy, IRetrieveSettings<TSettings> settings, IIndicatorServices services)
        {
            Strategy = strategy;
            _settings = settings;
            Services = services;
        }

        public Strategy Strategy { get; private set; }

        public IIndicatorServices Services { get; private set; }

        public TStateData Data { get; internal set; }

        /// <summary>The settings as they are now.</summary>
        public TSettings GetSettings()
        {
            return _settings.GetSettings();
        }

        public void Log(string strMessage, LogLevel level)
        {
            Strategy.Log(strMessage, level);
        }
    }

    /// <summary>
    /// A state of a trade manager. Each event returns the state that follows it: the same state
    /// when nothing changes.
    /// </summary>
    public abstract class TradeState<TSettings, TStateData>
    {
        /// <summary>The position held in this state.</summary>
        public abstract MarketPosition GetCurrentPos(TradeContext<TSettings, TStateData> context);

        public virtual TradeState<TSettings, TStateData> OnBarUpdate(TradeContext<TSettings, TStateData> context, TradeSignals signals)
        {
            return this;
        }

        public virtual TradeState<TSettings, TStateData> OnExecution(TradeContext<TSettings, TStateData> context, IExecution execution)
        {
            return this;
        }

        public virtual TradeState<TSettings, TStateData> OnOrderUpdate(TradeContext<TSettings, TStateData> context, IOrder order)
        {
            return this;
        }

        public virtual TradeState<TSettings, TStateData> OnPositionUpdate(TradeContext<TSettings, TStateData> context, IPosition position)
        {
            return this;
        }

        public virtual TradeState<TSettings, TStateData> OnMarketData(TradeContext<TSettings, TStateData> context, MarketDataEventArgs e)
        {
            return this;
        }

        public virtual TradeState<TSettings, TStateData> ClosePositions(TradeContext<TSettings, TStateData> context)
        {
            return this;
        }

        public override string ToString()
        {
            return GetType().Name;
        }
    }

    /// <summary>
    /// Makes the states of one kind of trade management: the state data and the first state.
    /// </summary>
    public interface ITradeStatesFactory<TSettings, TStateData>
    {
        TStateData CreateStateData(TradeContext<TSettings, TStateData> context);

        TradeState<TSettings, TStateData> CreateInitialState(TradeContext<TSettings, TStateData> context);
    }

    /// <summary>
    /// A trade manager run by states: the factory's states handle each event in turn and hand
    /// over to the state that follows. Initialize (again) starts from the factory's first state
    /// with new state data.
    /// </summary>
    public class StateTradeManager<TSettings, TStateData> : IStrategyTradeManager
    {
        private readonly ITradeStatesFactory<TSettings, TStateData> _factory;
        private readonly TradeContext<TSettings, TStateData> _context;
        private TradeState<TSettings, TStateData> _state;

        public StateTradeManager(ITradeStatesFactory<TSettings, TStateData> factory, Strategy strategy, IRetrieveSettings<TSettings> settings, IIndicatorServices services)
        {
            if (factory == null)
                throw new ArgumentNullException("factory");
            if (strategy == null)
                throw new ArgumentNullException("strategy");
            if (settings == null)
                throw new ArgumentNullException("settings");
            _factory = factory;
            _context = new TradeContext<TSettings, TStateData>(strategy, settings, services);
        }

        /// <summary>The state the manager is in; null before Initialize.</summary>
        public TradeState<TSettings, TStateData> State
        {
            get { return _state; }
        }

        protected TradeContext<TSettings, TStateData> Context
        {
            get { return _context; }
        }

        public virtual void Initialize()
        {
            _context.Data = _factory.CreateStateData(_context);
            _state = _factory.CreateInitialState(_context);
        }

        public virtual void OnStartUp()
        {
        }

        public virtual void OnTermination()
        {
        }

        public void OnBarUpdate(bool bEnterLong, bool bEnterShort, bool bExitLong, bool bExitShort)
        {
            Go(CheckedState.OnBarUpdate(_context, new TradeSignals(bEnterLong, bEnterShort, bExitLong, bExitShort)));
        }

        public void OnExecution(IExecution execution)
        {
            Go(CheckedState.OnExecution(_context, execution));
        }

        public void OnOrderUpdate(IOrder order)
        {
            Go(CheckedState.OnOrderUpdate(_context, order));
        }

        public void OnPositionUpdate(IPosition position)
        {
            Go(CheckedState.OnPositionUpdate(_context, position));
        }

        public void OnMarketData(MarketDataEventArgs e)
        {
            Go(CheckedState.OnMarketData(_context, e));
        }

        public MarketPosition GetCurrentPos()
        {
            return CheckedState.GetCurrentPos(_context);
        }

        public void ClosePositions()
        {
            Go(CheckedState.ClosePositions(_context));
        }

        private TradeState<TSettings, TStateData> CheckedState
        {
            get
            {
                if (_state == null)
                    throw new InvalidOperationException("The trade manager is used before Initialize.");
                return _state;
            }
        }

        private void Go(TradeState<TSettings, TStateData> next)
        {
            if (next != null)
                _state = next;
        }
    }
}
