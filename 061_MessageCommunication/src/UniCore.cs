/*
 * Wraps the Win32 window lookups and builds JSON commands for the messaging layer. FindWnd and
 * FindWndEx call FindWindow and FindWindowEx, log whether a window was found, and return the raw
 * handle, which is IntPtr.Zero on failure. UniReciever uses FindWndEx to locate its own Unity
 * window under a parent. ParseUniWrapper puts a command name and its parameters into a new
 * UniWrapper and serializes it with Common.JsonHelper.
 */
using Common;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
    
namespace MessageCommunication
{
    internal class UniCore
    {
        [DllImport("user32.dll")]
        public static extern IntPtr FindWindow(string strClassName, string strWindowName);

        [DllImport("user32.dll")]
        public static extern IntPtr FindWindowEx(IntPtr hwndParent, IntPtr hwndChildAfter, string strClassName, string strWindowName);

		[DllImport("user32.dll")]
		public static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, int wParam, ref COPYDATASTRUCT lParam);

		/// <summary>
		/// 获取进程窗口句柄
		/// </summary>
		/// <param name="clsname"></param>
		/// <param name="wndname"></param>
		/// <returns></returns>
		public static IntPtr FindWnd(string clsname, string wndname)
		{
			IntPtr returnHwnd = FindWindow(clsname, wndname);
			// IntPtr.Zero is the Win32 result for no match and is returned unchanged, so callers
			// must test it themselves.
			if (returnHwnd != IntPtr.Zero)
			{
				Common._Log.Info("## Unity Output Mirinia ## Find Target Window " + wndname + " Success !!");
			}
			else
			{
				Common._Log.Info("## Unity Output Mirinia ## Find Target Window " + wndname + " Failed !!");
			}

			return returnHwnd;
		}

		public static IntPtr FindWndEx(IntPtr hwndParent, IntPtr hwndChildAfter, string strClassName, string strWindowName)
		{
			IntPtr returnHwnd = FindWindowEx(hwndParent, hwndChildAfter, strClassName, strWindowName);
			if (returnHwnd != IntPtr.Zero)
			{
				Common._Log.Info("## Unity Output Mirinia ## Find Target Window " + strWindowName + " Success !!" + strClassName);
			}
			else
			{
				Common._Log.Info("## Unity Output Mirinia ## Find Target Window " + strWindowName + " Failed !!" + strClassName);
			}

			return returnHwnd;
		}

		private static List<string> NeedKeys = new List<string>() { "name", "param" };

		#region control callbackfunc and db cmd

		#region external invoke

		/// <summary>
		/// A null or empty param leaves msg.param as UniWrapper created it; otherwise each entry is
		/// copied in under the same key.
		/// </summary>
		public static string ParseUniWrapper(string cmdStr, Dictionary<string, object> param = null
			, CallbackFunc callback = null)
		{
			UniWrapper wrapper = new UniWrapper();
			UniBody msg = wrapper.msg;
			msg.name = cmdStr;
			if (param != null && param.Count > 0)
			{
				foreach (var item in param)
				{
					msg.param.Add(item.Key, item.Value);
				}
			}

			return Common.JsonHelper.ToJson(wrapper);
		}

		public delegate int CallbackFunc(string funcName, Dictionary<string, object> param);

		#endregion
		#endregion
	}
}
