/*
 * Fills a top-level menu control from a SimpleJSON object. The child list is sized from the JSON
 * array, and MenuChildControlMap fills each entry, recursing into deeper sub-menus. The background
 * image and layout type are set afterwards. OnDeserialized runs last, after every child at every
 * depth has had its own call.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using Autofac;
using SimpleJSON;
using MenuControl;
using MeldeLor.UI;
using Newtonsoft.Json.Linq;
using UICommon;

namespace JsonMap
{
    /// <summary>
    /// 菜单项控件json映射类
    /// </summary>
    [RegisterAttribute(typeof(JsonMap.IMap), typeof(MenuControl.MenuControl))]
    public class MenuControlMap : ControlMap
    {
        /// <summary>
        /// 菜单显示列表类型
        /// </summary>
        public const string MenuChildList = "MenuChildList";

        /// <summary>
        /// 背景类型
        /// </summary>
        public const string BackGroundImage = "BackGroundImage";

        /// <summary>
        /// 布局类型
        /// </summary>
        public const string LayoutType = "LayoutType";

        public override object PopulateObject(object obj, JSONNode jsonNode)
        {
            base.PopulateObject(obj, jsonNode);

            if (jsonNode.Tag != JSONNodeType.Object || obj == null)
                return obj;
            MenuControl.MenuControl info = obj as MenuControl.MenuControl;
            var j = jsonNode.AsObject;

            if (j.HasKey(MenuChildList))
            {
                var l = j[MenuChildList].AsArray;
                IListNestedControlDeserialize t = info;
                // The interface-typed local lets the call reach OnListNestedControlDeserialize
                // whether info implements it implicitly or explicitly. Afterwards MenuChildList
                // must hold at least l.Count entries, or the indexing below raises an exception.
                t.OnListNestedControlDeserialize(typeof(List<MenuChildControl>), string.Empty, null, l.Count, (JArray)null);
                for (int i = 0; i < l.Count; i++)
                {
                    new MenuChildControlMap().PopulateObject(info.MenuChildList[i], l[i]);
                }
            }
            if (j.HasKey(BackGroundImage))
                new UnityImageMap().PopulateObject(info.BackGroundImage, j[BackGroundImage]);
            if (j.HasKey(LayoutType))
                info.LayoutType = (MeldeLor.UI.LayoutType)System.Enum.Parse(typeof(MeldeLor.UI.LayoutType), j[LayoutType].Value);

            var _3dpControl = obj as Common._3dpControl.Control;   //子类没有调用OnDeserialized,故需补偿一次，同时确保是最后一个节点
            if (_3dpControl != null)
                if (!_3dpControl.Is3dpControl)
                    _3dpControl.OnDeserialized();

            return obj;
        }
    }
}
