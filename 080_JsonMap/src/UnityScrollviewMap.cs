/*
 * Fills an existing UnityScrollview from a JSON object. Its three image parts are delegated to
 * UnityImageMap and its horizontal and vertical bars to UnityScrollBarMap, then the visibility
 * modes and lock flags are set. Each bar is filled in place and runs its own post-load step before
 * the scroll view's. A nested JSON such as {"HorScrollBarControl": {"SliderSize": 0.2}} therefore
 * changes only that bar's handle size.
 */
using Autofac;
using Common;
using Common._3dpControl;
using UnityEngine.UI;
using UnityScrollview;
using SimpleJSON;

namespace JsonMap
{
    [Register(typeof(IMap), typeof(UnityScrollview.UnityScrollview))]
    public class UnityScrollviewMap : ControlMap
    {
        #region Define json key

        public const string BackGroundImageControl = "BackGroundImageControl"; // 视图区域背景

        public const string ViewPortImageControl = "ViewPortImageControl"; // 视口

        public const string ContentImageControl = "ContentImageControl"; // 容器

        public const string HorScrollBarControl = "HorScrollBarControl"; // 横向滚动条

        public const string VerScrollBarControl = "VerScrollBarControl"; // 纵向滚动条

        public const string CurHorVisibleType = "CurHorVisibleType"; // 横向滚动条可视类型

        public const string CurVerVisibleType = "CurVerVisibleType"; // 纵向滚动条可视类型

        public const string CurHorLock = "CurHorLock"; // 横向是否锁定

        public const string CurVerLock = "CurVerLock"; // 纵向是否锁定

        #endregion

        #region Implemet  IMap

        /// <summary>
        /// 解析
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="jsonNode"></param>
        /// <returns></returns>
        public override object PopulateObject(object obj, JSONNode jsonNode)
        {
            base.PopulateObject(obj, jsonNode);
            if (jsonNode.Tag != JSONNodeType.Object || obj == null)
                return obj;
            // A target that is not a UnityScrollview makes this null, so callers must match the
            // type whenever any key below is present.
            UnityScrollview.UnityScrollview unityScrollview = obj as UnityScrollview.UnityScrollview;
            JSONObject jsonObject = (JSONObject)jsonNode;

            // The background, viewport and content areas are all treated as images and use
            // UnityImageMap's keys.
            if (jsonObject.HasKey(BackGroundImageControl))
            {
                new UnityImageMap().PopulateObject(unityScrollview.BackGroundImageControl, jsonObject[BackGroundImageControl]);
            }

            if (jsonObject.HasKey(ViewPortImageControl))
            {
                new UnityImageMap().PopulateObject(unityScrollview.ViewPortImageControl, jsonObject[ViewPortImageControl]);
            }

            if (jsonObject.HasKey(ContentImageControl))
            {
                new UnityImageMap().PopulateObject(unityScrollview.ContentImageControl, jsonObject[ContentImageControl]);
            }

            if (jsonObject.HasKey(HorScrollBarControl))
            {
                // Both bars read the same key set, so one scroll bar JSON shape can be copied
                // between HorScrollBarControl and VerScrollBarControl.
                new UnityScrollBarMap().PopulateObject(unityScrollview.HorScrollBarControl, jsonObject[HorScrollBarControl]);
            }

            if (jsonObject.HasKey(VerScrollBarControl))
            {
                new UnityScrollBarMap().PopulateObject(unityScrollview.VerScrollBarControl, jsonObject[VerScrollBarControl]);
            }

            if (jsonObject.HasKey(CurHorVisibleType))
            {
                // ScrollRect.ScrollbarVisibility names are Permanent, AutoHide and
                // AutoHideAndExpandViewport. The string must match one exactly or Enum.Parse
                // throws.
                unityScrollview.CurHorVisibleType = (ScrollRect.ScrollbarVisibility)System.Enum.Parse(typeof(ScrollRect.ScrollbarVisibility), jsonObject[CurHorVisibleType].Value);
            }

            if (jsonObject.HasKey(CurVerVisibleType))
            {
                unityScrollview.CurVerVisibleType = (ScrollRect.ScrollbarVisibility)System.Enum.Parse(typeof(ScrollRect.ScrollbarVisibility), jsonObject[CurVerVisibleType].Value);
            }

            if (jsonObject.HasKey(CurHorLock))
            {
                // The two locks are independent flags read with AsBool. A missing key keeps the
                // current lock state.
                unityScrollview.CurHorLock = jsonObject[CurHorLock].AsBool;
            }

            if (jsonObject.HasKey(CurVerLock))
            {
                unityScrollview.CurVerLock = jsonObject[CurVerLock].AsBool;
            }
            // This runs after both bars are filled, so the scroll view's hook comes after any
            // post-load steps the bars ran.
            Control component = obj as Control;
            if(component != null
                && !component.Is3dpControl)
                component.OnDeserialized();
            return obj;
        }

        #endregion
    }
}
