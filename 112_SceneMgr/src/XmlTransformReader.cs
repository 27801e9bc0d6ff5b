/*
 * Applies a transform comp element to a GameObject: world position and rotation first, then the
 * stored scale.
 */
using System;
using System.Globalization;
using UnityEngine;

namespace SceneMgr
{
    class XmlTransformReader : XmlComponentDataReader
    {
        public XmlTransformReader(System.Xml.XmlElement element, GameObject obj)
            : base(element, obj)
        {
            // Values that are missing or don't have exactly 3 (or 4) parts are skipped;
            // float.Parse uses the invariant culture and throws on bad text.
            string position = element.GetAttribute("position");
            if (!string.IsNullOrEmpty(position))
            {
                string[] pos = position.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                if (pos.Length == 3)
                    obj.transform.position = new Vector3(float.Parse(pos[0], CultureInfo.InvariantCulture), float.Parse(pos[1], CultureInfo.InvariantCulture), float.Parse(pos[2], CultureInfo.InvariantCulture));
            }

            string rotation = element.GetAttribute("rotation");
            if (!string.IsNullOrEmpty(rotation))
            {
                string[] rot = rotation.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                if (rot.Length == 4)
                    obj.transform.rotation = new Quaternion(float.Parse(rot[0], CultureInfo.InvariantCulture), float.Parse(rot[1], CultureInfo.InvariantCulture), float.Parse(rot[2], CultureInfo.InvariantCulture), float.Parse(rot[3], CultureInfo.InvariantCulture));
            }

            // The writer stores lossyScale, the world scale. Detaching from the parent makes
            // localScale equal to the world scale while it is set, and reattaching keeps the world
            // values. Example: under a parent scaled 2, a stored scale of 4 ends as localScale 2.
            // Detaching also keeps the position and rotation already set.
            Transform parentTransform = obj.transform.parent;
            obj.transform.SetParent(null);

            string scale = element.GetAttribute("scale");
            if (!string.IsNullOrEmpty(scale))
            {
                string[] sc = scale.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                if (sc.Length == 3)
                    obj.transform.localScale = new Vector3(float.Parse(sc[0], CultureInfo.InvariantCulture), float.Parse(sc[1], CultureInfo.InvariantCulture), float.Parse(sc[2], CultureInfo.InvariantCulture));
            }

            obj.transform.SetParent(parentTransform);
        }
    }
}
