// The player's window, as Unity's player opens one at start: class "UnityWndClass", titled with the product name; with
// -parentHWND N on the command line, a child of window N (a host program embedding the player). It is a window of
// the stand-in window system stubs/UnityWnd (Data/Plugins/libUnityWnd.so); without that library the player has none.
using System;
using System.IO;
using System.Runtime.InteropServices;
using UnityEngine;

namespace UnityPlayer
{
    static class PlayerWindow
    {
        [DllImport("Data/Plugins/libUnityWnd.so")]
        static extern IntPtr CreateWindowEx(uint exStyle, string className, string windowName, uint style, int x, int y,
            int width, int height, IntPtr parent, IntPtr menu, IntPtr instance, IntPtr param);

        public static void Open(string[] args)
        {
            if (!File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data/Plugins/libUnityWnd.so"))) return;
            long parent = 0;
            for (int i = 0; i < args.Length - 1; i++)
                if (args[i] == "-parentHWND") long.TryParse(args[i + 1], out parent);
            try
            {
                CreateWindowEx(0, "UnityWndClass", Application.productName, 0, 0, 0, Screen.width, Screen.height, new IntPtr(parent), IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("UnityPlayer: no window: " + e.Message);
            }
        }
    }
}
