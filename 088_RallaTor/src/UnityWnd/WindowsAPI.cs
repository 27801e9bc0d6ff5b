/*
 * Locates windows of the current process by title through user32 enumeration. FindWindowHandler
 * wraps its search data in a GCHandle and passes it as the lParam of EnumWindows, and both
 * callbacks turn it back into the object. Top-level windows of the process are matched by title,
 * and their children by title alone; a match invokes the stored callback with the handle. In the
 * editor the title must contain GameView, and in a built player it must equal
 * Application.productName.
 */
using System.Runtime.InteropServices;
using System;
using System.ComponentModel;
using UnityEngine;
using System.Diagnostics;

namespace RallaTor.UnityWnd
{
    public class WindowsAPI
    {
        [DllImport("user32.dll")]
        public static extern int EnumWindows(EnumWindowsProc ewp, IntPtr lParam);
        public delegate bool EnumWindowsProc(IntPtr hWnd, IntPtr lParam);
    
        // 枚举窗口对应的进程
        [DllImport("user32.dll")]
        public static extern long GetWindowThreadProcessId(IntPtr hWnd, ref long lpdwProcessId);//窗口句柄,获取的进程的id

        // 返回窗体TEXT长度，以备建立相应长度的 StringBuilder 对象
        [DllImport("user32.dll")]
        public static extern int GetWindowTextLength(IntPtr hWnd);//窗口句柄

        // 获得窗体对应的TEXT文本
        [DllImport("User32.dll", CharSet = CharSet.Unicode)]
        public static extern int GetWindowText(IntPtr WinHandle, System.Text.StringBuilder Title, int size);//窗口句柄，窗口名称，窗口名称最大长度


        // Enumerates the child windows that belong to the specified parent window by passing the handle to each
        // child window, in turn, to an application-defined callback function. 
        [DllImport("User32.dll")]
        public static extern int EnumChildWindows(IntPtr WinHandle, EnumChildWindow ecw, IntPtr lParam);

        public delegate bool EnumChildWindow(IntPtr WindowHandle, IntPtr lParam);

        public static IntPtr MainWindowHandle = IntPtr.Zero;

        public static void Find_WndHandler(Action<int, IntPtr> callback= null)
        {
            var currProcessId = Process.GetCurrentProcess().Id;
            FindWindowHandler(Application.productName, currProcessId, IntPtr.Zero, callback);
        }

        public static void FindWindowHandler(String name, int processId, [DefaultValue("IntPtr.Zero")] IntPtr parentHwnd, Action<int, IntPtr> callback = null)  // 传入 進程 窗口句柄。 進程 名稱。 父窗口句柄
        {
            var wndHandlerData = new WindowHandleData()
            {
                ProcessName = name,
                ProcessID = processId,
                ParentHwnd = parentHwnd,
                Callback = callback
            };
            // The handle lets a managed object travel through native code as an IntPtr; it can be
            // freed right after EnumWindows because the enumeration finishes before that call
            // returns.
            var eH = GCHandle.Alloc(wndHandlerData);
            var pointerEH = GCHandle.ToIntPtr(eH);
            try
            {
                EnumWindows(DoEnumWindowsProc, pointerEH); //枚举回调函数  
            }
            finally
            {
                eH.Free();
            }
        }

        private static bool DoEnumWindowsProc(IntPtr hWnd, IntPtr lParam)
        {
            var gch = GCHandle.FromIntPtr(lParam);  //把进来的指针 再变成对象
            var target = (WindowHandleData)gch.Target;
            long processID = 0;
            GetWindowThreadProcessId(hWnd, ref processID); //窗口的進程id

            // Windows of other processes skip the title check but still have their children
            // searched below.
            if (target!=null && target.ProcessID == processID)  //判断是否是一个进程
            {
                var strLen = GetWindowTextLength(hWnd) + 1;//加1 传入字符窗口长度一定要大于真实窗口长度
                var title = new System.Text.StringBuilder(strLen);

                GetWindowText(hWnd, title, title.Capacity);
                if (!Application.isEditor)
                {
                    if (title.ToString().Equals(Application.productName)) //打包器上获取的是窗口的名字，  vs中是进程名字
                    {
                        if (target.Callback != null)
                        {
                            target.Callback(1, hWnd);
                        }
                        return false; //返回一个bool值 false时 逻辑停止 true会得到一个子窗口再枚举
                    }
                }
                else
                {
                    if (title.ToString().Contains("GameView"))
                    {
                        if (target.Callback != null)
                        {
                            target.Callback(1, hWnd); 
                        }
                        return false; //，目前不用子窗口，拿到窗体就停止枚举
                    }
                }
                   
            }

            // Every window not matched above reaches here, including those of other processes. A
            // match among its children stops only that child enumeration, and returning true lets
            // the top-level enumeration go on, so the callback can run again for later matches.
            EnumChildWindows(hWnd, DoEnumChildWindowProc, lParam); //枚举子窗口
 
            return true;
        }

        /// <summary>
        /// Search state shared by both callbacks through the GCHandle; of its fields, only
        /// ProcessID and Callback are read.
        /// </summary>
        public class WindowHandleData
        {
            public string ProcessName;
            public long ProcessID;
            public IntPtr ParentHwnd;

            public Action<int, IntPtr> Callback;
        }


        /// <summary>
        /// Matches a child window by title without checking its process, using the same editor or
        /// player rule as the top-level check.
        /// </summary>
        private static bool DoEnumChildWindowProc (IntPtr hWnd, IntPtr lParam)
        {
            var gch = GCHandle.FromIntPtr(lParam);
            var target = (WindowHandleData)gch.Target;


            var result = true;

            var builder = new System.Text.StringBuilder();
            // Setting Length fills the builder with 256 characters so it has room for the text;
            // titles longer than 255 characters are cut off.
            builder.Length = 256;

            GetWindowText(hWnd, builder, 256);

            var flg = false;
            if (Application.isEditor)
            {
                flg = builder.ToString().Contains("GameView");
            }
            else
            {
                flg = builder.ToString().Equals(Application.productName);
            }

            if (flg)
            {
                if ((target != null) && (target.Callback != null))
                {
                    // Both the top-level and the child checks pass 1 as the first callback
                    // argument.
                    target.Callback(1, hWnd);
                }
                result = false;
            }

            return result;
        }

    }
}
