/*
 * Writes a RectTransform as a comp element of type recttransform. Position, rotation and scale are
 * world-space values; scale comes from lossyScale. Anchors, pivot and sizeDelta are the
 * RectTransform's own two-component values. Every value is comma-separated and formatted with the
 * invariant culture, so decimals always use a dot, for example "1.5,0,-2".
 */
using System;
using System.Xml;
using UnityEngine;

namespace SceneMgr
{
    /// <summary>
    /// RectTransform写入
    /// </summary>
    class XmlRectTranformWriter : XmlComponentDataWriter
    {
        /// <summary>
        /// 实例化
        /// </summary>
        /// <param name="rectTransform">场景对象</param>
        /// <param name="doc">xml文档</param>
        public XmlRectTranformWriter(RectTransform rectTransform, XmlDocument doc)
            : base(rectTransform, doc)
        {

            //坐标
            string position = String.Format(System.Globalization.CultureInfo.InvariantCulture, "{0},{1},{2}", rectTransform.position.x, rectTransform.position.y, rectTransform.position.z);
            //旋转
            string rotation = String.Format(System.Globalization.CultureInfo.InvariantCulture, "{0},{1},{2},{3}", rectTransform.rotation.x, rectTransform.rotation.y, rectTransform.rotation.z, rectTransform.rotation.w);
            //缩放
            string localScale = String.Format(System.Globalization.CultureInfo.InvariantCulture, "{0},{1},{2}", rectTransform.lossyScale.x, rectTransform.lossyScale.y, rectTransform.lossyScale.z);


            // Two-component values are written the same way; for example, a centered pivot becomes
            // "0.5,0.5".
            string anchorMax = String.Format(System.Globalization.CultureInfo.InvariantCulture, "{0},{1}", rectTransform.anchorMax.x, rectTransform.anchorMax.y);
            string anchorMin = String.Format(System.Globalization.CultureInfo.InvariantCulture, "{0},{1}", rectTransform.anchorMin.x, rectTransform.anchorMin.y);
            string pivot = String.Format(System.Globalization.CultureInfo.InvariantCulture, "{0},{1}", rectTransform.pivot.x, rectTransform.pivot.y);
            string sizeDelta = String.Format(System.Globalization.CultureInfo.InvariantCulture, "{0},{1}", rectTransform.sizeDelta.x, rectTransform.sizeDelta.y);

            //属性赋值
            element.SetAttribute("type", "recttransform");
            element.SetAttribute("position", position);
            element.SetAttribute("rotation", rotation);
            // The attribute named scale holds lossyScale, the world scale, not localScale.
            element.SetAttribute("scale", localScale);
            element.SetAttribute("anchormax", anchorMax);
            element.SetAttribute("anchormin", anchorMin);
            element.SetAttribute("pivot", pivot);
            element.SetAttribute("sizedelta", sizeDelta);
        }
    }
}
