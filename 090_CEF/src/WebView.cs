/*
 * A Unity MonoBehaviour that drives one off-screen browser view, identified by ViewId, through
 * WelneVia and SelraRex, and copies its rendered pixels into a Texture2D. Awake starts a repeating
 * Task that polls WelneVia.GetTexture and subscribes to response events; the handlers match on the
 * view id to record the window handle and set IsLoaded when a page or word card finishes. LoadUrl
 * and LoadWordCard store their arguments before calling native code, and while WelneVia.IsError is
 * set they leave it to OnProcessStartupReady to replay the stored request later. Release and
 * OnDestroy release the native view and undo the subscriptions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace CEF
{
    public class WebView : MonoBehaviour
    {
        /// <summary>
        ///     视图属性
        /// </summary>
        public int Width { get; protected set; } = 800;

        public int Height { get; protected set; } = 600;

        public string Language
        {
            get { return _language; }
        }

        /// <summary>
        /// Returns _bJsFirst: true means the next LoadWordCard does a full load instead of
        /// ExecuteJs.
        /// </summary>
        public bool IsLoadWordcardFist
        {
            get { return _bJsFirst; }
        }

        /// <summary>
        ///     是否闪动态图
        /// </summary>
        public bool IsFlash { get; protected set; }

        public Texture2D Texture { get; protected set; }
        private Task _task;
        /// <summary>
        /// True until a word card has been loaded into this view. LoadWordCard uses it to choose
        /// between a full load (LoadUrl plus LoadJs) and ExecuteJs on the page already open;
        /// LoadUrl, ResetWordCard and a refresh set it back to true.
        /// </summary>
        private bool _bJsFirst = true;
        /// <summary>
        /// Set by Release(false). When true, each later load first calls ChangeRenderSize with the
        /// new Width and Height before LoadUrl.
        /// </summary>
        private bool _bCacheView;
        private string _url;
        private string _resUrl;
        private string _toolUrl;
        /// <summary>
        /// Size of the last pixels copied from native code. Every load sets it to zero, so the next
        /// frame rebuilds the texture even when its size has not changed.
        /// </summary>
        private int _realWidth;
        private int _realHeight;
        /// <summary>
        /// Set once word card JS has been injected; while it is set, LoadUrl calls LoadJs with an
        /// empty string before loading a plain URL.
        /// </summary>
        private bool _bLoadedJs;
        private int _viewId;

        /// <summary>
        ///     跳转语言
        /// </summary>
        private string _language = "";

        /// <summary>
        ///     视图ID
        /// </summary>
        public int ViewId
        {
            get
            {
                // Zero means no id yet. The id is taken from IDGenerator on the first read, and
                // Release resets it to zero, so the first use after a release gets a fresh id.
                if (_viewId == 0)
                    _viewId = IDGenerator.Get();
                return _viewId;
            }
        }

        /// <summary>
        ///     窗口句柄
        /// </summary>
        public IntPtr Hwnd { get; set; }

        /// <summary>
        ///     对应Native的Osr View对象已经created,即可create/create_overlay
        /// </summary>
        public bool IsLoaded { get; protected set; }

        private IUpdateTextureManager _updateTextureManager;

        private void Awake() {
            _updateTextureManager = UpdateTextureManager.Instance;
            // Subscribing here lets a view whose load was put off during a startup error be
            // replayed once the native side reports it is ready.
            SetProcessStartupReadyFunc();
            //create task for update texture
            _task = new Task(YieldUpdateTexture(), true);
            // Every WebView receives every one of these events, so each handler first checks the
            // id carried in the response.
            Event.System.AddListener<string>((int)RESP_MSG.OsrHwnd, OnReceiveOsrHwnd);
            Event.System.AddListener<string>((int)RESP_MSG.FlashLoaded, OnReceiveCustomLoadComplete);
            Event.System.AddListener<string>((int)RESP_MSG.OpenNewTransferHtmlComplete, OnReceiveCustomLoadComplete);
            Event.System.AddListener<string>((int)RESP_MSG.OpenH5GCComplete, OnReceiveCustomLoadComplete);
            Event.System.AddListener<string>((int)RESP_MSG.OpenWordCardComplete, OnReceiveWordCardLoadComplete);
            Event.System.AddListener<string>((int)RESP_MSG.OpenWordCardComplete2, OnReceiveWordCardLoadComplete);
        }

        private void OnDestroy() {
            // Stops the texture polling before the view is released.
            _task?.Stop();
            RemoveProcessStartupReadyFunc();

            //退出时，对属于自己的view调用ReleaseView
            var view = ViewCache.GetAttatchedView(ViewId);
            view?.Release(false);
            Event.System.RemoveListener<string>((int)RESP_MSG.OsrHwnd, OnReceiveOsrHwnd);
            Event.System.RemoveListener<string>((int)RESP_MSG.FlashLoaded, OnReceiveCustomLoadComplete);
            Event.System.RemoveListener<string>((int)RESP_MSG.OpenNewTransferHtmlComplete, OnReceiveCustomLoadComplete);
            Event.System.RemoveListener<string>((int)RESP_MSG.OpenH5GCComplete, OnReceiveCustomLoadComplete);
            Event.System.RemoveListener<string>((int)RESP_MSG.OpenWordCardComplete, OnReceiveWordCardLoadComplete);
            Event.System.RemoveListener<string>((int)RESP_MSG.OpenWordCardComplete2, OnReceiveWordCardLoadComplete);
        }

        public void LoadUrl(string url, int w, int h, bool flash, string language)
        {
            _url = url;
            Width = w;
            _realWidth = 0;
            Height = h;
            _realHeight = 0;
            IsFlash = flash;
            IsLoaded = false;
            _resUrl = string.Empty;
            _toolUrl = string.Empty;
            _language = language;
            // While the native side reports an error, the request only stays in the fields set
            // above, and OnProcessStartupReady replays it later.
            if (WelneVia.IsError)
            {
                Debug.Log("等待启动");
                SetProcessStartupReadyFunc();
                return;
            }

            // A plain URL replaces any word card page, so the next LoadWordCard has to do a full
            // load again.
            if (!_bJsFirst)
            {
                _bJsFirst = true;
            }

            if (_bLoadedJs)
            {
                WelneVia.LoadJs(ViewId, "");
            }

            // A view kept by Release(false) is resized to the new Width and Height before the URL
            // loads.
            if (_bCacheView)
                SelraRex.Instance.ChangeRenderSize(ViewId, 0, 0, Width, Height);
            WelneVia.LoadUrl(ViewId, url, 0, 0, Width, Height, language);
        }

        public void LoadWordCard(string tlUrl, string rsUrl, int w, int h, bool refresh = false, string language = "en-US")
        {
            Width = w;
            _realWidth = 0;
            Height = h;
            _realHeight = 0;
            IsFlash = false;
            IsLoaded = false;
            _url = string.Empty;
            _resUrl = rsUrl;
            // OnReceiveWordCardLoadComplete needs a non-empty _toolUrl before it sets IsLoaded.
            _toolUrl = tlUrl;
            _language = language;
            // With refresh set, the page and JS are loaded again even if a word card is already
            // showing.
            if (refresh)
            {
                _bJsFirst = true;
            }

            if (WelneVia.IsError)
            {
                SetProcessStartupReadyFunc();
                return;
            }

            // First load: open tlUrl, then inject rsUrl with LoadJs. Later loads keep the page and
            // pass rsUrl to ExecuteJs. Example: LoadWordCard(a, b1) and then LoadWordCard(a, b2)
            // give LoadUrl(a), LoadJs(b1), then ExecuteJs(b2).
            if (_bJsFirst)
            {
                if (_bCacheView)
                {
                    SelraRex.Instance.ChangeRenderSize(ViewId, 0, 0, Width, Height);
                }

                WelneVia.LoadUrl(ViewId, tlUrl, 0, 0, Width, Height, language);
                WelneVia.LoadJs(ViewId, _resUrl);
                _bJsFirst = false;
                _bLoadedJs = true;
            }
            else
            {
                WelneVia.ExecuteJs(ViewId, _resUrl);
            }
        }

        public void ResetWordCard()
        {
            // Makes the next LoadWordCard do a full load and stops LoadUrl from calling LoadJs.
            _bJsFirst = true;
            _bLoadedJs = false;
        }

        public bool GoBack()
        {
            return WelneVia.GoBack(ViewId);
        }

        public bool GoForward()
        {
            return WelneVia.GoForward(ViewId);
        }

        public void GetSource()
        {
            WelneVia.GetSource(ViewId);
        }

        public void GetText()
        {
            WelneVia.GetText(ViewId);
        }

        public void Release(bool releasecore)
        {
            ResetWordCard();
            IsLoaded = false;
            // With releasecore false the view is kept, and _bCacheView tells the next load to
            // resize it first.
            _bCacheView = !releasecore;
            gameObject.SetActive(false);
            RemoveProcessStartupReadyFunc();
            // Unity's == treats a destroyed texture as null, so UpdateTexture builds a new one on
            // the next frame.
            if (Texture != null)
                Destroy(Texture);
            WelneVia.ReleaseView(ViewId, releasecore);
            // Cleared after the native release, so the next read of ViewId takes a new id.
            _viewId = 0;
        }

        public void Send(uint nMessage, IntPtr wParam, IntPtr lParam)
        {
            WelneVia.Send(ViewId, nMessage, wParam, lParam);
        }

        public void ClearCookies()
        {
            SelraRex.Instance.ClearCookies(ViewId);
        }

        public void ClearCookies(string url, string cookie)
        {
            SelraRex.Instance.ClearCookies(ViewId, url, cookie);
        }

        /// <summary>
        ///     页面缩放
        ///     100表示100%,60表示60%
        /// </summary>
        /// <param name="percentage"></param>
        public void Zoom(int percentage)
        {
            SelraRex.Instance.Zoom(ViewId, percentage);
        }

        /// <summary>
        ///     改变渲染区分辨率
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        public void ChangeRendeSize(int width, int height)
        {
            // Ignored until a load-complete event has set IsLoaded.
            if (!IsLoaded)
                return;
            SelraRex.Instance.ChangeRenderSize(ViewId, 0, 0, width, height);
        }

        /// <summary>
        ///     改变显示的内容
        /// </summary>
        /// <param name="url">http,https,file,php,jsp等类型的url. flash时为swf的路径</param>
        /// <param name="flash">是否动态图</param>
        public void ChangeUrl(string url, bool flash)
        {
            IsFlash = flash;
            SelraRex.Instance.ChangeRenderUrl(ViewId, url);
        }

        private void UpdateTexture()
        {
            var width = 0;
            var height = 0;
            var pixel = IntPtr.Zero;
            // GetTexture fills in the size and a pointer to the pixel buffer. A false return or a
            // zero size leaves the texture as it is for that frame.
            if (WelneVia.GetTexture(ViewId, ref width, ref height, ref pixel))
            {
                if (width != 0 && height != 0)
                {
                    // The texture is rebuilt only when it is missing or the native size has
                    // changed. Width and Height then follow the real pixel size, and
                    // DestroyImmediate frees the old texture within the same frame.
                    if (Texture == null || width != _realWidth || height != _realHeight)
                    {
                        Width = width;
                        Height = height;
                        _realWidth = width;
                        _realHeight = height;
                        if (Texture != null)
                        {
                            DestroyImmediate(Texture);
                            Texture = null;
                        }

                        // BGRA32 uses 4 bytes per pixel, which matches the byte count passed to
                        // LoadRawTextureData.
                        var texture = new Texture2D(width, height, TextureFormat.BGRA32, false, false);
                        texture.filterMode = FilterMode.Bilinear;
                        Texture = texture;
                    }

                    try
                    {
                        // Example: 800x600 copies 800*600*4 = 1,920,000 bytes. An exception is
                        // logged, that frame is skipped, and the polling loop keeps running.
                        Texture.LoadRawTextureData(pixel, height * width * 4);
                        Texture.Apply();
                    }
                    catch (Exception e)
                    {
                        Debug.LogWarning("LoadRawTextureData exception: " + e.StackTrace);
                    }
                }
            }
        }

        private void OnReceiveOsrHwnd(string resp)
        {
            try
            {
                // A parse failure or a different id is ignored; the empty catch swallows any
                // exception.
                var osrHwnd = JsonUtility.FromJson<RespMsghWnd>(resp);
                if (osrHwnd.id == ViewId)
                {
                    Hwnd = new IntPtr(osrHwnd.eventData);
                    LogUtil.Info("WebView OnReceiveOsrHwnd, current view id: " + ViewId + ", hWnd: " + Hwnd);
                }
            }
            catch (Exception)
            {
            }
        }

        private bool IsViewResponse(string resp)
        {
            // Reads the id field of the JSON response, and the handlers return early unless it
            // equals _viewId.
            var id = JsonUtility.FromJson<RespJsonViewid>(resp).id;
            return _viewId == id;
        }

        private void OnReceiveCustomLoadComplete(string resp)
        {
            if (!IsViewResponse(resp))
                return;

            // Each completion event starts a new Task that runs the coroutine setting IsLoaded.
            new Task(YieldWaitforLoadingFlash(), true);
        }

        private IEnumerator YieldWaitforLoadingFlash()
        {
            // Flash content gets IsLoaded set 0.1 seconds after the event; any other content gets
            // it on the coroutine's first step.
            if (IsFlash)
            {
                yield return new WaitForSeconds(0.1f);
                IsLoaded = true;
            }
            else
            {
                IsLoaded = true;
            }
        }

        private void OnReceiveWordCardLoadComplete(string resp)
        {
            if (!IsViewResponse(resp))
                return;

            // A completion that arrives after a plain LoadUrl, when _toolUrl is empty, leaves
            // IsLoaded unchanged.
            if (string.IsNullOrEmpty(_toolUrl)) return;
            IsLoaded = true;
        }

        private IEnumerator YieldUpdateTexture()
        {
            // The wait instruction is read once here and reused on every pass of the loop.
            var wait = _updateTextureManager.CurrentUpdateInstruction;
            while (true)
            {
                // No frames are copied while WelneVia reports an error.
                if (!WelneVia.IsError)
                {
                    UpdateTexture();
                }

                yield return wait;
            }
        }

        /// <summary>
        /// Guards against subscribing twice, because a second += would run OnProcessStartupReady
        /// twice for each event.
        /// </summary>
        private bool _bSetProcesStartupReadyFunc;

        private void SetProcessStartupReadyFunc()
        {
            if (_bSetProcesStartupReadyFunc)
            {
                return;
            }

            _bSetProcesStartupReadyFunc = true;
            WelneVia.OnProcessStartupReadyFunc += OnProcessStartupReady;
        }

        private void RemoveProcessStartupReadyFunc()
        {
            if (!_bSetProcesStartupReadyFunc)
            {
                return;
            }

            _bSetProcesStartupReadyFunc = false;
            WelneVia.OnProcessStartupReadyFunc -= OnProcessStartupReady;
        }

        private void OnProcessStartupReady()
        {
            // The word card takes precedence when both URLs are set. The replay passes no refresh
            // and reuses the stored language.
            if (!string.IsNullOrEmpty(_resUrl) && !string.IsNullOrEmpty(_toolUrl))
            {
                // Width and Height are the current values, which UpdateTexture may already have
                // changed to the real pixel size.
                LoadWordCard(_toolUrl, _resUrl, Width, Height, false, _language);
            }
            else if (!string.IsNullOrEmpty(_url))
            {
                LoadUrl(_url, Width, Height, IsFlash, _language);
            }
        }
    }
}
