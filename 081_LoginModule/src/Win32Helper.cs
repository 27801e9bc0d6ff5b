/*
 * Finds a window handle for a process id on Windows through user32. FindWindowHandle resets the
 * static hSearchWnd and enumerates top-level windows, passing the process id as lParam. The
 * callbacks store a match in hSearchWnd and return false to stop the enumeration. In a Windows
 * player, a top-level window titled with the product name is taken. Otherwise the process's child
 * windows are searched for a title containing "GameView" in the editor, or equal to the product
 * name in a player. IntPtr.Zero means nothing matched.
 */
using System.Text;
using System.Runtime.InteropServices;
using System;
using UnityEngine;

namespace LoginModule
{
    internal class Win32Helper
    {
        [DllImport("user32.dll")]
        private static extern int EnumWindows(EnumWindowsProc ewp,
            IntPtr lParam);

        [DllImport("User32.dll")]
        private static extern int EnumChildWindows(IntPtr WinHandle,
            EnumChildWindow ecw, IntPtr lParam);

        [DllImport("user32.dll")]
        private static extern uint GetWindowThreadProcessId(IntPtr hWnd, ref uint lpdwProcessId);

        [DllImport("User32.dll", CharSet = CharSet.Unicode)]
        private static extern int GetWindowText(IntPtr WinHandle,
            StringBuilder Title, int size);

        /// <summary>
        /// Result slot written by the callbacks; because it is static, every search shares it.
        /// </summary>
        private static IntPtr hSearchWnd = System.IntPtr.Zero;

        private delegate bool EnumChildWindow(IntPtr WindowHandle, IntPtr lParam);

        private delegate bool EnumWindowsProc(IntPtr hWnd, IntPtr lParam);

        public static IntPtr FindWindowHandle(uint dwPid)
        {
            hSearchWnd = System.IntPtr.Zero;
            // The callbacks run inside EnumWindows before it returns, so hSearchWnd holds the
            // answer afterwards.
            EnumWindows(_EnumWindowsProc, new IntPtr(dwPid));
            return hSearchWnd;
        }

        private static bool _EnumWindowsProc(IntPtr hWnd, IntPtr lParam)
        {
            uint dwPid = 0;
            GetWindowThreadProcessId(hWnd, ref dwPid);
            // Windows belonging to other processes are passed over.
            if ((int)lParam == dwPid)
            {
                StringBuilder result = new StringBuilder();
                // A length of 256 gives GetWindowText a buffer of that many characters.
                result.Length = 256;
                GetWindowText(hWnd, result, 256);

                // Mono hands the buffer back with its unused NULs; the title ends at the first.
                if (Application.platform == RuntimePlatform.WindowsPlayer
                    && result.ToString().TrimEnd('\0').Equals(Application.productName))
                {
                    hSearchWnd = hWnd;
                    return false;
                }
                // The child search runs for every window of the process whose title did not match
                // above.
                EnumChildWindows(hWnd, _EnumChildProc, lParam);
            }
            // Returning true moves on to the next top-level window.
            return true;
        }

        private static bool _EnumChildProc(IntPtr hWnd, IntPtr lParam)
        {
            StringBuilder result = new StringBuilder();
            result.Length = 256;
            GetWindowText(hWnd, result, 256);
            if (Application.platform == RuntimePlatform.WindowsEditor)
            {
                if (result.ToString().Contains("GameView"))
                {
                    hSearchWnd = hWnd;
                    return false;
                }
            }
            else if (Application.platform == RuntimePlatform.WindowsPlayer
                    && result.ToString().Equals(Application.productName))
            {
                hSearchWnd = hWnd;
                return false;
            }

            // Returning true continues with the next child window.
            return true;
        }
    }


}
