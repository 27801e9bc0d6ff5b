/*
 * Populates a list control from a SimpleJSON object. The scroll view goes to its nested map, and
 * the row count, style and spacing are read directly. The item array becomes item controls: the
 * control is first asked to build that many entries, then ListItemControlMap fills each one. Every
 * item finishes its own OnDeserialized before this map's final call.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using Autofac;
using SimpleJSON;
using ListControl;
using MeldeLor.UI.List;
using UICommon;
using Newtonsoft.Json.Linq;

namespace JsonMap
{
    /// <summary>
    /// 列表控件json映射类
    /// </summary>
    [RegisterAttribute(typeof(JsonMap.IMap), typeof(ListControl.ListControl))]
    public class ListControlMap : ControlMap
    {
        /// <summary>
        /// 滑块类型
        /// </summary>
        public const string ScrollviewControl = "ScrollviewControl";

        /// <summary>
        /// 行列表类型
        /// </summary>
        public const string Row = "Row";

        /// <summary>
        /// 列表此项类型
        /// </summary>
        public const string ListItemList = "ListItemList";

        /// <summary>
        /// 样式风格
        /// </summary>
        public const string Style = "Style";

        /// <summary>
        /// 间距
        /// </summary>
        public const string Spacing = "Spacing";

        public override object PopulateObject(object obj, JSONNode jsonNode)
        {
            base.PopulateObject(obj, jsonNode);

            if (jsonNode.Tag != JSONNodeType.Object || obj == null)
                return obj;
            ListControl.ListControl info = obj as ListControl.ListControl;
            var j = jsonNode.AsObject;
            if (j.HasKey(ScrollviewControl))
                new ScrollviewControlMap().PopulateObject(info.ScrollviewControl, j[ScrollviewControl]);
            if (j.HasKey(Row))
                info.Row = j[Row].AsInt;
            if (j.HasKey(ListItemList))
            {
                var l = j[ListItemList].AsArray;
                IListNestedControlDeserialize t = info;
                // The count must be passed before indexing, because the loop reads
                // info.ListItemList[i] for every i below l.Count and relies on this call having
                // produced that many entries. With three JSON items it is called with 3, and
                // entries 0, 1 and 2 are filled in order.
                t.OnListNestedControlDeserialize(typeof(List<ListItemControl>), string.Empty, null, l.Count, (JArray)null);
                for (int i = 0; i < l.Count; i++)
                {
                    new ListItemControlMap().PopulateObject(info.ListItemList[i], l[i]);
                }
            }
            if (j.HasKey(Style))
                info.Style = (MeldeLor.UI.List.List.Style)System.Enum.Parse(typeof(MeldeLor.UI.List.List.Style), j[Style].Value);
            if (j.HasKey(Spacing))
                info.Spacing = j[Spacing].AsFloat;

            var _3dpControl = obj as Common._3dpControl.Control;   //子类没有调用OnDeserialized,故需补偿一次，同时确保是最后一个节点
            if (_3dpControl != null)
                if (!_3dpControl.Is3dpControl)
                    _3dpControl.OnDeserialized();

            return obj;
        }
    }
}
