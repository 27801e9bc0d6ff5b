/*
 * XmlSerializer helpers that read an object from an XML string, write one to a string, and
 * deep-copy by a round trip through XML.
 */
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.IO;

namespace AnimalEditor.Common.Utils
{
    public static class XmlUtils
    {
        public static T LoadFromXml<T>(string xml)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            using (StringReader fs = new StringReader(xml))
            using (XmlReader reader = XmlReader.Create(fs, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null }))
            {
                return (T)serializer.Deserialize(reader);
            }
        }
        public static string ToXml<T>(this T obj)
        {
            XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(T));
            StringBuilder stringBuilder = new StringBuilder();
            // Writing to a StringWriter makes the output declare UTF-16 encoding.
            serializer.Serialize(new StringWriter(stringBuilder), obj);
            return stringBuilder.ToString();
        }

        /// <summary>
        /// The copy holds only what XmlSerializer writes, which is public read-write members, and
        /// the type needs a parameterless constructor.
        /// </summary>
        public static T CloneByXml<T>(this T obj)
        {
            return LoadFromXml<T>(obj.ToXml());
        }
    }
}
