/*
 * Saves a Transform as a comp element of type transform. It holds the world position, the world
 * rotation as x,y,z,w and the lossy scale, formatted with the invariant culture so
 * XmlTransformReader can split on commas.
 */
using System.Globalization;
using System.Xml;
using UnityEngine;

namespace GUISceneManager
{
    class XmlTransformWriter : XmlComponentDataWriter
    {
        float[] pos = new float[3];
        float[] ros = new float[4];
        float[] scale = new float[3];

        public XmlTransformWriter(Transform transform, XmlDocument doc):base(transform,doc)
        {
            Vector3 position = transform.position;
            pos = new float[] { position.x, position.y, position.z };

            Quaternion rotation = transform.rotation;
            ros = new float[] { rotation.x, rotation.y, rotation.z, rotation.w };

            // lossyScale is the world scale. The reader sets it while the object is briefly
            // parentless, so differences in nesting are absorbed.
            Vector3 lossyScale = transform.lossyScale;
            scale = new float[] { lossyScale.x, lossyScale.y, lossyScale.z };

            string positionStr = string.Format(CultureInfo.InvariantCulture, "{0},{1},{2}", pos[0], pos[1], pos[2]);
            string rotationStr = string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3}", ros[0], ros[1], ros[2], ros[3]);
            string scaleStr = string.Format(CultureInfo.InvariantCulture, "{0},{1},{2}", scale[0], scale[1], scale[2]);
            element.SetAttribute("type", "transform");
            element.SetAttribute("position", positionStr);
            element.SetAttribute("rotation", rotationStr);
            element.SetAttribute("scale", scaleStr);
        }

    }
}
