/*
 * Win32 constants for messages, hooks, window styles, show commands, SetWindowPos, system metrics
 * and digitizer flags, used with the imports in WindowDll. WindowDll inherits this class, so the
 * constants are also reachable as WindowDll members.
 */
namespace PlayerShellPlugin.Win32DllImport
{
    public class Win32Fields
    {
        public const int WM_COPYDATA_PLAYERINFO = 0x9DBC;

        public const int WM_COPYDATA = 0x004A;
        public const int WM_LBUTTONDOWN = 0x0201;
        public const int WM_MOUSEWHEEL = 0x20A;
        /// <summary>
        /// Hook ids for SetWindowsHookEx: 4 hooks window-procedure calls, 7 hooks thread mouse
        /// input, and 14 hooks low-level mouse input.
        /// </summary>
        public const int WH_CALLWNDPROC = 4;
        public const int WH_MOUSE = 7;
        public const int WH_MOUSE_LL = 14;

        #region Window Zise
        /// <summary>
        /// SWP_ flags are combined with OR in uFlags; for example, SWP_NOZORDER | SWP_SHOWWINDOW is
        /// 0x0044.
        /// </summary>
        public const uint SWP_NOACTIVATE = 0x0010;
        public const uint SWP_SHOWWINDOW = 0x0040;
        public const uint SWP_NOZORDER = 0x0004;
        /// <summary>
        /// Negative indices for GetWindowLong and SetWindowLong: -16 selects the style, -20 the
        /// extended style and -8 the owner.
        /// </summary>
        public const int GWL_STYLE = -16;
        public const int GWL_EXSTYLE = -20;
        public const int WS_BORDER = 0x800000;
        /// <summary>
        /// Declared uint because 0x80000000 exceeds int.MaxValue.
        /// </summary>
        public const uint WS_POPUP = 0x80000000;
        public const int WS_CHILD = 0x40000000;
        public const int GWL_HWNDPARENT = -8;
        public const int WS_CLIPSIBLINGS = 0x4000000;
        public const int WS_EX_TOOLWINDOW = 0x00000080;

        public const int SW_MINIMIZE = 6;
        public const int SW_HIDE = 0;
        public const int SW_NORMAL = 1;
        public const int SW_SHOWMINIMIZED = 2;
        public const int SW_SHOWMAXIMIZED = 3;
        public const int SW_RESTORE = 4;
        public const int SW_SHOW = 5;
        public const int SW_CLOSE = unchecked((int)0xF060);

        public const int HWND_TOP = 0;
        /// <summary>
        /// Passed as SetWindowPos's hWndInsertAfter, which is declared int here.
        /// </summary>
        public const int HWND_TOPMOST = -1;
        public const int HWND_NORMAL = -2;

        public const int WS_OVERLAPPED = 0;
        public const int WS_CAPTION = 0xC00000;
        public const int WS_SYSMENU = 0x80000;
        public const int WS_THICKFRAME = 0x40000;
        public const int WS_MINIMIZE = 0x20000000;
        public const int WS_MINIMIZEBOX = 0x20000;
        public const int WS_MAXIMIZE = 0x1000000;
        public const int WS_MAXIMIZEBOX = 0x10000;
        #endregion


        public const int SM_CXSCREEN = 0;
        public const int SM_CYSCREEN = 1;
        public const int SM_DIGITIZER = 94;
        public const int WM_ACTIVATE = 0x0006;
        public const int WM_SETFOCUS = 0x0007;
        public const int WM_KILLFOCUS = 0x0008;
        public const int WM_NCACTIVATE = 0x0086;

        /// <summary>
        /// Bits of the SM_DIGITIZER metric that WindowDll.IsWindowTouch tests.
        /// </summary>
        public const int NID_READY = 0x80;
        public const int NID_MULTI_INPUT = 0x40;

    }
}
