// Stand-in for WeChat's sign-in (OAuth) service that 002's WeChatLogin asks (Network.json sends wechat.example to /wechat/):
//   GET sns/oauth2/access_token?appid=A&secret=S&code=C&grant_type=authorization_code
//       -> a fresh token for any code: {access_token, expires_in, refresh_token, openid, scope, unionid}, the user's open id
//          being the code; without a code 400 {"errcode":41008,"errmsg":"missing code"}
using System;
using System.Net;
using Newtonsoft.Json.Linq;

namespace LocalServer.Handlers
{
    internal class WechatHandler : IServiceHandler
    {
        public string Service => "wechat";

        private static readonly JsonRoutes Routes = new JsonRoutes()
            .Add("GET", "sns/oauth2/access_token", (call, m) =>
            {
                string code = call.Query("code");
                if (string.IsNullOrEmpty(code))
                {
                    Server.Reply(call.Context, 400, "{\"errcode\":41008,\"errmsg\":\"missing code\"}");
                    return;
                }
                call.Reply(new JObject
                {
                    ["access_token"] = Guid.NewGuid().ToString("N"), ["expires_in"] = "7200", ["refresh_token"] = Guid.NewGuid().ToString("N"),
                    ["openid"] = code, ["scope"] = "snsapi_login", ["unionid"] = code,
                });
            });

        public void Handle(HttpListenerContext context, string[] path, string folder)
        {
            Routes.Dispatch(new JsonCall(context, path, folder));
        }
    }
}
