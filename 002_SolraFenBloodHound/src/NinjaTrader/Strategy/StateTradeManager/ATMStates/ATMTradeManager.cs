using NinjaTrader.Cbi;
using SolraFen.PlatformServices;

namespace NinjaTrader.Strategy.StateTradeManager.ATMStates
{
    /// <summary>
    /// Trades through the platform's ATM strategies: each entry starts an ATM strategy of the
    /// template, which places its own stop loss and profit target; exits and reversals close it.
    /// The template comes from the strategy's ATM settings when it gives them (read at each entry),
    /// else it is the one named here.
    /// </summary>
    public class ATMTradeManager : StateTradeManager<ATMStrategySettings, ATMStateData>
    {
        public ATMTradeManager(string strATMTemplateName, Strategy strategy)
            : base(new ATMStatesFactory(), strategy, (strategy as IRetrieveSettings<ATMStrategySettings>) ?? new NamedTemplate(strATMTemplateName), strategy as IIndicatorServices)
        {
        }

        /// <summary>
        /// Warns once when no template is named: no trade is placed then.
        /// </summary>
        public override void OnStartUp()
        {
            base.OnStartUp();
            if (string.IsNullOrEmpty(Context.GetSettings().TemplateName))
                Context.Log(Context.Strategy.GetType().Name + ": no ATM strategy template is named, so no trades are placed.", LogLevel.Warning);
        }

        private class NamedTemplate : IRetrieveSettings<ATMStrategySettings>
        {
            private readonly ATMStrategySettings _settings;

            public NamedTemplate(string strTemplateName)
            {
                _settings = new ATMStrategySettings(strTemplateName);
            }

            public ATMStrategySettings GetSettings()
            {
                return _settings;
            }
        }
    }

    /// <summary>
    /// The states of trades managed by ATM strategies, starting flat.
    /// </summary>
    public class ATMStatesFactory : ITradeStatesFactory<ATMStrategySettings, ATMStateData>
    {
        public ATMStateData CreateStateData(TradeContext<ATMStrategySettings, ATMStateData> context)
        {
            return new ATMStateData();
        }

        public TradeState<ATMStrategySettings, ATMStateData> CreateInitialState(TradeContext<ATMStrategySettings, ATMStateData> context)
        {
            return new ATMFlatState();
        }
    }

    /// <summary>
    /// The ATM strategy of the trade: its template, direction, id and entry order id.
    /// </summary>
    public class ATMStateData
    {
        public string TemplateName { get; private set; }

        public MarketPosition Direction { get; private set; }

        /// <summary>The id of the trade's ATM strategy; null before the first trade.</summary>
        public string AtmStrategyId { get; private set; }

        public string EntryOrderId { get; private set; }

        internal void Start(string strTemplateName, MarketPosition direction, string strAtmStrategyId, string strEntryOrderId)
        {
            TemplateName = strTemplateName;
            Direction = direction;
            AtmStrategyId = strAtmStrategyId;
            EntryOrderId = strEntryOrderId;
        }
    }
}
