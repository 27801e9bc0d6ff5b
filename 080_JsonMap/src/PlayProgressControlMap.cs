/*
 * Fills a playback progress control from a SimpleJSON object node. The slider and cache image go
 * to nested maps that write into the existing children, and the cache value, maximum, minimum and
 * current value are read as floats. The final OnDeserialized call comes after every assignment, so
 * it sees all of them.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

using Autofac;
using SimpleJSON;
using PlayProgressControl;

namespace JsonMap
{
    /// <summary>
    /// 播放进度条控件json映射类
    /// </summary>
    [RegisterAttribute(typeof(JsonMap.IMap), typeof(PlayProgressControl.PlayProgressControl))]
    public class PlayProgressControlMap : ControlMap
    {
        /// <summary>
        /// 进度条控件
        /// </summary>
        public const string UnitySlider = "UnitySlider";

        /// <summary>
        /// 缓存类型
        /// </summary>
        public const string CacheControl = "CacheControl";

        /// <summary>
        /// 缓存值
        /// </summary>
        public const string CacheValue = "CacheValue";

        /// <summary>
        /// 最大值
        /// </summary>
        public const string MaxValue = "MaxValue";

        /// <summary>
        /// 最小值
        /// </summary>
        public const string MinValue = "MinValue";

        /// <summary>
        /// 当前值
        /// </summary>
        public const string Value = "Value";

        public override object PopulateObject(object obj, JSONNode jsonNode)
        {
            base.PopulateObject(obj, jsonNode);

            if (jsonNode.Tag != JSONNodeType.Object || obj == null)
                return obj;
            PlayProgressControl.PlayProgressControl info = obj as PlayProgressControl.PlayProgressControl;
            var j = jsonNode.AsObject;
            // The class-qualified constant is the same key string that a bare UnitySlider would
            // give here.
            if (j.HasKey(PlayProgressControlMap.UnitySlider))
                new UnitySliderMap().PopulateObject(info.UnitySlider, j[PlayProgressControlMap.UnitySlider]);
            if (j.HasKey(CacheControl))
                new UnityImageMap().PopulateObject(info.CacheControl, j[CacheControl]);
            if (j.HasKey(CacheValue))
                info.CacheValue = j[CacheValue].AsFloat;
            // The maximum is stored before the minimum, and both before the current value, in this
            // fixed order whatever the key order in the JSON. This map makes no range check
            // between them.
            if (j.HasKey(MaxValue))
                info.MaxValue = j[MaxValue].AsFloat;
            if (j.HasKey(MinValue))
                info.MinValue = j[MinValue].AsFloat;
            if (j.HasKey(Value))
                info.Value = j[Value].AsFloat;

            var _3dpControl = obj as Common._3dpControl.Control;   //子类没有调用OnDeserialized,故需补偿一次，同时确保是最后一个节点
            if (_3dpControl != null)
                if (!_3dpControl.Is3dpControl)
                    _3dpControl.OnDeserialized();

            return obj;
        }
    }
}
