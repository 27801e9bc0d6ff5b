/*
 * A static, call-by-call layout API. Callers describe groups and fields by calling these methods
 * in order, and each call is forwarded to a field renderer held in a static field. Every renderer
 * is built over the one InspectorContextCache instance. Methods that take an IInspectorProperty
 * return at once when its IsVisible is false, so hidden properties produce nothing. Each overload
 * with a label runs BeginHorizontal, an indented LabelField, the overload without a label, then
 * EndHorizontal, so the label and the control share a row. IndentLevel is shared global state and
 * changes only label text.
 */
using UnityEngine;
using Inspector.Layout;
using Inspector.UI;
using UnityEngine.UI;
using RectOffset = Inspector.Layout.RectOffset;

namespace Inspector {
    public static class InspectorLayout
    {
        /// <summary>
        /// Static initializers run in textual order, so this field must stay above the renderer
        /// fields. If it moved below them, they would be built while it is still null. Every
        /// renderer gets this same cache instance.
        /// </summary>
        private static readonly InspectorContextCache ContextCache = InspectorContextCache.Instance;
        /// <summary>
        /// Each renderer is created once and reused by every call for the life of the app domain.
        /// Overloads differ only in which renderer method they forward to and with which arguments.
        /// </summary>
        private static readonly GroupField _groupField = new GroupField(ContextCache);
        private static readonly LabelField _labelField = new LabelField(ContextCache);
        private static readonly NumberField _numberField = new NumberField(ContextCache);
        private static readonly ButtonField _buttonField = new ButtonField(ContextCache);
        private static readonly PlaceholderField _placeholderField = new PlaceholderField(ContextCache);
        private static readonly ColorField _colorField = new ColorField(ContextCache);
        private static readonly EnumPopupField _enumPopupField = new EnumPopupField(ContextCache);
        private static readonly StringPopupField _stringPopupField = new StringPopupField(ContextCache);
        private static readonly Vector2Field _vector2Field = new Vector2Field(ContextCache);
        private static readonly Vector3Field _vector3Field = new Vector3Field(ContextCache);
        private static readonly Vector4Field _vector4Field = new Vector4Field(ContextCache);
        private static readonly SpriteField _spriteField = new SpriteField(ContextCache);
        private static readonly StringField _stringField = new StringField(ContextCache);
        private static readonly BoolField _boolField = new BoolField(ContextCache);
        private static readonly PrefabField _prefabField = new PrefabField(ContextCache);
        private static readonly SeparatorField _separatorField = new SeparatorField(ContextCache);

        /// <summary>
        /// Read through the cache's current widget pool at the moment of the call, so the number
        /// depends on which pool the cache holds as current then.
        /// </summary>
        internal static int WidgetCount {
            get {
                return ContextCache.CurrentWidgetPool.WidgetCount;
            }
        }

        /// <summary>
        /// This is global rather than per group, so a caller that raises it must lower it again
        /// afterwards, or later labels stay indented. Only LabelField reads it, so controls
        /// themselves are not shifted. Zero or negative values add no indent.
        /// </summary>
        public static int IndentLevel { get; set; }

        /// <summary>
        /// One array instance is built once and handed to every SeparatorField call, giving a line
        /// with a fixed height of 1 that stretches across the width. Changing its contents would
        /// change every separator.
        /// </summary>
        private static readonly LayoutOption[] _separatorLayoutOptions = new LayoutOption[]
        {
            new LayoutOption(LayoutOption.Type.FixedHeight, 1), // 高度
            new LayoutOption(LayoutOption.Type.StretchWidth, 1) // 水平
        };

        #region GroupField

        /// <summary>
        /// The params array can be empty, and the forwarding passes it along unchanged. The
        /// overload below without arguments calls the renderer's own parameterless form instead.
        /// </summary>
        public static void BeginVertical(params LayoutOption[] options)
        {
            _groupField.BeginVertical(options);
        }

        public static void BeginVertical() {
            _groupField.BeginVertical();
        }


        /// <summary>
        /// spacing and margin go straight to the group renderer. margin is the Inspector.Layout
        /// RectOffset through the alias at the top of the file, not Unity's type.
        /// </summary>
        public static void BeginVertical(float spacing, RectOffset margin, params LayoutOption[] options)
        {
            _groupField.BeginVertical(spacing, margin, options);
        }

        public static void BeginVertical(float spacing, RectOffset margin)
        {
            _groupField.BeginVertical(spacing, margin);
        }

        public static void EndVertical()
        {
            _groupField.EndVertical();
        }

        public static void BeginHorizontal(params LayoutOption[] options)
        {
            _groupField.BeginHorizontal(options);
        }

        public static void BeginHorizontal() {
            _groupField.BeginHorizontal();
        }

        public static void BeginHorizontal(float spacing, RectOffset margin, params LayoutOption[] options)
        {
            _groupField.BeginHorizontal(spacing, margin, options);
        }

        public static void BeginHorizontal(float spacing, RectOffset margin)
        {
            _groupField.BeginHorizontal(spacing, margin);
        }

        public static void EndHorizontal()
        {
            _groupField.EndVertical();
        }
        #endregion

        #region LabelField

        /// <summary>
        /// The indent is built by prepending two spaces once per IndentLevel. For example,
        /// IndentLevel 2 turns "Size" into "    Size", with four leading spaces. Only the local
        /// copy of text changes, so the caller's string is untouched.
        /// </summary>
        public static void LabelField(string text, params LayoutOption[] options) {

            for (int i = 0; i < IndentLevel; i++)
                text = "  " + text;
            
            _labelField.Create(text, options);
        }

        /// <summary>
        /// Same indent rule as the overload above, but calls the renderer with no layout options.
        /// </summary>
        public static void LabelField(string text) {
            for (int i = 0; i < IndentLevel; i++)
                text = "  " + text;
            _labelField.Create(text);
        }

        /// <summary>
        /// Has no visibility check because no IInspectorProperty is involved. The current value and
        /// choices are passed as plain arguments, and onSelect receives the chosen string.
        /// </summary>
        public static void StringPopup(string selected, string[] strings, System.Action<string> onSelect, params LayoutOption[] options)
        {
            _stringPopupField.Create(selected, strings, onSelect, options);
        }
        public static void StringPopup(string selected, string[] strings, System.Action<string> onSelect)
        {
            // The overload without options passes an empty array instead of calling a
            // parameterless renderer method.
            _stringPopupField.Create(selected, strings, onSelect, new LayoutOption[0]);
        }
        /// <summary>
        /// Like the other labelled overloads, this brackets the label and popup with
        /// BeginHorizontal and EndHorizontal, and the label picks up IndentLevel through
        /// LabelField. There is no visibility guard because no property is passed.
        /// </summary>
        public static void StringPopup(string selected, string[] strings, System.Action<string> onSelect, string label, params LayoutOption[] options) {
            BeginHorizontal();
            LabelField(label);
            StringPopup(selected, strings, onSelect, options);
            EndHorizontal();
        }

        public static void StringPopup(string selected, string[] strings, System.Action<string> onSelect, string label)
        {
            BeginHorizontal();
            LabelField(label);
            StringPopup(selected, strings, onSelect);
            EndHorizontal();
        }

        #endregion

        #region BoolField

        /// <summary>
        /// The IsVisible guard in each property overload makes a hidden property emit no widget at
        /// all, rather than an empty one.
        /// </summary>
        public static void BoolField(IInspectorProperty property, params LayoutOption[] options)
        {
            if (!property.IsVisible) return;
            _boolField.Create(property, options);
        }

        public static void BoolField(IInspectorProperty property)
        {
            if (!property.IsVisible) return;
            _boolField.Create(property);
        }
        /// <summary>
        /// The visibility check runs before BeginHorizontal so a hidden property does not leave
        /// behind an empty row holding only its label. The inner BoolField call checks IsVisible a
        /// second time. The outcome is the same, because the property is already known to be
        /// visible.
        /// </summary>
        public static void BoolField(IInspectorProperty property, string label, params LayoutOption[] options)
        {
            if (!property.IsVisible) return;
            BeginHorizontal();
            LabelField(label);
            BoolField(property, options);
            EndHorizontal();
        }

        public static void BoolField(IInspectorProperty property, string label)
        {
            if (!property.IsVisible) return;
            BeginHorizontal();
            LabelField(label);
            BoolField(property);
            EndHorizontal();
        }
        #endregion


        #region IntField
        public static void IntField(IInspectorProperty property, params LayoutOption[] options) {
            if (!property.IsVisible) return;
            _numberField.CreateInt(property, options);
        }


        public static void IntField(IInspectorProperty property) {
            if (!property.IsVisible) return;
            _numberField.CreateInt(property);
        }

        /// <summary>
        /// The lazy int form takes no layout options and forwards to CreateLazyInt. How it differs
        /// from IntField is decided inside NumberField.
        /// </summary>
        public static void IntLazyField(IInspectorProperty property)
        {
            if (!property.IsVisible) return;
            _numberField.CreateLazyInt(property);
        }

        public static void IntField(IInspectorProperty property, string label, params LayoutOption[] options)
        {
            if (!property.IsVisible) return;
            BeginHorizontal();
            LabelField(label);
            IntField(property, options);
            EndHorizontal();
        }

        public static void IntField(IInspectorProperty property, string label)
        {
            if (!property.IsVisible) return;
            BeginHorizontal();
            LabelField(label);
            IntField(property);
            EndHorizontal();
        }

        public static void IntLazyField(IInspectorProperty property, string label)
        {
            if (!property.IsVisible) return;
            BeginHorizontal();
            LabelField(label);
            IntLazyField(property);
            EndHorizontal();
        }

        /// <summary>
        /// min and max go to the renderer unchecked, so their order and any clamping depend on
        /// CreateRangeInt.
        /// </summary>
        public static void IntRangeField(IInspectorProperty property, int min, int max, params LayoutOption[] options)
        {
            if (!property.IsVisible) return;
            _numberField.CreateRangeInt(property, min, max, options);
        }

        public static void IntRangeField(IInspectorProperty property, int min, int max)
        {
            if (!property.IsVisible) return;
            _numberField.CreateRangeInt(property, min, max);
        }

        /// <summary>
        /// The items array is forwarded as given. It sets the dropdown choices, and an empty or
        /// null array is left to CreateDropdownInt to handle.
        /// </summary>
        public static void IntDropdownField(IInspectorProperty property, int[] items)
        {
            if (!property.IsVisible) return;
            _numberField.CreateDropdownInt(property, items);
        }

        public static void FloatDropdownField(IInspectorProperty property, float[] items)
        {
            if (!property.IsVisible) return;
            _numberField.CreateDropdownFloat(property, items);
        }
        public static void IntRangeField(IInspectorProperty property, string label, int min, int max, params LayoutOption[] options)
        {
            if (!property.IsVisible) return;
            BeginHorizontal();
            LabelField(label);
            IntRangeField(property, min, max, options);
            EndHorizontal();
        }

        public static void IntRangeField(IInspectorProperty property, string label, int min, int max)
        {
            if (!property.IsVisible) return;
            BeginHorizontal();
            LabelField(label);
            IntRangeField(property, min, max);
            EndHorizontal();
        }


        /// <summary>
        /// The label row wraps the dropdown overload without options, which is the only dropdown
        /// form.
        /// </summary>
        public static void IntDropdownField(IInspectorProperty property, string label, int[] items)
        {
            if (!property.IsVisible) return;
            BeginHorizontal();
            LabelField(label);
            IntDropdownField(property, items);
            EndHorizontal();
        }

        public static void FloatDropdownField(IInspectorProperty property, string label, float[] items)
        {
            if (!property.IsVisible) return;
            BeginHorizontal();
            LabelField(label);
            FloatDropdownField(property, items);
            EndHorizontal();
        }
        #endregion


        #region FloatField
        public static void FloatField(IInspectorProperty property, params LayoutOption[] options) {
            if (!property.IsVisible) return;
            _numberField.CreateFloat(property, options);
        }

        /// <summary>
        /// The float counterpart of IntLazyField. It has only property and property-plus-label
        /// forms, with no layout options.
        /// </summary>
        public static void FloatLazyField(IInspectorProperty property)
        {
            if (!property.IsVisible) return;
            _numberField.CreateLazyFloat(property);
        }

        public static void FloatLazyField(IInspectorProperty property, string label)
        {
            if (!property.IsVisible) return;
            BeginHorizontal();
            LabelField(label);
            FloatLazyField(property);
            EndHorizontal();
        }

        public static void FloatField(IInspectorProperty property)
        {
            if (!property.IsVisible) return;
            _numberField.CreateFloat(property);
        }

        public static void FloatField(IInspectorProperty property, string label, params LayoutOption[] options)
        {
            if (!property.IsVisible) return;
            BeginHorizontal();
            LabelField(label);
            FloatField(property, options);
            EndHorizontal();
        }


        public static void FloatField(IInspectorProperty property, string label)
        {
            if (!property.IsVisible) return;
            BeginHorizontal();
            LabelField(label);
            FloatField(property);
            EndHorizontal();
        }
        #endregion


        #region FloatRangeField


        public static void FloatRangeField(IInspectorProperty property, float min, float max, params LayoutOption[] options) {
            if (!property.IsVisible) return;
            _numberField.CreateRangeFloat(property, min, max, options);
        }


        public static void FloatRangeField(IInspectorProperty property, float min, float max) {
            if (!property.IsVisible) return;
            _numberField.CreateRangeFloat(property, min, max);
        }

        public static void FloatRangeField(IInspectorProperty property, string label, float min, float max, params LayoutOption[] options)
        {
            if (!property.IsVisible) return;
            BeginHorizontal();
            LabelField(label);
            FloatRangeField(property, min, max, options);
            EndHorizontal();
        }

        public static void FloatRangeField(IInspectorProperty property, string label, float min, float max)
        {
            if (!property.IsVisible) return;
            BeginHorizontal();
            LabelField(label);
            FloatRangeField(property, min, max);
            EndHorizontal();
        }

        #endregion


        #region StringField
        public static void StringField(IInspectorProperty property, params LayoutOption[] options) {
            if (!property.IsVisible) return;
            _stringField.Create(property, options);
        }


        public static void StringField(IInspectorProperty property) {
            if (!property.IsVisible) return;
            _stringField.Create(property);
        }

        public static void StringField(IInspectorProperty property, string label, params LayoutOption[] options)
        {
            if (!property.IsVisible) return;
            BeginHorizontal();
            LabelField(label);
            StringField(property, options);
            EndHorizontal();
        }

        public static void StringField(IInspectorProperty property, string label)
        {
            if (!property.IsVisible) return;
            BeginHorizontal();
            LabelField(label);
            StringField(property);
            EndHorizontal();
        }
        #endregion

        #region ButtonField

        /// <summary>
        /// Buttons have no visibility guard since they are not bound to a property. onClick is
        /// handed to the renderer along with the text and the Sprite passed as texture.
        /// </summary>
        public static void ButtonField(string text, Sprite texture, System.Action onClick, params LayoutOption[] options)
        {
            _buttonField.Create(text, texture, onClick, options);
        }

        public static void ButtonField(string text, Sprite texture, System.Action onClick)
        {
            _buttonField.Create(text, texture, onClick);
        }

        /// <summary>
        /// Emits a widget with no content through its own renderer. Like the button, it is not tied
        /// to any property.
        /// </summary>
        public static void Placeholder(params LayoutOption[] options)
        {
            _placeholderField.Create(options);
        } 

        public static void Placeholder()
        {
            _placeholderField.Create();
        }
        #endregion

        #region ColorField 
        /// <summary>
        /// onColorSelect receives an IInspectorProperty, so the callback is given a property rather
        /// than a raw Color.
        /// </summary>
        public static void ColorField(IInspectorProperty property, System.Action<IInspectorProperty> onColorSelect, params LayoutOption[] options) {
            if (!property.IsVisible) return;
            _colorField.Create(property, onColorSelect, options);
        }


        public static void ColorField(IInspectorProperty property, System.Action<IInspectorProperty> onColorSelect) {
            if (!property.IsVisible) return;
            _colorField.Create(property, onColorSelect);
        }


        public static void ColorField(IInspectorProperty property, string label, System.Action<IInspectorProperty> onColorSelect, params LayoutOption[] options) {
            if (!property.IsVisible) return;
            BeginHorizontal();
            LabelField(label);
            ColorField(property, onColorSelect, options);
            EndHorizontal();
        }


        public static void ColorField(IInspectorProperty property, string label, System.Action<IInspectorProperty> onColorSelect) {
            if (!property.IsVisible) return;
            BeginHorizontal();
            LabelField(label);
            ColorField(property, onColorSelect);
            EndHorizontal();
        }

        #endregion

        #region EnumPopupField

        public static void EnumPopup(IInspectorProperty property, params LayoutOption[] options)
        {
            if (!property.IsVisible) return;
            _enumPopupField.Create(property, options);
        }


        public static void EnumPopup(IInspectorProperty property)
        {
            if (!property.IsVisible) return;
            _enumPopupField.Create(property);
        }


        public static void EnumPopup(IInspectorProperty property, string label, params LayoutOption[] options)
        {
            if (!property.IsVisible) return;
            BeginHorizontal();
            LabelField(label);
            EnumPopup(property, options);
            EndHorizontal();
        }


        public static void EnumPopup(IInspectorProperty property, string label)
        {
            if (!property.IsVisible) return;
            BeginHorizontal();
            LabelField(label);
            EnumPopup(property);
            EndHorizontal();
        }
        #endregion

        #region Vector2Field

        public static void Vector2Field(IInspectorProperty property, params LayoutOption[] options)
        {
            if (!property.IsVisible) return;
            _vector2Field.Create(property, options);
        }


        public static void Vector2Field(IInspectorProperty property)
        {
            if (!property.IsVisible) return;
            _vector2Field.Create(property);
        }


        public static void Vector2Field(IInspectorProperty property, string label, params LayoutOption[] options)
        {
            if (!property.IsVisible) return;
            BeginHorizontal();
            LabelField(label);
            Vector2Field(property, options);
            EndHorizontal();
        }


        public static void Vector2Field(IInspectorProperty property, string label)
        {
            if (!property.IsVisible) return;
            BeginHorizontal();
            LabelField(label);
            Vector2Field(property);
            EndHorizontal();
        }
        #endregion

        #region Vector3Field

        public static void Vector3Field(IInspectorProperty property, params LayoutOption[] options)
        {
            if (!property.IsVisible) return;
            _vector3Field.Create(property, options);
        }


        public static void Vector3Field(IInspectorProperty property)
        {
            if (!property.IsVisible) return;
            _vector3Field.Create(property);
        }


        public static void Vector3Field(IInspectorProperty property, string label, params LayoutOption[] options)
        {
            if (!property.IsVisible) return;
            BeginHorizontal();
            LabelField(label);
            Vector3Field(property, options);
            EndHorizontal();
        }


        public static void Vector3Field(IInspectorProperty property, string label)
        {
            if (!property.IsVisible) return;
            BeginHorizontal();
            LabelField(label);
            Vector3Field(property);
            EndHorizontal();
        }
        #endregion

        #region Vector4Field

        public static void Vector4Field(IInspectorProperty property, params LayoutOption[] options)
        {
            if (!property.IsVisible) return;
            _vector4Field.Create(property, options);
        }


        public static void Vector4Field(IInspectorProperty property)
        {
            if (!property.IsVisible) return;
            _vector4Field.Create(property);
        }


        public static void Vector4Field(IInspectorProperty property, string label, params LayoutOption[] options)
        {
            if (!property.IsVisible) return;
            BeginHorizontal();
            LabelField(label);
            Vector4Field(property, options);
            EndHorizontal();
        }


        public static void Vector4Field(IInspectorProperty property, string label)
        {
            if (!property.IsVisible) return;
            BeginHorizontal();
            LabelField(label);
            Vector4Field(property);
            EndHorizontal();
        }
        #endregion

        #region SpriteField

        /// <summary>
        /// onSelect is a parameterless Action, so any chosen sprite must be applied by the
        /// callback's own code or by the renderer.
        /// </summary>
        public static void SpriteField(IInspectorProperty property, System.Action onSelect, params LayoutOption[] options)
        {
            if (!property.IsVisible) return;
            _spriteField.Create(property, onSelect, options);
        }


        public static void SpriteField(IInspectorProperty property, System.Action onSelect)
        {
            if (!property.IsVisible) return;
            _spriteField.Create(property, onSelect);
        }


        public static void SpriteField(IInspectorProperty property, string label, System.Action onSelect, params LayoutOption[] options)
        {
            if (!property.IsVisible) return;
            BeginHorizontal();
            LabelField(label);
            SpriteField(property, onSelect, options);
            EndHorizontal();
        }


        public static void SpriteField(IInspectorProperty property, string label, System.Action onSelect)
        {
            if (!property.IsVisible) return;
            BeginHorizontal();
            LabelField(label);
            SpriteField(property, onSelect);
            EndHorizontal();
        }
        #endregion


        #region SpritePreviewField

        /// <summary>
        /// The Sprite overloads show a given sprite without any visibility check. The property
        /// overloads below check IsVisible and pass the property to CreatePreview instead.
        /// </summary>
        public static void SpritePreviewField(Sprite sprite, params LayoutOption[] options)
        {
            _spriteField.CreatePreview(sprite, options);
        }

        public static void SpritePreviewField(Sprite sprite)
        {
            _spriteField.CreatePreview(sprite);
        }


        public static void SpritePreviewField(IInspectorProperty property, params LayoutOption[] options)
        {
            if (!property.IsVisible) return;
            _spriteField.CreatePreview(property, options);
        }

        public static void SpritePreviewField(IInspectorProperty property)
        {
            if (!property.IsVisible) return;
            _spriteField.CreatePreview(property);
        }
        #endregion

        #region PrefabField

        /// <summary>
        /// Forwards an existing RectTransform to the prefab renderer. There is no visibility check
        /// because no property is involved.
        /// </summary>
        public static void PrefabField(RectTransform rectTransform, params LayoutOption[] options)
        {
            _prefabField.Create(rectTransform, options);
        }

        public static void PrefabField(RectTransform rectTransform)
        {
            _prefabField.Create(rectTransform);
        }
        #endregion

        #region SeparatorField

        /// <summary>
        /// Always uses the shared fixed-height, full-width options; no overload lets the caller
        /// change them.
        /// </summary>
        public static void SeparatorField()
        {
            _separatorField.Create(_separatorLayoutOptions);
        } 
        #endregion

        /// <summary>
        /// Draws a property through its own InspectorGUI inside a horizontal group built from the
        /// caller's options, so a nested property's fields lay out in one row. A hidden property
        /// emits nothing.
        /// </summary>
        public static void PropertyField(IInspectorProperty inspectorProperty, params LayoutOption[] options)
        {
            if (!inspectorProperty.IsVisible) return;

            BeginHorizontal(options);
            // The explicit cast requires inspectorProperty.Property to be null or a Property,
            // since a reference of another type makes the cast fail. A null value skips
            // InspectorGUI, but the group is still opened and closed, leaving an empty row.
            Property property = (Property)inspectorProperty.Property;
            property?.InspectorGUI();
            EndHorizontal();
        }

        /// <summary>
        /// Same as the overload above, but the horizontal group is opened with no layout options.
        /// </summary>
        public static void PropertyField(IInspectorProperty inspectorProperty) {
            if (!inspectorProperty.IsVisible) return;

            BeginHorizontal();
            Property property = (Property)inspectorProperty.Property;
            property?.InspectorGUI();
            EndHorizontal();
        }
    }
}
