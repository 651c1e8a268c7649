/*
 * Declares a two-value enum for choosing default or ATM management.
 */
namespace NinjaTrader.Strategy
{
    public enum ERavenManagementType
    {
        Default,
        ATM
    }
}
