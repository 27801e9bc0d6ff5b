// Stand-in for the game lobby server ("lobby": the product, score and play-record service of 107_ResClassify's
// GameLobbyApiService), reached at http://localhost:PORT/lobby/ + the API path (/v0.1/api/...). It keeps JSON documents in
// DATA/lobby/ (see JsonService.cs): apps (given, or made by create_app: app_id, app_name, ownername, owner, icon, resid,
// pkg_resid, version, introduction, type, tenant, game_tags, edu_tags, flag 0 draft / 1 released / 2 sold out), scores,
// collects, plays and online counts made by the requests. The user is the token of the request's MAC header.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace LocalServer.Handlers
{
    internal class LobbyHandler : IServiceHandler
    {
        public string Service => "lobby";

        private const string Api = "v0.1/api/";
        private static readonly JsonRoutes Routes = new JsonRoutes()
            .Add("GET", Api + "product/product/actions/search_app", (c, m) => c.Reply(c.Page(Apps(c).Where(a => Released(a)
                && Contains(a, "app_name", c.Query("word")) && Matches(a, "type", c.Query("type")) && Matches(a, "tenant", c.Query("tenant")))
                .Select(a => ListItem(c, a)))))
            .Add("GET", Api + "product/(?:product|personal|base)/actions/get_app_detail", (c, m) => WithApp(c, c.Query("app_id"), a => c.Reply(Detail(c, a))))
            .Add("POST", Api + "product/product/actions/collect_app", (c, m) => WithApp(c, (string)c.Body["app_id"], a => Mark(c, "collects", (string)a["app_id"], true)))
            .Add("POST", Api + "product/product/actions/cancel_collect_app", (c, m) => WithApp(c, (string)c.Body["app_id"], a => Mark(c, "collects", (string)a["app_id"], false)))
            .Add("GET", Api + "product/product/actions/get_collect_app_list", (c, m) => c.Reply(c.Page(c.Load("collects").Where(k => (string)k["user"] == c.User)
                .Select(k => Find(c, (string)k["app_id"])).Where(a => a != null).Select(a => new JObject
                {
                    ["app_id"] = a["app_id"], ["app_name"] = a["app_name"], ["ownername"] = a["ownername"], ["score"] = Score(c, a)["score"],
                    ["releasetime"] = a["release_time"], ["online"] = Online(c, (string)a["app_id"]), ["icon"] = a["icon"], ["resid"] = a["resid"],
                    ["tags"] = Tags(a),
                }))))
            .Add("POST", Api + "review/review/actions/set_app_score", SetScore)
            .Add("GET", Api + "product/product/actions/get_app_score_info", (c, m) => WithApp(c, c.Query("app_id"), a => c.Reply(Score(c, a))))
            .Add("GET", Api + "product/product/actions/get_user_score_info", (c, m) => WithApp(c, c.Query("app_id"), a => c.Reply(new JObject
            {
                ["app_id"] = a["app_id"], ["version"] = c.Query("version"),
                ["score"] = (int?)(UserScore(c, a, c.Query("version")) ?? new JObject())["score"] ?? 0,
            })))
            .Add("POST", Api + "product/product/actions/add_play_record", (c, m) => WithApp(c, (string)c.Body["app_id"], a =>
            {
                var plays = c.Load("plays");
                plays.Add(new JObject { ["app_id"] = a["app_id"], ["user"] = c.User, ["time"] = DateTime.UtcNow });
                c.Save("plays", plays);
                c.Reply(new JObject());
            }))
            .Add("GET", Api + "product/product/actions/get_play_record", (c, m) => c.Reply(c.Page(c.Load("plays").Where(p => (string)p["user"] == c.User)
                .Reverse().Select(p => (string)p["app_id"]).Distinct().Select(id => Find(c, id)).Where(a => a != null).Select(a => ListItem(c, a)))))
            .Add("POST", Api + "product/stat/actions/add_online", (c, m) => WithApp(c, (string)c.Body["app_id"], a =>
            {
                var online = c.Load("online");
                var entry = c.Find(online, "app_id", (string)a["app_id"]);
                if (entry == null) online.Add(entry = new JObject { ["app_id"] = a["app_id"], ["online"] = 0 });
                entry["online"] = (int)entry["online"] + 1;
                c.Save("online", online);
                c.Reply(new JObject());
            }))
            .Add("GET", Api + "product/product/actions/get_online_count", (c, m) => WithApp(c, c.Query("app_id"), a => c.Reply(new JObject { ["online"] = Online(c, (string)a["app_id"]) })))
            .Add("GET", Api + "search/search/actions/get_app_by_heat", (c, m) => c.Reply(c.Page(Apps(c).Where(Released)
                .OrderByDescending(a => c.Load("plays").Count(p => (string)p["app_id"] == (string)a["app_id"]) + Online(c, (string)a["app_id"]))
                .Take(c.IntQuery("count", 10)).Select(a => ListItem(c, a)))))
            .Add("GET", Api + "product/product/actions/check_name_duplicate", (c, m) => c.Reply(new JObject
            {
                ["is_duplicate"] = Apps(c).Any(a => (string)a["app_name"] == c.Query("app_name") && (string)a["app_id"] != c.Query("app_id")) ? 1 : 0,
            }))
            .Add("GET", Api + "product/product/actions/get_app_res_info", (c, m) => WithApp(c, c.Query("app_id"), a => c.Reply(new JObject
            {
                ["pkg_resid"] = a["pkg_resid"] ?? a["resid"], ["exe_resid"] = a["exe_resid"], ["web_resid"] = a["web_resid"], ["base_pkg_resid"] = a["base_pkg_resid"],
                ["base_exe_resid"] = a["base_exe_resid"], ["width"] = a["width"] ?? 0, ["height"] = a["height"] ?? 0, ["editor_resid"] = a["editor_resid"],
            })))
            .Add("GET", Api + "product/product/actions/get_recommand_app_list", (c, m) => WithApp(c, c.Query("app_id"), a => c.Reply(new JObject
            {
                ["recommand"] = new JArray(Apps(c).Where(o => Released(o) && (string)o["app_id"] != (string)a["app_id"]
                    && Words(o["game_tags"]).Intersect(Words(a["game_tags"])).Any()).Select(o => ListItem(c, o))),
            })))
            .Add("POST", Api + "product/(?:personal|base)/actions/create_app(?:_v1)?", (c, m) =>
            {
                var apps = c.Load("apps");
                var app = c.Body;
                app["app_id"] = Guid.NewGuid().ToString();
                app["owner"] = c.User;
                app["ownername"] = app["ownername"] ?? c.User;
                app["flag"] = 0;
                if (m.Value.Contains("/base/")) app["type"] = "template";
                apps.Add(app);
                c.Save("apps", apps);
                c.Reply(new JObject { ["app_id"] = app["app_id"] });
            })
            .Add("POST", Api + "product/(?:personal|base)/actions/update_app(?:_v1)?", (c, m) => Change(c, (string)c.Body["app_id"], (a, body) => a.Merge(body)))
            .Add("POST", Api + "product/product/actions/release_app(?:_v1)?", (c, m) => Change(c, (string)c.Body["app_id"], (a, body) =>
            {
                a.Merge(body);
                a["flag"] = 1;
                a["release_time"] = DateTime.UtcNow;
            }))
            .Add("POST", Api + "product/product/actions/soldout_app", (c, m) => Change(c, (string)c.Body["app_id"], (a, body) => a["flag"] = 2))
            .Add("POST", Api + "product/product/actions/rename_app", (c, m) => Change(c, (string)c.Body["app_id"], (a, body) => a["app_name"] = body["new_name"]))
            .Add("DELETE", Api + "product/personal/actions/delete_app", (c, m) =>
            {
                var apps = c.Load("apps");
                var app = c.Find(apps, "app_id", c.Query("app_id"));
                if (app == null || (string)app["owner"] != c.User)
                {
                    c.Error(404, "LANNEREX_LOBBY/PRODUCTID_NOT_EXIST", "no app " + c.Query("app_id") + " of yours");
                    return;
                }
                app.Remove();
                c.Save("apps", apps);
                c.Reply(new JObject());
            })
            .Add("GET", Api + "product/personal/actions/get_app_list", (c, m) => c.Reply(c.Page(Apps(c).Where(a => (string)a["owner"] == c.User
                && (string.IsNullOrEmpty(c.Query("status")) || (int?)a["flag"] == c.IntQuery("status", 0))).Select(a => ListItem(c, a)))))
            .Add("GET", Api + "product/base/actions/get_app_list", (c, m) => c.Reply(c.Page(Apps(c).Where(a => (string)a["type"] == "template").Select(a => ListItem(c, a)))));

        public void Handle(HttpListenerContext context, string[] path, string folder)
        {
            Routes.Dispatch(new JsonCall(context, path, folder));
        }

        private static IEnumerable<JObject> Apps(JsonCall c) { return c.Load("apps").OfType<JObject>(); }

        private static JObject Find(JsonCall c, string appId) { return Apps(c).FirstOrDefault(a => (string)a["app_id"] == appId); }

        /// <summary>A seeded app without flag counts as released.</summary>
        private static bool Released(JObject app) { return ((int?)app["flag"] ?? 1) == 1; }

        private static bool Matches(JToken item, string field, string value) { return string.IsNullOrEmpty(value) || (string)item[field] == value; }

        private static bool Contains(JToken item, string field, string words)
        {
            return string.IsNullOrEmpty(words) || ((string)item[field] ?? "").IndexOf(words, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        private static IEnumerable<string> Words(JToken tags)
        {
            return tags == null ? new string[0] : tags.Type == JTokenType.Array ? tags.Select(t => (string)t) : ((string)tags ?? "").Split(',');
        }

        private static JObject Tags(JObject app)
        {
            return new JObject { ["game_tags"] = new JArray(Words(app["game_tags"])), ["edu_tags"] = new JArray(Words(app["edu_tags"])) };
        }

        private static void WithApp(JsonCall c, string appId, Action<JObject> answer)
        {
            var app = Find(c, appId);
            if (app == null) c.Error(404, "LANNEREX_LOBBY/PRODUCTID_NOT_EXIST", "no app " + appId);
            else answer(app);
        }

        /// <summary>Changes the user's own app with the body and answers its app_id.</summary>
        private static void Change(JsonCall c, string appId, Action<JObject, JObject> change)
        {
            var apps = c.Load("apps");
            var app = c.Find(apps, "app_id", appId);
            if (app == null || (string)app["owner"] != c.User)
            {
                c.Error(404, "LANNEREX_LOBBY/PRODUCTID_NOT_EXIST", "no app " + appId + " of yours");
                return;
            }
            change(app, c.Body);
            app["app_id"] = appId;
            c.Save("apps", apps);
            c.Reply(new JObject { ["app_id"] = appId });
        }

        private static void Mark(JsonCall c, string collection, string appId, bool on)
        {
            var marks = c.Load(collection);
            var mark = marks.OfType<JObject>().FirstOrDefault(k => (string)k["app_id"] == appId && (string)k["user"] == c.User);
            if (on && mark == null) marks.Add(new JObject { ["app_id"] = appId, ["user"] = c.User, ["time"] = DateTime.UtcNow });
            if (!on && mark != null) mark.Remove();
            c.Save(collection, marks);
            c.Reply(new JObject());
        }

        private static int Online(JsonCall c, string appId)
        {
            var entry = c.Find(c.Load("online"), "app_id", appId);
            return entry == null ? 0 : (int)entry["online"];
        }

        private static JObject UserScore(JsonCall c, JObject app, string version)
        {
            return c.Load("scores").OfType<JObject>().FirstOrDefault(s => (string)s["app_id"] == (string)app["app_id"] && (string)s["user"] == c.User
                && (string.IsNullOrEmpty(version) || (string)s["version"] == version));
        }

        /// <summary>One score (1 to 5) a user and version; a second one is refused (LANNEREX_LOBBY/ALLREADY_SET_SCORE).</summary>
        private static void SetScore(JsonCall c, Match m)
        {
            var body = c.Body;
            WithApp(c, (string)body["app_id"], app =>
            {
                int score = (int?)body["score"] ?? 0;
                string version = (string)body["version"] ?? (string)app["version"];
                if (score < 1 || score > 5) c.Error(400, "LANNEREX_LOBBY/INVALID_ARGUMENT", "a score is 1 to 5, not " + score);
                else if (UserScore(c, app, version) != null) c.Error(400, "LANNEREX_LOBBY/ALLREADY_SET_SCORE", "already scored " + version);
                else
                {
                    var scores = c.Load("scores");
                    scores.Add(new JObject { ["app_id"] = app["app_id"], ["user"] = c.User, ["version"] = version, ["score"] = score });
                    c.Save("scores", scores);
                    c.Reply(new JObject());
                }
            });
        }

        /// <summary>The app's mean score (one decimal), how many scored it, by star, and the mean for its current version.</summary>
        private static JObject Score(JsonCall c, JObject app)
        {
            var scores = c.Load("scores").Where(s => (string)s["app_id"] == (string)app["app_id"]).Select(s => new { v = (string)s["version"], n = (int)s["score"] }).ToList();
            var current = scores.Where(s => s.v == (string)app["version"]).ToList();
            var info = new JObject
            {
                ["score"] = scores.Count == 0 ? 0 : Math.Round(scores.Average(s => s.n), 1),
                ["scorenumber"] = scores.Count,
                ["last_version_score"] = current.Count == 0 ? 0 : Math.Round(current.Average(s => s.n), 1),
            };
            for (int star = 1; star <= 5; star++) info["score" + star + "number"] = scores.Count(s => s.n == star);
            return info;
        }

        private static JObject ListItem(JsonCall c, JObject app)
        {
            var score = Score(c, app);
            return new JObject
            {
                ["id"] = app["resid"], ["app_id"] = app["app_id"], ["title"] = app["app_name"], ["cover"] = app["icon"], ["author"] = app["ownername"],
                ["description"] = app["introduction"], ["version"] = app["version"], ["online"] = Online(c, (string)app["app_id"]), ["score"] = score["score"],
                ["score_number"] = score["scorenumber"], ["flag"] = app["flag"] ?? 1, ["tags"] = Tags(app), ["update_time"] = app["release_time"],
            };
        }

        private static JObject Detail(JsonCall c, JObject app)
        {
            var score = Score(c, app);
            var mine = UserScore(c, app, (string)app["version"]);
            return new JObject
            {
                ["app_id"] = app["app_id"], ["resid"] = app["resid"], ["app_name"] = app["app_name"], ["ownername"] = app["ownername"],
                ["score"] = ((double)score["score"]).ToString("0.0", System.Globalization.CultureInfo.InvariantCulture), ["scorenumber"] = score["scorenumber"],
                ["releasetime"] = app["release_time"], ["version"] = app["version"], ["introduction"] = app["introduction"], ["update_content"] = app["update_content"],
                ["is_collected"] = c.Load("collects").Any(k => (string)k["app_id"] == (string)app["app_id"] && (string)k["user"] == c.User) ? 1 : 0,
                ["is_set_score"] = mine != null ? 1 : 0, ["user_score"] = mine != null ? (int)mine["score"] : 0, ["icon"] = app["icon"], ["flag"] = app["flag"] ?? 1,
                ["score_info"] = score,
            };
        }
    }
}
