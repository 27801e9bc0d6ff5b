/*
 * An image control whose properties read and write a UIImageData record when ControlData is one.
 * Otherwise getters return fixed defaults (white, Simple, false) and setters do nothing. Both
 * constructors install a fresh UIImageData, so the type checks fail only if ControlData is later
 * replaced with another type. Enum values are stored as ints and cast back on read.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace UIFramework
{
    public class UIImage:UIControlBase
    {
        /// <summary>
        /// The new modifier hides the base class's Color member, so code holding this object as
        /// UIControlBase sees the base member instead.
        /// </summary>
        public new Color Color
        {
            get
            {
                Color c = Color.white;
                if(ControlData is UIImageData)
                {
                    UIImageData imgData = ControlData as UIImageData;
                    // Channels map one to one: setting Color(1, 0, 0, 0.5) stores ColorR 1 and
                    // ColorA 0.5, and reading returns the same color.
                    c = new Color(imgData.ColorR, imgData.ColorG, imgData.ColorB, imgData.ColorA);
                }
                return c;
            }
            set
            {
                if(ControlData is UIImageData)
                {
                    UIImageData _imgData = ControlData as UIImageData;
                    _imgData.ColorR = value.r;
                    _imgData.ColorG = value.g;
                    _imgData.ColorB = value.b;
                    _imgData.ColorA = value.a;
                }
            }
        }

        public Image.Type ImageType
        {
            get
            {
                Image.Type imageType = Image.Type.Simple;
                if(ControlData is UIImageData)
                {
                    // The stored int is cast with no range check, so an out-of-range number comes
                    // back unchanged as an Image.Type value.
                    imageType = (Image.Type)(ControlData as UIImageData).imageType;
                }

                return imageType;
            }
            set
            {
                if(ControlData is UIImageData)
                {
                    (ControlData as UIImageData).imageType = (int)value;
                }
            }
        }
        public bool Mask
        {
            get
            {
                bool ret = false;
                if(ControlData is UIImageData)
                {
                    // The getter reports whether a Mask should exist; UIImageComponent adds one
                    // when this is true.
                    ret = (ControlData as UIImageData).mask;
                }

                return ret;
            }
            set
            {
                if(ControlData is UIImageData)
                {
                    (ControlData as UIImageData).mask = value;
                }
            }
        }

        public bool ShowMaskGraphic
        {
            get
            {
                bool ret = false;
                if (ControlData is UIImageData)
                {
                    ret = (ControlData as UIImageData).showMaskGraphic;
                }

                return ret;
            }
            set
            {
                if (ControlData is UIImageData)
                {
                    (ControlData as UIImageData).showMaskGraphic = value;
                }
            }
        }

        public bool RaycastTarget
        {
            get
            {
                bool ret = false;
                if (ControlData is UIImageData)
                {
                    ret = (ControlData as UIImageData).raycastTarget;
                }

                return ret;
            }
            set
            {
                if (ControlData is UIImageData)
                {
                    (ControlData as UIImageData).raycastTarget = value;
                }
            }
        }

        public UIImage():base()
        {
            // Replacing ControlData with a non-UIImageData object later makes every property fall
            // back to its default.
            ControlData = new UIImageData();
        }

        public UIImage(int id):base(id)
        {
            ControlData = new UIImageData();
        }

        public override void SetPrefabName()
        {
            if(ControlData != null)
            {
                // The prefab name is written only when data exists.
                ControlData.prefabName = "BaseImage";
            }
        }

    }
}
