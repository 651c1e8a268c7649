using System;
using System.Collections.Generic;

namespace SolraFen.PlatformServices
{
    /// <summary>
    /// Compares timeframes by the bars series they stand for: the same kind of period (a
    /// DefaultPeriod or not), the same bar settings and instrument, and the same bars index. The
    /// calculate-on-bar-close override and the timeframe type are not compared.
    /// </summary>
    public class SolverBarsPeriodComparer : IEqualityComparer<SolverBarsPeriod>
    {
        public SolverBarsPeriodComparer()
        {
        }

        public bool Equals(SolverBarsPeriod x, SolverBarsPeriod y)
        {
            if (ReferenceEquals(x, y))
                return true;
            if (x == null || y == null)
                return false;
            return x.GetType() == y.GetType()
                && x.BarsIndex == y.BarsIndex
                && x.ID == y.ID
                && x.Value == y.Value
                && x.Value2 == y.Value2
                && x.BasePeriodType == y.BasePeriodType
                && x.BasePeriodValue == y.BasePeriodValue
                && x.ReversalType == y.ReversalType
                && x.PointAndFigurePriceType == y.PointAndFigurePriceType
                && x.MarketDataType == y.MarketDataType
                && string.Equals(x.Instrument ?? string.Empty, y.Instrument ?? string.Empty, StringComparison.OrdinalIgnoreCase);
        }

        public int GetHashCode(SolverBarsPeriod obj)
        {
            if (obj == null)
                return 0;
            unchecked
            {
                int hash = obj.GetType().GetHashCode();
                hash = hash * 31 + obj.BarsIndex;
                hash = hash * 31 + (int)obj.ID;
                hash = hash * 31 + obj.Value;
                hash = hash * 31 + obj.Value2;
                hash = hash * 31 + obj.BasePeriodValue;
                hash = hash * 31 + (int)obj.MarketDataType;
                hash = hash * 31 + StringComparer.OrdinalIgnoreCase.GetHashCode(obj.Instrument ?? string.Empty);
                return hash;
            }
        }
    }
}
