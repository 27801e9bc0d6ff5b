/*
 * Declares the managed shapes for calls into a native browser plugin and for its calls back into
 * managed code. Delegate types pass strings as UTF-16 wide strings, and most of them take an int
 * view ID first. The file also holds a Win32 COPYDATASTRUCT layout and a small descriptor of a
 * texture's data pointer and size.
 */
using System;
using System.Runtime.InteropServices;
using BriteRix;
namespace CEF
{
    /// <summary>
    /// The explicit StdCall convention makes a function pointer made from this delegate callable by
    /// native code that uses that convention, with the window-procedure argument order of message,
    /// wParam and lParam.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate void WindowMessageProcCallback(uint message, IntPtr wParam, IntPtr lParam);
    /// <summary>
    /// Sequential layout keeps the fields in declaration order, so the struct matches Win32
    /// COPYDATASTRUCT as carried by WM_COPYDATA. IntPtr gives the pointer fields the right width in
    /// 32-bit and 64-bit processes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct COPYDATASTRUCT
    {
        public IntPtr dwData;
        public int cData;
        public IntPtr lpData;
    }

    internal delegate bool QuariVikInitDelegate();
    internal delegate bool QuariVikLoadUrlDelegate(IntPtr hModule, [MarshalAs(UnmanagedType.LPWStr)]String json);
    internal delegate void QuariVikStartClientDelegate(bool bStart);
    /// <summary>
    /// Plain bool parameters and returns marshal by default as the 4-byte Win32 BOOL, so the native
    /// side must use that width.
    /// </summary>
    internal delegate bool QuariVik_Init_Delegate(IntPtr hWnd, bool widthNativeWindowProc, bool withConsole);
    internal delegate void QuariVik_SetWindowProc_Delegate(WindowMessageProcCallback pCallback);
    internal delegate bool QuariVikSizeRenderChangeDelegate(int viewId, [MarshalAs(UnmanagedType.LPWStr)]String json);
    internal delegate void QuariVikCommandLineDelegate([MarshalAs(UnmanagedType.LPWStr)]String commandline);
    internal delegate void QuariVikRenderWndProc(int viewId, uint message, IntPtr wParam, IntPtr lParam);
    internal delegate bool QuariVikClearAllCookie(int viewId);
    internal delegate bool QuariVikClearCookie(int viewId,
        [MarshalAs(UnmanagedType.LPWStr)] string url,
        [MarshalAs(UnmanagedType.LPWStr)] string cookieName);
    internal delegate bool QuariVikZoomDelegate(int viewId, int percentage);
    internal delegate bool QuariVikCloseByWndDelegate(int viewId);
    internal delegate bool QuariVikChangeRenderUrlDelegate(int viewId,
        [MarshalAs(UnmanagedType.LPWStr)] string url);

    internal delegate void QuariVik_Release_Delegate();

    internal delegate bool QuariVikUnInitDelegate();
    internal delegate void QuariVik_PostChar_Delegate(IntPtr hWnd, Int32 wParam);

    internal delegate void QuariVikGetSource(int viewId);
    internal delegate void QuariVikGetText(int viewId);

    internal delegate bool QuariVikGoBackFun(int viewId);

    internal delegate bool QuariVikGoForwardFun(int viewId);
    internal delegate void QuariVikThumbnailSaveDelegate(
        [MarshalAs(UnmanagedType.LPWStr)] string url, [MarshalAs(UnmanagedType.LPWStr)] string path);
    internal delegate void QuariVikSetPPTMainHwnd(IntPtr hWnd);
    internal delegate bool QuariVikExecuteJS(int viewId, [MarshalAs(UnmanagedType.LPWStr)] string jsCode);
    internal delegate bool QuariVikExecuteJSLoaded(int viewId, [MarshalAs(UnmanagedType.LPWStr)] string jsCode);
    internal struct TextureInterop
    {
        public IntPtr data;
        public int width;
        public int height;
    }
    /// <summary>
    /// The ref parameters let the native side write back the width, the height and the data
    /// pointer. The caller supplies their starting values.
    /// </summary>
    internal delegate bool QuariVikGetOsrDataDelegate(int viewId,
        ref int width, ref int height, ref IntPtr data);
}
