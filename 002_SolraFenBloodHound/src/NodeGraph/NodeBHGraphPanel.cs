/*
 * Extends the generic node graph panel with link snapping, per-node-type fill brushes and hover
 * tooltips. While a link is being dragged (LinkConnecting), MouseMove finds the nearest node that
 * accepts inputs within MaxDistanceForLinking, hot-tracks it and keeps it in _nodeLinkCandidate.
 * DrawLinkEditable then ends the rubber-band link on that node's closest input connector, and
 * MouseUp makes that connector the OutputLink before calling ValidateLink. OnValidateLink rejects
 * links between logic nodes that would form a cycle or that the source node disallows. Node enter
 * and exit events set _curToolTip, which MouseMove shows beside the cursor when no edit is in
 * progress.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml.Serialization;
using System.Windows.Forms;
using System.ComponentModel;
using System.Xml.Schema;


using SolraFen.NodeGraph;
using SolraFen.Utils;

namespace SolraFen.BloodHound.NodeGraph {
	public class NodeBHGraphPanel : NodeGraphPanel {
		#region Constructors

		/// <summary>
		/// Seeds default fill colors through the color properties, so each one also passes through
		/// SetSelectedColor; DisabledText, Function, IfThen, Relational, TruthTable and XOr colors
		/// get no default here.
		/// </summary>
		public NodeBHGraphPanel()
			: base() {
			InitializeComponent();

			AdditiveNodeFillColor = Color.FromArgb(120, 17, 17);
			RatioNodeFillColor = Color.FromArgb(73, 66, 221);
			AndNodeFillColor = Color.FromArgb(255, 174, 0);
			OrNodeFillColor = Color.FromArgb(0, 128, 42);
			DisabledFillColor = Color.DarkGray;
		}

		/// <summary>
		/// Sets the same defaults as the parameterless constructor after handing the view to the
		/// base panel.
		/// </summary>
		protected NodeBHGraphPanel(NodeGraphView view)
			: base(view) {
			InitializeComponent();

			AdditiveNodeFillColor = Color.FromArgb(120, 17, 17);
			RatioNodeFillColor = Color.FromArgb(73, 66, 221);
			AndNodeFillColor = Color.FromArgb(255, 174, 0);
			OrNodeFillColor = Color.FromArgb(0, 128, 42);
			DisabledFillColor = Color.DarkGray;
		}

		#endregion

		#region Member

		/// <summary>
		/// Node the in-progress link would snap to; MouseMove sets it only in LinkConnecting mode,
		/// and its presence also decides whether the rubber-band link is drawn with an arrow.
		/// </summary>
		protected NodeGraphNode _nodeLinkCandidate;

		SolidBrush _brAdditiveNodeFill;
		SolidBrush _brAdditiveNodeFillSelected;
		SolidBrush _brAndNodeFill;
		SolidBrush _brAndNodeSelectedFill;
		SolidBrush _brDisabledFill;
		SolidBrush _brDisabledText;
		SolidBrush _brFunctionNodeFill;
		SolidBrush _brFunctionNodeSelectedFill;
		SolidBrush _brIfThenNodeFill;
		SolidBrush _brIfThenNodeSelectedFill;
		SolidBrush _brOrNodeFill;
		SolidBrush _brOrNodeSelectedFill;
		SolidBrush _brRatioNodeFill;
		SolidBrush _brRatioNodeFillSelected;
		SolidBrush _brRelationalNodeFill;
		SolidBrush _brRelationalNodeSelectedFill;
		SolidBrush _brTruthTableNodeFill;
		SolidBrush _brTruthTableNodeSelectedFill;
		SolidBrush _brXOrNodeFill;
		SolidBrush _brXOrNodeSelectedFill;

		/// <summary>
		/// Upper bound on the distance, in view space, at which a node becomes a link candidate;
		/// exposed as MaxDistanceForLinking.
		/// </summary>
		double _maxDistanceForLinking = 150;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Its Tag holds the mouse location where the tooltip was last shown, so MouseMove can skip
		/// re-showing it while the mouse has not moved.
		/// </summary>
		private System.Windows.Forms.ToolTip _ttInstant;

		/// <summary>
		/// Tooltip data of the node under the mouse, or null; written by the enter and exit
		/// handlers and read by MouseMove.
		/// </summary>
		ToolTipData _curToolTip;

		#endregion

		#region Node Dragging and Linking
		/// <summary>
		/// Linear scan that keeps the node nearest pt whose distance is at most maxDist, returning
		/// null when none qualify or the collection is empty. With bInputNodeTypesOnly, nodes not
		/// implementing INodeSnapToInput are skipped. Because the comparison is strict, on a tie
		/// the earlier node in the collection wins.
		/// </summary>
		protected virtual NodeGraphNode ClosestNodeFromPoint(Point pt, double maxDist, bool bInputNodeTypesOnly) {
			double dbDist = -1;
			NodeGraphNode nResult = null;

			foreach (NodeGraphNode node in View.NodeCollection) {
				if (bInputNodeTypesOnly && !(node is INodeSnapToInput))
					continue;

				Point pt2 = WinUtils.ClosestPointTo(new Rectangle(node.X, node.Y, node.Width, node.Height), pt);
				double dblXDelta = pt.X - pt2.X;
				double dblYDelta = pt.Y - pt2.Y;

				// Example: an offset of 30 by 40 gives 50, which is within the default limit of
				// 150.
				double dbTempDist = Math.Sqrt(dblXDelta * dblXDelta + dblYDelta * dblYDelta);

				if (dbTempDist <= maxDist && (nResult == null || dbDist > dbTempDist)) {
					nResult = node;
					dbDist = dbTempDist;
				}
			}

			return nResult;
		}

		protected override void DrawDebug(PaintEventArgs e) {
			base.DrawDebug(e);

			// Adds the current link candidate's name, or <null>, at y = 110 after the base debug
			// output.
			e.Graphics.DrawString("Closest Node: " + (_nodeLinkCandidate != null ? _nodeLinkCandidate.Name : "<null>"),
					this.DebugFont,
					NodeText,
					new PointF(0, 110));
		}

		/// <summary>
		/// Draws only while connecting: the link starts at the centre of the dragged connector and
		/// ends at the cursor, or at the centre of the candidate's closest input connector when one
		/// is found.
		/// </summary>
		protected override void DrawLinkEditable (PaintEventArgs e) {
			if (EditMode == NodeGraphEditMode.LinkConnecting) {
				Rectangle rcOutputConn = InputLink.DrawAreaControlSpace;
				Point ptFinalOutput = new Point(ViewSpaceCursorLocation.X, ViewSpaceCursorLocation.Y);
				// The cursor is kept in view space but drawing uses control space, so the fallback
				// endpoint is converted; the snap lookup below still receives the view-space
				// point.
				Point ptFinalInput = ViewToControl(ptFinalOutput);

				if (_nodeLinkCandidate != null && _nodeLinkCandidate is INodeSnapToInput)  {
					NodeGraphConnector ngc = ((INodeSnapToInput)_nodeLinkCandidate).GetInputConnectorClosestTo(ptFinalOutput);

					if (ngc != null)  {
						Rectangle rcInputConnector = ngc.DrawAreaControlSpace;
						// Centre example: a connector at X 100 with Width 9 gives 100 +
						// Math.Round(4.5), and since Math.Round rounds halves to even that is 104.
						ptFinalInput = new Point(rcInputConnector.X + (int)Math.Round(rcInputConnector.Width / 2f),
												rcInputConnector.Y + (int)Math.Round(rcInputConnector.Height / 2f));
					}
				}

				Point ptOutputConnector = new Point(rcOutputConn.X + (int)Math.Round(rcOutputConn.Width / 2f),
											rcOutputConn.Y + (int)Math.Round(rcOutputConn.Height / 2f));
				NodeGraphLink.DrawLinkFromPoints(e, ptOutputConnector, ptFinalInput, this, LinkEditable, (_nodeLinkCandidate != null ? LinkEditableArrow : null));
			}
		}

		protected NodeGraphConnector GetOutputFromNode(NodeGraphNode node) {
			// Only the first output connector counts; a node without outputs gives null, which
			// HitTest then reports as a Content hit.
			return node.OutputConnectors.Count > 0 ? node.OutputConnectors[0] : null;
		}

		/// <summary>
		/// Walks the nodes from the end of the list backwards and returns on the first whose
		/// HitRectangle contains the cursor. Within a node the delete button is checked first, then
		/// the title, then the area outside the content. Any point inside the content area is
		/// reported as an OutputConnector hit on the node's first output. When no node is hit, the
		/// test falls through to HitTestLinks.
		/// </summary>
		protected override HitInfo HitTest(Point p_CursorLocation, bool bSelectedOnly) {
			// Zero-size rectangle at the cursor, converted to view space so it can be compared
			// against node rectangles.
			Rectangle rcCursor = new Rectangle(ControlToView(p_CursorLocation), new Size());
			List<NodeGraphNode> nNodes = (bSelectedOnly ? View.SelectedItems : View.NodeCollection);

			for (int i = nNodes.Count - 1; i >= 0; i--) {
				if (rcCursor.IntersectsWith(nNodes[i].HitRectangle)) {
					if (nNodes[i].HitDeleteButton.IntersectsWith(rcCursor)) {
						// Button was pressed
						return new HitInfo(HitType.DeleteButton, nNodes[i], null);
					} else if (nNodes[i].HitTitleRectangle.IntersectsWith(rcCursor)) {
						// Title was pressed
						return new HitInfo(HitType.Title, nNodes[i], null);
					} else if (!nNodes[i].HitContentRectangle.IntersectsWith(rcCursor)) {
						// Outside the content area
						return new HitInfo(HitType.Content, nNodes[i], null);
					} else {
						HitInfo hi = new HitInfo();

						hi.Connector = GetOutputFromNode(nNodes[i]);
						hi.Node = nNodes[i];

						if (hi.Connector != null) {
							// Output Connector
							hi.HitType = HitType.OutputConnector;
							return hi;
						} else {
							// Unknown node component pressed
							hi.HitType = HitType.Content;
							return hi;
						}
					}
				}
			}
			return HitTestLinks(p_CursorLocation);
		}
		#endregion

		/// <summary>
		/// Tooltip appears after 100 ms and stays up for a very long time; the node enter and exit
		/// handlers are wired here, so both constructors must call this for tooltips to work.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			this._ttInstant = new System.Windows.Forms.ToolTip(this.components);
			this.SuspendLayout();

			this._ttInstant.AutomaticDelay = 100;
			this._ttInstant.AutoPopDelay = 99999999;
			this._ttInstant.InitialDelay = 100;
			this._ttInstant.ReshowDelay = 0;
			// 
			// NodeBHGraphPanel
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.Name = "NodeBHGraphPanel";
			this.Size = new Size(1389, 570);
			this.MouseEnteredNode += new EventHandler<NodeGraphPanelNodeEventArgs>(this.NodeBHGraphPanel_MouseEnteredNode);
			this.MouseExitNode += new EventHandler<NodeGraphPanelNodeEventArgs>(this.NodeBHGraphPanel_MouseExitNode);
			this.ResumeLayout(false);
		}

		private void NodeBHGraphPanel_MouseEnteredNode(object sender, NodeGraphPanelNodeEventArgs e) {
			// Only NodeBHNode instances carry tooltip data; any other node clears it so no stale
			// tooltip follows the mouse.
			if (e.Node != null && e.Node is NodeBHNode) {
				NodeBHNode nod = (NodeBHNode)e.Node;
				_curToolTip = nod.ToolTip;
			} else {
				_curToolTip = null;
			}
		}

		private void NodeBHGraphPanel_MouseExitNode(object sender, NodeGraphPanelNodeEventArgs e) {
			_curToolTip = null;
		}

		/// <summary>
		/// Does two independent jobs after the base handler runs: tracking the link candidate while
		/// connecting, and showing the hover tooltip when idle.
		/// </summary>
		protected override void NodeGraphPanel_MouseMove(object sender, MouseEventArgs e) {
			base.NodeGraphPanel_MouseMove(sender, e);

			if (EditMode == NodeGraphEditMode.LinkConnecting) {
				NodeGraphNode ngn = ClosestNodeFromPoint(ViewSpaceCursorLocation, this.MaxDistanceForLinking, true);

				// The node that owns the dragged connector never becomes a candidate; when it is
				// the nearest node, the previous candidate and its highlighting are left as they
				// were.
				if (InputLink.Parent != ngn) {
					// Un-highlights the old candidate before replacing it, so only one node stays
					// hot-tracked.
					if (ngn != _nodeLinkCandidate && _nodeLinkCandidate != null) {
						_nodeLinkCandidate.HotTracked = false;
						_nodeLinkCandidate.HotTrackTitle = false;
					}

					_nodeLinkCandidate = ngn;

					if (_nodeLinkCandidate != null) {
						_nodeLinkCandidate.HotTracked = true;
						_nodeLinkCandidate.HotTrackTitle = true;
					}
				}
			} else {
				// Leaving LinkConnecting discards the candidate.
				_nodeLinkCandidate = null;
			}

			if (EditMode == NodeGraphEditMode.None) {
				// Returns early if the tooltip was last shown at this exact location; otherwise
				// Show is called on every move over a node, so the tooltip follows the cursor.
				if (_ttInstant.Tag != null && _ttInstant.Tag is Point) {
					Point pt = (Point)(_ttInstant.Tag);

					if (e.Location == pt) {
						return;
					}
				}

				if (_curToolTip != null) {
					_ttInstant.ToolTipTitle = _curToolTip.Title;
					_ttInstant.ToolTipIcon = _curToolTip.Icon;
					// Placed 18 pixels right of and below the cursor so it does not sit under the
					// pointer.
					_ttInstant.Show(_curToolTip.Description, this, e.X + 18, e.Y + 18, 9000000);

					_ttInstant.Tag = e.Location;
				} else if (_ttInstant.Active) {
					// Runs when no node tooltip is pending, provided the component is Active.
					_ttInstant.Hide(this);
				}
			}
		}

		protected override void NodeGraphPanel_MouseUp(object sender, MouseEventArgs e) {
			// Bypasses the base handler when a link drag ends: a snap candidate's input closest to
			// the release point becomes OutputLink, then ValidateLink runs and EditMode goes back
			// to None.
			if (EditMode == NodeGraphEditMode.LinkConnecting) {
				// User is linking to a prospective connection
				if (_nodeLinkCandidate != null && _nodeLinkCandidate is INodeSnapToInput) {
					// We'll just manually specify the output to the closest available input
					OutputLink = (_nodeLinkCandidate as INodeSnapToInput).GetInputConnectorClosestTo(ControlToView(e.Location));

					// Cleared so the candidate and its arrow do not carry over into the next drag.
					_nodeLinkCandidate = null;
				}

				ValidateLink();
				this.EditMode = NodeGraphEditMode.None;
			} else {
				base.NodeGraphPanel_MouseUp(sender, e);
			}
		}

		protected override bool OnValidateLink(NodeGraphLink newLink) {
			// Links where either end is not an ILogicNodeContainer pass unchecked.
			if (newLink.Output.Parent is ILogicNodeContainer && newLink.Input.Parent is ILogicNodeContainer) {
				// Link is only valid if we don't create a circular reference
				ILogicNodeContainer lncFrom = (ILogicNodeContainer)newLink.Output.Parent;
				ILogicNodeContainer lncTo = (ILogicNodeContainer)newLink.Input.Parent;

				int iLogicNodeId = lncFrom.LogicNodeID;

				if (lncTo.IsConnectedTo(iLogicNodeId)) {
					return false;
				} else {
					// The output connector's position within its node is passed so AllowConnection
					// can judge each output separately.
					int iOutputConnectorIdx = newLink.Output.Parent.GetConnectorIndex(newLink.Output);

					if (!lncFrom.LogicNode.AllowConnection(iOutputConnectorIdx, lncTo.LogicNode)) {
						return false;
					}
				}
			}

			return true;
		}

		#region Properties
		/// <summary>
		/// Brush getters are hidden from the property grid; the Color properties are the editable
		/// side and read their value back from the normal brush.
		/// </summary>
		[Browsable(false)]
		public SolidBrush AdditiveNodeFill {
			get { return _brAdditiveNodeFill; }
		}

		/// <summary>
		/// Setting the color sends the value to both the normal and the selected brush through
		/// SetColor and SetSelectedColor.
		/// </summary>
		[Category("NodeGraph Panel Colors"), DisplayName("Additive Node Fill Color")]
		public Color AdditiveNodeFillColor {
			get { return GetColor(_brAdditiveNodeFill); }
			set {
				SetColor(ref _brAdditiveNodeFill, value);
				SetSelectedColor(ref _brAdditiveNodeFillSelected, value);
			}
		}

		[Browsable(false)]
		public SolidBrush AdditiveNodeFillSelected {
			get { return _brAdditiveNodeFillSelected; }
		}

		[Browsable(false)]
		public SolidBrush AndNodeFill {
			get { return _brAndNodeFill; }
		}

		[Category("NodeGraph Panel Colors"), DisplayName("And Node Fill Color")]
		public Color AndNodeFillColor {
			get { return GetColor(_brAndNodeFill); }
			set {
				SetColor(ref _brAndNodeFill, value);
				SetSelectedColor(ref _brAndNodeSelectedFill, value);
			}
		}

		[Browsable(false)]
		public SolidBrush AndNodeFillSelected {
			get { return _brAndNodeSelectedFill; }
		}

		[Browsable(false)]
		public SolidBrush DisabledFill {
			get { return _brDisabledFill; }
		}

		/// <summary>
		/// Disabled fill and text have no selected variant, so only SetColor is called.
		/// </summary>
		[Category("NodeGraph Panel Colors"), DisplayName("Disabled Fill Color")]
		public Color DisabledFillColor {
			get { return GetColor(_brDisabledFill); }
			set {
				SetColor(ref _brDisabledFill, value);
			}
		}

		[Browsable(false)]
		public SolidBrush DisabledText {
			get { return _brDisabledText; }
		}

		[Category("NodeGraph Panel Colors"), DisplayName("Disabled Text Color")]
		public Color DisabledTextColor {
			get { return GetColor(_brDisabledText); }
			set {
				SetColor(ref _brDisabledText, value);
			}
		}

		[Browsable(false)]
		public SolidBrush FunctionNodeFill {
			get { return _brFunctionNodeFill; }
		}

		[Category("NodeGraph Panel Colors"), DisplayName("Function Node Fill Color")]
		public Color FunctionNodeFillColor {
			get { return GetColor(_brFunctionNodeFill); }
			set {
				SetColor(ref _brFunctionNodeFill, value);
				SetSelectedColor(ref _brFunctionNodeSelectedFill, value);
			}
		}

		[Browsable(false)]
		public SolidBrush FunctionNodeFillSelected {
			get { return _brFunctionNodeSelectedFill; }
		}

		[Browsable(false)]
		public SolidBrush IfThenNodeFill {
			get { return _brIfThenNodeFill; }
		}

		[Category("NodeGraph Panel Colors"), DisplayName("If Then Node Fill Color")]
		public Color IfThenNodeFillColor {
			get { return GetColor(_brIfThenNodeFill); }
			set {
				SetColor(ref _brIfThenNodeFill, value);
				SetSelectedColor(ref _brIfThenNodeSelectedFill, value);
			}
		}

		[Browsable(false)]
		public SolidBrush IfThenNodeFillSelected {
			get { return _brIfThenNodeSelectedFill; }
		}

		/// <summary>
		/// No range check: zero requires a distance of exactly 0, and a negative value means no
		/// node qualifies, so snapping is disabled.
		/// </summary>
		[Category("Behavior")]
		public double MaxDistanceForLinking {
			get { return _maxDistanceForLinking; }
			set {
				_maxDistanceForLinking = value;
			}
		}

		[Browsable(false)]
		public SolidBrush OrNodeFill {
			get { return _brOrNodeFill; }
		}

		[Category("NodeGraph Panel Colors"), DisplayName("Or Node Fill Color")]
		public Color OrNodeFillColor {
			get { return GetColor(_brOrNodeFill); }
			set {
				SetColor(ref _brOrNodeFill, value);
				SetSelectedColor(ref _brOrNodeSelectedFill, value);
			}
		}

		[Browsable(false)]
		public SolidBrush OrNodeFillSelected {
			get { return _brOrNodeSelectedFill; }
		}

		[Browsable(false)]
		public SolidBrush RatioNodeFill {
			get { return _brRatioNodeFill; }
		}

		[Category("NodeGraph Panel Colors"), DisplayName("Ratio Node Fill Color")]
		public Color RatioNodeFillColor {
			get { return GetColor(_brRatioNodeFill); }
			set {
				SetColor(ref _brRatioNodeFill, value);
				SetSelectedColor(ref _brRatioNodeFillSelected, value);
			}
		}

		[Browsable(false)]
		public SolidBrush RatioNodeFillSelected {
			get { return _brRatioNodeFillSelected; }
		}

		[Browsable(false)]
		public SolidBrush RelationalNodeFill {
			get { return _brRelationalNodeFill; }
		}

		[Category("NodeGraph Panel Colors"), DisplayName("Relational Node Fill Color")]
		public Color RelationalNodeFillColor {
			get { return GetColor(_brRelationalNodeFill); }
			set {
				SetColor(ref _brRelationalNodeFill, value);
				SetSelectedColor(ref _brRelationalNodeSelectedFill, value);
			}
		}

		[Browsable(false)]
		public SolidBrush RelationalNodeFillSelected {
			get { return _brRelationalNodeSelectedFill; }
		}

		/// <summary>
		/// Writes both truth-table brushes, which are exposed through TruthTableNodeFill and
		/// TruthTableNodeFillSelected.
		/// </summary>
		[Category("NodeGraph Panel Colors"), DisplayName("Truth Table Node Fill Color")]
		public Color TruthTableFillColor {
			get { return GetColor(_brTruthTableNodeFill); }
			set {
				SetColor(ref _brTruthTableNodeFill, value);
				SetSelectedColor(ref _brTruthTableNodeSelectedFill, value);
			}
		}

		[Browsable(false)]
		public SolidBrush TruthTableNodeFill {
			get { return _brTruthTableNodeFill; }
		}

		[Browsable(false)]
		public SolidBrush TruthTableNodeFillSelected {
			get { return _brTruthTableNodeSelectedFill; }
		}

		[Browsable(false)]
		public SolidBrush XOrNodeFill {
			get { return _brXOrNodeFill; }
		}

		/// <summary>
		/// XOr brushes get no constructor default and are only touched through this setter.
		/// </summary>
		[Category("NodeGraph Panel Colors"), DisplayName("XOr Node Fill Color")]
		public Color XOrNodeFillColor {
			get { return GetColor(_brXOrNodeFill); }
			set {
				SetColor(ref _brXOrNodeFill, value);
				SetSelectedColor(ref _brXOrNodeSelectedFill, value);
			}
		}

		[Browsable(false)]
		public SolidBrush XOrNodeFillSelected {
			get { return _brXOrNodeSelectedFill; }
		}

		#endregion
	}
}
