/*
 * Graph node for a LogicProgrammerNode. The default name comes from the display-name attributes of
 * the logic node's runtime type. The icon key is that type's name. Fill colours depend on which
 * programmer subtype it wraps (if-then, relational or truth table) when the node is hosted in a
 * NodeBHGraphPanel.
 */
namespace SolraFen.BloodHound.NodeGraph
{
	using NinjaTrader.Utils;
	using SolraFen.NodeGraph;
	using SolraFen.NodeGraph.Xml;
	using System.Drawing;

	public class NodeBHProgrammerNode : NodeBHLogicNode
	{
		// Fields
		private string _strDefaultNodeName;

		// Methods
		public NodeBHProgrammerNode(NodeGraphView p_View, LogicProgrammerNode node) : base(p_View, node)
		{
			this._strDefaultNodeName = string.Empty;
			this._strDefaultNodeName = node.GetType().GetDisplayNameFromAttributes();
		}

		public NodeBHProgrammerNode(XmlTreeNode p_Input, NodeGraphView p_View) : base(p_Input, p_View)
		{
			this._strDefaultNodeName = string.Empty;
			// Unlike the function node, the XML path reads the default name from this.LogicNode
			// rather than taking it as a parameter.
			this._strDefaultNodeName = this.LogicNode.GetType().GetDisplayNameFromAttributes();
		}

		// Properties
		protected override string BaseIconResourceName
		{
			get
			{
				// The runtime type name selects the icon, so each programmer subtype can have its
				// own image.
				return this.LogicProgrammerNode.GetType().Name;
			}
		}

		protected override string DefaultNodeName
		{
			get
			{
				return this._strDefaultNodeName;
			}
		}

		protected LogicProgrammerNode LogicProgrammerNode
		{
			get
			{
				return (LogicProgrammerNode) this.LogicNode;
			}
		}

		protected override SolidBrush NodeFill
		{
			get
			{
				// Without a NodeBHGraphPanel, or for a subtype not listed here, the base fill is
				// used.
				if (base.m_oView.ParentPanel is NodeBHGraphPanel)
				{
					NodeBHGraphPanel ncgPanel = (NodeBHGraphPanel) base.m_oView.ParentPanel;
					// A disabled node takes the disabled fill before any subtype check.
					if (!this.Enabled)
					{
						return ncgPanel.DisabledFill;
					}
					if (this.LogicProgrammerNode is LogicIfThenNode)
					{
						return ncgPanel.IfThenNodeFill;
					}
					if (this.LogicProgrammerNode is LogicRelationalNode)
					{
						return ncgPanel.RelationalNodeFill;
					}
					if (this.LogicProgrammerNode is LogicTruthTableNode)
					{
						return ncgPanel.TruthTableNodeFill;
					}
				}
				return base.NodeFill;
			}
		}

		public override SolidBrush NodeFillSelected
		{
			get
			{
				// Same checks as NodeFill, using the selected-state brushes for the if-then and
				// relational subtypes and the base brush otherwise.
				if (base.m_oView.ParentPanel is NodeBHGraphPanel)
				{
					NodeBHGraphPanel ncgPanel = (NodeBHGraphPanel) base.m_oView.ParentPanel;
					if (!this.Enabled)
					{
						return ncgPanel.DisabledFill;
					}
					if (this.LogicProgrammerNode is LogicIfThenNode)
					{
						return ncgPanel.IfThenNodeFillSelected;
					}
					if (this.LogicProgrammerNode is LogicRelationalNode)
					{
						return ncgPanel.RelationalNodeFillSelected;
					}
				}
				return base.NodeFillSelected;
			}
		}
	}
}
