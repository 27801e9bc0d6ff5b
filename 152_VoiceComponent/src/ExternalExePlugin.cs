/*
 * Loads a native library called ProcessPlugin from the app's Plugins folder through DllManager and
 * wraps its exports for starting a process, finding its window, closing it and registering a
 * window callback. Init has to run first. Each wrapper looks up its export through
 * DllManager.CallDllFunc on every call. When that lookup gives null, the wrapper does nothing, or
 * returns 0 for StartProcess. Strings given to CreateProcess get a trailing zero, are encoded in
 * the system code page, then re-encoded to UTF-16 just before the native call. UnInit unloads the
 * library by the same name.
 */
using System;
using UnityEngine;
using System.Runtime.InteropServices;
using System.IO;
using System.Text;
using UnityEngine.UI;

namespace VoiceComponent
{
    public class ExternalExePlugin
    {
        /// <summary>
        /// Shape of the native StartProcess export: three zero-terminated UTF-16 byte buffers in,
        /// and a UInt32 out that CreateProcess returns unchanged.
        /// </summary>
        public delegate UInt32 StartProcessDelegate(byte[] path,byte[] name,byte[] args);

        /// <summary>
        /// Native code calls this back with a window handle, and StdCall sets the convention it
        /// uses. A delegate handed to native code can be garbage-collected unless managed code
        /// still holds a reference to it.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate void OnGetHwndDelegate(IntPtr hwnd);
        public delegate void GetHwndByProcessIDDelegate(UInt32 processID,OnGetHwndDelegate callback);

        public delegate void CloseProcessDelegate(UInt32 handle,IntPtr hwnd);

        public delegate void RegisterWndDelegate(OnGetHwndDelegate callback);
        
        public static StartProcessDelegate StartProcessFunc;

        public static void Init()
        {
            string pluginPath = string.Empty;
            // The trailing slash keeps the result a folder path ending in a separator when it is
            // handed to DllManager.
            pluginPath = Path.Combine(Application.dataPath, "Plugins/");
            DllManager.LoadDll(pluginPath, "ProcessPlugin");

            // Exposes the private StartProcess as a public delegate, so other code can reach it
            // without the string encoding CreateProcess does.
            StartProcessFunc = new StartProcessDelegate(StartProcess);
        }

        public static void UnInit()
        {
            DllManager.UnLoadDll("ProcessPlugin");
        }

        /// <summary>
        /// Returns 0 when the StartProcess export cannot be found. With the default empty args, the
        /// buffer is just the one zero byte, which becomes two zero bytes after conversion.
        /// </summary>
        public static UInt32 CreateProcess(string path, string name, string args="")
        {
            UInt32 handle = 0;
            // Encoding.Default is the system code page, so characters outside it are lost before
            // the UTF-16 conversion in StartProcess. The native side takes no lengths: each string
            // ends with a zero.
            byte[] bPath = Encoding.Default.GetBytes(path + "\0");
            byte[] bName = Encoding.Default.GetBytes(name + "\0");
            byte[] bArgs = Encoding.Default.GetBytes(args + "\0");

            handle = StartProcess(bPath, bName, bArgs);

            return handle;
        }


      

        static UInt32 StartProcess(byte[] path, byte[] name, byte[] args)
        {
            UInt32 handle = 0;

            // The export is looked up fresh on every call, so a call made after UnInit yields null
            // and skips the native call.
            StartProcessDelegate func = (StartProcessDelegate)DllManager.CallDllFunc("ProcessPlugin","StartProcess", typeof(StartProcessDelegate));
            if (func != null)
            {
                // Strings arrive in the system ANSI code page and are re-encoded to UTF-16, which
                // the native side receives as raw bytes, ending with the zero CreateProcess added.
                path = Encoding.Convert(Encoding.Default,Encoding.Unicode,path);
                name = Encoding.Convert(Encoding.Default,Encoding.Unicode,name);
                args = Encoding.Convert(Encoding.Default,Encoding.Unicode,args);

                handle = func(path, name, args);
            }

            return handle;
        }

        public static void GetHwndByProcessID(UInt32 processID,OnGetHwndDelegate callback)
        {
            // The window handle comes back through the callback, not as a return value.
            GetHwndByProcessIDDelegate func = (GetHwndByProcessIDDelegate)DllManager.CallDllFunc("ProcessPlugin","GetHwndByProcessID", typeof(GetHwndByProcessIDDelegate));
            if (func != null)
            {
                func(processID,callback);
            }
        }


        public static void CloseProcess(UInt32 pHandle,IntPtr hwnd)
        {
            // The native side receives both the value returned by CreateProcess and a window
            // handle.
            CloseProcessDelegate func = (CloseProcessDelegate)DllManager.CallDllFunc("ProcessPlugin","CloseProcess", typeof(CloseProcessDelegate));
            if (func != null)
            {
                func(pHandle,hwnd);
            }
        }

        public static void RegisterHwnd(OnGetHwndDelegate callback)
        {
             // The export name RegisterHWNDCallback differs from this method's name, and the
             // lookup must use the export's name.
             RegisterWndDelegate func = (RegisterWndDelegate)DllManager.CallDllFunc("ProcessPlugin","RegisterHWNDCallback", typeof(RegisterWndDelegate));
            if (func != null)
            {
                func(callback);
            }
        }
    }
}
