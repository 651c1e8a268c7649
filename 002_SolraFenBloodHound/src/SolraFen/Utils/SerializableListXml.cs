using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace SolraFen.Utils
{
    /// <summary>
    /// XML layout shared by the serializable lists: one element per item, named after the item
    /// type, carrying xsi:type with the item's runtime type. A null item is written with
    /// xsi:nil="true".
    /// </summary>
    internal static class SerializableListXml
    {
        private static readonly ConcurrentDictionary<string, XmlSerializer> _serializers =
            new ConcurrentDictionary<string, XmlSerializer>();

        /// <summary>
        /// Writes each item as an element named after <typeparamref name="T"/>.
        /// </summary>
        public static void WriteItems<T>(XmlWriter writer, IEnumerable<T> items, Type[] valueTypes)
        {
            string strElementName = ElementName(typeof(T));
            XmlSerializer serializer = null;
            // One empty entry stops the serializer declaring xsi and xsd on every item; the
            // writer declares a prefix itself where the enclosing document has none in scope.
            XmlSerializerNamespaces namespaces = new XmlSerializerNamespaces();
            namespaces.Add(string.Empty, string.Empty);

            foreach (T item in items)
            {
                if (item == null)
                {
                    writer.WriteStartElement(strElementName);
                    writer.WriteAttributeString("xsi", "nil", XmlSchema.InstanceNamespace, "true");
                    writer.WriteEndElement();
                    continue;
                }

                // The item is written through its declared type object, so the serializer always
                // adds xsi:type, even when the runtime type is T itself.
                if (serializer == null)
                    serializer = GetSerializer(typeof(object), strElementName, ItemTypes(typeof(T), valueTypes));
                serializer.Serialize(writer, item, namespaces);
            }
        }

        /// <summary>
        /// Reads the items of the list element the reader is on, then moves past its end tag.
        /// Whitespace between the items is skipped, since saved files are indented, and so are
        /// elements not named after <typeparamref name="T"/>.
        /// </summary>
        public static void ReadItems<T>(XmlReader reader, Type[] valueTypes, Action<T> add)
        {
            string strElementName = ElementName(typeof(T));
            XmlSerializer serializer = null;

            SkipIgnorable(reader);
            if (reader.NodeType != XmlNodeType.Element)
                return;

            bool bEmpty = reader.IsEmptyElement;
            reader.ReadStartElement();
            if (bEmpty)
                return;

            while (true)
            {
                SkipIgnorable(reader);
                if (reader.EOF || reader.NodeType == XmlNodeType.EndElement)
                    break;

                if (reader.NodeType != XmlNodeType.Element)
                {
                    reader.Read();
                    continue;
                }

                if (reader.LocalName != strElementName)
                {
                    reader.Skip();
                    continue;
                }

                if (IsNil(reader))
                {
                    add(default(T));
                    reader.Skip();
                    continue;
                }

                // Declared as T: an item with no xsi:type is read as T, otherwise xsi:type picks
                // T or one of the value types.
                if (serializer == null)
                    serializer = GetSerializer(typeof(T), strElementName, ItemTypes(typeof(T), valueTypes));
                add((T)serializer.Deserialize(reader));
            }

            if (reader.NodeType == XmlNodeType.EndElement)
                reader.ReadEndElement();
        }

        /// <summary>
        /// The element name of one item: the item type's name.
        /// </summary>
        private static string ElementName(Type itemType)
        {
            return itemType.Name;
        }

        /// <summary>
        /// T first, then the value types without repeats or nulls.
        /// </summary>
        private static Type[] ItemTypes(Type itemType, Type[] valueTypes)
        {
            List<Type> types = new List<Type> { itemType };
            if (valueTypes != null)
            {
                foreach (Type t in valueTypes)
                {
                    if (t != null && !types.Contains(t))
                        types.Add(t);
                }
            }
            return types.ToArray();
        }

        /// <summary>
        /// Serializers are cached: each new one costs a code generation pass (and, with a root
        /// override, would never be reused by the framework).
        /// </summary>
        private static XmlSerializer GetSerializer(Type declaredType, string strRootName, Type[] itemTypes)
        {
            string strKey = declaredType.AssemblyQualifiedName + "|" + strRootName + "|"
                            + string.Join("|", itemTypes.Select(t => t.AssemblyQualifiedName));
            return _serializers.GetOrAdd(strKey, k =>
                new XmlSerializer(declaredType, null, itemTypes, new XmlRootAttribute(strRootName), null));
        }

        private static bool IsNil(XmlReader reader)
        {
            string strNil = reader.GetAttribute("nil", XmlSchema.InstanceNamespace);
            return strNil != null && XmlConvert.ToBoolean(strNil.Trim());
        }

        /// <summary>
        /// Moves over whitespace, comments and processing instructions. Some readers (Mono's reader
        /// over an XElement) report indentation as Text rather than Whitespace.
        /// </summary>
        private static void SkipIgnorable(XmlReader reader)
        {
            while (!reader.EOF)
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Whitespace:
                    case XmlNodeType.SignificantWhitespace:
                    case XmlNodeType.Comment:
                    case XmlNodeType.ProcessingInstruction:
                    case XmlNodeType.XmlDeclaration:
                    case XmlNodeType.None:
                        reader.Read();
                        continue;
                    case XmlNodeType.Text:
                        if (string.IsNullOrWhiteSpace(reader.Value))
                        {
                            reader.Read();
                            continue;
                        }
                        return;
                    default:
                        return;
                }
            }
        }
    }
}
