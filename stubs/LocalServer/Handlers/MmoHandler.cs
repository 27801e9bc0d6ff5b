// Stand-in for the MMO service of 034/157 (the game's WordConfig.json names http://HOST/mmo as its MmoSever):
//   POST api/product/stat/actions/online {"playerid":P,"productid":G}   -> {"online":N}: the players seen online for G
//        (DATA/mmo/online.json keeps each player's last beat); also at the root, /api/product/stat/actions/online, where
//        034's heartbeat asks the host config's MmoServer and MmoPort
//   POST v0.1/api/dataStore/dataStore/actions/saveData {"app_id":A,"store_key":K,"store_value":V} -> the record
//   POST v0.1/api/dataStore/dataStore/actions/getDataByKey {"app_id":A,"store_key":K} -> {"app_id":A,"store_key":K,
//        "store_value":V} as saved last; 404 {"code":"DATASTORE/NOT_FOUND"} when nothing was saved
// The data store needs a MAC Authorization header (401 without); records are kept in DATA/mmo/datastore.json.
using System;
using System.Linq;
using System.Net;
using Newtonsoft.Json.Linq;

namespace LocalServer.Handlers
{
    internal class MmoHandler : IServiceHandler
    {
        public string Service => "mmo";

        private static readonly JsonRoutes Routes = new JsonRoutes()
            .Add("POST", "api/product/stat/actions/online", (call, m) =>
            {
                var body = call.Body;
                string game = (string)body["productid"] ?? "";
                var online = call.Load("online");
                var beat = online.OfType<JObject>().FirstOrDefault(o => (string)o["productid"] == game && (string)o["playerid"] == (string)body["playerid"]);
                if (beat == null) online.Add(beat = new JObject { ["productid"] = game, ["playerid"] = (string)body["playerid"] });
                beat["at"] = DateTime.UtcNow.ToString("o");
                call.Save("online", online);
                call.Reply(new JObject { ["online"] = online.Count(o => (string)o["productid"] == game) });
            })
            .Add("POST", "v0.1/api/dataStore/dataStore/actions/saveData", (call, m) =>
            {
                if (!Signed(call)) return;
                var body = call.Body;
                var store = call.Load("datastore");
                var record = Find(store, body);
                if (record == null) store.Add(record = new JObject { ["app_id"] = body["app_id"], ["store_key"] = body["store_key"] });
                record["store_value"] = body["store_value"];
                call.Save("datastore", store);
                call.Reply(record);
            })
            .Add("POST", "v0.1/api/dataStore/dataStore/actions/getDataByKey", (call, m) =>
            {
                if (!Signed(call)) return;
                var record = Find(call.Load("datastore"), call.Body);
                if (record == null) call.Error(404, "DATASTORE/NOT_FOUND", "nothing saved under this key");
                else call.Reply(record);
            });

        public void Handle(HttpListenerContext context, string[] path, string folder)
        {
            Routes.Dispatch(new JsonCall(context, path, folder));
        }

        private static bool Signed(JsonCall call)
        {
            if ((call.Context.Request.Headers["Authorization"] ?? "").StartsWith("MAC id=\"")) return true;
            call.Error(401, "DATASTORE/AUTH_DENIED", "no MAC Authorization");
            return false;
        }

        private static JObject Find(JArray store, JObject body)
        {
            return store.OfType<JObject>().FirstOrDefault(r => (string)r["app_id"] == (string)body["app_id"] && (string)r["store_key"] == (string)body["store_key"]);
        }
    }

    /// <summary>The MMO service's routes under /api/ at the root (034 asks a host and port of its own), on the mmo service's data.</summary>
    internal class MmoRootHandler : IServiceHandler
    {
        public string Service => "api";

        public void Handle(HttpListenerContext context, string[] path, string folder)
        {
            string mmo = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(folder), "mmo");
            System.IO.Directory.CreateDirectory(mmo);
            new MmoHandler().Handle(context, new[] { "api" }.Concat(path).ToArray(), mmo);
        }
    }
}
