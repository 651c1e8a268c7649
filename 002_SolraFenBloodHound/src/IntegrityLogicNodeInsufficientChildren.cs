/*
 * Integrity issue for a logic node that has fewer child entries than its NumberFixedChildren.
 * Repair pads the child list with null slots until it reaches that count. The message
 * distinguishes a missing child list from one that is too short.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace SolraFen.BloodHound
{
	class IntegrityLogicNodeInsufficientChildren : IIntegrityIssue
	{
		readonly LogicNode _Node;
		public IntegrityLogicNodeInsufficientChildren(LogicNode node)
		{
			_Node = node;
		}

		#region IIntegrityIssue Members

		public bool IsRepairable(bool bSilent)
		{
			return true;
		}

		/// <summary>
		/// Pads with nulls: a node with 1 child and 3 fixed children gets 2 null slots added. A
		/// node that already has enough children is left unchanged. With a null list nothing is
		/// added and the result is false.
		/// </summary>
		public bool Repair(IWin32Window target, bool bSilent, BloodHoundTemplate template)
		{
			if (this._Node.ChildNodes != null)
			{
				for (int i = this._Node.ChildNodes.Count; i < _Node.NumberFixedChildren; i++)
				{
					_Node.ChildNodes.Add(null);
				}
			}
            return (_Node.ChildNodes != null && _Node.ChildNodes.Count >= _Node.NumberFixedChildren);	
		}

		public string Message
		{
			get 
			{
				if (_Node.ChildNodes == null)
					return string.Format("LogicNode[{0}] has null child list, instead of {1} fixed children",
						_Node.ID, _Node.NumberFixedChildren);
				return string.Format("LogicNode[{0}] should have at least {1} inputs, but only had {2} input(s)",
					_Node.ID, _Node.NumberFixedChildren, _Node.ChildNodes.Count);
			}
		}

		#endregion

	}
}
