/*
 * Declares the entry points of the native UnityWnd library: Init takes the window handle,
 * RegisterWinProcHandle takes a managed message callback, and release is called from
 * UnityIPC.Release.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.Events;

namespace RallaTor.UnityWnd
{
    public class WinMsgHandler
    {
        /// <summary>
        /// The native side keeps this delegate, so the caller must hold a reference to it for as
        /// long as it stays registered.
        /// </summary>
        public delegate bool OnWindProcDelegate(uint nMessage, IntPtr wParam, IntPtr lParam);
        [DllImport("UnityWnd", CallingConvention = CallingConvention.StdCall)]
        public static extern System.Int32 RegisterWinProcHandle(OnWindProcDelegate func);

        [DllImport("UnityWnd.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr RecieveMsg();

        [DllImport("UnityWnd.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int RecieveMsgLength();

        [DllImport("UnityWnd", CallingConvention = CallingConvention.StdCall)]
        public static extern bool Init(IntPtr hWnd);

        [DllImport("UnityWnd", CallingConvention = CallingConvention.StdCall)]
        public static extern void release();

    }

}
