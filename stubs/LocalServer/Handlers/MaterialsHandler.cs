// Stand-in for the lab's materials service (element packages and code packages of the virtual lab, 149). It reads
// the published materials from <data>/materials/materials.json, an array of
//   {"id","name","cname","version","terminal","type","status","crc","min_player_version","sub_class","file"}
// where "file" is the package's path in the content server (cs), whose static route serves it; the answers carry
// "url" = http://HOST/cs/v0.1/static/<file> in its place.
//   GET  /materials/v0.1/materials/urls?terminal=T&statuses=S[&codes=ID][&max_player_version=V]
//        -> the materials that match (terminal and status equal, id equal when codes is given, min_player_version
//           not above V when given)
//   POST /materials/v0.1/materials/urls   body [{"terminal","statuses","codes"|"type"},...]
//        -> the materials matching any of the requests (by id, or by type Generic/Business), each once
//   GET  /materials/v0.1/materials/versions/latest?terminal=T&statuses=S[&max_player_version=V]
//        -> of each id the matching material of the highest version
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json.Linq;

namespace LocalServer.Handlers
{
    internal class MaterialsHandler : IServiceHandler
    {
        public string Service => "materials";

        public void Handle(HttpListenerContext context, string[] path, string folder)
        {
            string method = context.Request.HttpMethod;
            string route = string.Join("/", path);
            var query = context.Request.QueryString;
            if (route == "v0.1/materials/urls" && method == "GET")
            {
                Answer(context, Load(context, folder).Where(m => Matches(m, query["terminal"], query["statuses"], query["codes"], null, query["max_player_version"])));
                return;
            }
            if (route == "v0.1/materials/urls" && method == "POST")
            {
                var requests = JArray.Parse(Encoding.UTF8.GetString(Server.ReadBody(context)));
                var all = Load(context, folder);
                var found = new List<JObject>();
                foreach (JObject request in requests)
                {
                    foreach (var m in all.Where(m => Matches(m, (string)request["terminal"], (string)request["statuses"], (string)request["codes"], (string)request["type"], null)))
                    {
                        if (!found.Contains(m)) found.Add(m);
                    }
                }
                Answer(context, found);
                return;
            }
            if (route == "v0.1/materials/versions/latest" && method == "GET")
            {
                var latest = Load(context, folder)
                    .Where(m => Matches(m, query["terminal"], query["statuses"], null, null, query["max_player_version"]))
                    .GroupBy(m => (string)m["id"])
                    .Select(g => g.OrderByDescending(m => Parse((string)m["version"])).First());
                Answer(context, latest);
                return;
            }
            Server.Reply(context, 404, Server.Json("error", method + " " + context.Request.Url.AbsolutePath + " is not served here"));
        }

        private static List<JObject> Load(HttpListenerContext context, string folder)
        {
            string file = Path.Combine(folder, "materials.json");
            var list = File.Exists(file) ? JArray.Parse(File.ReadAllText(file)).OfType<JObject>().ToList() : new List<JObject>();
            string cs = "http://" + context.Request.Url.Authority + "/cs/v0.1/static/";
            foreach (var m in list)
            {
                m["id"] = (string)m["id"];
                if (m["file"] != null) m["url"] = cs + string.Join("/", ((string)m["file"]).Split('/').Select(Uri.EscapeDataString));
                m.Remove("file");
            }
            return list;
        }

        private static bool Matches(JObject m, string terminal, string status, string code, string type, string maxPlayerVersion)
        {
            if (!string.IsNullOrEmpty(terminal) && !string.Equals((string)m["terminal"], terminal, StringComparison.OrdinalIgnoreCase)) return false;
            if (!string.IsNullOrEmpty(status) && !string.Equals((string)m["status"], status, StringComparison.OrdinalIgnoreCase)) return false;
            if (!string.IsNullOrEmpty(code) && (string)m["id"] != code) return false;
            if (!string.IsNullOrEmpty(type) && !string.Equals((string)m["type"], type, StringComparison.OrdinalIgnoreCase)) return false;
            if (!string.IsNullOrEmpty(maxPlayerVersion) && Parse((string)m["min_player_version"]) > Parse(maxPlayerVersion)) return false;
            return true;
        }

        private static Version Parse(string text)
        {
            Version v;
            return Version.TryParse(text ?? "", out v) ? v : new Version(0, 0);
        }

        private static void Answer(HttpListenerContext context, IEnumerable<JObject> materials)
        {
            Server.Reply(context, 200, new JArray(materials).ToString(Newtonsoft.Json.Formatting.None));
        }
    }
}
