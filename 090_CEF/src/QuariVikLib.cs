/*
 * Wraps a native library loaded at runtime. LoadLibrary must succeed before Init, and Init must
 * have run before SetWindowProc and PostChar reach native code. Each native function is looked up
 * by name through the importer on every call and skipped when absent. Three flags shared by all
 * members track load, attempted init and init result. Teardown depends on the Unity platform: the
 * editor only releases the native side and keeps the library loaded, while the player also unloads
 * it unless IsQuitting is set.
 */
using System;

namespace CEF
{
    public class QuariVikLib
    {
        private static QuariVikLib _instance;
        /// <summary>
        /// Created on first access and reused on every later access.
        /// </summary>
        public static QuariVikLib Instance => _instance ?? (_instance = new QuariVikLib());

        public bool IsQuitting { get; set; } = false;

        //dllimport calls
        private readonly DllIAtomicImporter _importer = new DllIAtomicImporter();

        private bool _bLoaded = false;
        private bool _bInitialize = false;
        private bool _bInitSucceeded = false;
        public bool LoadLibrary(string dllDir, string dllName)
        {
            if (!_bLoaded)
            {
                // A failed load leaves _bLoaded false, so the next call tries again; after a
                // success, later calls return true without loading.
                _bLoaded = _importer.LoadLibrary(dllDir, dllName);
            }

            return _bLoaded;
        }


        public bool Init(IntPtr hWnd, bool independentWndProc, bool withConsole)
        {
            // After the first attempt this carries the stored result, so a repeat call returns
            // true only if the native init succeeded.
            var ret = _bLoaded && _bInitialize && _bInitSucceeded;

            if (_bLoaded && !_bInitialize)
            {
                // The flag is set before the native call, so a failed or missing QuariVik_Init is not
                // retried; later calls return false without reaching native code.
                _bInitialize = true;
                var func = GetLibraryDelegate<QuariVik_Init_Delegate>("QuariVik_Init");
                if (func != null)
                    ret = func(hWnd, independentWndProc, withConsole);
                _bInitSucceeded = ret;
            }

            LogUtil.Info("QuariVik_Init_Delegate succ: " + ret);

            return ret;
        }
        public void SetWindowProc(WindowMessageProcCallback pCallback)
        {
            var ret = false;

            // Checks that init was attempted, not that it succeeded.
            if (_bLoaded && _bInitialize)
            {
                var func = GetLibraryDelegate<QuariVik_SetWindowProc_Delegate>("QuariVik_SetWindowProc");
                if (func != null)
                {
                    func(pCallback);
                    ret = true;
                }
            }
            LogUtil.Info("QuariVik_SetWindowProc_Delegate succ: " + ret);
        }

        public void PostChar(IntPtr hWnd, int wParam)
        {
            if (_bLoaded && _bInitialize)
            {
                var func = GetLibraryDelegate<QuariVik_PostChar_Delegate>("QuariVik_PostChar");
                func?.Invoke(hWnd, wParam);
            }
        }

        public void ReleaseInUnityEditor()
        {
            if (UnityEngine.Application.platform != UnityEngine.RuntimePlatform.WindowsEditor) return;
            Release();
        }

        public void ReleaseInPlayer()
        {
            if (UnityEngine.Application.platform != UnityEngine.RuntimePlatform.WindowsPlayer) return;
            Release();

            // When IsQuitting is true the library stays loaded and _bLoaded stays true.
            if (_bLoaded && !IsQuitting)
            {
                _importer?.Release();
                _bLoaded = false;
            }
        }

        private void Release()
        {
            if (_bInitialize)
            {
                // Cleared first so a second call skips the native release, and Init can run again
                // afterwards.
                _bInitialize = false;
                var func = GetLibraryDelegate<QuariVik_Release_Delegate>("QuariVik_Release");
                func?.Invoke();
            }
        }

        private T GetLibraryDelegate<T>(string functionName)
        {
            // Gives default(T), which is null for delegate types, when there is no importer.
            return _importer != null ? _importer.GetDelegatePtr<T>(functionName) : default(T);
        }
        
    }
}
