using NinjaTrader.Cbi;

namespace NinjaTrader.Strategy.StateTradeManager.ManagedStates
{
    /// <summary>
    /// A state of a managed trade. The position is the strategy's own.
    /// </summary>
    public abstract class ManagedState : TradeState<ManagedStrategySettings, ManagedStateData>
    {
        public override MarketPosition GetCurrentPos(TradeContext<ManagedStrategySettings, ManagedStateData> context)
        {
            return context.Strategy.Position.MarketPosition;
        }

        /// <summary>
        /// Enters at market under the settings' signal name for the direction, with the settings'
        /// stop loss (or trailing stop) and profit target set for that signal first, so that the
        /// platform places them when the entry fills. The platform closes a position in the other
        /// direction first. Stays in this state when the platform refuses the entry.
        /// </summary>
        protected TradeState<ManagedStrategySettings, ManagedStateData> Enter(TradeContext<ManagedStrategySettings, ManagedStateData> context, MarketPosition direction)
        {
            ManagedStrategySettings settings = context.GetSettings();
            ManagedStateData data = context.Data;
            Strategy strategy = context.Strategy;
            string strName = direction == MarketPosition.Long ? settings.LongEntryName : settings.ShortEntryName;
            CalculationMode mode;
            if (settings.StopLoss > 0)
            {
                double dStop = data.ToPlatform(settings.StopLoss, settings, context, out mode);
                if (settings.TrailStopLoss)
                    strategy.SetTrailStop(strName, mode, dStop, false);
                else
                    strategy.SetStopLoss(strName, mode, dStop, false);
            }
            if (settings.ProfitTarget > 0)
            {
                double dTarget = data.ToPlatform(settings.ProfitTarget, settings, context, out mode);
                strategy.SetProfitTarget(strName, mode, dTarget);
            }

            IOrder order = direction == MarketPosition.Long ? strategy.EnterLong(strName) : strategy.EnterShort(strName);
            if (order == null)
                return this;
            data.Start(settings, direction, strName, order);
            return new ManagedEnteringState();
        }
    }

    /// <summary>No position and no entry working.</summary>
    public class ManagedFlatState : ManagedState
    {
        public override TradeState<ManagedStrategySettings, ManagedStateData> OnBarUpdate(TradeContext<ManagedStrategySettings, ManagedStateData> context, TradeSignals signals)
        {
            return signals.Entry == MarketPosition.Flat ? this : Enter(context, signals.Entry);
        }
    }

    /// <summary>An entry is working; the position is the trade's once it fills.</summary>
    public class ManagedEnteringState : ManagedState
    {
        public override TradeState<ManagedStrategySettings, ManagedStateData> OnExecution(TradeContext<ManagedStrategySettings, ManagedStateData> context, IExecution execution)
        {
            if (execution.Order != context.Data.EntryOrder)
                return this;
            context.Data.EntryPrice = execution.Price;
            return new ManagedInPositionState();
        }

        public override TradeState<ManagedStrategySettings, ManagedStateData> OnOrderUpdate(TradeContext<ManagedStrategySettings, ManagedStateData> context, IOrder order)
        {
            return order == context.Data.EntryOrder && order.OrderState == OrderState.Cancelled ? new ManagedFlatState() : (TradeState<ManagedStrategySettings, ManagedStateData>)this;
        }

        public override TradeState<ManagedStrategySettings, ManagedStateData> ClosePositions(TradeContext<ManagedStrategySettings, ManagedStateData> context)
        {
            context.Strategy.CancelOrder(context.Data.EntryOrder);
            return new ManagedFlatState();
        }
    }

    /// <summary>
    /// In the trade's position: an entry the other way reverses it, an exit signal leaves it,
    /// and a fixed stop loss moves to break-even when the settings say so.
    /// </summary>
    public class ManagedInPositionState : ManagedState
    {
        public override TradeState<ManagedStrategySettings, ManagedStateData> OnBarUpdate(TradeContext<ManagedStrategySettings, ManagedStateData> context, TradeSignals signals)
        {
            ManagedStateData data = context.Data;
            if (signals.Entry != MarketPosition.Flat && signals.Entry != data.Direction)
                return Enter(context, signals.Entry);
            if (signals.Exits(data.Direction))
                return ClosePositions(context);
            MoveToBreakEven(context);
            return this;
        }

        public override TradeState<ManagedStrategySettings, ManagedStateData> OnPositionUpdate(TradeContext<ManagedStrategySettings, ManagedStateData> context, IPosition position)
        {
            return position.MarketPosition == MarketPosition.Flat ? new ManagedFlatState() : (TradeState<ManagedStrategySettings, ManagedStateData>)this;
        }

        public override TradeState<ManagedStrategySettings, ManagedStateData> ClosePositions(TradeContext<ManagedStrategySettings, ManagedStateData> context)
        {
            ManagedStateData data = context.Data;
            IOrder exit = data.Direction == MarketPosition.Long ? context.Strategy.ExitLong(data.EntryName) : context.Strategy.ExitShort(data.EntryName);
            return exit != null ? new ManagedExitingState() : (TradeState<ManagedStrategySettings, ManagedStateData>)this;
        }

        private static void MoveToBreakEven(TradeContext<ManagedStrategySettings, ManagedStateData> context)
        {
            ManagedStateData data = context.Data;
            ManagedStrategySettings settings = data.Settings;
            if (!settings.BreakEven || data.BreakEvenDone || settings.StopLoss <= 0 || settings.TrailStopLoss)
                return;
            double dTick = data.TickSize(context);
            bool bLong = data.Direction == MarketPosition.Long;
            double dGone = bLong ? context.Strategy.Highs[0][0] - data.EntryPrice : data.EntryPrice - context.Strategy.Lows[0][0];
            if (dGone < settings.BreakEvenTriggerTicks * dTick)
                return;
            context.Strategy.SetStopLoss(data.EntryName, CalculationMode.Price, data.EntryPrice + (bLong ? 1 : -1) * settings.BreakEvenPlusTicks * dTick, false);
            data.BreakEvenDone = true;
        }
    }

    /// <summary>An exit is working; flat once it fills.</summary>
    public class ManagedExitingState : ManagedState
    {
        public override TradeState<ManagedStrategySettings, ManagedStateData> OnPositionUpdate(TradeContext<ManagedStrategySettings, ManagedStateData> context, IPosition position)
        {
            return position.MarketPosition == MarketPosition.Flat ? new ManagedFlatState() : (TradeState<ManagedStrategySettings, ManagedStateData>)this;
        }
    }
}
