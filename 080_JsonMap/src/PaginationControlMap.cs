/*
 * Fills a pagination control from a SimpleJSON object node. The previous and next buttons go to
 * ButtonControlMap, and the total, display and current counts and the font size are read as ints.
 * Style, layout and font style are parsed by enum name, the font colour and cell size are built by
 * value maps, and the on and off sprites go to asset maps that write into existing sprites.
 * Spacing is read as a float, and both buttons are filled before the pagination's final
 * OnDeserialized call.
 */
using System;

using UnityEngine;

using Autofac;
using SimpleJSON;
using PaginationControl;
using static MeldeLor.UI.Pagination;

namespace JsonMap
{
    /// <summary>
    /// 分页控件json映射类
    /// </summary>
    [RegisterAttribute(typeof(JsonMap.IMap), typeof(PaginationControl.PaginationControl))]
    public class PaginationControlMap : ControlMap
    {
        /// <summary>
        /// 向上箭头类型
        /// </summary>
        public const string BtnPre = "BtnPre";

        /// <summary>
        /// 向下箭头型
        /// </summary>
        public const string BtnNxt = "BtnNxt";

        /// <summary>
        /// 总量
        /// </summary>
        public const string _amount = "_amount";

        /// <summary>
        /// 显示量
        /// </summary>
        public const string _displayAmount = "_displayAmount";

        /// <summary>
        /// 当前页
        /// </summary>
        public const string _cur = "_cur";

        /// <summary>
        /// 风格
        /// </summary>
        public const string Style = "Style";

        /// <summary>
        /// 布局模式
        /// </summary>
        public const string Layout = "Layout";

        /// <summary>
        /// 字体
        /// </summary>
        public const string Font = "Font";

        /// <summary>
        /// 字体类型
        /// </summary>
        public const string FontStyle = "FontStyle";

        /// <summary>
        /// 字体大小
        /// </summary>
        public const string FontSize = "FontSize";

        /// <summary>
        /// 字体颜色
        /// </summary>
        public const string FontColor = "FontColor";

        /// <summary>
        /// 开始精灵
        /// </summary>
        public const string OnSprite = "OnSprite";

        /// <summary>
        /// 结束精灵
        /// </summary>
        public const string OffSprite = "OffSprite";

        /// <summary>
        /// 单元格大小
        /// </summary>
        public const string CellSize = "CellSize";

        /// <summary>
        /// 间距
        /// </summary>
        public const string Spacing = "Spacing";

        public override object PopulateObject(object obj, JSONNode jsonNode)
        {
            base.PopulateObject(obj, jsonNode);

            if (jsonNode.Tag != JSONNodeType.Object || obj == null)
                return obj;
            PaginationControl.PaginationControl info = obj as PaginationControl.PaginationControl;
            var j = jsonNode.AsObject;
            if (j.HasKey(BtnPre))
                new ButtonControlMap().PopulateObject(info.BtnPre, j[BtnPre]);
            if (j.HasKey(BtnNxt))
                new ButtonControlMap().PopulateObject(info.BtnNxt, j[BtnNxt]);
            // The underscore keys are written straight to the control's underscore-named members.
            // For example, {"_amount":50,"_displayAmount":10,"_cur":2} sets them to 50, 10 and 2,
            // and this map checks no relation between them.
            if (j.HasKey(_amount))
                info._amount = j[_amount].AsInt;
            if (j.HasKey(_displayAmount))
                info._displayAmount = j[_displayAmount].AsInt;
            if (j.HasKey(_cur))
                info._cur = j[_cur].AsInt;
            if (j.HasKey(Style))
                info.Style = (MeldeLor.UI.Pagination.Style)System.Enum.Parse(typeof(MeldeLor.UI.Pagination.Style), j[Style].Value);
            if (j.HasKey(Layout))
                info.Layout = (MeldeLor.UI.Pagination.LayoutMode)System.Enum.Parse(typeof(MeldeLor.UI.Pagination.LayoutMode), j[Layout].Value);
            if (j.HasKey(Font))
                info.Font = j[Font].Value;
            // The FontStyle constant hides UnityEngine.FontStyle inside this class, so the enum
            // type is written with its full name.
            if (j.HasKey(FontStyle))
                info.FontStyle = (UnityEngine.FontStyle)System.Enum.Parse(typeof(UnityEngine.FontStyle), j[FontStyle].Value);
            if (j.HasKey(FontSize))
                info.FontSize = j[FontSize].AsInt;
            // ColorMap and Vector2Map are given null and their results are cast back. The colour
            // and the vector are structs that cannot be filled in place, so the returned value is
            // copied into the control.
            if (j.HasKey(FontColor))
                info.FontColor = (Color)new ColorMap().PopulateObject(null, j[FontColor]);
            // OnSprite and OffSprite are filled in place, so the control must already hold both
            // sprite objects.
            if (j.HasKey(OnSprite))
                new AssetSpriteMap().PopulateObject(info.OnSprite, j[OnSprite]);
            if (j.HasKey(OffSprite))
                new AssetSpriteMap().PopulateObject(info.OffSprite, j[OffSprite]);
            if (j.HasKey(CellSize))
                info.CellSize = (Vector2)new Vector2Map().PopulateObject(null, j[CellSize]);
            if (j.HasKey(Spacing))
                info.Spacing = j[Spacing].AsFloat;
            // Every key has been applied by this point, so OnDeserialized fires once here with the
            // final values, unless Is3dpControl is true.
            var _3dpControl = obj as Common._3dpControl.Control;   //子类没有调用OnDeserialized,故需补偿一次，同时确保是最后一个节点
            if (_3dpControl != null)
                if (!_3dpControl.Is3dpControl)
                    _3dpControl.OnDeserialized();

            return obj;
        }
    }
}
