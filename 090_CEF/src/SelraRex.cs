/*
 * Wraps entry points of the native web engine library as methods keyed by view id. The library is
 * loaded through one static importer, and each function is looked up by name on every call. Init
 * stores the app window and kit directory, creates a log directory and starts a worker thread.
 * That thread sets the command line, starts the client, calls QuariVikInit, passes the main window
 * handle, and finally sets a finished flag under Lock, which callers poll through
 * asysnInitializeFinsihed. Most per-view methods throw ArgumentException when their function is
 * missing. Release clears the flag, uninitialises the engine and drops the importer and the
 * instance.
 */
using System;
using UnityEngine;
using System.IO;
using System.Threading;
using Nd.UIComponents.Model;

namespace CEF
{
    internal class SelraRex
    {
        /// <summary>
        /// Window handle given to Init. LoadUrl passes it with every load request.
        /// </summary>
        private IntPtr _hAppWnd;

        public static SelraRex Instance
        {
            get
            {
                // Created on first use without locking. After Release clears _instance, the next
                // access builds a new object.
                return _instance = _instance ?? new SelraRex();
            }
        }

        /// <summary>
        /// 是否初始化完成
        /// </summary>
        public static bool asysnInitializeFinsihed
        {
            get
            {
                // This read does not take Lock. The writes happen under Lock in Init, in Release
                // and on the worker thread.
                return _asyncInitializeFinished;
            }
        }
        #region =====> Interf <=====
        public SelraRex()
        {

        }

        private string GetWebKitDir()
        {
            // Init sets this from its kitDir argument, so an empty kitDir falls back to the path
            // under streamingAssetsPath.
            if (!string.IsNullOrEmpty(_webKitDir))
            {
                return _webKitDir;
            }

            return Application.streamingAssetsPath + "/CefWebKit/CoursePlayer";
        }

        /// <summary>
        /// Recreates the importer if Release has set it to null, so the libraries can be loaded
        /// again after a shutdown.
        /// </summary>
        public static bool LoadLibrary(string dllDir, string dllName)
        {
            if (_dllImporter == null)
                _dllImporter = new DllIAtomicImporter();

            return _dllImporter.LoadLibrary(dllDir, dllName);
        }

        public string InitializeCommamnd { get; set; }
        /// <summary>
        /// Once the importer has been released this returns null, which callers turn into an
        /// ArgumentException or an error log.
        /// </summary>
        private static T GetLibraryDelegate<T>(string functionName)
        {
            if (_dllImporter != null)
                return _dllImporter.GetDelegatePtr<T>(functionName);

            return default(T);
        }

        public void InitCommmandLine()
        {
            // With no command line set, the QuariVikCommandLine call is skipped.
            if (string.IsNullOrEmpty(InitializeCommamnd))
            {
                return;
            }

            var initCommandLine = GetLibraryDelegate<QuariVikCommandLineDelegate>("QuariVikCommandLine");
            if (initCommandLine != null)
            {
                initCommandLine(InitializeCommamnd);
            }
            else
            {
                Debug.LogError("Errir...........");
            }
        }

        public bool Init(IntPtr hAppWnd, string kitDir)
        {
            this._hAppWnd = hAppWnd;
            _webKitDir = kitDir;
            // The log directory is derived from the kit directory and created before the worker
            // thread starts.
            string logDir = GetWebKitDir() + "../log";
            if (!Directory.Exists(logDir))
            {
                Directory.CreateDirectory(logDir);
            }
            // Reset before the thread starts, so a poller never sees a finished state left over
            // from an earlier start.
            lock (Lock)
            {
                _asyncInitializeFinished = false;
            }

            // The native start-up runs on this thread so the caller is not held. The window handle
            // is boxed into the thread argument.
            Thread thread = new Thread(new ParameterizedThreadStart(AsyncInitialize));
            thread.Start(this._hAppWnd);
            // Returns true once the thread has started. Completion is reported only through
            // asysnInitializeFinsihed.
            return true;
        }


        private void AsyncInitialize(object args)
        {
            // Unboxes the window handle that Init passed to the thread.
            IntPtr hPptWindow = (IntPtr)args;
            // Runs before the client start call, so the command line is set first.
            InitCommmandLine();
            // 启动cef内核进程
            var startupDelegate = GetLibraryDelegate<QuariVikStartClientDelegate>("QuariVikStartClient");
            if (startupDelegate != null) startupDelegate(true);

            // QuariVikInit runs after the client start call and before the main window handle is
            // passed to the engine.
            var initDelegate = GetLibraryDelegate<QuariVikInitDelegate>("QuariVikInit");
            initDelegate();
            var setMainWndDelegate = GetLibraryDelegate<QuariVikSetPPTMainHwnd>("QuariVikSetPPTMainHwnd");
            if (setMainWndDelegate != null) setMainWndDelegate(hPptWindow);

            lock (Lock)
            {
                // Reached only after every step above has returned. If one of them throws, the
                // flag stays false.
                _asyncInitializeFinished = true;
            }
        }

        /// <summary>
        /// Static, so frames can be read without going through Instance. The native function writes
        /// the frame width, height and data pointer into the ref arguments, and its bool result is
        /// returned.
        /// </summary>
        public static bool GetTexture(int viewId, ref int width, ref int height, ref IntPtr data)
        {
            var getOsrDelegate = GetLibraryDelegate<QuariVikGetOsrDataDelegate>("QuariVikGetOsrData");
            if (getOsrDelegate == null) throw new ArgumentException("GetLibraryDelegate<QuariVikGetOsrDataDelegate> is null");
            return getOsrDelegate(viewId, ref width, ref height, ref data);
        }

        public static void Release()
        {
            // Nothing to do if no instance was ever created.
            if (_instance == null)
                return;
            bool result;
            // Cleared first, so pollers stop treating the engine as ready before it is torn down.
            lock (Lock)
            {
                _asyncInitializeFinished = false;
            }

            var nDoCoreToClose = GetLibraryDelegate<QuariVikUnInitDelegate>("QuariVikUnInit");
            if (nDoCoreToClose == null) throw new ArgumentException("GetLibraryDelegate<QuariVikUnInitDelegate> is null");
            result = nDoCoreToClose();
            LogUtil.Info("==> NdCoreWebKit UnInitDelegate, " + result);
            if (_dllImporter != null)
            {
                // Dropping the importer makes later GetLibraryDelegate calls return null until
                // LoadLibrary runs again.
                _dllImporter.Release();
                _dllImporter = null;
            }

            _instance = null;
        }

        public bool ReleaseView(int viewId, bool releasecore = true)
        {
            bool result = true;
            // true closes the view in the engine. false keeps the engine view, clears its
            // preloaded script by loading an empty string, and returns true.
            if (releasecore)
            {
                var doCoreDestory = GetLibraryDelegate<QuariVikCloseByWndDelegate>("QuariVikCloseByWnd");
                if (doCoreDestory == null) throw new ArgumentException("GetLibraryDelegate<QuariVikCloseByWndDelegate> is null");
                result = doCoreDestory(viewId);
                LogUtil.Info("==> NdCoreWebKit CloseView: " + viewId + ", result: " + result);
            }
            else
            {
                //释放浏览器缓存的js代码
                LoadJs(viewId, "");
            }
            return result;
        }

        /// <param name="language">请求语言，支持列表:cn(中文简体)、en(英语)、jp(日语),为空时，自动获取系统语言</param>
        public void LoadUrl(int viewId, string url, int x, int y, int width, int height, string language)
        {
            // The view id, URL, rectangle and language are sent together in one JSON string built
            // by GetParam.
            var strParam = GetParam(viewId, url, x, y, width, height, language);
            var loadUrlDelegate = GetLibraryDelegate<QuariVikLoadUrlDelegate>("QuariVikLoadUrl");
            if (loadUrlDelegate == null) throw new ArgumentException("GetLibraryDelegate<QuariVikLoadUrlDelegate> is null");
            Debug.Log("===>>> " + language);
            // Passes the window handle from Init rather than the view id; the id travels inside
            // the JSON. The native result is only logged.
            var result = loadUrlDelegate(_hAppWnd, strParam);
            LogUtil.Info("NdCoreWebKit LoadUrl viewId: " + viewId + ", result: " + result + ", strParam: " + strParam);
        }

        public bool GoForward(int viewId)
        {
            var doForward = GetLibraryDelegate<QuariVikGoForwardFun>("QuariVikGoForward");
            if (doForward == null) throw new ArgumentException("GetLibraryDelegate<QuariVikGoForward> is null");
            return doForward(viewId);
        }

        public bool GoBack(int viewId)
        {
            var doBack = GetLibraryDelegate<QuariVikGoBackFun>("QuariVikGoBack");
            if (doBack == null) throw new ArgumentException("GetLibraryDelegate<QuariVikGoBack> is null");
            return doBack(viewId);
        }

        public void GetSource(int viewId)
        {
            var doGetSource = GetLibraryDelegate<QuariVikGetSource>("QuariVikGetSource");
            if (doGetSource == null) throw new ArgumentException("GetLibraryDelegate<QuariVikGetSource> QuariVikGetSource is null");
            doGetSource(viewId);
        }

        public void GetText(int viewId)
        {
            var doGetText = GetLibraryDelegate<QuariVikGetText>("QuariVikGetText");
            if (doGetText == null) throw new ArgumentException("GetLibraryDelegate<QuariVikGetText> is null");
            doGetText(viewId);
        }

        public void ChangeRenderUrl(int viewId, string url)
        {
            var changeUrlDelegate = GetLibraryDelegate<QuariVikChangeRenderUrlDelegate>("QuariVikChangeRenderUrl");
            if (changeUrlDelegate == null) throw new ArgumentException("GetLibraryDelegate<QuariVikChangeRenderUrlDelegate> is null");
            var result = changeUrlDelegate(viewId, url);
            LogUtil.Info("NdCoreWebKit ChangeRenderUrl viewId: " + viewId + ", result: " + result + ", url: " + url);
        }

        public void ChangeRenderSize(int viewId, int x, int y, int width, int height)
        {
            var changeSizeDelegate = GetLibraryDelegate<QuariVikSizeRenderChangeDelegate>("QuariVikSizeRenderChange");
            if (changeSizeDelegate == null) throw new ArgumentException("GetLibraryDelegate<QuariVikSizeRenderChangeDelegate> is null");
            ReqJsonRenderSize reqJsonSize = new ReqJsonRenderSize();
            reqJsonSize.x = x;
            reqJsonSize.y = y;
            reqJsonSize.width = width;
            reqJsonSize.height = height;
            // JsonUtility serializes the public fields of the request object into the string sent
            // with the view id.
            var strParam = JsonUtility.ToJson(reqJsonSize);
            var result = changeSizeDelegate(viewId, strParam);
            LogUtil.Info("NdCoreWebKit QuariVikSizeRenderChange viewId: " + viewId + ", result: " + result + ", strParam: " + strParam);
        }

        /// <summary>
        /// 提取网页头屏幕作为 缩略图
        /// </summary>
        public void ThumbnailSave(string url, string path)
        {
            var savePic = GetLibraryDelegate<QuariVikThumbnailSaveDelegate>("QuariVikThumbnailSave");
            if (savePic == null) throw new ArgumentException("GetLibraryDelegate<QuariVikThumbnailSaveDelegate> is null");
            savePic(url, path);
            LogUtil.Info("NdCoreWebKit ThumbnailSave url: " + url + ", savePath: " + path);
        }

        public bool RenderWndProc(int viewId, uint nMessage, IntPtr wParam, IntPtr lParam)
        {
            var renderMsgDelegate = GetLibraryDelegate<QuariVikRenderWndProc>("QuariVikRenderWndProc");
            if (renderMsgDelegate == null) throw new ArgumentException("GetLibraryDelegate<QuariVikRenderWndProc> is null");
            // The native return value is not read, so this returns true whenever the function is
            // found.
            renderMsgDelegate(viewId, nMessage, wParam, lParam);

            return true;
        }

        /// <summary>
        /// 预加载js代码
        /// </summary>
        public void LoadJs(int viewId, string jsCode)
        {
            var jsDelegate = GetLibraryDelegate<QuariVikExecuteJSLoaded>("QuariVikExecuteJSLoaded");
            if (jsDelegate == null) throw new ArgumentException("GetLibraryDelegate<QuariVikExecuteJSLoaded> is null");
            // ReleaseView calls this with an empty string to clear the code stored for a view.
            var result = jsDelegate(viewId, jsCode);
            LogUtil.Info("==> NdCoreWebKit LoadJs viewID: " + viewId + ", result: " + result + ", jsonCode:" + jsCode);
        }

        /// <summary>
        /// 执行js代码
        /// </summary>
        public void ExecuteJs(int viewId, string jsCode)
        {
            bool result = false;
            var jsDelegate = GetLibraryDelegate<QuariVikExecuteJS>("QuariVikExecuteJS");
            if (jsDelegate == null) throw new ArgumentException("GetLibraryDelegate<QuariVikExecuteJS> is null");
            result = jsDelegate(viewId, jsCode);
            LogUtil.Info("==> NdCoreWebKit ExecuteJs viewID: " + viewId + "result: " + result + ", jsCode:" + jsCode);
        }

        string GetParam(int viewId, string url, int x, int y, int width, int height, string language)
        {
            ReqJsonUrl reqJsonUrl = new ReqJsonUrl();
            reqJsonUrl.x = x;
            reqJsonUrl.y = y;
            reqJsonUrl.url = url;
            reqJsonUrl.width = width;
            reqJsonUrl.height = height;
            // Every load request carries show false, osr true and render true. Only the other
            // fields depend on the arguments.
            reqJsonUrl.show = false;
            reqJsonUrl.osr = true;
            reqJsonUrl.render = true;
            reqJsonUrl.id = viewId;
            // lang is set only for a non-empty language; otherwise it keeps ReqJsonUrl's default.
            if (!string.IsNullOrEmpty(language))
                reqJsonUrl.lang = language;
            return JsonUtility.ToJson(reqJsonUrl);
        }

        #endregion

        public void ClearCookies(int viewId)
        {
            var nDoCookiesDelete = GetLibraryDelegate<QuariVikClearAllCookie>("QuariVikClearAllCookie");
            if (nDoCookiesDelete == null) throw new ArgumentException("GetLibraryDelegate<QuariVikClearAllCookie> is null");
            // Clears every cookie for the view. The overload below clears one named cookie for a
            // URL.
            var result = nDoCookiesDelete(viewId);
            LogUtil.Info("==> NdCoreWebKit ClearAllCookies viewID: " + viewId + ", result: " + result);
        }

        public void ClearCookies(int viewId, string url, string cookiesName)
        {
            var nCleanCookies = GetLibraryDelegate<QuariVikClearCookie>("QuariVikClearCookie");
            if (nCleanCookies == null) throw new ArgumentException("GetLibraryDelegate<QuariVikClearCookie> is null");
            var result = nCleanCookies(viewId, url, cookiesName);
            LogUtil.Info("==> NdCoreWebKit QuariVikClearCookie url: " + url + ", result: " + result);
        }

        public void Zoom(int viewId, int percentage)
        {
            var nZoomDelegate = GetLibraryDelegate<QuariVikZoomDelegate>("QuariVikZoom");
            if (nZoomDelegate == null) throw new ArgumentException("GetLibraryDelegate<QuariVikZoom> is null");
            // The percentage is forwarded unchanged.
            nZoomDelegate(viewId, percentage);
            LogUtil.Info("==> NdCoreWebKit QuariVikZoom percentage: " + percentage);
        }

        #region =====> private <=====
        /// <summary>
        /// webkit所在路径
        /// </summary>
        private string _webKitDir = string.Empty;
        private static SelraRex _instance = null;
        /// <summary>
        /// Written under Lock by the worker thread, Init and Release, and polled from the main
        /// thread.
        /// </summary>
        private static bool _asyncInitializeFinished = false;
        private static readonly object Lock = new object();
        /// <summary>
        /// One importer is shared by all instances and created with the type. Release sets it to
        /// null and LoadLibrary makes a new one.
        /// </summary>
        private static DllIAtomicImporter _dllImporter = new DllIAtomicImporter();
        #endregion
    }
}
