/*
 * Declares Win32 interop shapes for the window code: geometry structs, the structs Windows passes
 * with position, sizing and mouse-hook messages, show-state and cursor ids, and callback delegate
 * types. Nothing here has behavior, so correctness depends on field order and values matching
 * Windows.
 */
using System;
using System.Runtime.InteropServices;

namespace MessageCommunication
{
    /// <summary>
    /// C# gives structs sequential layout by default, so this matches the Win32 RECT order of left,
    /// top, right, bottom without an attribute.
    /// </summary>
    public struct RECT
    {
        public int left;
        public int top;
        public int right;
        public int bottom;
    }

    public struct POINT
    {
        public uint X;
        public uint Y;
    }

    /// <summary>
    /// 0, 1, 3 and 6 equal the ShowWindow commands SW_HIDE, SW_SHOWNORMAL, SW_MAXIMIZE and
    /// SW_MINIMIZE.
    /// </summary>
    public enum WStyle
    {
        /// <summary>
        /// 隐藏窗口
        /// </summary>
        HIDE = 0,
        /// <summary>
        /// 将窗口大小设为普通大小（非最大化）和激活窗口
        /// </summary>
        NORMAL = 1, // SHOW
        MAXSIZE = 3,
        /// <summary>
        /// 最小化窗口
        /// </summary>
        MINISIZE=6, // MINIMIZED
        /// <summary>
        /// 非逻辑值，标记窗口为全屏状态
        /// </summary>
        FULLSCREEN = 10001, // FULLSCREEN
    }

    /// <summary>
    /// Laid out like the Win32 NCCALCSIZE_PARAMS that WM_NCCALCSIZE passes: three rectangles
    /// followed by a pointer to a WINDOWPOS.
    /// </summary>
    public struct NCCALCSIZE_PARAMS
    {
        public RECT rcNewWindow;
        public RECT rcOldWindow;
        public RECT rcClient;
        private IntPtr lppos;
    }


    /// <summary>
    /// Field order follows the Win32 WINDOWPOS that WM_WINDOWPOSCHANGING and WM_WINDOWPOSCHANGED
    /// point to.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct WINDOWPOS
    {
        public IntPtr hwnd;
        public IntPtr hwndInsertAfter;
        public int x;
        public int y;
        /// <summary>
        /// 宽度值
        /// </summary>
        public int cx;
        /// <summary>
        /// 高度值
        /// </summary>
        public int cy;
        public uint flags;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct MouseHookInfo
    {
        public POINT pt;
        public Int32 hwnd;
        public Int32 wHitTestCode;
        public Int32 dwExtraInfo;
    }

    /// <summary>
    /// Five POINTs in the order of the Win32 MINMAXINFO sent with WM_GETMINMAXINFO; reordering them
    /// breaks the mapping.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct MinMaxInfo
    {
        private POINT ptReserved;  //窗口保留坐标，在资料上没有给出来但这里我们忽略了
        private POINT ptMaxSize;   //窗口最大化尺寸
        private POINT ptMaxPosition;  //窗口最大化时位置
        private POINT ptMinTrackSize; //窗口最小化尺寸
        private POINT ptMaxTrackSize; //窗口最大化尺寸
    };

    /// <summary>
    /// Values 0 to 3 follow the ABE_LEFT, ABE_TOP, ABE_RIGHT and ABE_BOTTOM edge codes of the
    /// app-bar API.
    /// </summary>
    public enum TaskBarEdge
    {
        Left = 0,
        Top,
        Right,
        Bottom
    }

    public enum MouseDir
    {
        LHorizontal = 0, //水平向左
        RHorizontal,     //水平向右
        TVertical,       //垂直向上
        BVertical,       //垂直向下

        TLDecline135, //135度方向
        BRDecline135, //-45度方向
        BLDecline45,  //45度方向
        TRDecline45,  //-135度方向

        None
    };

    /// <summary>
    /// System cursor resource ids, as passed to LoadCursor with a null instance handle.
    /// </summary>
    public enum ECursor
    {
        IDC_ARROW = 32512,
        IDC_IBEAM = 32513,
        IDC_WAIT = 32514,
        IDC_CROSS = 32515,
        IDC_UPARROW = 32516,
        IDC_SIZE = 32640,  // OBSOLETE: use IDC_SIZEALL
        IDC_ICON = 32641,  // OBSOLETE: use IDC_ARROW
        IDC_SIZENWSE= 32642,
        IDC_SIZENESW= 32643,
        IDC_SIZEWE= 32644,
        IDC_SIZENS= 32645,
        IDC_SIZEALL= 32646,
        IDC_NO= 32648,
        IDC_HAND= 32649,  // hand
        IDC_APPSTARTING= 32650,
        IDC_HELP = 32651,
    }

    public delegate bool EnumWindowsProc(IntPtr hWnd, IntPtr lParam);//枚举窗口==EnumWindows的回调函数,用来处理返回的每一个窗口句柄
    /// <summary>
    /// Callback shape for EnumChildWindows; returning false stops the enumeration.
    /// </summary>
    public delegate bool EnumChildWindow(IntPtr WindowHandle, IntPtr lParam);

    //自定义的鼠标事件
    public delegate int HookProc(int nCode, IntPtr wParam, IntPtr lParam);
}
