using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using LocalServer;
using BestHTTP;
using JaldaRex;
using UnityEngine;

namespace Examples
{
    // 089's HTTP helper (NetworkModule over BestHTTP) against a server such as the local one (mono out/LocalServer.exe 8089 DATA &):
    //   mono out/Examples.exe 089 get HOST PATH            a JSON request (NetworkRequest.Connect); prints the status and answer
    //   mono out/Examples.exe 089 download URL FILE         a big-file download (CDownloadBigFile) with its progress
    // e.g. 089 get localhost:8089 /cs/v0.1/hosts; 089 download http://localhost:8089/cs/v0.1/static/P /tmp/P (a file put in DATA/cs/files/P)
    //   mono out/Examples.exe 089 room [DENTRYID...]       the remote control against the room manager and user centre that
    //     StreamingAssets/JaldaRex/HostConfig.json names: this PC registered (RoomServerManager.GetServerVerificationInfo),
    //     a controller (the local server's RoomController, the phone's part) pairing through the pairing URL, sending each
    //     dentry id and disconnecting, a heartbeat after 60 s, then the PC unregistered and the manager destroyed;
    //     prints each event RoomServerManager raises
    public static class Example089
    {
        public static int Run(string[] args)
        {
            if (args.Length >= 3 && args[0] == "get")
            {
                string answer = null;
                int status = 0;
                var request = new NetworkRequest(args[1], args[2], (response, a) => { answer = response.DataAsText; status = response.StatusCode; }, HTTPMethods.Get);
                request.Connect();
                Wait(() => answer != null);
                Console.WriteLine(answer != null ? status + " " + answer : "no answer");
                return answer != null ? 0 : 1;
            }
            if (args.Length >= 3 && args[0] == "download")
            {
                bool done = false;
                NetworkModule.Instance.CDownloadBigFile(args[1], "", args[2], index => done = true,
                    (index, downloaded, length) => Console.WriteLine("progress " + downloaded + "/" + length));
                Wait(() => done);
                Console.WriteLine(done ? "saved " + args[2] : "not finished");
                return done ? 0 : 1;
            }
            if (args.Length >= 1 && args[0] == "room")
                return Room(args.Skip(1).ToArray());
            Console.Error.WriteLine("usage: 089 get HOST PATH | 089 download URL FILE | 089 room [DENTRYID...]");
            return 2;
        }

        static int Room(string[] dentryIds)
        {
            var manager = RoomServerManager.Instance;
            string url = null;
            bool controller = false, disconnected = false, unregistered = false;
            var received = new List<string>();
            manager.onPPTShellRegisterSuccuss += text => { url = text; Console.WriteLine("onPPTShellRegisterSuccuss: " + text); };
            manager.onControllerRegisterSuccess += (ok, message) => { controller = ok; Console.WriteLine("onControllerRegisterSuccess: " + ok + " " + message.UserName); };
            manager.onTransferDentryIdData += id => { received.Add(id); Console.WriteLine("onTransferDentryIdData: " + id); };
            manager.onControllerDisconnect += () => { disconnected = true; Console.WriteLine("onControllerDisconnect"); };
            manager.onPPTShellUnRegisterSuccuss += () => { unregistered = true; Console.WriteLine("onPPTShellUnRegisterSuccuss"); };
            manager.GetServerVerificationInfo();
            Wait(() => url != null);
            if (url == null)
            {
                Console.WriteLine("not registered: " + (manager.pptShellRegisterErrorMsg.Length > 0 ? manager.pptShellRegisterErrorMsg : "is the local server running where StreamingAssets/" + HostConfig.File + " points?"));
                return 1;
            }

            // The controller app's part on a thread of its own: it waits for the answers the manager gives in its frames.
            var phone = System.Threading.Tasks.Task.Run(() =>
            {
                using (var app = new RoomController("http://" + HostConfig.RoomManagerHost(""), url, "controller-1"))
                {
                    Console.WriteLine("controller registered: result " + app.Register("teacher", "token"));
                    foreach (string id in dentryIds)
                        Console.WriteLine("controller sent " + id + ": ack " + app.Transfer(id));
                    app.Status(1);
                }
            });
            Wait(() => phone.IsCompleted && disconnected);
            if (phone.IsFaulted) Console.WriteLine("controller failed: " + phone.Exception.InnerException.Message);

            // A heartbeat goes 60 s (of frame time) after registering; the manager stays registered when it is answered.
            for (int i = 0; i < 65 * 60; i++)
            {
                PlayerLoopRunner.RunFrame();
                if (i > 60 * 60) Thread.Sleep(2);
            }
            Console.WriteLine("after a heartbeat: registered " + manager.IsPPTShellRegister);

            manager.PPTShellUnRegister();
            Wait(() => unregistered);
            UnityEngine.Object.Destroy(manager.gameObject);
            PlayerLoopRunner.RunFrame();
            Console.WriteLine("controller " + controller + ", dentries " + string.Join(",", received) + ", disconnect " + disconnected + ", unregistered " + unregistered);
            return url != null && controller && received.Count == dentryIds.Length && disconnected && unregistered ? 0 : 1;
        }

        static void Wait(Func<bool> done)
        {
            for (int i = 0; i < 3000 && !done(); i++)
            {
                PlayerLoopRunner.RunFrame();
                Thread.Sleep(5);
            }
        }
    }
}
