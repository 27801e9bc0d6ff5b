/*
 * Parses a key name into VLKeyCode, ignoring case. Null, empty or unparsable input gives
 * VLKeyCode.None instead of throwing.
 */
using System;

namespace SRInputDeviceLib
{
	internal class SRcommon
	{
		internal static VLKeyCode StringToKeyCode(string value)
		{
			if (string.IsNullOrEmpty(value))
			{
				return VLKeyCode.None;
			}
			try
			{
				return (VLKeyCode)Enum.Parse(typeof(VLKeyCode), value, ignoreCase: true);
			}
			catch
			{
				return VLKeyCode.None;
			}
		}
	}
}
