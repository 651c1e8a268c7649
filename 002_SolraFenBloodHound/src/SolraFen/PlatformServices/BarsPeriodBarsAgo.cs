using System;
using System.Collections.Generic;

namespace SolraFen.PlatformServices
{
    /// <summary>
    /// Where one bar of the chart's series lies on each bars series: for each requested
    /// timeframe, how many bars ago on its own series the bar is and which bars index the series
    /// has, and the bars ago on the chart's own series.
    /// </summary>
    public class BarsPeriodBarsAgo
    {
        private readonly Dictionary<SolverBarsPeriod, int> _dicBarsAgo;
        private readonly Dictionary<SolverBarsPeriod, int> _dicBarsIndex;
        private readonly int _iMainBarsAgo;

        /// <summary>
        /// The dictionaries are copied, so later changes to them do not change this object.
        /// </summary>
        public BarsPeriodBarsAgo(Dictionary<SolverBarsPeriod, int> barsAgoByPeriod, Dictionary<SolverBarsPeriod, int> barsIndexByPeriod, int iMainBarsAgo)
        {
            var comparer = new SolverBarsPeriodComparer();
            _dicBarsAgo = barsAgoByPeriod != null
                ? new Dictionary<SolverBarsPeriod, int>(barsAgoByPeriod, comparer)
                : new Dictionary<SolverBarsPeriod, int>(comparer);
            _dicBarsIndex = barsIndexByPeriod != null
                ? new Dictionary<SolverBarsPeriod, int>(barsIndexByPeriod, comparer)
                : new Dictionary<SolverBarsPeriod, int>(comparer);
            _iMainBarsAgo = iMainBarsAgo;
        }

        /// <summary>
        /// Bars ago on the chart's own series (bars index 0).
        /// </summary>
        public int MainBarsAgo
        {
            get { return _iMainBarsAgo; }
        }

        /// <summary>
        /// Bars ago on the series of the timeframe; MainBarsAgo for the chart's default
        /// timeframe. Throws for a timeframe that was not requested.
        /// </summary>
        public int GetBarsAgo(SolverBarsPeriod period)
        {
            if (period is DefaultPeriod)
                return _iMainBarsAgo;
            int iBarsAgo;
            if (period == null || !_dicBarsAgo.TryGetValue(period, out iBarsAgo))
                throw new ArgumentException(string.Format("The timeframe {0} was not requested.", period));
            return iBarsAgo;
        }

        /// <summary>
        /// The bars index of the series of the timeframe; 0 for the chart's default timeframe.
        /// Throws for a timeframe that was not requested.
        /// </summary>
        public int GetBarsIndex(SolverBarsPeriod period)
        {
            if (period is DefaultPeriod)
                return 0;
            int iBarsIndex;
            if (period == null || !_dicBarsIndex.TryGetValue(period, out iBarsIndex))
                throw new ArgumentException(string.Format("The timeframe {0} was not requested.", period));
            return iBarsIndex;
        }
    }
}
