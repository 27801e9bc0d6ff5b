// Stand-in for the resource-info (lifecycle) service of the resource platform. It keeps each resource as the JSON record
// its creator posted (110's ResInforBody: identifier, title, description, keywords, tags, preview, custom_properties,
// life_cycle, education_info, copyright, tech_info {"source"|"href"|"pc"|...: {location,size,format,md5,...}}, categories
// {dimension: [{taxoncode,taxonpath,...}]}, coverages [{target_type,target,strategy,...}], relations) in
// <data>/res/assets/<id>.json; it sets identifier, and life_cycle.create_time / last_update (UTC, ms) on each change.
// A tech_info location reads "${ref-path}/<path on the CS>", which the CS serves through realUrl?path=/<path on the CS>.
//   GET    /res/v0.6/assets/ID?include=TI,LC,EDU,CG,CR  -> the record; the parts not included (TI tech_info, LC life_cycle,
//                                                        EDU education_info, CG categories, CR copyright) are left out
//   POST   /res/v0.6/assets/ID    body: record         -> creates it (409 if ID exists); answer: the record
//   PUT    /res/v0.6/assets/ID    body: fields         -> replaces those top-level fields (life_cycle merged); the record
//   DELETE /res/v0.6/assets/ID                         -> {"process_state","process_code":"LC/DELETE_RESOURCE_SUCCESS"}
//   GET    /res/v0.6/assets/ID/uploadurl?uid=&renew=&coverage= -> an upload session on the CS of this server:
//          {"uuid","session_id","access_url":"http://HOST/cs/v0.1/upload","access_method":"POST","dist_path":"/edu/esp/assets/ID.pkg"}
//          (ID "none" or empty: a new ID)
//   GET    /res/v0.6/assets/list?include=&rid=A,B      -> {ID: record, ...} of those stored
//   GET    /res/v0.7/assets/actions/query?include=&words=&tags=&category=&coverage=&relation=&limit=(OFFSET,SIZE)
//          (also under v0.6) -> {"limit":"(o,s)","total":N,"items":[records]}, newest change first. words: in title,
//          description, keywords or tags (case ignored); tags and category (comma lists; category may be given more than
//          once): each one held (a category code as a taxoncode, or within a taxonpath); coverage "TYPE/TARGET/STRATEGY[/STATUS]"
//          (an empty part matches any; STATUS: the record's life_cycle.status); relation "assets/ID/": the records with a relation whose source is ID. prop,
//          orderby and force_status are accepted and not applied.
//   GET    /res/v0.6/assets/ID/coverages              -> [{identifier,target_type,target,strategy,target_title,resource,resource_type}]
//                                                        of the record's coverages
//   POST   /res/v0.6/assets/ID/lifecycle/steps  body: step {target_name,target_type,target_id,message,lifecycle_status,process,..}
//          -> the step stored in <data>/res/lifecycle/ID.json (identifier, contribute_time set); the record's
//          life_cycle.status becomes its lifecycle_status
//   GET    /res/v0.6/assets/ID/lifecycle/steps?limit=(o,s) -> {"limit","total","items":[steps]}, oldest first
//   GET    /res/v1.0/general/resources_specs?keys=ID|CATEGORY|PLATFORM,... -> [records of the IDs stored, with TI and LC]
//   GET    /res/v1.0/vr/plugins/CODE/versions/V      -> the plug-in version record {id,plugin_id,version,source_file,...}
//   POST   /res/v1.0/vr/plugins/CODE/versions/V      body: record -> stores it (id, plugin_id, version, times set)
//   GET    /res/v0.8/categories/ND_CODE/datas?words=&limit=(o,s)&parent=ID -> {"limit","total","items":[category datas]}
//          of that category; parent "ROOT" (or none given) for the top ones; words in title or short_name
//   POST   /res/v0.8/categories/ND_CODE/datas  body: category data -> stores it (identifier, nd_code, times set)
// Errors: {"code","message"} with 400/404/409.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace LocalServer.Handlers
{
    internal class ResHandler : IServiceHandler
    {
        private static readonly Dictionary<string, string> IncludeParts = new Dictionary<string, string>
        {
            { "TI", "tech_info" }, { "LC", "life_cycle" }, { "EDU", "education_info" }, { "CG", "categories" }, { "CR", "copyright" },
        };

        public string Service => "res";

        public void Handle(HttpListenerContext context, string[] path, string folder)
        {
            string method = context.Request.HttpMethod;
            var q = context.Request.QueryString;
            string p = string.Join("/", path);
            if (path.Length == 3 && path[0] == "v0.6" && path[1] == "assets" && path[2] == "list" && method == "GET")
                List(context, folder, q);
            else if (path.Length == 3 && path[0] == "v0.6" && path[1] == "assets")
                Asset(context, folder, method, path[2], q);
            else if (path.Length == 4 && path[0] == "v0.6" && path[1] == "assets" && path[3] == "uploadurl" && method == "GET")
                UploadUrl(context, path[2]);
            else if (path.Length == 4 && path[0] == "v0.6" && path[1] == "assets" && path[3] == "coverages" && method == "GET")
                Coverages(context, folder, path[2]);
            else if (path.Length == 5 && path[0] == "v0.6" && path[1] == "assets" && path[3] == "lifecycle" && path[4] == "steps")
                Steps(context, folder, method, path[2], q);
            else if ((p == "v0.7/assets/actions/query" || p == "v0.6/assets/actions/query") && method == "GET")
                Query(context, folder, q);
            else if (p == "v1.0/general/resources_specs" && method == "GET")
                Specs(context, folder, q["keys"]);
            else if (path.Length == 6 && path[0] == "v1.0" && path[1] == "vr" && path[2] == "plugins" && path[4] == "versions")
                Plugin(context, folder, method, path[3], path[5]);
            else if (path.Length == 4 && path[0] == "v0.8" && path[1] == "categories" && path[3] == "datas")
                Categories(context, folder, method, path[2], q);
            else
                Error(context, 404, "LC/NOT_FOUND", method + " " + context.Request.Url.AbsolutePath + " is not served here");
        }

        private static void Asset(HttpListenerContext context, string folder, string method, string id, System.Collections.Specialized.NameValueCollection q)
        {
            string file = RecordFile(folder, "assets", id);
            if (file == null)
            {
                Error(context, 400, "LC/INVALID_ARGUMENT", "bad id " + id);
                return;
            }
            JObject record = File.Exists(file) ? Parse(File.ReadAllText(file)) : null;
            switch (method)
            {
                case "GET":
                    if (record == null) NotFound(context, id);
                    else Reply(context, Included(record, q["include"]));
                    return;
                case "POST":
                    if (record != null)
                    {
                        Error(context, 409, "LC/RESOURCE_EXISTS", "resource " + id + " exists");
                        return;
                    }
                    record = Body(context);
                    record["identifier"] = id;
                    Stamp(record, true);
                    break;
                case "PUT":
                    if (record == null)
                    {
                        NotFound(context, id);
                        return;
                    }
                    foreach (var field in Body(context).Properties())
                    {
                        if (field.Name == "life_cycle" && record["life_cycle"] is JObject && field.Value is JObject)
                            ((JObject)record["life_cycle"]).Merge(field.Value);
                        else if (field.Name != "identifier")
                            record[field.Name] = field.Value;
                    }
                    Stamp(record, false);
                    break;
                case "DELETE":
                    if (record == null)
                    {
                        NotFound(context, id);
                        return;
                    }
                    File.Delete(file);
                    Server.Reply(context, 200, Server.Json("process_state", "删除资源成功", "process_code", "LC/DELETE_RESOURCE_SUCCESS"));
                    return;
                default:
                    Error(context, 405, "LC/METHOD_NOT_ALLOWED", method + " not supported here");
                    return;
            }
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, record.ToString());
            Reply(context, record);
        }

        private static void UploadUrl(HttpListenerContext context, string id)
        {
            if (string.IsNullOrEmpty(id) || id == "none") id = Guid.NewGuid().ToString();
            var body = new JObject
            {
                ["uuid"] = id,
                ["session_id"] = Guid.NewGuid().ToString(),
                ["access_key"] = "",
                ["access_method"] = "POST",
                ["access_url"] = "http://" + context.Request.Url.Authority + "/cs/v0.1/upload",
                ["dist_path"] = "/edu/esp/assets/" + id + ".pkg",
                ["preview"] = new JObject(),
            };
            Reply(context, body);
        }

        private static void List(HttpListenerContext context, string folder, System.Collections.Specialized.NameValueCollection q)
        {
            var result = new JObject();
            foreach (string id in Values(q, "rid"))
            {
                var record = Load(folder, id);
                if (record != null) result[id] = Included(record, q["include"]);
            }
            Reply(context, result);
        }

        private static void Query(HttpListenerContext context, string folder, System.Collections.Specialized.NameValueCollection q)
        {
            string words = (q["words"] ?? "").Trim();
            var tags = Values(q, "tags");
            var categories = Values(q, "category");
            string coverage = q["coverage"] ?? "";
            string relation = (q["relation"] ?? "").Trim('/');
            string source = relation.StartsWith("assets/") ? relation.Substring(7) : relation;
            var matches = All(folder, "assets")
                .Where(r => source.Length == 0 || (r["relations"] as JArray ?? new JArray()).Any(x => (string)x["source"] == source))
                .Where(r => words.Length == 0 || Text(r).IndexOf(words, StringComparison.OrdinalIgnoreCase) >= 0)
                .Where(r => tags.All(t => Strings(r["tags"]).Contains(t)))
                .Where(r => categories.All(c => HasCategory(r, c)))
                .Where(r => coverage.Length == 0 || HasCoverage(r, coverage))
                .OrderByDescending(r => (string)r.SelectToken("life_cycle.last_update") ?? "", StringComparer.Ordinal)
                .ToList();
            Page(context, matches.Select(r => (JToken)Included(r, q["include"])).ToList(), q["limit"]);
        }

        private static void Coverages(HttpListenerContext context, string folder, string id)
        {
            var record = Load(folder, id);
            if (record == null)
            {
                NotFound(context, id);
                return;
            }
            var result = new JArray((record["coverages"] as JArray ?? new JArray()).OfType<JObject>().Select((c, i) => new JObject
            {
                ["identifier"] = id + "-" + i,
                ["target_type"] = c["target_type"],
                ["target"] = c["target"],
                ["strategy"] = c["strategy"],
                ["target_title"] = c["target_title"],
                ["resource"] = id,
                ["resource_type"] = "assets",
            }));
            Server.Reply(context, 200, result.ToString(Formatting.None));
        }

        private static void Steps(HttpListenerContext context, string folder, string method, string id, System.Collections.Specialized.NameValueCollection q)
        {
            string recordFile = RecordFile(folder, "assets", id);
            if (recordFile == null || !File.Exists(recordFile))
            {
                NotFound(context, id);
                return;
            }
            string file = RecordFile(folder, "lifecycle", id);
            var steps = File.Exists(file) ? JArray.Parse(File.ReadAllText(file)) : new JArray();
            if (method == "GET")
            {
                Page(context, steps.ToList(), q["limit"]);
                return;
            }
            if (method != "POST")
            {
                Error(context, 405, "LC/METHOD_NOT_ALLOWED", method + " not supported here");
                return;
            }
            var step = Body(context);
            step["identifier"] = Guid.NewGuid().ToString();
            step["contribute_time"] = Now();
            steps.Add(step);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, steps.ToString());
            var record = Parse(File.ReadAllText(recordFile));
            if (step["lifecycle_status"] != null)
            {
                if (!(record["life_cycle"] is JObject)) record["life_cycle"] = new JObject();
                record["life_cycle"]["status"] = step["lifecycle_status"];
            }
            Stamp(record, false);
            File.WriteAllText(recordFile, record.ToString());
            Reply(context, step);
        }

        private static void Specs(HttpListenerContext context, string folder, string keys)
        {
            var result = new JArray();
            foreach (string key in (keys ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var record = Load(folder, key.Split('|')[0]);
                if (record != null) result.Add(Included(record, "TI,LC"));
            }
            Server.Reply(context, 200, result.ToString(Formatting.None));
        }

        private static void Plugin(HttpListenerContext context, string folder, string method, string code, string version)
        {
            string file = RecordFile(folder, "plugins/" + Safe(code), version);
            if (file == null || Safe(code) == null)
            {
                Error(context, 400, "LC/INVALID_ARGUMENT", "bad plug-in code or version");
                return;
            }
            if (method == "GET")
            {
                if (File.Exists(file)) Server.Reply(context, 200, File.ReadAllText(file));
                else Error(context, 404, "LC/PLUGIN_NOT_FOUND", "plug-in " + code + " " + version + " not found");
                return;
            }
            if (method != "POST" && method != "PUT")
            {
                Error(context, 405, "LC/METHOD_NOT_ALLOWED", method + " not supported here");
                return;
            }
            var record = Body(context);
            string now = Now();
            record["plugin_id"] = code;
            record["version"] = version;
            if (record["id"] == null) record["id"] = Guid.NewGuid().ToString();
            if (record["create_time"] == null) record["create_time"] = now;
            record["update_time"] = now;
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, record.ToString());
            Reply(context, record);
        }

        private static void Categories(HttpListenerContext context, string folder, string method, string ndCode, System.Collections.Specialized.NameValueCollection q)
        {
            string dir = Safe(ndCode) == null ? null : Path.Combine(folder, "categories", Safe(ndCode));
            if (dir == null)
            {
                Error(context, 400, "LC/INVALID_ARGUMENT", "bad category code " + ndCode);
                return;
            }
            if (method == "POST")
            {
                var item = Body(context);
                string now = Now();
                item["identifier"] = Guid.NewGuid().ToString();
                if (item["nd_code"] == null) item["nd_code"] = ndCode;
                if (item["parent"] == null) item["parent"] = "ROOT";
                item["create_time"] = now;
                item["last_update"] = now;
                Directory.CreateDirectory(dir);
                File.WriteAllText(Path.Combine(dir, (string)item["identifier"] + ".json"), item.ToString());
                Reply(context, item);
                return;
            }
            if (method != "GET")
            {
                Error(context, 405, "LC/METHOD_NOT_ALLOWED", method + " not supported here");
                return;
            }
            string parent = string.IsNullOrEmpty(q["parent"]) ? "ROOT" : q["parent"];
            string words = (q["words"] ?? "").Trim();
            var items = (Directory.Exists(dir) ? Directory.GetFiles(dir, "*.json") : new string[0])
                .Select(f => Parse(File.ReadAllText(f)))
                .Where(i => ((string)i["parent"] ?? "ROOT") == parent || (parent == "ROOT" && string.IsNullOrEmpty((string)i["parent"])))
                .Where(i => words.Length == 0 || ((string)i["title"] + " " + (string)i["short_name"]).IndexOf(words, StringComparison.OrdinalIgnoreCase) >= 0)
                .OrderBy(i => (int?)i["order_num"] ?? 0).ThenBy(i => (string)i["create_time"], StringComparer.Ordinal)
                .ToList();
            Page(context, items.Cast<JToken>().ToList(), q["limit"]);
        }

        /// <summary>Answers {"limit","total","items"} with the page "(offset,size)" of items.</summary>
        private static void Page(HttpListenerContext context, List<JToken> items, string limit)
        {
            int offset = 0, size = 20;
            var numbers = (limit ?? "").Trim('(', ')', ' ').Split(',');
            if (numbers.Length == 2)
            {
                int.TryParse(numbers[0], out offset);
                int.TryParse(numbers[1], out size);
            }
            var body = new JObject
            {
                ["limit"] = "(" + offset + "," + size + ")",
                ["total"] = items.Count,
                ["items"] = new JArray(items.Skip(Math.Max(0, offset)).Take(Math.Max(0, size))),
            };
            Reply(context, body);
        }

        /// <summary>The record without the parts the include list leaves out.</summary>
        private static JObject Included(JObject record, string include)
        {
            var wanted = (include ?? "").Split(',').Select(s => s.Trim().ToUpperInvariant()).ToList();
            var copy = (JObject)record.DeepClone();
            foreach (var part in IncludeParts)
                if (!wanted.Contains(part.Key)) copy.Remove(part.Value);
            return copy;
        }

        private static void Stamp(JObject record, bool created)
        {
            string now = Now();
            var lifeCycle = record["life_cycle"] as JObject;
            if (lifeCycle == null) record["life_cycle"] = lifeCycle = new JObject();
            if (created || lifeCycle["create_time"] == null) lifeCycle["create_time"] = now;
            lifeCycle["last_update"] = now;
        }

        private static string Now()
        {
            return DateTime.UtcNow.ToString("yyyy-MM-dd'T'HH:mm:ss.fff'+0000'");
        }

        private static string Text(JObject record)
        {
            return string.Join(" ", new[] { (string)record["title"], (string)record["description"] }
                .Concat(Strings(record["keywords"])).Concat(Strings(record["tags"])));
        }

        private static List<string> Strings(JToken token)
        {
            var array = token as JArray;
            return array == null ? new List<string>() : array.Select(t => (string)t).Where(s => s != null).ToList();
        }

        private static bool HasCategory(JObject record, string code)
        {
            var categories = record["categories"] as JObject;
            if (categories == null) return false;
            return categories.Properties().SelectMany(p => p.Value as JArray ?? new JArray()).OfType<JObject>()
                .Any(c => (string)c["taxoncode"] == code || ((string)c["taxonpath"] ?? "").Split('/').Contains(code));
        }

        private static bool HasCoverage(JObject record, string coverage)
        {
            var parts = coverage.Split('/');
            if (parts.Length > 3 && parts[3] != "" && parts[3] != (string)record.SelectToken("life_cycle.status")) return false;
            if (parts.Take(3).All(part => part == "")) return true;
            var coverages = record["coverages"] as JArray;
            if (coverages == null) return false;
            return coverages.OfType<JObject>().Any(c =>
                (parts.Length < 1 || parts[0] == "" || parts[0] == (string)c["target_type"]) &&
                (parts.Length < 2 || parts[1] == "" || parts[1] == (string)c["target"]) &&
                (parts.Length < 3 || parts[2] == "" || parts[2] == (string)c["strategy"]));
        }

        /// <summary>The values of a query parameter given once as a comma list, or more than once.</summary>
        private static List<string> Values(System.Collections.Specialized.NameValueCollection q, string name)
        {
            var values = q.GetValues(name) ?? new string[0];
            return values.SelectMany(v => v.Split(',')).Select(v => v.Trim()).Where(v => v.Length > 0).ToList();
        }

        private static IEnumerable<JObject> All(string folder, string kind)
        {
            string dir = Path.Combine(folder, kind);
            if (!Directory.Exists(dir)) return new JObject[0];
            return Directory.GetFiles(dir, "*.json").OrderBy(f => f, StringComparer.Ordinal).Select(f => Parse(File.ReadAllText(f)));
        }

        private static JObject Load(string folder, string id)
        {
            string file = RecordFile(folder, "assets", id);
            return file != null && File.Exists(file) ? Parse(File.ReadAllText(file)) : null;
        }

        private static string RecordFile(string folder, string kind, string id)
        {
            return Safe(id) == null ? null : Path.Combine(folder, kind.Replace('/', Path.DirectorySeparatorChar), id + ".json");
        }

        private static string Safe(string name)
        {
            return string.IsNullOrEmpty(name) || name == "." || name == ".." || name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 ? null : name;
        }

        /// <summary>JSON as written: date-like strings stay strings.</summary>
        private static JObject Parse(string json)
        {
            using (var reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None })
                return JObject.Load(reader);
        }

        private static JObject Body(HttpListenerContext context)
        {
            string text = Encoding.UTF8.GetString(Server.ReadBody(context));
            return string.IsNullOrWhiteSpace(text) ? new JObject() : Parse(text);
        }

        private static void Reply(HttpListenerContext context, JToken body)
        {
            Server.Reply(context, 200, body.ToString(Formatting.None));
        }

        private static void NotFound(HttpListenerContext context, string id)
        {
            Error(context, 404, "LC/RESOURCE_NOT_FOUND", "resource " + id + " not found");
        }

        private static void Error(HttpListenerContext context, int status, string code, string message)
        {
            Server.Reply(context, status, Server.Json("code", code, "message", message));
        }
    }
}
