/*
 * Base for graph nodes that wrap a LogicNode, keeping the visual connectors and the logic tree in
 * step. Input connectors on the node map by index onto the LogicNode's ChildNodes and
 * VariableChildNames. Fixed inputs come first, followed by variable inputs. When VariableInputs is
 * on, one empty input is always left at the end, so the user can attach another child. The link
 * events on each input update child and parent lists, add or remove variable connectors, and
 * resize the node. Display properties such as name, fill, outline and icon read from the
 * LogicNode's hedge, enabled flag and exception state.
 */
namespace SolraFen.BloodHound.NodeGraph
{
	using NinjaTrader.Utils;
	using SolraFen.NodeGraph;
	using SolraFen.NodeGraph.Xml;
	using SolraFen.Properties;
	using SolraFen.Utils;
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Windows.Forms;

	public abstract class NodeBHLogicNode : NodeBHNode, ILogicNodeContainer, INodeSnapToInput
	{
		// Fields
		private string m_sDefaultInputName;
		private string m_sDefaultOutputName;

		// Methods
		public NodeBHLogicNode(NodeGraphView p_View, LogicNode node) : base(node.X, node.Y, p_View, true)
		{
			// Defaults are set before the connectors are built, because DefaultOutputName is read
			// while creating the output connector.
			this.m_sDefaultOutputName = Resources.Output;
			this.m_sDefaultInputName = Resources.In;
			this.LogicNode = node;
			this.onPreDraw += new PaintEventHandler(this.NodeConfidenceOperationalNode_onPreDraw);
			this.LogicNode.NotifyLogicRecoverableException += new UnhandledExceptionEventHandler(this.LogicNode_NotifyEvaluationExceptionChanged);
			// Order matters: the output connector, then the fixed inputs, then one empty variable
			// input, then a resize to fit them all.
			base.OutputConnectors.Add(new NodeGraphConnector(this.DefaultOutputName, this, ConnectorType.Output));
			this.AddFixedInputs();
            this.AddInput();
			this.AutoResize(false);
		}

		public NodeBHLogicNode(XmlTreeNode p_Input, NodeGraphView p_View) : base(p_Input, p_View)
		{
			this.m_sDefaultOutputName = Resources.Output;
			this.m_sDefaultInputName = Resources.In;
		}

		/// <summary>
		/// Creates one named input per fixed child name. Nothing is created when the LogicNode
		/// defines no fixed children.
		/// </summary>
		private void AddFixedInputs()
		{
			if (this.FixedInputNames != null)
			{
				for (int i = 0; i < this.FixedInputNames.Length; i++)
				{
					this.CreateInputConnector(this.FixedInputNames[i]);
				}
			}
		}

		protected void AddInput()
		{
			// Adds an empty variable input only when there are no inputs yet, or when the last
			// input is already linked. This keeps exactly one free slot at the end and never
			// stacks empty ones.
			if (this.VariableInputs && ((base.InputConnectors.Count == 0) || ((base.InputConnectors[base.InputConnectors.Count - 1].Type == ConnectorType.Input) && (base.InputConnectors[base.InputConnectors.Count - 1].Links.Count != 0))))
			{
				this.CreateVariableInputConnector();
			}
		}

		/// <summary>
		/// Adds varInputs variable connectors without checking links, for example to recreate slots
		/// for children that already exist.
		/// </summary>
		public void AllocateVariableInputs(int varInputs)
		{
			for (int i = 0; i < varInputs; i++)
			{
				this.CreateVariableInputConnector();
			}
		}

		private void CreateInputConnector(string strVarInputName)
		{
			NodeGraphConnector item = new NodeGraphConnector(strVarInputName, this, ConnectorType.Input);
			item.OnLinkEstablished += new Action<object, NodeGraphLink>(this.OnLinkEstablished);
			item.OnLinkDeleted += new Action<object, NodeGraphLink>(this.OnLinkDeleted);
			base.InputConnectors.Add(item);
			// Keeps VariableChildNames aligned with the connector index: an existing entry at that
			// index is overwritten, otherwise the name is appended.
			if ((base.InputConnectors.Count - 1) < this.LogicNode.VariableChildNames.Count)
			{
				this.LogicNode.VariableChildNames[base.InputConnectors.Count - 1] = strVarInputName;
			}
			else
			{
				this.LogicNode.VariableChildNames.Add(strVarInputName);
			}
		}

		private void CreateVariableInputConnector()
		{
			// Collects every current connector name so that GetNewVariableChildName can pick a
			// name that is not already in use.
			List<string> varChildNames = new List<string>();
			foreach (NodeGraphConnector connector in base.InputConnectors)
			{
				varChildNames.Add(connector.Name);
			}
			string strVarInputName = this.LogicNode.GetNewVariableChildName(varChildNames);
			this.CreateInputConnector(strVarInputName);
		}

		public Image GetIcon(int iBaseSize)
		{
            // A disabled node never shows the warning icon, even if an evaluation exception is
            // recorded.
            if (this.LogicNode != null && this.LogicNode.RecoverableException != null && this.Enabled)
            {
                return NTExtensions.GetNodeIconFromResource(Resources.ResourceManager, "Warning", iBaseSize, this.Enabled);
            }
			return NTExtensions.GetNodeIconFromResource(Resources.ResourceManager, this.BaseIconResourceName, iBaseSize, this.Enabled);
		}

		public NodeGraphConnector GetInputConnectorClosestTo(Point pt)
		{
			if (base.InputConnectors.Count == 0)
			{
				return null;
			}
			NodeGraphConnector targetConnector = null;
			// Starts at int.MaxValue so that the first free input found always becomes the first
			// candidate.
			int iSmallestYDiff = 0x7fffffff;

			for (int i = 0; i < base.InputConnectors.Count; i++)
			{
				// Only unlinked inputs can be snap targets; when every input is linked the method
				// returns null. Distance is vertical only, measured from the nearest point of each
				// connector's draw area.
				if ((base.InputConnectors[i].Type == ConnectorType.Input) && (base.InputConnectors[i].Links.Count == 0))
				{
					int iDiffY = Math.Abs((WinUtils.ClosestPointTo(base.InputConnectors[i].DrawArea, pt)).Y - pt.Y);
					if (iDiffY < iSmallestYDiff)
					{
						iSmallestYDiff = iDiffY;
						targetConnector = base.InputConnectors[i];
					}
				}
			}
			return targetConnector;
		}

		public bool IsConnectedTo(int id)
		{
            return this.LogicNode.IsConnectedTo(id);
		}

		private void LogicNode_NotifyEvaluationExceptionChanged(object sender, UnhandledExceptionEventArgs e)
		{
            // Repainting the panel lets the red outline and warning icon show or clear when the
            // exception state changes.
            if (m_oView != null && m_oView.ParentPanel != null)
            {
                m_oView.ParentPanel.Refresh();
            }
        }

		/// <summary>
		/// Runs before each paint, so the outline always reflects the current exception state. Null
		/// clears the red override.
		/// </summary>
		private void NodeConfidenceOperationalNode_onPreDraw(object sender, PaintEventArgs e)
		{
            if (this.LogicNode != null && this.LogicNode.RecoverableException != null)
            {
                this.NodeOutlineColor = Color.Red;
                this.NodeOutlineSelectedColor = Color.Red;
            }
            else
            {
		        this.NodeOutlineColor = null;
		         this.NodeOutlineSelectedColor = null;
            }
		}

		private void OnLinkDeleted(object context, NodeGraphLink link)
		{
			// A bool context of false means only the connectors are updated; ChildNodes and
			// ParentNodes are left untouched.
			bool autoCreateSingleLink = true;
			if (context != null)
			{
				autoCreateSingleLink = (bool) context;
			}
			if ((link.Output.Parent == this) && (link.Input.Parent is ILogicNodeContainer))
			{
				ILogicNodeContainer inNode = link.Input.Parent as ILogicNodeContainer;
				ILogicNodeContainer outNode = link.Output.Parent as ILogicNodeContainer;
				// The index of the disconnected connector in this node's list is also its index in
				// ChildNodes.
				int connectorIndex = base.GetConnectorIndex(link.Output);
                bool isVariableInput;
                if (this.VariableInputs)
                {
                    isVariableInput = true;
                }
                else
                {
                    isVariableInput = false;
                }
				// Decides whether the connector itself is removed. Example with one fixed input
				// and inputs [F0, V1, V2, empty]: deleting V2 (index 2 = 4 - 2), the last linked
				// slot before the free one, removes it. Other slots are removed only when
				// RemoveAllUnusedVariableInputs is true.
				bool isVariableConnection = (isVariableInput ? ((connectorIndex < this.FixedNumberInputs) ? this.RemoveAllUnusedVariableInputs : ((connectorIndex == (base.InputConnectors.Count - 2)) ? true : this.RemoveAllUnusedVariableInputs)) : false);
				if (autoCreateSingleLink)
				{
					if (isVariableConnection)
					{
						// Removing a variable child shifts later children down to match the
						// connectors. A fixed child's slot is set to null so the fixed positions
						// stay put.
						outNode.LogicNode.ChildNodes.RemoveAt(connectorIndex);
					}
					else
					{
						outNode.LogicNode.ChildNodes[connectorIndex] = null;
					}
					outNode.LogicNode.OnChildDisconnected(connectorIndex, inNode.LogicNode);
					// The parent entry is dropped only when no other input of this node still
					// links to the same child.
					if (inNode.LogicNode.ParentNodes.Contains(outNode.LogicNode) && !outNode.LogicNode.ContainsChild(inNode.LogicNode))
					{
						inNode.LogicNode.ParentNodes.Remove(outNode.LogicNode);
					}
				}
				int iVariableIndexToDelete = connectorIndex - this.FixedNumberInputs;
				if (isVariableConnection)
				{
					base.InputConnectors.Remove(link.Output);
					this.AutoResize(false);
					if (iVariableIndexToDelete >= 0)
					{
						this.LogicNode.VariableChildNames.RemoveAt(iVariableIndexToDelete);
					}
				}
				if (this.VariableInputs)
				{
					// Trims unlinked inputs from the end back towards the first variable input,
					// stopping at the first linked one. Example: [F0, V1 linked, empty, empty]
					// leaves [F0, V1]; AddInput then restores one free slot.
					for (int i = base.InputConnectors.Count - 1; i >= this.FixedNumberInputs; i--)
					{
						if ((base.InputConnectors[i] != null) && ((base.InputConnectors[i].Links != null) && (base.InputConnectors[i].Links.Count > 0)))
						{
							break;
						}
						base.InputConnectors.RemoveAt(i);
						this.LogicNode.VariableChildNames.RemoveAt(i - this.FixedNumberInputs);
						if (this.LogicNode.ChildNodes.Count > i)
						{
							this.LogicNode.ChildNodes.RemoveAt(i);
						}
					}
					this.AddInput();
					this.AutoResize(true);
				}
			}
		}

		private void OnLinkEstablished(object context, NodeGraphLink link)
		{
			if ((link.Output.Parent == this) && (link.Input.Parent is ILogicNodeContainer))
			{
				bool autoCreateSingleLink = true;
				if (context != null)
				{
					autoCreateSingleLink = (bool) context;
				}
				ILogicNodeContainer inNode = link.Input.Parent as ILogicNodeContainer;
				int connectorIndex = base.GetConnectorIndex(link.Output);
				if (autoCreateSingleLink)
				{
					// Replaces the child at the connector's index, or appends one when the list is
					// shorter. This keeps ChildNodes aligned with the connectors.
					if (connectorIndex < this.LogicNode.ChildNodes.Count)
					{
						this.LogicNode.ChildNodes[connectorIndex] = inNode.LogicNode;
					}
					else
					{
						this.LogicNode.ChildNodes.Add(inNode.LogicNode);
					}
					this.LogicNode.OnChildConnected(connectorIndex, inNode.LogicNode);
					// Records the parent once, even when the same child is linked through several
					// inputs.
					if (!inNode.LogicNode.ParentNodes.Contains(this.LogicNode))
					{
						inNode.LogicNode.ParentNodes.Add(this.LogicNode);
					}
				}
				if (this.VariableInputs)
				{
					// Linking the last free slot makes AddInput add a new empty slot.
					this.AddInput();
					this.AutoResize(false);
				}
			}
		}

		// Properties
		public override string Comment
		{
			get
			{
				// Shows the type's default name as the comment only when the user has given the
				// node a different, non-empty name. The setter ignores input.
				if ((this.DefaultNodeName != this.LogicNode.Name) && !string.IsNullOrEmpty(this.LogicNode.Name))
				{
					return this.DefaultNodeName;
				}
				return string.Empty;
			}
			set
			{
			}
		}

		public virtual string DefaultOutputName
		{
			get
			{
				return this.m_sDefaultOutputName;
			}
			set
			{
				this.m_sDefaultOutputName = value;
			}
		}

		protected abstract string BaseIconResourceName { get;}

		public bool Enabled
		{
			get
			{
				return this.LogicNode.Enabled;
			}
			set
			{
				this.LogicNode.Enabled = value;
				this.Invalidate();
			}
		}

		/// <summary>
		/// Name used when the LogicNode has no name of its own; it is also compared against in the
		/// ILogicNodeContainer.Name setter and in Comment.
		/// </summary>
		protected abstract string DefaultNodeName { get;}

		protected string[] FixedInputNames
		{
			get
			{
				return this.LogicNode.FixedChildNames;
			}
		}

		public int FixedNumberInputs
		{
			get
			{
				if (this.FixedInputNames == null)
				{
					return 0;
				}
				return this.FixedInputNames.Length;
			}
		}

		public EFuzzyHedge HedgeOperation
		{
			get
			{
				return this.LogicNode.HedgeOperation;
			}
			set
			{
				this.LogicNode.HedgeOperation = value;
				this.Invalidate();
			}
		}

		protected override Image Icon
		{
			get
			{
				// Chooses the icon size from the scaled 16-pixel base: under 18 gives 16, under 24
				// gives 20, under 32 gives 30, otherwise 40. Example: zoom 1.25 gives 20, which
				// selects a 20-pixel icon.
				float zoom = 16f * base.m_oView.CurrentViewZoom;
				if (zoom < 0x12)
				{
					return this.GetIcon(0x10);
				}
				if (zoom < 0x18)
				{
					return this.GetIcon(20);
				}
				if (zoom < 0x20)
				{
					return this.GetIcon(0x1e);
				}
				return this.GetIcon(40);
			}
		}

		public LogicNode LogicNode { get; protected set;}

		public int LogicNodeID
		{
			get
			{
				return this.LogicNode.ID;
			}
		}

		public double MaxRangeTransform
		{
			get
			{
				return this.LogicNode.MaxRangeTransform;
			}
			set
			{
				this.LogicNode.MaxRangeTransform = value;
			}
		}

		public double MinRangeTransform
		{
			get
			{
				return this.LogicNode.MinRangeTransform;
			}
			set
			{
				this.LogicNode.MinRangeTransform = value;
			}
		}

		public override string Name
		{
			get
			{
				string prefix = string.Empty;
				// An empty LogicNode name falls back to DefaultNodeName.
				string postFix = string.IsNullOrEmpty(this.LogicNode.Name) ? this.DefaultNodeName : this.LogicNode.Name;
				// Not comes first; Somewhat wins over Very if both are set. Example: Not plus Very
				// on "Trend" reads as the Not text, the Very text, then "Trend". The setter
				// ignores input.
				if (this.HedgeOperation.Has(EFuzzyHedge.Not))
				{
					prefix = prefix + Resources.Not + " ";
				}
				if (this.HedgeOperation.Has(EFuzzyHedge.Somewhat))
				{
					prefix = prefix + Resources.Somewhat + " ";
				}
				else if (this.HedgeOperation.Has(EFuzzyHedge.Very))
				{
					prefix = prefix + Resources.Very + " ";
				}
				return (prefix + postFix);
			}
			set
			{
			}
		}

		protected override DrawOptions NodeDrawOptions
		{
			get
			{
				return (DrawOptions.Highlight | DrawOptions.BackGround | DrawOptions.StandardImages | DrawOptions.Connectors | DrawOptions.Comment);
			}
		}

		protected override SolidBrush NodeText
		{
			get
			{
				if (base.m_oView.ParentPanel is NodeBHGraphPanel)
				{
					NodeBHGraphPanel ncgPanel = (NodeBHGraphPanel) base.m_oView.ParentPanel;
					if (!this.Enabled)
					{
						return ncgPanel.DisabledText;
					}
				}
				return base.NodeText;
			}
		}

		public virtual Color PlotColor
		{
			get
			{
				// The plot colour follows the current fill, so it changes with the enabled state
				// and the panel. The setter ignores input.
				return this.NodeFill.Color;
			}
			set
			{
			}
		}

		/// <summary>
		/// When false, disconnecting removes a variable connector only if it is the last linked
		/// one; subclasses return true to remove any variable connector that loses its link.
		/// </summary>
		protected virtual bool RemoveAllUnusedVariableInputs
		{
			get
			{
				return false;
			}
		}

		string ILogicNodeContainer.Name
		{
			get
			{
				return this.LogicNode.Name;
			}
			set
			{
				// Storing the default name as empty keeps the displayed name tracking
				// DefaultNodeName, and keeps Comment empty.
				if (value != this.DefaultNodeName)
				{
					this.LogicNode.Name = value;
				}
				else
				{
					this.LogicNode.Name = string.Empty;
				}
				this.AutoResize(false);
				this.Invalidate();
			}
		}

		public override ToolTipData ToolTip
		{
			get
			{
				// Non-null only while an evaluation exception is recorded; its message becomes the
				// error tooltip text.
				if (this.LogicNode.RecoverableException != null)
				{
					return new ToolTipData("Error", this.LogicNode.RecoverableException.Message, ToolTipIcon.Error);
				}
				return null;
			}
		}

		protected bool VariableInputs
		{
			get
			{
				return this.LogicNode.VariableChildren;
			}
		}

		public double Weight
		{
			get
			{
				return this.LogicNode.Weight;
			}
			set
			{
				this.LogicNode.Weight = value;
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
				// The null check lets the setter run before LogicNode is assigned, as during
				// construction. Otherwise the position is mirrored into the LogicNode.
				if (this.LogicNode != null)
				{
					this.LogicNode.X = value;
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
				if (this.LogicNode != null)
				{
					this.LogicNode.Y = value;
				}
				base.Y = value;
			}
		}
	}
}
