namespace SolraFen.NodeGraph
{
    /// <summary>
    /// Result of a hit test: what was hit and, where it applies, the node, connector or link.
    /// </summary>
    public class HitInfo
    {
        public HitInfo()
            : this(HitType.Nothing, null, null)
        {
        }

        public HitInfo(HitType p_HitType, NodeGraphNode p_Node, NodeGraphConnector p_Connector)
        {
            HitType = p_HitType;
            Node = p_Node;
            Connector = p_Connector;
        }

        public HitType HitType { get; set; }

        public NodeGraphNode Node { get; set; }

        public NodeGraphConnector Connector { get; set; }

        /// <summary>
        /// The link that was hit when HitType is Link; null otherwise.
        /// </summary>
        public NodeGraphLink Link { get; set; }
    }
}
