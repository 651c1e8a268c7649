/*
 * Graph node that draws a logic function node, using its own name, fill colours and icon. When it
 * is built from a live LogicFunctionNode, the default name comes from the display-name attributes
 * on that node's type. When it is loaded from XML, the caller supplies the default name. Fill
 * colours come from the hosting NodeBHGraphPanel when there is one; otherwise the base colours are
 * used.
 */
namespace SolraFen.BloodHound.NodeGraph
{
	using NinjaTrader.Utils;
	using SolraFen.NodeGraph;
	using SolraFen.NodeGraph.Xml;
	using System.Drawing;

	public class NodeBHFunctionNode : NodeBHLogicNode
	{
		// Fields
		private string _strDefaultNodeName;

		// Methods
		public NodeBHFunctionNode(NodeGraphView p_View, LogicFunctionNode node) : base(p_View, node)
		{
			this._strDefaultNodeName = string.Empty;
			// Display name read from the node type's attributes; the base class falls back to it
			// when the logic node has no name of its own.
			this._strDefaultNodeName = node.GetType().GetDisplayNameFromAttributes();
		}

		public NodeBHFunctionNode(XmlTreeNode p_Input, NodeGraphView p_View, string defaultName) : base(p_Input, p_View)
		{
			this._strDefaultNodeName = string.Empty;
			this._strDefaultNodeName = defaultName;
		}

        protected override string DefaultNodeName
        {
            get
            {
                return this._strDefaultNodeName;
            }
        }

        protected LogicFunctionNode LogicFunctionNode
        {
            get
            {
                // Casts the stored LogicNode; valid because the live constructor only accepts a
                // LogicFunctionNode.
                return ((LogicFunctionNode) this.LogicNode);
            }
        }

        protected override SolidBrush NodeFill
        {
            get
            {
                // Only a NodeBHGraphPanel defines the function-node brushes, so any other panel
                // keeps the base fill.
                if (!(base.m_oView.ParentPanel is NodeBHGraphPanel))
                {
                    return base.NodeFill;
                }
                NodeBHGraphPanel ncgPanel = (NodeBHGraphPanel)base.m_oView.ParentPanel;
                // A disabled node uses the panel's disabled fill in both the normal and selected
                // states.
                if (!this.Enabled)
                {
                    return ncgPanel.DisabledFill;
                }
                return ncgPanel.FunctionNodeFill;
            }
        }

        public override SolidBrush NodeFillSelected
        {
            get
            {
                if (!(this.m_oView.ParentPanel is NodeBHGraphPanel))
                {
                    return base.NodeFillSelected;
                }
                NodeBHGraphPanel ncgPanel = (NodeBHGraphPanel)base.m_oView.ParentPanel;
                if (!this.Enabled)
                {
                    return ncgPanel.DisabledFill;
                }
                return ncgPanel.FunctionNodeFillSelected;
            }
        }

        protected override string BaseIconResourceName
        {
            get
            {
                // The runtime type name, for example of a subclass, is the icon key that GetIcon
                // looks up in the resources.
                string s = this.LogicFunctionNode.GetType().Name;
				return s;
            }
        }
    }
}
