/*
 * One named, typed value for XML; Type and Name are written as attributes and Value as a child
 * element.
 */
using System.Xml.Serialization;

namespace PostProcessing.Common
{
    public class PostProcessingPersistenceDataItem
    {
        [XmlAttributeAttribute]
        public PostProcssingPersistenceFieldType Type;
        [XmlAttributeAttribute]
        public string Name;
        public string Value;
    }
}
