using System;
using System.Collections.Generic;
using SolraFen.Utils;

namespace SolraFen.PlatformServices
{
    /// <summary>
    /// The timeframes of a template, in bars index order; it is written to template files as a
    /// list of SolverBarsPeriod elements, a DefaultPeriod marked by its xsi:type.
    /// </summary>
    [Serializable]
    public class SolverBarsPeriodList : SerializableList<SolverBarsPeriod>
    {
        public SolverBarsPeriodList()
            : base()
        {
        }

        public SolverBarsPeriodList(IEnumerable<SolverBarsPeriod> periods)
            : base(periods)
        {
        }

        /// <summary>
        /// The item types the list holds: SolverBarsPeriod and DefaultPeriod. Assigning a value
        /// has no effect.
        /// </summary>
        public override Type[] ValueTypes
        {
            get { return new Type[] { typeof(SolverBarsPeriod), typeof(DefaultPeriod) }; }
            set { }
        }
    }
}
