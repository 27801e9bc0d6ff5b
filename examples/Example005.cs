using System;
using System.Threading;
using AIWebComponent;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Examples
{
    // 005's AI client against the stand-ins that 002's Network.json points at (mono out/LocalServer.exe 8002 DATA &):
    //   mono out/Examples.exe 005 USER APPID QUESTION...
    // AIWebModule.Initialize signs USER in to the user centre; each QUESTION is asked (RequestAIWebServer: the corpus server
    // of APPID, whose phrases are DATA/ai/skills/APPID.json, going on to the intent server for a phrase with an intent) and
    // its answer printed; then feedback on the last answer is sent (CreateFeedback) and its outcome printed.
    //   mono out/Examples.exe 005 admin USER APPID SKILLID
    // signs USER in, prints the skill's admin page address (GetAIBackEndUrl: the skill host as Network.json maps it, with
    // the user's tokens) and opens it in the system's browser (OpenAIBackendInExplorer), then loads the page as the browser
    // does and prints its status and title.
    public static class Example005
    {
        public static int Run(string[] args)
        {
            if (args.Length == 4 && args[0] == "admin") return Admin(args[1], args[2], args[3]);
            if (args.Length < 3)
            {
                Console.Error.WriteLine("usage: 005 USER APPID QUESTION... | 005 admin USER APPID SKILLID");
                return 2;
            }
            bool? signedIn = null;
            AIWebModule.Instance.Initialize(new AIWebParam { userName = args[0], appid = args[1] }, ok => signedIn = ok);
            Wait(() => signedIn != null);
            Console.WriteLine("signed in: " + (signedIn == true) + ", user " + AIWebModule.Instance.Param.userId);
            if (signedIn != true) return 1;
            string answer = null;
            for (int i = 2; i < args.Length; i++)
            {
                answer = null;
                AIWebModule.Instance.RequestAIWebServer(args[i], (q, a) => answer = a, e => answer = "failed: " + e);
                Wait(() => answer != null);
                Console.WriteLine(args[i] + " -> " + (answer ?? "no answer"));
            }
            if (answer == null || !answer.StartsWith("{", StringComparison.Ordinal)) return 1;
            var json = JObject.Parse(answer);
            bool? feedback = null;
            AIWebModule.Instance.CreateFeedback((string)(json["event_identity"] ?? json["service"]), (string)json["answer"], "[]", ok => feedback = ok);
            Wait(() => feedback != null);
            Console.WriteLine("feedback: " + (feedback == true));
            return feedback == true ? 0 : 1;
        }

        static int Admin(string user, string appid, string skillId)
        {
            bool? signedIn = null;
            AIWebModule.Instance.Initialize(new AIWebParam { userName = user, appid = appid }, ok => signedIn = ok);
            Wait(() => signedIn != null);
            if (signedIn != true) return 1;
            string url = AIWebModule.Instance.GetAIBackEndUrl(skillId);
            Console.WriteLine("admin page: " + url);
            try
            {
                AIWebModule.Instance.OpenAIBackendInExplorer(skillId);
                Console.WriteLine("browser: opened");
            }
            catch (System.ComponentModel.Win32Exception e)
            {
                Console.WriteLine("browser: " + e.Message);
            }
            try
            {
                string page = new System.Net.WebClient().DownloadString(url);
                var title = System.Text.RegularExpressions.Regex.Match(page, "<title>(.*?)</title>").Groups[1].Value;
                Console.WriteLine("page: 200 " + title);
                return 0;
            }
            catch (System.Net.WebException e)
            {
                Console.WriteLine("page: " + e.Message);
                return 1;
            }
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
