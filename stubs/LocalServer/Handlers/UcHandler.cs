// Stand-in for the user centre (UC) that 002's sign-in layer (and 005 through it) calls, under /uc/{version}/:
//   POST tokens | bearer_tokens {login_name, password}      -> a fresh token for any name: {user_id, access_token, mac_key,
//                                                               mac_algorithm, refresh_token, expires_at, server_time}
//   POST third_tokens {open_id, source_plat, ...}            -> {token: (as above), info: {nick_name}}
//   POST session {session_type, device_id}                   -> {session_id, session_key}
//   PUT  users/{id}/password {old_password, new_password}    -> the user's new token; needs the Authorization header
//                                                               "MAC id=TOKEN,..." of a token of that user, else 401
//   PUT  users/password/actions/reset {mobile, ...}          -> {mobile}
//   PUT  users/password/actions/send_email_code?lang=L {session_id, email, ...} -> {email}; 400 for an unknown session
//   GET  users/{id}                                          -> {user_id, user_name, nick_name} (081); needs the Authorization header
//                                                               "MAC id=TOKEN,nonce=N,mac=M" of a token of that user with M its valid
//                                                               HMAC (VLAuthorization's), else 401
//   GET  tokens/{access_token}                               -> {user_id, access_token, ...} of a known token, else 404 (081's remembered login)
// A user's id is kept by name (DATA/uc/users.json), tokens and sessions in tokens.json and sessions.json.
// Errors: {"code":"UC/...","message":...}.
using System;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace LocalServer.Handlers
{
    internal class UcHandler : IServiceHandler
    {
        public string Service => "uc";

        public void Handle(HttpListenerContext context, string[] path, string folder)
        {
            var call = new JsonCall(context, path.Skip(1).ToArray(), folder);
            string p = call.Path;
            if (call.Method == "POST" && (p == "tokens" || p == "bearer_tokens"))
                call.Reply(NewToken(call, (string)call.Body["login_name"]));
            else if (call.Method == "POST" && p == "third_tokens")
            {
                var body = call.Body;
                string name = body["source_plat"] + ":" + body["open_id"];
                call.Reply(new JObject { ["token"] = NewToken(call, name), ["info"] = new JObject { ["nick_name"] = name } });
            }
            else if (call.Method == "POST" && p == "session")
            {
                var sessions = call.Load("sessions");
                var session = new JObject { ["session_id"] = Guid.NewGuid().ToString("N"), ["session_key"] = Guid.NewGuid().ToString("N").Substring(0, 8) };
                sessions.Add(session);
                call.Save("sessions", sessions);
                call.Reply(session);
            }
            else if (call.Method == "PUT" && Regex.IsMatch(p, "^users/[^/]+/password$"))
            {
                string userId = path[2];
                var token = call.Find(call.Load("tokens"), "access_token", call.User);
                if (token == null || (string)token["user_id"] != userId)
                {
                    Error(call, 401, "UC/AUTH_DENIED", "no token of user " + userId);
                    return;
                }
                if (string.IsNullOrEmpty((string)call.Body["new_password"]))
                {
                    Error(call, 400, "UC/PASSWORD_EMPTY", "no new password");
                    return;
                }
                call.Reply(NewToken(call, (string)token["login_name"]));
            }
            else if (call.Method == "PUT" && p == "users/password/actions/reset")
                call.Reply(new JObject { ["mobile"] = call.Body["mobile"] });
            else if (call.Method == "PUT" && p == "users/password/actions/send_email_code")
            {
                var body = call.Body;
                if (call.Find(call.Load("sessions"), "session_id", (string)body["session_id"]) == null)
                    Error(call, 400, "UC/SESSION_NOT_FOUND", "unknown session");
                else call.Reply(new JObject { ["email"] = body["email"] });
            }
            else if (call.Method == "GET" && Regex.IsMatch(p, "^users/[^/]+$"))
            {
                var token = call.Find(call.Load("tokens"), "access_token", call.User);
                if (token == null || (string)token["user_id"] != path[2] || !MacValid(context, (string)token["mac_key"]))
                {
                    Error(call, 401, "UC/AUTH_INVALID_TOKEN", "no valid signature of user " + path[2]);
                    return;
                }
                string name = (string)token["login_name"];
                call.Reply(new JObject { ["user_id"] = token["user_id"], ["user_name"] = name, ["nick_name"] = name });
            }
            else if (call.Method == "GET" && Regex.IsMatch(p, "^tokens/[^/]+$"))
            {
                var token = call.Find(call.Load("tokens"), "access_token", path[2]);
                if (token == null) Error(call, 404, "UC/AUTH_TOKEN_NOT_FOUND", "unknown token");
                else call.Reply(new JObject { ["user_id"] = token["user_id"], ["access_token"] = token["access_token"], ["mac_key"] = token["mac_key"] });
            }
            else Error(call, 404, "UC/NOT_FOUND", call.Method + " " + p);
        }

        private static JObject NewToken(JsonCall call, string name)
        {
            name = name ?? "";
            var users = call.Load("users");
            var user = call.Find(users, "login_name", name);
            if (user == null)
            {
                user = new JObject { ["login_name"] = name, ["user_id"] = (100001 + users.Count).ToString() };
                users.Add(user);
                call.Save("users", users);
            }
            var now = DateTime.UtcNow;
            var token = new JObject
            {
                ["user_id"] = user["user_id"],
                ["access_token"] = Guid.NewGuid().ToString("N").ToUpperInvariant(),
                ["mac_key"] = Guid.NewGuid().ToString("N").Substring(0, 10),
                ["mac_algorithm"] = "hmac-sha-256",
                ["refresh_token"] = Guid.NewGuid().ToString("N"),
                ["expires_at"] = now.AddDays(7).ToString("yyyy-MM-ddTHH:mm:ss.fffzz00"),
                ["server_time"] = now.ToString("yyyy-MM-ddTHH:mm:ss.fffzz00"),
            };
            var tokens = call.Load("tokens");
            var kept = (JObject)token.DeepClone();
            kept["login_name"] = name;
            tokens.Add(kept);
            call.Save("tokens", tokens);
            return token;
        }

        /// <summary>Whether the request's MAC header holds Base64(HMAC-SHA256(key, nonce\nMETHOD\npath?query\nhost\n)).</summary>
        private static bool MacValid(HttpListenerContext context, string macKey)
        {
            var m = Regex.Match(context.Request.Headers["Authorization"] ?? "", "nonce=\"([^\"]*)\",\\s*mac=\"([^\"]*)\"");
            if (!m.Success) return false;
            var url = context.Request.Url;
            string text = m.Groups[1].Value + "\n" + context.Request.HttpMethod.ToUpperInvariant() + "\n" + url.PathAndQuery + "\n" + url.Host + "\n";
            using (var hmac = new System.Security.Cryptography.HMACSHA256(System.Text.Encoding.UTF8.GetBytes(macKey ?? "")))
                return Convert.ToBase64String(hmac.ComputeHash(System.Text.Encoding.UTF8.GetBytes(text))) == m.Groups[2].Value;
        }

        private static void Error(JsonCall call, int status, string code, string message)
        {
            Server.Reply(call.Context, status, Server.Json("code", code, "message", message));
        }
    }
}
