/*
 * A meeting-style chat bubble built from a UI prefab, with a scrollable rich-text panel, an
 * optional row of two buttons, a close button and a short toast. Create must finish first: it
 * loads the prefab, then asynchronously builds a vertical scroll view and a rich panel inside it,
 * and only then calls its callback. ShowContentEx and SetActive(true) depend on the fields Create
 * fills. ShowContentEx renders HTML content, labels buttons from named tags and decides whether
 * the bubble may be hidden. Button clicks reach outside code through the public events.
 */
using System;
using UnityEngine;
using HtmlAgilityPack;
using System.Linq;
using UnityEngine.UI;
using UnityEngine.Events;
using UIFramework;
using ViewComponent;
using ResourceComponent;
using Common;
using System.IO;

namespace ChatBubbleCompl
{
    public class MeetingChatBubble : ChatBubbleBase
    {
        private RectTransform _rootRect;

        public event Action onLeftBtnClick;
        public event Action onRightBtnClick;
        public event Action onCloseBtnClick;

        public MeetingBubbleSetting meetingBubbleSetting
        {
            get
            {
                return Setting as MeetingBubbleSetting;
            }
            set
            {
                Setting = value;
            }
        }

        public MeetingChatBubble(MeetingBubbleSetting setting)
        {
            Setting = setting;
        }

        private const string BubbleDialogueName = "MeetingBubble";

        private RichPanelModel _richModel;
        private RectTransform _richRect;

        private RectTransform _scrollContentRect;
        private ScrollContainerView _scrollview;

        private Transform _toast;
        private Text _toastText;

        private GameObject _btnPanel;
        private LayoutElement _contentPanel;
        /// <summary>
        /// Upper bound in pixels for the visible scroll height; RefreshSize clamps to it and Create
        /// sizes the scroll view with it.
        /// </summary>
        private float maxHeight = 180;
        /// <summary>
        /// While this is false, SetActive(false) is ignored. ShowContentEx clears it when the
        /// content has a show tag, and the close button sets it back.
        /// </summary>
        private bool bAutoHide = true;

        private Button btnLeft;
        private Button btnRight;
        /// <summary>
        /// Does nothing when Setting is null. The callback runs only after the prefab, scroll view
        /// and rich panel steps have all called back. It still runs if the rich panel fails, but
        /// not if the prefab lookup or the scroll view comes back null.
        /// </summary>
        public override void Create(Transform parent, Action callback = null, Action<string> error = null)
        {
            if (Setting != null)
            {
                UIFrameParam param = new UIFrameParam()
                {
                    filePath = Path.Combine(ChatBubbleModule.PATH_StreamingAssetsDir, Setting.resUrl),
                    resAbDir = ChatBubbleModule.Instance.ResAssetBundleDir,
                    resAbName = ChatBubbleModule.Instance.ResAssetBundleName,
                };
                // The prefab path is the module's streaming assets directory joined with resUrl.
                // The child lookups below expect the prefab to contain Bottom, Toast, Content and
                // the three named buttons.
                UIFactory.Instance.CreateUI(param, false, parent, (id) =>
                {
                    UIControlBaseComponent uiComponent = UIFactory.Instance.GetUIById(id);
                    if (uiComponent != null)
                    {
                        _rootRect = uiComponent.GetComponent<RectTransform>();
                        _btnPanel = _rootRect.transform.Find("Bottom").gameObject;

                        UIUtility.AddChildBtnListener(_rootRect.transform, "BtnLeft", OnLeftBtnClick);
                        UIUtility.AddChildBtnListener(_rootRect.transform, "BtnRight", OnRightBtnClick);
                        UIUtility.AddChildBtnListener(_rootRect.transform, "BtnClose", OnCloseBtnClick);

                        btnLeft = UIUtility.FindComponent<Button>("BtnLeft", _rootRect.gameObject);
                        btnRight = UIUtility.FindComponent<Button>("BtnRight", _rootRect.gameObject);

                        _toast = _rootRect.transform.Find("Toast");
                        _toastText = _toast.GetComponentInChildren<Text>();
                        SetToastActive(false);

                        _contentPanel = UIUtility.FindComponent<LayoutElement>("Content", _rootRect.gameObject);

                        ScrollContainerModel scrollModel = new ScrollContainerModel();
                        scrollModel.BHorizontal = false;
                        scrollModel.onContentSizeChanged += RefreshSize;
                        ViewManager.Instance.AutoSetUpView(scrollModel, (scrollView) =>
                        {
                            if (scrollView != null)
                            {
                                scrollView.SetParent(_contentPanel.transform, false);
                                RectTransform rect = scrollView.transform as RectTransform;
                                rect.anchoredPosition = new Vector2(0, 0);
                                rect.offsetMin = Vector2.zero;
                                // The scroll view is stretched into the content panel with 20
                                // pixels taken off its top, then given maxHeight as its height
                                // delta.
                                rect.offsetMax = new Vector2(0f, -20f);
                                rect.sizeDelta = new Vector2(0, maxHeight);

                                _scrollview = scrollView as ScrollContainerView;
                                _scrollContentRect = _scrollview.ContentPanel;

                                //创建RichPanel
                                _richModel = new RichPanelModel();
                                ViewManager.Instance.AutoSetUpView(_richModel, (richView) =>
                                {
                                    if (richView != null)
                                    {
                                        richView.SetParent(_scrollContentRect,false);
                                        _richRect = richView.transform as RectTransform;
                                        Vector2 anchoredPos = _richRect.anchoredPosition;
                                        anchoredPos.y = -20;
                                        _richRect.anchoredPosition = anchoredPos;
                                        // The rich panel sits 20 pixels down and is inset 20
                                        // pixels on each side within the scroll content.
                                        _richRect.offsetMin = new Vector2(20, 0);
                                        _richRect.offsetMax = new Vector2(-20, 0);
                                    }
                                    else
                                    {
                                        Debug.LogError("MeetingChatBubble :: Create : richPanelView create failed!");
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

        /// <summary>
        /// Notifies listeners, then disables the button so it can't be pressed again until
        /// SetActive(true) re-enables it.
        /// </summary>
        void OnLeftBtnClick()
        {
            if (onLeftBtnClick != null)
                onLeftBtnClick();
            btnLeft.interactable = false;
        }
        void OnRightBtnClick()
        {
            if (onRightBtnClick != null)
                onRightBtnClick();
            btnRight.interactable = false;
        }
        /// <summary>
        /// Re-allows hiding before notifying, so a close handler that calls SetActive(false) really
        /// hides a bubble that a show tag had pinned.
        /// </summary>
        void OnCloseBtnClick()
        {
            bAutoHide = true;
            if (onCloseBtnClick != null)
                onCloseBtnClick();
        }

        public override void ShowContent(string content)
        {
            ShowContentEx(content, "", false);
        }

        public override bool IsActive()
        {
            bool bActive = false;
            if (_rootRect != null)
            {
                bActive = _rootRect.gameObject.activeSelf;
            }
            return bActive;
        }

        /// <summary>
        /// Hide requests are dropped while bAutoHide is false. Showing re-enables both option
        /// buttons, which needs Create to have completed.
        /// </summary>
        public override void SetActive(bool bactive)
        {
            if (_rootRect != null)
            {
                if (!bactive && !bAutoHide)
                    return;
                _rootRect.gameObject.SetActive(bactive);
            }
            if (bactive)
            {
                btnLeft.interactable = true;
                btnRight.interactable = true;
            }
        }

        public void ShowBtnPanel(bool show)
        {
            _btnPanel.gameObject.SetActive(show);
        }

        /// <summary>
        /// Copies the inner text of the first descendant named strNodeName into strNodeText and
        /// returns true. When there is no such node, the ref value is left as it was passed.
        /// </summary>
        private bool GetTextFromHtml(HtmlDocument doc, string strNodeName, ref string strNodeText)
        {
            bool b_get = false;

            var findDiv = doc.DocumentNode.Descendants(strNodeName).FirstOrDefault();
            if (findDiv != null)
            {
                b_get = true;
                strNodeText = findDiv.InnerText;
            }

            return b_get;
        }

        /// <summary>
        /// Labels the left or right button from its button_left or button_right tag and shows the
        /// button only if that tag exists. Returns false without changing visibility when the
        /// button itself can't be found.
        /// </summary>
        private bool ChangeButtonText(HtmlDocument doc, bool bLeft)
        {
            bool b_get = false;
            string strDocNodeName = "button_left";
            string strBtnName = "BtnLeft";
            if (!bLeft)
            {
                strDocNodeName = "button_right";
                strBtnName = "BtnRight";
            }
            Button btnTarget = UIUtility.FindComponent<Button>(strBtnName, _btnPanel);
            if (btnTarget == null)
                return false;
            string strButtonContent = "";

            if (GetTextFromHtml(doc, strDocNodeName, ref strButtonContent))
            {
                b_get = true;
                Text btnText = btnTarget.GetComponentInChildren<Text>();
                btnText.text = strButtonContent;
            }

            btnTarget.gameObject.SetActive(b_get);
            return b_get;
        }

        /// <summary>
        /// Shows the bubble, then parses the content while keeping tag case. With beFeedbackable, a
        /// feedback node built from question is added before anything reads the document. Existing
        /// rich views are cleared, so each call replaces the previous content.
        /// </summary>
        public void ShowContentEx(string content, string question, bool beFeedbackable)
        {
            SetActive(true);
            HtmlDocument doc = new HtmlDocument();
            doc.OptionOutputOriginalCase = true;
            doc.LoadHtml(content);
            if(beFeedbackable)
            {
                RichPanelUtil.AddFeedbackNode(doc, question);
            }
            _richModel.ClearViews();

            string strTextNodeContent = "";
            // When a text tag exists, only its inner text is parsed again and rendered, or the
            // whole content if that text is empty. Button tags are always read from the outer
            // document.
            if (GetTextFromHtml(doc, "text", ref strTextNodeContent))
            {
                if(string.IsNullOrEmpty(strTextNodeContent))
                {
                    strTextNodeContent = content;
                }
                HtmlDocument textdoc = new HtmlDocument();
                textdoc.OptionOutputOriginalCase = true;
                textdoc.LoadHtml(strTextNodeContent);
                _richModel.AppendRichText(textdoc);
            }
            else
            {
                _richModel.AppendRichText(doc);
            }
            bool bLeft = ChangeButtonText(doc, true);
            bool bRight = ChangeButtonText(doc, false);
            // The button panel is shown when either named button tag was found, or when the
            // content has any button tag at all.
            if (bLeft || bRight)
            {
                ShowBtnPanel(true);
            }
            else
            {
                var buttonFind = doc.DocumentNode.Descendants("button").FirstOrDefault();
                if (buttonFind != null)
                {
                    ShowBtnPanel(true);
                }
                else
                {
                    ShowBtnPanel(false);
                }
            }
            // A show tag pins the bubble visible by turning auto-hide off; content without one
            // turns auto-hide back on.
            var find = doc.DocumentNode.Descendants("show").FirstOrDefault();
            if (find != null)
            {
                bAutoHide = false;
            }
            else
            {
                bAutoHide = true;
            }
        }

        /// <summary>
        /// Sets the content panel height to the content height, capped at maxHeight, plus a
        /// 40-pixel gap: 100 gives 140 and 250 gives 220. It then sets the vertical scroll value to
        /// 1 and, one frame later, animates it to 0 over 0.1 seconds.
        /// </summary>
        void RefreshSize(Vector2 size)
        {
            float imgGap = 40;
            float sizeY = size.y > maxHeight ? maxHeight : size.y;
            _contentPanel.preferredHeight = sizeY + imgGap;

            _scrollview.SetVerticalValue(1f);
            Timing.RunCoroutine(MyCoroutine.Instance.WaitFrame(1, () =>
            {
                _scrollview.AnimationVertical(0f, 0.1f);
            }));
        }

        public override void ApplySetting(Action callback)
        {
            if (callback != null)
            {
                callback();
            }
        }

        /// <summary>
        /// Empty JSON keeps the current setting. Otherwise the returned object replaces Setting,
        /// and any exception is passed to errorCallback by its message instead of being thrown.
        /// </summary>
        public override void ParseSetting(string settingJson, Action<string> errorCallback)
        {
            if (string.IsNullOrEmpty(settingJson))
                return;
            try
            {
                meetingBubbleSetting = SerializeUtility.SetClassFiledFromJson(settingJson, meetingBubbleSetting);
            }
            catch (Exception e)
            {
                if (errorCallback != null)
                {
                    errorCallback(e.Message);
                }
            }
        }

        public override void SetPosition(Vector2 headPoint, Vector2 size)
        {
            
        }

        private void SetToastActive(bool active)
        {
            if (_toast != null)
            {
                _toast.gameObject.SetActive(active);
            }
        }

        /// <summary>
        /// Shows one of two fixed messages depending on success, then hides the toast again after
        /// one second.
        /// </summary>
        public void ShowToast(bool success)
        {
            if (_toastText != null)
            {
                string showStr = success ? "已反馈" : "反馈失败";
                _toastText.text = showStr;
            }
            SetToastActive(true);
            Timing.RunCoroutine(MyCoroutine.Instance.WaitTime(1.0f, () =>
            {
                SetToastActive(false);
            }));
        }
    }
}
