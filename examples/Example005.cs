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
    public static class Example005
    {
        public static int Run(string[] args)
        {
            if (args.Length < 3)
            {
                Console.Error.WriteLine("usage: 005 USER APPID QUESTION...");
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
