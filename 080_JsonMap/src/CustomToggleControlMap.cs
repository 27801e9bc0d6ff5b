/*
 * Fills a custom toggle control from a SimpleJSON object node. After the base map has run, the
 * background, inner toggle and checkmark children go to their own maps, which write into the child
 * objects the toggle already holds. The two enum settings are parsed from their names. Keys
 * missing from the node leave the matching members untouched.
 */
using System;

using UnityEngine;

using Autofac;
using SimpleJSON;
using CustomToggleControl;
using MeldeLor.UI;

namespace JsonMap
{
    /// <summary>
    /// 自定义toggle json映射类
    /// </summary>
    [RegisterAttribute(typeof(JsonMap.IMap), typeof(CustomToggleControl.CustomToggleControl))]
    public class CustomToggleControlMap : ControlMap
    {
        /// <summary>
        /// 背景图类型
        /// </summary>
        public const string Image = "Image";

        /// <summary>
        /// 内部toggle控件类型
        /// </summary>
        public const string UnityToggle = "UnityToggle";

        /// <summary>
        /// 勾选图类型
        /// </summary>
        public const string ImageCheckmarkGray = "ImageCheckmarkGray";

        /// <summary>
        /// 样式
        /// </summary>
        public const string Style = "Style";

        /// <summary>
        /// Layout类型
        /// </summary>
        public const string LayoutStyle = "LayoutStyle";

        public override object PopulateObject(object obj, JSONNode jsonNode)
        {
            // Runs before the type and null guard, so the base map sees every node, including ones
            // this map then ignores.
            base.PopulateObject(obj, jsonNode);

            if (jsonNode.Tag != JSONNodeType.Object || obj == null)
                return obj;

            CustomToggleControl.CustomToggleControl info = obj as CustomToggleControl.CustomToggleControl;
            var j = jsonNode.AsObject;
            if (j.HasKey(Image))
                new ImageControlMap().PopulateObject(info.Image, j[Image]);
            if (j.HasKey(UnityToggle))
                new UnityToggleMap().PopulateObject(info.UnityToggle, j[UnityToggle]);
            if (j.HasKey(ImageCheckmarkGray))
                new UnityImageMap().PopulateObject(info.ImageCheckmarkGray, j[ImageCheckmarkGray]);
            if (j.HasKey(Style))
                info.Style = (MeldeLor.UI.CustomToggle.Style)System.Enum.Parse(typeof(MeldeLor.UI.CustomToggle.Style), j[Style].Value);
            if (j.HasKey(LayoutStyle))
                info.LayoutStyle = (MeldeLor.UI.CustomToggle.LayoutStyle)System.Enum.Parse(typeof(MeldeLor.UI.CustomToggle.LayoutStyle), j[LayoutStyle].Value);

            // Comes after every optional key, so OnDeserialized sees the final Image, toggle,
            // checkmark and both enum values. It is skipped when Is3dpControl is true.
            var _3dpControl = obj as Common._3dpControl.Control;   //子类没有调用OnDeserialized,故需补偿一次，同时确保是最后一个节点
            if (_3dpControl != null)
                if (!_3dpControl.Is3dpControl)
                    _3dpControl.OnDeserialized();

            return obj;
        }

    }
}
