/*
 * Applies component settings read from XML element attributes to a GameObject, doing all the work
 * inside each reader's constructor. XmlLuaScriptReader replaces any AgentScriptBinder with one
 * bound to the script path in the src attribute. XmlRectTransformReader parses comma-separated
 * number lists for anchors, pivot, position, size, rotation and scale. It sets each one only when
 * the attribute has exactly the expected number of values.
 */
using System;
using System.Globalization;
using System.Xml;
using ActionSystemShell;
using UnityEngine;

namespace SceneMgr
{
    /// <summary>
    /// 根据传进来的节点信息，去读取对应的组件参数
    /// </summary>
    abstract class XmlComponentDataReader
    {
        protected XmlElement element;
        /// <summary>
        /// The base constructor only stores the element; obj is used by the derived constructors.
        /// </summary>
        public XmlComponentDataReader(XmlElement element,GameObject obj)
        {
            this.element = element;
            
        }
        /// <summary>
        /// Splits on commas and drops empty entries, so "0.5,,1" gives two items. Returns null for
        /// a null or empty string, and XmlElement.GetAttribute returns empty for a missing
        /// attribute, so callers treat a missing attribute as absent.
        /// </summary>
        public string[] AnalysisString(string component)
        {
            if (!string.IsNullOrEmpty(component))
            {
                return component.Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);
            }
            return null;
        }
    }

    class XmlLuaScriptReader : XmlComponentDataReader
    {
        public XmlLuaScriptReader(XmlElement element,GameObject obj):base(element,obj)
        {
            // Unity's Object.Destroy takes effect later in the frame, so the old binder still
            // exists when AddBinder runs.
            if (obj.GetComponent<AgentScriptBinder>() != null)
                UnityEngine.Object.Destroy(obj.GetComponent<AgentScriptBinder>());
            string scriptfilepath = element.GetAttribute("src");
            AgentScriptBinder.AddBinder(obj, scriptfilepath);
        }
    }
    class XmlRectTransformReader : XmlComponentDataReader
    {
        public XmlRectTransformReader(XmlElement element, GameObject obj):base(element,obj)
        {
            // Objects without a RectTransform are left untouched.
            if (obj.GetComponent<RectTransform>() == null)
            {
                return ;
            }
            RectTransform rect = obj.GetComponent<RectTransform>();
            //锚点最大
            string anchorMaxStr = element.GetAttribute("anchormax");
            string[] anchorMax = AnalysisString( anchorMaxStr);
            // Each block below applies only when the value count matches exactly. For example,
            // "0.5,1" sets anchorMax, while "0.5" or "0.5,1,2" leaves it unchanged.
            if (anchorMax != null && anchorMax.Length == 2)
            {
                // Values are parsed with the invariant culture, so a point is always the decimal
                // mark.
                rect.anchorMax = new Vector2(float.Parse(anchorMax[0], CultureInfo.InvariantCulture), float.Parse(anchorMax[1], CultureInfo.InvariantCulture));
            }
            //锚点最小
            string anchorMinStr = element.GetAttribute("anchormin");
            string[] anchorMin = AnalysisString(anchorMinStr);
            if (anchorMin != null && anchorMin.Length == 2)
            {
                rect.anchorMin = new Vector2(float.Parse(anchorMin[0], CultureInfo.InvariantCulture), float.Parse(anchorMin[1], CultureInfo.InvariantCulture));
            }
            //中心点
            string pivotStr = element.GetAttribute("pivot");
            string[] pivote= AnalysisString(pivotStr);
            if (pivote != null && pivote.Length == 2)
            {
                rect.pivot = new Vector2(float.Parse(pivote[0], CultureInfo.InvariantCulture), float.Parse(pivote[1], CultureInfo.InvariantCulture));
            }
            //位置
            string position = element.GetAttribute("position");
            string[] positions = AnalysisString(position);
            if (positions != null && positions.Length == 3)
            {
                // Position is set in world space through transform.position, not through
                // anchoredPosition.
                rect.transform.position = new Vector3(float.Parse(positions[0], CultureInfo.InvariantCulture), float.Parse(positions[1], CultureInfo.InvariantCulture), float.Parse(positions[2], CultureInfo.InvariantCulture));
            }
            //大小 偏移值
            string sizedelta = element.GetAttribute("sizedelta");
            string[] sizedeltas = AnalysisString(sizedelta);
            if (sizedeltas != null && sizedeltas.Length == 2)
            {
                rect.sizeDelta = new Vector2(float.Parse(sizedeltas[0], CultureInfo.InvariantCulture), float.Parse(sizedeltas[1], CultureInfo.InvariantCulture));
            }
            //旋转
            string rotationStr = element.GetAttribute("rotation");
            string[] rotations = AnalysisString(rotationStr);
            if (rotations != null && rotations.Length == 4)
            {
                // The four values are taken directly as quaternion x, y, z and w.
                rect.transform.rotation = new Quaternion(float.Parse(rotations[0], CultureInfo.InvariantCulture), float.Parse(rotations[1], CultureInfo.InvariantCulture), float.Parse(rotations[2], CultureInfo.InvariantCulture), float.Parse(rotations[3], CultureInfo.InvariantCulture));
            }
            // The object is detached while localScale is set and then reattached. SetParent keeps
            // world transforms by default, so the parsed scale ends up as the object's world scale
            // rather than a scale relative to the parent.
            Transform tf = obj.transform.parent;
            obj.transform.SetParent(null);
            //缩放
            string scaleStr = element.GetAttribute("scale");
            string[] scales = AnalysisString(scaleStr);
            if (scales != null && scales.Length == 3)
            {
                rect.localScale = new Vector3(float.Parse(scales[0], CultureInfo.InvariantCulture), float.Parse(scales[1], CultureInfo.InvariantCulture), float.Parse(scales[2], CultureInfo.InvariantCulture));
            }
            obj.transform.SetParent(tf);
        }

    }
}
