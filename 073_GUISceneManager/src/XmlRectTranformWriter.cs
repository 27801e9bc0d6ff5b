/*
 * Saves a RectTransform as a comp element of type recttransform. The node writer chooses this
 * writer over a plain transform whenever the object has a RectTransform.
 */
using System.Globalization;
using System.Xml;
using UnityEngine;

namespace GUISceneManager
{
    class XmlRectTranformWriter : XmlComponentDataWriter
    {
        /// <summary>
        /// Writes world position, world rotation as x,y,z,w, lossy scale and layout values, all as
        /// comma-joined strings formatted with the invariant culture.
        /// </summary>
        public XmlRectTranformWriter(RectTransform rectTransform, XmlDocument doc) : base(rectTransform, doc)
        {
            // The invariant culture keeps '.' as the decimal mark, so commas only separate parts.
            // Under a culture with a decimal comma, 0.5 would print as "0,5" and split into extra
            // parts.
            string positionStr = string.Format(CultureInfo.InvariantCulture, "{0},{1},{2}", rectTransform.position.x, rectTransform.position.y, rectTransform.position.z);
            string rotationStr = string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3}", rectTransform.rotation.x, rectTransform.rotation.y, rectTransform.rotation.z, rectTransform.rotation.w);
            // Lossy scale is the world scale, matching what the transform writer stores.
            string scaleStr = string.Format(CultureInfo.InvariantCulture, "{0},{1},{2}", rectTransform.lossyScale.x, rectTransform.lossyScale.y, rectTransform.lossyScale.z);
            // Anchors, pivot and sizeDelta are local layout values, e.g. anchorMax (1, 0.5)
            // becomes "1,0.5".
            string anchorsMax = string.Format(CultureInfo.InvariantCulture, "{0},{1}", rectTransform.anchorMax.x, rectTransform.anchorMax.y);
            string anchorsMin = string.Format(CultureInfo.InvariantCulture, "{0},{1}", rectTransform.anchorMin.x, rectTransform.anchorMin.y);
            string pivot = string.Format(CultureInfo.InvariantCulture, "{0},{1}", rectTransform.pivot.x, rectTransform.pivot.y);
            string sizeDelta = string.Format(CultureInfo.InvariantCulture, "{0},{1}", rectTransform.sizeDelta.x, rectTransform.sizeDelta.y);
            // The reader dispatches on this type string to XmlRectTransformReader.
            element.SetAttribute("type", "recttransform");
            element.SetAttribute("position", positionStr);
            element.SetAttribute("rotation", rotationStr);
            element.SetAttribute("scale", scaleStr);
            element.SetAttribute("anchormax", anchorsMax);
            element.SetAttribute("anchormin", anchorsMin);
            element.SetAttribute("pivot", pivot);
            element.SetAttribute("sizedelta", sizeDelta);
        }
    }
}
