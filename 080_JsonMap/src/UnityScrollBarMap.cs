/*
 * Fills an existing UnityScrollBar from a JSON object. Selectable settings and the handle and
 * background images are delegated to their maps, then direction, handle size and step count are
 * set from plain values. UnityScrollviewMap reuses this map for both of a scroll view's bars.
 */
using Autofac;
using Common;
using Common._3dpControl;
using UnityEngine.UI;
using UnityScrollbar;
using SimpleJSON;

namespace JsonMap
{
    [Register(typeof(IMap), typeof(UnityScrollBar))]
    public class UnityScrollBarMap : ControlMap
    {
        #region Define json key

        public const string ControlSelectable = "ControlSelectable"; // 可选择

        public const string HandleImageControl = "HandleImageControl"; // 滑动项可视化

        public const string BgImageControl = "BgImageControl"; // 背景

        public const string ScrollbarDirection = "ScrollbarDirection"; // 滚动方向

        public const string SliderSize = "SliderSize"; // 滚动项大小

        public const string SliderSteps = "SliderSteps"; // 步长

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
            UnityScrollbar.UnityScrollBar unityScrollBar = obj as UnityScrollbar.UnityScrollBar;
            JSONObject jsonObject = (JSONObject)jsonNode;

            // Every key is optional. A JSON object with none of them leaves the bar as the base
            // pass left it.
            if (jsonObject.HasKey(ControlSelectable))
            {
                new ControlSelectableMap().PopulateObject(unityScrollBar.ControlSelectable, jsonObject[ControlSelectable]);
            }

            if (jsonObject.HasKey(HandleImageControl))
            {
                new UnityImageMap().PopulateObject(unityScrollBar.HandleImageControl, jsonObject[HandleImageControl]);
            }

            if (jsonObject.HasKey(BgImageControl))
            {
                new UnityImageMap().PopulateObject(unityScrollBar.BgImageControl, jsonObject[BgImageControl]);
            }

            if (jsonObject.HasKey(ScrollbarDirection))
            {
                // Direction names follow Scrollbar.Direction, for example "BottomToTop". Parsing
                // uses the exact name and throws on anything else.
                unityScrollBar.ScrollbarDirection = (Scrollbar.Direction)System.Enum.Parse(typeof(Scrollbar.Direction), jsonObject[ScrollbarDirection].Value);
            }

            if (jsonObject.HasKey(SliderSize))
            {
                // SliderSize is read as a float and SliderSteps below as an int, with no range
                // check in this map.
                unityScrollBar.SliderSize = jsonObject[SliderSize].AsFloat;
            }

            if (jsonObject.HasKey(SliderSteps))
            {
                unityScrollBar.SliderSteps = jsonObject[SliderSteps].AsInt;
            }
            // Any child post-load steps triggered by the maps above have already run, so the bar's
            // own hook comes after theirs.
            Control component = obj as Control;
            if(component != null
                && !component.Is3dpControl)
                component.OnDeserialized();
            return obj;
        }

        #endregion
    }
}
