/*
 * Pairs each layout widget (a plain object holding settings and a LayoutEntry with its size
 * defaults) with a Unity UI component that builds and refreshes the on-screen control; the
 * WidgetDrawer attribute on the widget class names that component. The components build their
 * controls from the factories in OnAwake or OnStart, push the bound value into the controls in
 * OnValueChanged, and write user edits back through Value. Several of them also poll their widget
 * in LateUpdate. A control that has focus is skipped when a value arrives, so a refresh never
 * overwrites what the user is typing.
 */
using System;
using System.Linq;
using Inspector.Common;
using Inspector.Layout;
using UnityEngine;
using UnityEngine.UI;

namespace Inspector.UI
{
    /// <summary>Read-only text; as wide as its text needs (at least 90), not stretching.</summary>
    [WidgetDrawer(typeof(UILabel))]
    internal class Label : Widget
    {
        private string _text;

        public string Text
        {
            get => _text;
            // The minimum width follows the text on every set, with a floor of 90. A short text
            // like "Speed" measures 5×8+8 = 48, so it gets 90, while 12 ASCII characters measure
            // 104. This relies on the constructor having already set a LayoutEntry.
            set
            {
                _text = value;
                var layout = (LayoutEntry)Layout;
                layout.DefaultMinWidth = Mathf.Max(90, TextWidth(value));
            }
        }

        public Label()
        {
            // A stretch width of 0 keeps the label at its own width, leaving the spare room in a
            // row to the other widgets.
            Layout = new LayoutEntry { DefaultStretchWidth = 0 };
        }

        private static float TextWidth(string text)
        {
            // Estimates width as 8 per ASCII character and 14 per other character, plus 8 of
            // padding; null or empty text gives 0. For example, "ab" gives 8+8+8 = 24.
            return string.IsNullOrEmpty(text) ? 0 : text.Sum(c => c < 128 ? 8 : 14) + 8;
        }
    }

    internal class UILabel : UIWidget<Label>
    {
        private Text _text;

        protected override void OnAwake()
        {
            _text = gameObject.AddComponent<Text>();
            Factory.SetDefaultTextValues(_text);
            _text.alignment = TextAnchor.MiddleLeft;
        }

        private void LateUpdate()
        {
            // Copies the text only when it differs, so the Text component is not rewritten every
            // frame; a null label shows as an empty string.
            if (TargetWidget != null && _text.text != TargetWidget.Text) _text.text = TargetWidget.Text ?? "";
        }
    }

    /// <summary>Empty room.</summary>
    internal class Placeholder : Widget
    {
        public Placeholder()
        {
            Layout = new LayoutEntry();
        }
    }

    /// <summary>A one-unit line.</summary>
    [WidgetDrawer(typeof(UISeparator))]
    internal class Separator : Widget
    {
        public Separator()
        {
            Layout = new LayoutEntry();
        }
    }

    internal class UISeparator : UIWidget<Separator>
    {
        protected override void OnAwake()
        {
            // The separator is only a solid-coloured Image, so its LayoutEntry decides how thick
            // the line is.
            gameObject.AddComponent<Image>().color = new Color(.45f, .45f, .45f);
        }
    }

    /// <summary>An input field under a widget's object, writing back what is typed.</summary>
    internal abstract class UIInputWidget<T> : UIWidget<T> where T : Widget
    {
        protected InputField Input;

        protected override void OnStart()
        {
            GameObject go = Factory.CreateInputField();
            // Passing false keeps the field's local layout values instead of preserving its world
            // position under the new parent.
            go.transform.SetParent(transform, false);
            Input = go.GetComponent<InputField>();
            Input.onValueChanged.AddListener(OnTextChanged);
            Input.onEndEdit.AddListener(OnTextEnded);
        }

        protected virtual void OnTextChanged(string text) { }
        protected virtual void OnTextEnded(string text) { }

        /// <summary>Shows a value unless the user is editing the field.</summary>
        protected void Show(string text)
        {
            // Skips the update while the field has focus, so an incoming value cannot replace
            // half-typed text. It also skips when the text is unchanged, so the field is not
            // rewritten for nothing. The check on Input covers values that arrive before OnStart
            // has created the field.
            if (Input == null || Input.isFocused || Input.text == text) return;
            Input.text = text;
        }
    }

    [WidgetDrawer(typeof(UIString))]
    internal class UString : Widget
    {
        public UString()
        {
            Layout = new LayoutEntry();
        }
    }

    /// <summary>Text edited as typed.</summary>
    internal class UIString : UIInputWidget<UString>
    {
        /// <summary>
        /// Every keystroke is written back. When the value then returns through OnValueChanged,
        /// Show finds the same text and stops.
        /// </summary>
        protected override void OnTextChanged(string text) { Value = text; }
        protected override void OnValueChanged(object value) { Show(value as string ?? ""); }
    }

    [WidgetDrawer(typeof(UINumber))]
    internal class UInt : Widget
    {
        public UInt() { Layout = new LayoutEntry(); }
    }

    /// <summary>An int written back only when the edit ends.</summary>
    [WidgetDrawer(typeof(UINumber))]
    internal class UIntLazy : Widget
    {
        public UIntLazy() { Layout = new LayoutEntry(); }
    }

    [WidgetDrawer(typeof(UINumber))]
    internal class UFloat : Widget
    {
        public UFloat() { Layout = new LayoutEntry(); }
    }

    /// <summary>A float written back only when the edit ends.</summary>
    [WidgetDrawer(typeof(UINumber))]
    internal class UFloatLazy : Widget
    {
        public UFloatLazy() { Layout = new LayoutEntry(); }
    }

    /// <summary>A number box: ints or floats; the lazy kinds write back when the edit ends, the others as typed.</summary>
    internal class UINumber : UIInputWidget<Widget>
    {
        /// <summary>
        /// The number mode comes from the class of the bound widget, so one component serves all
        /// four number widgets.
        /// </summary>
        private bool IsInt => widget is UInt || widget is UIntLazy;
        private bool IsLazy => widget is UIntLazy || widget is UFloatLazy;

        protected override void OnStart()
        {
            base.OnStart();
            // Sets which characters the field accepts, so an int field takes no decimal point.
            Input.contentType = IsInt ? InputField.ContentType.IntegerNumber : InputField.ContentType.DecimalNumber;
        }

        protected override void OnTextChanged(string text)
        {
            // Eager kinds commit on each keystroke; lazy kinds wait for OnTextEnded. Ending an
            // edit commits in both cases.
            if (!IsLazy) Commit(text);
        }

        protected override void OnTextEnded(string text)
        {
            Commit(text);
        }

        private void Commit(string text)
        {
            // Skips the in-between states of typing, such as an empty box, a lone minus or a lone
            // point. Typing "-5" skips "-" and then commits -5.
            if (string.IsNullOrEmpty(text) || text == "-" || text == ".") return;
            if (IsInt) Value = StringUtils.ToInt(text);
            else Value = StringUtils.ToFloat(text);
        }

        protected override void OnValueChanged(object value)
        {
            // Both ints and floats are shown through float formatting, and a null value clears the
            // box.
            Show(value == null ? "" : StringUtils.ToString(System.Convert.ToSingle(value)));
        }
    }

    [WidgetDrawer(typeof(UIDropdownNumber))]
    internal class DropdownInt : Widget
    {
        public int[] Items { get; set; }
        public DropdownInt() { Layout = new LayoutEntry(); }
    }

    [WidgetDrawer(typeof(UIDropdownNumber))]
    internal class DropdownFloat : Widget
    {
        public float[] Items { get; set; }
        public DropdownFloat() { Layout = new LayoutEntry(); }
    }

    /// <summary>A number typed or picked from the widget's items.</summary>
    internal class UIDropdownNumber : UIWidget<Widget>
    {
        private InputField _input;
        private Dropdown _dropdown;

        /// <summary>
        /// Works on the items as floats: int items are widened and, with no items, the list is
        /// empty, so Items is never null.
        /// </summary>
        private float[] Items => (widget as DropdownFloat)?.Items ?? (widget as DropdownInt)?.Items?.Select(i => (float)i).ToArray() ?? new float[0];
        private bool IsInt => widget is DropdownInt;

        protected override void OnStart()
        {
            GameObject go = Factory.CreateDropdownInputNumberField();
            go.transform.SetParent(transform, false);
            _input = go.GetComponentInChildren<InputField>();
            _input.contentType = IsInt ? InputField.ContentType.IntegerNumber : InputField.ContentType.DecimalNumber;
            // Typed text is parsed as a float and narrowed in Write for int widgets.
            _input.onEndEdit.AddListener(text => Write(StringUtils.ToFloat(text)));
            _dropdown = go.GetComponentInChildren<Dropdown>();
            // The options are added in the same order as Items, so a chosen option index also
            // indexes Items in the listener below.
            _dropdown.AddOptions(Items.Select(StringUtils.ToString).ToList());
            _dropdown.onValueChanged.AddListener(index => Write(Items[index]));
        }

        private void Write(float value)
        {
            // The (int) cast truncates toward zero, so 3.9 would be stored as 3.
            if (IsInt) Value = (int)value;
            else Value = value;
        }

        protected override void OnValueChanged(object value)
        {
            // A focused box is left alone so the user's typing is kept.
            if (value == null || _input.isFocused) return;
            _input.text = StringUtils.ToString(System.Convert.ToSingle(value));
        }
    }

    [WidgetDrawer(typeof(UIEnumPopup))]
    internal class EnumPopup : Widget
    {
        public EnumPopup() { Layout = new LayoutEntry(); }
    }

    /// <summary>A drop-down of the enum's names.</summary>
    internal class UIEnumPopup : UIWidget<EnumPopup>
    {
        private Dropdown _dropdown;
        private Type _type;

        protected override void OnStart()
        {
            GameObject go = Factory.CreateDropdown();
            go.transform.SetParent(transform, false);
            _dropdown = go.GetComponent<Dropdown>();
            _dropdown.onValueChanged.AddListener(OnSelect);
        }

        private void OnSelect(int index)
        {
            // Nothing can be written until OnValueChanged has learned the enum type from a first
            // value.
            if (_type == null) return;
            Value = Enum.GetValues(_type).GetValue(index);
        }

        protected override void OnValueChanged(object value)
        {
            if (value == null) return;
            // The options are rebuilt only when the enum type changes, not on every value.
            // Enum.GetNames and Enum.GetValues list the members in the same order, so option index
            // and value index agree.
            if (_type != value.GetType())
            {
                _type = value.GetType();
                _dropdown.ClearOptions();
                _dropdown.AddOptions(Enum.GetNames(_type).ToList());
            }
            int index = Array.IndexOf(Enum.GetValues(_type), value);
            // A value that matches no defined member, such as a combination of flags, gives -1 and
            // leaves the selection as it was. Setting without notify keeps OnSelect from firing
            // and writing the value straight back.
            if (index >= 0 && _dropdown.value != index) _dropdown.SetValueWithoutNotify(index);
        }
    }

    [WidgetDrawer(typeof(UIStringPopup))]
    internal class StringPopup : Widget
    {
        public string Selected { get; set; }
        public string[] Strings { get; set; }
        public Action<string> OnSelect { get; set; }
        public StringPopup() { Layout = new LayoutEntry(); }
    }

    /// <summary>A drop-down of the widget's strings; picking one calls OnSelect.</summary>
    internal class UIStringPopup : UIWidget<StringPopup>
    {
        private Dropdown _dropdown;
        private string[] _shown;

        protected override void OnStart()
        {
            GameObject go = Factory.CreateDropdown();
            go.transform.SetParent(transform, false);
            _dropdown = go.GetComponent<Dropdown>();
            // Maps the chosen index to the string shown at that position, which LateUpdate keeps
            // in step with the options.
            _dropdown.onValueChanged.AddListener(index => TargetWidget.OnSelect?.Invoke(_shown[index]));
        }

        private void LateUpdate()
        {
            if (_dropdown == null || TargetWidget == null) return;
            string[] strings = TargetWidget.Strings ?? new string[0];
            // Compares element by element with the last list shown, and the list is copied, so
            // edits made to the widget's array in place are also seen and the options rebuilt.
            if (_shown == null || !_shown.SequenceEqual(strings))
            {
                _shown = strings.ToArray();
                _dropdown.ClearOptions();
                _dropdown.AddOptions(_shown.ToList());
            }
            int index = Array.IndexOf(_shown, TargetWidget.Selected);
            // A Selected string that is not in the list leaves the current choice. Setting without
            // notify means a refresh never calls OnSelect.
            if (index >= 0 && _dropdown.value != index) _dropdown.SetValueWithoutNotify(index);
        }
    }

    [WidgetDrawer(typeof(UIVector))]
    internal class WVector2 : Widget
    {
        /// <summary>
        /// The minimum heights grow by 30 per component: 60, 90 and 120 for two, three and four
        /// boxes.
        /// </summary>
        public WVector2() { Layout = new LayoutEntry { DefaultMinHeight = 60 }; }
    }

    [WidgetDrawer(typeof(UIVector))]
    internal class WVector3 : Widget
    {
        public WVector3() { Layout = new LayoutEntry { DefaultMinHeight = 90 }; }
    }

    [WidgetDrawer(typeof(UIVector))]
    internal class WVector4 : Widget
    {
        public WVector4() { Layout = new LayoutEntry { DefaultMinHeight = 120 }; }
    }

    /// <summary>One box a component ("X", "Y", ...), each written back when its edit ends.</summary>
    internal class UIVector : UIWidget<Widget>
    {
        private InputField[] _boxes;

        protected override void OnStart()
        {
            GameObject go;
            // Any widget that is neither WVector2 nor WVector3 gets the four-box window.
            if (widget is WVector2)
            {
                go = Vector2Factory.Create();
                var window = go.GetComponent<Vector2Window>();
                _boxes = new[] { window.X, window.Y };
            }
            else if (widget is WVector3)
            {
                go = Vector3Factory.Create();
                var window = go.GetComponent<Vector3Window>();
                _boxes = new[] { window.X, window.Y, window.Z };
            }
            else
            {
                go = Vector4Factory.Create();
                var window = go.GetComponent<Vector4Window>();
                _boxes = new[] { window.X, window.Y, window.Z, window.W };
            }
            go.transform.SetParent(transform, false);
            for (int i = 0; i < _boxes.Length; i++)
            {
                // The loop index is copied into a local so that each listener keeps its own
                // component, rather than all of them sharing the final value of i.
                int component = i;
                _boxes[i].contentType = InputField.ContentType.DecimalNumber;
                _boxes[i].onEndEdit.AddListener(text => Write(component, StringUtils.ToFloat(text)));
            }
        }

        private void Write(int component, float value)
        {
            // Rebuilds the whole vector from the current value, replaces one component and narrows
            // it back to the current type. Editing Y of Vector3(1,2,3) to 5 widens to (1,2,3,0),
            // sets (1,5,3,0) and writes Vector3(1,5,3). A null value writes nothing.
            object current = Value;
            if (current == null) return;
            Vector4 v = ToVector4(current);
            v[component] = value;
            if (current is Vector2) Value = (Vector2)v;
            else if (current is Vector3) Value = (Vector3)v;
            else Value = v;
        }

        /// <summary>
        /// Uses Unity's implicit conversions, which fill the missing z and w with 0.
        /// </summary>
        private static Vector4 ToVector4(object value)
        {
            if (value is Vector2) return (Vector2)value;
            if (value is Vector3) return (Vector3)value;
            return (Vector4)value;
        }

        protected override void OnValueChanged(object value)
        {
            if (value == null) return;
            Vector4 v = ToVector4(value);
            // The number of boxes matches the kind of widget, so only the components it has are
            // shown, and focused boxes are skipped.
            for (int i = 0; i < _boxes.Length; i++)
                if (!_boxes[i].isFocused) _boxes[i].text = StringUtils.ToString(v[i]);
        }
    }

    /// <summary>A sprite's name, with a button that calls OnSelect (the host's picker).</summary>
    [WidgetDrawer(typeof(UISprite))]
    internal class WSprite : Widget
    {
        public Action OnSelect { get; set; }
        public WSprite() { Layout = new LayoutEntry(); }
    }

    internal class UISprite : UIWidget<WSprite>
    {
        private InputField _name;

        protected override void OnStart()
        {
            GameObject go = SpriteFactory.Create();
            go.transform.SetParent(transform, false);
            _name = go.GetComponentInChildren<InputField>();
            go.GetComponentInChildren<UnityEngine.UI.Button>().onClick.AddListener(() => TargetWidget.OnSelect?.Invoke());
        }

        protected override void OnValueChanged(object value)
        {
            var sprite = value as Sprite;
            // Anything that is not a Sprite, including null, shows as "None".
            _name.text = sprite != null ? sprite.name : "None";
        }
    }

    /// <summary>A sprite shown large: a given one, or the property's.</summary>
    [WidgetDrawer(typeof(UISpritePreview))]
    internal class WSpritePreview : Widget
    {
        public Sprite Sprite { get; set; }
        public WSpritePreview() { Layout = new LayoutEntry { DefaultMinHeight = 100 }; }
    }

    internal class UISpritePreview : UIWidget<WSpritePreview>
    {
        private SpriteWindow _window;

        protected override void OnStart()
        {
            GameObject go = SpriteFactory.CreatePreview();
            go.transform.SetParent(transform, false);
            _window = go.GetComponent<SpriteWindow>();
        }

        private void LateUpdate()
        {
            if (_window == null || TargetWidget == null) return;
            // A widget bound to a property previews that property's value; an unbound widget
            // previews its own Sprite.
            Sprite sprite = TargetWidget.InspectorProperty != null ? Value as Sprite : TargetWidget.Sprite;
            // Returns early when the sprite is unchanged, so the info text is rebuilt only on a
            // change.
            if (_window.Source.sprite == sprite) return;
            _window.Source.sprite = sprite;
            // Shows the name with the sprite's rect size in pixels, truncated to whole numbers, as
            // in "icon 64x64"; with no sprite the text is cleared.
            _window.Info.text = sprite != null ? sprite.name + " " + (int)sprite.rect.width + "x" + (int)sprite.rect.height : "";
        }
    }

    /// <summary>A ready-made element placed in the layout.</summary>
    [WidgetDrawer(typeof(UIPrefab))]
    internal class Prefab : Widget
    {
        public RectTransform RectTransform { get; set; }
        public Prefab() { Layout = new LayoutEntry(); }
    }

    internal class UIPrefab : UIWidget<Prefab>
    {
        private void LateUpdate()
        {
            var rect = TargetWidget?.RectTransform;
            // The parent check makes the move happen only once, the first frame after the widget
            // is given a RectTransform.
            if (rect == null || rect.parent == transform) return;
            rect.SetParent(transform, false);
            // Anchors at zero and one with a zero sizeDelta make the element fill this object
            // exactly.
            rect.anchorMin = Vector2.zero;
            rect.anchorMax = Vector2.one;
            rect.sizeDelta = Vector2.zero;
        }
    }
}
