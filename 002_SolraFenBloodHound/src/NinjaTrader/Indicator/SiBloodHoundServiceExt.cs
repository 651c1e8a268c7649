using System.Collections.Generic;
using System.Runtime.CompilerServices;
using NinjaTrader.Strategy;
using SolraFen.BloodHound;

namespace NinjaTrader.Indicator
{
    /// <summary>
    /// Makes SiBloodHound for a strategy, as the platform's generated indicator methods do: the
    /// indicator runs on the strategy's primary bars and the platform brings it up to date before
    /// each of the strategy's bars.
    /// </summary>
    public static class SiBloodHoundServiceExt
    {
        private static readonly ConditionalWeakTable<ServicedStrategy, List<KeyValuePair<object[], SiBloodHound>>> _cache =
            new ConditionalWeakTable<ServicedStrategy, List<KeyValuePair<object[], SiBloodHound>>>();

        /// <summary>
        /// The indicator with these settings and template (the same template object) for the
        /// strategy. With bCache the indicator made before for the same strategy and arguments is
        /// returned, so that reading the method again and again costs nothing and every read sees
        /// the same indicator; without, a new one is made every time.
        /// A new indicator is handed to the platform (the strategy's Add) but not set up here: the
        /// platform sets it up before the strategy's next bar (the first when made in
        /// Initialize), so what the caller sets on it first, such as EvaluateAllLogicTemplates,
        /// is in place when its Initialize runs.
        /// </summary>
        public static SiBloodHound SiBloodHound(this ServicedStrategy strategy, double dConfidenceCompareRatio, bool bConfidenceUseCompare, double dLongThreshold,
                                                double dShortThreshold, bool bShowRacingStripes, BloodHoundTemplate template, bool bCache)
        {
            object[] key = { dConfidenceCompareRatio, bConfidenceUseCompare, dLongThreshold, dShortThreshold, bShowRacingStripes, template };
            List<KeyValuePair<object[], SiBloodHound>> lstMade = _cache.GetOrCreateValue(strategy);
            lock (lstMade)
            {
                if (bCache)
                    foreach (KeyValuePair<object[], SiBloodHound> made in lstMade)
                        if (SameArguments(made.Key, key))
                            return made.Value;

                var indicator = new SiBloodHound
                {
                    ConfidenceCompareRatio = dConfidenceCompareRatio,
                    ConfidenceUseCompare = bConfidenceUseCompare,
                    LongThreshold = dLongThreshold,
                    ShortThreshold = dShortThreshold,
                    ShowRacingStripes = bShowRacingStripes,
                    Template = template
                };
                strategy.AddIndicator(indicator);
                if (bCache)
                    lstMade.Add(new KeyValuePair<object[], SiBloodHound>(key, indicator));
                return indicator;
            }
        }

        /// <summary>
        /// The values equal and the template the same object.
        /// </summary>
        private static bool SameArguments(object[] a, object[] b)
        {
            for (int i = 0; i < a.Length; i++)
                if (a[i] is BloodHoundTemplate ? !ReferenceEquals(a[i], b[i]) : !Equals(a[i], b[i]))
                    return false;
            return true;
        }
    }
}
