// Stand-in for the user centre (UC) that 002's sign-in layer (and 005 through it) calls, under /uc/{version}/:
//   POST tokens | bearer_tokens {login_name, password}      -> a fresh token for any name: {user_id, access_token, mac_key,
//                                                               mac_algorithm, refresh_token, expires_at, server_time}
//   POST third_tokens {open_id, source_plat, ...}            -> {token: (as above), info: {nick_name}}
//   POST users {mobile | email, password, ...}                -> a registration: the user kept by mobile or e-mail (its
//                                                               sign-in name) and a token as above
//   POST session {session_type, device_id}                   -> {session_id, session_key}
//   PUT  users/{id}/password {old_password, new_password}    -> the user's new token; needs the Authorization header
//                                                               "MAC id=TOKEN,..." of a token of that user, else 401
//   POST smses?lang=L {mobile, opType, country_code, org_name[, session_id, identify_code]} -> {mobile}: a 6-digit code
//                                                               "sent" (kept in smses.json, the phone); a mobile's first
//                                                               send needs no picture code, later ones 400
//                                                               UC/IDENTIFY_CODE_REQUIRED without one, UC/IDENTIFY_CODE_INVALID
//                                                               when it is not the last drawn for session_id
//   GET  session/{id}/identify_code                          -> a PNG of a new 4-digit picture code (kept with the session)
//   PUT  users/password/actions/reset {mobile, mobile_code, new_password, org_name} -> {mobile}; 400 UC/SMS_CODE_INVALID
//                                                               unless mobile_code is the last code sent to mobile;
//                                                               kept in resets.json
//   PUT  users/password/actions/send_email_code?lang=L {session_id, email, ...} -> {email}; 400 for an unknown session;
//                                                               the mail (email, user_id, auth_id deciphered with the
//                                                               session's key, lang, reset_uri, org_name) kept in mails.json
//   GET  users/{id}                                          -> {user_id, user_name, nick_name} (081); needs the Authorization header
//                                                               "MAC id=TOKEN,nonce=N,mac=M" of a token of that user with M its valid
//                                                               HMAC (VLAuthorization's), else 401
//   GET  tokens/{access_token}                               -> {user_id, access_token, ...} of a known token, else 404 (081's remembered login)
//   GET  retrieve_password                                   -> the web page for a forgotten password (HTML; 081's RetrievePwdUrl)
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
            else if (call.Method == "GET" && p == "retrieve_password")
                Server.Send(context, 200, "text/html; charset=utf-8", System.Text.Encoding.UTF8.GetBytes("<html><head><title>Retrieve password</title></head>"
                    + "<body>Enter the mobile number of your account to get a text-message code and set a new password.</body></html>"));
            else if (call.Method == "POST" && p == "third_tokens")
            {
                var body = call.Body;
                string name = body["source_plat"] + ":" + body["open_id"];
                call.Reply(new JObject { ["token"] = NewToken(call, name), ["info"] = new JObject { ["nick_name"] = name } });
            }
            else if (call.Method == "POST" && p == "users")
                call.Reply(NewToken(call, (string)call.Body["mobile"] ?? (string)call.Body["email"]));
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
            {
                var body = call.Body;
                var sms = call.Find(call.Load("smses"), "mobile", (string)body["mobile"]);
                if (sms == null || (string)sms["code"] != (string)body["mobile_code"])
                {
                    Error(call, 400, "UC/SMS_CODE_INVALID", "wrong text-message code");
                    return;
                }
                var resets = call.Load("resets");
                resets.Add(body);
                call.Save("resets", resets);
                call.Reply(new JObject { ["mobile"] = body["mobile"] });
            }
            else if (call.Method == "POST" && p == "smses")
                SendSms(call);
            else if (call.Method == "GET" && Regex.IsMatch(p, "^session/[^/]+/identify_code$"))
            {
                var sessions = call.Load("sessions");
                var session = call.Find(sessions, "session_id", path[2]);
                if (session == null)
                {
                    Error(call, 404, "UC/SESSION_NOT_FOUND", "unknown session");
                    return;
                }
                string code = new Random().Next(10000).ToString("D4");
                session["identify_code"] = code;
                call.Save("sessions", sessions);
                Server.Send(call.Context, 200, "image/png", Picture(code));
            }
            else if (call.Method == "PUT" && p == "users/password/actions/send_email_code")
            {
                var body = call.Body;
                var session = call.Find(call.Load("sessions"), "session_id", (string)body["session_id"]);
                if (session == null)
                {
                    Error(call, 400, "UC/SESSION_NOT_FOUND", "unknown session");
                    return;
                }
                string key = (string)session["session_key"];
                var mails = call.Load("mails");
                mails.Add(new JObject
                {
                    ["email"] = Decrypt((string)body["email"], key), ["user_id"] = Decrypt((string)body["user_id"], key),
                    ["auth_id"] = Decrypt((string)body["auth_id"], key), ["lang"] = call.Query("lang"),
                    ["reset_uri"] = body["reset_uri"], ["org_name"] = body["org_name"],
                });
                call.Save("mails", mails);
                call.Reply(new JObject { ["email"] = body["email"] });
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

        private static void SendSms(JsonCall call)
        {
            var body = call.Body;
            string mobile = (string)body["mobile"];
            var smses = call.Load("smses");
            var sms = call.Find(smses, "mobile", mobile);
            if (sms != null)
            {
                // a repeated send: only with the picture code last drawn for the session named
                string typed = (string)body["identify_code"];
                if (string.IsNullOrEmpty(typed))
                {
                    Error(call, 400, "UC/IDENTIFY_CODE_REQUIRED", "picture code needed");
                    return;
                }
                var session = call.Find(call.Load("sessions"), "session_id", (string)body["session_id"]);
                if (session == null || (string)session["identify_code"] != typed)
                {
                    Error(call, 400, "UC/IDENTIFY_CODE_INVALID", "wrong picture code");
                    return;
                }
                smses.Remove(sms);
            }
            sms = (JObject)body.DeepClone();
            sms["code"] = new Random().Next(1000000).ToString("D6");
            sms["lang"] = call.Query("lang");
            smses.Add(sms);
            call.Save("smses", smses);
            call.Reply(new JObject { ["mobile"] = mobile });
        }

        // 7-segment digits: bits a b c d e f g (top, top right, bottom right, bottom, bottom left, top left, middle)
        private static readonly int[] Segments = { 0x7E, 0x30, 0x6D, 0x79, 0x33, 0x5B, 0x5F, 0x70, 0x7F, 0x7B };

        private static byte[] Picture(string code)
        {
            using (var bmp = new System.Drawing.Bitmap(16 * code.Length + 4, 24))
            using (var g = System.Drawing.Graphics.FromImage(bmp))
            using (var ms = new System.IO.MemoryStream())
            {
                g.Clear(System.Drawing.Color.White);
                for (int i = 0; i < code.Length; i++)
                {
                    int bits = Segments[code[i] - '0'], x = 4 + 16 * i;
                    int[][] rects = { new[] { x, 2, 10, 2 }, new[] { x + 10, 2, 2, 10 }, new[] { x + 10, 12, 2, 10 }, new[] { x, 20, 10, 2 },
                                      new[] { x, 12, 2, 10 }, new[] { x, 2, 2, 10 }, new[] { x, 11, 10, 2 } };
                    for (int s = 0; s < 7; s++)
                        if ((bits & (0x40 >> s)) != 0) g.FillRectangle(System.Drawing.Brushes.Black, rects[s][0], rects[s][1], rects[s][2], rects[s][3]);
                }
                bmp.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                return ms.ToArray();
            }
        }

        // 002's MathMethods.EncryptDES undone: DES (CBC, PKCS7), key and IV the key's first 8 UTF-8 bytes, Base64
        private static string Decrypt(string cipher, string key)
        {
            if (string.IsNullOrEmpty(cipher)) return cipher;
            var k = new byte[8];
            var kb = System.Text.Encoding.UTF8.GetBytes(key ?? "");
            Array.Copy(kb, k, Math.Min(8, kb.Length));
            using (var des = System.Security.Cryptography.DES.Create())
            using (var dec = des.CreateDecryptor(k, k))
            {
                var data = Convert.FromBase64String(cipher);
                return System.Text.Encoding.UTF8.GetString(dec.TransformFinalBlock(data, 0, data.Length));
            }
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
