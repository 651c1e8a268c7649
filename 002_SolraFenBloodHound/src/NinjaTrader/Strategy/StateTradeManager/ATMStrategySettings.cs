namespace NinjaTrader.Strategy.StateTradeManager
{
    /// <summary>
    /// The settings of trades managed by the platform's ATM strategies: the template each entry
    /// starts.
    /// </summary>
    public class ATMStrategySettings
    {
        public ATMStrategySettings(string strTemplateName)
        {
            TemplateName = strTemplateName ?? string.Empty;
        }

        /// <summary>The name of the platform's ATM strategy template; empty for none.</summary>
        public string TemplateName { get; private set; }
    }
}
