// Missing classes of 090's embedded browser, written from their uses. The browser proper is native (QuariVikLib3D, NdLibCef,
// HardCursor DLLs, Windows only): DllIAtomicImporter loads such a library through kernel32 and hands out its functions
// (on Mono, 090_CEF.dll.config maps kernel32 to the kit's stand-in stubs/CefKit, which knows the kit's DLLs by name); where
// a library does not load, the browser stays uninitialised and the callers skip their native calls.
// Event.System routes the kit's messages by id, KitProcessHandler keeps the kit's "package node" helper service (a
// process the kit starts; none ships here), HardCursor sets the system cursor through its DLL.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using UnityEngine;

namespace CEF
{
    /// <summary>Loads a native library from a folder and returns its exported functions as delegates.</summary>
    public class DllIAtomicImporter
    {
        [DllImport("kernel32", SetLastError = true, CharSet = CharSet.Unicode)] private static extern IntPtr LoadLibraryW(string path);
        [DllImport("kernel32", SetLastError = true)] private static extern IntPtr GetProcAddress(IntPtr module, string name);
        [DllImport("kernel32", SetLastError = true)] private static extern bool FreeLibrary(IntPtr module);

        private IntPtr _module = IntPtr.Zero;

        public bool LoadLibrary(string dllDir, string dllName)
        {
            string path = Path.Combine(dllDir ?? "", dllName);
            if (Application.platform != RuntimePlatform.WindowsPlayer && Application.platform != RuntimePlatform.WindowsEditor)
            {
                LogUtil.Info("native library not loaded (not Windows): " + path);
                return false;
            }
            _module = LoadLibraryW(path);
            return _module != IntPtr.Zero;
        }

        public T GetDelegatePtr<T>(string functionName)
        {
            if (_module == IntPtr.Zero) return default(T);
            IntPtr address = GetProcAddress(_module, functionName);
            if (address == IntPtr.Zero) return default(T);
            return (T)(object)Marshal.GetDelegateForFunctionPointer(address, typeof(T));
        }

        public void Release()
        {
            if (_module != IntPtr.Zero) FreeLibrary(_module);
            _module = IntPtr.Zero;
        }
    }

    /// <summary>The kit's log: lines written only while active (WebPluginMgr.logActive).</summary>
    public static class LogUtil
    {
        public static bool active;

        public static void Info(string text) { if (active) Debug.Log("[CEF] " + text); }
    }

    /// <summary>Ids of the browser views, from 1.</summary>
    public static class IDGenerator
    {
        private static int _last;

        public static int Get() { return ++_last; }

        public static void Reset() { _last = 0; }
    }

    /// <summary>The kit's messages by id: listeners with the message text, or with the id and the text.</summary>
    public class Event
    {
        private static Event _system = new Event();
        public static Event System { get { return _system; } }

        private readonly Dictionary<int, List<Delegate>> _listeners = new Dictionary<int, List<Delegate>>();

        /// <summary>Drops every listener.</summary>
        public static void UnRegister() { _system = new Event(); }

        public bool HasRegistered(int message, Delegate func)
        {
            List<Delegate> list;
            return _listeners.TryGetValue(message, out list) && list.Contains(func);
        }

        public void AddListener<T>(int message, Action<T> func) { Add(message, func); }
        public void AddListener<T1, T2>(int message, Action<T1, T2> func) { Add(message, func); }
        public void RemoveListener<T>(int message, Action<T> func) { Remove(message, func); }
        public void RemoveListener<T1, T2>(int message, Action<T1, T2> func) { Remove(message, func); }

        public void Dispatch(int message, string text)
        {
            foreach (var d in Listeners(message)) { var a = d as Action<string>; if (a != null) a(text); }
        }

        public void Dispatch(int message, int id, string text)
        {
            foreach (var d in Listeners(message)) { var a = d as Action<int, string>; if (a != null) a(id, text); }
        }

        private void Add(int message, Delegate func)
        {
            List<Delegate> list;
            if (!_listeners.TryGetValue(message, out list)) _listeners[message] = list = new List<Delegate>();
            list.Add(func);
        }

        private void Remove(int message, Delegate func)
        {
            List<Delegate> list;
            if (_listeners.TryGetValue(message, out list)) list.Remove(func);
        }

        private List<Delegate> Listeners(int message)
        {
            List<Delegate> list;
            return _listeners.TryGetValue(message, out list) ? new List<Delegate>(list) : new List<Delegate>();
        }
    }

    /// <summary>084's coroutine task under the name the kit uses.</summary>
    public class Task : NAssetsDatabase.Common.Task
    {
        public Task(IEnumerator routine, bool autoStart = true) : base(routine, autoStart) { }
    }
}

namespace CEF
{
    /// <summary>What a browser view reports to its listeners: the view's object, whether it went well, what happened, and its data.</summary>
    public class UrlResponse
    {
        public GameObject gameObject;
        public bool result;
        public ResponseAct action;
        public object data;

        public UrlResponse(GameObject gameObject, bool result, ResponseAct action, object data)
        {
            this.gameObject = gameObject;
            this.result = result;
            this.action = action;
            this.data = data;
        }
    }
}

namespace Nd.UIComponents.Model
{
    /// <summary>Marks the namespace three of 090's files import; nothing in them calls into it.</summary>
    public static class NamespaceMarker { }
}

namespace CEF
{
    /// <summary>The kit's notices by id (the message numbers the native kit sends back).</summary>
    public enum RESP_MSG
    {
        OsrHwnd = 1026,
        FlashLoaded = 30010,
        OpenNewTransferHtmlComplete,
        OpenH5GCComplete,
        OpenWordCardComplete,
        OpenWordCardComplete2,
    }

    /// <summary>System cursor ids (Windows' IDC_ values).</summary>
    public enum HCursor { IDC_ARROW = 32512, IDC_IBEAM = 32513, IDC_WAIT = 32514, IDC_CROSS = 32515, IDC_HAND = 32649 }

    // The kit's JSON requests and answers (JsonUtility), fields as 090 reads and writes them.
    [Serializable] public class ReqJsonUrl { public int id; public string url; public int x, y, width, height; public bool show, osr, render; public string lang; }
    [Serializable] public class ReqJsonRenderSize { public int x, y, width, height; }
    [Serializable] public class RespJsonViewid { public int id; }
    [Serializable] public class RespMsghWnd { public int id; public long eventData; }
    [Serializable] public class UrlPopupInfo { public int id; public string eventData; }
    [Serializable] public class RespLoadingState { public int id; public string eventData; public bool canGoBack; }
    [Serializable] public class RespMsgCursor { public int id; public CursorData eventData; [Serializable] public class CursorData { public int CursorType; } }

    /// <summary>
    /// The kit's "package node" helper service: a process started from the package folder's node script, kept alive and
    /// closed with the kit. No such package ships here, so it starts nothing while the folder holds none.
    /// </summary>
    public static class KitProcessHandler
    {
        public static bool DefaultStartPackageNodeServer = true;
        public static bool external_dependency_node;
        private static global::System.Diagnostics.Process _node;

        public static void Start(string packageDir)
        {
            if (external_dependency_node || _node != null && !_node.HasExited) return;
            string script = Path.Combine(packageDir ?? "", "server.js");
            if (!File.Exists(script)) { LogUtil.Info("no package node at " + script); return; }
            try { _node = global::System.Diagnostics.Process.Start("node", "\"" + script + "\""); }
            catch (Exception e) { LogUtil.Info("package node not started: " + e.Message); }
        }

        public static void CheckNodeKeepLive(string packageDir)
        {
            if (_node != null && _node.HasExited) _node = null;
            if (_node == null) Start(packageDir);
        }

        public static void Close() { ForceCloseNode(); }

        public static void ForceCloseNode()
        {
            try { if (_node != null && !_node.HasExited) _node.Kill(); } catch (Exception) { }
            _node = null;
        }
    }

    /// <summary>Sets the system cursor through the HardCursor DLL (nothing while it is not loaded).</summary>
    public class HardCursor : DllIAtomicImporter
    {
        private delegate void SetCursorDelegate(int id);
        public static readonly HardCursor Instance = new HardCursor();

        public static int ConvertCursorID(int cefCursorType)
        {
            switch (cefCursorType)
            {
                case (int)BriteRix.CeHCursor.CT_CROSS: return (int)HCursor.IDC_CROSS;
                case (int)BriteRix.CeHCursor.CT_HAND: return (int)HCursor.IDC_HAND;
                case (int)BriteRix.CeHCursor.CT_IBEAM: return (int)HCursor.IDC_IBEAM;
                case (int)BriteRix.CeHCursor.CT_WAIT: return (int)HCursor.IDC_WAIT;
                default: return (int)HCursor.IDC_ARROW;
            }
        }

        public static void SetCursor(int id)
        {
            var set = Instance.GetDelegatePtr<SetCursorDelegate>("SetCursor");
            if (set != null) set(id);
        }
    }

    /// <summary>Lets a raw image take pointer hits only where its texture is not transparent.</summary>
    public class RawImageRaycastFilter : MonoBehaviour
    {
        public float alphaThreshold = 0.1f;

        public bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera)
        {
            var image = GetComponent<UnityEngine.UI.RawImage>();
            var texture = image != null ? image.texture as Texture2D : null;
            var rect = transform as RectTransform;
            Vector2 local;
            if (texture == null || rect == null) return true;
            if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(rect, screenPoint, eventCamera, out local)) return false;
            float u = (local.x - rect.rect.x) / rect.rect.width, v = (local.y - rect.rect.y) / rect.rect.height;
            return texture.GetPixelBilinear(u, v).a >= alphaThreshold;
        }
    }
}
