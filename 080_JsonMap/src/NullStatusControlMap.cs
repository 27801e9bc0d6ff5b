/*
 * Fills an empty-state control from a SimpleJSON object node. The background and icon images,
 * button and text each go to their nested maps, which write into the children the control already
 * holds. The style is parsed from its enum name. Missing keys leave members as they were, and
 * OnDeserialized is triggered only after all of them are set, unless Is3dpControl is true.
 */
using System;

using UnityEngine;

using Autofac;
using SimpleJSON;
using NullStatusControl;
using MeldeLor.UI;
using static MeldeLor.UI.NullStatus;

namespace JsonMap
{
    /// <summary>
    /// 替代空白状态项json映射类
    /// </summary>
    [RegisterAttribute(typeof(JsonMap.IMap), typeof(NullStatusControl.NullStatusControl))]
    public class NullStatusControlMap : ControlMap
    {
        /// <summary>
        /// 背景图片类型
        /// </summary>
        public const string Background = "Background";

        /// <summary>
        /// 图片类型
        /// </summary>
        public const string Icon = "Icon";

        /// <summary>
        /// 按钮类型
        /// </summary>
        public const string Button = "Button";

        /// <summary>
        /// 文本类型
        /// </summary>
        public const string Text = "Text";

        /// <summary>
        /// 替代风格
        /// </summary>
        public const string Style = "Style";

        public override object PopulateObject(object obj, JSONNode jsonNode)
        {
            base.PopulateObject(obj, jsonNode);

            if (jsonNode.Tag != JSONNodeType.Object || obj == null)
                return obj;
            NullStatusControl.NullStatusControl info = obj as NullStatusControl.NullStatusControl;
            var j = jsonNode.AsObject;
            if (j.HasKey(Background))
                new ImageControlMap().PopulateObject(info.Background, j[Background]);
            if (j.HasKey(Icon))
                new ImageControlMap().PopulateObject(info.Icon, j[Icon]);
            if (j.HasKey(Button))
                new UnityButtonMap().PopulateObject(info.Button, j[Button]);
            if (j.HasKey(Text))
                new UnityTextMap().PopulateObject(info.Text, j[Text]);
            if (j.HasKey(Style))
                info.Style = (NullStatusStyle)System.Enum.Parse(typeof(NullStatusStyle), j[Style].Value);

            var _3dpControl = obj as Common._3dpControl.Control;   //子类没有调用OnDeserialized,故需补偿一次，同时确保是最后一个节点
            if (_3dpControl != null)
                if (!_3dpControl.Is3dpControl)
                    _3dpControl.OnDeserialized();
            return obj;
        }
    }
}
