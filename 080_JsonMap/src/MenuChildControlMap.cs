/*
 * Populates a menu child control and, recursively, its sub-menu entries from a SimpleJSON object.
 * The button and the two images go to their nested maps, and the child type is parsed from its
 * enum name. Each element of the sub-menu array is filled by a new instance of this same map.
 * Because every level calls OnDeserialized at its own end, the deepest entries are finalised first
 * and each parent last.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using Autofac;
using SimpleJSON;
using MenuControl;
using MeldeLor.UI;
using UICommon;
using Newtonsoft.Json.Linq;

namespace JsonMap
{
    /// <summary>
    /// 菜单子节点int json映射类
    /// </summary>
    [RegisterAttribute(typeof(JsonMap.IMap), typeof(MenuControl.MenuChildControl))]
    public class MenuChildControlMap : ControlMap
    {
        /// <summary>
        /// 按钮类型
        /// </summary>
        public const string Button = "Button";

        /// <summary>
        /// 选中图标
        /// </summary>
        public const string SelectedImage = "SelectedImage";

        /// <summary>
        ///  箭头
        /// </summary>
        public const string ArrowImage = "ArrowImage";

        /// <summary>
        /// 子菜单列表
        /// </summary>
        public const string MenuChildList = "MenuChildList";

        /// <summary>
        /// 子菜单类型
        /// </summary>
        public const string ChildMenuType = "ChildMenuType";

        public override object PopulateObject(object obj, JSONNode jsonNode)
        {
            base.PopulateObject(obj, jsonNode);

            if (jsonNode.Tag != JSONNodeType.Object || obj == null)
                return obj;
            MenuControl.MenuChildControl info = obj as MenuControl.MenuChildControl;
            var j = jsonNode.AsObject;
            if (j.HasKey(Button))
                new ButtonControlMap().PopulateObject(info.Button, j[Button]);
            if (j.HasKey(SelectedImage))
                new ImageControlMap().PopulateObject(info.SelectedImage, j[SelectedImage]);
            if (j.HasKey(ArrowImage))
                new ImageControlMap().PopulateObject(info.ArrowImage, j[ArrowImage]);
            if (j.HasKey(MenuChildList))
            {
                var l = j[MenuChildList].AsArray;
                IListNestedControlDeserialize t = info;
                // Sizes the sub-menu list to the array length before indexing. Recursion depth
                // equals the nesting depth of MenuChildList arrays in the JSON, and an empty array
                // leaves the loop with nothing to do.
                t.OnListNestedControlDeserialize(typeof(List<MenuChildControl>), string.Empty, null, l.Count, (JArray)null);
                for (int i = 0; i < l.Count; i++)
                {
                    new MenuChildControlMap().PopulateObject(info.MenuChildList[i], l[i]);
                }
            }
            if (j.HasKey(ChildMenuType))
                info.ChildMenuType = (MeldeLor.UI.ChildMenuType)System.Enum.Parse(typeof(MeldeLor.UI.ChildMenuType), j[ChildMenuType].Value);

            var _3dpControl = obj as Common._3dpControl.Control;   //子类没有调用OnDeserialized,故需补偿一次，同时确保是最后一个节点
            if (_3dpControl != null)
                if (!_3dpControl.Is3dpControl)
                    _3dpControl.OnDeserialized();

            return obj;
        }
    }
}
