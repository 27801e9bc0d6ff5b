// Stand-in for the servers the parts talk to: what the JSON services (business, lobby) share. Each keeps its documents
// as JSON arrays, one file a collection (DATA/<service>/<collection>.json, read at each request, so a file put there is
// served at once), and routes a request by method and path (a regular expression over the path after the service).
// Errors are answered as {"code":"...","message":"..."} with an HTTP status of 400 and up.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace LocalServer
{
    /// <summary>One request to a JSON service.</summary>
    internal sealed class JsonCall
    {
        public readonly HttpListenerContext Context;
        public readonly string Folder;
        /// <summary>The path after the service name, without slashes at its ends.</summary>
        public readonly string Path;
        public readonly string Method;
        private byte[] _body;

        public JsonCall(HttpListenerContext context, string[] path, string folder)
        {
            Context = context;
            Folder = folder;
            Path = string.Join("/", path);
            Method = context.Request.HttpMethod;
        }

        /// <summary>http://host:port/service/ as the client reached it.</summary>
        public string BaseUrl
        {
            get
            {
                var url = Context.Request.Url;
                return url.GetLeftPart(UriPartial.Authority) + "/" + url.AbsolutePath.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries)[0] + "/";
            }
        }

        public string Query(string key) { return Context.Request.QueryString[key]; }

        public int IntQuery(string key, int fallback)
        {
            int value;
            return int.TryParse(Query(key), out value) ? value : fallback;
        }

        public byte[] RawBody { get { return _body ?? (_body = Server.ReadBody(Context)); } }

        /// <summary>The body as JSON (an empty object when there is none).</summary>
        public JObject Body
        {
            get
            {
                string text = Encoding.UTF8.GetString(RawBody);
                return string.IsNullOrWhiteSpace(text) ? new JObject() : JObject.Parse(text);
            }
        }

        /// <summary>The signed-in user of the request: the token of its MAC Authorization header ("visitor" without one).</summary>
        public string User
        {
            get
            {
                var match = Regex.Match(Context.Request.Headers["Authorization"] ?? "", "MAC id=\"([^\"]*)\"");
                return match.Success && match.Groups[1].Length > 0 ? match.Groups[1].Value : "visitor";
            }
        }

        public JArray Load(string collection)
        {
            string file = System.IO.Path.Combine(Folder, collection + ".json");
            return File.Exists(file) ? JArray.Parse(File.ReadAllText(file, Encoding.UTF8)) : new JArray();
        }

        public void Save(string collection, JArray items)
        {
            File.WriteAllText(System.IO.Path.Combine(Folder, collection + ".json"), items.ToString(Formatting.Indented), Encoding.UTF8);
        }

        /// <summary>The item of the collection whose key field is id, or null.</summary>
        public JObject Find(JArray items, string key, string id)
        {
            return items.OfType<JObject>().FirstOrDefault(i => (string)i[key] == id);
        }

        /// <summary>Answers the JSON, leaving out the properties that are null (a client's DateTime cannot take null).</summary>
        public void Reply(JToken json)
        {
            json = json.DeepClone();
            foreach (var empty in json.SelectTokens("$..*").OfType<JValue>().Where(v => v.Type == JTokenType.Null && v.Parent is JProperty).ToList())
                empty.Parent.Remove();
            Server.Reply(Context, 200, json.ToString(Formatting.None));
        }

        public void Error(int status, string code, string message)
        {
            Server.Reply(Context, status, new JObject { ["code"] = code, ["message"] = message }.ToString(Formatting.None));
        }

        /// <summary>
        /// Page page (from 1; 0 is 1) of size items (page and size from the query, size 20 by default), as the services
        /// page lists: {"limit":size,"total_count":all,"item_count":on this page,"items":[...]}.
        /// </summary>
        public JObject Page(IEnumerable<JToken> items)
        {
            var all = items.ToList();
            int size = Math.Max(1, IntQuery("size", 20)), page = Math.Max(1, IntQuery("page", 1));
            var slice = all.Skip((page - 1) * size).Take(size).ToList();
            return new JObject { ["limit"] = size.ToString(), ["total_count"] = all.Count, ["item_count"] = slice.Count, ["items"] = new JArray(slice) };
        }
    }

    /// <summary>Routes a call to the first route whose method and path pattern match.</summary>
    internal sealed class JsonRoutes
    {
        private readonly List<Tuple<string, Regex, Action<JsonCall, Match>>> _routes = new List<Tuple<string, Regex, Action<JsonCall, Match>>>();

        public JsonRoutes Add(string method, string pattern, Action<JsonCall, Match> action)
        {
            _routes.Add(Tuple.Create(method, new Regex("^(?:" + pattern + ")$"), action));
            return this;
        }

        public void Dispatch(JsonCall call)
        {
            foreach (var route in _routes)
            {
                if (route.Item1 != call.Method) continue;
                var match = route.Item2.Match(call.Path);
                if (!match.Success) continue;
                try { route.Item3(call, match); }
                catch (JsonException e) { call.Error(400, "ACTION/INVALID_ARGUMENT", e.Message); }
                return;
            }
            call.Error(404, "ACTION/NOT_FOUND", call.Method + " " + call.Path + " is not served here");
        }
    }
}
