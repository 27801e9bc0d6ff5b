/*
 * Structs whose sequential layout mirrors Win32 structures, so they can be passed to or read from
 * native window, hook and raw-input calls. The marshaller maps fields by their declared order, so
 * reordering fields changes what the native side sees.
 */
using System;
using System.Runtime.InteropServices;

namespace PlayerShellPlugin.Win32DllImport
{
    #region 结构体
    /// <summary>
    /// Field order follows Win32 CWPSTRUCT: lParam first, then wParam, message and hwnd.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct CWPSTRUCT
    {
        public IntPtr lparam;

        public IntPtr wparam;

        public uint message;

        public IntPtr hwnd;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct COPYDATASTRUCT
    {
        public IntPtr DwData;
        public ulong CbData;
        public IntPtr LpData;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct MOUSEHOOKSTRUCT
    {
        public POINT pt;
        public IntPtr hWnd;
        public int wHitTestCode;
        public int dwExtraInfo;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct POINT
    {
        public int x;
        public int y;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct TAGRAWINPUTDEVICE
    {
        public short usUsagePage;
        public short usUsage;
        public int dwFlags;
        public IntPtr hwndTarget;
    }

    /// <summary>
    /// Holds an origin plus a width and height, not the two corners that a Win32 RECT holds.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct WindowWorkRecT
    {
        public int x;
        public int y;
        public int Width;
        public int Height;
    }
    #endregion

    
}
