/*
 * Event data that hands a ConfidenceSolver to handlers; the solver is set only by the constructor
 * and is skipped by XML serialization.
 */
using System;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;

namespace SolraFen.BloodHound
{
	public class SolverChangedEventArgs : EventArgs
	{
		private ConfidenceSolver solver;

        /// <summary>
        /// Leaves Solver null, since nothing else can assign it.
        /// </summary>
        public SolverChangedEventArgs()
        {
        }

        public SolverChangedEventArgs(ConfidenceSolver solver)
        {
            this.Solver = solver;
        }

        [XmlIgnore]
		public ConfidenceSolver Solver
		{
			get
			{
				return this.solver;
			}
			private set
			{
				this.solver = value;
			}
		}
	}
}
