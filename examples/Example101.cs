using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using MessageCommunication;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Examples
{
    // mono out/Examples.exe 101 host PLAYER_ARGS...   (--load PlayerShellPlugin --mediainfo JSON [--windowinfo JSON] [--configinfo JSON])
    // Does the player-shell program's part, which is not in the tree. Its host (a window of class "101PPT" in the
    // stand-in window system stubs/UnityWnd) starts `UnityPlayer.exe --start Examples.Example101 PLAYER_ARGS -parentHWND HOST`,
    // prints what the player sends its window ("host got: JSON", through 061's UniReciever) and passes on its standard
    // input: a line of JSON (a CopyDataTransit, e.g. {"code":42,"data":"true"}) is a command sent to the player's window
    // (class UnityWndClass under the host's) as WM_COPYDATA with dwData 40300, any other line goes to the player's input.
    // Example101 started by the player is the program's first scene: the main canvas tagged MainCanvas, the Main Camera,
    // the BaseLight and the EventSystem for 101's PlayerShellPlugin.
    public class Example101 : MonoBehaviour
    {
        void Awake()
        {
            var canvas = new GameObject("MainCanvas");
            canvas.tag = "MainCanvas";
            canvas.AddComponent<RectTransform>();
            canvas.AddComponent<Canvas>();
            canvas.AddComponent<CanvasScaler>();
            var camera = new GameObject("Main Camera");
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();
            new GameObject("BaseLight").AddComponent<Light>();
            var events = new GameObject("EventSystem");
            events.AddComponent<EventSystem>();
            events.AddComponent<StandaloneInputModule>();
        }

        [DllImport("Data/Plugins/libUnityWnd.so")]
        static extern IntPtr CreateWindowEx(uint exStyle, string className, string windowName, uint style, int x, int y,
            int width, int height, IntPtr parent, IntPtr menu, IntPtr instance, IntPtr param);

        public static int Run(string[] args)
        {
            if (args.Length < 1 || args[0] != "host")
            {
                Console.Error.WriteLine("usage: 101 host PLAYER_ARGS... (commands on standard input)");
                return 2;
            }
            IntPtr host = CreateWindowEx(0, "101PPT", "host", 0, 0, 0, 800, 600, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
            CommunicationComponentManager.Instance.onRecieveMessage += text => Console.WriteLine("host got: " + text);
            UniReciever.Instance.SetMainWindowHandle(IntPtr.Zero);
            string player = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "UnityPlayer.exe");
            string playerArgs = string.Join(" ", args.Skip(1).Select(a => "\"" + a.Replace("\"", "\\\"") + "\""));
            var process = Process.Start(new ProcessStartInfo("mono", "\"" + player + "\" --start Examples.Example101 " + playerArgs + " -parentHWND " + host)
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
            });
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (!line.StartsWith("{"))
                {
                    process.StandardInput.WriteLine(line);
                    continue;
                }
                byte[] bytes = Encoding.UTF8.GetBytes(line);
                var cds = new COPYDATASTRUCT { dwData = (IntPtr)40300, cbData = bytes.Length, lpData = Marshal.AllocHGlobal(bytes.Length) };
                Marshal.Copy(bytes, 0, cds.lpData, bytes.Length);
                UniCore.SendMessage(UniCore.FindWndEx(host, IntPtr.Zero, "UnityWndClass", Application.productName), 0x004A, (int)host, ref cds);
                Marshal.FreeHGlobal(cds.lpData);
            }
            process.StandardInput.Close();
            process.WaitForExit();
            UniReciever.Instance.Release();
            return process.ExitCode;
        }
    }
}
