/*
 * Routes the Windows WM_COPYDATA message to Unity code. OnWinProc reads the COPYDATASTRUCT that
 * lParam points to and passes it to the static CopyDataHandlerTB delegate, and it ignores all
 * other messages. The lazily created Instance holds no state, so routing goes only through static
 * members.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace RallaTor.UnityWnd
{
    public class WndProcController
    {
        private static WndProcController _instace;

        public static WndProcController Instance
        {
            get
            {
                if (_instace == null)
                {
                    _instace = new WndProcController();
                }
                return _instace;
            }
        }

        /// <summary>
        /// Assigning with = replaces any handler already set; with no handler, the message is read
        /// and dropped.
        /// </summary>
        public static UnityAction<COPYDATASTRUCT> CopyDataHandlerTB;

        /// <summary>
        /// 处理windows消息回调
        /// </summary>
        /// <param name="message">消息名称</param>
        /// <param name="wParam">大多数情况不需要使用</param>
        /// <param name="lParam">大多数情况是各种地址，需要进一步处理</param>
        /// <returns></returns>
        public static bool OnWinProc(uint message, IntPtr wParam, IntPtr lParam)
        {
            // Stays true, so every message, copy-data or not, returns true.
            bool isStop = true;
            if (message == ImportFromDLL.WM_COPYDATA)
            {
                try
                {
                    COPYDATASTRUCT cds = default(COPYDATASTRUCT);
                    // lParam must point to a valid COPYDATASTRUCT. Any exception thrown while
                    // reading it or inside the handler is caught and discarded, so handler errors
                    // never reach the caller.
                    cds = (COPYDATASTRUCT)System.Runtime.InteropServices.Marshal.PtrToStructure(lParam, typeof (COPYDATASTRUCT));
                    int flag = (int)cds.dwData;
                    CopyDataHandlerTB?.Invoke(cds);


                }
                catch (Exception)
                {
                }
            }
            return isStop;
        }
    }
}
