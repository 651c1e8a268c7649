// Stand-in for the trading platform's strategy base (not the platform itself): a script like an
// indicator, whose added indicators are brought up to date before each of its primary bars, and
// whose orders (StrategyBase.Orders.cs, StrategyBase.Atm.cs) are filled from the primary bars.
using System.Collections.Generic;
using NinjaTrader.Cbi;
using NinjaTrader.Data;
using NinjaTrader.Indicator;

namespace NinjaTrader.Strategy
{
    public partial class StrategyBase : IndicatorBase
    {
        private readonly List<IndicatorBase> indicators = new List<IndicatorBase>();
        private int started;

        /// <summary>
        /// Runs the indicator on the strategy's primary bars. It is set up before the strategy's
        /// next bar (the first when added in Initialize), after the code that added it has set it
        /// up. Adding an indicator again does nothing.
        /// </summary>
        protected void Add(IndicatorBase indicator)
        {
            if (indicators.Contains(indicator))
                return;
            indicator.Strategy = this;
            indicators.Add(indicator);
        }

        protected virtual void OnExecution(IExecution execution)
        {
        }

        protected virtual void OnOrderUpdate(IOrder order)
        {
        }

        protected virtual void OnPositionUpdate(IPosition position)
        {
        }

        /// <summary>
        /// Before each primary bar: sets up the indicators added since, fills the working orders
        /// that the bar reaches and brings the indicators up to date.
        /// </summary>
        internal override void OnBarUpdate(int barsInProgress)
        {
            for (; started < indicators.Count; started++)
            {
                indicators[started].ChartControl = ChartControl;
                indicators[started].SetUp(Bars);
            }
            if (barsInProgress == 0)
            {
                FillOrders(Bars.GetBarData(CurrentBar));
                foreach (IndicatorBase indicator in indicators)
                    indicator.Update();
            }
            base.OnBarUpdate(barsInProgress);
        }
    }

    public class Strategy : StrategyBase
    {
    }
}
