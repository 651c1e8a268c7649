// Stand-in for the trading platform's strategy base (not the platform itself): a script like an
// indicator, whose added indicators are brought up to date before each of its primary bars.
using System.Collections.Generic;
using NinjaTrader.Cbi;
using NinjaTrader.Data;
using NinjaTrader.Indicator;

namespace NinjaTrader.Strategy
{
    public class StrategyBase : IndicatorBase
    {
        private readonly List<IndicatorBase> indicators = new List<IndicatorBase>();
        private int started;

        /// <summary>
        /// Runs the indicator on the strategy's primary bars. It is set up when the strategy's bars
        /// start, after the strategy has set it up in Initialize.
        /// </summary>
        protected void Add(IndicatorBase indicator)
        {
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

        internal override void OnBarUpdate(int barsInProgress)
        {
            for (; started < indicators.Count; started++)
            {
                indicators[started].ChartControl = ChartControl;
                indicators[started].SetUp(Bars);
            }
            if (barsInProgress == 0)
                foreach (IndicatorBase indicator in indicators)
                    indicator.Update();
            base.OnBarUpdate(barsInProgress);
        }
    }

    public class Strategy : StrategyBase
    {
    }
}
