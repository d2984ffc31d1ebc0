/*
 * A Dictionary that XmlSerializer can write and read through IXmlSerializable. Each entry becomes
 * an item element holding a key and a value element, and each of those contains the key or value
 * as written by an XmlSerializer for its type. A string key "a" is written as
 * <item><key><string>a</string></key><value>…</value></item>. The constructors only forward to the
 * matching Dictionary constructors.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml;
using System.Xml.Schema;

namespace MeasurePro.Utilities
{
    /// <summary>
    /// Gives the element name "dictionary" when this type is the root object being serialized.
    /// </summary>
    [XmlRoot("dictionary")]
    public class SerializableDictionary<TKey, TValue>
        : Dictionary<TKey, TValue>, IXmlSerializable
    {
        #region Constructors
        public SerializableDictionary() { }
        public SerializableDictionary(IDictionary<TKey, TValue> dictionary) : base(dictionary)
        {
        }

        public SerializableDictionary(IDictionary<TKey, TValue> dictionary, IEqualityComparer<TKey> comparer) : base(dictionary, comparer)
        {
        }

        public SerializableDictionary(IEqualityComparer<TKey> comparer) : base(comparer)
        {
        }

        public SerializableDictionary(int capacity) : base(capacity)
        {
        }

        public SerializableDictionary(int capacity, IEqualityComparer<TKey> comparer) : base(capacity, comparer)
        {
        }
        #endregion implementation


        public XmlSchema GetSchema() { return null; }
        public void ReadXml(XmlReader reader)
        {
            var keySerializer = new XmlSerializer(typeof(TKey));
            var valueSerializer = new XmlSerializer(typeof(TValue));

            // An empty element such as <dictionary/> has no end tag, so after stepping past it
            // there is nothing left to read.
            var wasEmpty = reader.IsEmptyElement;
            reader.Read();

            if (wasEmpty)
                return;

            // MoveToContent skips whitespace between items, so this check sees either the next
            // item or the wrapper's end tag. Entries are added to any already present, and a
            // duplicate key makes Add throw.
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.ReadStartElement("item");

                reader.ReadStartElement("key");
                var key = (TKey)keySerializer.Deserialize(reader);
                reader.ReadEndElement();
                reader.ReadStartElement("value");
                var value = (TValue)valueSerializer.Deserialize(reader);
                reader.ReadEndElement();
                this.Add(key, value);
                reader.ReadEndElement();
                reader.MoveToContent();
            }

            // Consumes the wrapper's end tag so the reader is left after this element for the
            // enclosing deserializer.
            reader.ReadEndElement();
        }
        public void WriteXml(XmlWriter writer)
        {
            // Only the items are written; the wrapping element is written by the XmlSerializer
            // that calls WriteXml.
            var keySerializer = new XmlSerializer(typeof(TKey));
            var valueSerializer = new XmlSerializer(typeof(TValue));

            foreach (var key in this.Keys)
            {
                writer.WriteStartElement("item");
                writer.WriteStartElement("key");
                keySerializer.Serialize(writer, key);
                writer.WriteEndElement();
                writer.WriteStartElement("value");
                var value = this[key];
                valueSerializer.Serialize(writer, value);
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
        }
    }
}
