/*
 * P/Invoke declarations for user32, kernel32, comdlg32, winmm and psapi, plus helpers built on
 * them. The helpers find the player's window in three ways: by window class and title, by
 * enumerating this process's top-level windows, or through FindWindow. Other helpers compute the
 * desktop work area, pick the 32- or 64-bit SetWindowLong entry point, detect a touch digitizer,
 * trim the working set and end the process. Constants for these calls come from the inherited
 * Win32Fields.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;
using System.Diagnostics;

namespace PlayerShellPlugin.Win32DllImport
{
    /// <summary>
    /// 调取DLL
    /// </summary>
    public class WindowDll : Win32Fields
    {

        #region 对话框
        /// <summary>
        /// Returns false both when the user cancels the dialog and when the call fails.
        /// </summary>
        [DllImport("Comdlg32.dll", SetLastError = true, ThrowOnUnmappableChar = true, CharSet = CharSet.Auto)]
        public static extern bool GetOpenFileName([In, Out] OpenFileName ofn);
        #endregion

        #region SKIN 和 鼠标事件回调

        /// <summary>
        /// Signature for hook callbacks. Native code keeps only a pointer to the delegate given to
        /// SetWindowsHookEx, so the caller must keep that delegate referenced while the hook is
        /// installed.
        /// </summary>
        public delegate int HookProc(int nCode, IntPtr wParam, IntPtr lParam);

        #endregion

        [DllImport("user32.dll", EntryPoint = "FindWindow")]
        public static extern IntPtr FindWindow(string className, string windowName);

        [DllImport("user32.dll")]
        public static extern IntPtr FindWindowEx(IntPtr hwndparent, IntPtr huwndChildAfter, string lpszClass, string lpszWindow);
        #region SetWindowLong
        /// <summary>
        /// This private pair backs SetWindowLong below: a 32-bit user32 exports only
        /// SetWindowLongW, while a 64-bit process needs the pointer-sized SetWindowLongPtrW.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SetWindowLongW")]
        private static extern int SetWindowLong32(IntPtr hWnd, int nIndex, int dwNewLong);

        [DllImport("user32.dll", EntryPoint = "SetWindowLongPtrW")]
        private static extern IntPtr SetWindowLongPtr64(IntPtr hWnd, int nIndex, long dwNewLong);

        [DllImport("user32.dll", EntryPoint = "GetWindowLong")]
        public static extern long GetWindowLong(IntPtr hWnd, int nIndex);


        [DllImport("user32.dll")]
        public static extern bool SetWindowPos(IntPtr hWnd, int hWndInsertAfter, int X, int Y, int cx, int cy, uint uFlags);


        [DllImport("user32.dll")]
        public static extern IntPtr GetActiveWindow();
        #endregion

        [DllImport("user32.dll")]
        public static extern bool ReleaseCapture();

        [DllImport("user32.dll")]
        public static extern IntPtr GetCapture();

        [DllImport("user32.dll")]
        public static extern bool SendMessage(IntPtr hwnd, int wMsg, int wParam, int lParam);

        [DllImport("user32.dll")]
        public static extern bool RegisterRawInputDevices(IntPtr hwnd,ref TAGRAWINPUTDEVICE pRawInputDevices,uint uiNumDevices,uint cbSize);

        /// <summary>
        /// The IntPtr overload carries pointer-sized arguments, such as a data pointer for
        /// WM_COPYDATA.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern bool SendMessage(IntPtr hwnd, int msg, System.IntPtr wParam, System.IntPtr lParam);

        [DllImport("user32.dll")]
        public static extern bool ShowWindow(IntPtr hwnd, int nCmdShow);


        #region FindHwnd
        /// <summary>
        /// 枚举窗口回调函数
        /// </summary>
        /// <param name="hwnd">目前枚举的窗口句柄</param>
        /// <param name="lParam">EnumWindows函数的第二个参数</param>
        /// <returns>True表示继续枚举,False停止枚举</returns>
        ///
        public delegate bool WNDENUMPROC(IntPtr hwnd, uint lParam);

        /// <summary>
        /// EnumWindows calls the callback for each top-level window until the callback returns
        /// false, and hands lParam through unchanged.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "EnumWindows", SetLastError = true)]
        //lpEnumFunc参数为C#的delegate类型，注意使用StdCall约定
        public static extern bool EnumWindows(WNDENUMPROC lpEnumFunc, uint lParam);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern IntPtr GetParent(IntPtr hWnd);

        [DllImport("user32.dll")]
        public static extern uint GetWindowThreadProcessId(IntPtr hWnd, ref uint lpdwProcessId);

        /// <summary>
        /// Declared as IntPtr; IsWindowTouch casts the result back to int.
        /// </summary>
        [DllImport("User32.dll", EntryPoint = "GetSystemMetrics")]
        public static extern IntPtr GetSystemMetrics(int nIndex);

        #endregion

        #region 错误处理
        [DllImport("kernel32.dll")]
        public static extern void SetLastError(uint dwErrCode);

        [DllImport("kernel32.dll")]
        public static extern uint GetLastError();
        #endregion

        /// <summary>
        /// 为当前线程设置键盘焦点
        /// </summary>
        /// <param name="hWnd"></param>
        /// <returns></returns>
        [DllImport("user32.dll")]
        public static extern IntPtr SetFocus(IntPtr hWnd);

        /// <summary>  
        /// 获取当前进程的输入焦点标识符  
        /// </summary>  
        /// <returns>当前进程的输入焦点标识符</returns> 
        [DllImport("User32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr GetFocus();

        /// <summary>
        /// With SPI_GETWORKAREA the call only fills a rectangle, so using the ANSI entry point does
        /// not matter.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SystemParametersInfoA")]
        private static extern int SystemParametersInfo(int uAction, int uParam, ref WindowWorkRecT pvParam, int fuWinIni);//获取非工作区的函数，指参数

        private const int SPI_GETWORKAREA = 48;//获取非工作区常数

        #region 前后台显示 父亲 扰动
        [DllImport("user32.dll", EntryPoint = "SetParent")]
        public static extern int SetParent(IntPtr hWndChild, IntPtr hWndNewParent);
        #endregion

        #region  刷新

        /// <summary>
        /// 刷新
        /// </summary>
        /// <param name="hWnd"></param>
        /// <param name="rect"></param>
        /// <param name="bErase"></param>
        /// <returns></returns>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern int InvalidateRect(IntPtr hWnd, System.IntPtr rect, int bErase);

        [DllImport("User32.dll", CharSet = CharSet.Auto)]
        public static extern bool MoveWindow(IntPtr hWnd, int x, int y, int width, int height, bool repaint);
        #endregion

        #region 扬声器相关
        /// <summary>
        /// Volume holds the left channel in its low 16 bits and the right channel in its high 16
        /// bits; for example, 0xFFFF0000 means right at full and left silent.
        /// </summary>
        [DllImport("winmm.dll")]
        //设置扬声器音量
        public static extern Int64 waveOutSetVolume(UInt32 deviceID, UInt32 Volume);
        //获取扬声器音量
        [DllImport("winmm.dll")]
        public static extern Int64 waveOutGetVolume(UInt32 deviceID, out UInt32 Volume);
        #endregion

        #region 键盘鼠标监听

        [DllImport("kernel32.dll")]
        public static extern UInt64 GetCurrentThreadId();

        [DllImport("user32.dll", EntryPoint = "SetWindowsHookEx", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        private static extern int SetWindowsHookExNative(int idHook, HookProc lpfn, IntPtr hInstance, uint dwThreadId);

        /// <summary>
        /// Passes the low 32 bits of the UInt64 thread id as the native dwThreadId; 0 there means
        /// every thread on the desktop.
        /// </summary>
        public static int SetWindowsHookEx(int idHook, HookProc lpfn, IntPtr hInstance, UInt64 dwThreadId)
        {
            return SetWindowsHookExNative(idHook, lpfn, hInstance, (uint)dwThreadId);
        }

        [DllImport("user32.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        public static extern bool UnhookWindowsHookEx(int idHook);

        /// <summary>
        /// Hook callbacks forward nCode, wParam and lParam through this call, using the id that
        /// SetWindowsHookEx returned, so later hooks in the chain still see the event.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        public static extern int CallNextHookEx(int idHook, int nCode, IntPtr wParam, IntPtr lParam);
        #endregion

        #region 内存管理

        [DllImport("psapi.dll")]
        public static extern int EmptyWorkingSet(IntPtr hwProc);

        [DllImport("user32.dll")]
        public static extern int GetWindowRect(IntPtr hwProc, out WindowWorkRecT rect);

        [DllImport("user32.dll")]
        public static extern int GetClientRect(IntPtr hwProc, out WindowWorkRecT rect);

        [DllImport("user32.dll")]
        public static extern bool SetForegroundWindow(IntPtr hwProc);

        [DllImport("user32.dll")]
        public static extern IntPtr GetForegroundWindow();
        #endregion


        #region 打开文件夹
        /// <summary>
        /// ofn is a class, so the dialog fills the same object the caller holds.
        /// </summary>
        public static bool GetOpenFileName1([In, Out] OpenFileName ofn)
        {
            return GetOpenFileName(ofn);
        }

        #endregion

        #region GetWin32WorkRect

        /// <summary>
        /// 获取WIN32工作区矩形系统
        /// </summary>
        /// <returns></returns>
        public static WindowWorkRecT GetWin32WorkRect()//win32的工作区矩形系统
        {
            WindowWorkRecT win32WorkRect;
            win32WorkRect = new WindowWorkRecT();
            // SPI_GETWORKAREA fills the rect with the primary desktop area not covered by
            // taskbars, in screen coordinates: its corners, so Width and Height get the right and
            // bottom edges, which are made the size here.
            SystemParametersInfo(SPI_GETWORKAREA, 0, ref win32WorkRect, 0);
            // Example: left 0, top 0, right 1920 and bottom 1040 give Width 1920 and Height 1040;
            // with a 60-pixel taskbar on the left, left 60 and right 1920 give Width 1860.
            win32WorkRect.Width -= win32WorkRect.x;
            win32WorkRect.Height -= win32WorkRect.y;
            return win32WorkRect;

        }

        #endregion

        #region GetProcessHwnd

        /// <summary>
        /// 获取WIN32 窗口控件
        /// </summary>
        /// <param name="parentPtr"></param>
        /// <returns></returns>
        public static IntPtr GetProcessHwnd(IntPtr parentPtr)
        {
            string windowProcName = Application.productName;
            // A zero parent searches top-level windows for class UnityWndClass whose title equals
            // Application.productName.
            var unityWindowHandle = FindWindowEx(IntPtr.Zero, IntPtr.Zero, "UnityWndClass", windowProcName); // 查找Unity运行窗口

            // With a parent handle, only its direct children are searched; IntPtr.Zero comes back
            // when neither search matches.
            if (unityWindowHandle == IntPtr.Zero && parentPtr != IntPtr.Zero)
                unityWindowHandle = FindWindowEx(parentPtr, IntPtr.Zero, "UnityWndClass", windowProcName); // 若未找到，查找Unity运行窗口

            return unityWindowHandle;
        }

        /// <summary>
        /// 通过进程ID 获取
        /// </summary>
        /// <returns></returns>
        public static IntPtr GetProcessHwndByPid()
        {
            // tId is the process id; EnumWindows passes it to the callback as lParam.
            uint tId = (uint)Process.GetCurrentProcess().Id;
            IntPtr ptrWnd = IntPtr.Zero;
                // The match must also be the window FindWindow returns for the product title, so
                // any other top-level window of this process is passed over.
                var findHWND = FindWindow(null, UnityEngine.Application.productName);
                PlayerShellPlugin.Common.Log.PlayerLogger.LogWarning("findHwnd-->"+ findHWND.ToString());
            var ret = EnumWindows(new WNDENUMPROC((hwnd, lParam) =>
             {
                 uint tmpPid = 0;
                 // Child windows keep tmpPid at 0, so they never match a real process id.
                 if (GetParent(hwnd) == IntPtr.Zero)
                 {
                     GetWindowThreadProcessId(hwnd, ref tmpPid);
                 }
                 if (tmpPid == lParam)
                 {
                     if (findHWND == hwnd)
                     {
                         ptrWnd = hwnd;
                         // Clearing the thread's last error before stopping lets the return
                         // expression tell a deliberate stop apart from an API failure.
                         SetLastError(0);
                         return false;
                     }       
                 }
                 return true;
             }), tId);

            // Trace: a match stops the enumeration, so ret is false and the error is 0, which
            // yields ptrWnd; enumerating every window without a match makes ret true and yields
            // IntPtr.Zero, as does an EnumWindows failure with a nonzero error.
            return  !(ret || Marshal.GetLastWin32Error() != 0) ? ptrWnd : IntPtr.Zero;
        }

        /// <summary>
        /// 获取原始ptr
        /// </summary>
        /// <returns></returns>
        public static IntPtr GetProcessHwndPtr()
        {
            // Returns the first top-level window with the product title, from any process.
            return FindWindow(null, UnityEngine.Application.productName);
        }

        public static void KillProcessMySelf()
        {
            var currentProcess = Process.GetCurrentProcess();
            // Process.Kill ends the process at once, so no managed quit code runs after it.
            currentProcess.Kill();
        }
        #endregion

        #region SetWindowLong

        /// <summary>
        /// 设置窗口长整型值
        /// </summary>
        /// <param name="hWnd"></param>
        /// <param name="nIndex"></param>
        /// <param name="dwNewLong"></param>
        /// <returns></returns>
        public static IntPtr SetWindowLong(IntPtr hWnd, int nIndex, long dwNewLong)
        {
            IntPtr value = IntPtr.Zero;
            // IntPtr.Size is 8 in a 64-bit process; in a 32-bit process the long is cut to its low
            // 32 bits, so WS_POPUP 0x80000000 becomes the int -2147483648 with the same bit
            // pattern.
            if (IntPtr.Size == 8)
                value = SetWindowLongPtr64(hWnd, nIndex, dwNewLong);
            else
                value = new IntPtr(SetWindowLong32(hWnd, nIndex, (int)dwNewLong));

            return value;
        }

        #endregion


        #region 内存管理
        /// <summary>
        /// 释放内存
        /// </summary>
        public static void FreeMemory()
        {
            Process p = Process.GetCurrentProcess();
            // EmptyWorkingSet removes as many pages as it can from this process's working set;
            // they are paged back in when next used.
            int ret = WindowDll.EmptyWorkingSet(p.Handle);

        }

        #endregion

        public static bool IsWindowTouch()
        {
            int value = (int)WindowDll.GetSystemMetrics(Win32Fields.SM_DIGITIZER);
            // NID_READY | NID_MULTI_INPUT is 0xC0, and either bit counts as touch: a metric of
            // 0xC1 returns true, while 0x01 returns false.
            if ((value & (Win32Fields.NID_READY | Win32Fields.NID_MULTI_INPUT)) == 0)
            {
                return false;
            }
            return true;
        }
    }
}
