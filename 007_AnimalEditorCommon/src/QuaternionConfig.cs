/*
 * Stores a quaternion's four components as XML attributes. It converts to and from
 * UnityEngine.Quaternion implicitly, copying x, y, z and w as they are, without normalizing.
 */
using System.Xml.Serialization;
using UnityEngine;

namespace AnimalEditor.Common
{
    public class QuaternionConfig
    {
        [XmlAttribute]
        public float x;
        [XmlAttribute]
        public float y;
        [XmlAttribute]
        public float z;
        [XmlAttribute]
        public float w;

        public static implicit operator Quaternion(QuaternionConfig v3)
        {
            return new Quaternion(v3.x, v3.y, v3.z, v3.w);
        }

        public static implicit operator QuaternionConfig(Quaternion v3)
        {
            return new QuaternionConfig { x = v3.x, y = v3.y, z = v3.z , w = v3.w };
        }
    }
}
