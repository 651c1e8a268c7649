namespace NinjaTrader.Strategy.StateTradeManager
{
    /// <summary>
    /// Gives a trade manager its settings; they are read again for each new trade, so changed
    /// settings apply from the next entry.
    /// </summary>
    public interface IRetrieveSettings<T>
    {
        T GetSettings();
    }
}
