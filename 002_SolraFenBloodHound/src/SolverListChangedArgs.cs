/*
 * Event data carrying the ConfidenceSolver that was added, removed or changed.
 */
namespace SolraFen.BloodHound
{
	using System;

	public class SolverListChangedArgs : EventArgs
	{
		// Fields
		public ConfidenceSolver Solver;

		// Methods
		public SolverListChangedArgs(ConfidenceSolver solver)
		{
			this.Solver = solver;
		}
	}
}
