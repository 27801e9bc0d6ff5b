/*
 * Wraps XmlSerializer for sequence data, with the track and keyframe types from both factories
 * registered as extra known types. This lets subclass instances held in base-typed fields and
 * lists be written and read back. Each call builds a new serializer from the factory lists as they
 * are at that moment, so extension types must be registered through AddExtensions before any call.
 * It offers file, string and byte-array forms of serialization and deserialization; only the file
 * reader logs unknown nodes and attributes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Xml.Serialization;

namespace NS_Sequence
{
    //这个类用来生成sequnce序列化类
    public class UEditorXmlSerializer
    {
        static Type[] GetExtraType()
        {
            List<Type> tpkey = new List<Type>();
            // Track and keyframe subclasses must both be known, because the serializer has to name
            // the concrete type of each element it writes.
            tpkey.AddRange(SequenceTrackFactory.trackTypes);
            tpkey.AddRange(KeyFrameFactory.keyFrameTypes);
            return (tpkey.ToArray());
        }

        public static void SerializeToXml<T>(T t, string file)

        {

            XmlSerializer xs = new XmlSerializer(typeof(T), GetExtraType());
            TextWriter writer = new StreamWriter(file);

            xs.Serialize(writer, t);
            writer.Close();
        }

        public static void SerializeToXml<T>(T t, ref string str)
        {
            XmlSerializer xs = new XmlSerializer(typeof(T), GetExtraType());
            MemoryStream ms = new MemoryStream();
            System.Xml.XmlWriterSettings settings = new System.Xml.XmlWriterSettings()
            {
                Encoding = new UTF8Encoding(false),
                Indent = true
            };
            using (System.Xml.XmlWriter xmlWriter = System.Xml.XmlWriter.Create(ms, settings))
            {
                xs.Serialize(xmlWriter, t);
            }

            // The XmlWriter is disposed by this point, so all of its output has been flushed into
            // ms.
            str = System.Text.Encoding.UTF8.GetString(ms.ToArray());
        }

        public static void UnSerializeXml<T>(ref T t, string file)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T), GetExtraType());
            // Unmatched elements and attributes are only logged and do not stop deserialization.
            serializer.UnknownNode += new XmlNodeEventHandler(serializer_UnknownNode);
            serializer.UnknownAttribute += new XmlAttributeEventHandler(serializer_UnknownAttribute);

            // Opened with FileMode.Open, so a missing file throws rather than being created.
            FileStream fs = new FileStream(file, FileMode.Open);
            t = (T)serializer.Deserialize(fs);
            fs.Close();
        }

        public static void UnSerializeXmlByXmlStr<T>(string xmlString, ref T t)
        {
            XmlSerializer xs = new XmlSerializer(typeof(T), GetExtraType());

            using (System.IO.Stream stream = new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(xmlString)))
            {
                using (System.Xml.XmlReader xmlReader = System.Xml.XmlReader.Create(stream))
                {
                    Object _object = xs.Deserialize(xmlReader);
                    t = (T)_object;
                }
            }
        }

        public static byte[] XmlSerializeToByte<T>(T value)
        {
            if (value == null)
            {
                // A null value is rejected before any serializer is built.
                throw new ArgumentNullException();
            }
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(T), GetExtraType());
            using (MemoryStream memoryStream = new MemoryStream())
            {
                using (System.Xml.XmlWriter writer = System.Xml.XmlWriter.Create(memoryStream))
                {
                    xmlSerializer.Serialize(writer, value);
                    return memoryStream.ToArray();
                }
            }
        }

        public static T XmlDeserializeFromBytes<T>(byte[] bytes)
        {
            if (bytes == null || bytes.Length == 0)
            {
                // Null and empty input both throw here, before any XML parsing.
                throw new InvalidOperationException();
            }
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(T), GetExtraType());
            using (MemoryStream memoryStream = new MemoryStream(bytes))
            {
                using (System.Xml.XmlReader reader = System.Xml.XmlReader.Create(memoryStream))
                {
                    return (T)xmlSerializer.Deserialize(reader);
                }
            }
        }

        protected static void serializer_UnknownNode(object sender, XmlNodeEventArgs e)
        {
            UnityEngine.Debug.Log("Unknown Node:" + e.Name + "\t" + e.Text);
        }

        protected static void serializer_UnknownAttribute(object sender, XmlAttributeEventArgs e)
        {
            System.Xml.XmlAttribute attr = e.Attr;
            UnityEngine.Debug.Log("Unknown attribute " + attr.Name + "='" + attr.Value + "'");
        }
    }
}
