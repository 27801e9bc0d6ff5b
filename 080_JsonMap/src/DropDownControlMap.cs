/*
 * Populates a dropdown control from a SimpleJSON object. Composite children (selectable, arrow and
 * scroll images, toggle, input field, sprite group) go to nested maps that write into the objects
 * the control already holds. The strings and the width are copied straight over, two enum settings
 * are parsed by name, and two string arrays replace the control's lists. Every key is optional,
 * and assignments follow code order whatever the key order in the JSON.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using Autofac;
using SimpleJSON;
using DropDownControl;
using MeldeLor.UI;

namespace JsonMap
{
    /// <summary>
    /// 下拉json映射类
    /// </summary>
    [RegisterAttribute(typeof(JsonMap.IMap), typeof(DropDownControl.DropDownControl))]
    public class DropDownControlMap : ControlMap
    {
        /// <summary>
        /// 控件类型
        /// </summary>
        public const string ControlSelectable = "ControlSelectable";

        /// <summary>
        /// 向上箭头类型
        /// </summary>
        public const string ArrowImageControl = "ArrowImageControl";

        /// <summary>
        /// 滑块类型
        /// </summary>
        public const string TempScrollviewControl = "TempScrollviewControl";

        /// <summary>
        /// 按钮类型
        /// </summary>
        public const string ToggleComponent = "ToggleComponent";

        /// <summary>
        /// 输入框类型
        /// </summary>
        public const string InputFiled = "InputFiled";

        /// <summary>
        /// 下拉列表字符串
        /// </summary>
        public const string NormalString = "NormalString";

        /// <summary>
        /// 输入下拉列表字符串
        /// </summary>
        public const string InputString = "InputString";

        /// <summary>
        /// 下拉列表切换图片
        /// </summary>
        public const string DropDownListSprites = "DropDownListSprites";

        /// <summary>
        /// 下拉文本
        /// </summary>
        public const string DropDownTipsLabel = "DropDownTipsLabel";

        /// <summary>
        /// 下拉宽度
        /// </summary>
        public const string DropTemplateWidth = "DropTemplateWidth";

        /// <summary>
        /// 初始文本
        /// </summary>
        public const string DefaultLabel = "DefaultLabel";

        /// <summary>
        /// 字符串下拉列表
        /// </summary>
        public const string DropDownStringList = "DropDownStringList";

        /// <summary>
        /// 带输入框的下拉列表
        /// </summary>
        public const string DropDownInputStringList = "DropDownInputStringList";

        /// <summary>
        /// 样式
        /// </summary>
        public const string CurStyle = "CurStyle";

        public override object PopulateObject(object obj, JSONNode jsonNode)
        {
            base.PopulateObject(obj, jsonNode);

            if (jsonNode.Tag != JSONNodeType.Object || obj == null)
                return obj;

            DropDownControl.DropDownControl info = obj as DropDownControl.DropDownControl;
            var j = jsonNode.AsObject;
            if (j.HasKey(ControlSelectable))
                new ControlSelectableMap().PopulateObject(info.ControlSelectable, j[ControlSelectable]);
            if (j.HasKey(ArrowImageControl))
                new UnityImageMap().PopulateObject(info.ArrowImageControl, j[ArrowImageControl]);
            if (j.HasKey(TempScrollviewControl))
                new UnityImageMap().PopulateObject(info.TempScrollviewControl, j[TempScrollviewControl]);
            if (j.HasKey(ToggleComponent))
                new UnityToggleComponentMap().PopulateObject(info.ToggleComponent, j[ToggleComponent]);
            if (j.HasKey(InputFiled))
                new UnityInputFieldMap().PopulateObject(info.InputFiled, j[InputFiled]);
            if (j.HasKey(NormalString))
                info.NormalString = j[NormalString].Value;
            if (j.HasKey(InputString))
                info.InputString = j[InputString].Value;
            if (j.HasKey(DropDownListSprites))
                new AssetGroupSpriteMap().PopulateObject(info.DropDownListSprites, j[DropDownListSprites]);
            if (j.HasKey(DropDownTipsLabel))
                info.DropDownTipsLabel = j[DropDownTipsLabel].Value;
            if (j.HasKey(DropTemplateWidth))
                info.DropTemplateWidth = j[DropTemplateWidth].AsInt;
            if (j.HasKey(DefaultLabel))
                info.DefaultLabel = (DropdownExtend.DefaultLabelType)System.Enum.Parse(typeof(DropdownExtend.DefaultLabelType), j[DefaultLabel].Value);
            if (j.HasKey(DropDownStringList))
            {
                // Each item's Value text is copied into a fresh array, and a new List is built
                // from it. The control's previous list is replaced, not appended to. For example,
                // ["A","B"] becomes a two-item list "A", "B", and an empty JSON array gives an
                // empty list.
                var l = j[DropDownStringList].AsArray;
                string[] c = new string[l.Count];
                for (int i = 0; i < l.Count; i++)
                {
                    c[i] = l[i].Value;
                }
                info.DropDownStringList = new List<string>(c);
            }
            if (j.HasKey(DropDownInputStringList))
            {
                // Same copy as above for the input-style list. The two lists are filled
                // independently, so either key can appear without the other.
                var l = j[DropDownInputStringList].AsArray;
                string[] c = new string[l.Count];
                for (int i = 0; i < l.Count; i++)
                {
                    c[i] = l[i].Value;
                }
                info.DropDownInputStringList = new List<string>(c);
            }

            if (j.HasKey(CurStyle))
                info.CurStyle = (DropDownStyle)System.Enum.Parse(typeof(DropDownStyle), j[CurStyle].Value);

            // Reached only after every optional key above has been handled, so OnDeserialized sees
            // the final lists, width and style.
            var _3dpControl = obj as Common._3dpControl.Control;   //子类没有调用OnDeserialized,故需补偿一次，同时确保是最后一个节点
            if (_3dpControl != null)
                if (!_3dpControl.Is3dpControl)
                    _3dpControl.OnDeserialized();

            return obj;
        }

    }
}
