/*
 * Builds and runs a compact chat bubble. Create loads a UI prefab asynchronously through
 * UIFactory, then caches the prefab's Content text, close button and Background, and passes close
 * clicks and primary-pointer presses on the background to public callbacks. ShowContent is the
 * main entry point: it formats the text, sizes the text rect to its preferred size, derives the
 * whole bubble size from the settings, and reports each change through onBubbleSizeChanged. Most
 * methods that touch the UI check _rootRect first, so calls made before Create's callback are
 * ignored or return defaults.
 */
using Common;
using System.IO;
using UIFramework;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace ChatBubbleCompl
{
    public class MinimizeBubble : ChatBubbleBase
    {
        private RectTransform _rootRect;
        public Transform BackGround { get { return _backGround; } }

        /// <summary>
        /// An as-cast view of the base Setting, so it yields null when Setting holds some other
        /// settings type.
        /// </summary>
        public MinimizeBubbleSetting miniBubbleSetting { get { return this.Setting as MinimizeBubbleSetting; } set { this.Setting = value; } }

        /// <summary>
        /// Looked up lazily on first use and then cached; it returns null, and caches nothing,
        /// until Create has set _rootRect.
        /// </summary>
        public RectTransform ContentRectTrans
        {
            get
            {
                if (_contentRectTrans == null)
                {
                    if (_rootRect != null)
                        _contentRectTrans = _rootRect.Find("Content") as RectTransform;
                }
                return _contentRectTrans;
            }
        }
        public RectTransform RootRect { get { return _rootRect; } }

        public MinimizeBubble(MinimizeBubbleSetting setting)
        {
            this.Setting = setting;

        }

        /// <summary>
        /// Only the font size is applied, and only once Create has found the Content text; the
        /// callback runs either way.
        /// </summary>
        public override void ApplySetting(System.Action callback)
        {
            if (this._contentText != null)
            {
                _contentText.fontSize = this.miniBubbleSetting.fontSize;
            }
            if (callback != null)
            {
                callback();
            }
        }

        private const string BubbleDialogueName = "MinimizeBubble";
        /// <summary>
        /// When Setting is null nothing happens and callback never runs. The prefab path is the
        /// streaming-assets directory joined with Setting.resUrl, loaded from the module's asset
        /// bundle. Callback runs only after the instance is found by id and wired up.
        /// </summary>
        public override void Create(Transform parent, System.Action callback = null, System.Action<string> error = null)
        {
            if (this.Setting != null)
            {
                UIFrameParam param = new UIFrameParam()
                {
                    filePath = Path.Combine( ChatBubbleModule.PATH_StreamingAssetsDir, this.Setting.resUrl),
                    resAbDir = ChatBubbleModule.Instance.ResAssetBundleDir,
                    resAbName = ChatBubbleModule.Instance.ResAssetBundleName,
                };
                UIFactory.Instance.CreateUI(param, false, parent, (id) =>
                {
                    UIControlBaseComponent component = UIFactory.Instance.GetUIById(id);
                    if (component != null)
                    {
                        _rootRect = component.GetComponent<RectTransform>();
                        Transform trans0 = _rootRect.Find("Content");
                        if (trans0 != null)
                            _contentText = trans0.GetComponent<Text>();

                        // BtnClose is looked up without a null check, so the prefab must contain
                        // it.
                        _btnClose = _rootRect.Find("BtnClose").GetComponent<Button>();
                        _btnClose.onClick.AddListener(OnBtnCloseClick);

                        _backGround = _rootRect.Find("Background");
                        if(_backGround!=null)
                        {
                            // Both handlers first check for the primary pointer and only then
                            // raise onBgClickDown or onBgClickUp.
                            Common.EventTriggerListener.Get(_backGround.gameObject).onDownEvent += OnBgClickDown;
                            Common.EventTriggerListener.Get(_backGround.gameObject).onUpEvent += OnBgClickUp;
                        }

                        if (callback != null)
                        {
                            callback();
                        }
                    }
                });
            }
        }

        private Button _btnClose;
        public System.Action onBtnCloseClick;
        public System.Action<Vector2,Vector2> onBubbleSizeChanged;

        public System.Action onBgClickDown;
        public System.Action onBgClickUp;
        /// <summary>
        /// Reads activeSelf of the root, so a root under an inactive parent can still report
        /// active; returns false before Create.
        /// </summary>
        public override bool IsActive()
        {
            bool bactive = false;
            if(_rootRect!=null)
            {
                bactive = _rootRect.gameObject.activeSelf;
            }
            return bactive;
        }

        /// <summary>
        /// Overlays the JSON onto the current setting object. Null or empty JSON leaves it
        /// unchanged. If the call throws, the old setting stays in place and only the exception
        /// message goes to errorCallback.
        /// </summary>
        public override void ParseSetting(string settingJson, System.Action<string> errorCallback)
        {
            if (!string.IsNullOrEmpty(settingJson))
            {
                try
                {
                    this.miniBubbleSetting = SerializeUtility.SetClassFiledFromJson(settingJson, this.miniBubbleSetting);
                }
                catch (System.Exception ex)
                {
                    if (errorCallback != null)
                    {
                        errorCallback(ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Deactivating does not hide the root: ShowContent(string.Empty) ends by calling
        /// SetActive(true), so the bubble stays visible, emptied and collapsed to its minimum size
        /// (150x150 with defaults) at its anchor. Only SetVisible(false) turns the object off.
        /// </summary>
        public override void SetActive(bool bactive)
        {
            if (_rootRect != null)
            {
                if (bactive)
                {
                    SetVisible(bactive);
                }
                else
                {
                    ShowContent(string.Empty);
                    SetPosition(Vector2.zero, Vector2.one);
                }
            }
        }


        public  void SetVisible(bool bvisible)
        {
            if (_rootRect != null)
            {
                _rootRect.gameObject.SetActive(bvisible);
            }
        }

        /// <summary>
        /// Both arguments are ignored and the bubble is placed at its anchor; there is no null
        /// check on _rootRect here.
        /// </summary>
        public override void SetPosition(Vector2 headPoint, Vector2 size)
        {
            _rootRect.anchoredPosition = Vector3.zero;
        }

        public override void ShowContent(string content)
        {
            if (_rootRect != null)
            {
                // The formatter receives fontCountPerRow and the Text component. The text rect is
                // then resized to the formatted text's preferred size before it is measured below.
                string str = AlgrithomUtility.GetFormatText(miniBubbleSetting.fontCountPerRow, content, _contentText);
                _contentText.text = str;
                SetPreferredSizeDelta();

                SetActive(true);

                //计算调整偏移量
                Vector3 pos = ContentRectTrans.anchoredPosition;
                // Shifts the text left by minWidth less the horizontal padding; with defaults x =
                // -150 + 15 = -135.
                pos.x = -miniBubbleSetting.minWidth + miniBubbleSetting.bubblePaddingHor;
                ContentRectTrans.anchoredPosition = pos;

                // Width is minWidth plus, for non-empty content, the text width and the left
                // margin. A text 100 wide gives 150 + 100 + 32 = 282, and empty content gives 150.
                float width = miniBubbleSetting.minWidth;
                if(!string.IsNullOrEmpty(content))
                {
                    width += ContentRectTrans.rect.width + miniBubbleSetting.marginTextLeft;
                }
                // Height is the text height plus the top and bottom margins, raised to minHeight.
                // A text 40 high gives 40 + 32 = 72, so 150 is used.
                float height = ContentRectTrans.rect.height + miniBubbleSetting.marginTextTopBottom * 2; ;
                if (height <= miniBubbleSetting.minHeight)
                {
                    height = miniBubbleSetting.minHeight;
                }
                Vector2 size = new Vector2(width, height);
                RootRect.sizeDelta = size;
                // lastSize starts at Vector2.zero, so the first non-zero size is reported as a
                // change from (0,0). After that, only real size changes are reported.
                if(lastSize!=size)
                {
                    if (onBubbleSizeChanged != null)
                        onBubbleSizeChanged(lastSize ,size);

                    lastSize = size;
                }

            }
        }

        private Vector2 lastSize;




        private Transform _backGround;
        private Text _contentText;
        private RectTransform _contentRectTrans;
        private void OnBtnCloseClick()
        {
            if( onBtnCloseClick!=null)
            {
                onBtnCloseClick();
            }
        }

        /// <summary>
        /// Returns the sizeDelta last set by ShowContent, or zero before Create.
        /// </summary>
        public Vector2 GetBubbleSize()
        {
            Vector2 size = Vector2.zero;
            if(_rootRect!=null)
            {
                size = _rootRect.sizeDelta;
            }
            return size;
        }
        /// <summary>
        /// Pointer id -1 is the left mouse button in Unity's pointer input module and 0 is the
        /// first touch; every other button and touch is ignored.
        /// </summary>
        private void OnBgClickDown(GameObject go, UnityEngine.EventSystems.PointerEventData eventData)
        {
            if(eventData.pointerId == -1 || eventData.pointerId==0)
            {
                if(onBgClickDown!=null)
                {
                    onBgClickDown();
                }
            }
        }
        private void OnBgClickUp(GameObject go, UnityEngine.EventSystems.PointerEventData eventData)
        {
            if (eventData.pointerId == -1 || eventData.pointerId == 0)
            {
                Debug.Log("@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@");
                Debug.Log("@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@");
                if (onBgClickUp != null)
                {
                    onBgClickUp();
                }
            }
        }

        /// <summary>
        /// Empty text collapses the rect to zero so it adds nothing to the bubble size. Otherwise
        /// the rect matches the Text's preferred width and height.
        /// </summary>
        private void SetPreferredSizeDelta()
        {
            if (_contentText != null)
            {
                if (_contentText.text == string.Empty)
                {
                    _contentText.rectTransform.sizeDelta = Vector2.zero;
                    return;
                }
                float width = _contentText.preferredWidth;
                float height = _contentText.preferredHeight;

                _contentText.rectTransform.sizeDelta = new Vector2(width, height);
            }
        }
    }
}
