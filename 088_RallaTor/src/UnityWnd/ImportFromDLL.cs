/*
 * Sends a string to another window through WM_COPYDATA: the text is UTF-8 encoded and copied into
 * an unmanaged buffer that the COPYDATASTRUCT points at, with the caller's message type in dwData,
 * and SendMessage hands it over.
 */
using System.Runtime.InteropServices;
using System;
using UnityEngine;

namespace RallaTor.UnityWnd
{
    public class ImportFromDLL
    {
        public const int WM_COPYDATA = 0x4A;

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern int SendMessage(IntPtr hwnd, int msg, IntPtr wParam, ref COPYDATASTRUCT lParam);

        public static void SendCopyDataMsg(IntPtr destPtr, int msgType, string data)
        {
            try
            {
                // A zero handle means no receiver is known yet, so nothing is sent and no error is
                // raised.
                if (destPtr != IntPtr.Zero)
                {
                    Byte[] sarr = System.Text.Encoding.UTF8.GetBytes(data);
                    int len = sarr.Length;
                    COPYDATASTRUCT cds = default(COPYDATASTRUCT);
                    cds.dwData = new IntPtr(msgType);
                    cds.cbData = len;
                    cds.lpData = Marshal.AllocHGlobal(len);
                    try
                    {
                        Marshal.Copy(sarr, 0, cds.lpData, len);
                        SendMessage(destPtr, WM_COPYDATA, (IntPtr)0, ref cds);
                    }
                    finally
                    {
                        // Freeing here is valid because SendMessage returns only after the
                        // receiving window has processed the message.
                        Marshal.FreeHGlobal(cds.lpData);
                    }
                }
                else
                {

                }

            }
            catch (Exception e)
            {
            }
        }



    }
}
