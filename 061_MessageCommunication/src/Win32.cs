/*
 * Finds the calling process's window by walking the top-level windows through a native callback.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace MessageCommunication
{
    /// <summary>The player's own window: the first top-level window of this process.</summary>
    public static class Win32
    {
        [DllImport("user32.dll")]
        private static extern bool EnumWindows(EnumWindowsProc lpEnumFunc, IntPtr lParam);

        [DllImport("user32.dll")]
        private static extern uint GetWindowThreadProcessId(IntPtr hWnd, out uint lpdwProcessId);

        /// <summary>IntPtr.Zero when this process has no window.</summary>
        public static IntPtr GetMainHwnd()
        {
            uint self = (uint)Process.GetCurrentProcess().Id;
            IntPtr found = IntPtr.Zero;
            // Returning false stops the enumeration at the first window owned by this process;
            // true keeps it going.
            EnumWindowsProc proc = (hWnd, lParam) =>
            {
                uint pid;
                GetWindowThreadProcessId(hWnd, out pid);
                if (pid != self)
                    return true;
                found = hWnd;
                return false;
            };
            EnumWindows(proc, IntPtr.Zero);
            // Keeps the delegate reachable until EnumWindows returns, since native code calls it
            // through a pointer the collector cannot see.
            GC.KeepAlive(proc);
            return found;
        }
    }
}
