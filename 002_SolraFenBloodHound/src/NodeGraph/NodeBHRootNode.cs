/*
 * The graph's result node: a fixed 64-by-64 node with one input, tied to a LogicTemplate. Moving
 * the node writes the new position back into the template's RootX and RootY.
 */
namespace SolraFen.BloodHound.NodeGraph
{
	using SolraFen.NodeGraph;
	using SolraFen.NodeGraph.Xml;
	using SolraFen.Properties;
	using System.Drawing;
	using System.Windows.Forms;

	public class NodeBHRootNode : NodeBHNode, INodeSnapToInput
	{
		// Fields
		private LogicTemplate _refTemplate;

		// Methods
		public NodeBHRootNode(LogicTemplate refTemplate, NodeGraphView p_View)
			: base(refTemplate.RootX, refTemplate.RootY, p_View, true)
		{
			this._refTemplate = refTemplate;
			// The single input connector; GetInputConnectorClosestTo relies on it being at index
			// 0.
			base.InputConnectors.Add(new NodeGraphConnector(Resources.In, this, ConnectorType.Input));
			this.NodeFillColor = Color.FromArgb(0x91, 0x91, 0x91);
			this.NodeOutlineColor = Color.FromArgb(0xf7, 0xe4, 0xb6);
			this.Height = 0x40;
			this.Width = 0x40;
		}

		public NodeGraphConnector GetInputConnectorClosestTo(Point pt)
		{
			// Ignores the point and returns the only input, whether or not it is already linked.
			NodeGraphConnector nodeGraphConnector = base.InputConnectors[0];
			return nodeGraphConnector;
		}

		// Properties
		public override string Name
		{
			get
			{
				// Always shows the Result resource text. The setter stores to the base, but this
				// getter never reads it.
				return Resources.Result;
			}
			set
			{
				base.Name = value;
			}
		}

		public override int X
		{
			get
			{
				return base.X;
			}
			set
			{
				// Keeps the template's root position in step so that it can be saved with the
				// template.
				if (this._refTemplate != null)
				{
					this._refTemplate.RootX = value;
				}
				base.X = value;
			}
		}

		public override int Y
		{
			get
			{
				return base.Y;
			}
			set
			{
				if (this._refTemplate != null)
				{
					this._refTemplate.RootY = value;
				}
				base.Y = value;
			}
		}
	} // end class NodeBHRootNode

}
