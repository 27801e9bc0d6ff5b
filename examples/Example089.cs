using System;
using System.Threading;
using BestHTTP;
using JaldaRex;
using UnityEngine;

namespace Examples
{
    // 089's HTTP helper (NetworkModule over BestHTTP) against a server such as the local one (mono out/LocalServer.exe 8089 DATA &):
    //   mono out/Examples.exe 089 get HOST PATH            a JSON request (NetworkRequest.Connect); prints the status and answer
    //   mono out/Examples.exe 089 download URL FILE         a big-file download (CDownloadBigFile) with its progress
    // e.g. 089 get localhost:8089 /cs/v0.1/hosts; 089 download http://localhost:8089/cs/v0.1/static/P /tmp/P (a file put in DATA/cs/files/P)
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
            Console.Error.WriteLine("usage: 089 get HOST PATH | 089 download URL FILE");
            return 2;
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
