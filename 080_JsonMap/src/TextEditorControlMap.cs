/*
 * Populates a TextEditorControl from a JSON object. After the base ControlMap pass it reads two
 * plain arrays, a bool list and a Vector2 list, each rebuilt in full from the JSON. It then sizes
 * and fills the image transition list through IListNestedControlDeserialize. The remaining keys
 * each name one nested part, such as a panel, text, dropdown, button or toggle, and hand its JSON
 * to the map for that part's type. OnDeserialized runs last, once all parts are set, unless the
 * control is flagged Is3dpControl.
 */
using System.Collections.Generic;
using Autofac;
using SimpleJSON;
using TextEditorControl;
using UICommon;

namespace JsonMap
{
    /// <summary>
    /// Registered as the IMap for TextEditorControl; the constants below are the JSON keys
    /// PopulateObject looks for.
    /// </summary>
    [Register(typeof (IMap), typeof (TextEditorControl.TextEditorControl))]
    public class TextEditorControlMap : ControlMap
    {
        public const string Interactable = "Interactable";
        public const string ActionEnable = "ActionEnable";
        public const string ActionItemSize = "ActionItemSize";
        public const string ImageTranstions = "ImageTranstions";
        public const string Panel = "Panel";
        public const string Title = "Title";
        public const string Line = "Line";
        public const string HyperlinkPanel = "HyperlinkPanel";
        public const string FontDropdown = "FontDropdown";
        public const string FontSizeDropdown = "FontSizeDropdown";
        public const string CloseButton = "CloseButton";
        public const string HyperlinkRemoveButton = "HyperlinkRemoveButton";
        public const string Bold = "Bold";
        public const string Italic = "Italic";
        public const string Underline = "Underline";
        public const string Strike = "Strike";
        public const string TextColorSetter = "TextColorSetter";
        public const string TextColorPicker = "TextColorPicker";
        public const string TextBgColorSetter = "TextBgColorSetter";
        public const string TextBgColorPicker = "TextBgColorPicker";
        public const string LeftAlign = "LeftAlign";
        public const string CenterAlign = "CenterAlign";
        public const string RightAlign = "RightAlign";
        public const string JustifyAlign = "JustifyAlign";
        public const string UpperAlign = "UpperAlign";
        public const string MiddleAlign = "MiddleAlign";
        public const string LowerAlign = "LowerAlign";
        public const string SupMark = "SupMark";
        public const string SubMark = "SubMark";
        public const string CharspacingDropdownBg = "CharspacingDropdownBg";
        public const string RowspacingDropdownBg = "RowspacingDropdownBg";
        public const string Hyperlink = "Hyperlink";

        public override object PopulateObject(object obj, JSONNode jsonNode)
        {
            base.PopulateObject(obj, jsonNode);
            if (jsonNode.Tag != JSONNodeType.Object || obj == null)
                return obj;
            TextEditorControl.TextEditorControl item = obj as TextEditorControl.TextEditorControl;

            var jsonObj = (JSONObject) jsonNode;
            if (jsonObj.HasKey(Interactable)) item.Interactable = jsonObj[Interactable].AsBool;
            // The whole ActionEnable list is replaced, not merged, and its length equals the JSON
            // array's. For example, [true, false, true] yields a three-entry list, and an empty
            // array yields an empty list.
            if (jsonObj.HasKey(ActionEnable))
            {
                var jsonArray = (JSONArray) jsonObj[ActionEnable];
                // Values are collected into an array first and wrapped in a new List at the end,
                // so the property is assigned once.
                var array = new bool[jsonArray.Count];
                for (var i = 0; i < jsonArray.Count; i++)
                {
                    array[i] = jsonArray[i].AsBool;
                }
                item.ActionEnable = new List<bool>(array);
            }

            // ActionItemSize is rebuilt the same way; each element goes through Vector2Map with no
            // target, and the returned object is unboxed.
            if (jsonObj.HasKey(ActionItemSize))
            {
                var jsonArray = (JSONArray) jsonObj[ActionItemSize];
                var array = new UnityEngine.Vector2[jsonArray.Count];
                for (var i = 0; i < jsonArray.Count; i++)
                {
                    array[i] = (UnityEngine.Vector2) new Vector2Map().PopulateObject(null, jsonArray[i]);
                }
                item.ActionItemSize = new List<UnityEngine.Vector2>(array);
            }

            // Unlike the two arrays above, this list is not replaced. The count is passed to
            // OnListNestedControlDeserialize first, and the loop then indexes ImageTranstions from
            // 0 to count - 1, so the list must hold that many entries after the call.
            if (jsonObj.HasKey(ImageTranstions))
            {
                var list = (JSONArray) jsonObj[ImageTranstions];
                ((IListNestedControlDeserialize) item).OnListNestedControlDeserialize(typeof (List<ImageTranstionControl>),
                    string.Empty, null, list.Count, null);
                for (var i = 0; i < list.Count; i++)
                    new ImageTranstionControlMap()
                        .PopulateObject(item.ImageTranstions[i], list[i]);
            }
            // From here on, each key maps one nested part to the map for its type; the target
            // objects already exist on the control and are filled in place.
            if (jsonObj.HasKey(Panel)) new UnityImageMap().PopulateObject(item.Panel, jsonObj[Panel]);
            if (jsonObj.HasKey(Title)) new UnityTextMap().PopulateObject(item.Title, jsonObj[Title]);
            if (jsonObj.HasKey(Line)) new UnityImageMap().PopulateObject(item.Line, jsonObj[Line]);
            if (jsonObj.HasKey(HyperlinkPanel))
                new UnityImageMap().PopulateObject(item.HyperlinkPanel, jsonObj[HyperlinkPanel]);
            if (jsonObj.HasKey(FontDropdown)) new UnityDropdownMap().PopulateObject(item.FontDropdown, jsonObj[FontDropdown]);
            if (jsonObj.HasKey(FontSizeDropdown))
                new UnityDropdownMap().PopulateObject(item.FontSizeDropdown, jsonObj[FontSizeDropdown]);
            // The close, remove, color setter and color picker buttons use SimpleButtonMap, while
            // the formatting and alignment toggles use TextEditorToggleItemControlMap.
            if (jsonObj.HasKey(CloseButton))
                new SimpleButtonMap().PopulateObject(item.CloseButton, jsonObj[CloseButton]);
            if (jsonObj.HasKey(HyperlinkRemoveButton))
                new SimpleButtonMap()
                    .PopulateObject(item.HyperlinkRemoveButton, jsonObj[HyperlinkRemoveButton]);
            // Each toggle, such as Bold, gets its own TextEditorToggleItemControlMap. That map
            // fills the toggle's button and images and may run the toggle's OnDeserialized before
            // the editor's own hook.
            if (jsonObj.HasKey(Bold)) new TextEditorToggleItemControlMap().PopulateObject(item.Bold, jsonObj[Bold]);
            if (jsonObj.HasKey(Italic))
                new TextEditorToggleItemControlMap().PopulateObject(item.Italic, jsonObj[Italic]);
            if (jsonObj.HasKey(Underline))
                new TextEditorToggleItemControlMap().PopulateObject(item.Underline, jsonObj[Underline]);
            if (jsonObj.HasKey(Strike))
                new TextEditorToggleItemControlMap().PopulateObject(item.Strike, jsonObj[Strike]);
            if (jsonObj.HasKey(TextColorSetter))
                new SimpleButtonMap().PopulateObject(item.TextColorSetter, jsonObj[TextColorSetter]);
            if (jsonObj.HasKey(TextColorPicker))
                new SimpleButtonMap().PopulateObject(item.TextColorPicker, jsonObj[TextColorPicker]);
            if (jsonObj.HasKey(TextBgColorSetter))
                new SimpleButtonMap().PopulateObject(item.TextBgColorSetter, jsonObj[TextBgColorSetter]);
            if (jsonObj.HasKey(TextBgColorPicker))
                new SimpleButtonMap()
                    .PopulateObject(item.TextBgColorPicker, jsonObj[TextBgColorPicker]);
            if (jsonObj.HasKey(LeftAlign))
                new TextEditorToggleItemControlMap().PopulateObject(item.LeftAlign, jsonObj[LeftAlign]);
            if (jsonObj.HasKey(CenterAlign))
                new TextEditorToggleItemControlMap().PopulateObject(item.CenterAlign, jsonObj[CenterAlign]);
            if (jsonObj.HasKey(RightAlign))
                new TextEditorToggleItemControlMap().PopulateObject(item.RightAlign, jsonObj[RightAlign]);
            if (jsonObj.HasKey(JustifyAlign))
                new TextEditorToggleItemControlMap()
                    .PopulateObject(item.JustifyAlign, jsonObj[JustifyAlign]);
            if (jsonObj.HasKey(UpperAlign))
                new TextEditorToggleItemControlMap().PopulateObject(item.UpperAlign, jsonObj[UpperAlign]);
            if (jsonObj.HasKey(MiddleAlign))
                new TextEditorToggleItemControlMap().PopulateObject(item.MiddleAlign, jsonObj[MiddleAlign]);
            if (jsonObj.HasKey(LowerAlign))
                new TextEditorToggleItemControlMap().PopulateObject(item.LowerAlign, jsonObj[LowerAlign]);
            if (jsonObj.HasKey(SupMark))
                new TextEditorToggleItemControlMap().PopulateObject(item.SupMark, jsonObj[SupMark]);
            if (jsonObj.HasKey(SubMark))
                new TextEditorToggleItemControlMap().PopulateObject(item.SubMark, jsonObj[SubMark]);
            // The two spacing keys are passed to UnityDropdownMap, like the font dropdowns above.
            if (jsonObj.HasKey(CharspacingDropdownBg))
                new UnityDropdownMap()
                    .PopulateObject(item.CharspacingDropdownBg, jsonObj[CharspacingDropdownBg]);
            if (jsonObj.HasKey(RowspacingDropdownBg))
                new UnityDropdownMap()
                    .PopulateObject(item.RowspacingDropdownBg, jsonObj[RowspacingDropdownBg]);
            // Hyperlink is the last key read. It is a toggle like Bold, separate from the
            // HyperlinkPanel image and the HyperlinkRemoveButton.
            if (jsonObj.HasKey(Hyperlink))
                new TextEditorToggleItemControlMap().PopulateObject(item.Hyperlink, jsonObj[Hyperlink]);


            // Runs after every nested part, so any nested hooks fired by the maps above come
            // before this one.
            var deserializable = obj as Common._3dpControl.Control;
            if (deserializable != null && !deserializable.Is3dpControl)
                deserializable.OnDeserialized();
            return obj;
        }
    }
}
