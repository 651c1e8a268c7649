/*
 * Graph node for a LogicOperationNode. Its icon, default name and fill colours follow the node's
 * ELogicOperationType: Additive, Ratio, And, Or or XOr. Changing the operation type through
 * LogicOperationType invalidates the node, so the name, colour and icon are redrawn. It also opts
 * into removing any variable input that loses its link, instead of only the last linked one.
 */
namespace SolraFen.BloodHound.NodeGraph
{
	using SolraFen.NodeGraph;
	using System.Drawing;

	public class NodeBHOperationalNode : NodeBHLogicNode
	{
		// Methods
		public NodeBHOperationalNode(NodeGraphView p_View, LogicOperationNode node) : base(p_View, node)
		{
		}

        protected override string BaseIconResourceName
        {
            get
            {
                // Each known operation maps to a resource key for GetIcon. Any other value gives
                // null.
                switch (this.LogicOperationType)
                {
                    case ELogicOperationType.Additive:
                        return "Add";

                    case ELogicOperationType.Ratio:
                        return "RatioPie";

                    case ELogicOperationType.And:
                        return "And";

                    case ELogicOperationType.Or:
                        return "Or";

                    case ELogicOperationType.XOr:
                        return "XOr";
                }
                return null;
            }
        }

        protected override string DefaultNodeName
        {
            get
            {
                // The enum member name doubles as the label when the node has no custom name.
                return LogicOperationType.ToString();
            }
        }

        protected LogicOperationNode LogicOperationNode
        {
            get
            {
                // Valid because the only constructor accepts a LogicOperationNode.
                return ((LogicOperationNode) this.LogicNode);
            }
            set
            {
                this.LogicNode = value;
            }
        }

        public ELogicOperationType LogicOperationType
        {
            get
            {
                return this.LogicOperationNode.LogicOperationType;
            }
            set
            {
                this.LogicOperationNode.LogicOperationType = value;
                this.Invalidate();
            }
        }

        protected override SolidBrush NodeFill
        {
            get
            {
                // Brushes per operation exist only on NodeBHGraphPanel; other panels get the base
                // fill.
                if (!(base.m_oView.ParentPanel is NodeBHGraphPanel))
                {
                    return base.NodeFill;
                }
                
                NodeBHGraphPanel ncgPanel = (NodeBHGraphPanel) base.m_oView.ParentPanel;
                // Disabled is checked before the operation type, so a disabled node always uses
                // the disabled fill whatever its operation.
                if (!this.Enabled)
                {
                    return ncgPanel.DisabledFill;
                }
                // Each operation has its own brush on the panel; an unlisted type falls back to
                // the base fill.
                switch (this.LogicOperationType)
                {
                    case ELogicOperationType.Additive:
                        return ncgPanel.AdditiveNodeFill;

                    case ELogicOperationType.Ratio:
                        return ncgPanel.RatioNodeFill;

                    case ELogicOperationType.And:
                        return ncgPanel.AndNodeFill;

                    case ELogicOperationType.Or:
                        return ncgPanel.OrNodeFill;

                    case ELogicOperationType.XOr:
                        return ncgPanel.XOrNodeFill;
                }
                return base.NodeFill;
            }
        }

        public override SolidBrush NodeFillSelected
        {
            get
            {
                // Mirrors NodeFill using the panel's selected-state brushes, with the same
                // disabled and fallback rules.
                if (!(base.m_oView.ParentPanel is NodeBHGraphPanel))
                {
                    return base.NodeFillSelected;
                }
                NodeBHGraphPanel ncgPanel = (NodeBHGraphPanel) base.m_oView.ParentPanel;
                if (!this.Enabled)
                {
                    return ncgPanel.DisabledFill;
                }
                switch (this.LogicOperationType)
                {
                    case ELogicOperationType.Additive:
                        return ncgPanel.AdditiveNodeFillSelected;

                    case ELogicOperationType.Ratio:
                        return ncgPanel.RatioNodeFillSelected;

                    case ELogicOperationType.And:
                        return ncgPanel.AndNodeFillSelected;

                    case ELogicOperationType.Or:
                        return ncgPanel.OrNodeFillSelected;

                    case ELogicOperationType.XOr:
                        return ncgPanel.XOrNodeFillSelected;
                }
                return base.NodeFillSelected;
            }
        }

        protected override bool RemoveAllUnusedVariableInputs
        {
            get
            {
                // True makes the link-deleted handler remove any variable input that loses its
                // link, not only the last one. Operands therefore stay packed with no gaps.
                return true;
            }
        }
    }
}
