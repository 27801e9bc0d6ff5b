/*
 * Runs a chat bubble that shows HTML rich text in a vertical scroll area, with a close button, a
 * short feedback toast and two animated microphone wave indicators. Create instantiates the
 * prefab, then builds a scroll container view inside Content and a rich panel view inside the
 * scroll content, in that nested order; ShowContentEx, ClearContent and RemoveLastText depend on
 * that chain having finished. Scroll content size changes come back through RefreshSize, which
 * caps the visible height. SwitchMode updates the wave visibility and tip text, and loads per-mode
 * animator controllers from the asset bundle, cached by name.
 */
using ResourceComponent;
using System;
using System.Collections.Generic;
using System.IO;
using UIFramework;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using ViewComponent;

namespace ChatBubbleCompl
{


    public class Rich99uChatBubble : ChatBubbleBase
    {
        private RectTransform _rootRect;
        private LayoutElement _contentPanel;

        /// <summary>
        /// Raised by the private BtnClose handler wired up in Create.
        /// </summary>
        public event Action onCloseBtnClick;
        public Rich99uChatBubble(ChatBubbleSettingBase setting)
        {
            this.Setting = setting;
        }

        /// <summary>
        /// Setting JSON is ignored for this bubble, so the setting passed to the constructor is
        /// used as is.
        /// </summary>
        public override void ParseSetting(string settingJson, Action<string> errorCallback)
        {

        }

        /// <summary>
        /// Callback runs once the rich panel view step finishes, even if that view failed to build.
        /// It does not run if Setting is null, if the prefab instance is not found, or if the
        /// scroll view is not created.
        /// </summary>
        public override void Create(Transform parent, Action callback = null, Action<string> error = null)
        {
            if (this.Setting != null)
            {
                UIFrameParam param = new UIFrameParam()
                {
                    filePath = Path.Combine(ChatBubbleModule.PATH_StreamingAssetsDir,this.Setting.resUrl),
                    resAbDir = ChatBubbleModule.Instance.ResAssetBundleDir,
                    resAbName = ChatBubbleModule.Instance.ResAssetBundleName,
                };
                UIFactory.Instance.CreateUI(param, false, parent, (id) =>
                {
                    UIControlBaseComponent component = UIFactory.Instance.GetUIById(id);
                    if (component != null)
                    {
                        _rootRect = component.GetComponent<RectTransform>();

                        Common.UIUtility.AddChildBtnListener( _rootRect.transform, "BtnClose", OnCloseBtnClick, true);

                        _contentPanel = Common.UIUtility.FindComponent<LayoutElement>("Content", _rootRect.gameObject);

                        // Toast, Bottom/WaveLeft and Bottom/WaveRight are dereferenced without
                        // checks, so the prefab must contain them. The toast starts hidden.
                        _toast = _rootRect.transform.Find("Toast");
                        _toastText = _toast.GetComponentInChildren<Text>();
                        SetToastActive(false);

                        _waveLeft = _rootRect.Find("Bottom/WaveLeft");
                        _waveRight = _rootRect.Find("Bottom/WaveRight");
                        // Animators are added at runtime with no controller; SetAnimation assigns
                        // one only for Recording and parsing.
                        _waveLeftAnimator = _waveLeft.gameObject.AddComponent<Animator>();
                        _waveRightAnimator = _waveRight.gameObject.AddComponent<Animator>();
                        _tipText = Common.UIUtility.FindComponent<Text>("TipText", _rootRect.gameObject);

                        _leftImage = _waveLeft.gameObject.GetComponent<Image>();
                        _rightImage = _waveRight.gameObject.GetComponent<Image>();
                        // The prefab sprites are kept so SetAnimation can put them back when it
                        // clears the controllers.
                        _leftNormalSprite = _leftImage.sprite;
                        _rightNormalSprite = _rightImage.sprite;

                        ScrollContainerModel scrollModel = new ScrollContainerModel();
                        scrollModel.BHorizontal = false;
                        // Registered before the view is built, so every content size change of the
                        // scroll container resizes the Content panel through RefreshSize.
                        scrollModel.onContentSizeChanged += RefreshSize;
                        ViewManager.Instance.AutoSetUpView(scrollModel, (ViewBase view) =>
                        {
                            if (view != null)
                            {
                                view.SetParent(_contentPanel.transform, false);
                                RectTransform viewRect = view.transform as RectTransform;
                                viewRect.anchoredPosition = new Vector2(0, 0);
                                viewRect.offsetMin = Vector2.zero;
                                viewRect.offsetMax = new Vector2(0, 0);
                                viewRect.sizeDelta = new Vector2(0, maxHeight);

                                _scrollview = view as ScrollContainerView;
                                _scrollContentRect = _scrollview.ContentPanel;
                                _richModel = new RichPanelModel();

                                ViewManager.Instance.AutoSetUpView(_richModel, (ViewBase richView) =>
                                {
                                    if(richView!=null)
                                    {
                                        // The rich view sits inside the scroll content, 20 units
                                        // down, inset 10 from the left and 20 from the right.
                                        richView.SetParent(_scrollContentRect, false);
                                        _richRect = richView.transform as RectTransform;
                                        Vector2 _anchor = _richRect.anchoredPosition;
                                        _anchor.y = -20f;
                                        _richRect.anchoredPosition = _anchor;

                                        _richRect.offsetMin = new Vector2(10f, 0f);
                                        _richRect.offsetMax = new Vector2(-20f, 0f);
                                    }
                                    else
                                    {
                                        Debug.LogError("Rich99uBubble :: Create : richPanelView create failed!");
                                    }
                                    if (callback != null)
                                    {
                                        callback();
                                    }
                                });

                            }
                        });
                    }
                });
            }
        }

        public override void SetPosition(Vector2 headPoint, Vector2 size)
        {

        }
        public override void ApplySetting(Action callback)
        {
            if (callback != null)
            {
                callback();
            }
        }

        public override void SetActive(bool bactive)
        {
            if (_rootRect != null)
                _rootRect.gameObject.SetActive(bactive);
        }

        /// <summary>
        /// Must run after Create's callback, since _richModel is created there. Content is parsed
        /// as HTML with its original tag case kept. When beFeedbackable is set, a feedback node for
        /// intent is added. The result is appended after earlier content instead of replacing it;
        /// ClearContent and RemoveLastText take content away.
        /// </summary>
        public void ShowContentEx(string content, string intent, bool beFeedbackable)
        {
            SetActive(true);

            var richDoc = new HtmlAgilityPack.HtmlDocument() { OptionOutputOriginalCase = true };


            richDoc.LoadHtml(content);
            if (beFeedbackable)
            {
                RichPanelUtil.AddFeedbackNode(richDoc, intent);
            }
            this._richModel.AppendRichText(richDoc, null);
        }

        /// <summary>
        /// The plain path: no intent and no feedback node.
        /// </summary>
        public override void ShowContent(string content)
        {
            ShowContentEx(content, "", false);
        }

        public override bool IsActive()
        {
            bool active = false;
            if (_rootRect != null)
            {
                active = _rootRect.gameObject.activeSelf;
            }
            return active;
        }



        private void OnCloseBtnClick()
        {
            if(onCloseBtnClick!=null)
            {
                onCloseBtnClick();
            }
        }


        private ScrollContainerView _scrollview;

        #region show rich text
        private RectTransform _scrollContentRect;
        private RichPanelModel _richModel;
        private float maxHeight = 180;
        private RectTransform _richRect;

        /// <summary>
        /// Caps the Content panel height at maxHeight. Content 250 high gives 180 and the rest
        /// scrolls; content 120 high gives 120. The scroll animation is deferred one frame so it
        /// runs after the height change.
        /// </summary>
        private void RefreshSize(Vector2 size)
        {
            float h = size.y > maxHeight ? maxHeight : size.y;
            _contentPanel.preferredHeight = h;

            Common.Timing.RunCoroutine(Common.MyCoroutine.Instance.WaitFrame(1, () =>
            {
                _scrollview.AnimationVertical(0f, 0.1f);
            }));
        }

        #endregion

        /// <summary>
        /// Relies on _richModel, which exists only after Create's callback.
        /// </summary>
        public void ClearContent()
        {
            _richModel.ClearViews();
        }

        /// <summary>
        /// Also relies on _richModel from Create; it removes only the most recently appended view.
        /// </summary>
        public void RemoveLastText()
        {
            _richModel.RemoveLastView();
        }



        private Transform _toast;
        private Transform _waveLeft;
        private Transform _waveRight;
        private Animator _waveLeftAnimator;
        private Animator _waveRightAnimator;
        private Sprite _leftNormalSprite;
        private Sprite _rightNormalSprite;
        private Image _leftImage;
        private Image _rightImage;
        private Text _tipText;
        private Text _toastText;
        /// <summary>
        /// Microphone status values; SwitchMode chooses the wave visibility, tip text and animation
        /// for each one.
        /// </summary>
        public enum WaveMode
        {
            None,
            DeviceClosed,
            NoDevice,
            Normal,
            Recording,
            parsing
        }
        /// <summary>
        /// Starts at None, so calling SwitchMode(None) before any other mode changes nothing.
        /// </summary>
        private WaveMode _waveMode = WaveMode.None;

        private void SetToastActive(bool active)
        {
            if (_toast != null)
            {
                _toast.gameObject.SetActive(active);
            }
        }
        /// <summary>
        /// Sets the toast text for success or failure, shows the toast, and hides it again after
        /// one second through a timed coroutine.
        /// </summary>
        public void ShowToast(bool success)
        {
            if (_toastText != null)
            {
                string str =  success ? "已反馈" : "反馈失败";
                _toastText.text = str;
            }

            SetToastActive(true);
            Common.Timing.RunCoroutine(Common.MyCoroutine.Instance.WaitTime(1f, () =>
            {
                SetToastActive(false);
            }));
        }

        /// <summary>
        /// The same mode returns early, so animations are not reloaded. DeviceClosed and NoDevice
        /// hide both waves and show a red warning tip. Normal, Recording and parsing show the waves
        /// with a status tip. None leaves the waves and tip as they are and only clears the
        /// animations.
        /// </summary>
        public void SwitchMode(WaveMode mode)
        {
            if (mode == _waveMode)
                return;

            switch (mode)
            {
                case WaveMode.DeviceClosed:
                    _waveLeft.gameObject.SetActive(false);
                    _waveRight.gameObject.SetActive(false);
                    _tipText.text = "<color=#f20011>请开启麦克风</color>";
                    break;
                case WaveMode.NoDevice:
                    _waveLeft.gameObject.SetActive(false);
                    _waveRight.gameObject.SetActive(false);
                    _tipText.text = "<color=#f20011>未检测到麦克风</color>";
                    break;
                case WaveMode.Normal:
                    _waveLeft.gameObject.SetActive(true);
                    _waveRight.gameObject.SetActive(true);
                     _tipText.text = "开始接收";
                    break;
                case WaveMode.Recording:
                    _waveLeft.gameObject.SetActive(true);
                    _waveRight.gameObject.SetActive(true);
                    _tipText.text = "正在收音";
                    break;
                case WaveMode.parsing:
                    _waveLeft.gameObject.SetActive(true);
                    _waveRight.gameObject.SetActive(true);
                    _tipText.text = "正在解析";
                    break;
                default:
                    break;
            }

            SetAnimation(mode);
            _waveMode = mode;
        }


        /// <summary>
        /// Idle and error modes drop both controllers and restore the prefab sprites. Recording and
        /// parsing request a left and a right controller, which may arrive later from the asset
        /// loader.
        /// </summary>
        private void SetAnimation(WaveMode mode)
        {
            switch (mode)
            {
                case WaveMode.None:
                case WaveMode.DeviceClosed:
                case WaveMode.NoDevice:
                case WaveMode.Normal:
                    _waveLeftAnimator.runtimeAnimatorController = null;
                    _waveRightAnimator.runtimeAnimatorController = null;
                    _leftImage.sprite = _leftNormalSprite;
                    _rightImage.sprite = _rightNormalSprite;
                    break;
                case WaveMode.Recording:
                case WaveMode.parsing:
                    {
                        GetAnimation(0, mode, (ct) =>
                        {
                            _waveLeftAnimator.runtimeAnimatorController = ct;
                        });
                        GetAnimation(1, mode, (ct) =>
                        {
                            _waveRightAnimator.runtimeAnimatorController = ct;
                        });
                    }
                    break;
                default:
                    break;
            }
        }

        private Dictionary<string, RuntimeAnimatorController> _animatorControllers = new Dictionary<string, RuntimeAnimatorController>();
        /// <summary>
        /// leftorRight 0 selects the left controller and any other value the right. Names are set
        /// only for Recording and parsing, the only modes SetAnimation passes here.
        /// </summary>
        private void GetAnimation(int leftorRight, WaveMode mode, Action<RuntimeAnimatorController> callback)
        {
            string abName = ChatBubbleModule.Instance.ResAssetBundleName;
            string resName = "";

            switch (mode)
            {
                case WaveMode.Recording:
                    if (leftorRight == 0)
                    {
                        resName = "recLeft";
                    }
                    else
                    {
                        resName = "recRight";
                    }
                    break;
                case WaveMode.parsing:
                    if (leftorRight == 0)
                    {
                        resName = "parseLeft";
                    }
                    else
                    {
                        resName = "parseRight";
                    }
                    break;
            }
            // A completed load is reused from the cache. A request made while a load for the same
            // name is still pending starts another load, and the ContainsKey check below keeps
            // only the first result.
            if (_animatorControllers.ContainsKey(resName))
            {
                if (callback != null)
                    callback(_animatorControllers[resName]);
            }
            else
            {
                ABManager.Instance.GetAssetFromAB<RuntimeAnimatorController>(
                    ChatBubbleModule.Instance.ResAssetBundleDir,
                    abName,
                    resName,
                    (res, info) =>
                    {
                        // The first result for a name is stored whatever its value, while the
                        // callback here receives only a non-null asset.
                        if (!_animatorControllers.ContainsKey(resName))
                        {
                            _animatorControllers.Add(resName, res);
                        }

                        if (res != null)
                        {
                            if (callback != null)
                                callback(res);
                        }
                    });
            }
        }
    }
}
