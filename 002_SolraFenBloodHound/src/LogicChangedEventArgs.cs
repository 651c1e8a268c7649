/*
 * Event data naming a logic template and the logic nodes affected by a change to it.
 */
namespace SolraFen.BloodHound
{
	using System;
	using System.Collections.Generic;

	public class LogicChangedEventArgs : EventArgs
	{
		// Methods
		public LogicChangedEventArgs(LogicTemplate logicTemplate)
		{
			this.LogicTemplate = logicTemplate;
			this.LogicNodesChanged = new List<LogicNode>();
		}

		/// <summary>
		/// A null node gives an empty list, so handlers can always iterate LogicNodesChanged
		/// without a null check.
		/// </summary>
		public LogicChangedEventArgs(LogicTemplate Logictemplate, LogicNode node)
		{
			this.LogicTemplate = Logictemplate;
			this.LogicNodesChanged = new List<LogicNode>();
			if (node != null)
			{
				this.LogicNodesChanged.Add(node);
			}
		}

		public LogicChangedEventArgs(LogicTemplate logicTemplate, List<LogicNode> logicNodesChanged)
		{
			this.LogicTemplate = logicTemplate;
			// Keeps the caller's list reference, so later changes the caller makes to that list
			// are visible to handlers.
			this.LogicNodesChanged = logicNodesChanged;
		}

		// Properties
		public List<LogicNode> LogicNodesChanged { get; set; }

		public LogicTemplate LogicTemplate { get; set; }
	}
}
