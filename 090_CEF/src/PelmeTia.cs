/*
 * Wraps an embedded CEF web view as a Unity component. Awake creates an IWebComponent, Update
 * pumps its events, LateUpdate renders it, and enabling or disabling the GameObject shows or hides
 * the view. The open calls (OpenUrl, OpenWordCard, OpenReadAloud) first register the native
 * callbacks, which also creates the component if it is missing, and then record the current
 * UrlType. Every callback handler parses a view id from the JSON it receives, drops responses for
 * other views, and forwards the rest through OnUrlResponse or OnReceiveCopyData. Most public calls
 * do nothing while WebPluginMgr.IsInitialize is false.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Runtime.InteropServices;
using BriteRix;

namespace CEF
{
    /// <summary>
    /// Holds one web view per instance, listed in WebComponentsMgr under its own GetHashCode from
    /// creation and while enabled.
    /// </summary>
    public class PelmeTia : MonoBehaviour
    {
        /// <summary>
        /// Win32 GetSystemMetrics, used with the index constants declared further down.
        /// </summary>
        [DllImport("user32", EntryPoint = "GetSystemMetrics")]
        private static extern int GetSystemMetrics(int nIndex);

        /// <summary>
        /// Null until InitializeComponent runs and again after DoDestroy; IsFocus, viewID and
        /// IsLoaded below read it without a null check.
        /// </summary>
        public IWebComponent WebComponent { get { return _webComponent; } }

        /// <summary>
        /// url类型
        /// </summary>
        public UrlType urlType { get { return _urlType; } }

        /// <summary>
        /// 网页是否处于激活状态
        /// </summary>
        public bool IsFocus { get { return _webComponent.IsFocus; } }

        /// <summary>
        /// 网页的viewID
        /// </summary>
        public int viewID { get { return _webComponent.ViewID; } }

        /// <summary>
        /// 网页是否已完成加载
        /// </summary>
        public bool IsLoaded { get { return _webComponent.WebContent != null && _webComponent.WebContent.IsLoaded; } }

        /// <summary>
        /// 网页缩略图保存，该方法不依赖unity控件PelmeTia
        /// </summary>
        /// <param name="url">网页url</param>
        /// <param name="path">保存路径</param>
        public static void ThumbnailSave(string url, string path)
        {
            // Goes straight to SelraRex.Instance, so no PelmeTia instance is needed, but it
            // silently returns until the plugin is initialized.
            if (!WebPluginMgr.IsInitialize) return;
            SelraRex.Instance.ThumbnailSave(url, path);
        }

        #region 继承父类的接口和方法
        /// <summary>
        /// 修改网页渲染贴图的色彩空间模式
        /// </summary>
        /// <param name="colorSpace">色彩空间模式</param>
        public void SetColorSpace(ColorSpace colorSpace)
        {
            // Needs a RawImage on the same GameObject; without one the call does nothing.
            RawImage image = GetComponent<RawImage>();
            if (image == null) return;
            // Linear projects get the material loaded from Resources; any other mode clears it so
            // the RawImage uses its default UI material.
            if (colorSpace == ColorSpace.Linear)
            {
                image.material = Resources.Load<Material>("LorveRex/UI-WebMaterial");
            }
            else
            {
                image.material = null;
            }
        }

        /// <summary>
        /// 载入url
        /// </summary>
        /// <param name="url">URL</param>
        /// <param name="width">渲染宽度</param>
        /// <param name="height">渲染高度</param>
        /// <param name="type">类型</param>
        /// <returns></returns>
        virtual public bool OpenUrl(string url, int width, int height, UrlType type = UrlType.Custom)
        {
            // Returns false without touching the view when the plugin is not initialized or the
            // size check fails.
            if (!WebPluginMgr.IsInitialize || !IsSizeValid(width, height)) return false;
            // RegisterEvent must come first because it creates _webComponent through
            // InitializeComponent when it is null, so the open call at the end always has a
            // target.
            RegisterEvent();
            SetInputImeComposition();
            _urlType = type;
            // The RawImageRaycastFilter is removed before the page opens; OpenReadAloud removes it
            // after opening instead.
            TryDeleteRaycastFilter();

            // Backslashes become forward slashes, so a local path like C:\res\a.html is passed as
            // C:/res/a.html; the Swf type becomes a boolean flag and Language goes with every
            // open.
            return _webComponent.OpenUrl(url.Replace("\\", "/"), width, height, type == UrlType.Swf, Language);
        }

        /// <summary>
        /// 打开FSVocBuilder工具的wordCard接口
        /// </summary>
        /// <param name="toolUrl">工具的url</param>
        /// <param name="resUrl">传递给工具wordCard接口的URL</param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        virtual public bool OpenWordCard(string toolUrl, string resUrl, int width, int height)
        {
            if (!WebPluginMgr.IsInitialize || !IsSizeValid(width, height)) return false;
            RegisterEvent();
            SetInputImeComposition();
            // The word-card state is reset only when switching from another type, so reopening a
            // word card keeps it; the check reads _urlType before it is overwritten.
            if (_urlType != UrlType.WorldCard)
            {
                ResetWordCard();
            }
            _urlType = UrlType.WorldCard;
            return _webComponent.OpenWordCard(toolUrl, resUrl, width, height, Language);
        }

        /// <summary>
        /// 加载js代码
        /// </summary>
        /// <param name="jscode">js代码</param>
        public void LoadJs(string jscode)
        {
            // No component means no view id, so this does nothing before Awake or after DoDestroy.
            if (_webComponent == null) return;
            WelneVia.LoadJs(_webComponent.ViewID, jscode);
        }

        /// <summary>
        /// 执行js代码
        /// </summary>
        /// <param name="jscode">js代码</param>
        public void ExecuteJs(string jscode)
        {
            if (_webComponent == null) return;
            WelneVia.ExecuteJs(_webComponent.ViewID, jscode);
        }

        virtual protected void OnPopupUrl(string resp)
        {
            // The popup JSON carries the target URL in eventData.
            UrlPopupInfo info = JsonUtility.FromJson<UrlPopupInfo>(resp);
            Uri popupUri;
            if (!Uri.TryCreate(info.eventData, UriKind.Absolute, out popupUri)) return;
            if (popupUri.Scheme != Uri.UriSchemeHttp && popupUri.Scheme != Uri.UriSchemeHttps) return;
            Application.OpenURL(info.eventData);
        }

        /// <summary>
        /// 页面返回
        /// </summary>
        /// <returns></returns>
        public bool GoBack()
        {
            // GoBack, GoForward, GetSource and GetText skip the initialization check and call the
            // component directly, so it must already exist.
            return _webComponent.GoBack();
        }

        /// <summary>
        /// 页面前进>
        /// </summary>
        /// <returns></returns>
        public bool GoForward()
        {
            return _webComponent.GoForward();
        }
        /// <summary>
        /// 获取页面HTML源
        /// </summary>
        public void GetSource()
        {
            _webComponent.GetSource();
        }
        /// <summary>
        /// 获取网页Text
        /// </summary>
        public void GetText()
        {
            _webComponent.GetText();
        }
        /// <summary>
        /// 重置WordCard中状态
        /// </summary>
        public void ResetWordCard()
        {
            if (!WebPluginMgr.IsInitialize) return;
            _webComponent.ResetWordCard();
        }
        /// <summary>
        /// 清除Cookie
        /// </summary>
        public void ClearCookies()
        {
            if (!WebPluginMgr.IsInitialize) return;
            _webComponent.ClearCookies();
        }
        /// <summary>
        /// 清除指定URL下指定键名的Cookie
        /// </summary>
        /// <param name="url">目标URL</param>
        /// <param name="cookies">Cookie键名</param>
        public void ClearCookies(string url, string cookies)
        {
            if (!WebPluginMgr.IsInitialize) return;
            _webComponent.ClearCookies(url, cookies);
        }
        /// <summary>
        /// 缩放至指定比例
        /// </summary>
        /// <param name="percentage">100表示原比例大小</param>
        public void Zoom(int percentage)
        {
            if (!WebPluginMgr.IsInitialize) return;
            _webComponent.Zoom(percentage);
        }
        /// <summary>
        /// Unlike the other open calls, this path leaves Input.imeCompositionMode alone.
        /// </summary>
        virtual public bool OpenReadAloud(string toolUrl, string resUrl, int width, int height)
        {
            if (!WebPluginMgr.IsInitialize || !IsSizeValid(width, height)) return false;
            RegisterEvent();
            _urlType = UrlType.Reading;
            bool bOpen = _webComponent.OpenReadAound(toolUrl, resUrl, width, height, Language);
            TryDeleteRaycastFilter();
            return bOpen;
        }

        private void TryDeleteRaycastFilter()
        {
            RawImageRaycastFilter filter = this.gameObject.GetComponent<RawImageRaycastFilter>();
            if (filter != null)
            {
                // Unity defers Destroy to the end of the frame, so the filter still exists for the
                // rest of this frame.
                Destroy(filter);
            }
        }

        /// <summary>
        /// 改变URL重定向
        /// </summary>
        /// <param name="url">URL</param>
        /// <param name="falsh"></param>
        public void ChangeUrl(string url, bool falsh)
        {
            if (!WebPluginMgr.IsInitialize) return;
            // RegisterEvent also creates the component when needed, so this works on an instance
            // that was never opened.
            RegisterEvent();
            _webComponent.ChangeUrl(url, falsh);
        }
        /// <summary>
        /// 重加载
        /// </summary>
        public void Reload()
        {
            if (!WebPluginMgr.IsInitialize) return;
            RegisterEvent();
            _webComponent.Reload();
        }
        /// <summary>
        /// 关闭
        /// </summary>
        public void Close()
        {
            // Returns before unregistering while the plugin is uninitialized, which also makes
            // DoDestroy skip the unregister step.
            if (!WebPluginMgr.IsInitialize) return;
            UnRegisterEvent();
            _webComponent.Close();
        }
        /// <summary>
        /// 更改渲染大小
        /// </summary>
        /// <param name="width">渲染宽度</param>
        /// <param name="height">渲染高度</param>
        public void ChangeRenderSize(int width, int height)
        {
            if (!WebPluginMgr.IsInitialize || !IsSizeValid(width, height)) return;
            // Skips resizing until a page has created WebContent.
            if (_webComponent == null || _webComponent.WebContent == null) return;
            _webComponent.ChangeRenderSize(width, height);
        }
        public void SendData(uint nMessage, System.IntPtr wParam, System.IntPtr lParam)
        {
            if (!WebPluginMgr.IsInitialize) return;
            // Passes the message and its wParam and lParam to the view unchanged.
            _webComponent.Send(nMessage, wParam, lParam);
        }

        private bool IsSizeValid(int width, int height)
        {
            return true;
        }
        #endregion

        /// <summary>
        /// Set in the Inspector for DoStart to pick an open call; every open call overwrites it.
        /// </summary>
        [SerializeField] private UrlType _urlType = UrlType.Custom;
        /// <summary>
        /// _url and _resUrl are read only by DoStart when _loadOnStart is set; for word cards and
        /// read-aloud, _url is the tool URL and _resUrl the resource URL.
        /// </summary>
        [SerializeField] private string _url = "https://www.baidu.com";
        [SerializeField] private string _resUrl = "";
        /// <summary>
        /// Sent with every open call; the empty default is passed as is.
        /// </summary>
        [field: SerializeField] public string Language { get; set; } = ""; // 当前语言，默认是""

        [SerializeField] private bool _loadOnStart = false;

        /// <summary>
        /// Receives every callback that passes the view-id filter, wrapped in a UrlResponse.
        /// </summary>
        [SerializeField] public OnUrlResponseEvent OnUrlResponse = new OnUrlResponseEvent();
        /// <summary>
        /// Gets the raw message id and JSON of copy-data messages for this view.
        /// </summary>
        [SerializeField] public OnReceiveCopyDataEvent OnReceiveCopyData = new OnReceiveCopyDataEvent();


        /// <summary>
        /// Standard GetSystemMetrics indices: 0 asks for the primary screen width in pixels, 1 for
        /// its height.
        /// </summary>
        private const int SmCxscreen = 0;
        private const int SmCyscreen = 1;
        /// <summary>
        /// Created once by InitializeComponent and cleared by DoDestroy; subclasses use it
        /// directly.
        /// </summary>
        protected IWebComponent _webComponent = null;

        /// <summary>
        /// Subclass hook called from Awake before InitializeComponent, so _webComponent is not yet
        /// set there.
        /// </summary>
        virtual protected void OnAwake() { }
        virtual protected void DoStart()
        {
            if (_loadOnStart)
            {
                // The RectTransform size becomes the render size, truncated: a rect of 799.6 by
                // 450.9 opens at 799 by 450.
                Rect webRect = GetComponent<RectTransform>().rect;
                int width = (int)(webRect.width);
                int height = (int)(webRect.height);
                if(_urlType == UrlType.WorldCard)
                {
                    OpenWordCard(_url, _resUrl, width, height);
                }else if (_urlType == UrlType.Reading)
                {
                    OpenReadAloud(_url, _resUrl, width, height);
                }
                else
                {
                    OpenUrl(_url, width, height, _urlType);
                }
            }
        }

        private void SetInputImeComposition()
        {
            // This mode is global to the application, not just this view.
            Input.imeCompositionMode = IMECompositionMode.On;
        }

        /// <summary>
        /// Called from Awake and from every RegisterEvent; the null check means only the first call
        /// adds a SymeVanUIRawImage and registers under GetHashCode, the key OnEnable and OnDisable
        /// also use.
        /// </summary>
        protected void InitializeComponent()
        {
            if (_webComponent == null)
            {
                _webComponent = new WebComponent(gameObject.AddComponent<SymeVanUIRawImage>());

                WebComponentsMgr.Instance.Add(this.GetHashCode(), this);
            }
        }

        virtual public void DoDestroy()
        {
            // Close unregisters handlers first. Destroy still runs when Close returned early, and
            // clearing the field makes later guarded calls see no component.
            Close();
            _webComponent?.Destroy();
            _webComponent = null;
        }

        #region CEF回调函数
        virtual protected void RegisterEvent()
        {
            // Makes sure _webComponent exists before registering. Ids 8 and 40001 both route to
            // the word-card handler, and the copy-data message uses the two-argument callback.
            InitializeComponent();
            _webComponent.RegisterEvent(30002,  new Action<string>(OnLoadUrlFailed));
            _webComponent.RegisterEvent(30005,  new Action<string>(OnCompleteUrlLoaded));
            _webComponent.RegisterEvent(30001,  new Action<string>(OnUrlChanged));
            _webComponent.RegisterEvent(30003,  new Action<string>(OnUrlPopup));
            _webComponent.RegisterEvent(30004,  new Action<string>(OnCompleteCoursePlayerLoaded));
            _webComponent.RegisterEvent(1024,   new Action<string>(OnQuestionAction));
            _webComponent.RegisterEvent(8,      new Action<string>(OnCompleteWordCardLoaded));
            _webComponent.RegisterEvent(40001,  new Action<string>(OnCompleteWordCardLoaded));
            _webComponent.RegisterEvent(KitMessageHandler.WM_COPYDATA, new Action<int, string>(OnReceiveCopyDataCallback));
            _webComponent.RegisterEvent(1025,   new Action<string>(OnReceiveCursorChange));
            _webComponent.RegisterEvent(40006,  new Action<string>(OnReceiveLoadingState));
            _webComponent.RegisterEvent(40003,  new Action<string>(OnReceiveInvokeNotify));
        }

        /// <summary>
        /// 反注册观察者
        /// </summary>
        protected virtual void UnRegisterEvent()
        {
            // Returns quietly when the component is already gone.
            if (_webComponent == null) return;

            _webComponent.RemoveEvent(30002, new Action<string>(OnLoadUrlFailed));
            _webComponent.RemoveEvent(30005, new Action<string>(OnCompleteUrlLoaded));
            _webComponent.RemoveEvent(30001, new Action<string>(OnUrlChanged));
            _webComponent.RemoveEvent(30003, new Action<string>(OnUrlPopup));
            _webComponent.RemoveEvent(30004, new Action<string>(OnCompleteCoursePlayerLoaded));
            _webComponent.RemoveEvent(1024, new Action<string>(OnQuestionAction));
            _webComponent.RemoveEvent(8, new Action<string>(OnCompleteWordCardLoaded));
            _webComponent.RemoveEvent(40001, new Action<string>(OnCompleteWordCardLoaded));
            _webComponent.RemoveEvent(KitMessageHandler.WM_COPYDATA, new Action<int, string>(OnReceiveCopyDataCallback));
            _webComponent.RemoveEvent(1025, new Action<string>(OnReceiveCursorChange));
            _webComponent.RemoveEvent(40006, new Action<string>(OnReceiveLoadingState));
            _webComponent.RemoveEvent(40003, new Action<string>(OnReceiveInvokeNotify));
        }
        #endregion

        #region UnityEvent
        void Awake()
        {
            OnAwake();
            InitializeComponent();
        }
        void OnEnable()
        {
            // Awake has already run InitializeComponent, so _webComponent is set here; re-adding
            // restores the manager entry removed by OnDisable.
            WebComponentsMgr.Instance.Add(this.GetHashCode(), this);
            _webComponent.SetViewVisible(true);
        }

        void OnDisable()
        {
            WebComponentsMgr.Instance.Remove(this.GetHashCode());
            _webComponent?.SetViewVisible(false);
        }
        void Start()
        {
            DoStart();
        }

        void OnDestroy()
        {
            DoDestroy();
        }

        void LateUpdate()
        {
            //CEF的渲染必须放到LateUpdate中去做
            if (_webComponent == null || !gameObject.activeInHierarchy) return;
            _webComponent.Render();
        }

        void Update()
        {
            // Update pumps events before LateUpdate renders in the same frame; both stop while the
            // object is inactive in the hierarchy.
            if (_webComponent == null || !gameObject.activeInHierarchy) return;
            _webComponent.OnEvent();
        }
        #endregion

        #region CEF回调事件
        private int GetViewIdFromResp(string resp)
        {
            // Reads only the id of any callback JSON; every handler below compares it with viewID
            // and drops responses meant for another view.
            RespJsonViewid viewid = JsonUtility.FromJson<RespJsonViewid>(resp);
            return viewid.id;
        }

        /// <summary>
        /// CEF鼠标状态改变回调
        /// </summary>
        /// <param name="val"></param>
        protected void OnReceiveCursorChange(string val)
        {
            // Cursor messages are parsed directly into RespMsgCursor, which carries both the id
            // and the cursor type.
            RespMsgCursor cursorInfo = JsonUtility.FromJson<RespMsgCursor>(val);
            if (cursorInfo.id != viewID) return;
            // Ignored while the mouse is outside this view's content.
            if (!_webComponent.WebContent.IsMousePositionInRectangle())
            {
                return;
            }
            HardCursor.SetCursor(HardCursor.ConvertCursorID(cursorInfo.eventData.CursorType));
        }

        protected virtual void OnReceiveLoadingState(string resp)
        {
            int viewid = GetViewIdFromResp(resp);
            if (viewid != viewID) return;
            // The same JSON is parsed a second time, into RespLoadingState, which becomes the
            // response payload.
            RespLoadingState info = JsonUtility.FromJson<RespLoadingState>(resp);
            OnCompleteActionCall(new UrlResponse(this.gameObject, true, ResponseAct.UpdateLoadingState, info), "===> OnReceiveLoadingState, viewID: " + viewid);
        }

        /// url载入失败
        protected virtual void OnLoadUrlFailed(string resp)
        {
            int viewid = GetViewIdFromResp(resp);
            if (viewid != viewID) return;
            // Failures use the UrlLoaded action with a false success flag, so listeners tell them
            // apart by the flag.
            OnCompleteActionCall(new UrlResponse(this.gameObject, false, ResponseAct.UrlLoaded, resp), "===> OnLoadUrlFailed, viewID: " + viewid);
        }
        /// 弹出event
        private void OnUrlPopup(string resp)
        {
            int viewid = GetViewIdFromResp(resp);
            if (viewid != viewID) return;
            OnCompleteActionCall(new UrlResponse(this.gameObject, true, ResponseAct.UrlPopup, resp), "=====> OnUrlPopup, viewID: " + viewid);
        }
        /// 载入完成URL
        private void OnCompleteUrlLoaded(string resp)
        {
            int viewid = GetViewIdFromResp(resp);
            if (viewid != viewID) return;
            // Word-card views report completion only through OnCompleteWordCardLoaded, so this
            // load event is ignored for them.
            if (_urlType == UrlType.WorldCard) return;
            OnCompleteActionCall(new UrlResponse(this.gameObject, true, ResponseAct.UrlLoaded, resp), "=====> OnCompleteUrlLoaded, viewID: " + viewid);
        }
        /// url改变
        private void OnUrlChanged(string resp)
        {
            int viewid = GetViewIdFromResp(resp);
            if (viewid != viewID) return;
            OnCompleteActionCall(new UrlResponse(this.gameObject, true, ResponseAct.UrlChange, resp), "==> OnUrlChanged, viewID: " + viewID);
        }

        private void OnCompleteCoursePlayerLoaded(string resp)
        {
            int viewid = GetViewIdFromResp(resp);
            if (viewid != viewID) return;
            if (_urlType == UrlType.WorldCard) return;
            OnCompleteActionCall(new UrlResponse(this.gameObject, true, ResponseAct.UrlLoaded, resp), "==> OnCompleteCoursePlayerLoaded, viewID: " + viewid);
        }

        private void OnQuestionAction(string resp)
        {
            int viewid = GetViewIdFromResp(resp);
            if (viewID != viewid)
                return;
            OnCompleteActionCall(new UrlResponse(this.gameObject, true, ResponseAct.QuestionAction, resp), "==> OnQuestionAction, viewID: " + viewID + ", val: " + resp);
        }


        /// openwordcard回调
        private void OnCompleteWordCardLoaded(string resp)
        {
            int viewid = GetViewIdFromResp(resp);
            if (viewid != viewID) return;
            // Mirrors the checks in the other load handlers: only word-card views report here,
            // under either id.
            if (_urlType != UrlType.WorldCard) return;
            OnCompleteActionCall(new UrlResponse(this.gameObject, true, ResponseAct.UrlLoaded, resp), "==> OnInvokeCEFInfo, viewID: " + viewid);
        }

        private void OnReceiveInvokeNotify(string resp)
        {
            int viewid = GetViewIdFromResp(resp);
            if (viewid != viewID) return;
            OnCompleteActionCall(new UrlResponse(this.gameObject, true, ResponseAct.Invoke, resp), "==> OnJsInvoke, viewID: " + viewid);
        }

        protected void OnCompleteActionCall(UrlResponse data, string log)
        {
            // Hands the CompleteActionCall enumerator to a new Task instead of invoking listeners
            // inline.
            new Task(CompleteActionCall(data, log), true);
        }

        IEnumerator CompleteActionCall(UrlResponse data, string log)
        {
            // Popup responses wait one yield before logging and invoking listeners; every other
            // action does both on the first step.
            if (data.action == ResponseAct.UrlPopup)
            {
                yield return 1;
                LogUtil.Info(log);
                OnUrlResponse.Invoke(data);
            }
            else
            {
                LogUtil.Info(log);
                OnUrlResponse.Invoke(data);
            }
        }

        private void OnReceiveCopyDataCallback(int nMessage, string json)
        {
            int viewid = GetViewIdFromResp(json);
            if (viewid != viewID) return;
            // Forwards the raw message id with the untouched JSON.
            OnReceiveCopyData.Invoke(nMessage, json);
        }

        #endregion
    }
}
