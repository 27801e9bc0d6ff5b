/*
 * Holds a named adjustment and its rate, both written as XML attributes when serialized.
 */
using System.Xml.Serialization;

namespace AnimalEditor.Common
{
    [System.Serializable]
    public struct AdjustData
    {
        [XmlAttribute(AttributeName = "AdjustName")]
        public string AdjustName;
        [XmlAttribute(AttributeName = "Rate")]
        public float Rate;
    }
}
