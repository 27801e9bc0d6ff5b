/*
 * Fills an existing VolumeControl from a JSON object. The slider part goes through UnitySliderMap
 * and the icon through UnityToggleMap, then the maximum, minimum and current value are set.
 * VideoPlayerControlMap uses this map for the player's volume part.
 */
using Autofac;
using Common;
using Common._3dpControl;
using System;
using SimpleJSON;

namespace JsonMap
{
    [Register(typeof(IMap), typeof(VolumeControl.VolumeControl))]
    public class VolumeControlMap : ControlMap
    {
        #region Define json key

        public const string UnitySlider = "UnitySlider"; // 滑动区域

        public const string Icon = "Icon";

        public const string MaxValue = "MaxValue"; // 最大值

        public const string MinValue = "MinValue"; // 最小值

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
            VolumeControl.VolumeControl volumeControl = obj as VolumeControl.VolumeControl;
            JSONObject jsonObject = (JSONObject)jsonNode;

            if (jsonObject.HasKey(UnitySlider))
            {
                // The inner slider has its own MinValue, MaxValue and Value keys, separate from
                // the ones this control reads below.
                new UnitySliderMap().PopulateObject(volumeControl.UnitySlider, jsonObject[UnitySlider]);
            }

            if (jsonObject.HasKey(Icon))
            {
                // The icon is a toggle, so its on state comes from an IsOn key inside the Icon
                // node.
                new UnityToggleMap().PopulateObject(volumeControl.Icon, jsonObject[Icon]);
            }

            if (jsonObject.HasKey(MaxValue))
            {
                // Maximum is always written before minimum and the value last, whatever the JSON
                // order. For example, {"Value":0.5,"MinValue":0,"MaxValue":1} sets 1, then 0, then
                // 0.5.
                volumeControl.MaxValue = jsonObject[MaxValue].AsFloat;
            }

            if (jsonObject.HasKey(MinValue))
            {
                volumeControl.MinValue = jsonObject[MinValue].AsFloat;
            }

            if (jsonObject.HasKey(Value))
            {
                volumeControl.Value = jsonObject[Value].AsFloat;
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
