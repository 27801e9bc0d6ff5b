/*
 * Builds and runs a Unity UI chat bubble. Create instantiates a prefab through the UI factory,
 * finds the close button, scroll area, wave image and two hidden row templates, and sets up pools
 * for rows and link texts. ApplySetting copies parsed settings into fields, then starts three
 * asynchronous jobs (wave frame animations, regular font, bold font) and calls its callback once
 * all three have reported. ShowContent activates the bubble, which returns every shown row to its
 * pool, then limits the width, builds a pooled row for each text segment, and sizes the scroll
 * area so the bubble grows up to a height limit and scrolls past it. Create must finish before
 * ApplySetting for the wave animations to be attached, because InitEffect adds them only to a wave
 * image that has already been found.
 */
using Common;
using HtmlAgilityPack;
using ResourceComponent;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using UIFramework;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ChatBubbleCompl
{
    /// <summary>
    /// 管理级对话气泡类
    /// </summary>
    public class SeniorExecutiveChatBubble : ChatBubbleBase
    {
        #region Field
        /// <summary>
        /// Root RectTransform of the created UI. It stays null until Create's callback runs, and
        /// most methods do nothing while it is null.
        /// </summary>
        private RectTransform _rootRect;
        private Button _btnClose;

        private RectTransform _rootContent;//根Content元素
        private RectTransform _txtOnlyTemplate;//文字只含文本的节点模板
        private RectTransform _txtBgTemplate;//文字包含背景的节点模板

        private Image _imgWave;//音波
        private List<VolumnWaveAnimation> _volumnWaveEffectAnimList = new List<VolumnWaveAnimation>();//音波动画列表

        private ScrollRect _scrollContent;
        private LayoutElement _layoutScrollContent;

        /// <summary>
        /// Rows currently shown, in the order they were built. An entry can be null when no row
        /// could be made, and RemoveNode skips such entries. ResetBubble returns each row to the
        /// pool and empties the list.
        /// </summary>
        private List<ContentNodeBase> _contentNodeList = new List<ContentNodeBase>();
        private ContentNodePool _contentNodePool;
        private HrefText _hrefTextTemplate;
        private HrefTextPool _hrefTextPool;
        private Transform _poolParent;

        private Font _microsoftYahei;//微软雅黑加载后的Font
        private Font _microsoftYaheiBD;//微软雅黑加粗后的Font

        /// <summary>
        /// These initializers read the module singleton while the bubble is being constructed, so
        /// that instance must exist before any bubble is created.
        /// </summary>
        private string _abFolder = ChatBubbleModule.Instance.ResAssetBundleDir;
        private string _abName = ChatBubbleModule.Instance.ResAssetBundleName;

        #region SettingField
        /// <summary>
        /// Parsed from a comma-separated setting. InitEffect needs at least three entries and uses
        /// entries 0, 1 and 2 as the frame counts of the three wave animations.
        /// </summary>
        private int[] _volumnWaveResCountArr;//音波帧动画资源数量列表
        private float[] _volumWaveResFPSArr;//音波帧动画FPS列表
        private string _abVolumnWaveEffect = string.Empty;//音波AB包Url  

        /// <summary>
        /// Added to the y position computed in SetPosition.
        /// </summary>
        private float _posOffsetY = 0;//对话气泡索引偏移量
        /// <summary>
        /// Total height allowed for the bubble. GetMaxScrollHeight subtracts the heights of the
        /// other active panels from it to get the room left for the scroll area.
        /// </summary>
        private float _maxBubbleHeight = 0f;//气泡对话框最大高度
        /// <summary>
        /// Width limit. AdaptBubbleWidth switches the root to a fixed width equal to this value
        /// when the stretched root is wider.
        /// </summary>
        private float _maxBubbleWidth = 0f;//气泡对话框最大宽度  
        private float _scrollSensitivity = 0f;//滚动灵敏度
        #endregion

        /// <summary>
        /// Root width seen at the previous AdaptBubbleWidth call. When the width changes, the
        /// templates are resized and the pooled rows are destroyed, because those rows were cloned
        /// at the old width.
        /// </summary>
        private float _cacheRootWidth = 0;//缓存Root宽度  
        #endregion

        #region property
        public SeniorExecutiveBubbleSetting SeniorExecutiveBubbleSetting
        {
            // The as-cast returns null when Setting holds some other setting type. ApplySetting
            // then skips its field copying.
            get { return this.Setting as SeniorExecutiveBubbleSetting; }
            set { Setting = value; }
        }
        #endregion

        /// <summary>Close按钮点击事件</summary>
        public event Action onCloseBtnClick;
        #region Constructor
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="setting"></param>
        public SeniorExecutiveChatBubble(SeniorExecutiveBubbleSetting setting)
        {
            this.Setting = setting;
        }
        #endregion

        #region Method
        ///<see cref="IChatBubble.ApplySetting(Action)"/>
        public override void ApplySetting(Action callback)
        {
            // Settings are copied only when present. The three asynchronous jobs below start
            // either way.
            if (SeniorExecutiveBubbleSetting != null)
            {
                _maxBubbleHeight = SeniorExecutiveBubbleSetting.maxBubbleHeight;
                _maxBubbleWidth = SeniorExecutiveBubbleSetting.maxBubbleWidth;
                _abVolumnWaveEffect = SeniorExecutiveBubbleSetting.volumnWaveEffect;
                _posOffsetY = SeniorExecutiveBubbleSetting.posOffsetY;
                _scrollSensitivity = SeniorExecutiveBubbleSetting.scrollSensitivity;
                #region 音波帧动画资源数量列表配置
                // For example "12, 8,10" gives {12, 8, 10}. An entry that fails to parse is logged
                // and left at 0 by TryParse, so that animation loads no frames.
                var resarr = SeniorExecutiveBubbleSetting.volumnWaveResCountArr.Split(',');
                _volumnWaveResCountArr = new int[resarr.Length];
                for (int i = 0; i < _volumnWaveResCountArr.Length; i++)
                {
                    if (!int.TryParse(resarr[i].Trim(), out _volumnWaveResCountArr[i]))
                    {
                        Debug.LogError("## Uni Error ## Cls:SeniorExecutiveChatBubble Func:ApplySetting Info:音波帧图资源数量配置读取有误");
                    }
                }
                #endregion
                #region 音波帧动画FPS列表配置
                // Parsed the same way as the counts. When there are fewer than three entries,
                // InitEffect leaves each animation's FPS as the component set it.
                var fpsarr = SeniorExecutiveBubbleSetting.volumWaveResFPSArr.Split(',');
                _volumWaveResFPSArr = new float[fpsarr.Length];
                for (int i = 0; i < _volumWaveResFPSArr.Length; i++)
                {
                    if (!float.TryParse(fpsarr[i].Trim(), out _volumWaveResFPSArr[i]))
                    {
                        Debug.LogError("## Uni Error ## Cls:SeniorExecutiveChatBubble Func:ApplySetting Info:音波帧图FPS配置读取有误");
                    }
                }
                #endregion
                // The scroll rect exists only after Create. If ApplySetting runs earlier, the
                // sensitivity is stored but not applied here.
                if (_scrollContent != null)
                {
                    _scrollContent.scrollSensitivity = _scrollSensitivity;
                }
            }

            //异步任务完成计数与异步任务数量
            int asyncCompletedTask = 0, asyncTaskCount = 3;
            Action asyncTaskCallback = () =>
            {
                asyncCompletedTask++;
                if (asyncCompletedTask >= asyncTaskCount)
                {
                    if (callback != null)
                    {
                        callback();
                    }
                }
            };

            // InitEffect runs as a coroutine. Its callback selects the initial wave state after
            // all frame requests have been issued, then counts as one finished job.
            MyCoroutine.Instance.RunMyCoroutine(InitEffect(
                () =>
                {
                    //初始化
                    SetVolumnState(SeniorBubbleVolumnWaveType.Before);
                    asyncTaskCallback();
                }));
            // The font loaders call back even when the font is missing, so the counter still
            // reaches three.
            LoadMicrosoftYaheiFont(() =>
            {
                asyncTaskCallback();
            });
            LoadMicrosoftYaheiBDFont(() =>
            {
                asyncTaskCallback();
            });
        } 

        ///<see cref="IChatBubble.Create(Transform ,Action , Action{string} )"/>
        public override void Create(Transform parent, Action callback = null, Action<string> error = null)
        {
            // Without settings nothing is created and no callback runs. The error callback is not
            // invoked on any path in this method.
            if (Setting != null)
            {
                UIFrameParam uiParam = new UIFrameParam();
                // The prefab path is the streaming-assets directory combined with the resUrl from
                // the settings.
                uiParam.filePath = Path.Combine(ChatBubbleModule.PATH_StreamingAssetsDir, Setting.resUrl);
                uiParam.resAbDir = ChatBubbleModule.Instance.ResAssetBundleDir;
                uiParam.resAbName = ChatBubbleModule.Instance.ResAssetBundleName;

                // CreateUI reports an id, and the component is looked up by that id. The caller's
                // callback runs only when both the component and its RectTransform are found.
                MonoSingletonBase<UIFactory>.Instance.CreateUI(uiParam, false, parent, (id) =>
                {
                    #region 根节点与气泡
                    UIControlBaseComponent ui = MonoSingletonBase<UIFactory>.Instance.GetUIById(id);
                    if (ui != null)
                    {
                        _rootRect = ui.GetComponent<RectTransform>();
                        if (_rootRect != null)
                        {
                            // These Find paths must match the prefab's hierarchy exactly.
                            _btnClose = _rootRect.Find("PnlTitleBar/BtnClose").GetComponent<Button>();
                            if (_btnClose != null) _btnClose.onClick.AddListener(() => { OnCloseButtonClick(); });

                            _scrollContent = _rootRect.Find("ScrollContent").GetComponent<ScrollRect>();
                            _layoutScrollContent = _rootRect.Find("ScrollContent").GetComponent<LayoutElement>();

                            _rootContent = _rootRect.Find("ScrollContent/Viewport/Content") as RectTransform;

                            _imgWave = _rootRect.Find("PnlWave/ImgWave").GetComponent<Image>();

                            _txtOnlyTemplate = _rootRect.Find("Template/TemplateTxtOnly") as RectTransform;
                            _txtBgTemplate = _rootRect.Find("Template/TemplateTxtBg") as RectTransform;

                            // The templates are hidden so they never show as rows. Their clones
                            // start inactive too, and CreateNode activates them.
                            if (_txtOnlyTemplate != null) _txtOnlyTemplate.gameObject.SetActive(false);
                            if (_txtBgTemplate != null) _txtBgTemplate.gameObject.SetActive(false);

                            _poolParent = _rootRect.Find("Pool");
                            
                            // Rows and texts that are returned to their pools are deactivated and
                            // parked under this Pool child.
                            _contentNodePool = new ContentNodePool(_poolParent);
                            _contentNodePool.RegisterNode(SeniorContentNodeType.TextOnly, _txtOnlyTemplate);
                            _contentNodePool.RegisterNode(SeniorContentNodeType.TextBackground, _txtBgTemplate);

                            // The link text template sits inside the background row template.
                            // Deactivating it before any cloning means each cloned background row
                            // carries only an inactive copy, and its visible lines come from
                            // HrefTextPool.
                            _hrefTextTemplate = _rootRect.Find("Template/TemplateTxtBg/TextContainer/Text").GetComponent<HrefText>();
                            if (_hrefTextTemplate != null) _hrefTextTemplate.gameObject.SetActive(false);
                            _hrefTextPool = new HrefTextPool();
                            _hrefTextPool.Register(_hrefTextTemplate, _poolParent);

                            if (callback != null) callback();
                        }
                    }
                    #endregion
                });
            }
        }

        ///<see cref="IChatBubble.IsActive()"/>
        public override bool IsActive()
        {
            // Reports the root's own active flag, which is false before Create.
            bool active = false;
            if (_rootRect != null)
            {
                active = _rootRect.gameObject.activeSelf;
            }
            return active;
        }

        ///<see cref="IChatBubble.ParseSetting(string , Action{string})"/>
        public override void ParseSetting(string settingJson, Action<string> errorCallback)
        {
            // Empty JSON leaves the current settings unchanged. Otherwise the current settings
            // object is passed along with the JSON, and the result replaces Setting.
            if (!string.IsNullOrEmpty(settingJson))
            {
                try
                {
                    SeniorExecutiveBubbleSetting = SerializeUtility.SetClassFiledFromJson<SeniorExecutiveBubbleSetting>(settingJson, SeniorExecutiveBubbleSetting);
                }
                catch (Exception ex)
                {
                    // A parse exception is reported only through errorCallback. Without a callback
                    // it is silently dropped.
                    if (errorCallback != null)
                    {
                        var errorInfo = string.Format("## Uni Error ## cls:SeniorExecutiveChatBubble func:ParseSetting info:{0}", ex);
                        errorCallback(errorInfo);
                    }
                }
            }
        }

        ///<see cref="IChatBubble.SetActive(bool))"/>
        public override void SetActive(bool bactive)
        {
            if (_rootRect != null)
            {
                // Only the root's active state changes here. The call below runs whether or not a
                // root exists.
                _rootRect.gameObject.SetActive(bactive);
            } 
            // Resetting runs for both showing and hiding, so either call restores stretched
            // anchors and returns all rows to the pool.
            ResetBubble();
        }

        ///<see cref="IChatBubble.SetPosition(Vector2,Vector2))"/>
        public override void SetPosition(Vector2 headPoint, Vector2 size)
        {
            if (_rootRect != null)
            {
                // Places the bubble's base below the head point. For example, headPoint.y 600,
                // size.y 200 and offset 20 give y = 600 - 100 + 20 = 520.
                float y = headPoint.y - size.y * 0.5f + _posOffsetY;
                // After ResetBubble the anchors stretch horizontally (anchorMax is (1,0)), so only
                // y is set and x is pinned to 0. AdaptBubbleWidth sets both anchors to zero when
                // it limits the width, and the position then comes from the screen point instead.
                if (_rootRect.anchorMax != Vector2.zero)
                {
                    _rootRect.anchoredPosition = new Vector2(0, y);
                }
                else
                {
                    //计算气泡对话框位置
                    Vector2 point = new Vector2(headPoint.x, y);
                    Vector3 bubblePoint = Vector3.zero;
                    Camera rayCamera = null;
                    // The camera is taken from the nearest parent Canvas and is used to convert
                    // the screen point.
                    Canvas canvas = _rootRect.GetComponentInParent<Canvas>();
                    if (canvas != null)
                    {
                        rayCamera = canvas.worldCamera;
                    }

                    //气泡对话框最大宽度
                    float bubbleMaxWidth = (_rootRect.parent as RectTransform).rect.width;
                    //若渲染模式为ScreenSpaceOverlay，Unity方法调用时传入null并不代表摄像机为null；
                    //若摄像机为空，则机会进入摄像头为空的方法重载，若此时模式为ScreenSpaceOverlay，则会进入报错提示
                    if (canvas.renderMode == RenderMode.ScreenSpaceOverlay)
                    {
                        rayCamera = null;
                    }

                    //由屏幕坐标到rectTranform坐标
                    if (RectTransformUtility.ScreenPointToWorldPointInRectangle(canvas.transform as RectTransform, point,
                        rayCamera, out bubblePoint))
                    {
                        //纠正气泡对话框锚定方式为自动定位时位置  
                        float bubbleWidth = _rootRect.sizeDelta.x;
                        // Keeps the bubble inside 0..bubbleMaxWidth. For example, with width 300
                        // and max 1000, an x of 100 becomes 150 and an x of 900 becomes 850. The
                        // limit is the parent rect's width, read before this correction.
                        if (bubblePoint.x - bubbleWidth * 0.5f < 0) bubblePoint.x = bubbleWidth * 0.5f;
                        if (bubblePoint.x + bubbleWidth * 0.5f > bubbleMaxWidth) bubblePoint.x = bubbleMaxWidth - bubbleWidth * 0.5f;

                        _rootRect.anchoredPosition = bubblePoint;
                    }
                }
            }
        }

        ///<see cref="IChatBubble.ShowContent(string)"/>
        public override void ShowContent(string content)
        {
            // Order matters here. SetActive(true) clears the old rows and restores full-width
            // anchors. AdaptBubbleWidth then measures that width and may resize the templates.
            // ShowBubble builds the new rows from the resized templates.
            SetActive(true);
            AdaptBubbleWidth();
            ShowBubble(content);
        }


        /// <summary>
        /// 设置音波动画播放状态
        /// </summary>
        /// <param name="volumnWaveType"></param>
        public void SetVolumnState(SeniorBubbleVolumnWaveType volumnWaveType)
        {
            // Every animation except the chosen index is stopped, and the chosen one plays if it
            // exists. Before InitEffect has added components, the list is empty and nothing plays.
            if (_volumnWaveEffectAnimList != null)
            {
                // The enum value is used directly as the list index, matching the order in which
                // InitEffect adds the three animations.
                int waveTypeIndex = (int)volumnWaveType;
                for (int i = 0; i < _volumnWaveEffectAnimList.Count; i++)
                {
                    if (waveTypeIndex != i)
                    {
                        _volumnWaveEffectAnimList[i].Stop();
                    }
                }
                if (_volumnWaveEffectAnimList.Count > waveTypeIndex)
                {
                    _volumnWaveEffectAnimList[waveTypeIndex].Play();
                }
            }
        }

        /// <summary>
        /// 设置音波音量
        /// </summary>
        /// <param name="volume"></param>
        public void SetWaveVolume(float volume)
        {
            // Maps volume linearly from a 3-unit height to a 12-unit height and caps the result at
            // 12. For example, volume 0 gives 3, 250 gives 7.5, and 500 or more gives 12.
            float baseHeight = 3;//播放动画时音波图片的默认高度
            baseHeight += (volume) / 500 * (12 - 3);
            if (baseHeight > 12)
            {
                baseHeight = 12;
            }
            if (_imgWave != null)
            {
                Vector2 size = _imgWave.rectTransform.sizeDelta;
                size.y = baseHeight;
                _imgWave.rectTransform.sizeDelta = size;
            }
        } 
        #endregion

        #region Private Method
        
        private void ShowBubble(string content)
        {
            // Rows are built first, so that the height calculation can read the resulting layout.
            ShowBubbleContent(content);
            RefreshBubbleHeight();
        }
        /// <summary>
        /// 显示气泡内容
        /// </summary>
        /// <param name="content"></param>
        private void ShowBubbleContent(string content)
        {
            //拆分需求文本段
            string[] splitArr = SeniorExecutiveUtility.SplitContent(content);
            for (int i = 0; i < splitArr.Length; i++)
            {
                //解析节点
                ContentNodeBase node = ParseContentNode(splitArr[i]);
                _contentNodeList.Add(node);
            }
        }

        private void RefreshBubbleHeight()
        {
            if (_rootContent != null)
            {
                // The forced rebuild makes sizeDelta reflect the new rows in this frame. Resetting
                // the position to zero clears any scroll offset left from earlier content.
                LayoutRebuilder.ForceRebuildLayoutImmediate(_rootContent);
                _rootContent.anchoredPosition = Vector2.zero;

                float maxDeltaY = 0;
                if (_scrollContent != null && _scrollContent.viewport != null)
                {
                    // Room for the scroll area, plus the viewport's sizeDelta so that it can be
                    // subtracted again below. For example, max height 400 with 100 used by other
                    // panels gives 300. With a viewport sizeDelta.y of -20, maxDeltaY is 280.
                    maxDeltaY = GetMaxScrollHeight() + _scrollContent.viewport.sizeDelta.y;
                }

                float preferredHeight = 0;
                // Continuing the example: content 500 tall exceeds 280, so the height is capped at
                // 280 and vertical scrolling is enabled. Content 150 tall keeps 150 and scrolling
                // is disabled.
                if (_rootContent.sizeDelta.y > maxDeltaY)
                {
                    preferredHeight = maxDeltaY;
                    if (_scrollContent != null)
                    {
                        _scrollContent.vertical = true;
                    }
                }
                else
                {
                    if (_scrollContent != null)
                    {
                        preferredHeight = _rootContent.sizeDelta.y;
                        _scrollContent.vertical = false;
                    }
                }

                if (_layoutScrollContent != null && _scrollContent != null && _scrollContent.viewport != null)
                {
                    // Subtracting the viewport sizeDelta turns the content height into the scroll
                    // element's height. In the example, 280 becomes 300 and 150 becomes 170.
                    _layoutScrollContent.preferredHeight = preferredHeight - _scrollContent.viewport.sizeDelta.y;
                }
            }
        }

        private ContentNodeBase ParseContentNode(string content)
        {
            ContentNodeBase node = null;
            //获取内容类型并且处理正文
            SeniorContentNodeType nodeType = SeniorExecutiveUtility.ParseBubbleContent(ref content);

            if (_contentNodePool != null && _rootContent != null)
            {
                // Argument order matters. Row constructors read args[0] as this font parser and,
                // for background rows, args[1] as the link text pool. These arguments reach only
                // newly cloned rows; a reused row keeps the ones it was built with.
                Func<string, Text, string> parseFontAction = ParseFont;

                node = _contentNodePool.CreateNode(nodeType, _rootContent, parseFontAction, _hrefTextPool);
            }
            if (node != null)
            {
                // Moving the row to the end keeps rows in segment order, whether the row is new or
                // was popped from the pool.
                node.SetAsLastSibling();
                node.Refresh(content);
            }
            return node;
        }
        private void OnCloseButtonClick()
        {
            // Closing hides the bubble and clears its rows before subscribers are notified.
            SetActive(false);
            if (onCloseBtnClick != null)
            {
                onCloseBtnClick();
            }
        }

        /// <summary>
        /// 重置气泡框
        /// </summary>
        private void ResetBubble()
        {
            if (_rootRect != null)
            {
                // Bottom-left to bottom-right anchors with sizeDelta.x of 0 make the root exactly
                // as wide as its parent. AdaptBubbleWidth relies on this to measure the full
                // available width.
                _rootRect.anchorMin = Vector2.zero;
                _rootRect.anchorMax = new Vector2(1, 0);

                Vector2 delta = _rootRect.sizeDelta;
                Vector2 pos = _rootRect.anchoredPosition;
                delta.x = 0;
                pos.x = 0;

                _rootRect.sizeDelta = delta;
                _rootRect.anchoredPosition = pos;
            }
            if (_contentNodeList != null)
            {
                // Rows are returned to the pool without being destroyed, so later messages reuse
                // their objects.
                for (int i = 0; i < _contentNodeList.Count; i++)
                {
                    if (_contentNodePool != null)
                    {
                        _contentNodePool.RemoveNode(_contentNodeList[i]);
                    }
                }
                _contentNodeList.Clear();
            }
        }

        #region WaveAnimation
        /// <summary>
        /// 初始化动画效果
        /// </summary>
        /// <returns></returns>
        IEnumerator InitEffect(Action callback = null)
        {
            //音波动画
            for (int i = 0; i < 3; i++)
            {
                if (_imgWave != null)
                {
                    VolumnWaveAnimation imageAnim = _imgWave.gameObject.AddComponent<VolumnWaveAnimation>();
                    imageAnim.Initialize();
                    imageAnim.IsPlaying = false;
                    imageAnim.Foward = true;
                    imageAnim.Loop = true;
                    // Per-state FPS is applied only when all three values were configured.
                    if (_volumWaveResFPSArr != null && _volumWaveResFPSArr.Length >= 3)
                    {
                        imageAnim.FPS = _volumWaveResFPSArr[i];
                    }
                    imageAnim.SpriteFrames.Clear();
                    _volumnWaveEffectAnimList.Add(imageAnim);
                }
            }

            var abPath = _abVolumnWaveEffect;
            // Frames load only when three counts and three components exist. Otherwise the
            // animations stay empty, but the callback still runs.
            if (_volumnWaveResCountArr != null && _volumnWaveResCountArr.Length >= 3 && _volumnWaveEffectAnimList.Count >= 3)
            {
                for (int j = 0; j < _volumnWaveResCountArr[0]; j++)
                {
                    // Frame names get a two-digit index after the prefix and "000". For example, j
                    // = 5 gives "..._00005" and j = 12 gives "..._00012".
                    string tempId = j < 10 ? string.Format("0{0}", j) : j.ToString();
                    string resName = string.Format("收音前_000{0}", tempId);
                    // A C# for-loop variable is shared by every closure created in the loop, so a
                    // per-iteration copy is needed for the check that makes frame 0 the image's
                    // initial sprite.
                    int tempIndex = j;
                    ABManager.Instance.GetAssetFromAB<Sprite>(ChatBubbleModule.Instance.ResAssetBundleDir, abPath, resName, (res, info) =>
                    {
                        if (res != null)
                        {
                            _volumnWaveEffectAnimList[0].SpriteFrames.Add(res);
                            if (tempIndex == 0)
                            {
                                if (_imgWave != null) _imgWave.sprite = res;
                            }
                        }
                    });
                }

                // Yielding between the three groups spreads the load requests over several frames.
                yield return null;

                for (int j = 0; j < _volumnWaveResCountArr[1]; j++)
                {
                    string tempId = j < 10 ? string.Format("0{0}", j) : j.ToString();
                    string resName = string.Format("收音中_000{0}", tempId);
                    ABManager.Instance.GetAssetFromAB<Sprite>(ChatBubbleModule.Instance.ResAssetBundleDir, abPath, resName, (res, info) =>
                    {
                        if (res != null)
                        {
                            _volumnWaveEffectAnimList[1].SpriteFrames.Add(res);
                        }
                    });
                }

                yield return null;

                for (int j = 0; j < _volumnWaveResCountArr[2]; j++)
                {
                    string tempId = j < 10 ? string.Format("0{0}", j) : j.ToString();
                    string resName = string.Format("收音后_000{0}", tempId);
                    ABManager.Instance.GetAssetFromAB<Sprite>(ChatBubbleModule.Instance.ResAssetBundleDir, abPath, resName, (res, info) =>
                    {
                        if (res != null)
                        {
                            _volumnWaveEffectAnimList[2].SpriteFrames.Add(res);
                        }
                    });
                }
            }
            // Runs after all requests have been issued, whether or not any frames were loaded.
            if (callback != null)
            {
                callback();
            }
        }
        #endregion

        /// <summary>
        /// 获取max scroll height
        /// </summary>
        /// <returns></returns>
        private float GetMaxScrollHeight()
        {
            // Adds up the preferred heights of the root's active children that have a
            // LayoutElement, except the scroll area, and returns the height limit minus that sum.
            // For example, 400 minus a 40 title bar and a 60 wave panel gives 300.
            float maxHeight = 0;
            float minHeight = 0;
            if (_rootRect != null)
            {
                for (int i = 0; i < _rootRect.childCount; i++)
                {
                    RectTransform childRect = _rootRect.GetChild(i) as RectTransform;
                    if (childRect != null && childRect != _scrollContent.transform as RectTransform)
                    {
                        LayoutElement childLayout = childRect.GetComponent<LayoutElement>();
                        if (childLayout != null && childLayout.gameObject.activeSelf)
                        {
                            minHeight += childLayout.preferredHeight;
                        }
                    }
                }
            }
            maxHeight = _maxBubbleHeight - minHeight;
            return maxHeight;
        }

        #region Font
        /// <summary>
        /// 解析字体
        /// </summary>
        /// <param name="content"></param>
        /// <param name="text"></param>
        /// <returns></returns>
        private string ParseFont(string content, Text text)
        {
            if (text != null)
            {
                // Bold is chosen only when both tags appear. Every tag is then stripped, so
                // "<bd>Hi</bd>" becomes "Hi" and the Text gets the bold font. Otherwise the text
                // is returned unchanged with the regular font. In both cases the font is set only
                // if it has loaded.
                if (content.Contains("<bd>") && content.Contains("</bd>"))
                {
                    content = content.Replace("<bd>", string.Empty).Replace("</bd>", string.Empty);
                    if (_microsoftYaheiBD != null) text.font = _microsoftYaheiBD;
                }
                else
                {
                    if (_microsoftYahei != null) text.font = _microsoftYahei;
                }
            }
            return content;
        }

        /// <summary>
        /// 加载微软雅黑字体
        /// </summary>
        /// <param name="callback"></param>
        private void LoadMicrosoftYaheiFont(Action callback = null)
        {
            string folder = ChatBubbleModule.Instance.ResAssetBundleDir;
            string abName = ChatBubbleModule.Instance.ResAssetBundleName;
            string fontName = "MSYH";
            // Both fonts come from the module's asset bundle. The callback fires on success and
            // failure alike, so the pending count in ApplySetting always completes.
            ABManager.Instance.GetAssetFromAB<Font>(folder, abName, fontName, (font, info) =>
            {
                if (font != null)
                {
                    _microsoftYahei = font;
                }
                else
                {
                    Debug.LogErrorFormat("## Uni Error ## Cls:SeniorExecutiveChatBubble Func:LoadMicrosoftYaheiFont Info:{0}", info);
                }
                if (callback != null) callback();
            });
        }
        /// <summary>
        /// 加载微软雅黑黑体字体
        /// </summary>
        /// <param name="callback"></param>
        private void LoadMicrosoftYaheiBDFont(Action callback = null)
        {
            string folder = ChatBubbleModule.Instance.ResAssetBundleDir;
            string abName = ChatBubbleModule.Instance.ResAssetBundleName;
            string fontName = "MSYHBD";
            ABManager.Instance.GetAssetFromAB<Font>(folder, abName, fontName, (font, info) =>
            {
                if (font != null)
                {
                    _microsoftYaheiBD = font;
                }
                else
                {
                    Debug.LogErrorFormat("## Uni Error ## Cls:SeniorExecutiveChatBubble Func:LoadMicrosoftYaheiBDFont Info:{0}", info);
                }
                if (callback != null) callback();
            });
        }
        #endregion

        private void AdaptBubbleWidth()
        {
            if (_rootRect != null)
            {
                // After ResetBubble this is the parent's width. For example, a parent 1200 wide
                // with a limit of 800 switches to zero anchors and an 800 fixed width, while a
                // parent 600 wide stays stretched at 600.
                var curRootWidth = _rootRect.rect.width;

                //强制设置最大宽度
                if (curRootWidth > _maxBubbleWidth)
                {
                    _rootRect.anchorMax = Vector2.zero;
                    _rootRect.anchorMin = Vector2.zero;

                    Vector2 size = _rootRect.sizeDelta;
                    size.x = _maxBubbleWidth;
                    _rootRect.sizeDelta = size;
                }

                // Layout and template work runs only when the width differs from the previous
                // call. On the first call the cached value is 0.
                if (_rootRect.rect.width != _cacheRootWidth)
                {
                    LayoutRebuilder.ForceRebuildLayoutImmediate(_rootRect);

                    ResetTemplateLayout();
                }
                _cacheRootWidth = _rootRect.rect.width;
            }
        }
        /// <summary>
        /// 重置模板布局
        /// </summary>
        private void ResetTemplateLayout()
        {
            if (_rootContent != null)
            {
                // The templates get the content width minus horizontal padding. For example,
                // content 800 wide with 20 padding on each side gives 760.
                var width = _rootContent.rect.width;
               
                VerticalLayoutGroup verticalLayout = _rootContent.GetComponent<VerticalLayoutGroup>();
                if (verticalLayout != null)
                {
                    width -= verticalLayout.padding.left + verticalLayout.padding.right;
                }
                if (_txtOnlyTemplate != null)
                {
                    var size = _txtOnlyTemplate.sizeDelta;
                    size.x = width;
                    _txtOnlyTemplate.sizeDelta = size;
                }
                if (_txtBgTemplate != null)
                {
                    var size = _txtBgTemplate.sizeDelta;
                    size.x = width;
                    _txtBgTemplate.sizeDelta = size;
                }
            }
            // Destroys the pooled rows, which include the rows ResetBubble just returned, so the
            // next rows are cloned from the resized templates.
            _contentNodePool.Clear();
        }

        #endregion

        #region Inner Class
        /// <summary>
        /// Wraps one cloned row. args[0] must be the font parser, and any other value leaves the
        /// parser null, so text is shown without bold handling.
        /// </summary>
        private abstract class ContentNodeBase
        {
            public string content;
            public SeniorContentNodeType contentNodeType;
            protected RectTransform _root;

            protected Func<string, Text, string> _onParseFontFunc;

            /// <summary>
            /// Group 1 is the href value, up to a space, newline or "&gt;". Group 2 is the link
            /// text, taken lazily up to the first closing tag. Singleline lets link text span
            /// lines.
            /// </summary>
            private readonly Regex HrefRegex = new Regex(@"<a href=([^>\n\s]+)>(.*?)(</a>)", RegexOptions.Singleline);

            #region Constructor
            public ContentNodeBase(params object[] args)
            {
                if (args != null && args.Length > 0)
                {
                    _onParseFontFunc = args[0] as Func<string, Text, string>;
                }
            }
            #endregion

            #region Method
            public abstract void Refresh(string content);
            public abstract void SetActive(bool active);
            public abstract void ClearData();

            public void Destroy()
            {
                if (_root != null)
                {
                    // Destroys the row's GameObject. The wrapper is not reused after this.
                    GameObject.Destroy(_root.gameObject);
                }
            }
            public void SetAsLastSibling()
            {
                if (_root != null)
                {
                    _root.SetAsLastSibling();
                }
            }
            public void SetParent(Transform parent)
            {
                if (_root != null && parent != null)
                {
                    _root.SetParent(parent);
                }
            }
            /// <summary>
            /// 修正支持href的文字所占高度
            /// preferredHeight会出现误差根据预生成的字体长度和占用高度预生成
            /// </summary>
            /// <param name="text"></param>
            /// <returns></returns>
            protected float CorrectHrefPreferredHeight(HrefText text)
            {
                // Measures the height with each anchor element replaced by its link text, then
                // puts the original markup back. For example, "see <a href=x>docs</a>" is measured
                // as "see docs".
                string originalText = text.text;
                string tempText = originalText;
                foreach (Match mc in HrefRegex.Matches(tempText))
                {
                    var fullValue = mc.Groups[0].Value;
                    var contentValue = mc.Groups[2].Value;
                    tempText = tempText.Replace(fullValue, contentValue);
                }
                text.text = tempText;
                var res = text.preferredHeight;
                text.text = originalText;
                return res;
            }
            #endregion
        }

        private class TextOnlyContentNode : ContentNodeBase
        {
            private HrefText _txtContent;
            private LayoutElement _layoutText;

            #region Constructor
            /// <summary>
            /// The root must have a child named "Text" carrying both an HrefText and a
            /// LayoutElement.
            /// </summary>
            public TextOnlyContentNode(RectTransform root, params object[] args) : base(args)
            {
                _root = root;
                if (_root != null)
                {
                    _txtContent = _root.Find("Text").GetComponent<HrefText>();
                    _layoutText = _root.Find("Text").GetComponent<LayoutElement>();
                }
                contentNodeType = SeniorContentNodeType.TextOnly;
            }
            #endregion

            #region Method
            public override void Refresh(string content)
            {
                var contentStr = content;
                if (_txtContent != null)
                {
                    if (_onParseFontFunc != null)
                    {
                        // The parser can strip bold tags and switch the font before the text is
                        // assigned.
                        contentStr = _onParseFontFunc(content, _txtContent);
                    }
                    _txtContent.text = contentStr;

                    // The measured height drives the row's height through the text's
                    // LayoutElement.
                    var height = CorrectHrefPreferredHeight(_txtContent);
                    if (_layoutText != null)
                    {
                        _layoutText.preferredHeight = height;
                    }
                }
            }
            public override void SetActive(bool active)
            {
                if (_root != null)
                    _root.gameObject.SetActive(active);
            }
            public override void ClearData()
            {
                if (_txtContent != null)
                {
                    // Only the text is cleared. The font stays as last set until the next Refresh.
                    _txtContent.text = string.Empty;
                }
            }
            #endregion
        }

        private class TextBgContentNode : ContentNodeBase
        {
            /// <summary>
            /// A row with a background image and a container holding one pooled link text per line.
            /// Hovering the background or any of its lines swaps the background sprite.
            /// </summary>
            private LayoutElement _layoutRoot;
            private VerticalLayoutGroup _textContainer;
            private Image _imgBackground;
            private Sprite _normalBgSprite;
            private Sprite _hoverBgSprite;

            private HrefTextPool _hrefTextPool;
            private List<HrefText> _childTextList = new List<HrefText>();

            #region Constructor
            public TextBgContentNode(RectTransform root, params object[] args) : base(args)
            {
                // args[1] must be the shared link text pool. Without it, Refresh creates no lines.
                if (args != null && args.Length > 1)
                {
                    _hrefTextPool = args[1] as HrefTextPool;
                }
                _root = root;
                if (_root != null)
                {
                    _layoutRoot = _root.GetComponent<LayoutElement>();
                    _textContainer = _root.Find("TextContainer").GetComponent<VerticalLayoutGroup>();
                    _imgBackground = _root.Find("Background").GetComponent<Image>();
                    // The hover sprite is read from the BackgroundHover child. That child's own
                    // visibility is not changed here.
                    var backgroundHover = _root.Find("BackgroundHover").GetComponent<Image>();
                    if (_imgBackground != null)
                    {
                        _normalBgSprite = _imgBackground.sprite;

                        AddUIHoverListener(_imgBackground.gameObject);
                    }
                    if (backgroundHover != null)
                    {
                        _hoverBgSprite = backgroundHover.sprite;
                    }
                }
                contentNodeType = SeniorContentNodeType.TextBackground;
            }
            #endregion

            #region Method
            public override void Refresh(string content)
            {
                if (_textContainer != null)
                {
                    // Lines are appended to the container. A reused row has already returned its
                    // previous lines in ClearData, so only the new lines are present.
                    AddHrefText(content, _textContainer.transform);

                    if (_childTextList != null)
                    {
                        for (int i = 0; i < _childTextList.Count; i++)
                        {
                            LayoutElement childLayout = _childTextList[i].GetComponent<LayoutElement>();
                            if (childLayout != null)
                            {
                                var preferredHeight = CorrectHrefPreferredHeight(_childTextList[i]);
                                childLayout.preferredHeight = preferredHeight;
                            }
                        }
                    }
                    if (_layoutRoot != null)
                    {
                        // The container is rebuilt after the line heights are set, so its
                        // preferred height includes the new lines and spacing. The root
                        // LayoutElement then takes that height.
                        LayoutRebuilder.ForceRebuildLayoutImmediate(_textContainer.transform as RectTransform);
                        _layoutRoot.preferredHeight = _textContainer.preferredHeight;
                    }
                }
            }
            public override void ClearData()
            {
                if (_childTextList != null)
                {
                    // Each line is emptied and handed back to the shared pool. The list is cleared
                    // so the next Refresh starts with no lines.
                    for (int i = 0; i < _childTextList.Count; i++)
                    {
                        _childTextList[i].text = string.Empty;
                        if (_hrefTextPool != null)
                        {
                            _hrefTextPool.Remove(_childTextList[i]);
                        }
                    }
                    _childTextList.Clear();
                }
            }
            public override void SetActive(bool active)
            {
                if (_root != null)
                    _root.gameObject.SetActive(active);
            } 
            private void AddHrefText(string content, Transform parent)
            {
                // Splits on both Windows and Unix line endings and drops empty lines. For example,
                // "a\r\n\nb" gives two lines.
                var tempArr = content.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < tempArr.Length; i++)
                {
                    HrefText href = null;
                    if (_hrefTextPool != null)
                    {
                        href = _hrefTextPool.Create(parent);
                    }
                    if (href != null)
                    {
                        var temp = tempArr[i];
                        if (_onParseFontFunc != null)
                        {
                            temp = _onParseFontFunc(temp, href);
                        }
                        href.text = temp;
                        // Moving each line to the end keeps lines in source order, whether the
                        // text is new or reused.
                        href.transform.SetAsLastSibling();

                        AddUIHoverListener(href.gameObject);

                        if (_childTextList != null)
                        {
                            _childTextList.Add(href);
                        }
                    }
                }
            }
            private void AddUIHoverListener(GameObject obj)
            {
                if (obj != null)
                {
                    UIHoverListener listener = obj.GetComponent<UIHoverListener>() ?? obj.AddComponent<UIHoverListener>();//添加
                    listener.ClearEvent();//先要清除原有事件否则池化会有bug
                    // The handlers belong to this row, so a pooled text that is reused by another
                    // row reports only to its new owner once ClearEvent has run.
                    listener.OnHoverEvent += OnHover;
                    listener.OnExitEvent += OnNormal;
                }
            }  
            private void OnHover()
            {
                if (_imgBackground != null && _hoverBgSprite != null)
                {
                    _imgBackground.sprite = _hoverBgSprite;
                }
            }
            private void OnNormal()
            {
                if (_imgBackground != null && _normalBgSprite != null)
                {
                    _imgBackground.sprite = _normalBgSprite;
                }
            }
            #endregion
        }

        /// <summary>
        /// 内容节点对象池类
        /// </summary>
        private class ContentNodePool
        {
            /// <summary>
            /// One stack per registered type. Registering a type again starts a new empty stack for
            /// it.
            /// </summary>
            private Dictionary<SeniorContentNodeType, Stack<ContentNodeBase>> _pool = new Dictionary<SeniorContentNodeType, Stack<ContentNodeBase>>();//对象池
            private Dictionary<SeniorContentNodeType, RectTransform> _templateDic = new Dictionary<SeniorContentNodeType, RectTransform>();//模板字典

            private Transform _poolParent;
            #region Constructor
            public ContentNodePool(Transform parent = null)
            {
                _poolParent = parent;
            }
            #endregion

            #region Method
            /// <summary>
            /// 注册节点
            /// </summary>
            /// <param name="type"></param>
            /// <param name="template"></param>
            public void RegisterNode(SeniorContentNodeType type, RectTransform template)
            {
                _templateDic[type] = template;
                _pool[type] = new Stack<ContentNodeBase>();
            }
            /// <summary>
            /// 创建节点
            /// </summary>
            /// <param name="type"></param>
            /// <param name="parent"></param>
            /// <returns></returns>
            public ContentNodeBase CreateNode(SeniorContentNodeType type, Transform parent = null, params object[] args)
            {
                ContentNodeBase node = null;
                // A pooled row of the type is reused when available. Otherwise a new row is cloned
                // from the type's template. An unregistered type yields null.
                if (_pool.ContainsKey(type) && _pool[type] != null && _pool[type].Count > 0)
                {
                    node = _pool[type].Pop();
                }
                else
                {
                    if (_templateDic.ContainsKey(type))
                    {
                        node = CreateNewNode(type, _templateDic[type], args);
                    }
                }
                if (node != null)
                {
                    // Every returned row is activated, and it is reparented when a parent is
                    // given.
                    node.SetActive(true);
                    if (parent != null)
                    {
                        node.SetParent(parent);
                    }
                }
                return node;
            }
            /// <summary>
            /// 移除节点
            /// </summary>
            /// <param name="node"></param>
            /// <param name="destroy"></param>
            public void RemoveNode(ContentNodeBase node, bool destroy = false)
            {
                if (node != null)
                {
                    // Data is cleared first in both branches. Rows that are not destroyed are
                    // hidden, parked under the pool parent and pushed for reuse. A row whose type
                    // is not registered is hidden but not kept.
                    node.ClearData();
                    if (destroy)
                    {
                        node.Destroy();
                    }
                    else
                    {
                        node.SetActive(false);
                        if (_poolParent != null)
                        {
                            node.SetParent(_poolParent);
                        }

                        if (_pool.ContainsKey(node.contentNodeType))
                        {
                            if (_pool[node.contentNodeType] != null)
                            {
                                _pool[node.contentNodeType].Push(node);
                            }
                        }
                    }
                }
            }
            public void Clear()
            {
                List<Stack<ContentNodeBase>> stackList = new List<Stack<ContentNodeBase>>();
                // Destroys every pooled row but keeps the stacks and templates, so all types
                // remain registered and later rows are cloned fresh.
                foreach (var key in _pool.Keys)
                {
                    stackList.Add(_pool[key]);
                }
                for (int i = 0; i < stackList.Count; i++)
                {
                    while (stackList[i].Count > 0)
                    {
                        var node = stackList[i].Pop();
                        if (node != null)
                        {
                            node.Destroy();
                        }
                    }
                }
            }

            private ContentNodeBase CreateNewNode(SeniorContentNodeType type, RectTransform template, params object[] args)
            {
                ContentNodeBase node = null;
                try
                {
                    // The clone starts inactive because the template is hidden. The type selects
                    // the wrapper, and an exception is logged and returns null.
                    RectTransform rootObj = GameObject.Instantiate(template);
                    switch (type)
                    {
                        case SeniorContentNodeType.TextOnly:
                            node = new TextOnlyContentNode(rootObj, args);
                            break;
                        case SeniorContentNodeType.TextBackground:
                            node = new TextBgContentNode(rootObj, args);
                            break;
                    }
                }
                catch (Exception ex)
                {
                    Debug.LogErrorFormat("## Uni Error ## Cls:SeniorExecutiveChatBubble Func:CreateNewNode Info:{0}", ex);
                }

                return node;
            }
            #endregion
        }

        private class HrefTextPool
        {
            /// <summary>
            /// A first-in, first-out queue of hidden link texts shared by all background rows.
            /// </summary>
            private Queue<HrefText> _pool = new Queue<HrefText>();
            private HrefText _template;
            private Transform _poolParent;

            #region Method
            public void Register(HrefText template, Transform parent = null)
            {
                _template = template;
                _poolParent = parent;
            }

            public HrefText Create(Transform parent = null)
            {
                // Reuses a queued text when one is available, otherwise clones the template.
                // Returns null when neither is possible.
                HrefText obj = null;
                if (_pool != null && _pool.Count > 0)
                {
                    obj = _pool.Dequeue();
                }
                else
                {
                    obj = CreateNew();
                }

                if (obj != null)
                {
                    if (parent != null)
                    {
                        obj.transform.SetParent(parent);
                    }
                    obj.gameObject.SetActive(true);
                }

                return obj;
            }
            public void Remove(HrefText text)
            {
                if (text != null)
                {
                    // The text is emptied, hidden, parked under the pool parent and queued for
                    // reuse.
                    text.text = string.Empty;
                    text.gameObject.SetActive(false);
                    if (_poolParent != null)
                    {
                        text.transform.SetParent(_poolParent);
                    }

                    if (_pool != null)
                    {
                        _pool.Enqueue(text);
                    }
                }
            }

            /// <summary>
            /// 创建新对象
            /// </summary>
            /// <returns></returns>
            private HrefText CreateNew()
            {
                HrefText obj = null;

                if (_template != null)
                {
                    obj = GameObject.Instantiate(_template);
                }
                return obj;
            }
            #endregion
        }

        /// <summary>
        /// UI悬停监听 鼠标进入与离开时触发
        /// </summary>
        private class UIHoverListener : MonoBehaviour,
            IPointerEnterHandler
            , IPointerExitHandler
        {
            /// <summary>鼠标进入时触发</summary>
            public event Action OnHoverEvent;
            /// <summary>鼠标离开时触发</summary>
            public event Action OnExitEvent;
            #region implementation interface
            /// <summary>
            /// Called by the EventSystem when the pointer enters this object. It forwards the event
            /// to the current subscribers.
            /// </summary>
            public void OnPointerEnter(PointerEventData eventData)
            {
                if (OnHoverEvent != null)
                {
                    OnHoverEvent();
                }
            }
            public void OnPointerExit(PointerEventData eventData)
            {
                if (OnExitEvent != null)
                {
                    OnExitEvent();
                }
            }
            #endregion
            /// <summary>清除事件</summary>
            public void ClearEvent()
            {
                // Removes every subscriber, including handlers left by a previous owning row.
                OnHoverEvent = null;
                OnExitEvent = null;
            }
        }
        #endregion
    } 
}
