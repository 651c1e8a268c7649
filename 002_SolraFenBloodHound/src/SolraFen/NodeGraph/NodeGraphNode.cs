/*
 * Models one box of a node graph in view-space units: its position, size, title, comment, ordered
 * input and output connector lists and optional own colours. Hit rectangles and connector squares
 * are computed from those values, and GetConnectorArea is what each connector's DrawArea asks for,
 * so a connector's place follows from its list index. Panel settings such as header size, hit
 * bleed, fonts and brushes are read through the view's ParentPanel, with fixed defaults when there
 * is none. Draw raises onPreDraw and then paints layer by layer, mapping every view rectangle
 * through the panel's ViewToControlF. Once AutoResize has run, FitIfAutoSized refits width and
 * height from the measured text and connector counts.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Xml.Linq;

using SolraFen.NodeGraph.Xml;

namespace SolraFen.NodeGraph
{
    /// <summary>
    /// Box on the graph: a header with icon, title and delete button, an optional comment, and
    /// named input connectors on the left edge and output connectors on the right. Position, size
    /// and hit rectangles are in view space.
    /// </summary>
    public class NodeGraphNode
    {
        #region Members

        // Layout, in view units.
        private const int ConnectorSize = 8;
        /// <summary>
        /// Each connector takes one row of this height, and its square is centred vertically in
        /// that row, so Fit and GetConnectorArea must use the same value.
        /// </summary>
        private const int ConnectorRowHeight = 16;
        private const int CommentHeight = 14;
        private const int TextMargin = 6;
        private const int IconSize = 16;
        private const int DeleteButtonSize = 12;
        private const int MinimumWidth = 48;
        private const int DefaultHeaderSize = 24;

        /// <summary>
        /// Shared by all nodes and created on first use in Measure; it only measures text and is
        /// never drawn on.
        /// </summary>
        private static Graphics s_gMeasure;

        /// <summary>
        /// View the node belongs to; set before any derived constructor runs.
        /// </summary>
        protected NodeGraphView m_oView;

        private int m_iX;
        private int m_iY;
        /// <summary>
        /// Width and height keep these values until a setter, AutoResize or FitIfAutoSized changes
        /// them.
        /// </summary>
        private int m_iWidth = 96;
        private int m_iHeight = 48;
        private string m_sName = string.Empty;
        private string m_sComment = string.Empty;
        private bool m_bCanBeSelected;
        private bool m_bHotTracked;
        private bool m_bHotTrackTitle;
        /// <summary>
        /// Set by AutoResize; nothing here clears it, so from then on FitIfAutoSized refits on
        /// every call.
        /// </summary>
        private bool m_bAutoSize;
        /// <summary>
        /// List order is layout order: index 0 is the top row on its edge.
        /// </summary>
        private readonly List<NodeGraphConnector> m_lInputConnectors = new List<NodeGraphConnector>();
        private readonly List<NodeGraphConnector> m_lOutputConnectors = new List<NodeGraphConnector>();
        /// <summary>
        /// Null means the panel's colour is used; a value overrides it for this node only.
        /// </summary>
        private Color? m_cNodeFillColor;
        private Color? m_cNodeOutlineColor;
        private Color? m_cNodeOutlineSelectedColor;
        /// <summary>
        /// Cached by GetOwnBrush and recoloured in place when the colour changes, rather than a new
        /// brush being made on every paint.
        /// </summary>
        private SolidBrush m_brNodeFill;
        private SolidBrush m_brNodeFillSelected;

        #endregion

        #region Events

        /// <summary>
        /// Raised just before the node is drawn, so it can adjust its colours.
        /// </summary>
        public event PaintEventHandler onPreDraw;

        #endregion

        #region Constructors

        /// <summary>
        /// Calls no virtual member, so derived classes may rely on fields they set afterwards.
        /// </summary>
        public NodeGraphNode(int p_X, int p_Y, NodeGraphView p_View, bool p_CanBeSelected)
        {
            m_iX = p_X;
            m_iY = p_Y;
            m_oView = p_View;
            m_bCanBeSelected = p_CanBeSelected;
        }

        /// <summary>
        /// Reads X, Y, Name and Comment from the element's attributes; missing ones keep their
        /// defaults. Adds no connectors.
        /// </summary>
        public NodeGraphNode(XmlTreeNode p_Input, NodeGraphView p_View)
        {
            // Nodes loaded from XML are always selectable.
            m_oView = p_View;
            m_bCanBeSelected = true;

            // With no element, position, name and comment keep their field defaults of zero and
            // empty.
            XElement element = p_Input != null ? p_Input.Element : null;
            if (element != null)
            {
                // ReadInt returns the current value when the attribute is missing or not an
                // integer, so a bad X leaves the node at 0.
                m_iX = ReadInt(element, "X", m_iX);
                m_iY = ReadInt(element, "Y", m_iY);
                // The explicit string conversion of XAttribute gives null for a missing attribute,
                // which becomes an empty name.
                m_sName = (string)element.Attribute("Name") ?? string.Empty;
                m_sComment = (string)element.Attribute("Comment") ?? string.Empty;
            }
        }

        #endregion

        #region Properties

        public virtual int X
        {
            get { return m_iX; }
            set { m_iX = value; }
        }

        public virtual int Y
        {
            get { return m_iY; }
            set { m_iY = value; }
        }

        public int Width
        {
            get { return m_iWidth; }
            set { m_iWidth = value; }
        }

        public int Height
        {
            get { return m_iHeight; }
            set { m_iHeight = value; }
        }

        /// <summary>
        /// Title shown in the header.
        /// </summary>
        public virtual string Name
        {
            get { return m_sName; }
            set { m_sName = value ?? string.Empty; }
        }

        /// <summary>
        /// Second line of text, shown when NodeDrawOptions asks for it.
        /// </summary>
        public virtual string Comment
        {
            get { return m_sComment; }
            set { m_sComment = value ?? string.Empty; }
        }

        public bool CanBeSelected
        {
            get { return m_bCanBeSelected; }
            set { m_bCanBeSelected = value; }
        }

        /// <summary>
        /// Outlines the node in the panel's signal colour (with DrawOptions.Highlight).
        /// </summary>
        public bool HotTracked
        {
            get { return m_bHotTracked; }
            set { m_bHotTracked = value; }
        }

        /// <summary>
        /// Tints the header in the panel's signal colour.
        /// </summary>
        public bool HotTrackTitle
        {
            get { return m_bHotTrackTitle; }
            set { m_bHotTrackTitle = value; }
        }

        public List<NodeGraphConnector> InputConnectors
        {
            get { return m_lInputConnectors; }
        }

        public List<NodeGraphConnector> OutputConnectors
        {
            get { return m_lOutputConnectors; }
        }

        /// <summary>
        /// Own fill colour; null uses the panel's. Setting it does not repaint.
        /// </summary>
        public Color? NodeFillColor
        {
            get { return m_cNodeFillColor; }
            set { m_cNodeFillColor = value; }
        }

        /// <summary>
        /// Own outline colour; null uses the panel's. Setting it does not repaint.
        /// </summary>
        public Color? NodeOutlineColor
        {
            get { return m_cNodeOutlineColor; }
            set { m_cNodeOutlineColor = value; }
        }

        /// <summary>
        /// Own outline colour when selected; null uses the panel's. Setting it does not repaint.
        /// </summary>
        public Color? NodeOutlineSelectedColor
        {
            get { return m_cNodeOutlineSelectedColor; }
            set { m_cNodeOutlineSelectedColor = value; }
        }

        /// <summary>
        /// Node bounds widened by the connectors that stick out and the panel's hit-zone bleed.
        /// </summary>
        public Rectangle HitRectangle
        {
            get
            {
                // Connectors stick out half their size past the left and right edges, so only the
                // sides get that extra; the bleed is added on all four sides. Example: X=100,
                // width 96, bleed 3 gives side 7, so the rectangle starts at 93 and is 110 wide.
                int bleed = HitZoneBleed;
                int side = ConnectorSize / 2 + bleed;
                return new Rectangle(m_iX - side, m_iY - bleed, m_iWidth + 2 * side, m_iHeight + 2 * bleed);
            }
        }

        /// <summary>
        /// The header.
        /// </summary>
        public Rectangle HitTitleRectangle
        {
            // The header height is clamped to the node height so a node shorter than the header
            // yields no title area below its bottom.
            get { return new Rectangle(m_iX, m_iY, m_iWidth, Math.Min(HeaderSize, m_iHeight)); }
        }

        /// <summary>
        /// The body below the header.
        /// </summary>
        public Rectangle HitContentRectangle
        {
            get
            {
                // Uses the same clamped header, so the body is zero high when the node is no
                // taller than the header.
                int header = Math.Min(HeaderSize, m_iHeight);
                return new Rectangle(m_iX, m_iY + header, m_iWidth, m_iHeight - header);
            }
        }

        /// <summary>
        /// Delete button at the right of the header; empty for a node that cannot be deleted.
        /// </summary>
        public Rectangle HitDeleteButton
        {
            get
            {
                // Output-less nodes have an empty rectangle here, so hit tests never land on a
                // delete button for them.
                if (!IsDeletable)
                {
                    return Rectangle.Empty;
                }
                // Sits 4 units in from the right edge and is centred in the unclamped header.
                // Example: X=100, width 96, header 24 gives left 180 and top Y+6.
                return new Rectangle(m_iX + m_iWidth - 4 - DeleteButtonSize,
                                     m_iY + (HeaderSize - DeleteButtonSize) / 2,
                                     DeleteButtonSize,
                                     DeleteButtonSize);
            }
        }

        /// <summary>
        /// Image drawn at the left of the header with DrawOptions.StandardImages; none by default.
        /// </summary>
        protected virtual Image Icon
        {
            get { return null; }
        }

        protected virtual DrawOptions NodeDrawOptions
        {
            // The default leaves out gradient, bevel, plain outline and centred text; derived
            // nodes override this to change the look and Fit's layout together.
            get { return DrawOptions.BackGround | DrawOptions.Highlight | DrawOptions.StandardImages | DrawOptions.Connectors | DrawOptions.Comment; }
        }

        /// <summary>
        /// NodeFillColor's brush, else the panel's node fill.
        /// </summary>
        protected virtual SolidBrush NodeFill
        {
            get
            {
                if (m_cNodeFillColor.HasValue)
                {
                    // Reuses m_brNodeFill, only recolouring it if NodeFillColor changed since the
                    // last call.
                    return GetOwnBrush(ref m_brNodeFill, m_cNodeFillColor.Value);
                }
                NodeGraphPanel panel = Panel;
                return panel != null ? panel.NodeFill : null;
            }
        }

        /// <summary>
        /// A lighter NodeFillColor, else the panel's selected node fill.
        /// </summary>
        public virtual SolidBrush NodeFillSelected
        {
            get
            {
                if (m_cNodeFillColor.HasValue)
                {
                    // The selected brush is derived from the same own colour through
                    // NodeGraphPanel.Lighten with 0.35, cached in its own field.
                    return GetOwnBrush(ref m_brNodeFillSelected, NodeGraphPanel.Lighten(m_cNodeFillColor.Value, 0.35f));
                }
                NodeGraphPanel panel = Panel;
                return panel != null ? panel.NodeFillSelected : null;
            }
        }

        /// <summary>
        /// Brush of the title and comment; the panel's by default.
        /// </summary>
        protected virtual SolidBrush NodeText
        {
            get
            {
                NodeGraphPanel panel = Panel;
                return panel != null ? panel.NodeText : null;
            }
        }

        internal NodeGraphView OwnerView
        {
            get { return m_oView; }
        }

        /// <summary>
        /// A node without outputs is the end point of the graph (its result): it has no delete
        /// button and the panel does not delete it.
        /// </summary>
        internal bool IsDeletable
        {
            // Deletability rests only on having at least one output connector, whether or not any
            // of them is linked.
            get { return m_lOutputConnectors.Count > 0; }
        }

        private NodeGraphPanel Panel
        {
            get { return m_oView != null ? m_oView.ParentPanel : null; }
        }

        private int HeaderSize
        {
            get
            {
                NodeGraphPanel panel = Panel;
                // A negative panel header size is clamped to 0; with no panel the header is 24
                // units.
                return panel != null ? Math.Max(0, panel.NodeHeaderSize) : DefaultHeaderSize;
            }
        }

        private int HitZoneBleed
        {
            get
            {
                NodeGraphPanel panel = Panel;
                return panel != null ? Math.Max(0, panel.ConnectorHitZoneBleed) : 0;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Index of the connector within its own list (InputConnectors or OutputConnectors); -1
        /// when it is in neither.
        /// </summary>
        public int GetConnectorIndex(NodeGraphConnector p_Connector)
        {
            // Input list first, so a connector present in both lists reports its input index.
            int index = m_lInputConnectors.IndexOf(p_Connector);
            if (index < 0)
            {
                index = m_lOutputConnectors.IndexOf(p_Connector);
            }
            return index;
        }

        /// <summary>
        /// True when any connector of that type has a link.
        /// </summary>
        public bool HasConnections(ConnectorType p_Type)
        {
            // Also checks each connector's own Type, so a connector placed in the other type's
            // list is not counted.
            foreach (NodeGraphConnector connector in p_Type == ConnectorType.Input ? m_lInputConnectors : m_lOutputConnectors)
            {
                if (connector != null && connector.Type == p_Type && connector.Links.Count > 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Sizes the node to fit its title, comment and connectors, and keeps it fitted each
        /// time the panel paints. With p_Invalidate the panel is repainted.
        /// </summary>
        public void AutoResize(bool p_Invalidate)
        {
            // The flag is set before fitting so later FitIfAutoSized calls keep the size tracking
            // changes to name, comment or connectors.
            m_bAutoSize = true;
            Fit();
            if (p_Invalidate)
            {
                Invalidate();
            }
        }

        /// <summary>
        /// Repaints the panel that shows this node.
        /// </summary>
        public void Invalidate()
        {
            NodeGraphPanel panel = Panel;
            if (panel != null)
            {
                panel.Invalidate();
            }
        }

        internal Rectangle GetConnectorArea(NodeGraphConnector p_Connector)
        {
            bool bInput = true;
            // A connector in neither list gets an empty rectangle, which
            // NodeGraphConnector.DrawArea then passes on.
            int index = m_lInputConnectors.IndexOf(p_Connector);
            if (index < 0)
            {
                bInput = false;
                index = m_lOutputConnectors.IndexOf(p_Connector);
            }
            if (index < 0)
            {
                return Rectangle.Empty;
            }

            // Example: Y=50, header 24, no comment line gives ConnectorTop 74; index 2 gives
            // centreY 74+32+8=114, so an input square is (X-4, 110, 8, 8) on the left edge.
            int centreY = ConnectorTop + index * ConnectorRowHeight + ConnectorRowHeight / 2;
            int centreX = bInput ? m_iX : m_iX + m_iWidth;
            return new Rectangle(centreX - ConnectorSize / 2, centreY - ConnectorSize / 2, ConnectorSize, ConnectorSize);
        }

        internal void FitIfAutoSized()
        {
            if (m_bAutoSize)
            {
                Fit();
            }
        }

        /// <summary>
        /// Raises onPreDraw, then draws the node in control space: shadow, body, header, bevel,
        /// outline, icon, title, comment, connectors and delete button.
        /// </summary>
        internal void Draw(PaintEventArgs e)
        {
            NodeGraphPanel panel = Panel;
            if (panel == null)
            {
                return;
            }

            // Raised before options, colours and the visibility test are read, so a handler can
            // change this node's colours for this paint, and it runs even when the node is
            // off-screen.
            PaintEventHandler handler = onPreDraw;
            if (handler != null)
            {
                handler(this, e);
            }

            Graphics g = e.Graphics;
            // m_oView is not null here, because Panel returned a panel through it.
            float zoom = m_oView.CurrentViewZoom;
            DrawOptions options = NodeDrawOptions;
            bool bCentred = Has(options, DrawOptions.DrawTextCentered);
            bool bHighlight = Has(options, DrawOptions.Highlight);
            bool bSelected = m_oView.SelectedItems.Contains(this);
            // The same clamped header as the hit rectangles, so drawing and hit testing agree for
            // short nodes.
            int header = Math.Min(HeaderSize, m_iHeight);

            RectangleF rcNode = panel.ViewToControlF(new RectangleF(m_iX, m_iY, m_iWidth, m_iHeight));
            // The visible test uses a margin wider than the shadow's 4*zoom offset, so a node
            // whose shadow alone crosses the clip area is still painted.
            RectangleF rcVisible = RectangleF.Inflate(rcNode, 12f * zoom + 8f, 12f * zoom + 8f);
            if (!rcVisible.IntersectsWith(e.ClipRectangle))
            {
                return;
            }

            // RoundedRectangle caps this radius at half the smaller side of the node.
            float radius = 4f * zoom;
            using (GraphicsPath path = RoundedRectangle(rcNode, radius))
            {
                if (panel.DrawShadow)
                {
                    RectangleF rcShadow = rcNode;
                    rcShadow.Offset(4f * zoom, 4f * zoom);
                    using (GraphicsPath shadow = RoundedRectangle(rcShadow, radius))
                    using (SolidBrush brShadow = new SolidBrush(Color.FromArgb(72, 0, 0, 0)))
                    {
                        g.FillPath(brShadow, shadow);
                    }
                }

                // When no brush is available (own colour unset and no panel fill) the body is left
                // unfilled.
                SolidBrush fill = bSelected ? NodeFillSelected : NodeFill;
                if (fill != null)
                {
                    if (Has(options, DrawOptions.DrawGradient))
                    {
                        // The gradient rectangle is padded 1 unit above and below and kept at
                        // least 1 wide so it is never empty, which LinearGradientBrush needs; the
                        // gradient replaces the flat BackGround fill.
                        RectangleF rcGradient = new RectangleF(rcNode.X, rcNode.Y - 1f, Math.Max(rcNode.Width, 1f), rcNode.Height + 2f);
                        using (LinearGradientBrush brGradient = new LinearGradientBrush(rcGradient, NodeGraphPanel.Lighten(fill.Color, 0.45f), fill.Color, LinearGradientMode.Vertical))
                        {
                            g.FillPath(brGradient, path);
                        }
                    }
                    else if (Has(options, DrawOptions.BackGround))
                    {
                        g.FillPath(fill, path);
                    }
                }

                // Header, clipped to the rounded body.
                RectangleF rcHeader = new RectangleF(rcNode.X, rcNode.Y, rcNode.Width, header * zoom);
                // The header is a square-cornered rectangle, so drawing it under a clip to the
                // rounded path keeps its top corners inside the body; Restore removes that clip
                // before the outline and text are drawn.
                GraphicsState state = g.Save();
                g.SetClip(path, CombineMode.Intersect);
                g.FillRectangle(panel.NodeHeaderBrush, rcHeader);
                if (bHighlight)
                {
                    using (SolidBrush brGloss = new SolidBrush(Color.FromArgb(36, 255, 255, 255)))
                    {
                        // A faint white gloss over the top half of the header, only with
                        // Highlight.
                        g.FillRectangle(brGloss, rcHeader.X, rcHeader.Y, rcHeader.Width, rcHeader.Height / 2f);
                    }
                }
                if (m_bHotTrackTitle)
                {
                    using (SolidBrush brHot = new SolidBrush(Color.FromArgb(96, panel.NodeSignalValidColor)))
                    {
                        g.FillRectangle(brHot, rcHeader);
                    }
                }
                g.Restore(state);

                if (Has(options, DrawOptions.Draw3DStyle))
                {
                    DrawBevel(g, rcNode, radius, zoom);
                }

                if (bHighlight || Has(options, DrawOptions.DrawOutline))
                {
                    // Selected nodes use the selected outline colour and width 2; a hot-tracked
                    // node with Highlight overrides both with the signal colour, even when
                    // selected.
                    Color outline = bSelected
                        ? (m_cNodeOutlineSelectedColor ?? panel.NodeOutlineSelectedColor)
                        : (m_cNodeOutlineColor ?? panel.NodeOutlineColor);
                    float width = bSelected ? 2f : 1f;
                    if (bHighlight && m_bHotTracked)
                    {
                        outline = panel.NodeSignalValidColor;
                        width = 2f;
                    }
                    using (Pen pen = new Pen(outline, width))
                    {
                        g.DrawPath(pen, path);
                    }
                }
            }

            Image icon = Has(options, DrawOptions.StandardImages) ? Icon : null;
            if (icon != null)
            {
                // In view units the icon sits 4 in from the left edge and is centred vertically in
                // the header.
                g.DrawImage(icon, panel.ViewToControlF(new RectangleF(m_iX + 4, m_iY + (header - IconSize) / 2f, IconSize, IconSize)));
            }

            // Below the title threshold the title and comment are skipped, but connectors and the
            // delete button are still drawn.
            bool bShowText = zoom >= panel.NodeTitleZoomThreshold;
            using (StringFormat sf = new StringFormat(StringFormatFlags.NoWrap))
            {
                sf.LineAlignment = StringAlignment.Center;
                sf.Trimming = StringTrimming.EllipsisCharacter;

                if (bShowText)
                {
                    // Example, left-aligned, X=100, width 96, icon and delete button present: left
                    // = 100+3+20 = 123 and right = 196-3-16 = 177. Centred uses the larger side,
                    // 20, on both edges (123 to 173) so the text centres on the node.
                    int iconWidth = icon != null ? IconSize + 4 : 0;
                    int deleteWidth = IsDeletable ? DeleteButtonSize + 4 : 0;
                    float left;
                    float right;
                    if (bCentred)
                    {
                        int side = Math.Max(iconWidth, deleteWidth);
                        left = m_iX + TextMargin / 2f + side;
                        right = m_iX + m_iWidth - TextMargin / 2f - side;
                        sf.Alignment = StringAlignment.Center;
                    }
                    else
                    {
                        left = m_iX + TextMargin / 2f + iconWidth;
                        right = m_iX + m_iWidth - TextMargin / 2f - deleteWidth;
                        sf.Alignment = StringAlignment.Near;
                    }

                    // Width is kept at least 1 so a node too narrow for its icon and button gives
                    // no negative rectangle.
                    RectangleF rcTitle = panel.ViewToControlF(new RectangleF(left, m_iY, Math.Max(right - left, 1f), header));
                    DrawShadowedString(g, Name, panel.NodeScaledTitleFont, NodeText, panel.NodeTextShadowBrush, rcTitle, sf, zoom);

                    string comment = Comment;
                    if (!string.IsNullOrEmpty(comment))
                    {
                        // Centred text puts the comment in the whole body even without
                        // DrawOptions.Comment; otherwise the comment needs that flag and gets a
                        // strip of CommentHeight under the header.
                        if (bCentred)
                        {
                            RectangleF rcComment = panel.ViewToControlF(new RectangleF(m_iX + TextMargin, m_iY + header, m_iWidth - 2 * TextMargin, m_iHeight - header));
                            sf.Alignment = StringAlignment.Center;
                            DrawShadowedString(g, comment, panel.NodeScaledConnectorFont, NodeText, panel.NodeTextShadowBrush, rcComment, sf, zoom);
                        }
                        else if (Has(options, DrawOptions.Comment))
                        {
                            RectangleF rcComment = panel.ViewToControlF(new RectangleF(m_iX + TextMargin, m_iY + header, m_iWidth - 2 * TextMargin, CommentHeight));
                            sf.Alignment = StringAlignment.Near;
                            DrawShadowedString(g, comment, panel.NodeScaledConnectorFont, NodeText, panel.NodeTextShadowBrush, rcComment, sf, zoom);
                        }
                    }
                }

                if (Has(options, DrawOptions.Connectors))
                {
                    // A separate zoom threshold hides connector names while their squares stay
                    // visible.
                    bool bShowNames = zoom >= panel.NodeConnectorTextZoomTreshold;
                    DrawConnectors(g, panel, m_lInputConnectors, true, bShowNames, sf);
                    DrawConnectors(g, panel, m_lOutputConnectors, false, bShowNames, sf);
                }
            }

            if (IsDeletable)
            {
                // Drawn last so it lies over the header fill, gloss and title.
                DrawDeleteButton(g, panel, panel.ViewToControlF(HitDeleteButton), bSelected, zoom);
            }
        }

        private void DrawConnectors(Graphics g, NodeGraphPanel panel, List<NodeGraphConnector> connectors, bool bInput, bool bShowNames, StringFormat sf)
        {
            for (int i = 0; i < connectors.Count; i++)
            {
                NodeGraphConnector connector = connectors[i];
                if (connector == null)
                {
                    continue;
                }

                Rectangle rcView = GetConnectorArea(connector);
                RectangleF rc = panel.ViewToControlF(rcView);
                // A connector with any link uses the activated fill and outline.
                bool bActive = connector.Links.Count > 0;
                g.FillRectangle(bActive ? panel.ConnectorFillActivatedBrush : panel.ConnectorFillBrush, rc);
                using (Pen pen = new Pen(bActive ? panel.ConnectorOutlineActivatedColor : panel.ConnectorOutlineColor))
                {
                    g.DrawRectangle(pen, rc.X, rc.Y, rc.Width, rc.Height);
                }

                if (bShowNames && !string.IsNullOrEmpty(connector.Name))
                {
                    int centreY = rcView.Y + rcView.Height / 2;
                    // The text box spans the node between the two connector columns (X+7 to
                    // X+Width-7); alignment then places input names against the left edge and
                    // output names against the right.
                    RectangleF rcText = panel.ViewToControlF(new RectangleF(m_iX + ConnectorSize / 2 + 3, centreY - ConnectorRowHeight / 2f, m_iWidth - ConnectorSize - 6, ConnectorRowHeight));
                    // The StringFormat is shared with Draw, so its alignment is reset here for
                    // every connector.
                    sf.Alignment = bInput ? StringAlignment.Near : StringAlignment.Far;
                    g.DrawString(connector.Name, panel.NodeScaledConnectorFont, panel.ConnectorTextBrush, rcText, sf);
                }
            }
        }

        private static void DrawDeleteButton(Graphics g, NodeGraphPanel panel, RectangleF rc, bool bSelected, float zoom)
        {
            // More opaque when the node is selected (alpha 220 against 110).
            using (SolidBrush brButton = new SolidBrush(Color.FromArgb(bSelected ? 220 : 110, panel.NodeSignalInvalidColor)))
            {
                g.FillEllipse(brButton, rc);
            }
            // The white cross is inset 30% of the button width from each side.
            float inset = rc.Width * 0.3f;
            using (Pen pen = new Pen(Color.White, Math.Max(1f, 1.5f * zoom)))
            {
                g.DrawLine(pen, rc.X + inset, rc.Y + inset, rc.Right - inset, rc.Bottom - inset);
                g.DrawLine(pen, rc.Right - inset, rc.Y + inset, rc.X + inset, rc.Bottom - inset);
            }
        }

        private static void DrawBevel(Graphics g, RectangleF rc, float radius, float zoom)
        {
            // Lines start and end one radius short of the corners so they do not cross the rounded
            // arcs.
            float inset = Math.Max(1f, zoom);
            float width = Math.Max(1f, 1.5f * zoom);
            float l = rc.X + inset;
            float t = rc.Y + inset;
            float r = rc.Right - inset;
            float b = rc.Bottom - inset;
            using (Pen light = new Pen(Color.FromArgb(120, 255, 255, 255), width))
            using (Pen dark = new Pen(Color.FromArgb(120, 0, 0, 0), width))
            {
                g.DrawLine(light, l + radius, t, r - radius, t);
                g.DrawLine(light, l, t + radius, l, b - radius);
                g.DrawLine(dark, l + radius, b, r - radius, b);
                g.DrawLine(dark, r, t + radius, r, b - radius);
            }
        }

        private static void DrawShadowedString(Graphics g, string text, Font font, SolidBrush brText, SolidBrush brShadow, RectangleF rc, StringFormat sf, float zoom)
        {
            if (string.IsNullOrEmpty(text) || font == null || brText == null)
            {
                return;
            }
            if (brShadow != null)
            {
                // The shadow is offset at least one pixel, and more when zoomed in.
                float offset = Math.Max(1f, zoom);
                RectangleF rcShadow = rc;
                rcShadow.Offset(offset, offset);
                g.DrawString(text, font, brShadow, rcShadow, sf);
            }
            g.DrawString(text, font, brText, rc, sf);
        }

        /// <summary>
        /// Width from the widest of header, comment and connector names; height from the
        /// header, the comment line and one row per connector.
        /// </summary>
        private void Fit()
        {
            NodeGraphPanel panel = Panel;
            // Fit measures with NodeTitleFont and NodeConnectorFont, not the Scaled fonts Draw
            // uses; without a panel Control.DefaultFont is used for both.
            Font titleFont = panel != null ? panel.NodeTitleFont : Control.DefaultFont;
            Font smallFont = panel != null ? panel.NodeConnectorFont : Control.DefaultFont;

            DrawOptions options = NodeDrawOptions;
            bool bCentred = Has(options, DrawOptions.DrawTextCentered);
            int header = HeaderSize;

            int titleWidth = Measure(Name, titleFont);
            // Room for the icon is kept whenever icons are drawn, so Icon is not fetched here.
            int iconWidth = Has(options, DrawOptions.StandardImages) ? IconSize + 4 : 0;
            int deleteWidth = IsDeletable ? DeleteButtonSize + 4 : 0;
            // Example, left-aligned, title 50, icons on, deletable: 6+20+50+16+6 = 98. Centred
            // reserves the larger side twice: 50+2*(6+20) = 102.
            int width = bCentred
                ? titleWidth + 2 * (TextMargin + Math.Max(iconWidth, deleteWidth))
                : TextMargin + iconWidth + titleWidth + deleteWidth + TextMargin;

            string comment = Comment;
            // Same rule Draw uses for showing the comment: centred text, or the Comment flag.
            bool bComment = !string.IsNullOrEmpty(comment) && (bCentred || Has(options, DrawOptions.Comment));
            int commentWidth = bComment ? Measure(comment, smallFont) + 2 * TextMargin : 0;

            int connectorsWidth = 0;
            if (Has(options, DrawOptions.Connectors))
            {
                int inputWidth = MeasureNames(m_lInputConnectors, smallFont);
                int outputWidth = MeasureNames(m_lOutputConnectors, smallFont);
                // Names plus a connector half and 4 units of padding on each side, and a 12-unit
                // gap only when both sides have names. Example: inputs 30, outputs 40 gives
                // 30+40+16+12 = 98.
                connectorsWidth = inputWidth + outputWidth + 2 * (ConnectorSize / 2 + 4) + ((inputWidth > 0 && outputWidth > 0) ? 12 : 0);
                if (bCentred)
                {
                    // With centred text the comment shares the body with the connector names, so
                    // its width is added.
                    connectorsWidth += commentWidth;
                }
            }

            // Example: 3 inputs, 1 output and a left-aligned comment give 48+14 = 62, then 66
            // after the 4-unit pad; a 24 header makes the node 90 high.
            int body = Math.Max(m_lInputConnectors.Count, m_lOutputConnectors.Count) * ConnectorRowHeight;
            if (bComment)
            {
                // A centred comment overlaps the connector rows instead of adding a strip, needing
                // at least one row.
                body = bCentred ? Math.Max(body, ConnectorRowHeight) : body + CommentHeight;
            }
            body = Math.Max(body, ConnectorRowHeight) + 4;

            // The result is never narrower than MinimumWidth, 48.
            m_iWidth = Math.Max(Math.Max(MinimumWidth, width), Math.Max(commentWidth, connectorsWidth));
            m_iHeight = header + body;
        }

        private int ConnectorTop
        {
            get
            {
                DrawOptions options = NodeDrawOptions;
                // Must match Draw's condition for the comment strip, or connector squares would
                // overlap the comment line.
                bool bCommentLine = !Has(options, DrawOptions.DrawTextCentered)
                    && Has(options, DrawOptions.Comment)
                    && !string.IsNullOrEmpty(Comment);
                // The header is clamped to the node height here as well, keeping connector rows in
                // step with the hit rectangles.
                return m_iY + Math.Min(HeaderSize, m_iHeight) + (bCommentLine ? CommentHeight : 0);
            }
        }

        private static int MeasureNames(List<NodeGraphConnector> connectors, Font font)
        {
            int width = 0;
            foreach (NodeGraphConnector connector in connectors)
            {
                if (connector != null)
                {
                    // Null connectors are skipped; an empty list or all-blank names give 0.
                    width = Math.Max(width, Measure(connector.Name, font));
                }
            }
            return width;
        }

        private static int Measure(string text, Font font)
        {
            // Empty text or no font measures as 0 without touching the shared Graphics.
            if (string.IsNullOrEmpty(text) || font == null)
            {
                return 0;
            }
            if (s_gMeasure == null)
            {
                s_gMeasure = Graphics.FromImage(new Bitmap(1, 1));
            }
            // Rounded up so the fitted width is never narrower than the measured text.
            return (int)Math.Ceiling(s_gMeasure.MeasureString(text, font).Width);
        }

        private static bool Has(DrawOptions options, DrawOptions flag)
        {
            // True only when every bit of flag is set, not just any of them.
            return (options & flag) == flag;
        }

        private static SolidBrush GetOwnBrush(ref SolidBrush brush, Color color)
        {
            // The ref parameter lets each cache field be filled once and then only recoloured.
            if (brush == null)
            {
                brush = new SolidBrush(color);
            }
            else if (brush.Color != color)
            {
                brush.Color = color;
            }
            return brush;
        }

        private static GraphicsPath RoundedRectangle(RectangleF rc, float radius)
        {
            GraphicsPath path = new GraphicsPath();
            // The radius is capped at half the smaller side; below half a unit, as at small zoom,
            // a plain rectangle is used.
            radius = Math.Min(radius, Math.Min(rc.Width, rc.Height) / 2f);
            if (radius < 0.5f)
            {
                path.AddRectangle(rc);
                return path;
            }

            float d = radius * 2f;
            // Four quarter arcs clockwise from the top-left corner; the straight edges come from
            // the figure joining consecutive arcs.
            path.AddArc(rc.X, rc.Y, d, d, 180f, 90f);
            path.AddArc(rc.Right - d, rc.Y, d, d, 270f, 90f);
            path.AddArc(rc.Right - d, rc.Bottom - d, d, d, 0f, 90f);
            path.AddArc(rc.X, rc.Bottom - d, d, d, 90f, 90f);
            path.CloseFigure();
            return path;
        }

        private static int ReadInt(XElement element, string name, int defaultValue)
        {
            XAttribute attribute = element.Attribute(name);
            int value;
            // Invariant culture and NumberStyles.Integer accept only plain integers, so values
            // like "12.5" or "1,000" fall back to the default.
            if (attribute != null && int.TryParse(attribute.Value, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out value))
            {
                return value;
            }
            return defaultValue;
        }

        #endregion
    }
}
