/*
 * Finds the native window handle of the running Unity window by walking the desktop windows
 * through user32 callbacks. It also wraps the comdlg32 open and save file dialogs. The window
 * search keeps its result in the static hSearchWnd, which the callbacks write and FindWindowHandle
 * resets and then returns. That shared state makes overlapping searches interfere with each other.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System; 
using System.Text; 
using System.Runtime.InteropServices;

namespace PediaSearch
{
    class Win32Helper
    {
        #region Win32API

        [DllImport("user32.dll")]
        static extern int EnumWindows(EnumWindowsProc ewp, IntPtr lParam);
        [DllImport("User32.dll")]
        static extern int EnumChildWindows(IntPtr WinHandle, EnumChildWindow ecw, IntPtr lParam);
        [DllImport("user32.dll")]
        static extern uint GetWindowThreadProcessId(IntPtr hWnd, ref uint lpdwProcessId);
        [DllImport("User32.dll", CharSet = CharSet.Unicode)]
        static extern int GetWindowText(IntPtr WinHandle, StringBuilder Title, int size);
        delegate bool EnumWindowsProc(IntPtr hWnd, IntPtr lParam);
        delegate bool EnumChildWindow(IntPtr WindowHandle, IntPtr lParam);

        /// <summary>
        /// Zero means no match has been found yet.
        /// </summary>
        static IntPtr hSearchWnd = IntPtr.Zero;

        #endregion

        #region 获取当前进程所有句柄

        public static IntPtr FindWindowHandle(uint dwPid)
        {
            hSearchWnd = IntPtr.Zero;
            // The process id travels to the callback through lParam. EnumWindows calls back
            // synchronously, so the delegate only has to live for this call.
            EnumWindows(new EnumWindowsProc(_EnumWindowsProc), new IntPtr(dwPid));
            return hSearchWnd;
        }

        private static bool _EnumWindowsProc(IntPtr hWnd, IntPtr lParam)
        {
            uint dwID = 0;
            GetWindowThreadProcessId(hWnd, ref dwID);
            // Only windows owned by the requested process are examined, and all others are skipped
            // by returning true to continue the walk.
            if (lParam.ToInt64() == dwID)
            {
                StringBuilder str = new StringBuilder();
                // Setting Length to 256 gives the buffer room for the 256 characters that
                // GetWindowText may copy.
                str.Length = 256;
                GetWindowText(hWnd, str, 256);
                // In a built player, the top-level window titled with the product name is the
                // match, and returning false stops the enumeration.
                if (Application.platform == RuntimePlatform.WindowsPlayer && str.ToString().Equals(Application.productName))
                {
                    hSearchWnd = hWnd;
                    return false;
                }
                else
                {
                    // In the editor, or when the title differs, the search moves to this window's
                    // children. A child match stops only that child walk, and the outer walk
                    // continues.
                    EnumChildWindows(hWnd, new EnumChildWindow(_EnumChildProc), lParam);
                }
            }
            return true;
        }

        private static bool _EnumChildProc(IntPtr hWnd, IntPtr lParam)
        {
            StringBuilder str = new StringBuilder();
            str.Length = 256;
            GetWindowText(hWnd, str, 256);
            if (Application.platform == RuntimePlatform.WindowsEditor)
            { 
                // In the editor, the target is the child whose title contains GameView, so the
                // handle found is the game view rather than the whole editor window.
                if (str.ToString().Contains("GameView"))
                {
                    hSearchWnd = hWnd;
                    return false;
                }
            }
            else{
                if (Application.platform == RuntimePlatform.WindowsPlayer && str.ToString().Equals(Application.productName))
                {
                    hSearchWnd = hWnd;
                    return false;
                }
            }
            return true;
        }

        #endregion

        #region 文件保存/获取
        [DllImport("Comdlg32.dll", SetLastError = true, ThrowOnUnmappableChar = true, CharSet = CharSet.Auto)]
        public static extern bool GetOpenFileName([In, Out] OpenFileName ofn);

        [DllImport("Comdlg32.dll", SetLastError = true, ThrowOnUnmappableChar = true, CharSet = CharSet.Auto)]
        public static extern bool GetSaveFileName([In, Out] OpenFileName ofn);
        /// <summary>
        /// Each wrapper returns false when the user cancels or the dialog fails. On success, the
        /// native call writes the selected path back into ofn.
        /// </summary>
        public static bool GetOFN([In, Out] OpenFileName ofn)
        {
            return GetOpenFileName(ofn);
        }
        public static bool GetSFN([In, Out] OpenFileName ofn)
        {
            return GetSaveFileName(ofn);
        }
        #endregion
    }

}
