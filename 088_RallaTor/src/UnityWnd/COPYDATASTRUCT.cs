using System;
using System.Runtime.InteropServices;

namespace RallaTor.UnityWnd
{
    /// <summary>The Win32 COPYDATASTRUCT of WM_COPYDATA: field order and widths as Windows lays them out.</summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct COPYDATASTRUCT
    {
        public IntPtr dwData;
        public int cbData;
        public IntPtr lpData;
    }
}
