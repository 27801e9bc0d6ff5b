using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using MessageCommunication;
using UnityEngine;

namespace Examples
{
    // 061's messages between two processes of the program, over the stand-in window system (stubs/UnityWnd):
    //   mono out/Examples.exe 061 host TEXT...   a host program (window class "101PPT") that embeds the player: starts
    //       `UnityPlayer.exe --start Examples.Example061 -parentHWND HOST`, finds the player's window under its own
    //       (FindWndEx "UnityWndClass" titled with the product name), waits for the player's "ready", sends each TEXT
    //       to it as a command wrapper {"msg":{"name":"say","param":{"text":TEXT}}} and prints the player's messages,
    //       which reach its own window.
    //   The player side (Example061 started by the player): hooks its window under -parentHWND through UniReciever,
    //   sends "ready" to the parent window, prints each message it receives ("received: ...") and sends "echo: ..." back.
    //   mono out/Examples.exe 061 send HWND TEXT [TYPE]   sends TEXT to window HWND (message type TYPE, default 2000)
    public class Example061 : MonoBehaviour
    {
        [DllImport("Data/Plugins/libUnityWnd.so")]
        static extern IntPtr CreateWindowEx(uint exStyle, string className, string windowName, uint style, int x, int y,
            int width, int height, IntPtr parent, IntPtr menu, IntPtr instance, IntPtr param);

        public static int Run(string[] args)
        {
            if (args.Length >= 3 && args[0] == "send")
            {
                UniSender.Instance.SendAIData(args[2], new IntPtr(long.Parse(args[1])), true, args.Length > 3 ? int.Parse(args[3]) : -1);
                return 0;
            }
            if (args.Length >= 2 && args[0] == "host")
                return Host(args);
            Console.Error.WriteLine("usage: 061 host TEXT... | 061 send HWND TEXT [TYPE]");
            return 2;
        }

        static int Host(string[] args)
        {
            var replies = new List<string>();
            IntPtr host = CreateWindowEx(0, "101PPT", "host", 0, 0, 0, 800, 600, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
            CommunicationComponentManager.Instance.onRecieveMessage += text => { lock (replies) replies.Add(text); };
            UniReciever.Instance.SetMainWindowHandle(IntPtr.Zero);
            Console.WriteLine("host window " + host);

            string player = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "UnityPlayer.exe");
            var process = Process.Start(new ProcessStartInfo("mono", "\"" + player + "\" --start Examples.Example061 -parentHWND " + host)
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
            });
            try
            {
                // The player says "ready" once it listens (a message before that would reach no one).
                for (int i = 0; i < 400 && Count(replies) == 0; i++)
                {
                    process.StandardInput.WriteLine("frames 1");
                    Thread.Sleep(50);
                }
                IntPtr window = UniCore.FindWndEx(host, IntPtr.Zero, "UnityWndClass", Application.productName);
                if (window == IntPtr.Zero) return 1;
                for (int i = 1; i < args.Length; i++)
                    UniSender.Instance.SendAIData(UniCore.ParseUniWrapper("say", new Dictionary<string, object> { { "text", args[i] } }), window);
                for (int i = 0; i < 200 && Count(replies) < args.Length; i++)
                {
                    process.StandardInput.WriteLine("frames 1");
                    Thread.Sleep(50);
                }
                lock (replies) foreach (var reply in replies) Console.WriteLine("host received: " + reply);
                return Count(replies) == args.Length ? 0 : 1;
            }
            finally
            {
                process.StandardInput.WriteLine("quit");
                process.WaitForExit(10000);
                UniReciever.Instance.Release();
            }
        }

        static int Count(List<string> list)
        {
            lock (list) return list.Count;
        }

        // The player side.
        readonly Queue<string> _received = new Queue<string>();
        IntPtr _parent;

        void Start()
        {
            string[] args = Environment.GetCommandLineArgs();
            for (int i = 0; i < args.Length - 1; i++)
                if (args[i] == "-parentHWND") _parent = new IntPtr(long.Parse(args[i + 1]));
            // Messages arrive on the window's thread; they are answered on the frame loop.
            CommunicationComponentManager.Instance.onRecieveMessage += text => { lock (_received) _received.Enqueue(text); };
            UniReciever.Instance.SetMainWindowHandle(_parent);
            UniSender.Instance.SetMsgHwnd(_parent);
            Console.WriteLine("player window " + UniReciever.Instance.MainWindowHandle);
            if (_parent != IntPtr.Zero)
                UniSender.Instance.SendAIData("ready", IntPtr.Zero);
        }

        void Update()
        {
            lock (_received)
            {
                while (_received.Count > 0)
                {
                    string text = _received.Dequeue();
                    Console.WriteLine("received: " + text);
                    UniSender.Instance.SendAIData("echo: " + text, IntPtr.Zero);
                }
            }
        }
    }
}
