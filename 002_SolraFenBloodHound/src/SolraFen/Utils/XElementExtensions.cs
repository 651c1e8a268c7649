using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace SolraFen.Utils
{
    /// <summary>
    /// Renaming helpers for upgrading saved XML. A type is named by an attribute whose local name
    /// is "type": xsi:type on serialized items, or a plain type attribute.
    /// </summary>
    public static class XElementExtensions
    {
        private const string TypeAttributeName = "type";

        /// <summary>
        /// The descendants named <paramref name="elementName"/> whose type attribute names
        /// <paramref name="typeName"/>, for example solvers written as
        /// &lt;ConfidenceSolver xsi:type="BarLength"&gt;. The result is a list, so renaming inside
        /// the matches does not disturb it.
        /// </summary>
        public static IEnumerable<XElement> DescendantsDerivedOfType(this XElement source, string elementName, string typeName)
        {
            return source.Descendants(elementName)
                         .Where(e => e.Attributes().Any(a => IsTypeAttribute(a) && ValueMatches(a.Value, typeName)))
                         .ToList();
        }

        /// <summary>
        /// Renames the direct children of <paramref name="source"/> named
        /// <paramref name="oldName"/>, keeping their contents.
        /// </summary>
        public static void RenameChildElements(this XElement source, string oldName, string newName)
        {
            foreach (XElement child in source.Elements(oldName).ToList())
                child.Name = newName;
        }

        /// <summary>
        /// Renames the direct children named <paramref name="oldName"/> of each element.
        /// </summary>
        public static void RenameChildElements(this IEnumerable<XElement> source, string oldName, string newName)
        {
            foreach (XElement element in source.ToList())
                element.RenameChildElements(oldName, newName);
        }

        /// <summary>
        /// Renames the direct children of each element by the old-to-new name map. Each child is
        /// renamed at most once, so chained entries (A to B, B to C) do not run into each other.
        /// </summary>
        public static void RenameChildElements(this IEnumerable<XElement> source, IDictionary<string, string> mapping)
        {
            foreach (XElement element in source.ToList())
            {
                foreach (XElement child in element.Elements().ToList())
                {
                    string strNewName;
                    if (child.Name.Namespace == XNamespace.None && mapping.TryGetValue(child.Name.LocalName, out strNewName))
                        child.Name = strNewName;
                }
            }
        }

        /// <summary>
        /// In each element, sets the text of the direct children named <paramref name="childName"/>
        /// from <paramref name="oldValue"/> to <paramref name="newValue"/>; other values stay.
        /// </summary>
        public static void RenameValues(this IEnumerable<XElement> source, string childName, string oldValue, string newValue)
        {
            foreach (XElement element in source.ToList())
            {
                foreach (XElement child in element.Elements(childName))
                {
                    if (!child.HasElements && child.Value == oldValue)
                        child.Value = newValue;
                }
            }
        }

        /// <summary>
        /// In each element, sets the attributes named <paramref name="attributeName"/> (any
        /// namespace) whose value is <paramref name="oldValue"/> to <paramref name="newValue"/>.
        /// </summary>
        public static void RenameAttribute(this IEnumerable<XElement> source, string attributeName, string oldValue, string newValue)
        {
            foreach (XElement element in source.ToList())
            {
                foreach (XAttribute attr in element.Attributes().Where(a => !a.IsNamespaceDeclaration && a.Name.LocalName == attributeName))
                {
                    if (ValueMatches(attr.Value, oldValue))
                        attr.Value = ReplaceValue(attr.Value, newValue);
                }
            }
        }

        /// <summary>
        /// In <paramref name="source"/> and its descendants named <paramref name="elementName"/>,
        /// renames the values of the attributes named <paramref name="attributeName"/> (any
        /// namespace) by the old-to-new value map.
        /// </summary>
        public static void MassRenameAllAttributeValues(this XElement source, string elementName, string attributeName, IDictionary<string, string> mapping)
        {
            foreach (XElement element in source.DescendantsAndSelf(elementName).ToList())
            {
                foreach (XAttribute attr in element.Attributes().Where(a => !a.IsNamespaceDeclaration && a.Name.LocalName == attributeName))
                {
                    string strNewValue;
                    if (mapping.TryGetValue(LocalPart(attr.Value), out strNewValue))
                        attr.Value = ReplaceValue(attr.Value, strNewValue);
                }
            }
        }

        private static bool IsTypeAttribute(XAttribute attr)
        {
            return !attr.IsNamespaceDeclaration && attr.Name.LocalName == TypeAttributeName;
        }

        /// <summary>
        /// A value matches with or without a namespace prefix ("q1:Name" matches "Name").
        /// </summary>
        private static bool ValueMatches(string strValue, string strWanted)
        {
            return string.Equals(strValue, strWanted, StringComparison.Ordinal)
                || string.Equals(LocalPart(strValue), strWanted, StringComparison.Ordinal);
        }

        private static string LocalPart(string strValue)
        {
            int iColon = strValue.IndexOf(':');
            return iColon >= 0 ? strValue.Substring(iColon + 1) : strValue;
        }

        /// <summary>
        /// The new value, keeping the prefix of the old one when it had one.
        /// </summary>
        private static string ReplaceValue(string strOldValue, string strNewValue)
        {
            int iColon = strOldValue.IndexOf(':');
            return iColon >= 0 && strNewValue.IndexOf(':') < 0 ? strOldValue.Substring(0, iColon + 1) + strNewValue : strNewValue;
        }
    }
}
