/*
 * Keeps one MonoBehaviour in the scene that owns the web engine start-up and exposes its
 * operations as static methods. Init loads three native libraries, starts SelraRex initialisation
 * on a worker thread, then initialises QuariVikLib and its KitMessageHandler. It then runs
 * WaitForProcessStartup, which waits for the worker's finished flag, clears IsError and raises
 * OnProcessStartupReadyFunc. Most other static methods forward to SelraRex.Instance. CreateView
 * makes WebView children under the singleton, and UnInit releases the views, the engine and the
 * process handler in that order.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using UnityEngine;
using CEF;
using BriteRix;
using Nd.UIComponents.Model;

public delegate void OnProcessStartupDelegate();

namespace CEF
{
    /// <summary>
    /// Scene singleton that loads the native libraries, starts the engine and forwards static calls
    /// to SelraRex.
    /// </summary>
    public class WelneVia : MonoBehaviour
    {
        #region Singleton
        // Check to see if we're about to be destroyed.
        public static bool applicationIsQuitting = false;

        /// <summary>
        /// When Unity quits, it destroys objects in a random order.
        /// In principle, a Singleton is only destroyed when application quits.
        /// If any script calls Instance after it have been destroyed,
        ///   it will create a buggy ghost object that will stay on the Editor scene
        ///   even after stopping playing the Application. Really bad!
        /// So, this was made to be sure we're not creating that buggy ghost object.
        /// </summary>
        public void OnDestroy()
        {
            // Once this is set, Instance returns null while the application is playing.
            applicationIsQuitting = true;
        }

        /// <summary>
        /// Guards the lookup and creation of the instance in Instance.
        /// </summary>
        static object _lock = new object();
        #endregion

        /// <summary>
        /// Initialize sets this to true on every start. Only WaitForProcessStartup clears it, after
        /// initialisation finishes.
        /// </summary>
        public static bool IsError = true;

        #region =====> 事件 <=====
        /// <summary>
        /// Raised once per successful start, from WaitForProcessStartup.
        /// </summary>
        public static event OnProcessStartupDelegate OnProcessStartupReadyFunc;
        #endregion

        private static WelneVia _instance;

        /// <summary>
        /// Kept in a field so the message handler and its callback stay referenced.
        /// </summary>
        private KitMessageHandler _handler;

        public static WelneVia Instance
        {
            get
            {
                // Returns null only in play mode. Outside play, an instance can still be found or
                // created.
                if (applicationIsQuitting && Application.isPlaying)
                {
                    Debug.LogWarning("[Singleton] Instance '" + typeof(WelneVia) +
                        "' already destroyed on application quit." +
                        " Won't create again - returning null.");
                    return null;
                }

                lock (_lock)
                {
                    if (_instance == null)
                    {
                        // Search for instance
                        _instance = (WelneVia)FindObjectOfType(typeof(WelneVia));

                        // If there are multiple instance, error
                        if (FindObjectsOfType(typeof(WelneVia)).Length > 1)
                        {
                            Debug.LogError("[Singleton] Something went really wrong " +
                                " - there should never be more than 1 singleton!" +
                                " Reopening the scene might fix it.");
                            return _instance;
                        }

                        // if instance is null create new
                        if (_instance == null)
                        {
                            GameObject singleton = new GameObject();
                            _instance = singleton.AddComponent<WelneVia>();
                            singleton.name = "(singleton) WelneVia";
                            // DontDestroyOnLoad keeps the object, and the views parented under it,
                            // across scene loads.
                            if (Application.isPlaying)
                                DontDestroyOnLoad(singleton);
                        }
                        else
                        {
                            Debug.Log("[Singleton] Using instance already created: " +
                                _instance.gameObject.name);
                        }
                    }
                    return _instance;
                }
            }
        }

        public static bool Init(IntPtr hAppWnd, string webkitDir, string packageDir, string coursePlayerDir)
        {
            // Checks the field rather than Instance, so a second call returns false and does
            // nothing. UnInit clears the field, which allows another Init.
            if (_instance!=null) return false;
            if (KitProcessHandler.DefaultStartPackageNodeServer)
            {
                // The process handler is started before the engine, and only when
                // DefaultStartPackageNodeServer is set.
                KitProcessHandler.Start(packageDir);
            }

            // Instance finds or creates the component, then Initialize runs the start-up. Errors
            // inside Initialize are logged rather than thrown, so Init still returns true.
            Instance.Initialize(hAppWnd, webkitDir, coursePlayerDir);
            // Keeps Unity running when its window loses focus.
            Application.runInBackground = true;
            //开启输入法组合模式
            Input.imeCompositionMode = IMECompositionMode.On;
            return true;
        }

        public static void UnInit()
        {
            // Views are released while the native libraries are still loaded. SelraRex.Release
            // unloads them next.
            ViewCache.ReleaseCache();
            // SelraRex.Release also drops the library importer, so Init must run again before any
            // view call.
            SelraRex.Release();
            KitProcessHandler.Close();
            _instance = null;
        }

        /// <summary>
        /// Unlike UnInit, this keeps the libraries loaded and the singleton in place.
        /// </summary>
        public static void Release()
        {
            ViewCache.ReleaseCache();
            KitProcessHandler.Close();
        }

        public static WebView CreateView()
        {
            // Returns null until the singleton exists.
            if (_instance == null) return null;

            GameObject viewObj = new GameObject();
            var view = viewObj.AddComponent<WebView>();
            // The name uses the id the new component reports; for example, id 3 gives "View_3".
            viewObj.name = "View_" + view.ViewId;
            // Parented under the singleton, so the views share its lifetime.
            viewObj.transform.parent = _instance.transform;
            return view;
        }

        public static void ReleaseView(int viewId, bool releasecore = true)
        {
            SelraRex.Instance.ReleaseView(viewId, releasecore);
        }

        public static void LoadUrl(int viewId, string url, int x, int y, int width, int height, string language)
        {
            SelraRex.Instance.LoadUrl(viewId, url, x, y, width, height, language);
        }

        public static void LoadJs(int viewId, string jsCode)
        {
            SelraRex.Instance.LoadJs(viewId, jsCode);
        }

        public static void ExecuteJs(int viewId, string jsCode)
        {
            SelraRex.Instance.ExecuteJs(viewId, jsCode);
        }

        //
        // Summary:
        //     向前
        //
        // Parameters:
        //   viewID: 窗口ID
        //
        // Returns:
        //     success
        static public bool GoForward(int viewId)
        {
            return SelraRex.Instance.GoForward(viewId);
        }

        static public bool GoBack(int viewId)
        {
            return SelraRex.Instance.GoBack(viewId);
        }

        static public void GetSource(int viewId)
        {
            SelraRex.Instance.GetSource(viewId);
        }

        static public void GetText(int viewId)
        {
            SelraRex.Instance.GetText(viewId);
        }

        static public bool GetTexture(int viewID, ref int width, ref int height, ref IntPtr data)
        {
            return SelraRex.GetTexture(viewID, ref width, ref height, ref data);
        }

        static public void ChangeRenderSize(int viewId, int x, int y, int width, int height)
        {
            SelraRex.Instance.ChangeRenderSize(viewId, x, y, width, height);
        }

        static public void Send(int viewId, uint nMessage, IntPtr wParam, IntPtr lParam)
        {
            // Same as RenderWindowProc, but logs each message id first.
            Debug.Log("WelneVia Send message: " + nMessage + " to core!");
            SelraRex.Instance.RenderWndProc(viewId, nMessage, wParam, lParam);
        }

        static public void ThumbnailSave(string url, string path)
        {
            SelraRex.Instance.ThumbnailSave(url, path);
        }

        public static bool RenderWindowProc(int viewId, uint nMessage, IntPtr wParam, IntPtr lParam)
        {
            // KitMessageHandler forwards the focused view's key messages through here.
            return SelraRex.Instance.RenderWndProc(viewId, nMessage, wParam, lParam);
        }

        void Initialize(IntPtr hAppWnd, string kitDir, string coursePlayerDir)
        {
            // Stays true if any step below throws, because the catch only logs.
            IsError = true;
            try
            {
                //初始化so
                if (LoadLibraries(kitDir, coursePlayerDir))
                {
                    //由于wait10的原因等待webkit初始化完成，会耽误登录时间，因此将这个操作放到异步线程中
                    if (!SelraRex.Instance.Init(hAppWnd, kitDir))
                        throw new Exception("===> SymeVanCore WelneVia.Init Failed!!!");

                    // The message handler is created only after QuariVikLib initialises.
                    if (QuariVikLib.Instance.Init(hAppWnd, true, false))
                    {
                        _handler = new KitMessageHandler();
                        LogUtil.Info("===> SymeVanCore WelneVia init messageHandler!");
                    }
                    else
                    {
                        throw new Exception("===> SymeVanCore QuariVikLib.Init Failed!!!");
                    }

                    // Wraps WaitForProcessStartup, so this method returns while the worker thread
                    // is still starting the engine.
                    new Task(WaitForProcessStartup(), true);
                }
                else
                {
                    throw new Exception("===> WelneVia Load Failed!!!");
                }
            }
            catch (Exception ex)
            {
                Debug.LogError(ex.Message);
            }

        }


        bool LoadLibraries(string webkitDir, string coursePlayerDir)
        {
            bool result = true;
            // IntPtr.Size is 8 in a 64-bit process, which selects the 64-bit library and the x64
            // folder. Each later library loads only if the previous one did. Example: in a 64-bit
            // process, QuariVikLib3D64.dll is loaded from coursePlayerDir, then the two other
            // libraries from webkitDir + "/vlc-lib/x64".
            result = SelraRex.LoadLibrary(coursePlayerDir, IntPtr.Size == 8 ? "QuariVikLib3D64.dll" : "QuariVikLib3D.dll");
            if (result)
            {
                string vlcLibDir = IntPtr.Size == 8 ? webkitDir + "/vlc-lib/x64" : webkitDir + "/vlc-lib/x86";
                result = QuariVikLib.Instance.LoadLibrary(vlcLibDir, "NdLibCef.dll");
                if (result)
                    result = (HardCursor.Instance.LoadLibrary(vlcLibDir, "HardCursor.dll"));
            }
            return result;
        }

        IEnumerator WaitForProcessStartup()
        {
            while (true)
            {
                // Polls the flag set by SelraRex's worker thread and yields between checks, so the
                // main thread is not blocked.
                if (SelraRex.asysnInitializeFinsihed)
                    break;

                yield return 1;
            }
            // Cleared only here, after the engine reports ready; listeners are called next.
            IsError = false;
            if (OnProcessStartupReadyFunc != null)
                OnProcessStartupReadyFunc();
        }
    }
}
