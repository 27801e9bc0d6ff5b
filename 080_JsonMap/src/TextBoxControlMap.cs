/*
 * Applies a JSON object to a TextBoxControl. The base ControlMap pass runs first, then the nested
 * scrollbar and selectable objects go to their own maps. The remaining keys set limits, input
 * modes, caret and selection styling, fit modes and the text itself. Enum-valued keys are parsed
 * from their member names into RichInputField, TextBoxControl and ContentSizeFitter enums. Each
 * key is optional, and only the keys present change the control. OnDeserialized fires at the end
 * for controls not flagged Is3dpControl.
 */
using System;
using Autofac;
using MeldeLor.UI;
using RichText.InputField;
using SimpleJSON;
using TextBoxControl;
using TextEditorControl;
using UnityEngine;

namespace JsonMap
{
    /// <summary>
    /// Registers the map for TextBoxControl under IMap; each constant below is a JSON key name.
    /// </summary>
    [Register(typeof (IMap), typeof (TextBoxControl.TextBoxControl))]
    public class TextBoxControlMap : ControlMap
    {
        public const string Scrollbar = "Scrollbar";
        public const string ControlSelectable = "ControlSelectable";
        public const string CharacterLimit = "CharacterLimit";
        public const string ContentType = "ContentType";
        public const string LineType = "LineType";
        public const string InputType = "InputType";
        public const string CharacterValidation = "CharacterValidation";
        public const string Asterisk = "Asterisk";
        public const string CaretBlinkRate = "CaretBlinkRate";
        public const string CaretWidth = "CaretWidth";
        public const string CustomCaretColor = "CustomCaretColor";
        public const string CaretColor = "CaretColor";
        public const string SelectionColor = "SelectionColor";
        public const string HideMobileInput = "HideMobileInput";
        public const string ReadOnly = "ReadOnly";
        public const string Content = "Content";
        public const string VerticalScrollbarVisibility = "VerticalScrollbarVisibility";
        public const string HorizontalFit = "HorizontalFit";
        public const string VerticalFit = "VerticalFit";
        public const string Text = "Text";

        public override object PopulateObject(object obj, JSONNode jsonNode)
        {
            base.PopulateObject(obj, jsonNode);
            // A non-object node or a null target returns the target unchanged, after the base map
            // has already run on it.
            if (jsonNode.Tag != JSONNodeType.Object || obj == null)
                return obj;
            TextBoxControl.TextBoxControl item = obj as TextBoxControl.TextBoxControl;

            var jsonObj = (JSONObject) jsonNode;
            if (jsonObj.HasKey(Scrollbar)) new UnityScrollBarMap().PopulateObject(item.Scrollbar, jsonObj[Scrollbar]);
            if (jsonObj.HasKey(ControlSelectable))
                new ControlSelectableMap().PopulateObject(item.ControlSelectable, jsonObj[ControlSelectable]);
            if (jsonObj.HasKey(CharacterLimit)) item.CharacterLimit = jsonObj[CharacterLimit].AsInt;
            // The JSON carries the enum member name as text. Enum.Parse is case-sensitive here and
            // throws ArgumentException for an undefined name, which also applies to the other enum
            // keys in this method.
            if (jsonObj.HasKey(ContentType))
                item.ContentType = (RichInputField.ContentType) Enum.Parse(typeof (RichInputField.ContentType), jsonObj[ContentType].Value);
            if (jsonObj.HasKey(LineType))
                item.LineType = (RichInputField.LineType) Enum.Parse(typeof (RichInputField.LineType), jsonObj[LineType].Value);
            if (jsonObj.HasKey(InputType))
                item.InputType = (RichInputField.InputType) Enum.Parse(typeof (RichInputField.InputType), jsonObj[InputType].Value);
            if (jsonObj.HasKey(CharacterValidation))
                item.CharacterValidation = (RichInputField.CharacterValidation) Enum.Parse(typeof (RichInputField.CharacterValidation), jsonObj[CharacterValidation].Value);
            // Asterisk takes the node's raw string value, not a parsed number or flag.
            if (jsonObj.HasKey(Asterisk)) item.Asterisk = jsonObj[Asterisk].Value;
            if (jsonObj.HasKey(CaretBlinkRate)) item.CaretBlinkRate = jsonObj[CaretBlinkRate].AsFloat;
            if (jsonObj.HasKey(CaretWidth)) item.CaretWidth = jsonObj[CaretWidth].AsInt;
            if (jsonObj.HasKey(CustomCaretColor)) item.CustomCaretColor = jsonObj[CustomCaretColor].AsBool;
            // ColorMap is called without a target and builds the value it returns, which is
            // unboxed to a Color; SelectionColor below works the same way.
            if (jsonObj.HasKey(CaretColor)) item.CaretColor = (Color) new ColorMap().PopulateObject(null, jsonObj[CaretColor]);
            if (jsonObj.HasKey(SelectionColor)) item.SelectionColor = (Color) new ColorMap().PopulateObject(null, jsonObj[SelectionColor]);
            if (jsonObj.HasKey(HideMobileInput)) item.HideMobileInput = jsonObj[HideMobileInput].AsBool;
            if (jsonObj.HasKey(ReadOnly)) item.ReadOnly = jsonObj[ReadOnly].AsBool;
            // The Content key fills the Content property with the control's own nested ContentMode
            // enum.
            if (jsonObj.HasKey(Content)) item.Content = (TextBoxControl.TextBoxControl.ContentMode) Enum.Parse(typeof (TextBoxControl.TextBoxControl.ContentMode), jsonObj[Content].Value);
            if (jsonObj.HasKey(VerticalScrollbarVisibility))
                item.VerticalScrollbarVisibility = (RichInputField.ScrollbarVisibility) Enum.Parse(typeof (RichInputField.ScrollbarVisibility), jsonObj[VerticalScrollbarVisibility].Value);
            if (jsonObj.HasKey(HorizontalFit))
                item.HorizontalFit = (UnityEngine.UI.ContentSizeFitter.FitMode) Enum.Parse(typeof (UnityEngine.UI.ContentSizeFitter.FitMode), jsonObj[HorizontalFit].Value);
            if (jsonObj.HasKey(VerticalFit))
                item.VerticalFit = (UnityEngine.UI.ContentSizeFitter.FitMode) Enum.Parse(typeof (UnityEngine.UI.ContentSizeFitter.FitMode), jsonObj[VerticalFit].Value);
            // Text is assigned last among the keys, after the limit, content type and fit mode
            // keys have been applied.
            if (jsonObj.HasKey(Text)) item.Text = jsonObj[Text].Value;

            // The hook runs once, after every key is applied.
            var deserializable = obj as Common._3dpControl.Control;
            if (deserializable != null && !deserializable.Is3dpControl)
                deserializable.OnDeserialized();
            return obj;
        }
    }
}
