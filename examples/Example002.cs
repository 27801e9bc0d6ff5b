using System;
using System.Threading;
using PriviZo.Network.Login;
using UnityEngine;

namespace Examples
{
    // 002's third-party sign-ins against the stand-ins that 002's Network.json points at (mono out/LocalServer.exe 8002 DATA &):
    //   mono out/Examples.exe 002 wechat CODE [APPID [SECRET]]   WeChatLogin.UCWeChatLogin: the code exchanged for WeChat's
    //                                                           token, then the user centre's token for WeChat's user
    //   mono out/Examples.exe 002 facebook TOKEN                 FacebookLogin.UCFacebookLogin: Facebook's user of the token,
    //                                                           then the user centre's token for that user
    //   mono out/Examples.exe 002 bearer NAME [PASSWORD]         BearerLogin.BearerTokenLogin: the user centre's bearer token
    //                                                           for NAME
    // Prints the signed-in user, or the failed request's status and answer.
    public static class Example002
    {
        public static int Run(string[] args)
        {
            if (args.Length < 2 || (args[0] != "wechat" && args[0] != "facebook" && args[0] != "bearer"))
            {
                Console.Error.WriteLine("usage: 002 wechat CODE [APPID [SECRET]] | 002 facebook TOKEN | 002 bearer NAME [PASSWORD]");
                return 2;
            }
            string result = null;
            var login = new LoginData("", "");
            var request = new ThirdTokenRequestData { app_id = args.Length > 2 ? args[2] : "APPID", org_name = "ORG" };
            UnityEngine.Events.UnityAction<LoginData> done = d => result = d == null ? "failed: no sign-in" : "signed in: user " + d.user_id + ", nick " + d.nickName
                + ", token " + d.access_token + ", mac key " + d.mac_key;
            UnityEngine.Events.UnityAction<BestHTTP.HTTPRequest, object[]> failed = (r, a) =>
                result = "failed: " + (r.Response == null ? r.State.ToString() : r.Response.StatusCode + " " + r.Response.DataAsText);
            if (args[0] == "bearer") new BearerLogin().BearerTokenLogin(args[1], args.Length > 2 ? args[2] : "", done);
            else if (args[0] == "wechat") new WeChatLogin().UCWeChatLogin(args[1], args.Length > 3 ? args[3] : "SECRET", request, login, done, failed);
            else new FacebookLogin().UCFacebookLogin(args[1], request, login, done, failed);
            for (int i = 0; i < 3000 && result == null; i++)
            {
                PlayerLoopRunner.RunFrame();
                Thread.Sleep(5);
            }
            Console.WriteLine(result ?? "no answer");
            return result != null && result.StartsWith("signed in", StringComparison.Ordinal) ? 0 : 1;
        }
    }
}
