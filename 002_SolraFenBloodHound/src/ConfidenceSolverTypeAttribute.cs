namespace SolraFen.BloodHound
{
	using System;

	/// <summary>
	/// Attribute for flagging a class as a confidence solver.
	/// </summary>
	public class ConfidenceSolverTypeAttribute : Attribute
	{
		/// <summary>
		/// Initializes a new <see cref="ConfidenceSolverTypeAttribute"/> with the given solver type.
		/// </summary>
		/// <param name="solverType">The solver type associated with this confidence solver.</param>
		public ConfidenceSolverTypeAttribute(EConfidenceSolvers solverType)
		{
			_SolverType = solverType;
		}

		public EConfidenceSolvers SolverType
		{
			get { return (_SolverType); }
			set { _SolverType = value; }
		}

		private EConfidenceSolvers _SolverType;
	}
}
