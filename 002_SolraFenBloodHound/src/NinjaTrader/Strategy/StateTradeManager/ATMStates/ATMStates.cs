using NinjaTrader.Cbi;

namespace NinjaTrader.Strategy.StateTradeManager.ATMStates
{
    /// <summary>
    /// A state of a trade managed by an ATM strategy. The ATM strategy runs on its own, so on each
    /// bar the state first catches up with it (Sync), then handles the signals.
    /// </summary>
    public abstract class ATMState : TradeState<ATMStrategySettings, ATMStateData>
    {
        /// <summary>The ATM strategy's position.</summary>
        public override MarketPosition GetCurrentPos(TradeContext<ATMStrategySettings, ATMStateData> context)
        {
            return context.Data.AtmStrategyId == null ? MarketPosition.Flat : context.Strategy.GetAtmStrategyMarketPosition(context.Data.AtmStrategyId);
        }

        public override TradeState<ATMStrategySettings, ATMStateData> OnBarUpdate(TradeContext<ATMStrategySettings, ATMStateData> context, TradeSignals signals)
        {
            return Sync(context).Handle(context, signals);
        }

        /// <summary>Closes the ATM strategy: its pending entry and its orders go and its position is left.</summary>
        public override TradeState<ATMStrategySettings, ATMStateData> ClosePositions(TradeContext<ATMStrategySettings, ATMStateData> context)
        {
            if (context.Data.AtmStrategyId == null || !context.Strategy.AtmStrategyClose(context.Data.AtmStrategyId))
                return this;
            return new ATMClosingState();
        }

        /// <summary>The state that matches what the ATM strategy has done since.</summary>
        protected virtual ATMState Sync(TradeContext<ATMStrategySettings, ATMStateData> context)
        {
            return this;
        }

        protected abstract TradeState<ATMStrategySettings, ATMStateData> Handle(TradeContext<ATMStrategySettings, ATMStateData> context, TradeSignals signals);

        /// <summary>
        /// Starts an ATM strategy of the settings' template that enters the direction at market.
        /// Stays in this state when no template is named or the platform refuses.
        /// </summary>
        protected TradeState<ATMStrategySettings, ATMStateData> Create(TradeContext<ATMStrategySettings, ATMStateData> context, MarketPosition direction)
        {
            string strTemplate = context.GetSettings().TemplateName;
            if (string.IsNullOrEmpty(strTemplate))
                return this;
            Strategy strategy = context.Strategy;
            string strOrderId = strategy.GetAtmStrategyUniqueId();
            string strAtmId = strategy.GetAtmStrategyUniqueId();
            if (!strategy.AtmStrategyCreate(direction == MarketPosition.Long ? OrderAction.Buy : OrderAction.Sell, OrderType.Market, 0, 0, TimeInForce.Day, strOrderId, strTemplate, strAtmId))
                return this;
            context.Data.Start(strTemplate, direction, strAtmId, strOrderId);
            return new ATMEnteringState();
        }

        protected static bool IsFlat(TradeContext<ATMStrategySettings, ATMStateData> context)
        {
            return context.Strategy.GetAtmStrategyMarketPosition(context.Data.AtmStrategyId) == MarketPosition.Flat;
        }
    }

    /// <summary>No ATM strategy in a position or entering.</summary>
    public class ATMFlatState : ATMState
    {
        protected override TradeState<ATMStrategySettings, ATMStateData> Handle(TradeContext<ATMStrategySettings, ATMStateData> context, TradeSignals signals)
        {
            return signals.Entry == MarketPosition.Flat ? this : Create(context, signals.Entry);
        }

        public override TradeState<ATMStrategySettings, ATMStateData> ClosePositions(TradeContext<ATMStrategySettings, ATMStateData> context)
        {
            return this;
        }
    }

    /// <summary>The ATM strategy's entry is working.</summary>
    public class ATMEnteringState : ATMState
    {
        protected override ATMState Sync(TradeContext<ATMStrategySettings, ATMStateData> context)
        {
            string[] status = context.Strategy.GetAtmStrategyEntryOrderStatus(context.Data.EntryOrderId);
            if (status.Length < 3)
                return this;
            if (status[2] == OrderState.Filled.ToString())
                return new ATMInPositionState().SyncInPosition(context);
            if (status[2] == OrderState.Cancelled.ToString())
                return new ATMFlatState();
            return this;
        }

        protected override TradeState<ATMStrategySettings, ATMStateData> Handle(TradeContext<ATMStrategySettings, ATMStateData> context, TradeSignals signals)
        {
            return this;
        }
    }

    /// <summary>
    /// The ATM strategy holds the position: an entry the other way closes it and starts one the
    /// other way, an exit signal closes it; its stop loss or profit target may end it.
    /// </summary>
    public class ATMInPositionState : ATMState
    {
        internal ATMState SyncInPosition(TradeContext<ATMStrategySettings, ATMStateData> context)
        {
            return IsFlat(context) ? new ATMFlatState() : (ATMState)this;
        }

        protected override ATMState Sync(TradeContext<ATMStrategySettings, ATMStateData> context)
        {
            return SyncInPosition(context);
        }

        protected override TradeState<ATMStrategySettings, ATMStateData> Handle(TradeContext<ATMStrategySettings, ATMStateData> context, TradeSignals signals)
        {
            ATMStateData data = context.Data;
            if (signals.Entry != MarketPosition.Flat && signals.Entry != data.Direction)
            {
                TradeState<ATMStrategySettings, ATMStateData> closing = ClosePositions(context);
                TradeState<ATMStrategySettings, ATMStateData> entering = Create(context, signals.Entry);
                return entering != this ? entering : closing;
            }
            if (signals.Exits(data.Direction))
                return ClosePositions(context);
            return this;
        }
    }

    /// <summary>The ATM strategy is being closed; flat once its position is.</summary>
    public class ATMClosingState : ATMState
    {
        protected override ATMState Sync(TradeContext<ATMStrategySettings, ATMStateData> context)
        {
            return IsFlat(context) ? new ATMFlatState() : (ATMState)this;
        }

        protected override TradeState<ATMStrategySettings, ATMStateData> Handle(TradeContext<ATMStrategySettings, ATMStateData> context, TradeSignals signals)
        {
            return this;
        }
    }
}
