/*
 * Gives a Dictionary a form that XmlSerializer can write and read. Each entry becomes an item
 * element that holds a key element and a value element, and a per-type XmlSerializer fills each of
 * those. WriteXml and ReadXml must agree on this layout.
 */
using System.Xml.Serialization;
using System.Xml;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using System.Xml.Schema;

[XmlRoot("dictionary")]
public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, IXmlSerializable
{
    #region IXmlSerializable Members
    public System.Xml.Schema.XmlSchema GetSchema()
    {
        return null;
    }

    public void ReadXml(System.Xml.XmlReader reader)
    {
        XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));
        XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));
        
        // An empty element like <dictionary/> has no end tag, so once the reader has moved past it
        // there is nothing more to consume.
        bool wasEmpty = reader.IsEmptyElement;
        reader.Read();
        
        if (wasEmpty)
            return;
        
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            reader.ReadStartElement("item");
            
            reader.ReadStartElement("key");
            TKey key = (TKey)keySerializer.Deserialize(reader);
            reader.ReadEndElement();
            
            reader.ReadStartElement("value");
            TValue value = (TValue)valueSerializer.Deserialize(reader);
            reader.ReadEndElement();
            
            // Add throws on a duplicate key, so XML with a repeated key fails to load.
            this.Add(key, value);

            reader.ReadEndElement();
            // MoveToContent skips whitespace between items so the loop test sees the next item or
            // the closing element.
            reader.MoveToContent();
        }

        // Consumes the wrapper's own end tag, leaving the reader after it as IXmlSerializable
        // requires.
        reader.ReadEndElement();
    }
    
    public void WriteXml(System.Xml.XmlWriter writer)
    {
        XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));
        XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));
        
        foreach (TKey key in this.Keys)
        {
            writer.WriteStartElement("item");
            
            writer.WriteStartElement("key");
            keySerializer.Serialize(writer, key);
            writer.WriteEndElement();
            
            writer.WriteStartElement("value");
            TValue value = this[key];
            valueSerializer.Serialize(writer, value);
            writer.WriteEndElement();
            
            writer.WriteEndElement();
        }
    }
    #endregion
}
