/*
 * Integrity issue for a logic node whose LogicTemplate property does not point to the template
 * that holds it. Repair restores that link.
 */
using System.Windows.Forms;

namespace SolraFen.BloodHound
{
    public class IntegrityMissingTemplateLink : IIntegrityIssue
	{
        private LogicNode _Node;
        private readonly LogicTemplate _logicTemplate;
		public IntegrityMissingTemplateLink(LogicNode node, LogicTemplate template)
		{
            this._logicTemplate = template;
			Node = node;
		}

		#region IIntegrityIssue Members

		public bool IsRepairable(bool bSilent)
		{
			return true;
		}

		/// <summary>
		/// Assigns the template captured at construction; the template passed to this method is not
		/// used.
		/// </summary>
		public bool Repair(IWin32Window target, bool bSilent, BloodHoundTemplate template)
		{
			Node.LogicTemplate = _logicTemplate;
			return true;
		}

		public string Message
		{
			get 
			{
                // Uses the node's ID and the template's Name, so both must be non-null.
                return string.Format("Child node {0} did not reference owning logic template {1}",
                    Node.ID, _logicTemplate.Name);
			}
		}

		#endregion

        public LogicNode Node
        {
            get { return _Node; }
            set { _Node = value; }
        }
	}
}
