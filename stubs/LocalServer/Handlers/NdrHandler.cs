// Stand-in for the NDR resource service that the NDR client (NDRClient/) talks to: it keeps each uploaded file as
// <data>/ndr/<id>/<name> and serves it back by id. A .metax meta is stored and served like any other file.
//   POST /ndr/resources?name=NAME   body: the file     -> {"id":ID,"name":NAME}
//   GET  /ndr/resources/ID                            -> {"id":ID,"name":NAME,"url":"resources/ID/file"}   (404 {"error":..} if none)
//   GET  /ndr/resources/ID/file                       -> the file
// The client also sends category, style and lod; the stand-in keeps one file an id and answers the same for all.
using System;
using System.IO;
using System.Linq;
using System.Net;

namespace LocalServer.Handlers
{
    internal class NdrHandler : IServiceHandler
    {
        public string Service => "ndr";

        public void Handle(HttpListenerContext context, string[] path, string folder)
        {
            if (path.Length == 0 || path[0] != "resources")
            {
                Server.Reply(context, 404, Server.Json("error", "unknown request"));
                return;
            }
            string method = context.Request.HttpMethod;
            if (method == "POST" && path.Length == 1)
            {
                Upload(context, folder);
                return;
            }
            if (method == "GET" && (path.Length == 2 || (path.Length == 3 && path[2] == "file")))
            {
                string file = StoredFile(folder, path[1]);
                if (file == null)
                    Server.Reply(context, 404, Server.Json("error", "resource " + path[1] + " not found"));
                else if (path.Length == 2)
                    Server.Reply(context, 200, Server.Json("id", path[1], "name", Path.GetFileName(file), "url", "resources/" + Uri.EscapeDataString(path[1]) + "/file"));
                else
                    Server.Send(context, 200, "application/octet-stream", File.ReadAllBytes(file));
                return;
            }
            Server.Reply(context, 405, Server.Json("error", method + " not supported here"));
        }

        private static void Upload(HttpListenerContext context, string folder)
        {
            string name = Path.GetFileName(context.Request.QueryString["name"] ?? "");
            if (name.Length == 0)
            {
                Server.Reply(context, 400, Server.Json("error", "name is missing"));
                return;
            }
            string id = Guid.NewGuid().ToString();
            string dir = Path.Combine(folder, id);
            Directory.CreateDirectory(dir);
            File.WriteAllBytes(Path.Combine(dir, name), Server.ReadBody(context));
            Server.Reply(context, 200, Server.Json("id", id, "name", name));
        }

        /// <summary>The file kept under the id, or null.</summary>
        private static string StoredFile(string folder, string id)
        {
            if (id == "." || id == ".." || id.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0) return null;
            string dir = Path.Combine(folder, id);
            return Directory.Exists(dir) ? Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal).FirstOrDefault() : null;
        }
    }
}
