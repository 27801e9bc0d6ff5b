/*
 * Applies component data from XML elements to a GameObject; each concrete reader does all its work
 * in its constructor, so creating one is the whole operation. The base keeps the element and
 * splits comma-separated attribute values. The script reader swaps in a new AgentScriptBinder, and
 * the RectTransform reader sets anchors, pivot, position, size, rotation and scale from each
 * attribute that has the expected number of parts.
 */
using ActionSystemShell;
using System.Globalization;
using System.Xml;
using UnityEngine;

namespace GUISceneManager
{
    internal abstract class XmlComponentDataReader
    {
        protected XmlElement element;
        public XmlComponentDataReader(XmlElement element, GameObject obj)
        {
            this.element = element;
        }

        /// <summary>
        /// Returns an empty array for an empty attribute, so the callers' Length checks skip a
        /// missing attribute.
        /// </summary>
        public string[] AnalysisString(string component)
        {

            if (!string.IsNullOrEmpty(component))
            {
                // RemoveEmptyEntries drops blank parts: "1,,2" gives two parts.
                return component.Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);
            }
            {
                return new string[0];
            }
        }
    }

    internal class XmlLuaScriptReader : XmlComponentDataReader
    {
        public XmlLuaScriptReader(XmlElement element, GameObject obj) 
            
            : base(element, obj)
        {
            // GameObject.Destroy takes effect at the end of the frame, so the old binder is still
            // attached when AddBinder runs.
            if (obj.GetComponent<ActionSystemShell.AgentScriptBinder>() != null)
            {
                GameObject.Destroy(obj.GetComponent<ActionSystemShell.AgentScriptBinder>());
            }
            // GetAttribute returns an empty string when "src" is absent.
            string file = element.GetAttribute("src");
            AgentScriptBinder.AddBinder(obj, file);
        }
    }

    internal class XmlRectTransformReader : XmlComponentDataReader
    {

        public XmlRectTransformReader(XmlElement element, GameObject obj )
            : base(element, obj)
        {
            RectTransform uiNode = obj.GetComponent<RectTransform>();

            string anchormax = element.GetAttribute("anchormax");
            string[] anchormaxList = AnalysisString(anchormax);

            // An attribute with the wrong part count, such as "0.5" alone, is ignored and the
            // current value kept.
            if (anchormaxList.Length == 2)
            {
                // float.Parse uses the invariant culture, so values such as "0.5" parse the same
                // under any locale.
                uiNode.anchorMax = new Vector2(float.Parse(anchormaxList[0], CultureInfo.InvariantCulture), float.Parse(anchormaxList[1], CultureInfo.InvariantCulture));
            }

            string anchormin = element.GetAttribute("anchormin");
            string[] anchorminList = AnalysisString(anchormin);


            if (anchorminList.Length == 2)
            {
                uiNode.anchorMin = new Vector2(float.Parse(anchorminList[0], CultureInfo.InvariantCulture), float.Parse(anchorminList[1], CultureInfo.InvariantCulture));
            }

            string pivot = element.GetAttribute("pivot");
            string[] pivotList = AnalysisString(pivot);

            if (pivotList.Length == 2)
            {
                uiNode.pivot = new Vector2(float.Parse(pivotList[0], CultureInfo.InvariantCulture), float.Parse(pivotList[1], CultureInfo.InvariantCulture));
            }

            string position = element.GetAttribute("position");
            string[] positionList = AnalysisString(position);

            // Position is set in world space through transform.position.
            if (positionList.Length == 3)
            {
                uiNode.transform.position = new Vector3(float.Parse(positionList[0], CultureInfo.InvariantCulture), float.Parse(positionList[1], CultureInfo.InvariantCulture), float.Parse(positionList[2], CultureInfo.InvariantCulture));
            }

            string sizedelta = element.GetAttribute("sizedelta");
            string[] sizedeltaList = AnalysisString(sizedelta);

            if (sizedeltaList.Length == 2)
            {
                uiNode.sizeDelta = new Vector2(float.Parse(sizedeltaList[0], CultureInfo.InvariantCulture), float.Parse(sizedeltaList[1], CultureInfo.InvariantCulture));
            }

            string rotation = element.GetAttribute("rotation");
            string[] rotationList = AnalysisString(rotation);

            // Rotation is read as raw quaternion x, y, z, w and set as world rotation.
            if (rotationList.Length == 4)
            {
                uiNode.transform.rotation = new Quaternion(float.Parse(rotationList[0], CultureInfo.InvariantCulture), float.Parse(rotationList[1], CultureInfo.InvariantCulture), float.Parse(rotationList[2], CultureInfo.InvariantCulture), float.Parse(rotationList[3], CultureInfo.InvariantCulture));
            }

            Transform parent = obj.transform.parent;
            // Scale is applied while detached; SetParent(parent) then keeps the world transform by
            // default, so the world scale ends up equal to the stored values.
            obj.transform.SetParent(null);

            string scale = element.GetAttribute("scale");
            string[] scaleList = AnalysisString(scale);

            if (scaleList.Length == 3)
            {
                uiNode.localScale = new Vector3(float.Parse(scaleList[0], CultureInfo.InvariantCulture), float.Parse(scaleList[1], CultureInfo.InvariantCulture), float.Parse(scaleList[2], CultureInfo.InvariantCulture));
            }

            obj.transform.SetParent(parent);
        }
    }
}
