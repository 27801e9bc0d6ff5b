/*
 * Each class is a small builder for one kind of inspector control. It asks its FieldBase for a
 * control through CreateField and binds it to an IInspectorProperty when given one, or else fills
 * it from plain values. Any layout options go to LayoutUtility.ApplyOptions on the control's
 * Layout, and the overloads without options leave the layout as the control was created.
 */
using System;
using Inspector.Layout;
using UnityEngine;

namespace Inspector.UI
{
    internal class StringField : FieldBase
    {
        /// <summary>
        /// The context goes to FieldBase unchanged; these classes add no fields of their own.
        /// </summary>
        public StringField(IInspectorContext context) : base(context) { }

        /// <summary>
        /// A call with no options binds to the overload without them, since C# prefers the normal
        /// form over the params form.
        /// </summary>
        public void Create(IInspectorProperty property, params LayoutOption[] options)
        {
            LayoutUtility.ApplyOptions(CreateField<UString>(property).Layout, options);
        }

        public void Create(IInspectorProperty property)
        {
            CreateField<UString>(property);
        }
    }

    internal class EnumPopupField : FieldBase
    {
        public EnumPopupField(IInspectorContext context) : base(context) { }

        public void Create(IInspectorProperty property, params LayoutOption[] options)
        {
            LayoutUtility.ApplyOptions(CreateField<EnumPopup>(property).Layout, options);
        }

        public void Create(IInspectorProperty property)
        {
            CreateField<EnumPopup>(property);
        }
    }

    /// <summary>A drop-down of strings bound to no property: the selected one is shown and onSelect gets the pick.</summary>
    internal class StringPopupField : FieldBase
    {
        public StringPopupField(IInspectorContext context) : base(context) { }

        /// <summary>
        /// Built with no property, so its value lives only in Selected and reaches the caller
        /// through onSelect.
        /// </summary>
        public void Create(string selected, string[] strings, Action<string> onSelect, params LayoutOption[] options)
        {
            StringPopup popup = CreateField<StringPopup>();
            popup.Selected = selected;
            popup.Strings = strings;
            popup.OnSelect = onSelect;
            LayoutUtility.ApplyOptions(popup.Layout, options);
        }
    }

    internal class Vector2Field : FieldBase
    {
        public Vector2Field(IInspectorContext context) : base(context) { }

        public void Create(IInspectorProperty property, params LayoutOption[] options)
        {
            // Vector2Field, Vector3Field and Vector4Field differ only in the control type they
            // create.
            LayoutUtility.ApplyOptions(CreateField<WVector2>(property).Layout, options);
        }

        public void Create(IInspectorProperty property)
        {
            CreateField<WVector2>(property);
        }
    }

    internal class Vector3Field : FieldBase
    {
        public Vector3Field(IInspectorContext context) : base(context) { }

        public void Create(IInspectorProperty property, params LayoutOption[] options)
        {
            LayoutUtility.ApplyOptions(CreateField<WVector3>(property).Layout, options);
        }

        public void Create(IInspectorProperty property)
        {
            CreateField<WVector3>(property);
        }
    }

    internal class Vector4Field : FieldBase
    {
        public Vector4Field(IInspectorContext context) : base(context) { }

        public void Create(IInspectorProperty property, params LayoutOption[] options)
        {
            LayoutUtility.ApplyOptions(CreateField<WVector4>(property).Layout, options);
        }

        public void Create(IInspectorProperty property)
        {
            CreateField<WVector4>(property);
        }
    }

    internal class SpriteField : FieldBase
    {
        public SpriteField(IInspectorContext context) : base(context) { }

        public void Create(IInspectorProperty property, Action onSelect, params LayoutOption[] options)
        {
            WSprite sprite = CreateField<WSprite>(property);
            sprite.OnSelect = onSelect;
            LayoutUtility.ApplyOptions(sprite.Layout, options);
        }

        public void Create(IInspectorProperty property, Action onSelect)
        {
            // Sets the same callback as the overload above, without applying any layout options.
            CreateField<WSprite>(property).OnSelect = onSelect;
        }

        /// <summary>
        /// Shows a fixed sprite, not bound to any property, unlike the overload below, which
        /// follows a property.
        /// </summary>
        public void CreatePreview(Sprite sprite, params LayoutOption[] options)
        {
            WSpritePreview preview = CreateField<WSpritePreview>();
            preview.Sprite = sprite;
            LayoutUtility.ApplyOptions(preview.Layout, options);
        }

        public void CreatePreview(IInspectorProperty property, params LayoutOption[] options)
        {
            LayoutUtility.ApplyOptions(CreateField<WSpritePreview>(property).Layout, options);
        }
    }

    internal class PrefabField : FieldBase
    {
        public PrefabField(IInspectorContext context) : base(context) { }

        public void Create(RectTransform rectTransform, params LayoutOption[] options)
        {
            Prefab prefab = CreateField<Prefab>();
            // The prefab control is given a RectTransform directly, with no property binding.
            prefab.RectTransform = rectTransform;
            LayoutUtility.ApplyOptions(prefab.Layout, options);
        }
    }

    internal class SeparatorField : FieldBase
    {
        public SeparatorField(IInspectorContext context) : base(context) { }

        public void Create(params LayoutOption[] options)
        {
            // A separator has no value, so it takes only layout options.
            LayoutUtility.ApplyOptions(CreateField<Separator>().Layout, options);
        }
    }
}
