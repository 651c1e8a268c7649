/*
 * Holds one logic tree for a template: a result Node, a collection of orphan root nodes not
 * connected to it, threshold and confidence-compare settings, and graph view state. Evaluation
 * runs only from the result node and is clamped to 0..1. For serialization the graph is flattened:
 * SerialNodesData lists each distinct node by ID, while SerialResultNodeStructure and
 * SerialOrphansStructure describe the links, and OnDeserialization rebuilds the trees from them by
 * ID. After a rebuild, clone or renumbering, SetLogicNodeChildrenToParents refills every node's
 * parent links. The solver methods walk the result tree and each orphan tree to find, dirty or
 * remove nodes bound to a solver ID.
 */
using System;
using System.Text;
using System.ComponentModel;
using System.Collections.Generic;
using System.Runtime.Serialization;

using SolraFen.Utils;
using SolraFen.PlatformServices;

using NinjaTrader.Cbi;
using NinjaTrader.Utils;
using SolraFen;

using System.Xml.Serialization;

namespace SolraFen.BloodHound
{
    /// <summary>
    /// Implements IDeserializationCallback so the trees are rebuilt in OnDeserialization, after the
    /// serializer has restored the whole object graph, including the flat node list and the
    /// structure objects.
    /// </summary>
    [Serializable]
    public class LogicTemplate : ICloneable, 
    System.Runtime.Serialization.IDeserializationCallback
    {
        bool _bConfidenceUseCompare;
        bool _bOverrideThresholdSettings;
        double _dConfidenceCompareRatio;
        double _dLongThreshold;
        double _dShortThreshold;
        int _iID;
        LogicNode _Node;
        LogicNodeCollection _Orphans;
        /// <summary>
        /// These three serial fields hold the flattened form. The serialization setters and the
        /// structure getters fill them, and OnDeserialization sets all three back to null once the
        /// trees are rebuilt.
        /// </summary>
        LogicNodeCollection _SerialNodesData;
        SerializableList<LogicNodeStructure> _SerialOrphansStructure;
        LogicNodeStructure _SerialResultNodeStructure;
        ConfidenceSolverList _Solvers;
        string _strDescription;
        string _strName;

        // GraphState properties
        float _fZoom;
        int _iViewY, _iViewX;
        int _iRootX, _iRootY;

        /// <summary>
        /// Defaults: empty name and description, ID -1, both thresholds 0.8, and compare on with
        /// ratio 1.5. Override is left false and Solvers is left null.
        /// </summary>
        public LogicTemplate()
        { 
            // A new template starts with zoom NaN and both view offsets at int.MinValue. The root
            // position defaults to (100, -10).
            _fZoom = float.NaN;
            _iViewY = int.MinValue;
            _iViewX = int.MinValue;

            _iRootX = 100;
            _iRootY = -10;
            _Orphans = new LogicNodeCollection();
            _iID = -1;
            _dShortThreshold = 0.8;
            _dLongThreshold = 0.8;
            _bConfidenceUseCompare = true;
            _dConfidenceCompareRatio = 1.5;
            _strName = String.Empty;
            _strDescription = String.Empty;
            _iID = -1;
        }

        /// <summary>
        /// Applies the same defaults as the parameterless constructor, then takes the given ID,
        /// name and description. Solvers is still left null.
        /// </summary>
        public LogicTemplate(int id, string name, string description)
        { 
            _fZoom = float.NaN;
            _iViewY = int.MinValue;
            _iViewX = int.MinValue;

            _iRootX = 100;
            _iRootY = -10;
            _Orphans = new LogicNodeCollection();
            _iID = -1;
            _dShortThreshold = 0.8;
            _dLongThreshold = 0.8;
            _bConfidenceUseCompare = true;
            _dConfidenceCompareRatio = 1.5;
            _strName = name;
            _strDescription = description;
            _iID = id;
        }

        /// <summary>
        /// Gives the template, and every node reachable from Node and from each orphan root, a
        /// fresh ID from MathUtils.GenerateUniqueID, visiting depth first. Null nodes are skipped.
        /// A node reached by two paths is visited on each path and keeps the last ID it was given.
        /// </summary>
        public void AssignUniqueLogicIDs()
        {
            ID = MathUtils.GenerateUniqueID();

            Action<LogicNode> RecurseAssignIDs = null;
            RecurseAssignIDs = delegate(LogicNode node)
            {
                if (node != null)
                {
                    int uniqueID = MathUtils.GenerateUniqueID();
                    node.ID = uniqueID;

                    if (node.ChildNodes != null)
                    {
                        foreach (LogicNode childNode in node.ChildNodes)
                            RecurseAssignIDs(childNode);
                    }
                }
            };

            RecurseAssignIDs(Node);
            foreach (LogicNode orphanRoot in Orphans)
                RecurseAssignIDs(orphanRoot);

            // Runs only after every node has its new ID, so the parent links are rebuilt over the
            // final numbering.
            SetLogicNodeChildrenToParents();
        }

        // begin: cloning interface section
        public object Clone()
        {
            // Copies ID, name, description, root position, view offsets and zoom through the
            // constructor and initializer. Solvers is not copied, so the clone's list is null.
            LogicTemplate newTemplate = new LogicTemplate(ID, Name, Description)
            {
                RootX = RootX,
                RootY = RootY,
                ViewX = ViewX,
                ViewY = ViewY,
                Zoom = Zoom
            };

            // One map is shared across the result tree and all orphans, so a node reached more
            // than once is cloned once and its clone is reused. Lookups use the source node's ID;
            // entries are stored under the clone's ID.
            Dictionary<int, LogicNode> existingClones = new Dictionary<int, LogicNode>();

            // clone the nodes
            if (Node != null)
                newTemplate.Node = CloneNode(Node, existingClones, newTemplate);
            else
                newTemplate.Node = null;

            // Orphans are cloned with the same map, so a node that the result tree and an orphan
            // tree share maps to a single clone.
            foreach (LogicNode oldOrphan in _Orphans)
                newTemplate._Orphans.Add(CloneNode(oldOrphan, existingClones, newTemplate));

            // copy the properties
            newTemplate._dShortThreshold = _dShortThreshold;
            newTemplate._dLongThreshold = _dLongThreshold;
            newTemplate._bConfidenceUseCompare = _bConfidenceUseCompare;
            newTemplate._dConfidenceCompareRatio = _dConfidenceCompareRatio;
            newTemplate._bOverrideThresholdSettings = _bOverrideThresholdSettings;
            // CloneNode links the clones only through child lists, so parent links are rebuilt
            // here once every tree has been cloned.
            newTemplate.SetLogicNodeChildrenToParents();

            return newTemplate;
        }

        /// <summary>
        /// Works depth first. It returns the cached clone when one exists for the ID. Otherwise it
        /// clones the node and records it before descending, appends a clone of each child in
        /// order, and points the clone at the new template. A null child yields null, which is
        /// still appended, so child positions match the source.
        /// </summary>
        private LogicNode CloneNode(LogicNode node, Dictionary<int, LogicNode> existingClones, LogicTemplate newParent)
        {
            if (node == null)
                return null;

            if (existingClones.ContainsKey(node.ID))
                return existingClones[node.ID];

            LogicNode nodeClone = (LogicNode)node.Clone();
            existingClones.Add(nodeClone.ID, nodeClone);

            if (node.ChildNodes != null)
            {
                for (int iC = 0; iC < node.ChildNodes.Count; iC++)
                    nodeClone.ChildNodes.Add(CloneNode(node.ChildNodes[iC], existingClones, newParent));
            }

            nodeClone.LogicTemplate = newParent;
            return nodeClone;
        }
        // end: cloning interface section

        /// <summary>
        /// Evaluates the logic tree for the specified bar. The result is clamped
        /// to the range 0 to 1; a missing or disabled root node yields 0.
        /// </summary>
        public double EvaluateLogic(IIndicatorServices parent, MarketPosition direction, int iBarsAgo)
        {
            if (Node == null)
                return 0.00;

            if (!Node.Enabled)
                return 0.00;

            // Orphan trees are never evaluated here. Example: a raw result of 1.3 gives 1.0, and
            // -0.2 gives 0.0.
            return Math.Min(1.0, Math.Max(0.0, Node.Evaluate(parent, direction, iBarsAgo)));
        }

        /// <summary>
        /// Renders a node and its non-null children recursively, one line each. Every level before
        /// the last adds three spaces and the last adds "|--", followed by a two-digit index; for
        /// level 2 and index 3 the prefix is "   |--03". Operation nodes show their operation type.
        /// Solver nodes show the solver's type, name and ID looked up in the BloodHoundTemplate, or
        /// a placeholder when that ID is unknown. Other nodes show their display name.
        /// </summary>
        public static string NodeToString(BloodHoundTemplate template, int iLevel, int iIndex, LogicNode l)
        {
            StringBuilder builder = new StringBuilder();

            string tabs = String.Empty;
            for (int iC = 0; iC < iLevel; iC++)
            {
                if (iC == iLevel - 1)
                    tabs += "|--";
                else
                    tabs += "   ";
            }
            tabs += string.Format("{0:00}", iIndex);
            
            // A null node returns only "<NULL>", without the prefix or a line break.
            if (l == null)
                return "<NULL>";

            if (l is LogicOperationNode)
            {
                LogicOperationNode oper = (LogicOperationNode)l;
                builder.AppendFormat("{0}[LID:{1}] {2} {3}",
                    tabs, l.ID, oper.LogicOperationType.ToString(), l.Name);
            }
            else if (l is LogicSolverValueNode)
            {
                LogicSolverValueNode sln = (LogicSolverValueNode)l;
                ConfidenceSolver solver = template.GetSolverFromID(sln.SolverID);
                if(solver != null)
                    builder.AppendFormat("{0}[LID:{1}] {2} {3} (SID:{4})",
                        tabs, l.ID, solver.GetType().Name, solver.Name, solver.ID);
                else
                    builder.AppendFormat("{0}[LID:{1}] {2} (SID:{3})",
                        tabs, l.ID, "<Unknown solver ID>", sln.SolverID);
            }
            else
            {
                if(l != null)
                    builder.AppendFormat("{0}[LID:{1}] {2} {3}",
                        tabs, l.ID, l.GetType().GetDisplayNameFromAttributes(), l.Name);
            }

            // The label is added whenever ParentNodes is non-null, so an empty list prints " -
            // Parents:" with no IDs.
            if (l.ParentNodes != null)
            {
                builder.Append(" - Parents:");
                foreach (LogicNode parent in l.ParentNodes)
                    builder.AppendFormat(" [{0}]", parent.ID);
            }

            builder.AppendLine();
            // Children are printed only when HasChildren is true. Null entries are skipped but
            // still advance the index, so each child's number matches its slot.
            if (l.HasChildren && l.ChildNodes != null)
            {
                for (int iC = 0; iC < l.ChildNodes.Count; iC++)
                {
                    if (l.ChildNodes[iC] != null)
                        builder.Append(NodeToString(template, iLevel + 1, iC, l.ChildNodes[iC]));
                }
            }

            return builder.ToString();
        }

        // called by deserialization 
        public void OnDeserialization(object sender)
        {
            // Rebuilds the trees only when SerialNodesData was set during deserialization.
            // Otherwise it just refreshes parent links.
            if (_SerialNodesData != null)
            {
                Dictionary<int, LogicNode> dicNodesAccess = new Dictionary<int, LogicNode>();
                foreach (LogicNode nodeToSort in _SerialNodesData)
                {
                    // Each child list is emptied because links come solely from the structures.
                    // For duplicate IDs, the first node wins and later ones are ignored.
                    if (nodeToSort.ChildNodes != null)
                        nodeToSort.ChildNodes.Clear();

                    if (!dicNodesAccess.ContainsKey(nodeToSort.ID))
                        dicNodesAccess.Add(nodeToSort.ID, nodeToSort);
                }

                // Resolves the node IDs in each structure through the map. Assigning Node points
                // the result root at this template.
                Node = LogicNodeStructure.CreateLogicNodeFromStructure(_SerialResultNodeStructure, dicNodesAccess);
                Orphans = new LogicNodeCollection();
                foreach (LogicNodeStructure structure in _SerialOrphansStructure)
                    ((List<LogicNode>)Orphans).Add(LogicNodeStructure.CreateLogicNodeFromStructure(structure, dicNodesAccess));

                // Drops the flat copies so they are not kept alongside the rebuilt trees.
                _SerialNodesData = null;
                _SerialOrphansStructure = null;
                _SerialResultNodeStructure = null;
            }

            SetLogicNodeChildrenToParents();
        }

        // need to make sure any node using a changed solver is marked dirty
        public void OnSolverPropertyChanged(IIndicatorServices parent, SolraFen.BloodHound.ConfidenceSolver solver, string name, object oldValue)
        {
            // Dirties every solver node bound to the changed solver's ID, in the result tree and
            // in each orphan tree. The name and oldValue arguments are not used.
            if (Node != null)
                SetSolverNodeDirty(parent, solver, Node);

            foreach (LogicNode orphan in Orphans)
                SetSolverNodeDirty(parent, solver, orphan);
        }

        // when a solver is removed, the logic is adjusted and any solver nodes
        // based on that solver are deleted
        public void RemoveSolver(int iSolverID)
        {
            // A result root that is itself a matching solver node is dropped, leaving no result
            // node. A solver root with another ID is left as is. Any other root handles removal in
            // its own subtree through OnRemoveSolver.
            if (Node != null)
            {
                if (Node is LogicSolverValueNode)
                {
                    LogicSolverValueNode solverNode = (LogicSolverValueNode)Node;
                    if (solverNode.SolverID == iSolverID)
                        Node = null;
                }
                else
                    Node.OnRemoveSolver(iSolverID);
            }

            // Matching orphan roots are gathered first and removed after the loop, because
            // changing a List while enumerating it makes the foreach throw.
            LogicNodeCollection orphansToRemove = new LogicNodeCollection();
            foreach (LogicNode orphan in _Orphans)
            {
                if (orphan is LogicSolverValueNode)
                {
                    LogicSolverValueNode solverNode = (LogicSolverValueNode)orphan;
                    if (solverNode.SolverID == iSolverID)
                        ((List<LogicNode>)orphansToRemove).Add(solverNode);
                }
                else
                    orphan.OnRemoveSolver(iSolverID);
            }

            foreach (LogicNode orphanRoot in orphansToRemove)
                _Orphans.Remove(orphanRoot);
        }

        /// <summary>
        /// Marks the given node, or Node when none is given, and every descendant dirty, depth
        /// first. Expects that node and every child list on the way to be non-null, since none is
        /// checked.
        /// </summary>
        public void SetDirty(IIndicatorServices parent, LogicNode node = null)
        {
            if (node == null)
                node = Node;

            node.SetDirty(parent);
            foreach (LogicNode child in node.ChildNodes)
                SetDirty(parent, child);
        }

        /// <summary>
        /// Keeps two separate passes: every root is reset first, then every root sets itself as
        /// parent of its children. This way a reset on one tree never comes after links have been
        /// filled for another.
        /// </summary>
        public void SetLogicNodeChildrenToParents()
        {
            if (Node != null)
                Node.ResetParents();
            foreach (LogicNode node in Orphans)
                node.ResetParents();

            if (Node != null)
                Node.SetChildrentToParent();
            foreach (LogicNode node in Orphans)
                node.SetChildrentToParent();
        }

        /// <summary>
        /// Dirties the node when it is a solver node with the solver's ID. It then recurses into
        /// non-null children whatever the node's type, so solver nodes under any kind of parent are
        /// reached.
        /// </summary>
        private void SetSolverNodeDirty(IIndicatorServices parent, ConfidenceSolver solver, LogicNode node)
        {
            if (node is LogicSolverValueNode)
            {
                LogicSolverValueNode solverNode = (LogicSolverValueNode)node;
                if (solverNode.SolverID == solver.ID)
                    node.SetDirty(parent);
            }
            if (node.ChildNodes != null)
            {
                foreach (LogicNode child in node.ChildNodes)
                {
                    if (child != null)
                        SetSolverNodeDirty(parent, solver, child);
                }
            }
        }

        /// <summary>
        /// Prints the result tree first at level 0 and index 0; a missing result node prints
        /// "&lt;NULL&gt;". Each orphan tree follows, numbered by its position in Orphans.
        /// </summary>
        public string TemplateContentsToString(BloodHoundTemplate template)
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendFormat("Connected To Result Node:\r\n{0}\r\nOrphans:\r\n",
                NodeToString(template, 0, 0, Node));
            for (int iC = 0; iC < Orphans.Count; iC++)
                builder.Append(NodeToString(template, 0, iC, Orphans[iC]));

            return builder.ToString();
        }

        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Returns true when any orphan tree or the result tree holds a solver node with that ID.
        /// Orphans are checked first, and the search stops at the first match.
        /// </summary>
        public bool UsesSolverID(int iSolverID)
        {
            foreach (LogicNode orphan in _Orphans)
            {
                if (UsesSolverID(iSolverID, orphan))
                    return true;
            }

            return UsesSolverID(iSolverID, Node);
        }

        /// <summary>
        /// Descends only through LogicOperationNode children. A solver node matches by ID, and any
        /// other node type counts as not using the solver, with its subtree left unchecked.
        /// </summary>
        private bool UsesSolverID(int iSolverID, LogicNode node)
        {
            if (node == null)
                return false;

            if (node is LogicOperationNode)
            {
                LogicOperationNode operNode = (LogicOperationNode)node;
                foreach (LogicNode child in operNode.ChildNodes)
                {
                    if (child != null)
                    {
                        if (UsesSolverID(iSolverID, child))
                            return true;
                    }
                }
                return false;
            }

            if (node is LogicSolverValueNode)
            {
                LogicSolverValueNode solverNode = (LogicSolverValueNode)node;
                return (solverNode.SolverID == iSolverID);
            }

            return false;
        }

        #region Public Properties
        public string Description
        {
            get { return _strDescription; }
            set { _strDescription = value; }
        }

        public int ID
        {
            get { return _iID; }
            set
            {
                if (_iID != value)
                    _iID = value;
            }
        }

        public string Name
        {
            get { return _strName; }
            set { _strName = value; }
        }

        /// <summary>
        /// XmlIgnore keeps XmlSerializer off the live tree, so it sees the nodes only through the
        /// Serial properties. Setting a root points its LogicTemplate back here; its children are
        /// not touched.
        /// </summary>
        [XmlIgnore]
        public LogicNode Node
        {
            get { return _Node; }
            set
            {
                _Node = value;
                if (_Node != null)
                    _Node.LogicTemplate = this;
            }
        }

        /// <summary>
        /// Takes only a different collection instance. Each node in it at assignment time is
        /// pointed at this template; nodes added later are not.
        /// </summary>
        [XmlIgnore]
        public LogicNodeCollection Orphans
        {
            get { return _Orphans; }
            set
            {
                if (_Orphans != value)
                {
                    _Orphans = value;
                    foreach (LogicNode node in _Orphans)
                        node.LogicTemplate = this;
                }
            }
        }

        public int RootX
        {
            get { return _iRootX; }
            set { _iRootX = value; }
        }

        public int RootY
        {
            get { return _iRootY; }
            set { _iRootY = value; }
        }

        /// <summary>
        /// The getter walks the result tree and each orphan tree and returns each distinct ID once,
        /// so a node shared by several parents appears a single time. Its order is whatever the
        /// dictionary yields.
        /// </summary>
        public LogicNodeCollection SerialNodesData
        {
            get
            {
                Dictionary<int, LogicNode> parents = new Dictionary<int, LogicNode>();
                Action<LogicNode, Dictionary<int, LogicNode>> RecordNodes = null;
                RecordNodes = delegate(LogicNode node, Dictionary<int, LogicNode> dicRecord)
                {
                    if (node != null)
                    {
                        if(!dicRecord.ContainsKey(node.ID))
                            dicRecord.Add(node.ID, node);

                        if (node.ChildNodes != null)
                        {
                            foreach (LogicNode child in node.ChildNodes)
                            {
                                if (child != null)
                                    RecordNodes(child, dicRecord);
                            }
                        }
                    }
                };

                if (Node != null)
                    RecordNodes(Node, parents);
                foreach (LogicNode node in Orphans)
                    RecordNodes(node, parents);

                return new LogicNodeCollection(parents.Values); 
            }
            // Only stores the list and points each node at this template. The trees are built
            // later, in OnDeserialization.
            set
            {
                _SerialNodesData = value;
                if (_SerialNodesData != null)
                {
                    foreach (LogicNode node in _SerialNodesData)
                        node.LogicTemplate = this;
                }
            }
        }

        public SerializableList<LogicNodeStructure> SerialOrphansStructure
        {
            get 
            {
                // Rebuilds a structure for each orphan on every read and also keeps it in the
                // field. The setter stores what deserialization supplies.
                _SerialOrphansStructure = new SerializableList<LogicNodeStructure>();
                foreach (LogicNode orphan in Orphans)
                    ((List<LogicNodeStructure>)_SerialOrphansStructure).Add(LogicNodeStructure.CreateFromLogicNode(orphan));

                return _SerialOrphansStructure; 
            }
            set 
            { 
                _SerialOrphansStructure = value; 
            }
        }

        public LogicNodeStructure SerialResultNodeStructure
        {
            get 
            {
                // Recomputed from the current Node on each read and kept in the field for
                // OnDeserialization.
                _SerialResultNodeStructure = LogicNodeStructure.CreateFromLogicNode(Node);
                return _SerialResultNodeStructure; 
            }
            set
            {
                _SerialResultNodeStructure = value;
            }
        }

        public double LongThreshold
        {
            get { return _dLongThreshold; }
            set { _dLongThreshold = value; }
        }

        public double ShortThreshold
        {
            get { return _dShortThreshold; }
            set { _dShortThreshold = value; }
        }

        /// <summary>
        /// Clears the current list in place before replacing it. Anyone else holding that list sees
        /// it emptied, including when the same list is assigned again.
        /// </summary>
        public ConfidenceSolverList Solvers
        {
            get { return _Solvers; }
            set 
            { 
                if (_Solvers != null)
                    _Solvers.Clear();
                _Solvers = value; 
            }
        }

        public bool ConfidenceUseCompare
        {
            get { return _bConfidenceUseCompare; }
            set { _bConfidenceUseCompare = value; }
        }

        public double ConfidenceCompareRatio
        {
            get { return _dConfidenceCompareRatio; }
            set { _dConfidenceCompareRatio = value; }
        }

        public bool OverrideThresholdSettings
        {
            get { return _bOverrideThresholdSettings; }
            set { _bOverrideThresholdSettings = value; }
        }

        // Graph state properties
        public int ViewX
        {
            get { return _iViewX; }
            set { _iViewX = value; }
        }

        public int ViewY
        {
            get { return _iViewY; }
            set { _iViewY = value; }
        }

        public float Zoom
        {
            get { return _fZoom; }
            set { _fZoom = value; }
        }
        #endregion
    }
}
