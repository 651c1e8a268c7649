using System;
using System.Collections.Generic;

namespace SolraFen.NodeGraph
{
    /// <summary>
    /// Content and viewport of a NodeGraphPanel: nodes, links, selection, pan and zoom. ViewX and
    /// ViewY are the view-space point shown at the panel's top-left corner.
    /// </summary>
    public class NodeGraphView
    {
        #region Members

        internal const float MinZoom = 0.1f;
        internal const float MaxZoom = 4f;

        private NodeGraphPanel m_oParentPanel;
        private readonly List<NodeGraphNode> m_lNodeCollection = new List<NodeGraphNode>();
        private readonly List<NodeGraphNode> m_lSelectedItems = new List<NodeGraphNode>();
        private readonly List<NodeGraphLink> m_lLinks = new List<NodeGraphLink>();

        // Kept as floats so zooming around the cursor does not drift by rounding.
        private float m_fViewX;
        private float m_fViewY;
        private float m_fViewZoom = 1f;
        private float m_fCurrentViewZoom = 1f;

        #endregion

        #region Constructors

        public NodeGraphView(NodeGraphPanel p_Panel)
        {
            m_oParentPanel = p_Panel;
        }

        #endregion

        #region Properties

        public NodeGraphPanel ParentPanel
        {
            get { return m_oParentPanel; }
            internal set { m_oParentPanel = value; }
        }

        /// <summary>
        /// Every node, in drawing order: the last one is drawn on top.
        /// </summary>
        public List<NodeGraphNode> NodeCollection
        {
            get { return m_lNodeCollection; }
        }

        public List<NodeGraphNode> SelectedItems
        {
            get { return m_lSelectedItems; }
        }

        public List<NodeGraphLink> Links
        {
            get { return m_lLinks; }
        }

        /// <summary>
        /// View-space X at the panel's left edge. Setting it raises no event.
        /// </summary>
        public int ViewX
        {
            get { return (int)Math.Round(m_fViewX); }
            set { m_fViewX = value; }
        }

        /// <summary>
        /// View-space Y at the panel's top edge. Setting it raises no event.
        /// </summary>
        public int ViewY
        {
            get { return (int)Math.Round(m_fViewY); }
            set { m_fViewY = value; }
        }

        /// <summary>
        /// Zoom the view is at or is moving to. Setting it applies at once, clamped to the
        /// panel's range, and raises no event.
        /// </summary>
        public float ViewZoom
        {
            get { return m_fViewZoom; }
            set
            {
                if (float.IsNaN(value) || float.IsInfinity(value))
                {
                    return;
                }
                m_fViewZoom = ClampZoom(value);
                m_fCurrentViewZoom = m_fViewZoom;
            }
        }

        /// <summary>
        /// Zoom used for drawing. It equals ViewZoom except while a smooth zoom is under way.
        /// </summary>
        public float CurrentViewZoom
        {
            get { return m_fCurrentViewZoom; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Index of node in SelectedItems; -1 when it is not selected or is null.
        /// </summary>
        public int GetSelectionNodeIndex(NodeGraphNode node)
        {
            if (node == null)
            {
                return -1;
            }
            return m_lSelectedItems.IndexOf(node);
        }

        internal float ViewXF
        {
            get { return m_fViewX; }
            set { m_fViewX = value; }
        }

        internal float ViewYF
        {
            get { return m_fViewY; }
            set { m_fViewY = value; }
        }

        internal void SetTargetZoom(float zoom)
        {
            m_fViewZoom = ClampZoom(zoom);
        }

        internal void SetCurrentZoom(float zoom)
        {
            m_fCurrentViewZoom = ClampZoom(zoom);
        }

        /// <summary>
        /// Empties the graph and returns to the default viewport.
        /// </summary>
        internal void Reset()
        {
            m_lLinks.Clear();
            m_lSelectedItems.Clear();
            m_lNodeCollection.Clear();
            m_fViewX = 0f;
            m_fViewY = 0f;
            m_fViewZoom = 1f;
            m_fCurrentViewZoom = 1f;
        }

        internal static float ClampZoom(float zoom)
        {
            return Math.Max(MinZoom, Math.Min(MaxZoom, zoom));
        }

        #endregion
    }
}
