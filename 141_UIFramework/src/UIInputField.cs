/*
 * Stores an input field's settings in a UIInputFieldData: text, character limit, content and line
 * type, caret blink rate, width and colour, selection colour, and two flags, plus paths to its
 * text and placeholder graphics. Each property checks ControlData against UIInputFieldData on
 * every access. If the check fails, getters return a fixed default and setters leave everything
 * unchanged. Enums are stored as ints and colours as four separate float channels, and both are
 * turned back into Unity types on read. Component references are saved as paths relative to a root
 * via Tools.GetPathByRoot and looked up again with Tools.FindTarget, so both directions need the
 * same root.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UIFramework
{
    /// <summary>
    /// UI输入框
    /// </summary>
    public class UIInputField : UISelectable
    {
        /// <summary>
        /// Falls back to the empty string, not null, when the data type does not match.
        /// </summary>
        public string Text
        {
            get
            {
                string text = string.Empty;
                if (ControlData is UIInputFieldData)
                {
                    text = (ControlData as UIInputFieldData).text;
                }
                return text;
            }
            set
            {
                if (ControlData is UIInputFieldData)
                {
                    (ControlData as UIInputFieldData).text = value;
                }
            }
        }

        /// <summary>
        /// The limit is stored as given; this class does not check its sign or range.
        /// </summary>
        public int CharacterLimit
        {
            get
            {
                int charLimit = 0;
                if (ControlData is UIInputFieldData)
                {
                    charLimit = (ControlData as UIInputFieldData).characterLimit;
                }
                return charLimit;
            }
            set
            {
                if (ControlData is UIInputFieldData)
                {
                    (ControlData as UIInputFieldData).characterLimit = value;
                }
            }
        }

        /// <summary>
        /// Kept as an int so the data object holds no Unity enum, and the getter casts it back with
        /// Standard as the default. An int with no matching member still casts without error and
        /// gives an unnamed enum value.
        /// </summary>
        public InputField.ContentType ContentType
        {
            get
            {
                InputField.ContentType ct = InputField.ContentType.Standard;
                if (ControlData is UIInputFieldData)
                {
                    ct = (InputField.ContentType)((ControlData as UIInputFieldData).contentType);
                }
                return ct;
            }
            set
            {
                if (ControlData is UIInputFieldData)
                {
                    (ControlData as UIInputFieldData).contentType = (int)value;
                }
            }
        }

        /// <summary>
        /// Uses the same int round trip as ContentType, defaulting to SingleLine.
        /// </summary>
        public InputField.LineType LineType
        {
            get
            {
                InputField.LineType lt = InputField.LineType.SingleLine;
                if (ControlData is UIInputFieldData)
                {
                    lt = (InputField.LineType)((ControlData as UIInputFieldData).lineType);
                }
                return lt;
            }
            set
            {
                if (ControlData is UIInputFieldData)
                {
                    (ControlData as UIInputFieldData).lineType = (int)value;
                }
            }
        }

        /// <summary>
        /// Defaults to 0 when the data type does not match, and the setter applies no range check.
        /// </summary>
        public float CaretBlinkRate
        {
            get
            {
                float r = 0f;
                if (ControlData is UIInputFieldData)
                {
                    r = (ControlData as UIInputFieldData).caretBlinkRate;
                }
                return r;
            }
            set
            {
                if (ControlData is UIInputFieldData)
                {
                    (ControlData as UIInputFieldData).caretBlinkRate = value;
                }
            }
        }

        public int CaretWidth
        {
            get
            {
                int w = 0;
                if (ControlData is UIInputFieldData)
                {
                    w = (ControlData as UIInputFieldData).caretWidth;
                }
                return w;
            }
            set
            {
                if (ControlData is UIInputFieldData)
                {
                    (ControlData as UIInputFieldData).caretWidth = value;
                }
            }
        }

        /// <summary>
        /// Stored separately from CaretColor; nothing in this class ties the two together.
        /// </summary>
        public bool CustomCaretColor
        {
            get
            {
                bool b = false;
                if (ControlData is UIInputFieldData)
                {
                    b = (ControlData as UIInputFieldData).customCaretColor;
                }
                return b;
            }
            set
            {
                if (ControlData is UIInputFieldData)
                {
                    (ControlData as UIInputFieldData).customCaretColor = value;
                }
            }
        }

        /// <summary>
        /// Rebuilt from four floats on each read. Color is a struct, so changing a channel on the
        /// returned value does not reach the data; assign the whole Color back instead. Defaults to
        /// white.
        /// </summary>
        public Color CaretColor
        {
            get
            {
                Color c = Color.white;
                if (ControlData is UIInputFieldData)
                {
                    UIInputFieldData inputData = ControlData as UIInputFieldData;
                    c = new Color(inputData.caretColorR, inputData.caretColorG, inputData.caretColorB, inputData.caretColorA);
                }
                return c;
            }
            set
            {
                if (ControlData is UIInputFieldData)
                {
                    UIInputFieldData inputData = ControlData as UIInputFieldData;
                    inputData.caretColorR = value.r;
                    inputData.caretColorG = value.g;
                    inputData.caretColorB = value.b;
                    inputData.caretColorA = value.a;
                }
            }
        }

        /// <summary>
        /// Uses the same four-channel storage as CaretColor, also defaulting to white.
        /// </summary>
        public Color SelectionColor
        {
            get
            {
                Color c = Color.white;
                if (ControlData is UIInputFieldData)
                {
                    UIInputFieldData inputData = ControlData as UIInputFieldData;
                    c = new Color(inputData.selectionColorR, inputData.selectionColorG, inputData.selectionColorB, inputData.selectionColorA);
                }
                return c;
            }
            set
            {
                if (ControlData is UIInputFieldData)
                {
                    UIInputFieldData inputData = ControlData as UIInputFieldData;
                    inputData.selectionColorR = value.r;
                    inputData.selectionColorG = value.g;
                    inputData.selectionColorB = value.b;
                    inputData.selectionColorA = value.a;
                }
            }
        }

        public bool HideMobileInput
        {
            get
            {
                bool b = false;
                if (ControlData is UIInputFieldData)
                {
                    b = (ControlData as UIInputFieldData).hideMobileInput;
                }
                return b;
            }
            set
            {
                if (ControlData is UIInputFieldData)
                {
                    (ControlData as UIInputFieldData).hideMobileInput = value;
                }
            }
        }

        /// <summary>
        /// Defaults to false when ControlData is another type, and writes are then dropped.
        /// </summary>
        public bool ReadOnly
        {
            get
            {
                bool b = false;
                if (ControlData is UIInputFieldData)
                {
                    b = (ControlData as UIInputFieldData).readOnly;
                }
                return b;
            }
            set
            {
                if (ControlData is UIInputFieldData)
                {
                    (ControlData as UIInputFieldData).readOnly = value;
                }
            }
        }

        /// <summary>
        /// The typed data object is assigned after the base constructor returns; until then no
        /// property here can see a UIInputFieldData.
        /// </summary>
        public UIInputField() : base()
        {
            ControlData = new UIInputFieldData();
        }

        public UIInputField(int id) : base(id)
        {
            ControlData = new UIInputFieldData();
        }

        public override void SetPrefabName()
        {
            if (ControlData != null)
            {
                ControlData.prefabName = "BaseInputField";
            }
        }

        /// <summary>
        /// Records the Text component's transform as a path under root. A null text or root leaves
        /// the previous path in place.
        /// </summary>
        public void SetTextComponent(Text text, Transform root)
        {
            if (text != null && root != null)
            {
                if (ControlData is UIInputFieldData)
                {
                    string path = string.Empty;
                    Tools.GetPathByRoot(text.transform, root, ref path);
                    (ControlData as UIInputFieldData).textComponent = path;
                }
            }
        }

        /// <summary>
        /// Reverses SetTextComponent, so it must be given the root the path was built against.
        /// </summary>
        public Text GetTextComponent(Transform root)
        {
            Text t = null;
            if (ControlData is UIInputFieldData)
            {
                string path = (ControlData as UIInputFieldData).textComponent;
                t = Tools.FindTarget<Text>(path, root);
            }
            return t;
        }

        /// <summary>
        /// Accepts any Graphic, so the placeholder may be an Image as well as a Text. It is stored
        /// the same way as the text component.
        /// </summary>
        public void SetPlaceholder(Graphic placeholder, Transform root)
        {
            if (placeholder != null && root != null)
            {
                if (ControlData is UIInputFieldData)
                {
                    string path = string.Empty;
                    Tools.GetPathByRoot(placeholder.transform, root, ref path);
                    (ControlData as UIInputFieldData).placeholder = path;
                }
            }
        }

        /// <summary>
        /// Looks the placeholder up as a Graphic, so the caller gets the base type back whatever
        /// subclass was stored.
        /// </summary>
        public Graphic GetPlaceholder(Transform root)
        {
            Graphic g = null;
            if (ControlData is UIInputFieldData)
            {
                string path = (ControlData as UIInputFieldData).placeholder;
                g = Tools.FindTarget<Graphic>(path, root);
            }
            return g;
        }
    }
}
