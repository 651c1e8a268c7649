using System;

namespace SolraFen.PlatformServices
{
    /// <summary>
    /// The chart's own bars series (bars index 0), which every template has as its first
    /// timeframe. Its period is whatever the chart shows, so only its calculate-on-bar-close
    /// override is used.
    /// </summary>
    [Serializable]
    public class DefaultPeriod : SolverBarsPeriod
    {
        public DefaultPeriod()
        {
            BarsIndex = 0;
        }

        public override string ToString()
        {
            return "Chart (default)";
        }
    }
}
