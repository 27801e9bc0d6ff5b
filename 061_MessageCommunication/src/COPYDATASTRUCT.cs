/*
 * Mirrors the Win32 COPYDATASTRUCT field for field, in sequential layout, for SendMessage.
 */
using System;
using System.Runtime.InteropServices;

namespace MessageCommunication
{
		[StructLayout(LayoutKind.Sequential)]
		public struct COPYDATASTRUCT
		{
			public IntPtr dwData;
			public Int32 cbData;
			public IntPtr lpData;
		}
}
