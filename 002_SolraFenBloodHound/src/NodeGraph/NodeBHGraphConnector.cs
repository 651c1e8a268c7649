/*
 * Extends the base graph connector with two settable values, an integer Index and a RemoveOnDelete
 * flag, that it stores but never acts on itself.
 */
namespace SolraFen.BloodHound.NodeGraph
{
    using SolraFen.NodeGraph;

    public class NodeBHGraphConnector : NodeGraphConnector
    {
        #region members
        private bool _bRemoveOnDelete;
        private int _iIndex;
        #endregion

        #region properties
        public int Index
        {
            get { return _iIndex; }
            set { _iIndex = value; }
        }

        public bool RemoveOnDelete
        {
            get { return _bRemoveOnDelete; }
            set { _bRemoveOnDelete = value; }
        }
        #endregion
        
        #region constructors
        /// <summary>
        /// New connectors start with RemoveOnDelete true and Index -1, a value below any zero-based
        /// position, until a caller assigns them.
        /// </summary>
        public NodeBHGraphConnector(string p_Name, NodeGraphNode p_parent, ConnectorType p_ConnectorType)
            : base(p_Name, p_parent, p_ConnectorType)
        {
            _bRemoveOnDelete = true;
            _iIndex = -1;
        } 
        #endregion
    }
}
