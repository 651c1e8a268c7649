/*
 * Integrity issue raised when the same logic node appears more than once in a logic template. It
 * keeps the template and both node references, cannot be repaired, and names the duplicate's ID in
 * its message.
 */
using System.Windows.Forms;

namespace SolraFen.BloodHound
{
	class IntegrityLogicNodeMultipleInstances : IIntegrityIssue
	{
		readonly LogicNode _DupNode;
		readonly LogicNode _OrigNode;
		readonly LogicTemplate _LogicTemplate;

		public IntegrityLogicNodeMultipleInstances(LogicTemplate template, LogicNode orig, LogicNode dup)
		{
			this._LogicTemplate = template;
			this._DupNode = dup;
			this._OrigNode = orig;
		}

		#region IIntegrityIssue Members

		/// <summary>
		/// Always false, so callers must leave this issue for manual correction.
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
				return string.Format("LogicNode[{0}] has multiple instances", _DupNode.ID);
			}
		}

		#endregion
	}
}
