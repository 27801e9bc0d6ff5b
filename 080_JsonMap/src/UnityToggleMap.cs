/*
 * Fills an existing UnityToggle from a JSON object. The selectable settings, background and
 * checkmark images, label text and text colour block are filled in place by their maps, and the on
 * state is set from a flag. This map serves the play toggle of the voice recorder and the icon of
 * the volume control.
 */
using Autofac;
using Common;
using Common._3dpControl;
using UnityText;
using UnityToggle;
using SimpleJSON;

namespace JsonMap
{
    [Register(typeof(IMap), typeof(UnityToggle.UnityToggle))]
    public class UnityToggleMap : ControlMap
    {
        #region Define json key

        public const string ControlSelectable = "ControlSelectable"; // 可选择

        public const string BackgroundImageControl = "BackgroundImageControl"; // 区域背景

        public const string CheckmarkImageControl = "CheckmarkImageControl";

        public const string Label = "Label"; // 标签

        public const string IsOn = "IsOn";

        public const string TextSelectableColor = "TextSelectableColor"; // 文本选择颜色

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
            UnityToggle.UnityToggle unityToggle = obj as UnityToggle.UnityToggle;
            JSONObject jsonObject = (JSONObject)jsonNode;

            if (jsonObject.HasKey(ControlSelectable))
            {
                new ControlSelectableMap().PopulateObject(unityToggle.ControlSelectable, jsonObject[ControlSelectable]);
            }

            if (jsonObject.HasKey(BackgroundImageControl))
            {
                new UnityImageMap().PopulateObject(unityToggle.BackgroundImageControl, jsonObject[BackgroundImageControl]);
            }

            if (jsonObject.HasKey(CheckmarkImageControl))
            {
                // The checkmark is an image separate from the background, so each can carry its
                // own sprite and colour.
                new UnityImageMap().PopulateObject(unityToggle.CheckmarkImageControl, jsonObject[CheckmarkImageControl]);
            }

            if (jsonObject.HasKey(Label))
            {
                new UnityTextMap().PopulateObject(unityToggle.Label, jsonObject[Label]);
            }

            if (jsonObject.HasKey(IsOn))
            {
                // IsOn is set after the images and label are filled, and AsBool reads a JSON true
                // or false.
                unityToggle.IsOn = jsonObject[IsOn].AsBool;
            }

            if (jsonObject.HasKey(TextSelectableColor))
            {
                // Unlike the single colours elsewhere, ColorBlockMap receives the existing
                // TextSelectableColor as its target, and its result is not assigned back.
                new ColorBlockMap().PopulateObject(unityToggle.TextSelectableColor, jsonObject[TextSelectableColor]);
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
