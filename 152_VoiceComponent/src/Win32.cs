/*
 * Declares data shapes for Windows interop: a message type enum, standard cursor IDs, rectangle
 * and window-position structs laid out like their Win32 counterparts, a mouse direction enum,
 * callback delegates for window enumeration and hooks, and the header and COPYDATASTRUCT used for
 * inter-process messages. There are no methods, and field order matters because these structs are
 * copied field by field to and from native memory.
 */
using System;
using UnityEngine;
using System.Runtime.InteropServices;
using UnityEngine.UI;
using LitJson;

namespace VoiceComponent
    {
    	/// <summary>
    	/// 表示消息类型
    	/// </summary>
    	public enum MessageType
    	{
    		/// <summary>
    		/// 白板相关消息
    		/// </summary>
    		MSG_2DPPT = 2000,
    		
    		/// <summary>
    		/// 空
    		/// </summary>
    		MSG_NONE = 0x0001,
    		
    	}
    	
    	
        /// <summary>
        /// The values are the standard IDC_ cursor resource IDs that LoadCursor takes.
        /// </summary>
        public enum ECursor
        {
            IDC_ARROW = 32512,
            IDC_IBEAM = 32513,
            IDC_WAIT = 32514,
            IDC_CROSS = 32515,
            IDC_UPARROW = 32516,
            IDC_SIZE = 32640,
            IDC_ICON = 32641,
            IDC_SIZENWSE = 32642,
            IDC_SIZENESW = 32643,
            IDC_SIZEWE = 32644,
            IDC_SIZENS = 32645,
            IDC_SIZEALL = 32646,
            IDC_NO = 32648,
            IDC_HAND = 32649,
            IDC_APPSTARTING = 32650,
            IDC_HELP = 32651,
        }

        /// <summary>
        /// C# structs are sequential by default, so this matches the Win32 RECT order of left, top,
        /// right, bottom.
        /// </summary>
        public struct RECT
        {
            public int left;
            public int top;
            public int right;
            public int bottom;
        }

        public enum TaskBarEdge
        {
            Left = 0,
            Top = 1,
            Right = 2,
            Bottom = 3,
        }

        /// <summary>
        /// The lParam layout of WM_NCCALCSIZE: three consecutive RECTs stand in for the native
        /// three-element array, followed by a pointer to a WINDOWPOS.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct NCCALCSIZE_PARAMS
        {
            public RECT rcNewWindow;
            public RECT rcOldWindow;
            public RECT rcClient;
            private IntPtr lppos;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        internal struct WINDOWPOS
        {
            public IntPtr hwnd;
            public IntPtr hwndInsertAfter;
            public int x;
            public int y;
            public int cx;
            public int cy;
            /// <summary>
            /// Holds the SWP_ flag bits.
            /// </summary>
            public UInt32 flags;
        }

        public enum MouseDir
        {
            LHorizontal = 0,
            RHorizontal = 1,
            TVertical = 2,
            BVertical = 3,
            TLDecline135 = 4,
            BRDecline135 = 5,
            BLDecline45 = 6,
            TRDecline45 = 7,
            None = 8
        }

        /// <summary>
        /// Field order follows MINMAXINFO, the struct passed with WM_GETMINMAXINFO.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct MinMaxInfo
        {
            private POINT ptReserved;
            private POINT ptMaxSize;
            private POINT ptMaxPosition;
            private POINT ptMinTrackSize;
            private POINT ptMaxTrackSize;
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
        /// Returning false from either enumeration callback stops the enumeration.
        /// </summary>
        public delegate bool EnumChildWindow(IntPtr WindowHandle, IntPtr lParam);

        public delegate bool EnumWindowsProc(IntPtr hWnd, IntPtr lParam);
        
		/// <summary>
		/// Signature of a SetWindowsHookEx hook procedure.
		/// </summary>
		public delegate int HookProc(int nCode, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Four 16-bit fields make an 8-byte header with no padding, and wPacketSize cannot exceed
        /// 65535.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct IPC_Head
        {
            public ushort wVersion;
            public ushort wPacketSize;
            public ushort wMainCmdID;
            public ushort wSubCmdID;
        };
        
        
        /// <summary>
        /// The lParam of WM_COPYDATA. cbData is the byte count at lpData, and dwData is a value
        /// defined by the sender.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct COPYDATASTRUCT
        {
            public IntPtr		dwData;
            public int			cbData;
            public IntPtr		lpData;
        }
}
