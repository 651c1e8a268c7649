using System;
using System.Xml.Serialization;
using SolraFen.Utils;
using NinjaTrader.Data;
using System.Collections.Generic;

namespace SolraFen.BloodHound
{
    /// <summary>
    /// Used for serializing a LogicNode and all its children
    /// </summary>
    [Serializable]
    public class LogicNodeStructure
    {
        private SerializableList<LogicNodeStructure> _ChildNodes = new SerializableList<LogicNodeStructure>();
        private int _iID;

        /// <summary>
        /// Recursively create a LogicNodeStructure from a LogicNode (parent node)
        /// </summary>
        /// <param name="node">parent node</param>
        /// <returns>parent structure</returns>
        public static LogicNodeStructure CreateFromLogicNode(LogicNode node)
        {
            if (node == null)
            {
                return null;
            }

            // Only the ID and child layout are stored; node settings must come from elsewhere when
            // loading.
            LogicNodeStructure ret = new LogicNodeStructure {ID = node.ID};

            if (node.ChildNodes != null)
            {
                for (int i = 0; i < node.ChildNodes.Count; i++)
                {
                    LogicNode nodeChild = node.ChildNodes[i];
                    // Null children are stored as null entries, keeping slot positions for fixed
                    // inputs.
                    LogicNodeStructure sd = CreateFromLogicNode(nodeChild);
                    ret.ChildNodes.Add(sd);
                }
            }

            return ret;
        }

        /// <summary>
        /// Make a new LogicNode from a parent Structure - recursive method, will go all the way down the tree
        /// </summary>
        /// <param name="source">parent structure</param>
        /// <param name="nodeObjects">nodes by ID</param>
        /// <returns>parent node</returns>
        public static LogicNode CreateLogicNodeFromStructure(LogicNodeStructure source, Dictionary<int, LogicNode> nodeObjects)
        {
            if (source == null)
            {
                return null;
            }

            // Every ID in the structure must be present in nodeObjects, or the lookup throws
            // KeyNotFoundException.
            LogicNode clone = nodeObjects[source.ID];
            // The existing children are replaced; for a solver value node the setter ignores this
            // and the getter returns null, so the following loop would fail if such a structure
            // had children.
            clone.ChildNodes = new LogicNodeCollection();
            foreach (LogicNodeStructure child in source.ChildNodes)
            {
                clone.ChildNodes.Add(CreateLogicNodeFromStructure(child, nodeObjects));
            }

            // Pads missing fixed slots with null, e.g. a relational node saved with one child gets
            // a null B so its index 1 exists.
            if ((clone.ChildNodes != null))
            {
                for (int i = clone.ChildNodes.Count; i < clone.NumberFixedChildren; i++)
                {
                    clone.ChildNodes.Add(null);
                }
            }
            return clone;
        }

        public SerializableList<LogicNodeStructure> ChildNodes
        {
            get
            {
                return _ChildNodes;
            }
            set
            {
                _ChildNodes = value;
            }
        }

        public int ID
        {
            get
            {
                return _iID;
            }
            set
            {
                _iID = value;
            }
        }
    }
}
