/*
 * Fills an existing UnityToggleComponent from a JSON object by passing its selectable settings,
 * background image and label text to their maps. Each map updates its part in place. There are no
 * plain-value keys, so the component changes only through those three parts and the base pass.
 */
using Autofac;
using Common;
using Common._3dpControl;
using DropDownControl;
using SimpleJSON;

namespace JsonMap
{
    [Register(typeof(IMap), typeof(UnityToggleComponent))]
    public class UnityToggleComponentMap : ControlMap
    {
        #region Define json key

        public const string ControlSelectable = "ControlSelectable"; // 可选择

        public const string BackgroundImageControl = "BackgroundImageControl"; // 区域背景

        public const string Label = "Label"; // 标签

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
            // The as-cast yields null for any other type, so a caller must supply a
            // UnityToggleComponent whenever one of the three keys is present.
            UnityToggleComponent unityToggleComponent = obj as UnityToggleComponent;
            JSONObject jsonObject = (JSONObject)jsonNode;

            if (jsonObject.HasKey(ControlSelectable))
            {
                new ControlSelectableMap().PopulateObject(unityToggleComponent.ControlSelectable, jsonObject[ControlSelectable]);
            }

            if (jsonObject.HasKey(BackgroundImageControl))
            {
                // The background node takes the full UnityImageMap key set.
                new UnityImageMap().PopulateObject(unityToggleComponent.BackgroundImageControl, jsonObject[BackgroundImageControl]);
            }

            if (jsonObject.HasKey(Label))
            {
                // The label accepts every UnityTextMap key, such as text or fontSize.
                new UnityTextMap().PopulateObject(unityToggleComponent.Label, jsonObject[Label]);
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
