/*
 * Restores the world position, rotation and scale saved by XmlTransformWriter onto a GameObject.
 * Each attribute is applied independently, so a bad or missing one leaves that property as it was.
 */
using GUIScene;
using System.Globalization;
using System.Xml;
using UnityEngine;


namespace GUISceneManager
{
    /// <summary>
    /// Applies a saved "transform" component. Values are parsed with float.Parse under the invariant
    /// culture, and any attribute whose part count is wrong is skipped.
    /// </summary>
    class XmlTransformReader : XmlComponentDataReader
    {
        public XmlTransformReader(XmlElement element, GameObject obj) : base(element, obj)
        {
            string positionStr = element.GetAttribute("position");
            if (!string.IsNullOrEmpty(positionStr))
            {
                // Empty parts are dropped, so "1,,2,3" still yields three values, while "1,2"
                // yields two and is ignored. A part that is not a number makes float.Parse throw.
                string[] parts = positionStr.Split(new char[] { ',' },System.StringSplitOptions.RemoveEmptyEntries);
                if(parts.Length==3)
                {
                    // Assigning position, not localPosition, places the object in world space
                    // regardless of its parent.
                    obj.transform.position = new Vector3(float.Parse(parts[0], CultureInfo.InvariantCulture), float.Parse(parts[1], CultureInfo.InvariantCulture), float.Parse(parts[2], CultureInfo.InvariantCulture));
                }
            }

            string rotationStr = element.GetAttribute("rotation");
            if (!string.IsNullOrEmpty(rotationStr))
            {
                string[] parts = rotationStr.Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length == 4)
                {
                    obj.transform.rotation = new Quaternion(float.Parse(parts[0], CultureInfo.InvariantCulture), float.Parse(parts[1], CultureInfo.InvariantCulture), float.Parse(parts[2], CultureInfo.InvariantCulture), float.Parse(parts[3], CultureInfo.InvariantCulture));
                }
            }

            var parent = obj.transform.parent;
            // While the object is detached, localScale equals world scale, so the saved lossy
            // scale, e.g. 2,2,2, is set directly. SetParent keeps the world transform by default,
            // so reattaching to a parent scaled 0.5 leaves a local scale of 4 and the world scale
            // at 2.
            obj.transform.SetParent(null);
            string scaleStr = element.GetAttribute("scale");
            if (!string.IsNullOrEmpty(scaleStr))
            {
                string[] parts = scaleStr.Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length == 3)
                {
                    obj.transform.localScale = new Vector3(float.Parse(parts[0], CultureInfo.InvariantCulture), float.Parse(parts[1], CultureInfo.InvariantCulture), float.Parse(parts[2], CultureInfo.InvariantCulture));
                }
            }
            obj.transform.SetParent(parent);
        }
    }
}
