/*
 * Removes redundant orphan nodes from each LogicTemplate. It gathers the IDs reachable from the
 * root node and from inside every orphan's ChildNodes tree. It then drops any orphan whose own ID
 * is already in that set or repeats an earlier orphan.
 */
using System.Linq;
using System.Xml.Linq;
using System;
using System.Collections.Generic;

namespace SolraFen.BloodHound
{
	public class Version5To6 : BloodHoundVersionTransform
	{
		protected override void OnHandleVersioningTransform(XElement sourceData)
		{
			foreach (var el in sourceData.Descendants("LogicTemplate"))
			{
				// The set is rebuilt for each template, so equal IDs in different templates do not
				// affect each other.
				HashSet<int> seenIds = new HashSet<int>();

				var baseNode = el.Element("LogicOperationNode");
				if (baseNode == null)
					baseNode = el.Element("LogicSolverValueNode");
				if (baseNode != null)
				{
					int id = int.Parse(baseNode.Element("ID").Value);
					seenIds.Add(id);
					AddChildsToHashSet(baseNode, seenIds);
				}

				var orphans = el.Element("Orphans");
				// Each template must have an Orphans element; otherwise Elements is called on null
				// and throws.
				foreach (var orphan in orphans.Elements())
				{
					// Only IDs below each orphan are added here, not the orphan's own ID. For
					// example, with orphans 5 (having child 7) and 7, orphan 7 is removed and
					// orphan 5 is kept.
					AddChildsToHashSet(orphan, seenIds);
				}

				var orphanNodes = orphans.Elements().ToList();
				List<XNode> markedForRemoval = new List<XNode>();
				foreach (var orphan in orphanNodes)
				{
					// Kept orphans add their ID as they pass, so a later orphan with the same ID
					// is removed.
					var id = int.Parse(((XElement)orphan).Element("ID").Value);
					if (seenIds.Contains(id))
						markedForRemoval.Add(orphan);
					else
						seenIds.Add(id);
				}

				foreach (var remove in markedForRemoval)
					remove.Remove();
			}
		}

		/// <summary>
		/// The recursive helper is a field assigned in the constructor, so the lambda can call
		/// itself through the field.
		/// </summary>
		Action<XElement, HashSet<int>> AddChildsToHashSet = null;
		public Version5To6()	: base()
		{
			// Walks the ChildNodes subtrees depth first, and each child must have an ID that
			// parses as an int.
			AddChildsToHashSet = (node, hs) =>
			{
				var childs = node.Element("ChildNodes");
				if (childs != null)
				{
					foreach (var child in childs.Elements())
					{
						var id = int.Parse(child.Element("ID").Value);
						if (!hs.Contains(id))
							hs.Add(id);
						AddChildsToHashSet(child, hs);
					}
				}
			};
		}

		public override string BloodHoundVersion { get { return "1.04"; } }
		public override int FromFileVerion { get { return 5; } }
		public override int ToFileVersion { get { return 6; } }
	}
}
