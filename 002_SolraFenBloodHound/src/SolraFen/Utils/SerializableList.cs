using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace SolraFen.Utils
{
    /// <summary>
    /// A list that XmlSerializer writes item by item: each item is an element named after
    /// <typeparamref name="T"/> with xsi:type naming its runtime type, read back through
    /// <see cref="ValueTypes"/>.
    /// </summary>
    [Serializable]
    public class SerializableList<T> : List<T>, IXmlSerializable, ISerializable
    {
        private Type[] _valueTypes = Type.EmptyTypes;

        public SerializableList()
        {
        }

        public SerializableList(int capacity)
            : base(capacity)
        {
        }

        public SerializableList(IEnumerable<T> collection)
            : base(collection)
        {
        }

        /// <summary>
        /// Restores the items and value types written by <see cref="GetObjectData"/>.
        /// </summary>
        protected SerializableList(SerializationInfo info, StreamingContext context)
        {
            T[] items = (T[])info.GetValue("Items", typeof(T[]));
            if (items != null)
                AddRange(items);
            _valueTypes = (Type[])info.GetValue("ValueTypes", typeof(Type[])) ?? Type.EmptyTypes;
        }

        /// <summary>
        /// The item types, besides <typeparamref name="T"/>, that can stand in the list when it is
        /// written to or read from XML.
        /// </summary>
        public virtual Type[] ValueTypes
        {
            get { return _valueTypes; }
            set { _valueTypes = value ?? Type.EmptyTypes; }
        }

        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Replaces the contents with the items of the list element the reader is on.
        /// </summary>
        public virtual void ReadXml(XmlReader reader)
        {
            Clear();
            SerializableListXml.ReadItems<T>(reader, ValueTypes, Add);
        }

        public virtual void WriteXml(XmlWriter writer)
        {
            SerializableListXml.WriteItems<T>(writer, this, ValueTypes);
        }

        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Items", ToArray(), typeof(T[]));
            info.AddValue("ValueTypes", _valueTypes, typeof(Type[]));
        }
    }
}
