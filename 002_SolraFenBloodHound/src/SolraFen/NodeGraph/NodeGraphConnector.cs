using System;
using System.Collections.Generic;
using System.Drawing;

namespace SolraFen.NodeGraph
{
    /// <summary>
    /// Named input or output of a node. Links are listed on both of their connectors; a link's
    /// Input is the source (an output connector) and its Output the target (an input connector).
    /// </summary>
    public class NodeGraphConnector
    {
        #region Members

        private string m_sName;
        private readonly NodeGraphNode m_oParent;
        private readonly ConnectorType m_eType;
        private readonly List<NodeGraphLink> m_lLinks = new List<NodeGraphLink>();

        #endregion

        #region Events

        /// <summary>
        /// Raised after a link was attached to this connector. The object is the caller's context
        /// (null when the user drew the link).
        /// </summary>
        public event Action<object, NodeGraphLink> OnLinkEstablished;

        /// <summary>
        /// Raised after a link was taken off this connector; Links no longer holds it.
        /// </summary>
        public event Action<object, NodeGraphLink> OnLinkDeleted;

        #endregion

        #region Constructors

        public NodeGraphConnector(string p_Name, NodeGraphNode p_Parent, ConnectorType p_ConnectorType)
        {
            m_sName = p_Name ?? string.Empty;
            m_oParent = p_Parent;
            m_eType = p_ConnectorType;
        }

        #endregion

        #region Properties

        public string Name
        {
            get { return m_sName; }
            set { m_sName = value ?? string.Empty; }
        }

        public NodeGraphNode Parent
        {
            get { return m_oParent; }
        }

        public ConnectorType Type
        {
            get { return m_eType; }
        }

        /// <summary>
        /// Links attached to this connector; never null.
        /// </summary>
        public List<NodeGraphLink> Links
        {
            get { return m_lLinks; }
        }

        /// <summary>
        /// Connector square in view space, centred on its node's left (input) or right (output)
        /// edge. Empty when the connector no longer belongs to its node.
        /// </summary>
        public Rectangle DrawArea
        {
            get { return m_oParent != null ? m_oParent.GetConnectorArea(this) : Rectangle.Empty; }
        }

        /// <summary>
        /// DrawArea in the panel's control space.
        /// </summary>
        public Rectangle DrawAreaControlSpace
        {
            get
            {
                NodeGraphPanel panel = (m_oParent != null && m_oParent.OwnerView != null) ? m_oParent.OwnerView.ParentPanel : null;
                if (panel == null)
                {
                    return DrawArea;
                }
                return Rectangle.Round(panel.ViewToControlF(DrawArea));
            }
        }

        #endregion

        #region Internal

        internal void RaiseLinkEstablished(object p_Context, NodeGraphLink p_Link)
        {
            Action<object, NodeGraphLink> handler = OnLinkEstablished;
            if (handler != null)
            {
                handler(p_Context, p_Link);
            }
        }

        internal void RaiseLinkDeleted(object p_Context, NodeGraphLink p_Link)
        {
            Action<object, NodeGraphLink> handler = OnLinkDeleted;
            if (handler != null)
            {
                handler(p_Context, p_Link);
            }
        }

        #endregion
    }
}
