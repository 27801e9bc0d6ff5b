using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Examples
{
    // PLAYER_WINDOW_PORT=P PLAYER_HOST_PORT=H mono out/UnityPlayer.exe --start Examples.Example101 --load PlayerShellPlugin
    //     --mediainfo JSON [--windowinfo JSON] [--configinfo JSON]
    // Does the player-shell program's part, which is not in the tree: its first scene (the main canvas tagged
    // MainCanvas, the Main Camera, the BaseLight, the EventSystem) for 101's PlayerShellPlugin, and the host's window (the UDP port H of
    // the stand-in window system), printing what the player sends it ("host got: JSON"). The host's commands go to the
    // player's window P as datagrams of JSON (a CopyDataTransit), e.g. `echo '{"code":42,"data":"true"}' > /dev/udp/127.0.0.1/P`.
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

            int port;
            if (int.TryParse(Environment.GetEnvironmentVariable("PLAYER_HOST_PORT"), out port))
            {
                var host = new UdpClient(new IPEndPoint(IPAddress.Loopback, port));
                new Thread(() =>
                {
                    var from = new IPEndPoint(IPAddress.Any, 0);
                    while (true) Console.WriteLine("host got: " + Encoding.UTF8.GetString(host.Receive(ref from)));
                }) { IsBackground = true }.Start();
            }
        }
    }
}
