/*
 * A text control whose properties are views over a UITextData record. Each getter reads a field
 * when ControlData is UITextData and otherwise returns a fixed default; each setter writes only in
 * that case. Enums such as font style, alignment and wrap modes are kept as ints, and colors as
 * JsonFloatVector4 values. Both constructors install a new UITextData, and SetPrefabName tags it
 * "BaseText".
 */
using UnityEngine;
using UnityEngine.UI;

namespace UIFramework
{
    public class UIText : UIControlBase
    {
        /// <summary>
        /// This holds a font asset name: UITextComponent fills it from Font.name and passes it to
        /// LoadAsset. Null means no font was chosen.
        /// </summary>
        public string ResFont
        {
            get
            {
                string ret = null;
                if(ControlData is UITextData)
                {
                    ret = (ControlData as UITextData).font;
                }
                return ret;
            }
            set
            {
                if(ControlData is UITextData)
                {
                    (ControlData as UITextData).font = value;
                }
            }
        }
        public FontStyle FontStyle
        {
            get
            {
                FontStyle fontStyle = FontStyle.Normal;
                if(ControlData is UITextData)
                {
                    // The int is cast without validation; for example a stored 1 reads as
                    // FontStyle.Bold.
                    fontStyle = (FontStyle)(ControlData as UITextData).fontStyle;
                }
                return fontStyle;
            }
            set
            {
                if(ControlData is UITextData)
                {
                    (ControlData as UITextData).fontStyle = (int)value;
                }
            }
        }
        /// <summary>
        /// Unlike the other bool properties, RichText falls back to true when the data is not
        /// UITextData.
        /// </summary>
        public bool RichText
        {
            get
            {
                bool ret = true;
                if(ControlData is UITextData)
                {
                    ret = (ControlData as UITextData).richText;
                }
                return ret;
            }
            set
            {
                if(ControlData is UITextData)
                {
                    (ControlData as UITextData).richText = value;
                }
            }
        }
        public float LineSpacing
        {
            get
            {
                float ret = 0;
                if(ControlData is UITextData)
                {
                    ret = (ControlData as UITextData).lineSpacing;
                }
                return ret;
            }
            set
            {
                if(ControlData is UITextData)
                {
                    (ControlData as UITextData).lineSpacing = value;
                }
            }
        }
        public HorizontalWrapMode HorizontalOverflow
        {
            get
            {
                // The fallbacks are Wrap here and Truncate for the vertical mode. A stored 1 reads
                // as Overflow in either enum.
                HorizontalWrapMode wrapMode = HorizontalWrapMode.Wrap;
                if(ControlData is UITextData)
                {
                    wrapMode = (HorizontalWrapMode)(ControlData as UITextData).horizontalOverflow;
                }
                return wrapMode;
            }
            set
            {
                if(ControlData is UITextData)
                {
                    (ControlData as UITextData).horizontalOverflow = (int)value;
                }
            }
        }
        public VerticalWrapMode VerticalOverflow
        {
            get
            {
                VerticalWrapMode wrapMode = VerticalWrapMode.Truncate;
                if(ControlData is UITextData)
                {
                    wrapMode = (VerticalWrapMode)(ControlData as UITextData).verticalOverflow;
                }
                return wrapMode;
            }
            set
            {
                if(ControlData is UITextData)
                {
                    (ControlData as UITextData).verticalOverflow = (int)value;
                }
            }
        }

        /// <summary>
        /// HasGradient decides whether UITextComponent adds or removes the Gradient component.
        /// </summary>
        public bool HasGradient
        {
            get
            {
                bool ret = false;
                if(ControlData is UITextData)
                {
                    ret = (ControlData as UITextData).hasGradient;
                }
                return ret;
            }
            set
            {
                if(ControlData is UITextData)
                {
                    (ControlData as UITextData).hasGradient = value;
                }
            }
        }

        public Color TopColor
        {
            get
            {
                Color c = Color.white;
                if(ControlData is UITextData)
                {
                    UITextData textData = ControlData as UITextData;
                    // The getter rebuilds the Color from the vector's a, b, c and d fields, in
                    // that order, as red, green, blue and alpha. The setter packs r, g, b and a
                    // into the constructor in the same order.
                    c = new Color(textData.topColor.a, textData.topColor.b, textData.topColor.c, textData.topColor.d);
                }
                return c;
            }
            set
            {
                if(ControlData is UITextData)
                {
                    (ControlData as UITextData).topColor = new JsonFloatVector4(value.r, value.g, value.b, value.a);
                }
            }
        }

        public Color BottomColor
        {
            get
            {
                // The bottom color falls back to black while the top color falls back to white,
                // and it uses the same field order.
                Color c = Color.black;
                if(ControlData is UITextData)
                {
                    UITextData textData = ControlData as UITextData;
                    c = new Color(textData.bottomColor.a, textData.bottomColor.b, textData.bottomColor.c, textData.bottomColor.d);
                }
                return c;
            }
            set
            {
                if(ControlData is UITextData)
                {
                    (ControlData as UITextData).bottomColor = new JsonFloatVector4(value.r, value.g, value.b, value.a);
                }
            }
        }
        public bool RayCastTarget
        {
            get
            {
                // The raycast flag falls back to false when the data is not UITextData.
                bool ret = false;
                if (ControlData is UITextData)
                {
                    ret = (ControlData as UITextData).raycastTarget;
                }
                return ret;
            }
            set
            {
                if (ControlData is UITextData)
                {
                    (ControlData as UITextData).raycastTarget = value;
                }
            }
        }

        public TextAnchor Alignment
        {
            get
            {
                // The fallback is UpperLeft. A stored 4 reads as TextAnchor.MiddleCenter.
                TextAnchor textAlignment = TextAnchor.UpperLeft;
                if(ControlData is UITextData)
                {
                    textAlignment = (TextAnchor)(ControlData as UITextData).textAlignment;
                }

                return textAlignment;
            }
            set
            {
                if(ControlData is UITextData)
                {
                    (ControlData as UITextData).textAlignment = (int)value;
                }
            }
        }

        public Color FontColor
        {
            get
            {
                // Starting from white, the four channels are overwritten from fields a to d.
                // Without UITextData the result stays opaque white.
                Color c = Color.white;
                if(ControlData is UITextData)
                {
                    UITextData textData = ControlData as UITextData;
                    c.r = textData.fontColor.a;
                    c.g = textData.fontColor.b;
                    c.b = textData.fontColor.c;
                    c.a = textData.fontColor.d;
                }
                return c;
            }
            set
            {
                if(ControlData is UITextData)
                {
                    (ControlData as UITextData).fontColor = new JsonFloatVector4(value.r, value.g, value.b, value.a);
                }
            }
        }

        public int FontSize
        {
            get
            {
                // The size falls back to 0 when the data is not UITextData.
                int size = 0;
                if(ControlData is UITextData)
                {
                    size = (ControlData as UITextData).fontSize;
                }
                return size;
            }
            set
            {
                if(ControlData is UITextData)
                {
                    (ControlData as UITextData).fontSize = value;
                }
            }
        }
        
        public UIText():base()
        {
            // Data is created up front, so the UITextData checks in every property succeed unless
            // ControlData is later replaced.
            ControlData = new UITextData();
        }

        public UIText(int id):base(id)
        {
            ControlData = new UITextData();
        }

        public override void SetPrefabName()
        {
            if(ControlData != null)
            {
                ControlData.prefabName = "BaseText";
            }
        }
    }
}
