/*
 * A raw image control whose only setting of its own is a tint colour, stored as four floats in a
 * UIRawImageData and exposed as a Unity Color that defaults to white. The texture is tracked by
 * name through Resource, as UIRawImageComponent uses it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UIFramework
{
    /// <summary>
    /// UI图片
    /// </summary>
    public class UIRawImage : UIControlBase
    {
        /// <summary>
        /// Each read builds a new Color from the four channels, so edits to the returned struct
        /// take effect only when assigned back.
        /// </summary>
        public Color Color
        {
            get
            {
                Color c = Color.white;
                if (ControlData is UIRawImageData)
                {
                    UIRawImageData imgData = ControlData as UIRawImageData;
                    c = new Color(imgData.ColorR, imgData.ColorG, imgData.ColorB, imgData.ColorA);
                }
                return c;
            }
            set
            {
                if (ControlData is UIRawImageData)
                {
                    UIRawImageData imgData = ControlData as UIRawImageData;
                    imgData.ColorR = value.r;
                    imgData.ColorG = value.g;
                    imgData.ColorB = value.b;
                    imgData.ColorA = value.a;
                }
            }
        }

        public UIRawImage() : base()
        {
            ControlData = new UIRawImageData();
        }

        public UIRawImage(int id) : base(id)
        {
            ControlData = new UIRawImageData();
        }

        public override void SetPrefabName()
        {
            if (ControlData != null)
            {
                ControlData.prefabName = "BaseRawImage";
            }
        }
    }
}
