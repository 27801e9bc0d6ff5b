using System;
using System.Collections.Generic;
using AgentSystem;
using NLua;
using MeldeLor.UI;
using UIEditor.Control.Layer;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;
using AgentAttributeInCSharp;
using Common._3dpControl;
using ValueType = MeldeLor.UI.NumberInput.ValueType;
using InputType = UnityEngine.UI.InputField.InputType;
using LineType = UnityEngine.UI.InputField.LineType;
using ContentType = UnityEngine.UI.InputField.ContentType;
using NAssetsDatabase;
using Autofac;
using RectTransform = UnityEngine.RectTransform;
using Style = MeldeLor.UI.CustomToggle.Style;
using LayoutStyle = MeldeLor.UI.CustomToggle.LayoutStyle;

namespace AgentSystemExtension
{
    public partial class AgentComponent_GUI : AgentComponentBase
    {
        #region bannner

        ///   <summary>
        ///  设置窗口类型 0：没有窗口 1：向上滚 2：向下滚 3：向左滚 4：向右滚
        /// 
        ///   </summary>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void SetWindowType(string guid, int type)
        {
            // FindControl throws rather than returning null when the guid is empty or no
            // GameObject matches, so this null check only catches a control of a different type.
            var ui = FindControl(guid) as BannerControl.BannerControl;
            if (ui == null)
            {
                Debug.LogErrorFormat("没有找到3dp ui --- guid : {0}", guid);
                return;
            }

            // The int is cast without a range check, so a value outside the enum is stored as is.
            ui.WindowType = (MeldeLor.UI.Banner.BannerWindowType)type;
        }

        ///   <summary>
        ///  设置滚动方向类型 0：垂直方向滚动 1：水平方向滚动
        /// 
        ///   </summary>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void SetAxisType(string guid, int type)
        {
            var ui = FindControl(guid) as BannerControl.BannerControl;
            if (ui == null)
            {
                Debug.LogErrorFormat("没有找到3dp ui --- guid : {0}", guid);
                return;
            }

            // The int is cast to AxisType unchecked; an undefined value is passed straight to the
            // control.
            ui.AxisType = (AxisType)type;
        }

        ///   <summary>
        ///  设置轮播模式的滚动方式:0：循环窗口类型 1：无需循环窗口类型
        /// 
        ///   </summary>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void SetPageType(string guid, int type)
        {
            var ui = FindControl(guid) as BannerControl.BannerControl;
            if (ui == null)
            {
                Debug.LogErrorFormat("没有找到3dp ui --- guid : {0}", guid);
                return;
            }

            ui.BannerMultilPageType = (MeldeLor.UI.Banner.BannerMultilPageType)type;
        }

        ///   <summary>
        ///  设置是否可以无限滑动轮播
        /// 
        ///   </summary>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void SetLoopBanner(string guid, bool loop)
        {
            var ui = FindControl(guid) as BannerControl.BannerControl;
            if (ui == null)
            {
                Debug.LogErrorFormat("没有找到3dp ui --- guid : {0}", guid);
                return;
            }

            ui.LoopBanner = loop;
        }

#if IMAGE_CATEGORY_PIC // 084's Category has no Pic: this method stays out (README)
        ///   <summary>
        ///  设置轮播图图片组
        /// 
        ///   </summary>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void SetBannerSprites(string guid, string assetguid, int style, int lod)
        {
            var ui = FindControl(guid) as BannerControl.BannerControl;
            if (ui == null)
            {
                Debug.LogErrorFormat("没有找到3dp ui --- guid : {0}", guid);
                return;
            }

            // The banner sprites are applied with an empty asset name and a fixed Pic category;
            // only the style and LOD come from the caller as raw casts.
            ui.ListSprites.Apply(assetguid, string.Empty, Category.Pic, (ResStyle)style, (LODLevel)lod);
        }
#endif

        ///   <summary>
        ///  切换到对应索引的窗口
        /// 
        ///   </summary>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void JumpToPage(string guid, int index)
        {
            var ui = FindControl(guid) as BannerControl.BannerControl;
            if (ui == null)
            {
                Debug.LogErrorFormat("没有找到3dp ui --- guid : {0}", guid);
                return;
            }

            // The index is passed to the control without a range check here.
            ui.JumpToPage(index);
        }
        #endregion

        ///  <summary>
        /// 添加一个事件的监听
        /// 
        /// </summary>
        ///  <param name="guid">挂载控件的GUID</param>
        ///  <param name="eventId">要监听的事件ID</param>
        ///  <param name="callback">事件回调方法</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void AddControlEvent(string guid, int eventId, UnityAction<BaseEventData> callback)
        {
            // The callback is checked before the lookup so a null listener is never added to a
            // trigger.
            if (callback == null)
            {
                throw new ArgumentNullException("callback");
            }

            var control = FindControl(guid);
            // Enum.ToObject accepts any int, so an undefined id has to be rejected by the
            // IsDefined check below.
            var type = (EventTriggerType)Enum.ToObject(typeof(EventTriggerType), eventId);

            if (!Enum.IsDefined(typeof(EventTriggerType), type))
            {
                throw new NotSupportedException("事件类型ID错误，请根据事件类型表给定相应的ID，当前ID值为 " + type);
            }

            var entry = new EventTrigger.Entry()
            {
                eventID = type
            };

            entry.callback.AddListener(callback);

            // The EventTrigger is reused if present, so repeated calls add entries to one
            // component instead of stacking components.
            var eventTrigger = control.gameObject.GetComponent<UnityEngine.EventSystems.EventTrigger>();
            if (eventTrigger == null)
            {
                eventTrigger = control.gameObject.AddComponent<UnityEngine.EventSystems.EventTrigger>();
            }

            // Entries are appended; calling twice with the same id adds two entries, and both
            // fire.
            eventTrigger.triggers.Add(entry);
        }
        
        /// <summary>
        /// 移除某个事件的监听
        /// </summary>
        /// <param name="guid">控件GUID</param>
        /// <param name="eventId">事件ID</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void RemoveControlEvent(string guid, int eventId)
        {
            var control = FindControl(guid);
            var eventTrigger = control.gameObject.GetComponent<EventTrigger>();
            
            if (eventTrigger == null)
            {
                return;
            }

            // Only the first entry with this id is removed; if Find returns null, Remove simply
            // returns false.
            var entry = eventTrigger.triggers.Find(s => (int)s.eventID == eventId);
            eventTrigger.triggers.Remove(entry);
        }

        /// <summary>
        /// 移除所有事件的监听
        /// </summary>
        /// <param name="guid">控件GUID</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void RemoveAllControlEvent(string guid)
        {
            var control = FindControl(guid);
            var eventTrigger = control.gameObject.GetComponent<EventTrigger>();
            
            if (eventTrigger == null)
            {
                return;
            }

            // The whole EventTrigger component is destroyed at once, which drops every entry,
            // including ones added outside these methods.
            UnityEngine.Object.DestroyImmediate(eventTrigger);
        }


        #region Spin

        ///  <summary>
        ///  更改菊花样式
        /// 
        /// </summary>
        ///  <param name="guid">挂载控件的GUID</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void ChangeSpinStyle(string guid, int style)
        {
            // A control of another type fails the as-cast and is only logged; a missing guid
            // throws in FindControl.
            var ui = FindControl(guid) as SpinControl.SpinControl;
            if (ui == null)
            {
                Debug.LogErrorFormat("没有找到3dp ui --- guid : {0}", guid);
                return;
            }

            ui.SpinStyle = (MeldeLor.UI.Spin.SpinStyle)style;
        }
        #endregion



        ///  <summary>
        /// 显示菊花
        /// 
        /// </summary>
        ///  <param name="guid">挂载控件的GUID</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void ShowSpin(string guid)
        {
            var ui = FindControl(guid) as SpinControl.SpinControl;
            if (ui == null)
            {
                Debug.LogErrorFormat("没有找到3dp ui --- guid : {0}", guid);
                return;
            }

            ui.ShowSpin();
        }



        ///  <summary>
        /// 隐藏菊花
        /// 
        /// </summary>
        ///  <param name="guid">挂载控件的GUID</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void HideSpin(string guid)
        {
            var ui = FindControl(guid) as SpinControl.SpinControl;
            if (ui == null)
            {
                Debug.LogErrorFormat("没有找到3dp ui --- guid : {0}", guid);
                return;
            }

            ui.HideSpin();
        }



        #region VideoPlayer

        /// <summary>
        /// <para>根据GUID获取GameObject上挂载的VideoPlayerControl控件</para>
        /// </summary>
        /// <param name="guid">控件guid</param>
        /// <returns></returns>
        private VideoPlayerControl.VideoPlayerControl GetVideoPlayerControl(string guid)
        {
            // An empty guid is rejected here before FindControl is called, which would throw the
            // same exception type anyway.
            if (string.IsNullOrEmpty(guid))
            {
                throw new ArgumentNullException("guid");
            }

            // FindControl<T> throws on a failed cast or lookup, so this null check only guards a
            // null returned by the lookup itself.
            var control = this.FindControl<VideoPlayerControl.VideoPlayerControl>(guid);
            if (control == null)
            {
                throw new Exception("未能获取到视频控件，请确认GUID是否正确 " + guid);
            }

            return control;
        }

        ///  <summary>
        /// 设置视频资源映射的path
        /// 
        /// </summary>
        ///  <param name="guid">挂载控件的GUID</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void SetVideoPath(string guid, string path)
        {
            // Every video method goes through GetVideoPlayerControl, so a bad guid throws instead
            // of returning quietly.
            GetVideoPlayerControl(guid).Path = path;
        }

        /// <summary>
        /// 设置视频是否循环
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="isLoop"></param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void SetVideoIsLoop(string guid, bool isLoop)
        {
            GetVideoPlayerControl(guid).IsLoop = isLoop;
        }

        /// <summary>
        /// 设置视频是否自动播放
        /// </summary>
        /// <param name="guid">挂载控件的GUID</param>
        /// <param name="isAutoPlay">是否自动播放，true是，false否</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        [Obsolete("该接口已废弃，在万编模式下，自动播放模式会由于对象的创建和销毁而失效")]
        public void SetVideoAutoPaly(string guid, bool isAutoPlay)
        {
            GetVideoPlayerControl(guid).IsAutoPlay = isAutoPlay;
        }

        ///  <summary>
        /// 播放视频资源
        /// 
        /// </summary>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void PlayVideo(string guid)
        {
            GetVideoPlayerControl(guid).Play();
        }

        ///  <summary>
        /// 暂停播放
        /// 
        /// </summary>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void PauseVideo(string guid)
        {
            GetVideoPlayerControl(guid).Pause();
        }

        ///  <summary>
        /// 停止播放视频资源
        /// 
        /// </summary>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void StopVideo(string guid)
        {
            GetVideoPlayerControl(guid).Stop();
        }

        ///  <summary>
        /// 拖动进度条
        /// 
        /// </summary>
        ///  <param name="guid">挂载控件的GUID</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void SeekVideoProgress(string guid, float value)
        {
            GetVideoPlayerControl(guid).Seek(value);
        }

        ///  <summary>
        /// 进入全屏
        /// 
        /// </summary>
        ///  <param name="guid">挂载控件的GUID</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void VideoEnterFullScreen(string guid)
        {
            GetVideoPlayerControl(guid).EnterFullScreen();
        }

        ///  <summary>
        /// 退出全屏
        /// 
        /// </summary>
        ///  <param name="guid">挂载控件的GUID</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void VideoExitFullScreen(string guid)
        {
            GetVideoPlayerControl(guid).ExitFullScreen();
        }

        #endregion

        #region SelectList

        ///  <summary>
        /// 列表/图片下拉列表是否可以交互
        /// 
        /// </summary>
        ///  <param name="guid">挂载控件的GUID</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public bool SelectListGetInteractable(string guid)
        {
            var details = GetSelectListControl(guid);
            // Reads false when no control is found, so a caller cannot tell a missing control from
            // a disabled one.
            return details != null && details.Interactable;
        }

        ///  <summary>
        /// 列表/图片下拉列表是否可以交互
        /// 
        /// </summary>
        ///  <param name="guid">挂载控件的GUID</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void SelectListSetInteractable(string guid, bool interactable)
        {
            var details = GetSelectListControl(guid);
            if (details != null)
                details.Interactable = interactable;
        }

        ///  <summary>
        /// 列表/图片下拉列表获取当前样式
        /// 
        /// </summary>
        ///  <param name="guid">挂载控件的GUID</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public int SelectListGetStyle(string guid)
        {
            var details = GetSelectListControl(guid);
            if (details != null)
                return (int)details.CurrentStyle;
            // -1 marks a missing control, because valid style values are cast from the enum.
            return -1;
        }

        ///  <summary>
        /// 列表/图片下拉列表设置当前样式
        /// 
        /// </summary>
        ///  <param name="guid">挂载控件的GUID</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void SelectListSetStyle(string guid, int style)
        {
            var details = GetSelectListControl(guid);
            if (details != null)
                details.CurrentStyle = (MeldeLor.UI.SelectList.SelectListStyle)style;
        }

        ///  <summary>
        /// 列表/图片下拉列表获取项的间距
        /// 
        /// </summary>
        ///  <param name="guid">挂载控件的GUID</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public float SelectListGetSpacing(string guid)
        {
            var details = GetSelectListControl(guid);
            if (details != null)
                return details.Spacing;
            // Returns 0 for a missing control, which cannot be told apart from a real spacing of
            // 0.
            return 0;
        }

        ///  <summary>
        /// 列表/图片下拉列表设置项的间距
        /// 
        /// </summary>
        ///  <param name="guid">挂载控件的GUID</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void SelectListSetSpacing(string guid, float spacing)
        {
            var details = GetSelectListControl(guid);
            if (details != null)
                details.Spacing = spacing;
        }

        ///  <summary>
        /// 列表/图片下拉列表获取项的个数
        /// 
        /// </summary>
        ///  <param name="guid">挂载控件的GUID</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public int SelectListGetCount(string guid)
        {
            var details = GetSelectListControl(guid);
            if (details != null)
                return details.Count;
            // -1 marks a missing control, since a real count is never negative.
            return -1;
        }

        ///  <summary>
        /// 列表/图片下拉列表设置项的个数
        /// 
        /// </summary>
        ///  <param name="guid">挂载控件的GUID</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void SelectListSetCount(string guid, int count)
        {
            var details = GetSelectListControl(guid);
            if (details != null)
                details.Count = count;
        }

        ///  <summary>
        /// 列表/图片下拉列表根据索引获取场景内的文本
        /// 
        /// </summary>
        ///  <param name="guid">挂载控件的GUID</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public string SelectListGetItemLabel(string guid, int index)
        {
            var details = GetSelectListControl(guid);
            string label = string.Empty;
            if (details == null)
                return label;
            // An out-of-range index gives an empty string instead of throwing.
            if (index > -1 && index < details.ItemLabels.Count)
                label = details.ItemLabels[index];
            return label;
        }

        ///  <summary>
        /// 列表/图片下拉列表根据索引设置场景内的文本
        /// 
        /// </summary>
        ///  <param name="guid">挂载控件的GUID</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void SelectListSetItemLabels(string guid, int index, string label)
        {
            var details = GetSelectListControl(guid);
            if (details != null)
            {
                // The label is set only for an index already inside ItemLabels; an out-of-range
                // index is ignored, so this never grows the list.
                if (index > -1 && index < details.ItemLabels.Count)
                {
                    details.SetItemLabel(index, label);
                }
            }
        }

        /// <summary>
        /// The body is empty, so the call has no effect.
        /// </summary>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void SelectListSetAssetRadio(string guid, string assetguid, string assetName, int category, int style,
            int lod)
        {
        }

        /// <summary>
        /// The body is empty, so the call has no effect.
        /// </summary>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void SelectListSetAssetCheckbox(string guid, string assetguid, string assetName, int category,
            int style, int lod)
        {
        }

        ///  <summary>
        /// 列表/图片下拉列表设置模板的大小
        /// 
        /// </summary>
        ///  <param name="guid">挂载控件的GUID</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void SelectListSetTemplateSize(string guid, float width, float height)
        {
            var details = GetSelectListControl(guid);
            if (details != null)
                details.TemplateControl.TemplateItem.Size = new Vector2(width, height);
        }

        ///  <summary>
        /// 列表/图片下拉列表设置图标的大小
        /// 
        /// </summary>
        ///  <param name="guid">挂载控件的GUID</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void SelectListSetTemplateIconSize(string guid, float width, float height)
        {
            var details = GetSelectListControl(guid);
            if (details != null)
                details.TemplateControl.TemplateItem.IconSize = new Vector2(width, height);
        }

        ///  <summary>
        /// 列表/图片下拉列表设置文本的字体
        /// 
        /// </summary>
        ///  <param name="guid">挂载控件的GUID</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void SelectListSetFont(string guid, string fontName)
        {
            var details = GetSelectListControl(guid);
            if (details != null)
                details.TemplateControl.SetFont(fontName);
        }

        ///  <summary>
        /// 列表/图片下拉列表设置文本的样式
        /// 
        /// </summary>
        ///  <param name="guid">挂载控件的GUID</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void SelectListSetFontStyle(string guid, int style)
        {
            var details = GetSelectListControl(guid);
            if (details != null)
                details.TemplateControl.TemplateItem.FontStyle = (FontStyle)style;
        }

        ///  <summary>
        /// 列表/图片下拉列表设置文本的大小
        /// 
        /// </summary>
        ///  <param name="guid">挂载控件的GUID</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void SelectListSetFontSize(string guid, int fontSize)
        {
            var details = GetSelectListControl(guid);
            if (details != null)
                details.TemplateControl.TemplateItem.FontSize = fontSize;
        }

#if SELECTLIST_COLORS // 093's SelectItem has no NormaColor/HighlightedColor/PressedColor/DisabledColor, nor Color a Check(): these methods stay out (README)
        ///  <summary>
        /// 列表/图片下拉列表设置文本在常态时的颜色
        /// 
        /// </summary>
        ///  <param name="guid">挂载控件的GUID</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void SelectListSetNormalColor(string guid, float r, float g, float b, float a = 1f)
        {
            var details = GetSelectListControl(guid);
            // Check() is applied to the built color before it is stored; a is 1 when the script
            // omits it.
            if (details != null)
                details.TemplateControl.TemplateItem.NormaColor = new Color(r, g, b, a).Check();
        }

        ///  <summary>
        /// 列表/图片下拉列表设置文本在高亮时的颜色
        /// 
        /// </summary>
        ///  <param name="guid">挂载控件的GUID</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void SelectListSetHighlightedColor(string guid, float r, float g, float b, float a = 1f)
        {
            var details = GetSelectListControl(guid);
            if (details != null)
                details.TemplateControl.TemplateItem.HighlightedColor = new Color(r, g, b, a).Check();
        }

        ///  <summary>
        /// 列表/图片下拉列表设置文本在按下时的颜色
        /// 
        /// </summary>
        ///  <param name="guid">挂载控件的GUID</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void SelectListSetPressedColor(string guid, float r, float g, float b, float a = 1f)
        {
            var details = GetSelectListControl(guid);
            if (details != null)
                details.TemplateControl.TemplateItem.PressedColor = new Color(r, g, b, a).Check();
        }

        ///  <summary>
        /// 列表/图片下拉列表设置文本在禁用时的颜色
        /// 
        /// </summary>
        ///  <param name="guid">挂载控件的GUID</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void SelectListSetDisabledColor(string guid, float r, float g, float b, float a = 1f)
        {
            var details = GetSelectListControl(guid);
            if (details != null)
                details.TemplateControl.TemplateItem.DisabledColor = new Color(r, g, b, a).Check();
        }
#endif

        /// <summary>
        /// Wraps FindControl&lt;T&gt;, which throws on a missing or mistyped control, so the
        /// callers' null checks run only if the lookup returns null.
        /// </summary>
        private SelectListControl.SelectListControl GetSelectListControl(string guid)
        {
            return this.FindControl<SelectListControl.SelectListControl>(guid);
        }
        #endregion SelectList

        #region AudioPlayerControl
        /// <summary>
        /// 开始播放
        /// </summary>
        /// <param name="guid"></param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void AudioPlayerPlay(string guid)
        {
            var control = GetAudioPlayerControl(guid);
            // The null-conditional call does nothing if the lookup returned null.
            control?.Play();
        }

        /// <summary>
        /// 暂停
        /// </summary>
        /// <param name="guid"></param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void AudioPlayerPause(string guid)
        {
            var control = GetAudioPlayerControl(guid);
            control?.Pause();
        }

        /// <summary>
        /// 停止
        /// </summary>
        /// <param name="guid"></param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void AudioPlayerStop(string guid)
        {
            var control = GetAudioPlayerControl(guid);
            control?.Stop();
        }

#if AUDIO_ASSET_NAMES // 084 has no Category.Sound, ResStyle.Normal, LODLevel.Original: this method stays out (README)
        /// <summary>
        /// 设置音频源
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="assetGuid"></param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void AudioPlayerSetAudio(string guid, string assetGuid)
        {
            // An empty asset guid is ignored before any lookup is made.
            if (string.IsNullOrEmpty(assetGuid))
                return;

            var control = GetAudioPlayerControl(guid);
            // Unlike the other audio methods, this one dereferences the control without a null
            // check.
            control.Audio.Apply(assetGuid, string.Empty, Category.Sound, ResStyle.Normal, LODLevel.Original);
        }
#endif

        /// <summary>
        /// 获取音频播放样式
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public int AudioPlayerGetStyleMode(string guid)
        {
            var control = GetAudioPlayerControl(guid);
            if (control != null)
                return (int)control.AudioPlayerStyleMode;
            // -1 marks a missing control.
            return -1;
        }

        /// <summary>
        /// 设置音频播放样式
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="styleMode"></param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void AudioPlayerSetStyleMode(string guid, int styleMode)
        {
            var control = GetAudioPlayerControl(guid);
            if (control != null)
                control.AudioPlayerStyleMode = (AudioPlayerStyleMode)styleMode;
        }

        /// <summary>
        /// 获取音量
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public int AudioPlayerGetVolume(string guid)
        {
            var control = GetAudioPlayerControl(guid);
            if (control != null)
                return control.Volume;
            // -1 marks a missing control; the parameter doc on the setter gives 0-100 for real
            // values.
            return -1;
        }

        /// <summary>
        /// 设置音量
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="volume">0-100</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void AudioPlayerSetVolume(string guid, int volume)
        {
            var control = GetAudioPlayerControl(guid);
            if (control != null)
                control.Volume = volume;
        }

        /// <summary>
        /// 获取是否循环播放
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public bool AudioPlayerGetIsLoop(string guid)
        {
            var control = GetAudioPlayerControl(guid);
            return control != null && control.IsLoop;
        }

        /// <summary>
        /// 设置是否循环播放
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="isLoop"></param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void AudioPlayerSetIsLoop(string guid, bool isLoop)
        {
            var control = GetAudioPlayerControl(guid);
            if (control != null)
                control.IsLoop = isLoop;
        }

        /// <summary>
        /// 获取是否自动播放
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public bool AudioPlayerGetIsAutoPlay(string guid)
        {
            var control = GetAudioPlayerControl(guid);
            return control != null && control.IsAutoPlay;
        }

        /// <summary>
        /// 设置是否自动播放
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="isAutoPlay"></param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void AudioPlayerSetIsAutoPlay(string guid, bool isAutoPlay)
        {
            var control = GetAudioPlayerControl(guid);
            if (control != null)
                control.IsAutoPlay = isAutoPlay;
        }

        /// <summary>
        /// 获取是否处于播放状态
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public bool AudioPlayerGetIsPlaying(string guid)
        {
            var control = GetAudioPlayerControl(guid);
            return control != null && control.IsPlaying;
        }

        /// <summary>
        /// 获取音频总时长
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public float AudioPlayerGetLength(string guid)
        {
            var control = GetAudioPlayerControl(guid);
            // A missing control reads as length 0, the same as an empty clip.
            return control != null ? control.Length : 0;
        }

        /// <summary>
        /// 获取当前进度
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public float AudioPlayerGetProgress(string guid)
        {
            var control = GetAudioPlayerControl(guid);
            return control != null ? control.Progress : 0;
        }

        /// <summary>
        /// 设置进度
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="progress"></param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void AudioPlayerSetProgress(string guid, float progress)
        {
            var control = GetAudioPlayerControl(guid);
            if (control != null)
                control.Progress = progress;
        }

        /// <summary>
        /// 获取音频播放组件
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        private AudioPlayerControl.AudioPlayerControl GetAudioPlayerControl(string guid)
        {
            return this.FindControl<AudioPlayerControl.AudioPlayerControl>(guid);
        }

        #endregion //AudioPlayerControl

        #region NumberInputControl
#if NUMBERINPUT_STYLE // 093 has no MeldeLor.UI.Style: these methods stay out (README)
        ///  <summary>
        /// 设置样式
        /// 
        /// </summary>
        ///  <param name="guid">挂载控件的GUID</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void NumberInputSetStyle(string guid, int style)
        {
            // ActionDebug only logs while _debug is true, which the shown code never sets.
            ActionDebug("NumberInputSetStyle");
            // No null check here; FindControl<T> throws when the guid or type does not match.
            this.FindControl<NumberInputControl.NumberInputControl>(guid).Style = (MeldeLor.UI.Style)style;
        }
#endif

        ///  <summary>
        /// 获取样式
        /// 
        /// </summary>
        ///  <param name="guid">挂载控件的GUID</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public int NumberInputGetStyle(string guid)
        {
            ActionDebug("NumberInputGetStyle");
            return (int)this.FindControl<NumberInputControl.NumberInputControl>(guid).Style;
        }

        ///  <summary>
        /// 设置数据类型
        /// 
        /// </summary>
        ///  <param name="guid">挂载控件的GUID</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void NumberInputSetValueType(string guid, int valueType)
        {
            ActionDebug("NumberInputSetValueType");
            this.FindControl<NumberInputControl.NumberInputControl>(guid).ValueType = (ValueType)valueType;
        }

        ///  <summary>
        /// 获取数据类型
        /// 
        /// </summary>
        ///  <param name="guid">挂载控件的GUID</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public int NumberInputGetValueType(string guid, int valueType)
        {
            // The valueType parameter is unused; the value is read from the control.
            ActionDebug("NumberInputGetValueType");
            return (int)this.FindControl<NumberInputControl.NumberInputControl>(guid).ValueType;
        }

        ///  <summary>
        /// 设置交互
        /// 
        /// </summary>
        ///  <param name="guid">挂载控件的GUID</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void NumberInputSetInteractable(string guid, bool interactable)
        {
            ActionDebug("NumberInputSetInteractable");
            this.FindControl<NumberInputControl.NumberInputControl>(guid).Interactable = interactable;
        }

        ///  <summary>
        /// 获取交互
        /// 
        /// </summary>
        ///  <param name="guid">挂载控件的GUID</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public bool NumberInputGetInteractable(string guid)
        {
            ActionDebug("NumberInputGetInteractable");
            return this.FindControl<NumberInputControl.NumberInputControl>(guid).Interactable;
        }

        ///  <summary>
        /// 设置最小值
        /// 
        /// </summary>
        ///  <param name="guid">挂载控件的GUID</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void NumberInputSetMinValue(string guid, float minValue)
        {
            ActionDebug("NumberInputSetMinValue");
            this.FindControl<NumberInputControl.NumberInputControl>(guid).MinValue = minValue;
        }

        ///  <summary>
        /// 获取最小值
        /// 
        /// </summary>
        ///  <param name="guid">挂载控件的GUID</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public float NumberInputGetMinValue(string guid)
        {
            ActionDebug("NumberInputGetMinValue");
            return this.FindControl<NumberInputControl.NumberInputControl>(guid).MinValue;
        }

        ///  <summary>
        /// 设置最大值
        /// 
        /// </summary>
        ///  <param name="guid">挂载控件的GUID</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void NumberInputSetMaxValue(string guid, float maxValue)
        {
            ActionDebug("NumberInputSetMaxValue");
            this.FindControl<NumberInputControl.NumberInputControl>(guid).MaxValue = maxValue;
        }

        ///  <summary>
        /// 获取最大值
        /// 
        /// </summary>
        ///  <param name="guid">挂载控件的GUID</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public float NumberInputGetMaxValue(string guid)
        {
            ActionDebug("NumberInputGetMaxValue");
            return this.FindControl<NumberInputControl.NumberInputControl>(guid).MaxValue;
        }

        ///  <summary>
        /// 设置步进值
        /// 
        /// </summary>
        ///  <param name="guid">挂载控件的GUID</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void NumberInputSetStepValue(string guid, float stepValue)
        {
            ActionDebug("NumberInputSetStepValue");
            this.FindControl<NumberInputControl.NumberInputControl>(guid).StepValue = stepValue;
        }

        ///  <summary>
        /// 获取步进值
        /// 
        /// </summary>
        ///  <param name="guid">挂载控件的GUID</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public float NumberInputGetStepValue(string guid)
        {
            ActionDebug("NumberInputGetStepValue");
            return this.FindControl<NumberInputControl.NumberInputControl>(guid).StepValue;
        }

        ///  <summary>
        /// 设置当前值
        /// 
        /// </summary>
        ///  <param name="guid">挂载控件的GUID</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void NumberInputSetCurrentValue(string guid, float currentValue)
        {
            ActionDebug("NumberInputSetCurrentValue");
            this.FindControl<NumberInputControl.NumberInputControl>(guid).CurrentValue = currentValue;
        }

        ///  <summary>
        /// 获取当前值
        /// 
        /// </summary>
        ///  <param name="guid">挂载控件的GUID</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public float NumberInputGetCurrentValue(string guid, float currentValue)
        {
            // The currentValue parameter is unused; the value is read from the control.
            ActionDebug("NumberInputGetCurrentValue");
            return this.FindControl<NumberInputControl.NumberInputControl>(guid).CurrentValue;
        }

        ///  <summary>
        /// 设置 - 的间距，在comapact下有效
        /// 
        /// </summary>
        ///  <param name="guid">挂载控件的GUID</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void NumberInputSetLooseMinusSize(string guid, float looseMinusSize)
        {
            ActionDebug("NumberInputSetLooseMinusSize");
            this.FindControl<NumberInputControl.NumberInputControl>(guid).LooseMinusSize = looseMinusSize;
        }

        ///  <summary>
        /// 获取-的间距，在comapact下有效
        /// 
        /// </summary>
        ///  <param name="guid">挂载控件的GUID</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public float NumberInputGetLooseMinusSize(string guid)
        {
            ActionDebug("NumberInputGetLooseMinusSize");
            return this.FindControl<NumberInputControl.NumberInputControl>(guid).LooseMinusSize;
        }

        ///  <summary>
        /// 设置 + 的间距，在comapact下有效
        /// 
        /// </summary>
        ///  <param name="guid">挂载控件的GUID</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void NumberInputSetLoosePlusSize(string guid, float loosePlusSize)
        {
            ActionDebug("NumberInputSetLoosePlusSize");
            this.FindControl<NumberInputControl.NumberInputControl>(guid).LoosePlusSize = loosePlusSize;
        }

        ///  <summary>
        /// 获取+的间距，在comapact下有效
        /// 
        /// </summary>
        ///  <param name="guid">挂载控件的GUID</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public float NumberInputGetLoosePlusSize(string guid)
        {
            // The log tag says Set although this is the getter.
            ActionDebug("NumberInputSetLoosePlusSize");
            return this.FindControl<NumberInputControl.NumberInputControl>(guid).LoosePlusSize;
        }

        ///  <summary>
        /// 设置宽度间距，在comapact下有效
        /// 
        /// </summary>
        ///  <param name="guid">挂载控件的GUID</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void NumberInputSetCompactMinusAndPlusSize(string guid, float compactMinusAndPlusSize)
        {
            ActionDebug("NumberInputSetCompactMinusAndPlusSize");
            this.FindControl<NumberInputControl.NumberInputControl>(guid).CompactMinusAndPlusSize =
                compactMinusAndPlusSize;
        }

        ///  <summary>
        /// 获取宽度间距，在comapact下有效
        /// 
        /// </summary>
        ///  <param name="guid">挂载控件的GUID</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public float NumberInputGetCompactMinusAndPlusSize(string guid)
        {
            ActionDebug("NumberInputGetCompactMinusAndPlusSize");
            return this.FindControl<NumberInputControl.NumberInputControl>(guid).CompactMinusAndPlusSize;
        }
        #endregion

        #region Checkbox
        /// <summary>
        /// Checkbox calls go to the shared CustomToggle helpers, the same ones the Radio methods
        /// use.
        /// </summary>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void SetCheckboxOn(string guid, bool isOn)
        {
            // A missing toggle is ignored quietly in this path.
            SetCustomToggleOn(guid, isOn);
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public bool IsCheckboxOn(string guid)
        {
            return IsCustomToggleOn(guid);
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void SetCheckboxStyle(string guid, int style)
        {
            SetCustomToggleStyle(guid, style);
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public int GetCheckboxStyle(string guid)
        {
            // Throws ArgumentException when the toggle is missing, since there is no sentinel
            // style to return.
            return (int)GetCustomToggleStyle(guid);
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void SetCheckboxLayoutStyle(string guid, int style)
        {
            SetCustomToggleLayoutStyle(guid, style);
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public int GetCheckboxLayoutStyle(string guid)
        {
            return (int)GetCustomToggleLayoutStyle(guid);
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void SetCheckboxOnValueChangeListener(string guid, UnityAction<bool> action)
        {
            SetCustomToggleValueChange(guid, action);
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void SetCheckboxImageContent(
            string guid,
            string assetguid,
            string assetName,
            int category,
            int style,
            int lod)
        {
            SetCustomToggleImageContent(guid, assetguid, assetName, category, style, lod);
        }
        #endregion

        #region CustomToggle

        /// <summary>
        /// These helpers log the same SetCustomToggleOn tag, whatever the operation is.
        /// </summary>
        private void SetCustomToggleOn(string guid, bool isOn)
        {
            var toggle = this.FindControl<CustomToggleControl.CustomToggleControl>(guid);
            if (toggle == null) return;
            ActionDebug("SetCustomToggleOn");
            toggle.UnityToggle.IsOn = isOn;
        }

        private bool IsCustomToggleOn(string guid)
        {
            var toggle = this.FindControl<CustomToggleControl.CustomToggleControl>(guid);
            if (toggle == null) return false;
            ActionDebug("SetCustomToggleOn");
            return toggle.UnityToggle.IsOn;
        }

        private void SetCustomToggleStyle(string guid, int style)
        {
            var toggle = this.FindControl<CustomToggleControl.CustomToggleControl>(guid);
            if (toggle == null) return;
            ActionDebug("SetCustomToggleOn");
            toggle.Style = (Style)style;
        }

        private Style GetCustomToggleStyle(string guid)
        {
            var toggle = this.FindControl<CustomToggleControl.CustomToggleControl>(guid);
            // The getters throw where the setters return quietly, because a style value has no
            // spare value to signal "missing".
            if (toggle == null) throw new ArgumentException();
            ActionDebug("SetCustomToggleOn");
            return toggle.Style;
        }

        private void SetCustomToggleLayoutStyle(string guid, int style)
        {
            var toggle = this.FindControl<CustomToggleControl.CustomToggleControl>(guid);
            if (toggle == null) return;
            ActionDebug("SetCustomToggleOn");
            toggle.LayoutStyle = (LayoutStyle)style;
        }

        private LayoutStyle GetCustomToggleLayoutStyle(string guid)
        {
            var toggle = this.FindControl<CustomToggleControl.CustomToggleControl>(guid);
            if (toggle == null) throw new ArgumentException();
            ActionDebug("SetCustomToggleOn");
            return toggle.LayoutStyle;
        }

        private void SetCustomToggleValueChange(string guid, UnityAction<bool> action)
        {
            var toggle = this.FindControl<CustomToggleControl.CustomToggleControl>(guid);
            // The listener is appended on each call, so registering twice runs the action twice.
            if (toggle == null) throw new ArgumentException();
            ActionDebug("SetCustomToggleOn");
            toggle.UnityToggle.OnValueChanged.AddListener(action);
        }

        private void SetCustomToggleImageContent(
            string guid,
            string assetguid,
            string assetName,
            int category,
            int style,
            int lod)
        {
            // Only the toggle lookup is done; the image arguments are not used.
            var toggle = this.FindControl<CustomToggleControl.CustomToggleControl>(guid);
            if (toggle == null) throw new ArgumentException();
            ActionDebug("SetCustomToggleOn");
        }
        #endregion

        #region ChoseBoxControl
        
        /// <summary>
        /// 添加下拉框变化监听事件
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="callback"></param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void AddDropdownOnValueChangedListener(string guid, UnityAction<int> callback)
        {
            var ui = FindControl(guid) as DropDownControl.DropDownControl;
            if (ui == null)
            {
                Debug.LogErrorFormat("没有找到3dp ui --- guid : {0}", guid);
                return;
            }

            // Listeners are appended; repeated calls register duplicates.
            ui.OnValueChanged.AddListener(callback);
        }
        /// <summary>
        /// 添加下拉框普通类型项
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="normalOption">项值</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void AddDropdownNormalOption(string guid, string normalOption)
        {
            var ui = FindControl(guid) as DropDownControl.DropDownControl;
            if (ui == null)
            {
                Debug.LogErrorFormat("没有找到3dp ui --- guid : {0}", guid);
                return;
            }

            // The option is appended; duplicates are not filtered.
            ui.DropDownStringList.Add(normalOption);
        }
#if IMAGE_CATEGORY_PIC // 084's Category has no Pic: these methods stay out (README)
        /// <summary>
        /// 添加图片类型项，图片类型只支持一个资源中含有多张图片
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="assetguid"></param>
        /// <param name="style"></param>
        /// <param name="lod"></param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void SetDropdownSpriteOptions(string guid, string assetguid,int style, int lod)
        {
            var ui = FindControl(guid) as DropDownControl.DropDownControl;
            if (ui == null)
            {
                Debug.LogErrorFormat("没有找到3dp ui --- guid : {0}", guid);
                return;
            }

            ui.DropDownListSprites.Apply(assetguid, string.Empty, Category.Pic, (ResStyle)style, (LODLevel)lod);
        }
#endif
        /// <summary>
        /// 添加输入下拉框项
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="option"></param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void AddDropdownInputOption(string guid, string option)
        {
            var ui = FindControl(guid) as DropDownControl.DropDownControl;
            if (ui == null)
            {
                Debug.LogErrorFormat("没有找到3dp ui --- guid : {0}", guid);
                return;
            }
            ui.DropDownInputStringList.Add(option);
        }
        
        /// <summary>
        /// 获取下拉框索引值
        /// </summary>
        /// <param name="guid">挂载控件的GUID</param>
        /// <returns></returns>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public int GetDropdownIndexValue(string guid)
        {
            var ui = FindControl(guid) as DropDownControl.DropDownControl;
            if (ui == null)
            {
                Debug.LogErrorFormat("没有找到3dp ui --- guid : {0}", guid);
                // -1 marks a missing dropdown.
                return -1;
            }
            return ui.GetCurrentDropdownIndex();
        }
        #endregion

        #region ImageControl (Scripts)

        /// <summary>
        /// 设置图片类型
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="type">
        /// 0-------普通
        /// 1-------格子
        /// 2-------填充
        /// 3-------帧动画
        /// </param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void SetImageType(string guid, int type)
        {
            var ui = FindControl(guid) as ImageControl.ImageControl;
            if (ui == null)
            {
                Debug.LogErrorFormat("没有找到3dp ui --- guid : {0}", guid);
                return;
            }

            ui.ImageType = (ImageType)type;
        }
        /// <summary>
        /// 设置图片资源
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="assetguid"></param>
        /// <param name="assetName"></param>
        /// <param name="category"></param>
        /// <param name="style"></param>
        /// <param name="lod"></param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void SetImageTexture(string guid, string assetguid, string assetName, int category, int style, int lod)
        {
            var ui = FindControl(guid) as ImageControl.ImageControl;
            if (ui == null)
            {
                Debug.LogErrorFormat("没有找到3dp ui --- guid : {0}", guid);
                return;
            }

            // Category, style and LOD are raw int casts passed to Apply unchecked.
            ui.ImageSource.Apply(assetguid, assetName, (Category)category, (ResStyle)style, (LODLevel)lod);
        }
        /// <summary>
        /// 设置Gif图片。目前有bug，暂不提供内部调用
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="assetguid"></param>
        /// <param name="style"></param>
        /// <param name="lod"></param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void SetGifTexture(string guid, string assetguid, int style, int lod)
        {
            // After the lookup, the method has no further effect.
            var ui = FindControl(guid) as ImageControl.ImageControl;
            if (ui == null)
            {
                Debug.LogErrorFormat("没有找到3dp ui --- guid : {0}", guid);
                return;
            }
        }
        /// <summary>
        /// 设置帧动画资源
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="assetguid"></param>
        /// <param name="style"></param>
        /// <param name="lod"></param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void SetFrameAnimSprites(string guid, string assetguid, int style, int lod)
        {
            // After the lookup, the method has no further effect.
            var ui = FindControl(guid) as ImageControl.ImageControl;
            if (ui == null)
            {
                Debug.LogErrorFormat("没有找到3dp ui --- guid : {0}", guid);
                return;
            }
        }

        /// <summary>
        /// 设置图片颜色
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="r"></param>
        /// <param name="g"></param>
        /// <param name="b"></param>
        /// <param name="a"></param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void SetImageColor(string guid, float r, float g, float b, float a = 1f)
        {
            var ui = FindControl(guid) as ImageControl.ImageControl;
            if (ui == null)
            {
                Debug.LogErrorFormat("没有找到3dp ui --- guid : {0}", guid);
                return;
            }
            // Any channel outside 0-1 makes the call return without a log, leaving the old color
            // unchanged.
            if (r > 1 || g > 1 || b > 1 || a > 1 || r < 0 || g < 0 || b < 0 || a < 0)
                return;

            ui.Color = new Color(r, g, b, a);
        }

        /// <summary>
        /// 设置帧动画播放帧率类型
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="type"></param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void SetFrameAnimFpsType(string guid, int type)
        {
            var ui = FindControl(guid) as ImageControl.ImageControl;
            if (ui == null)
            {
                Debug.LogErrorFormat("没有找到3dp ui --- guid : {0}", guid);
                return;
            }

            // Raw int cast to FrameAnimFpsType with no range check.
            ui.Fps = (FrameAnimFpsType)type;
        }
        
        /// <summary>
        /// 设置帧动画播放模式
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="type"></param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void SetFrameAnimPlayType(string guid, int type)
        {
            var ui = FindControl(guid) as ImageControl.ImageControl;
            if (ui == null)
            {
                Debug.LogErrorFormat("没有找到3dp ui --- guid : {0}", guid);
                return;
            }

            ui.PlayMode = (FrameAnimPlayType)type;
        }
        //填充（图片类型选择填充才能设置）
        /// <summary>
        /// 设置填充类型
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="filltype">0-水平填充   1-垂直填充</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void SetFillType(string guid, int filltype)
        {
            var ui = FindControl(guid) as ImageControl.ImageControl;
            if (ui == null)
            {
                Debug.LogErrorFormat("没有找到3dp ui --- guid : {0}", guid);
                return;
            }

            // The doc comment above says this only applies when the image type is set to fill.
            ui.FillType = (FilledType)filltype;
        }
        #endregion

        #region InputField

        /// <summary>
        /// 设置输入框文本
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="text">输入框文本</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void SetInputFieldText(string guid, string text)
        {
            UnityInputField.UnityInputField inputField;
            // GetInputFieldControl returns true on failure, so a true result means skip.
            if (GetInputFieldControl(guid, out inputField)) return;
            ActionDebug("SetInputFieldText");
            inputField.Content = text;
        }

        /// <summary>
        /// 获取输入框文本
        /// </summary>
        /// <param name="guid"></param>
        /// <returns>输入框文本</returns>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public string GetInputFieldText(string guid)
        {
            UnityInputField.UnityInputField inputField;
            // A missing field reads as an empty string.
            if (GetInputFieldControl(guid, out inputField)) return string.Empty;
            // The log tag says Set although this is the getter.
            ActionDebug("SetInputFieldText");
            return inputField.Content;
        }

        /// <summary>
        /// 设置内容类型
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="type">UnityEngine.UI.InputField.ContentType内的数值</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void SetInputFieldContentType(string guid, int type)
        {
            UnityInputField.UnityInputField inputField;
            if (GetInputFieldControl(guid, out inputField)) return;
            ActionDebug("SetInputFieldContentType");
            inputField.ContentType = (ContentType)type;
        }

        /// <summary>
        /// 设置字符类型
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="type">UnityEngine.UI.InputField.InputType内的数值</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void SetInputFieldInputType(string guid, int type)
        {
            UnityInputField.UnityInputField inputField;
            if (GetInputFieldControl(guid, out inputField)) return;
            ActionDebug("SetInputFieldInputType");
            inputField.InputType = (InputType)type;
        }

        /// <summary>
        /// 设置行类型
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="type">UnityEngine.UI.InputField.LineType内的数值</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void SetInputFieldLineType(string guid, int type)
        {
            UnityInputField.UnityInputField inputField;
            if (GetInputFieldControl(guid, out inputField)) return;
            ActionDebug("SetInputFieldLineType");
            inputField.LineType = (LineType)type;
        }

        /// <summary>
        /// 设置选择框颜色
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="r">Red   0.0 - 1.0</param>
        /// <param name="g">Green 0.0 - 1.0</param>
        /// <param name="b">Blue  0.0 - 1.0</param>
        /// <param name="a">Alpha 0.0 - 1.0</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void SetInputFieldSelectionColor(string guid, float r, float g, float b, float a)
        {
            UnityInputField.UnityInputField inputField;
            if (GetInputFieldControl(guid, out inputField)) return;
            ActionDebug("SetInputFieldSelectionColor");
            // Unlike the other color setters, this one does not call Check() on the color.
            inputField.SelectionColor = new Color(r, g, b, a);
        }

        /// <summary>
        /// 获取只读
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public bool IsInpugFieldReadOnly(string guid)
        {
            UnityInputField.UnityInputField inputField;
            // A missing field reads as not read-only.
            if (GetInputFieldControl(guid, out inputField)) return false;
            ActionDebug("IsInpugFieldReadOnly");
            return inputField.ReadOnly;
        }

        /// <summary>
        /// 设置只读
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="readOnly">是否只读</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void SetInpugFieldReadOnly(string guid, bool readOnly)
        {
            UnityInputField.UnityInputField inputField;
            if (GetInputFieldControl(guid, out inputField)) return;
            ActionDebug("SetInpugFieldReadOnly");
            inputField.ReadOnly = readOnly;
        }

        /// <summary>
        /// 添加提交时的回调函数
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="callback"></param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void AddInputFieldOnSubmitListener(string guid, UnityAction<string> callback)
        {
            UnityInputField.UnityInputField inputField;
            if (GetInputFieldControl(guid, out inputField)) return;
            ActionDebug("AddInputFieldOnSubmitListener");
            inputField.OnSubmitEndEvent.AddListener(callback);
        }

        /// <summary>
        /// 添加数值更改时的回调函数
        /// 通过看代码，不仅仅像其名称一样只在数值改变是触发，Focus和失去Focus也会触发
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="callback"></param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void AddInputFieldValueChangeListener(string guid, UnityAction<string> callback)
        {
            UnityInputField.UnityInputField inputField;
            if (GetInputFieldControl(guid, out inputField)) return;
            ActionDebug("AddInputFieldValueChangeListener");
            // The doc comment above says this also fires on focus gain and loss, not only on value
            // changes.
            inputField.OnValueChangeEvent.AddListener(callback);
        }
        #endregion
        
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public int ControlLayerGetIndex(string guid)
        {
            var control = FindControl(guid);
            // -1 marks a missing control here, though FindControl throws before that for an
            // unknown guid.
            return control == null ? -1 : control.LayerIndex;
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void ControlLayerSetIndex(string guid, int newLayerIndex)
        {
            var control = FindControl(guid);
            if (control != null)
            {
                // The layer manager is resolved from the container on each call rather than
                // cached.
                var manager = DependencyInjection.Container.Resolve<ILayerManager>();
                // The new index is passed as given; range handling is up to the manager.
                manager.UpdateLevel(control, newLayerIndex);
            }
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void ControlLayerSetLower(string guid)
        {
            var control = FindControl(guid);
            if (control != null)
            {
                var manager = DependencyInjection.Container.Resolve<ILayerManager>();
                manager.SetLowerLevel(control);
            }
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void ControlLayerSetLowest(string guid)
        {
            var control = FindControl(guid);
            if (control != null)
            {
                var manager = DependencyInjection.Container.Resolve<ILayerManager>();
                manager.SetLowestLevel(control);
            }
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void ControlLayerSetToper(string guid)
        {
            var control = FindControl(guid);
            if (control != null)
            {
                var manager = DependencyInjection.Container.Resolve<ILayerManager>();
                manager.SetToperLevel(control);
            }
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void ControlLayerSetTopest(string guid)
        {
            var control = FindControl(guid);
            if (control != null)
            {
                var manager = DependencyInjection.Container.Resolve<ILayerManager>();
                manager.SetTopestLevel(control);
            }
        }

#if LIST_CONTROL // the ListControl module is not in the tree: these methods stay out (README)
        #region List

        /// <summary>
        /// 设置列表布局样式
        /// </summary>
        /// <param name="guid">控件的GUID</param>
        /// <param name="style">样式</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void ChangeListStyle(string guid, int style)
        {
            var ui = FindControl(guid) as ListControl.ListControl;
            if (ui == null)
            {
                Debug.LogErrorFormat("没有找到3dp ui --- guid : {0}", guid);
                return;
            }

            // Raw int cast to the list Style enum.
            ui.Style = (MeldeLor.UI.List.List.Style)style;
        }

        /// <summary>
        /// 设置列表布局的行数或者列数，水平布局时为列，垂直布局时为行
        /// </summary>
        /// <param name="guid">列表控件的Guid</param>
        /// <param name="num">行数或者列数</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void ChangeListRowNum(string guid, int num)
        {
            var ui = FindControl(guid) as ListControl.ListControl;
            if (ui == null)
            {
                Debug.LogErrorFormat("没有找到3dp ui --- guid : {0}", guid);
                return;
            }

            // The doc comment above says this is columns in horizontal layout and rows in vertical
            // layout.
            ui.RowNum = num;
        }

        /// <summary>
        /// 设置列表布局子项之间的间距
        /// </summary>
        /// <param name="guid">列表控件的Guid</param>
        /// <param name="spacing">行距</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void ChangeListItemSpace(string guid, float spacing)
        {
            var ui = FindControl(guid) as ListControl.ListControl;
            if (ui == null)
            {
                Debug.LogErrorFormat("没有找到3dp ui --- guid : {0}", guid);
                return;
            }

            ui.Spacing = spacing;
        }

        #endregion
#endif

#if MENU_CONTROL // the MenuControl module is not in the tree: these methods stay out (README)
        #region Menu

        /// <summary>
        /// 添加菜单子项
        /// </summary>
        /// <param name="guid">控件guid</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void AddChildMenu(string guid)
        {
            var ui = FindControl(guid) as MenuControl.MenuControl;
            if (ui == null)
            {
                Debug.LogErrorFormat("没有找到3dp ui --- guid : {0}", guid);
                return;
            }

            ui.AddChildMenu();
        }

        /// <summary>
        /// 移除最后一个菜单子项
        /// </summary>
        /// <param name="guid">控件guid</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void RemoveChildMenu(string guid)
        {
            var ui = FindControl(guid) as MenuControl.MenuControl;
            if (ui == null)
            {
                Debug.LogErrorFormat("没有找到3dp ui --- guid : {0}", guid);
                return;
            }

            ui.RemoveChildMenu();
        }

        /// <summary>
        /// 初始化控件，用于编辑完菜单结构后保存结构
        /// </summary>
        /// <param name="guid">控件guid</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void InitMenu(string guid)
        {
            var ui = FindControl(guid) as MenuControl.MenuControl;
            if (ui == null)
            {
                Debug.LogErrorFormat("没有找到3dp ui --- guid : {0}", guid);
                return;
            }

            // The doc comment above says this saves the menu structure after editing.
            ui.EditorCompleted();
        }

        /// <summary>
        /// 获取菜单控件所包含的一级菜单
        /// </summary>
        /// <param name="guid">控件guid</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void GetMenuChildList(string guid)
        {
            var ui = FindControl(guid) as MenuControl.MenuControl;
            if (ui == null)
            {
                Debug.LogErrorFormat("没有找到3dp ui --- guid : {0}", guid);
                return;
            }
            // The result is discarded, so scripts get nothing back from this call.
            ui.GetMenuChildList();
        }
        #endregion
#endif

        #region Radio

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void SetRadioOn(string guid, bool isOn)
        {
            SetCustomToggleOn(guid, isOn);
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public bool IsRadioOn(string guid)
        {
            return IsCustomToggleOn(guid);
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void SetRadioStyle(string guid, int style)
        {
            SetCustomToggleStyle(guid, style);
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public int GetRadioStyle(string guid)
        {
            return (int)GetCustomToggleStyle(guid);
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void SetRadioLayoutStyle(string guid, int style)
        {
            SetCustomToggleLayoutStyle(guid, style);
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public int GetRadioLayoutStyle(string guid)
        {
            return (int)GetCustomToggleLayoutStyle(guid);
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void SetRadioOnValueChangeListener(string guid, UnityAction<bool> action)
        {
            SetCustomToggleValueChange(guid, action);
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void SetRadioImageContent(
            string guid,
            string assetguid,
            string assetName,
            int category,
            int style,
            int lod)
        {
            SetCustomToggleImageContent(guid, assetguid, assetName, category, style, lod);
        }
        #endregion

        #region RadioGroup

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void SetAllowSiwtchOff(string guid, bool allowSwitchOff)
        {
            var group = FindControl(guid) as RadioGroupControl.RadioGroupControl;
            // A missing group is ignored without logging.
            if (group == null) return;
            group.AllowSwitchOff = allowSwitchOff;
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public bool IsAllowSiwtchOff(string guid)
        {
            var group = FindControl(guid) as RadioGroupControl.RadioGroupControl;
            if (group == null) return false;
            return group.AllowSwitchOff;
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void SetRadioGroupOnValueChangeListener(string guid, UnityAction<string> action)
        {
            var radioGroupControl = FindControl(guid) as RadioGroupControl.RadioGroupControl;
            if (radioGroupControl == null) return;
            // The wrapper maps the selected radio to its scene guid, so scripts receive a string
            // instead of a control.
            radioGroupControl.RadioSelectChangeEvent.AddListener((control) =>
            {
                // A null control, such as when nothing is selected, is reported as an empty
                // string.
                string radioGuid = string.Empty;
                if (control != null)
                    radioGuid = GUISceneManager.SceneManager.Instance.FindSceneNode(control.gameObject).Guid;
                action?.Invoke(radioGuid);
            });
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public string GetActiveRadioInRadioGroup(string guid)
        {
            var group = FindControl(guid) as RadioGroupControl.RadioGroupControl;
            if (group == null) return string.Empty;
            string radioGuid = string.Empty;
            if (group.ActiveRadio != null)
            {
                // This assumes FindSceneNode returns a node for the radio; a null node would throw
                // here.
                radioGuid = GUISceneManager.SceneManager.Instance.FindSceneNode(group.ActiveRadio.gameObject).Guid;
            }

            return radioGuid;
        }
        #endregion

        #region Scrollbar

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void SetScrollbarSliderSize(string guid, float size)
        {
            var ui = FindControl(guid) as ScrollBarControl.ScrollBarControl;
            if (ui == null)
            {
                Debug.LogErrorFormat("没有找到3dp ui --- guid : {0}", guid);
                return;
            }

            ui.SliderSize = size;
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void SetScrollbarSliderSteps(string guid, int step)
        {
            var ui = FindControl(guid) as ScrollBarControl.ScrollBarControl;
            if (ui == null)
            {
                Debug.LogErrorFormat("没有找到3dp ui --- guid : {0}", guid);
                return;
            }

            ui.SliderSteps = step;
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void SetScrollbarSliderIncrement(string guid, float increment)
        {
            var ui = FindControl(guid) as ScrollBarControl.ScrollBarControl;
            if (ui == null)
            {
                Debug.LogErrorFormat("没有找到3dp ui --- guid : {0}", guid);
                return;
            }

            ui.SliderIncrement = increment;
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void SetScrollbarDirection(string guid, int direction)
        {
            var ui = FindControl(guid) as ScrollBarControl.ScrollBarControl;
            if (ui == null)
            {
                Debug.LogErrorFormat("没有找到3dp ui --- guid : {0}", guid);
                return;
            }

            // Raw int cast to ScrollbarDirection.
            ui.ScrollbarDirection = (ScrollbarDirection)direction;
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void SetScrollbarStyleType(string guid, int style)
        {
            var ui = FindControl(guid) as ScrollBarControl.ScrollBarControl;
            if (ui == null)
            {
                Debug.LogErrorFormat("没有找到3dp ui --- guid : {0}", guid);
                return;
            }

            ui.StyleType = (ScrollbarStyleType)style;
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void AddScrollbarOnValueChangedListener(string guid, UnityAction<float> callback)
        {
            var ui = FindControl(guid) as ScrollBarControl.ScrollBarControl;
            if (ui == null)
            {
                Debug.LogErrorFormat("没有找到3dp ui --- guid : {0}", guid);
                return;
            }

            // Listeners are appended on each call.
            ui.OnValueChange.AddListener(callback);
        }
        #endregion

#if SCROLLVIEW_CONTROL // the ScrollviewControl module is not in the tree: these methods stay out (README)
        #region Scrollview

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void SetCurScrollbarVisibleType(string guid, int type)
        {
            var ui = FindControl(guid) as ScrollviewControl.ScrollviewControl;
            if (ui == null)
            {
                Debug.LogErrorFormat("没有找到3dp ui --- guid : {0}", guid);
                return;
            }

            // Only the horizontal visible type is set, despite the general method name.
            ui.CurHorVisibleType = (HorizontalVisibleType)type;
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void SetScrollviewFixedWidth(string guid, int width)
        {
            var ui = FindControl(guid) as ScrollviewControl.ScrollviewControl;
            if (ui == null)
            {
                Debug.LogErrorFormat("没有找到3dp ui --- guid : {0}", guid);
                return;
            }

            ui.CurFixedWidth = width;
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void SetScrollviewFixedHeigh(string guid, int heigh)
        {
            var ui = FindControl(guid) as ScrollviewControl.ScrollviewControl;
            if (ui == null)
            {
                Debug.LogErrorFormat("没有找到3dp ui --- guid : {0}", guid);
                return;
            }

            ui.CurFixedHeigh = heigh;
        }
        #endregion //Scrollview
#endif

        #region Slider

        /// <summary>
        /// 滑动条值改变的回调
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="callback"></param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void SliderOnValueChanged(string guid, UnityAction<float> callback)
        {
            // A null callback is logged and skipped instead of throwing as AddControlEvent does.
            if (callback == null)
            {
                Debug.LogError("回调函数为空");
                return;
            }

            var control = GetSliderControl(guid);
            if (control != null)
                control.OnValueChanged.AddListener(callback);
        }

        /// <summary>
        /// 获取滑动条是否可交互
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public bool SliderGetInteractable(string guid)
        {
            var control = GetSliderControl(guid);
            return control != null && control.Interactable;
        }

        /// <summary>
        /// 设置滑动条是否可交互
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="interactable"></param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void SliderSetInteractable(string guid, bool interactable)
        {
            var control = GetSliderControl(guid);
            if (control != null)
                control.Interactable = interactable;
        }

        /// <summary>
        /// 滑动条方向枚举：1：正向滑动，2：反向滑动
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public int SliderGetDirection(string guid)
        {
            var control = GetSliderControl(guid);
            if (control != null)
                return (int)control.Direction;
            // -1 marks a missing slider; the doc comment says 1 and 2 are the real directions.
            return -1;
        }

        /// <summary>
        /// 滑动条方向枚举：1：正向滑动，2：反向滑动
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="direction"></param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void SliderSetDirection(string guid, int direction)
        {
            var control = GetSliderControl(guid);
            if (control != null)
                control.Direction = (Direction)direction;
        }
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public float SliderGetMaxValue(string guid)
        {
            var control = GetSliderControl(guid);
            if (control != null)
                return control.MaxValue;
            // NaN marks a missing slider, so it cannot be mistaken for a real bound.
            return float.NaN;
        }

        /// <summary>
        /// 设置滑动条最大值
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="maxValue"></param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void SliderSetMaxValue(string guid, float maxValue)
        {
            var control = GetSliderControl(guid);
            if (control != null)
                control.MaxValue = maxValue;
        }

        /// <summary>
        /// 获取滑动条最小值
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public float SliderGetMinValue(string guid)
        {
            var control = GetSliderControl(guid);
            if (control != null)
                return control.MinValue;
            // NaN marks a missing slider.
            return float.NaN;
        }
        
        /// <summary>
        /// 设置滑动条最小值
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="minValue"></param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void SliderSetMinValue(string guid, float minValue)
        {
            var control = GetSliderControl(guid);
            if (control != null)
                control.MinValue = minValue;
        }

        /// <summary>
        /// 是否是整数
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public bool SliderGetWholeNumbers(string guid)
        {
            var control = GetSliderControl(guid);
            return control != null && control.WholeNumbers;
        }

        /// <summary>
        /// 设置滑动条是否显示整数
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="wholeNumbers"></param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void SliderSetWholeNumbers(string guid, bool wholeNumbers)
        {
            var control = GetSliderControl(guid);
            if (control != null)
                control.WholeNumbers = wholeNumbers;
        }

        /// <summary>
        /// 获取滑动条当前值
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public float SliderGetValue(string guid)
        {
            var control = GetSliderControl(guid);
            if (control != null)
                return control.Value;
            // NaN marks a missing slider.
            return float.NaN;
        }

        /// <summary>
        /// 设置滑动条当前值
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="value"></param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void SliderSetValue(string guid, float value)
        {
            var control = GetSliderControl(guid);
            if (control != null)
                control.Value = value;
        }

        /// <summary>
        /// 滑块浮窗显示
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public bool SliderGetShowPopover(string guid)
        {
            var control = GetSliderControl(guid);
            return control != null && control.ShowPopover;
        }

        /// <summary>
        /// 设置滑块浮窗是否显示
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="isShow"></param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void SliderSetShowPopover(string guid, bool isShow)
        {
            var control = GetSliderControl(guid);
            if (control != null)
                control.ShowPopover = isShow;
        }

        /// <summary>
        /// 文本显示
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public bool SliderGetShowText(string guid)
        {
            var control = GetSliderControl(guid);
            return control != null && control.ShowText;
        }

        /// <summary>
        /// 设置文本是否显示
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="isShow"></param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void SliderSetShowText(string guid, bool isShow)
        {
            var control = GetSliderControl(guid);
            if (control != null)
                control.ShowText = isShow;
        }

        /// <summary>
        /// 滑块输入框显示
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public bool SliderGetShowInputField(string guid)
        {
            var control = GetSliderControl(guid);
            return control != null && control.ShowInputField;
        }

        /// <summary>
        /// 设置滑块输入框是否显示
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="isShow"></param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void SliderSetShowInputField(string guid, bool isShow)
        {
            var control = GetSliderControl(guid);
            if (control != null)
                control.ShowInputField = isShow;
        }

        /// <summary>
        /// 滑块样式枚举：1滑块整体，2滑块片段
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public int SliderGetShowEnum(string guid)
        {
            var control = GetSliderControl(guid);
            if (control != null)
                return (int)control.ShowEnum;
            // -1 marks a missing slider; the doc comment says 1 and 2 are the real values.
            return -1;
        }

        /// <summary>
        /// 设置滑块样式枚举：1滑块整体，2滑块片段
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="showEnum"></param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void SliderSetShowEnum(string guid, int showEnum)
        {
            var control = GetSliderControl(guid);
            if (control != null)
                control.ShowEnum = (ShowEnum)showEnum;
        }
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public int SliderGetStyleEnum(string guid)
        {
            var control = GetSliderControl(guid);
            if (control != null)
                return (int)control.StyleEnum;
            return -1;
        }
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void SliderSetStyleEnum(string guid, int styleEnum)
        {
            var control = GetSliderControl(guid);
            if (control != null)
                control.StyleEnum = (MeldeLor.UI.SliderStyle)styleEnum;
        }
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public int SliderGetNodeSegment(string guid)
        {
            var control = GetSliderControl(guid);
            // NodeStyle can be null, which is why segment and node colors check it as well.
            if (control != null && control.NodeStyle != null)
                return control.NodeStyle.NodeSegment;
           // -1 covers both a missing slider and a slider without NodeStyle.
           return -1;
        }
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void SliderSetNodeSegment(string guid, int segment)
        {
            var control = GetSliderControl(guid);
            if (control != null && control.NodeStyle != null)
                control.NodeStyle.NodeSegment = segment;
        }
#if COLOR_CHECK // Color has no Check() in the tree: these methods stay out (README)
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void SliderSetNodeNormalColor(string guid, float r, float g, float b, float a = 1f)
        {
            var control = GetSliderControl(guid);
            if (control != null && control.NodeStyle != null)
                control.NodeStyle.NodeNormalColor = new Color(r, g, b, a).Check();
        }
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void SliderSetNodeDisableColor(string guid, float r, float g, float b, float a = 1f)
        {
            var control = GetSliderControl(guid);
            if (control != null && control.NodeStyle != null)
                control.NodeStyle.NodeDisableColor = new Color(r, g, b, a).Check();
        }
#endif


        /// <summary>
        /// FindControl&lt;T&gt; throws on failure, so the null checks in the slider methods are
        /// extra.
        /// </summary>
        private SliderControl.SliderControl GetSliderControl(string guid)
        {
            return this.FindControl<SliderControl.SliderControl>(guid);
        }
        #endregion

        #region Switch
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void AddSwitchValueChangeListener(string guid, UnityAction<bool> onValueChange)
        {
            SwitchControl.SwitchControl switchControl ;
            // GetSwitchControl returns true on failure, so a true result means skip.
            if (GetSwitchControl(guid, out switchControl)) return;
            switchControl.UnityToggle.OnValueChanged.AddListener(onValueChange);
        }
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void SwitchTurn(string guid, bool isOn)
        {
            SwitchControl.SwitchControl switchControl;
            if (GetSwitchControl(guid, out switchControl)) return;
            switchControl.UnityToggle.IsOn = isOn;
        }
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public bool IsSwitchOn(string guid)
        {
            SwitchControl.SwitchControl switchControl;
            // A missing switch reads as off.
            if (GetSwitchControl(guid, out switchControl)) return false;
            return switchControl.UnityToggle.IsOn;
        }
        #endregion

        #region Card

#if CARD_STYLE // 093 has no MeldeLor.UI.Card.Style: these methods stay out (README)
        /// <summary>
        /// 设置样式
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="style"></param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void CardSetStyle(string guid, int style)
        {
            ActionDebug("CardSetStyle");
            this.FindControl<CardControl.CardControl>(guid).Style = (MeldeLor.UI.Card.Style)style;
        }

        /// <summary>
        /// 设置样式
        /// </summary>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void CardSetStyle(Common._3dpControl.IControl control, int style)
        {
            // A direct cast throws InvalidCastException if the control is not a CardControl.
            var ctrl = (CardControl.CardControl)control;
            ctrl.Style = (MeldeLor.UI.Card.Style)style;
        }
#endif
        
        /// <summary>
        /// 获取样式
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public int CardGetStyle(string guid)
        {
            ActionDebug("CardGetStyle");
            return (int)this.FindControl<CardControl.CardControl>(guid).Style;
        }

        /// <summary>
        /// 设置选中
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="isSelected"></param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void CardSelect(string guid, bool isSelected)
        {
            ActionDebug("CardSelect");
            this.FindControl<CardControl.CardControl>(guid).IsSelected = isSelected;
        }

        /// <summary>
        /// 是否选中
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public bool CardIsSelected(string guid)
        {
            ActionDebug("CardIsSelected");
            return this.FindControl<CardControl.CardControl>(guid).IsSelected;
        }

        /// <summary>
        /// 设置左边框
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="leftBorder"></param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void CardSetLeftBorder(string guid, float leftBorder)
        {
            ActionDebug("CardSetLeftBorder");
            this.FindControl<CardControl.CardControl>(guid).LeftBorder = leftBorder;
        }

        /// <summary>
        /// 查询左边框
        /// </summary>
        /// <param name="guid"></param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public float CardGetLeftBorder(string guid)
        {
            ActionDebug("CardGetLeftBorder");
            return this.FindControl<CardControl.CardControl>(guid).LeftBorder;
        }

        /// <summary>
        /// 设置右边框
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="RightBorder"></param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void CardSetRightBorder(string guid, float RightBorder)
        {
            ActionDebug("CardSetRightBorder");
            this.FindControl<CardControl.CardControl>(guid).RightBorder = RightBorder;
        }

        /// <summary>
        /// 查询右边框
        /// </summary>
        /// <param name="guid"></param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public float CardGetRightBorder(string guid)
        {
            ActionDebug("CardGetRightBorder");
            return this.FindControl<CardControl.CardControl>(guid).RightBorder;
        }

        /// <summary>
        /// 设置顶部边框
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="topBorder"></param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void CardSetTopBorder(string guid, float topBorder)
        {
            ActionDebug("CardSetTopBorder");
            this.FindControl<CardControl.CardControl>(guid).TopBorder = topBorder;
        }

        /// <summary>
        /// 查询顶部边框
        /// </summary>
        /// <param name="guid"></param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public float CardGetTopBorder(string guid)
        {
            ActionDebug("CardGetTopBorder");
            return this.FindControl<CardControl.CardControl>(guid).TopBorder;
        }

        /// <summary>
        /// 设置底部边框
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="botBorder"></param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void CardSetBotBorder(string guid, float botBorder)
        {
            ActionDebug("CardSetBotBorder");
            this.FindControl<CardControl.CardControl>(guid).BotBorder = botBorder;
        }

        /// <summary>
        /// 查询底部边框
        /// </summary>
        /// <param name="guid"></param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public float CardGetBotBorder(string guid)
        {
            ActionDebug("CardGetBotBorder");
            return this.FindControl<CardControl.CardControl>(guid).BotBorder;
        }

        /// <summary>
        /// 卡片点击变化回调
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="callback">点击回调</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void CardOnValueChanged(string guid, UnityAction<bool> callback)
        {
            // Listeners are appended, and there is no null check on the callback.
            this.FindControl<CardControl.CardControl>(guid).OnValueChanged.AddListener(callback);
        }

        #endregion

        #region UnityText
        /// <summary>
        /// 设置文本内容
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="text"></param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void TextSetText(string guid, string text)
        {
            ActionDebug("TextSetText");
            // No null handling; a bad guid or type throws from FindControl<T>.
            this.FindControl<UnityText.UnityText>(guid).text = text;
        }

        /// <summary>
        /// 获取文本内容
        /// </summary>
        /// <param name="guid"></param>
        /// <returns>文本</returns>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public string TextGetText(string guid)
        {
            ActionDebug("TextGetText");
            return this.FindControl<UnityText.UnityText>(guid).text;
        }

        /// <summary>
        /// 设置文本字体
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="font"></param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void TextSetFont(string guid, string font)
        {
            ActionDebug("TextSetFont");
            this.FindControl<UnityText.UnityText>(guid).font = font;
        }

        /// <summary>
        /// 获取文本字体
        /// </summary>
        /// <param name="guid"></param>
        /// <returns>字体顺序保存在AssetList下的Font的数组下标</returns>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public string TextGetFont(string guid)
        {
            ActionDebug("TextGetFont");
            return this.FindControl<UnityText.UnityText>(guid).font;
        }

#if COLOR_CHECK // Color has no Check() in the tree: these methods stay out (README)
        /// <summary>
        /// 设置文本颜色
        /// </summary>
        /// <param name="guid"></param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void TextSetColor(string guid, float r, float g, float b, float a = 1f)
        {
            ActionDebug("TextSetColor");
            // Check() is applied to the built color; a is 1 by default.
            this.FindControl<UnityText.UnityText>(guid).color = new Color(r, g, b, a).Check();
        }
#endif

        /// <summary>
        /// 设置文本字体大小
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="size">字号</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void TextSetSize(string guid, int size)
        {
            ActionDebug("TextSetSize");
            this.FindControl<UnityText.UnityText>(guid).fontSize = size;
        }

        /// <summary>
        /// 获取文本字体大小
        /// </summary>
        /// <param name="guid"></param>
        /// <returns>字号</returns>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public int TextGetSize(string guid)
        {
            ActionDebug("TextGetSize");
            return this.FindControl<UnityText.UnityText>(guid).fontSize;
        }

        /// <summary>
        /// 设置文本停靠位置
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="alignment">UnityEngine.UI.UnityText体内的TextAnchor类型</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void TextSetAlignment(string guid, int alignment)
        {
            ActionDebug("TextSetAlignment");
            this.FindControl<UnityText.UnityText>(guid).alignment = (TextAnchor)alignment;
        }

        /// <summary>
        /// 获取文本停靠位置
        /// </summary>
        /// <param name="guid"></param>
        /// <returns>UnityEngine.UI.UnityText体内的TextAnchor类型</returns>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public int TextGetAlignment(string guid)
        {
            ActionDebug("TextGetAlignment");
            return (int)this.FindControl<UnityText.UnityText>(guid).alignment;
        }

        /// <summary>
        /// 设置文本横向溢出模式
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="horizontalOverflow">UnityText.UnityText体内的HorizontalWrapMode类型</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void TextSetHorizontalWrapMode(string guid, int horizontalOverflow)
        {
            ActionDebug("TextSetHorizontalWrapMode");
            this.FindControl<UnityText.UnityText>(guid).horizontalOverflow = (HorizontalWrapMode)horizontalOverflow;
        }

        /// <summary>
        /// 获取文本横向溢出模式
        /// </summary>
        /// <param name="guid"></param>
        /// <returns>UnityEngine.UI.UnityText体内的HorizontalWrapMode类型</returns>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public int TextGetHorizontalWrapMode(string guid)
        {
            ActionDebug("TextGetHorizontalWrapMode");
            return (int)this.FindControl<UnityText.UnityText>(guid).horizontalOverflow;
        }

        /// <summary>
        /// 设置文本纵向溢出模式
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="horizontalOverflow">UnityEngine.UI.UnityText体内的VerticalWrapMode类型</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void TextSetVerticalOverflow(string guid, int horizontalOverflow)
        {
            ActionDebug("TextSetVerticalOverflow");
            // The parameter is named horizontalOverflow but is set as verticalOverflow.
            this.FindControl<UnityText.UnityText>(guid).verticalOverflow = (VerticalWrapMode)horizontalOverflow;
        }

        /// <summary>
        /// 获取文本纵向溢出模式
        /// </summary>
        /// <param name="guid"></param>
        /// <returns>UnityEngine.UI.UnityText体内的VerticalWrapMode类型</returns>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public int TextGetVerticalOverflow(string guid)
        {
            ActionDebug("TextGetVerticalOverflow");
            return (int)this.FindControl<UnityText.UnityText>(guid).verticalOverflow;
        }

        /// <summary>
        /// 设置文本字体样式
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="fontStyle">UnityText体内的FontStyle类型</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void TextSetFontStyle(string guid, int fontStyle)
        {
            ActionDebug("TextSetFontStyle");
            this.FindControl<UnityText.UnityText>(guid).fontStyle = (FontStyle)fontStyle;
        }

        /// <summary>
        /// 获取文本字体样式
        /// </summary>
        /// <param name="guid"></param>
        /// <returns>UnityEngine.UI.UnityText体内的FontStyle类型</returns>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public int TextGetFontStyle(string guid)
        {
            ActionDebug("TextGetFontStyle");
            return (int)this.FindControl<UnityText.UnityText>(guid).fontStyle;
        }

        /// <summary>
        /// 设置文本行间距
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="lineSpacing">行间距</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void TextSetLineSpacing(string guid, int lineSpacing)
        {
            ActionDebug("TextSetLineSpacing");
            this.FindControl<UnityText.UnityText>(guid).lineSpacing = lineSpacing;
        }

        /// <summary>
        /// 获取行间距
        /// </summary>
        /// <param name="guid"></param>
        /// <returns>行间距</returns>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public int TextGetLineSpacing(string guid)
        {
            ActionDebug("TextGetLineSpacing");
            return this.FindControl<UnityText.UnityText>(guid).lineSpacing;
        }
        #endregion

#if TEXTBOX_CONTROL // the TextBoxControl module is not in the tree: these methods stay out (README)
        #region TextBoxControl
        /// <summary>
        /// 设置文本文件文本信息
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="text">文本内容</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void TextBoxSetText(string guid, string text)
        {
            ActionDebug("TextBoxSetText");
            this.FindControl<TextBoxControl.TextBoxControl>(guid).Text = text;
        }

        /// <summary>
        /// 获取文本文件文本信息
        /// </summary>
        /// <param name="guid"></param>
        /// <returns>文本内容</returns>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public string TextBoxGetText(string guid)
        {
            ActionDebug("TextBoxGetText");
            return this.FindControl<TextBoxControl.TextBoxControl>(guid).Text;
        }

        /// <summary>
        /// 设置文本字符长度限制
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="characterLimit">字符长度限制</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void TextBoxSetCharacterLimit(string guid, int characterLimit)
        {
            ActionDebug("TextBoxSetCharacterLimit");
            this.FindControl<TextBoxControl.TextBoxControl>(guid).CharacterLimit = characterLimit;
        }

        /// <summary>
        /// 获取文本字符长度限制
        /// </summary>
        /// <param name="guid"></param>
        /// <returns>字符长度限制</returns>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public int TextBoxGetCharacterLimit(string guid)
        {
            ActionDebug("TextBoxGetCharacterLimit");
            return this.FindControl<TextBoxControl.TextBoxControl>(guid).CharacterLimit;
        }

        /// <summary>
        /// 设置文本内的字符类型
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="contentType">RichText.InputField.RichInputField.ContentType内的数值</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void TextBoxSetContentType(string guid, int contentType)
        {
            ActionDebug("TextBoxSetContentType");
            // The int is cast to the RichInputField content type.
            this.FindControl<TextBoxControl.TextBoxControl>(guid).ContentType = (RichText.InputField.RichInputField.ContentType)contentType;
        }

        /// <summary>
        /// 获取文本类型
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public int TextBoxGetContentType(string guid)
        {
            ActionDebug("TextBoxGetContentType");
            return (int)this.FindControl<TextBoxControl.TextBoxControl>(guid).ContentType;
        }

        /// <summary>
        /// 设置替代字符
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="asterisk">替代字符</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void TextBoxSetAsterisk(string guid, string asterisk)
        {
            ActionDebug("TextBoxSetAsterisk");
            this.FindControl<TextBoxControl.TextBoxControl>(guid).Asterisk = asterisk;
        }

        /// <summary>
        /// 获取替代字符
        /// </summary>
        /// <param name="guid"></param>
        /// <returns>返回替代字符</returns>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public string TextBoxGetAsterisk(string guid)
        {
            ActionDebug("TextBoxGetAsterisk");
            return this.FindControl<TextBoxControl.TextBoxControl>(guid).Asterisk;
        }

        /// <summary>
        /// 设置文本停顿时间
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="caretBlinkRate">停顿时间</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void TextBoxSetCaretBlinkRate(string guid, float caretBlinkRate)
        {
            ActionDebug("TextBoxSetCaretBlinkRate");
            this.FindControl<TextBoxControl.TextBoxControl>(guid).CaretBlinkRate = caretBlinkRate;
        }

        /// <summary>
        /// 获取文本停顿时间
        /// </summary>
        /// <param name="guid"></param>
        /// <returns>文本停顿时间</returns>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public float TextBoxGetCaretBlinkRate(string guid)
        {
            ActionDebug("TextBoxGetCaretBlinkRate");
            return this.FindControl<TextBoxControl.TextBoxControl>(guid).CaretBlinkRate;
        }

        /// <summary>
        /// 设置文本宽度
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="CaretWidth">文本宽度</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void TextBoxSetCaretWidth(string guid, int CaretWidth)
        {
            ActionDebug("TextBoxSetCaretWidth");
            this.FindControl<TextBoxControl.TextBoxControl>(guid).CaretWidth = CaretWidth;
        }

        /// <summary>
        /// 获取文本宽度
        /// </summary>
        /// <param name="guid"></param>
        /// <returns>文本宽度</returns>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public int TextBoxGetCaretWidth(string guid)
        {
            ActionDebug("TextBoxGetCaretWidth");
            return this.FindControl<TextBoxControl.TextBoxControl>(guid).CaretWidth;
        }

        /// <summary>
        /// 设置文本是否为只读文本
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="readOnly">true为只读文本，false为可编辑文本</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void TextBoxSetReadOnly(string guid, bool readOnly)
        {
            ActionDebug("TextBoxSetReadOnly");
            this.FindControl<TextBoxControl.TextBoxControl>(guid).ReadOnly = readOnly;
        }

        /// <summary>
        /// 获取文本是否为只读文本
        /// </summary>
        /// <param name="guid"></param>
        /// <returns>true为只读文本，false为可编辑文本</returns>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public bool TextBoxGetReadOnly(string guid)
        {
            ActionDebug("TextBoxGetReadOnly");
            return this
            .FindControl<TextBoxControl.TextBoxControl>(guid).ReadOnly;
        }
        #endregion
#endif

        #region Button

        /// <summary>
        /// 设置按钮样式
        /// </summary>
        /// <param name="guid">按钮在场景树中的GUID</param>
        /// <param name="style">按钮样式</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void SetButtonStyle(string guid, int style)
        {
            ButtonControl.ButtonControl button;
            // GetButtonControl returns true on failure, so a true result means skip.
            if (GetButtonControl(guid, out button)) return;
            button.ButtonStyle = (ButtonStyle)style;
        }

        /// <summary>
        /// 添加按钮点击事件回调
        /// </summary>
        /// <param name="guid">按钮在场景树中的GUID</param>
        /// <param name="callback">点击事件回调</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void AddButtonOnClickListener(string guid, UnityAction callback)
        {
            ButtonControl.ButtonControl button;
            if (GetButtonControl(guid, out button)) return;
            button.OnClick.AddListener(callback);
        }

        /// <summary>
        /// 设置按钮上的文本
        /// </summary>
        /// <param name="guid">按钮在场景树中的GUID</param>
        /// <param name="text">文本信息</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void SetButtonText(string guid, string text)
        {
            ButtonControl.ButtonControl button;
            if (GetButtonControl(guid, out button)) return;
            button.TextControl.text = text;
        }

        /// <summary>
        /// 设置按钮上文本的颜色
        /// </summary>
        /// <param name="guid">按钮在场景树中的GUID</param>
        /// <param name="r"></param>
        /// <param name="g"></param>
        /// <param name="b"></param>
        /// <param name="a"></param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void SetButtonTextColor(string guid, float r, float g, float b, float a)
        {
            ButtonControl.ButtonControl button;
            if (GetButtonControl(guid, out button)) return;
            // This color is not passed through Check(), unlike most other color setters.
            var color = new Color(r, g, b, a);
            button.TextControl.color = color;
        }
        #endregion
    }
}
