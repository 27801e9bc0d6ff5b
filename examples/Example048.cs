using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using GarreLor;
using ResClassify;
using ResClassify.Scripts.Service;
using ResManagerPlugin.Scripts;
using ResTransfer;
using ResTransfer.UserCenter;
using UniRx;
using UnityEngine;

namespace Examples
{
    // 048's personal store (the user's "MYDOUDLE" folder) as 010's PaintMgr uses it, against the resource platform's stand-in
    // (mono out/LocalServer.exe 8084 DATA &). The host's part: the business server at SERVER/bs (107), the resource service
    // and content server at SERVER/res and SERVER/cs (110 and 151's factory, cache ./ResManagerCache), user "example".
    //   mono out/Examples.exe 048 SERVER upload FILE         uploads a copy of FILE into the folder: the new resource id
    //   mono out/Examples.exe 048 SERVER download ID         fetches the resource's file: its local path, with the progress
    //   mono out/Examples.exe 048 SERVER update ID FILE      replaces the resource (deleted, FILE uploaded): the new id
    //   mono out/Examples.exe 048 SERVER delete ID
    public static class Example048
    {
        public static int Run(string[] args)
        {
            if (args.Length < 3) return Usage();
            string server = args[0].TrimEnd('/') + "/";
            ResInfoConfig.Instance.SetServerHost(server + "bs/");
            ResClassifyComponent.Instance.Init(true);
            ResClassify.Authentication.InitAuthorization("example", "example-key", DateTime.Now, DateTime.Now, false);
            Context.ApplicationContext.Instance.GetBundle().PutValue("UserInfo.UserId", "example");
            ResTransferCompontent.Instance.Init(server + "res", server + "cs", server + "uc", "", "", null, null);
            ResTransferCompontent.Instance.SetMacToken(new UcMacToken("example", DateTime.Now, "example-key", "example"));
            ResFactory.Instance.Init(new Uri(server).Authority + "/cs", server + "res", Path.GetFullPath("ResManagerCache") + "/", false, "048");

            var mgr = ResMgr.Instance;
            // The folder is looked up (made on the first run) as ResMgr starts; an upload or update waits for its id.
            if (!Frames(() => FolderReady())) return Fail("the MYDOUDLE folder is not there: is the stand-in running at " + server + "?");

            string answer = null;
            switch (args[1])
            {
                case "upload":
                    mgr.UploadRes(Path.GetFullPath(args[2]), ResType.Image, id => answer = "uploaded: " + id);
                    break;
                case "update":
                    mgr.UpdateRes(Path.GetFullPath(args[3]), ResType.Image, args[2], id => answer = "replaced " + args[2] + " by " + id);
                    break;
                case "download":
                    mgr.DownloadRes(args[2], path => answer = "downloaded: " + path, p => Console.WriteLine("progress " + p));
                    break;
                case "delete":
                    mgr.DeleteRes(args[2], ok => answer = ok ? "deleted " + args[2] : "not deleted");
                    break;
                default:
                    return Usage();
            }
            if (!Frames(() => answer != null)) return Fail("no answer");
            Console.WriteLine(answer);
            return answer.StartsWith("not") ? 1 : 0;
        }

        private static bool FolderReady()
        {
            var list = Example107.Wait(PersonalApiService.Instance.GetPersonalRepNodeList());
            return list != null && list.Any(f => f.name == "MYDOUDLE");
        }

        private static bool Frames(Func<bool> done)
        {
            var watch = Stopwatch.StartNew();
            while (!done() && watch.Elapsed.TotalSeconds < 30)
            {
                PlayerLoopRunner.RunFrame();
                System.Threading.Thread.Sleep(5);
            }
            return done();
        }

        private static int Fail(string message)
        {
            Console.WriteLine(message);
            return 1;
        }

        private static int Usage()
        {
            Console.WriteLine("usage: mono out/Examples.exe 048 SERVER upload FILE | download ID | update ID FILE | delete ID");
            return 2;
        }
    }
}
