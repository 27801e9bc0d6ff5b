// Stand-in for Facebook's Graph API that 002's FacebookLogin asks (Network.json sends facebook.example to /facebook/):
//   GET me?access_token=T  -> {"id":T,"name":T}: any token is a user, named and numbered by the token;
//                             without a token 400 {"error":{"message":...,"type":"OAuthException","code":2500}}
using System.Net;
using Newtonsoft.Json.Linq;

namespace LocalServer.Handlers
{
    internal class FacebookHandler : IServiceHandler
    {
        public string Service => "facebook";

        private static readonly JsonRoutes Routes = new JsonRoutes()
            .Add("GET", "me", (call, m) =>
            {
                string token = call.Query("access_token");
                if (string.IsNullOrEmpty(token))
                    Server.Reply(call.Context, 400, "{\"error\":{\"message\":\"An active access token must be used\",\"type\":\"OAuthException\",\"code\":2500}}");
                else call.Reply(new JObject { ["id"] = token, ["name"] = token });
            });

        public void Handle(HttpListenerContext context, string[] path, string folder)
        {
            Routes.Dispatch(new JsonCall(context, path, folder));
        }
    }
}
