using System.Linq;
using System.Xml.Linq;
using Xml = System.Xml;
using System;
using System.Collections.Generic;
using SolraFen.Utils;

namespace SolraFen.BloodHound
{
	/// <summary>
	/// Moves a template's single root logic node under a shared XML node type, then splits the node
	/// data from the tree structure, keeping each node once by ID.
	/// </summary>
	public class Version8To9 : BloodHoundVersionTransform
	{
		protected override void OnHandleVersioningTransform(XElement sourceData)
		{
			//<LogicNode xsi:type="LogicOperationNode">...</LogicNode>
			XNamespace xsi = XNamespace.Get("http://www.w3.org/2001/XMLSchema-instance");
			foreach (var logicTemplate in sourceData.Descendants("LogicTemplate"))
			{
				var childNode = logicTemplate.Element("LogicOperationNode");
				if (childNode == null)
					childNode = logicTemplate.Element("LogicSolverValueNode");
				if (childNode != null)
				{
					// Convert the LogicOperationNode to a LogicNode with type attribrute
					var origType = childNode.Name.LocalName;
					// The old element name is kept in xsi:type so the node's concrete type is
					// still known after the rename.
					childNode.Name = "LogicNode";
					childNode.SetAttributeValue(xsi + "type", origType);
					// The node is detached before wrapping so it moves rather than being copied
					// into the new wrapper.
					childNode.Remove();

					// Create a new wrapping SerialResultNodeStructure for the LogicNode
					XElement newWrapperEl = new XElement("SerialResultNodeStructure");
					newWrapperEl.Add(childNode);

					// Add the BaseNode structure decendant to the logic template
					logicTemplate.Add(newWrapperEl);
				}

				// Rename the top-level orphan node structure
				logicTemplate.RenameChildElements("Orphans", "SerialOrphansStructure");

				// Pull and store all distinct logic nodes from the logic template
				HashSet<int> seenIds = new HashSet<int>();
				XElement serialNodesData = new XElement("SerialNodesData");
				// Runs after the root is wrapped and renamed, so root, orphan and nested child
				// nodes are all collected here.
				foreach (var node in logicTemplate.Descendants("LogicNode"))
				{
					var nodeId = int.Parse(node.Element("ID").Value);
					if (!seenIds.Contains(nodeId))
					{
						seenIds.Add(nodeId);
						// A deep copy, with its ChildNodes removed, so the flat list holds node
						// data only and the tree stays in place.
						var newNode = new XElement(node);
						var newNodeChilds = newNode.Element("ChildNodes");
						if (newNodeChilds != null)
							newNodeChilds.Remove();
						serialNodesData.Add(newNode);
					}
				}
				logicTemplate.Add(serialNodesData);

				// Sanitize the base serialized structures to not include duplicate nodes
				Action<XElement> sanitizeLogicStructure = (nodeStruct) =>
				{
					List<XElement> toDelete = new List<XElement>();
					foreach (var el in nodeStruct.Descendants())
					{
						// Only ID, ChildNodes and node elements survive, leaving a bare tree of
						// IDs that points into SerialNodesData.
						if (el.Name != "ID" && el.Name != "ChildNodes" && el.Name != "LogicNode")
							toDelete.Add(el);
						else if (el.Name == "LogicNode")
						{
							el.Name = "LogicNodeStructure";
							el.RemoveAttributes();
						}
					}
					// Removal is done in a second pass because removing elements while walking
					// Descendants would disturb the walk.
					foreach (var el in toDelete)
					{
						el.Remove();
					}
				};

				var resultNode = logicTemplate.Element("SerialResultNodeStructure");
				if (resultNode != null)
				{
					sanitizeLogicStructure(resultNode);

					// Rename the atomic child node
					var atomicChildNode = resultNode.Element("LogicNodeStructure");
					// The sanitized root node takes the wrapper's name and replaces the temporary
					// wrapper at template level.
					atomicChildNode.Name = "SerialResultNodeStructure";

					// Remove the temporary result node
					resultNode.Remove();

					// Add the new logic structure to the template root
					logicTemplate.Add(atomicChildNode);
				}

				// Sanitize the base serialized structures to not include duplicate nodes
				sanitizeLogicStructure(logicTemplate.Element("SerialOrphansStructure"));

			}
		}

		public override string BloodHoundVersion { get { return "1.101"; } }
		public override int FromFileVerion { get { return 8; } }
		public override int ToFileVersion { get { return 9; } }
	}
}
