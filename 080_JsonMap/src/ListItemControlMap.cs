/*
 * Fills a list item control's head and icon images, content and title texts, and button from a
 * SimpleJSON object node. Each goes through its own nested map, which writes into the child the
 * item already holds. The item is then finalised with OnDeserialized unless Is3dpControl is true,
 * so when ListControlMap fills a list, the items are finalised one by one before the list itself.
 */
using System;

using UnityEngine;

using Autofac;
using SimpleJSON;
using ListControl;

namespace JsonMap
{
    /// <summary>
    /// 列表项json映射类
    /// </summary>
    [RegisterAttribute(typeof(JsonMap.IMap), typeof(ListControl.ListItemControl))]
    public class ListItemControlMap : ControlMap
    {
        /// <summary>
        /// 头像图类型
        /// </summary>
        public const string Head = "Head";

        /// <summary>
        /// 图标类型
        /// </summary>
        public const string Icon = "Icon";

        /// <summary>
        /// 内容类型
        /// </summary>
        public const string ContentText = "ContentText";

        /// <summary>
        /// 标题类型
        /// </summary>
        public const string TitleText = "TitleText";

        /// <summary>
        /// 按钮类型
        /// </summary>
        public const string Button = "Button";

        public override object PopulateObject(object obj, JSONNode jsonNode)
        {
            base.PopulateObject(obj, jsonNode);

            if (jsonNode.Tag != JSONNodeType.Object || obj == null)
                return obj;
            ListControl.ListItemControl info = obj as ListControl.ListItemControl;
            var j = jsonNode.AsObject;
            if (j.HasKey(Head))
                new ImageControlMap().PopulateObject(info.Head, j[Head]);
            if (j.HasKey(Icon))
                new ImageControlMap().PopulateObject(info.Icon, j[Icon]);
            if (j.HasKey(ContentText))
                new UnityTextMap().PopulateObject(info.ContentText, j[ContentText]);
            if (j.HasKey(TitleText))
                new UnityTextMap().PopulateObject(info.TitleText, j[TitleText]);
            if (j.HasKey(Button))
                new UnityButtonMap().PopulateObject(info.Button, j[Button]);

            var _3dpControl = obj as Common._3dpControl.Control;   //子类没有调用OnDeserialized,故需补偿一次，同时确保是最后一个节点
            if (_3dpControl != null)
                if (!_3dpControl.Is3dpControl)
                    _3dpControl.OnDeserialized();

            return obj;
        }
    }
}
