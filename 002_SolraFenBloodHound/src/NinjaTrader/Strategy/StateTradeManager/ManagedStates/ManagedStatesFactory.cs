namespace NinjaTrader.Strategy.StateTradeManager.ManagedStates
{
    /// <summary>
    /// The states of trades that the strategy manages with its own orders, starting flat.
    /// </summary>
    public class ManagedStatesFactory : ITradeStatesFactory<ManagedStrategySettings, ManagedStateData>
    {
        public ManagedStateData CreateStateData(TradeContext<ManagedStrategySettings, ManagedStateData> context)
        {
            return new ManagedStateData();
        }

        public TradeState<ManagedStrategySettings, ManagedStateData> CreateInitialState(TradeContext<ManagedStrategySettings, ManagedStateData> context)
        {
            return new ManagedFlatState();
        }
    }
}
