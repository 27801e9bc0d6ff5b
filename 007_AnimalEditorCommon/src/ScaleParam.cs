/*
 * Holds minimum and maximum scale as XML attributes, defaulting to 0.1 and 5.
 */
using System.Xml.Serialization;

namespace AnimalEditor.Common
{
    public class ScaleParam
    {
        [XmlAttribute]
        public float Min = 0.1f;
        [XmlAttribute]
        public float Max = 5.0f;
    }
}
