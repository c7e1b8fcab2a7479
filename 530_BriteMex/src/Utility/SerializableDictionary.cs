/*
 * Lets XmlSerializer store a Dictionary by implementing IXmlSerializable itself. WriteXml turns
 * each key/value pair into a TEntry and serializes it as one child element. ReadXml deserializes
 * those elements back into the dictionary. Both directions share one XmlSerializer for TEntry,
 * which is created on first use. The protected constructor passes binary-serialization data
 * through to the base Dictionary.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace BriteMex.Utility
{
    /// <summary>
    /// One entry of a SerializableDictionary as XmlSerializer stores it; subclasses give the
    /// element name with [XmlRoot].
    /// </summary>
    [Serializable]
    public class SerializableKeyValuePair<TKey, TValue>
    {
        public TKey Key { get; set; }

        public TValue Value { get; set; }
    }

    /// <summary>
    /// A dictionary that XmlSerializer can store: each entry is written as a TEntry element.
    /// </summary>
    [Serializable]
    public class SerializableDictionary<TKey, TValue, TEntry> : Dictionary<TKey, TValue>, IXmlSerializable
        where TEntry : SerializableKeyValuePair<TKey, TValue>, new()
    {
        /// <summary>
        /// A static field in a generic type exists once per closed type, so every dictionary with
        /// the same TKey, TValue and TEntry reuses this serializer.
        /// </summary>
        [NonSerialized]
        private static XmlSerializer entrySerializer;

        public SerializableDictionary()
        {
        }

        protected SerializableDictionary(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        private static XmlSerializer EntrySerializer
        {
            get
            {
                if (entrySerializer == null)
                    entrySerializer = new XmlSerializer(typeof(TEntry));
                return entrySerializer;
            }
        }

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            // This must be read before ReadStartElement, which moves past the start tag. An empty
            // wrapper such as <Items/> has no end tag, so the early return also skips
            // ReadEndElement.
            bool isEmpty = reader.IsEmptyElement;
            reader.ReadStartElement();
            if (isEmpty)
                return;
            reader.MoveToContent();
            // Each Deserialize call consumes exactly one entry element. MoveToContent then skips
            // whitespace and comments, so the loop stops at the wrapper's end tag.
            while (reader.NodeType == XmlNodeType.Element)
            {
                var entry = (TEntry)EntrySerializer.Deserialize(reader);
                // The indexer overwrites where Add would throw, so a key that appears twice keeps
                // its last value.
                this[entry.Key] = entry.Value;
                reader.MoveToContent();
            }
            reader.ReadEndElement();
        }

        public void WriteXml(XmlWriter writer)
        {
            var namespaces = new XmlSerializerNamespaces();
            // Registering only the empty prefix and namespace keeps XmlSerializer from adding
            // xmlns:xsi and xmlns:xsd declarations to every entry element.
            namespaces.Add(string.Empty, string.Empty);
            foreach (KeyValuePair<TKey, TValue> pair in this)
            {
                var entry = new TEntry { Key = pair.Key, Value = pair.Value };
                EntrySerializer.Serialize(writer, entry, namespaces);
            }
        }
    }
}
