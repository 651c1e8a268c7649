using System;
using System.Collections.Generic;

namespace SolraFen.NodeGraph
{
    /// <summary>
    /// Node a panel event is about (deleted, entered or left by the mouse).
    /// </summary>
    public class NodeGraphPanelNodeEventArgs : EventArgs
    {
        private readonly NodeGraphNode m_oNode;

        public NodeGraphPanelNodeEventArgs(NodeGraphNode p_Node)
        {
            m_oNode = p_Node;
        }

        public NodeGraphNode Node
        {
            get { return m_oNode; }
        }
    }

    /// <summary>
    /// Links that were just created or destroyed.
    /// </summary>
    public class NodeGraphPanelLinkEventArgs : EventArgs
    {
        private readonly List<NodeGraphLink> m_lLinks;

        public NodeGraphPanelLinkEventArgs(List<NodeGraphLink> p_Links)
        {
            m_lLinks = p_Links ?? new List<NodeGraphLink>();
        }

        public List<NodeGraphLink> Links
        {
            get { return m_lLinks; }
        }
    }

    /// <summary>
    /// Raised when the selection changes or is cleared; the selection itself is View.SelectedItems.
    /// </summary>
    public class NodeGraphPanelSelectionEventArgs : EventArgs
    {
    }

    /// <summary>
    /// Pan and zoom of the view after the user scrolled or zoomed.
    /// </summary>
    public class NodeGraphPanelScrollingArgs : EventArgs
    {
        private readonly int m_iViewX;
        private readonly int m_iViewY;
        private readonly float m_fZoom;

        public NodeGraphPanelScrollingArgs(int p_ViewX, int p_ViewY, float p_Zoom)
        {
            m_iViewX = p_ViewX;
            m_iViewY = p_ViewY;
            m_fZoom = p_Zoom;
        }

        public int ViewX
        {
            get { return m_iViewX; }
        }

        public int ViewY
        {
            get { return m_iViewY; }
        }

        public float Zoom
        {
            get { return m_fZoom; }
        }
    }
}
