/*
 * Copies a hover-tip control's text and its two timing values from a SimpleJSON object node,
 * leaving any member whose key is missing unchanged. Once the fields are set it fires
 * OnDeserialized, unless Is3dpControl is true.
 */
using System;

using UnityEngine;

using Autofac;
using SimpleJSON;
using AlbumControl;

namespace JsonMap
{
    /// <summary>
    /// 悬浮框控件json映射类
    /// </summary>
    [RegisterAttribute(typeof(JsonMap.IMap), typeof(AlbumControl.HoverTips))]
    public class HoverTipsMap : ControlMap
    {
        /// <summary>
        /// 悬浮你后显示的文本
        /// </summary>
        public const string Tips = "Tips";

        /// <summary>
        /// 停留的时间
        /// </summary>
        public const string EnterTime = "EnterTime";

        /// <summary>
        /// 退出时间
        /// </summary>
        public const string Exittime = "Exittime";

        public override object PopulateObject(object obj, JSONNode jsonNode)
        {
            base.PopulateObject(obj, jsonNode);

            if (jsonNode.Tag != JSONNodeType.Object || obj == null)
                return obj;
            HoverTips info = obj as HoverTips;
            var j = jsonNode.AsObject;
            if (j.HasKey(Tips))
                info.Tips = j[Tips].Value;
            if (j.HasKey(EnterTime))
                info.EnterTime = j[EnterTime].AsFloat;
            if (j.HasKey(Exittime))
                info.Exittime = j[Exittime].AsFloat;

            Common._3dpControl.Control _3dpControl = obj as Common._3dpControl.Control;   //子类没有调用OnDeserialized,故需补偿一次，同时确保是最后一个节点
            if (_3dpControl != null && !_3dpControl.Is3dpControl)
                _3dpControl.OnDeserialized();

            return obj;
        }
    }
}
