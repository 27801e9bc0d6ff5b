/*
 * Fills fields that mirror Unity's ScrollRect settings from a JSON object. References to the
 * content, the viewport and the scrollbars are kept as name strings. Enum-like settings are kept
 * as ints and tuning values as floats. Parse lets the base class read the shared control data
 * first, then reads each ScrollRect key in turn.
 */
using Newtonsoft.Json.Linq;

namespace UIFramework
{
    /// <summary>
    /// Until Parse runs, every field holds zero, false or null.
    /// </summary>
    public class UIScrollRectData : UIControlData
    {
        /// <summary>
        /// 对应UnityEngine.UI.ScrollRect对象
        /// </summary>
        public string contentRect = null;
        /// <summary>
        /// 是否展示水平Scrollbar
        /// </summary>
        public bool horizontal = false;
        /// <summary>
        /// 是否展示垂直Scrollbar
        /// </summary>
        public bool vertical = false;
        /// <summary>
        /// SrcollRect的移动样式
        /// </summary>
        public int movementType = 0;
        /// <summary>
        /// 当拖过边界的时候，视口偏移量
        /// </summary>
        public float elasticity = 0f;
        /// <summary>
        /// 当滚动之后松手，是否惯性滚动
        /// </summary>
        public bool inertia = false;
        /// <summary>
        /// 当惯性滚动之后，减缓的速率
        /// </summary>
        public float decelerationRate = 0f;
        /// <summary>
        /// 滚动灵敏度
        /// </summary>
        public float scrollSensitivity = 0f;
        /// <summary>
        /// 对应视口UnityEngine.RectTransform对象(应该是ScrollRect对应的UI容器)
        /// </summary>
        public string viewport = null;
        /// <summary>
        /// 水平滚动条UnityEngine.UI.Scrollbar对象
        /// </summary>
        public string horizontalScrollbar = null;
        /// <summary>
        /// 水平滚动条的展示策略
        /// </summary>
        public int horizontalVisibility = 0;
        /// <summary>
        /// 水平滚动条的Spacing
        /// </summary>
        public float horizontalSpacing = 0f;
        /// <summary>
        /// 垂直滚动条UnityEngine.UI.Scrollbar对象
        /// </summary>
        public string verticalScrollbar = null;
        /// <summary>
        /// 垂直滚动条的展示策略
        /// </summary>
        public int verticalVisibility = 0;
        /// <summary>
        /// 垂直滚动条的Spacing
        /// </summary>
        public float verticalSpacing = 0f;

        /// <summary>
        /// Each TryGet helper writes through an out argument, which C# forces it to assign. So
        /// after Parse a field holds whatever the helper produced, even when the key is absent, and
        /// the field initializers above no longer apply.
        /// </summary>
        public override void Parse(JObject jObj)
        {
            // Base fields are read first, so any key the base also reads would be overwritten by
            // the assignments below.
            base.Parse(jObj);
            JsonHelper.TryGetJObjStrValByKey(jObj, "contentRect", out contentRect);
            JsonHelper.TryGetJObjBoolValByKey(jObj, "horizontal", out horizontal);
            JsonHelper.TryGetJObjBoolValByKey(jObj, "vertical", out vertical);
            // Stored as a raw int standing for ScrollRect.MovementType, where Unrestricted is 0,
            // Elastic is 1 and Clamped is 2.
            JsonHelper.TryGetJObjIntValByKey(jObj, "movementType", out movementType);
            JsonHelper.TryGetJObjFloatValByKey(jObj, "elasticity", out elasticity);
            JsonHelper.TryGetJObjBoolValByKey(jObj, "inertia", out inertia);
            JsonHelper.TryGetJObjFloatValByKey(jObj, "decelerationRate", out decelerationRate);
            JsonHelper.TryGetJObjFloatValByKey(jObj, "scrollSensitivity", out scrollSensitivity);
            JsonHelper.TryGetJObjStrValByKey(jObj, "viewport", out viewport);
            JsonHelper.TryGetJObjStrValByKey(jObj, "horizontalScrollbar", out horizontalScrollbar);
            // Stored as a raw int standing for ScrollRect.ScrollbarVisibility, where Permanent is
            // 0, AutoHide is 1 and AutoHideAndExpandViewport is 2.
            JsonHelper.TryGetJObjIntValByKey(jObj, "horizontalVisibility", out horizontalVisibility);
            JsonHelper.TryGetJObjFloatValByKey(jObj, "horizontalSpacing", out horizontalSpacing);
            JsonHelper.TryGetJObjStrValByKey(jObj, "verticalScrollbar", out verticalScrollbar);
            JsonHelper.TryGetJObjIntValByKey(jObj, "verticalVisibility", out verticalVisibility);
            JsonHelper.TryGetJObjFloatValByKey(jObj, "verticalSpacing", out verticalSpacing);
        }
    }
}
