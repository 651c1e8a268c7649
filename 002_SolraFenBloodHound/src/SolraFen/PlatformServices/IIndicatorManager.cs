using System;
using NinjaTrader.Data;
using NinjaTrader.Indicator;

namespace SolraFen.PlatformServices
{
    /// <summary>
    /// Keeps the indicators that solvers create, each filed under the ID of the solver (the owner)
    /// that uses it, so they can be reused bar after bar and dropped together when the owner's
    /// settings change.
    /// </summary>
    public interface IIndicatorManager
    {
        /// <summary>
        /// Returns the indicator filed for the owner under the key on these bars. When there is
        /// none, create makes one, which is set up to run on the bars and filed; when create is
        /// null, null is returned instead.
        /// </summary>
        T GetIndicator<T>(int ownerId, string key, Bars bars, Func<T> create) where T : IndicatorBase;

        /// <summary>
        /// Drops every indicator filed for the owner; the next request creates them again.
        /// </summary>
        void RemoveIndicatorsAssociatedWith(int ownerId);
    }
}
