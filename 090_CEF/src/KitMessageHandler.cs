/*
 * Receives window messages through a callback registered with QuariVikLib at construction and
 * routes them by message id. Key-down, key-up, system key and system character messages go to the
 * web view that has focus through WelneVia.RenderWindowProc, unless their wParam is 27. A
 * WM_COPYDATA message carries a byte buffer, which is decoded as UTF-8 and dispatched as system
 * events. All other messages are ignored.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using UnityEngine;
using Nd.UIComponents.Model;

namespace CEF
{
    /// <summary>
    /// Receives window messages through the QuariVikLib callback. It forwards keyboard messages to the
    /// focused web component and dispatches copy-data strings as events.
    /// </summary>
    class KitMessageHandler
    {
        public const uint WM_KEYDOWN = 0x0100;
        public const uint WM_KEYUP = 0x0101;
        public const uint WM_CHAR = 0x0102;
        public const uint WM_DEADCHAR = 0x0103;
        public const uint WM_SYSKEYDOWN = 0x0104;
        public const uint WM_SYSKEYUP = 0x0105;
        public const uint WM_SYSCHAR = 0x0106;
        public const uint WM_SYSDEADCHAR = 0x0107;
        public const int WM_COPYDATA = 0x4A; //数据复制消息值的是74
        /// <summary>
        /// The delegate is kept in a field so it stays reachable for as long as the handler exists.
        /// A delegate held only in a local could be collected while QuariVikLib still has it as the
        /// callback.
        /// </summary>
        WindowMessageProcCallback windowProcCallback;
        public KitMessageHandler()
        {
            windowProcCallback = OnWindowMessageProc;
            QuariVikLib.Instance.SetWindowProc(windowProcCallback);
        }

        protected virtual void OnWindowMessageProc(uint nMessage, IntPtr wParam, IntPtr lParam)
        {
            // 消息过滤
            switch (nMessage)
            {
                case WM_KEYDOWN:
                case WM_KEYUP:
                case WM_SYSKEYDOWN:
                case WM_SYSKEYUP:
                case WM_SYSCHAR:
                    {
                        //==》 解决浏览器全屏情况下查看输入框undo，
                        if (wParam.ToInt32() != 27)
                        {
                            PelmeTia webComponent = WebComponentsMgr.Instance.GetFocusComponent();
                            // If no component has focus, the key message is dropped.
                            if(webComponent != null)
                            {
                                WelneVia.RenderWindowProc(webComponent.viewID, nMessage, wParam, lParam);
                            }
                        }
                    }
                    break;
                case WM_COPYDATA:// 接收父进程通过windows message 发送过来的JSON字符串
                    try
                    {
                        COPYDATASTRUCT cds = new COPYDATASTRUCT();
                        // lParam points at the sender's COPYDATASTRUCT. Its cData byte count and
                        // lpData pointer describe the payload.
                        cds = (COPYDATASTRUCT)Marshal.PtrToStructure(lParam, typeof(COPYDATASTRUCT));
                        if (cds.cData > 0)
                        {
                            byte[] b = new byte[cds.cData];
                            Marshal.Copy(cds.lpData, b, 0, cds.cData);
                            String strMessage = Encoding.UTF8.GetString(b);
                            if (strMessage.CompareTo("about:blank") == 0)
                            {
                                // This break leaves the switch from inside the try, so an
                                // "about:blank" payload raises no events.
                                break;
                            }
                            // Each payload is dispatched twice: first with its dwData value as the
                            // event id, then under WM_COPYDATA with dwData passed along. Listeners
                            // can subscribe either way. Example: dwData 5 with text "x" raises
                            // event 5 with "x", then event 74 with 5 and "x".
                            Event.System.Dispatch((Int32)((IntPtr)cds.dwData).ToInt32(), strMessage);
                            Event.System.Dispatch(WM_COPYDATA, cds.dwData.ToInt32(), strMessage);
                        }
                    }
                    catch (System.Exception ex)
                    {
                        // If marshalling or decoding fails, only the stack trace is logged and the
                        // message is dropped.
                        Debug.LogError(ex.StackTrace);
                    }
                    break;
                default:
                    break;
            }
        }
    }
}
