/*
 * Shared graph-node base for this project that adds an overridable ToolTip to NodeGraphNode.
 */
namespace SolraFen.BloodHound.NodeGraph
{
	using SolraFen.NodeGraph;
	using SolraFen.NodeGraph.Xml;

	public class NodeBHNode : NodeGraphNode
	{
		// Methods
		public NodeBHNode(XmlTreeNode p_Input, NodeGraphView p_View) : base(p_Input, p_View)
		{
		}

		public NodeBHNode(int p_X, int p_Y, NodeGraphView p_View, bool p_CanBeSelected) : base(p_X, p_Y, p_View, p_CanBeSelected)
		{
		}

		// Properties
		public virtual ToolTipData ToolTip
		{
			get
			{
				// No tooltip by default; logic nodes return error details here.
				return null;
			}
		}
	}
}
