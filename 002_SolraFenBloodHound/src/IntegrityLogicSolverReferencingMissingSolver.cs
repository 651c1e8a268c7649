/*
 * Integrity issue for a solver value node whose solver ID matches no existing confidence solver.
 * Repair detaches the node from every parent that lists it among its children. Afterwards the
 * message changes to point the user at the logic template for review.
 */
using System.Windows.Forms;

namespace SolraFen.BloodHound
{
	class IntegrityLogicSolverReferencingMissingSolver : IIntegrityIssue
	{
		readonly LogicSolverValueNode _SolverValueNode;
		readonly LogicTemplate _LogicTemplate;
		string _strMessage;
		public IntegrityLogicSolverReferencingMissingSolver(LogicTemplate LogicTemplate, LogicSolverValueNode solverValueNode)
		{
			this._SolverValueNode = solverValueNode;
			this._LogicTemplate = LogicTemplate;
		}

		#region IIntegrityIssue Members

		/// <summary>
		/// Repair walks the node's parents, so it is offered only when at least one parent is
		/// recorded.
		/// </summary>
		public bool IsRepairable(bool bSilent)
		{
			return _SolverValueNode.ParentNodes != null && _SolverValueNode.ParentNodes.Count > 0;
		}

		public bool Repair(IWin32Window target, bool bSilent, BloodHoundTemplate template)
		{
			// The lock on the template serialises this rewrite with other code that locks the same
			// template.
			lock (template)
			{
				foreach (LogicNode parent in _SolverValueNode.ParentNodes)
				{
					// A parent without a child list stops the repair at once; changes already made
					// to earlier parents remain.
					if (parent.ChildNodes == null)
					{
						_strMessage = string.Format("Parent {0} did not have ChildNodes", parent.ID);
						return false;
					}
					for (int i = 0; i < parent.ChildNodes.Count; i++)
					{
						// Fixed input slots are set to null so later inputs keep their positions.
						// Extra slots are removed instead, and i is stepped back so the item that
						// shifts into slot i is checked too. For example, with 2 fixed children
						// and the node at indices 1 and 3, index 1 becomes null and index 3 is
						// removed.
						if (i < parent.NumberFixedChildren)
						{
							if (parent.ChildNodes[i] == _SolverValueNode)
							{
								parent.ChildNodes[i] = null;
							}
						}
						else
						{
							if (parent.ChildNodes[i] == _SolverValueNode)
							{
								parent.ChildNodes.RemoveAt(i);
								i--;
							}
						}
					}
				}
			}
			_strMessage = "Please check your examine the logic template: " + _LogicTemplate.Name;
			return true;
		}

		public string Message
		{
			get 
			{
				// Until Repair has set a message, this reports the node itself, formatted through
				// its ToString, together with the missing solver ID.
				if (string.IsNullOrEmpty(_strMessage))
					return string.Format("LogicNode[{0}] is referencing a ConfidenceSolver that doesn't exist: [{1}]", _SolverValueNode, _SolverValueNode.SolverID);
				return _strMessage;
			}
		}

		#endregion
	}
}
