using System;
using System.Collections.Generic;

namespace VoiceComponent
{
    public struct POINT
    {
        public int x;
        public int y;
    }

    public static class Win32
    {
        /// <summary>The top-level windows of a process, as the ProcessPlugin finds them; null when it has none.</summary>
        public static List<IntPtr> FinWindowHandleWithUD(UInt32 processID)
        {
            var handles = new List<IntPtr>();
            ExternalExePlugin.GetHwndByProcessID(processID, hwnd => handles.Add(hwnd));
            return handles.Count > 0 ? handles : null;
        }
    }
}
