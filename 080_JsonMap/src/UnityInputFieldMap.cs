/*
 * Loads an existing UnityInputField from a JSON object. The background image, placeholder text,
 * input text and selectable settings are passed to their own maps, which update them in place. The
 * remaining keys set plain values: the content string, three InputField enums parsed by name,
 * caret rate, width and colour, selection colour, and two flags. Keys that are not present leave
 * the field as it was, and OnDeserialized runs only after everything has been applied.
 */
using Autofac;
using Common;
using Common._3dpControl;
using UnityEngine.UI;
using UnityInputField;
using SimpleJSON;

namespace JsonMap
{
    [Register(typeof(IMap), typeof(UnityInputField.UnityInputField))]
    public class UnityInputFieldMap : ControlMap
    {
        #region Define json key

        public const string Image = "Image"; // 背景图片

        public const string Placeholder = "Placeholder";

        public const string Text = "Text"; // 输入项

        public const string ControlSelectable = "ControlSelectable"; // 可选择

        public const string Content = "Content"; // 内容

        public const string ContentType = "ContentType"; // 输入框类型

        public const string InputType = "InputType"; // 文本类型

        public const string LineType = "LineType"; // 行类型

        public const string CaretBlinkRate = "CaretBlinkRate"; // 光标闪烁频率

        public const string CaretWidth = "CaretWidth"; // 光标宽度

        public const string CaretColor = "CaretColor"; // 光标颜色

        public const string SelectionColor = "SelectionColor"; // 选择颜色

        public const string HideMobileInput = "HideMobileInput"; // 隐藏移动时输入

        public const string ReadOnly = "ReadOnly"; // 只读

        #endregion

        #region Implement  IMap

        /// <summary>
        /// 解析
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="jsonNode"></param>
        /// <returns></returns>
        public override object PopulateObject(object obj, JSONNode jsonNode)
        {
            base.PopulateObject(obj, jsonNode);
            if (jsonNode.Tag != JSONNodeType.Object || obj == null)
                return obj;
            // If obj is not a UnityInputField this is null, so a caller must pass that type
            // whenever the JSON carries any of the keys below.
            UnityInputField.UnityInputField unityInputField = obj as UnityInputField.UnityInputField;
            JSONObject jsonObject = (JSONObject)jsonNode;

            if (jsonObject.HasKey(Image))
            {
                new UnityImageMap().PopulateObject(unityInputField.Image, jsonObject[Image]);
            }

            if (jsonObject.HasKey(Placeholder))
            {
                // Placeholder and Text both use UnityTextMap, so they accept the same keys as any
                // UnityText node.
                new UnityTextMap().PopulateObject(unityInputField.Placeholder, jsonObject[Placeholder]);
            }

            if (jsonObject.HasKey(Text))
            {
                new UnityTextMap().PopulateObject(unityInputField.Text, jsonObject[Text]);
            }

            if (jsonObject.HasKey(ControlSelectable))
            {
                new ControlSelectableMap().PopulateObject(unityInputField.ControlSelectable, jsonObject[ControlSelectable]);
            }

            if (jsonObject.HasKey(Content))
            {
                // Value gives the raw string. "Content": "" sets an empty string, while leaving
                // the key out keeps the old text.
                unityInputField.Content = jsonObject[Content].Value;
            }

            if (jsonObject.HasKey(ContentType))
            {
                // Each of the three enums is parsed by exact member name. A missing name or
                // different letter case throws ArgumentException, and the keys after it are not
                // applied.
                unityInputField.ContentType = (InputField.ContentType)System.Enum.Parse(typeof(InputField.ContentType), jsonObject[ContentType].Value);
            }

            if (jsonObject.HasKey(InputType))
            {
                unityInputField.InputType = (InputField.InputType)System.Enum.Parse(typeof(InputField.InputType), jsonObject[InputType].Value);
            }

            if (jsonObject.HasKey(LineType))
            {
                unityInputField.LineType = (InputField.LineType)System.Enum.Parse(typeof(InputField.LineType), jsonObject[LineType].Value);
            }

            if (jsonObject.HasKey(CaretBlinkRate))
            {
                // The blink rate is read as a float, while the caret width below is read with
                // AsInt as a whole number.
                unityInputField.CaretBlinkRate = jsonObject[CaretBlinkRate].AsFloat;
            }

            if (jsonObject.HasKey(CaretWidth))
            {
                unityInputField.CaretWidth = jsonObject[CaretWidth].AsInt;
            }

            if (jsonObject.HasKey(CaretColor))
            {
                // Both colours go through ColorMap with a null target and take its returned Color.
                // The child parts above are instead filled in place.
                unityInputField.CaretColor = (UnityEngine.Color)new ColorMap().PopulateObject(null, jsonObject[CaretColor]);
            }

            if (jsonObject.HasKey(SelectionColor))
            {
                unityInputField.SelectionColor = (UnityEngine.Color)new ColorMap().PopulateObject(null, jsonObject[SelectionColor]);
            }

            if (jsonObject.HasKey(HideMobileInput))
            {
                unityInputField.HideMobileInput = jsonObject[HideMobileInput].AsBool;
            }

            if (jsonObject.HasKey(ReadOnly))
            {
                // ReadOnly is the last plain value written, after all child parts and colours.
                unityInputField.ReadOnly = jsonObject[ReadOnly].AsBool;
            }

            Control component = obj as Control;
            if(component != null
                && !component.Is3dpControl)
                component.OnDeserialized();
            return obj;
        }

        #endregion
    }
}
