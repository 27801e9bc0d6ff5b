// Stand-in for the annotation service that 010's AnnotationService (AnnoService<T>.RestService) calls, under /anno/api/v1.0/:
//   POST annos/actions/query {id}   -> {code:0, data:{count, list:[annotations of relation id]}}
//   POST annos {anno_id, relation_id, extend_info, create_user_id, create_user_name, ...} -> {code:0, data: the stored annotation}
//   PUT  annos {anno_id, ..., update_user_id, update_user_name} -> {code:0, data: the annotation}; code 1 for an unknown anno_id
//   POST annos/actions/delete {id}  -> {code:0, data: the removed annotation}; code 1 for an unknown id
// Stored annotations carry creator and updator ({user_id, user_name}); they are kept in DATA/anno/annos.json.
using System;
using System.Linq;
using System.Net;
using Newtonsoft.Json.Linq;

namespace LocalServer.Handlers
{
    internal class AnnoHandler : IServiceHandler
    {
        public string Service => "anno";

        public void Handle(HttpListenerContext context, string[] path, string folder)
        {
            var call = new JsonCall(context, path, folder);
            new JsonRoutes()
                .Add("POST", "api/v1.0/annos/actions/query", (c, m) => Query(c))
                .Add("POST", "api/v1.0/annos", (c, m) => Add(c))
                .Add("PUT", "api/v1.0/annos", (c, m) => Update(c))
                .Add("POST", "api/v1.0/annos/actions/delete", (c, m) => Delete(c))
                .Dispatch(call);
        }

        private static void Query(JsonCall call)
        {
            string relation = (string)call.Body["id"];
            var list = new JArray(call.Load("annos").OfType<JObject>().Where(a => (string)a["relation_id"] == relation));
            call.Reply(new JObject { ["code"] = 0, ["data"] = new JObject { ["count"] = list.Count, ["list"] = list } });
        }

        private static void Add(JsonCall call)
        {
            var annos = call.Load("annos");
            var anno = call.Body;
            if (string.IsNullOrEmpty((string)anno["anno_id"])) anno["anno_id"] = Guid.NewGuid().ToString();
            anno["delete"] = 0;
            anno["creator"] = User(anno, "create_user_id", "create_user_name");
            anno["updator"] = User(anno, "update_user_id", "update_user_name");
            annos.Add(anno);
            call.Save("annos", annos);
            call.Reply(new JObject { ["code"] = 0, ["data"] = anno });
        }

        private static void Update(JsonCall call)
        {
            var annos = call.Load("annos");
            var body = call.Body;
            var anno = call.Find(annos, "anno_id", (string)body["anno_id"]);
            if (anno == null)
            {
                call.Reply(new JObject { ["code"] = 1, ["msg"] = "no annotation " + body["anno_id"] });
                return;
            }
            anno["extend_info"] = body["extend_info"];
            anno["updator"] = User(body, "update_user_id", "update_user_name");
            anno["update_user_id"] = body["update_user_id"];
            anno["update_user_name"] = body["update_user_name"];
            call.Save("annos", annos);
            call.Reply(new JObject { ["code"] = 0, ["data"] = anno });
        }

        private static void Delete(JsonCall call)
        {
            var annos = call.Load("annos");
            var anno = call.Find(annos, "anno_id", (string)call.Body["id"]);
            if (anno == null)
            {
                call.Reply(new JObject { ["code"] = 1, ["msg"] = "no annotation " + call.Body["id"] });
                return;
            }
            annos.Remove(anno);
            call.Save("annos", annos);
            call.Reply(new JObject { ["code"] = 0, ["data"] = anno });
        }

        private static JObject User(JObject anno, string id, string name)
        {
            return new JObject { ["user_id"] = anno[id], ["user_name"] = anno[name] };
        }
    }
}
