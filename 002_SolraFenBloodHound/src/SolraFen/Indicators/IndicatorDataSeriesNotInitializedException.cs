using System;
using NinjaTrader.Indicator;

namespace SolraFen.Indicators
{
    /// <summary>
    /// Thrown when a series of an indicator is read before the indicator has calculated any bar.
    /// Indicator is the indicator to update before reading again.
    /// </summary>
    public class IndicatorDataSeriesNotInitializedException : Exception
    {
        private readonly IndicatorBase _indicator;

        public IndicatorDataSeriesNotInitializedException(IndicatorBase indicator)
            : this(indicator, string.Format("The data series of indicator {0} hold no bar yet.", indicator == null ? "(none)" : indicator.GetType().Name))
        {
        }

        public IndicatorDataSeriesNotInitializedException(IndicatorBase indicator, string message)
            : base(message)
        {
            _indicator = indicator;
        }

        /// <summary>
        /// The indicator whose series is not ready.
        /// </summary>
        public IndicatorBase Indicator
        {
            get { return _indicator; }
        }
    }
}
