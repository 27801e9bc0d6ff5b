/*
 * Makes a generic dictionary round-trip through XmlSerializer. Each entry is written as a
 * SerializableDictionary element that holds a key element and a value element. Keys and values are
 * serialized with their own XmlSerializer instances, and the value serializer is told about a
 * fixed set of extra types.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace SceneMgr
{
    public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, IXmlSerializable
    {
        /// <summary>
        /// Passed as extra types to the value serializer, so values declared as object can hold
        /// these string, numeric and Unity vector types.
        /// </summary>
        public static Type[] baseTypes = new Type[] { typeof(string),typeof(double), typeof(int), typeof(float),
                                typeof(Vector3), typeof(Quaternion), typeof(Vector2)};

        /// <summary>
        /// Returns a new array on each call, so callers cannot modify baseTypes through it.
        /// </summary>
        public static Type[] GetExtraType()
        {
            List<Type> types = new List<Type>();
            types.AddRange(baseTypes);
            return types.ToArray();
        }

        public System.Xml.Schema.XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(System.Xml.XmlReader reader)
        {
            // An empty element such as <x/> has no end tag to consume. In that case, reading past
            // it is all that is needed.
            bool wasEmpty = reader.IsEmptyElement;
            reader.Read();
            if (wasEmpty)
                return;
            XmlSerializer keyser = new XmlSerializer(typeof(TKey));
            XmlSerializer valser = new XmlSerializer(typeof(TValue), GetExtraType());
            // Entries are read until the wrapper's end tag is reached. MoveToContent skips any
            // whitespace between entries so the loop check sees the next element or the end tag.
            while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
            {
                reader.ReadStartElement("SerializableDictionary");
                reader.ReadStartElement("key");
                TKey key = (TKey)keyser.Deserialize(reader);
                reader.ReadEndElement();

                reader.ReadStartElement("value");
                TValue value = (TValue)valser.Deserialize(reader);
                reader.ReadEndElement();

                reader.ReadEndElement();
                // Add throws if the XML contains the same key twice.
                this.Add(key, value);

                reader.MoveToContent();
            }
            reader.ReadEndElement();
        }

        /// <summary>
        /// Writes only the entries. The outer element is supplied by whatever XmlSerializer is
        /// serializing the containing object.
        /// </summary>
        public void WriteXml(System.Xml.XmlWriter writer)
        {
            XmlSerializer keyser = new XmlSerializer(typeof(TKey));
            XmlSerializer valser = new XmlSerializer(typeof(TValue), GetExtraType());
            foreach (var item in this)
            {
                writer.WriteStartElement("SerializableDictionary");
                writer.WriteStartElement("key");
                keyser.Serialize(writer, item.Key);
                writer.WriteEndElement();

                writer.WriteStartElement("value");
                valser.Serialize(writer, item.Value);
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
        }
    }
}
