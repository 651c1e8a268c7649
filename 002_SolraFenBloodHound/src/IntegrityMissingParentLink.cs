/*
 * Integrity issue for a child node whose parent list lacks the node that lists it as a child.
 * Repair adds the missing back-reference. Node and Subnode are public and settable, and Repair and
 * Message read their current values.
 */
using System.Windows.Forms;

namespace SolraFen.BloodHound
{
    public class IntegrityMissingParentLink : IIntegrityIssue
	{
        private LogicNode _Node;
        private LogicNode _Subnode;
        public IntegrityMissingParentLink(LogicNode node, LogicNode subnode)
		{
			Node = node;
			Subnode = subnode;
		}

		#region IIntegrityIssue Members

		public bool IsRepairable(bool bSilent)
		{
			return true;
		}

		/// <summary>
		/// Adds Node to Subnode's parent list; the template and window arguments are not used.
		/// </summary>
		public bool Repair(IWin32Window target, bool bSilent, BloodHoundTemplate template)
		{
			Subnode.ParentNodes.Add(Node);
			return true;
		}

		public string Message
		{
			get 
			{
				// Reads Name and ID from both nodes, so neither may be null when the message is
				// built.
				return string.Format("Child node {0} ({1}) does not properly have parent node set to {2} ({3})",
					Subnode.Name, Subnode.ID, Node.Name, Node.ID);
			}
		}

		#endregion

        public LogicNode Node
        {
            get { return _Node; }
            set { _Node = value; }
        }
        public LogicNode Subnode
        {
            get { return _Subnode; }
            set { _Subnode = value; }
        }
	}
}
