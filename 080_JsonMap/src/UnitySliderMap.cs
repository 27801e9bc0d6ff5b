/*
 * Fills an existing UnitySlider from a JSON object. The background, fill and handle images and the
 * selectable settings go to their own maps. Direction, range, the whole-number flag and the
 * current value are set directly. VolumeControlMap reuses this map for its slider part.
 */
using Autofac;
using Common;
using Common._3dpControl;
using System;
using UnityEngine.UI;
using UnitySlider;
using SimpleJSON;

namespace JsonMap
{
    [Register(typeof(IMap), typeof(UnitySlider.UnitySlider))]
    public class UnitySliderMap : ControlMap
    {
        #region Define json key

        public const string Background = "Background"; // 背景

        public const string Fill = "Fill"; // 滑动采集区域

        public const string Handle = "Handle"; // 滑动项

        public const string ControlSelectable = "ControlSelectable"; // 可选择

        public const string Direction = "Direction"; // 方向

        public const string MinValue = "MinValue"; // 最小值

        public const string MaxValue = "MaxValue"; // 最大值

        public const string WholeNumbers = "WholeNumbers"; // 整数

        public const string Value = "Value"; // 当前值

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
            // Only a UnitySlider works here. With any other type the as-cast gives null, and any
            // matching key below fails on it.
            UnitySlider.UnitySlider unitySlider = obj as UnitySlider.UnitySlider;
            JSONObject jsonObject = (JSONObject)jsonNode;

            if (jsonObject.HasKey(Background))
            {
                // Background, Fill and Handle are all images, so each takes UnityImageMap's keys
                // such as Color or ImageSource.
                new UnityImageMap().PopulateObject(unitySlider.Background, jsonObject[Background]);
            }

            if (jsonObject.HasKey(Fill))
            {
                new UnityImageMap().PopulateObject(unitySlider.Fill, jsonObject[Fill]);
            }

            if (jsonObject.HasKey(Handle))
            {
                new UnityImageMap().PopulateObject(unitySlider.Handle, jsonObject[Handle]);
            }

            if (jsonObject.HasKey(ControlSelectable))
            {
                new ControlSelectableMap().PopulateObject(unitySlider.ControlSelectable, jsonObject[ControlSelectable]);
            }

            if (jsonObject.HasKey(Direction))
            {
                // Slider.Direction names such as "LeftToRight" or "TopToBottom" must match
                // exactly.
                unitySlider.Direction = (Slider.Direction)Enum.Parse(typeof(Slider.Direction), jsonObject[Direction].Value);
            }

            if (jsonObject.HasKey(MinValue))
            {
                // MinValue and MaxValue are always written in this fixed order, regardless of key
                // order in the JSON. Nothing here checks that min is below max.
                unitySlider.MinValue = jsonObject[MinValue].AsFloat;
            }

            if (jsonObject.HasKey(MaxValue))
            {
                unitySlider.MaxValue = jsonObject[MaxValue].AsFloat;
            }

            if (jsonObject.HasKey(WholeNumbers))
            {
                unitySlider.WholeNumbers = jsonObject[WholeNumbers].AsBool;
            }

            if (jsonObject.HasKey(Value))
            {
                // Value is written after the range and WholeNumbers. For example,
                // {"Value":7,"MinValue":0,"MaxValue":10} sets 0, then 10, then 7.
                unitySlider.Value = jsonObject[Value].AsFloat;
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
