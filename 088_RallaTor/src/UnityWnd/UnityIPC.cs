/*
 * Finds the Unity player window of this process, keeps its handle and hooks its message processing
 * through the native UnityWnd library, routing each message to WndProcController.OnWinProc. Init
 * starts the search, and the handle and hook are set up only from the search callback.
 */
using Autofac;
using System;

namespace RallaTor.UnityWnd
{
    [Register(Singleton = true)]
    public class UnityIPC
        {
            private IntPtr _mainWindowHandle;
            // the hook's callback, kept while the native side calls it (see WinMsgHandler.OnWindProcDelegate)
            private WinMsgHandler.OnWindProcDelegate _winProc;
            public IntPtr MainWindowHandle
            {
                get
                {
                    return _mainWindowHandle;
                }
            }
            public void Init()
            {
                // 比较残忍的寻找窗体句柄的方法
                WindowsAPI.Find_WndHandler(OnFindHandler);
            }

            private void OnFindHandler(int arg1, IntPtr hWnd)
            {
                // The search can report more than one match; each call replaces the handle and
                // runs the hook setup again.
                _mainWindowHandle = hWnd;

                Init_WndProc(_mainWindowHandle);
            }

            private void Init_WndProc(IntPtr hwnd)
            {
                WinMsgHandler.Init(hwnd);

                var CB = new WinMsgHandler.OnWindProcDelegate(WndProcController.OnWinProc);
                _winProc = CB;
                WinMsgHandler.RegisterWinProcHandle(CB);

            }

            public void Release()
            {
                try
                {
                    WinMsgHandler.release();
                }
                catch(Exception)
                {

                }
            }
        }
}
