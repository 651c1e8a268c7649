/*
 * Integrity issue reporting a confidence solver whose ID is shared with another solver. It offers
 * no automatic repair and reports the duplicated ID in its message.
 */
using System.Windows.Forms;

namespace SolraFen.BloodHound
{
	class IntegrityDuplicateSolverID : IIntegrityIssue
	{
		private string _strRepairedMessage = "";
		private bool _bRepaired = false;
		private readonly ConfidenceSolver _DuplicateSolver;
		public IntegrityDuplicateSolverID(ConfidenceSolver duppedSolver)
		{
			this._DuplicateSolver = duppedSolver;
		}

		#region IIntegrityIssue Members

		/// <summary>
		/// Both the check and the repair answer false whatever the arguments, so this issue is only
		/// reported to the user.
		/// </summary>
		public bool IsRepairable(bool bSilent)
		{
			return false;
		}

		public bool Repair(IWin32Window target, bool bSilent, BloodHoundTemplate template)
		{
			return false;
		}

		public string Message
		{
			get 
			{
				if (_bRepaired)
					return _strRepairedMessage;
				// Reads the ID from the solver given at construction, so that solver must not be
				// null.
				return "Duplicate Solver(s) with ID: " + _DuplicateSolver.ID;
			}
		}

		#endregion
	}
}
