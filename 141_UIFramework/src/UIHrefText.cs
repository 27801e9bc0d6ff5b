/*
 * A hyperlink text control whose extra setting is a link colour. The colour is kept in a
 * UIHrefTextData and exposed as a Unity Color, and SetPrefabName sets a fixed prefab name.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UIFramework
{
    /// <summary>
    /// UI超链接文本
    /// </summary>
    public class UIHrefText : UIText
    {
        /// <summary>
        /// The getter maps the stored vector fields a, b, c and d to red, green, blue and alpha,
        /// and defaults to blue. The setter passes r, g, b and a to the constructor in that order,
        /// so a round trip depends on the vector keeping argument order.
        /// </summary>
        public Color HrefColor
        {
            get
            {
                Color c = Color.blue;
                if (ControlData is UIHrefTextData)
                {
                    UIHrefTextData hrefTextData = ControlData as UIHrefTextData;
                    c = new Color(hrefTextData.hrefColor.a, hrefTextData.hrefColor.b, hrefTextData.hrefColor.c, hrefTextData.hrefColor.d);
                }
                return c;
            }
            set
            {
                if (ControlData is UIHrefTextData)
                {
                    (ControlData as UIHrefTextData).hrefColor = new JsonFloatVector4(value.r, value.g, value.b, value.a);
                }
            }
        }

        public UIHrefText() : base()
        {
            ControlData = new UIHrefTextData();
        }

        public UIHrefText(int id) : base(id)
        {
            ControlData = new UIHrefTextData();
        }

        public override void SetPrefabName()
        {
            if (ControlData != null)
            {
                ControlData.prefabName = "BaseHrefText";
            }
        }
    }
}
