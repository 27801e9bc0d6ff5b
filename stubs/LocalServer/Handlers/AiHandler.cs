// Stand-in for the AI services that 005 calls (the corpus/chat, intent, conference push, feedback and object-store
// servers; Network.json sends their hosts to /ai/):
//   POST v0.2.1/app/{appid}/user/{uid}/chat {question}  (MAC Authorization needed, else 401)
//        -> {"service":"Chat","question":Q,"answer":REPLY}, or for a phrase with an intent
//           {"service":"NDAI","question":Q,"answer":REPLY,"param":{"intent":INTENT,"slots":[]}}
//   GET  newchat?question=Q&customerId=U                 -> {"answer":REPLY} (the skill "chat")
//   POST v0.2/c/products/skills/events/actions {param:{app_id, event_identity, ...}} -> {"service":"Intent",
//        "event_identity":INTENT,"app_id":APP,"answer":"INTENT done"}
//   GET  v0.1/c/push_events/register_id/{type}/create    -> {"register_id":ID}
//   POST v0.1/c/push_events BODY                          -> queues BODY (as text) for every register id; {"count":N}
//   GET  v0.1/visitor/push_events/{id}                    -> {"res":true,"msg":{"push_event_msg":NEXT}} ("" when none);
//        an unknown id: {"res":true,"msg":"AI_PUSH_EVENT_REGISTER_NOT_FOUND"}
//   POST v0.1/c/assistants/labels/feedbacks BODY          -> kept in feedbacks.json; {"id":N,"result":"success"}
//   GET  {ver}/c/components/{c}/objects/{o}/datas/keys    -> {"count":N,"items":[...]} from objects/{c}/{o}.json
// REPLY: the skill's phrase table, DATA/ai/skills/{appid}.json ([{"match":WORD,"reply":"...{0}...","intent":I}, ...]):
// the first phrase whose match word is in the question (a phrase without one matches any), its reply with the
// question put in for {0}; with no table or no phrase: "{0}".
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json.Linq;

namespace LocalServer.Handlers
{
    internal class AiHandler : IServiceHandler
    {
        public string Service => "ai";

        private static readonly JsonRoutes Routes = new JsonRoutes()
            .Add("POST", @"v[^/]+/app/([^/]*)/user/([^/]*)/chat", (call, m) =>
            {
                if (!(call.Context.Request.Headers["Authorization"] ?? "").StartsWith("MAC id=\""))
                {
                    call.Error(401, "AI/AUTH_DENIED", "no MAC Authorization");
                    return;
                }
                string question = (string)call.Body["question"] ?? "";
                var phrase = FindPhrase(call.Folder, m.Groups[1].Value, question);
                var answer = new JObject { ["service"] = "Chat", ["question"] = question, ["answer"] = Reply(phrase, question) };
                if (phrase != null && phrase["intent"] != null)
                {
                    answer["service"] = "NDAI";
                    answer["param"] = new JObject { ["intent"] = phrase["intent"], ["slots"] = new JArray() };
                }
                call.Reply(answer);
            })
            .Add("GET", "newchat", (call, m) =>
            {
                string question = call.Query("question") ?? "";
                call.Reply(new JObject { ["answer"] = Reply(FindPhrase(call.Folder, "chat", question), question) });
            })
            .Add("POST", @"v[^/]+/c/products/skills/events/actions", (call, m) =>
            {
                var param = call.Body["param"] as JObject ?? new JObject();
                string intent = (string)param["event_identity"] ?? "";
                call.Reply(new JObject { ["service"] = "Intent", ["event_identity"] = intent, ["app_id"] = param["app_id"], ["answer"] = intent + " done" });
            })
            .Add("GET", @"v[^/]+/c/push_events/register_id/([^/]*)/create", (call, m) =>
            {
                var ids = call.Load("registers");
                var id = Guid.NewGuid().ToString("N");
                ids.Add(new JObject { ["register_id"] = id, ["type"] = m.Groups[1].Value, ["queue"] = new JArray() });
                call.Save("registers", ids);
                call.Reply(new JObject { ["register_id"] = id });
            })
            .Add("POST", @"v[^/]+/c/push_events", (call, m) =>
            {
                var ids = call.Load("registers");
                string text = Encoding.UTF8.GetString(call.RawBody);
                foreach (JObject r in ids) ((JArray)r["queue"]).Add(text);
                call.Save("registers", ids);
                call.Reply(new JObject { ["count"] = ids.Count });
            })
            .Add("GET", @"v[^/]+/visitor/push_events/([^/]*)", (call, m) =>
            {
                var ids = call.Load("registers");
                var r = call.Find(ids, "register_id", m.Groups[1].Value);
                if (r == null)
                {
                    call.Reply(new JObject { ["res"] = true, ["msg"] = "AI_PUSH_EVENT_REGISTER_NOT_FOUND" });
                    return;
                }
                var queue = (JArray)r["queue"];
                string next = queue.Count > 0 ? (string)queue[0] : "";
                if (queue.Count > 0) queue.RemoveAt(0);
                call.Save("registers", ids);
                call.Reply(new JObject { ["res"] = true, ["msg"] = new JObject { ["push_event_msg"] = next } });
            })
            .Add("POST", @"v[^/]+/c/assistants/labels/feedbacks", (call, m) =>
            {
                var all = call.Load("feedbacks");
                var item = call.Body;
                item["id"] = all.Count + 1;
                all.Add(item);
                call.Save("feedbacks", all);
                call.Reply(new JObject { ["id"] = item["id"], ["result"] = "success" });
            })
            .Add("GET", @"v[^/]+/c/components/([^/]*)/objects/([^/]*)/datas/keys", (call, m) =>
            {
                string file = Path.Combine(call.Folder, "objects", m.Groups[1].Value, m.Groups[2].Value + ".json");
                var items = File.Exists(file) ? JArray.Parse(File.ReadAllText(file, Encoding.UTF8)) : new JArray();
                call.Reply(new JObject { ["count"] = items.Count, ["items"] = items });
            });

        public void Handle(HttpListenerContext context, string[] path, string folder)
        {
            var call = new JsonCall(context, path, folder);
            Routes.Dispatch(call);
        }

        private static JObject FindPhrase(string folder, string skill, string question)
        {
            string file = Path.Combine(folder, "skills", Path.GetFileName(skill) + ".json");
            if (!File.Exists(file)) return null;
            return JArray.Parse(File.ReadAllText(file, Encoding.UTF8)).OfType<JObject>().FirstOrDefault(p =>
            {
                string match = (string)p["match"];
                return string.IsNullOrEmpty(match) || question.IndexOf(match, StringComparison.OrdinalIgnoreCase) >= 0;
            });
        }

        private static string Reply(JObject phrase, string question)
        {
            string template = phrase == null ? "{0}" : (string)phrase["reply"] ?? "{0}";
            return template.Replace("{0}", question);
        }
    }
}
