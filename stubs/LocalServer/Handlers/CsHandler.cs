// Stand-in for the content server (CS) of the resource platform: it keeps uploaded files under <data>/cs/files/<path>
// (their info beside them in <data>/cs/info/<path>.json) and serves them.
//   GET  /cs/v0.1/hosts                    -> {"ip":..,"data":{"hosts":{"api":[H],"download":{"private":[H],"public":[H]},"upload":[H]}}}
//                                             where H is this service's host without scheme ("localhost:PORT/cs")
//   GET  /cs/v0.1/realUrl?path=/P          -> 302 to /cs/v0.1/static/P (404 {"code","message"} when P is not stored)
//   GET  /cs/v0.1/static/P                 -> the file
//   POST /cs/v0.1/upload?session=S         -> multipart form of HTTPClient's NDCSModule.Upload: filePath (P), scope, file, and
//                                             for a file sent in chunks name, size, chunks, chunk (index from 0). A chunk is
//                                             kept under <data>/cs/chunks/S/ until all have come; the file is then put together.
//        answer to the last (or only) chunk: the dentry {"dentry_id","path","name","scope","create_at",..,"inode":{"size","md5","mime","ext",..}};
//        to an earlier chunk: {"chunk":i,"chunks":n}. Without a session: 401.
// A path is relative to the files folder; ".." is refused. An upload to a stored path replaces the file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json.Linq;

namespace LocalServer.Handlers
{
    internal class CsHandler : IServiceHandler
    {
        public string Service => "cs";

        public void Handle(HttpListenerContext context, string[] path, string folder)
        {
            string method = context.Request.HttpMethod;
            if (path.Length >= 2 && path[0] == "v0.1")
            {
                if (method == "GET" && path[1] == "hosts" && path.Length == 2) { Hosts(context); return; }
                if (method == "GET" && path[1] == "realUrl" && path.Length == 2) { RealUrl(context, folder); return; }
                if (method == "GET" && path[1] == "static" && path.Length > 2) { Static(context, folder, string.Join("/", path.Skip(2))); return; }
                if (method == "POST" && path[1] == "upload" && path.Length == 2) { Upload(context, folder); return; }
            }
            Error(context, 404, "CS/NOT_FOUND", method + " " + context.Request.Url.AbsolutePath + " is not served here");
        }

        private static void Hosts(HttpListenerContext context)
        {
            string host = context.Request.Url.Authority + "/cs";
            var hosts = new JArray(host);
            var body = new JObject
            {
                ["ip"] = context.Request.RemoteEndPoint.Address.ToString(),
                ["data"] = new JObject
                {
                    ["hosts"] = new JObject
                    {
                        ["api"] = hosts,
                        ["download"] = new JObject { ["private"] = hosts.DeepClone(), ["public"] = hosts.DeepClone() },
                        ["upload"] = hosts.DeepClone(),
                    },
                },
            };
            Server.Reply(context, 200, body.ToString(Newtonsoft.Json.Formatting.None));
        }

        private static void RealUrl(HttpListenerContext context, string folder)
        {
            string relative = Relative(context.Request.QueryString["path"]);
            if (relative == null || !File.Exists(FilePath(folder, relative)))
            {
                Error(context, 404, "CS/FILE_NOT_FOUND", "no file at " + context.Request.QueryString["path"]);
                return;
            }
            string target = "/cs/v0.1/static/" + string.Join("/", relative.Split('/').Select(Uri.EscapeDataString));
            context.Response.StatusCode = 302;
            context.Response.RedirectLocation = target;
            Server.Send(context, 302, "text/plain", Encoding.UTF8.GetBytes(target));
        }

        private static void Static(HttpListenerContext context, string folder, string path)
        {
            string relative = Relative(path);
            string file = relative == null ? null : FilePath(folder, relative);
            if (file == null || !File.Exists(file))
            {
                Error(context, 404, "CS/FILE_NOT_FOUND", "no file at /" + path);
                return;
            }
            Server.Send(context, 200, Mime(file), File.ReadAllBytes(file));
        }

        private static void Upload(HttpListenerContext context, string folder)
        {
            string session = context.Request.QueryString["session"];
            if (string.IsNullOrEmpty(session) || session.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
            {
                Error(context, 401, "CS/INVALID_SESSION", "an upload needs a session");
                return;
            }
            var form = ReadForm(context);
            byte[] data;
            string relative = Relative(Field(form, "filePath"));
            if (relative == null || !form.TryGetValue("file", out data))
            {
                Error(context, 400, "CS/INVALID_ARGUMENT", "filePath and file are required");
                return;
            }
            int chunks, chunk;
            if (int.TryParse(Field(form, "chunks"), out chunks) && chunks > 1)
            {
                if (!int.TryParse(Field(form, "chunk"), out chunk) || chunk < 0 || chunk >= chunks)
                {
                    Error(context, 400, "CS/INVALID_ARGUMENT", "chunk must be 0.." + (chunks - 1));
                    return;
                }
                string parts = Path.Combine(folder, "chunks", session, relative.Replace('/', '_'));
                Directory.CreateDirectory(parts);
                File.WriteAllBytes(Path.Combine(parts, chunk.ToString()), data);
                var received = Enumerable.Range(0, chunks).Where(i => File.Exists(Path.Combine(parts, i.ToString()))).ToList();
                if (received.Count < chunks)
                {
                    Server.Reply(context, 200, new JObject { ["chunk"] = chunk, ["chunks"] = chunks }.ToString(Newtonsoft.Json.Formatting.None));
                    return;
                }
                var whole = new MemoryStream();
                foreach (int i in received)
                {
                    var part = File.ReadAllBytes(Path.Combine(parts, i.ToString()));
                    whole.Write(part, 0, part.Length);
                }
                Directory.Delete(parts, true);
                data = whole.ToArray();
            }
            Server.Reply(context, 200, Store(folder, relative, data, Field(form, "scope")).ToString(Newtonsoft.Json.Formatting.None));
        }

        /// <summary>Writes the file and its info; the info (the dentry) is the answer.</summary>
        private static JObject Store(string folder, string relative, byte[] data, string scope)
        {
            string file = FilePath(folder, relative);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllBytes(file, data);
            string now = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss.fffZ");
            string md5;
            using (var hash = MD5.Create()) md5 = BitConverter.ToString(hash.ComputeHash(data)).Replace("-", "").ToLowerInvariant();
            int scopeValue;
            int.TryParse(scope, out scopeValue);
            var info = new JObject
            {
                ["dentry_id"] = Guid.NewGuid().ToString(),
                ["path"] = "/" + relative,
                ["file_path"] = "/" + relative,
                ["name"] = Path.GetFileName(file),
                ["scope"] = scopeValue,
                ["type"] = 0,
                ["create_at"] = now,
                ["update_at"] = now,
                ["inode"] = new JObject
                {
                    ["inode_id"] = md5,
                    ["size"] = data.Length,
                    ["md5"] = md5,
                    ["mime"] = Mime(file),
                    ["ext"] = Path.GetExtension(file).TrimStart('.'),
                    ["create_at"] = now,
                },
            };
            string infoFile = Path.Combine(folder, "info", relative.Replace('/', Path.DirectorySeparatorChar) + ".json");
            Directory.CreateDirectory(Path.GetDirectoryName(infoFile));
            File.WriteAllText(infoFile, info.ToString());
            return info;
        }

        /// <summary>"/a/b.zip" or "a/b.zip" -> "a/b.zip"; null when empty or leaving the folder.</summary>
        private static string Relative(string path)
        {
            if (string.IsNullOrEmpty(path)) return null;
            var parts = path.Replace('\\', '/').Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0 || parts.Any(p => p == "." || p == ".." || p.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)) return null;
            return string.Join("/", parts);
        }

        private static string FilePath(string folder, string relative)
        {
            return Path.Combine(folder, "files", relative.Replace('/', Path.DirectorySeparatorChar));
        }

        private static string Field(Dictionary<string, byte[]> form, string name)
        {
            byte[] value;
            return form.TryGetValue(name, out value) ? Encoding.UTF8.GetString(value) : null;
        }

        /// <summary>The fields of a multipart/form-data (or url-encoded) body, by name.</summary>
        private static Dictionary<string, byte[]> ReadForm(HttpListenerContext context)
        {
            var fields = new Dictionary<string, byte[]>();
            byte[] body = Server.ReadBody(context);
            string type = context.Request.ContentType ?? "";
            int b = type.IndexOf("boundary=", StringComparison.OrdinalIgnoreCase);
            if (b < 0)
            {
                foreach (var pair in Encoding.UTF8.GetString(body).Split('&').Where(p => p.Length > 0))
                {
                    int eq = pair.IndexOf('=');
                    string key = Uri.UnescapeDataString((eq < 0 ? pair : pair.Substring(0, eq)).Replace('+', ' '));
                    fields[key] = Encoding.UTF8.GetBytes(eq < 0 ? "" : Uri.UnescapeDataString(pair.Substring(eq + 1).Replace('+', ' ')));
                }
                return fields;
            }
            string boundary = type.Substring(b + 9).Split(';')[0].Trim().Trim('"');
            byte[] delimiter = Encoding.ASCII.GetBytes("--" + boundary);
            int pos = IndexOf(body, delimiter, 0);
            while (pos >= 0)
            {
                int start = pos + delimiter.Length;
                if (start + 1 < body.Length && body[start] == '-' && body[start + 1] == '-') break;
                start += 2;
                int headerEnd = IndexOf(body, new byte[] { 13, 10, 13, 10 }, start);
                if (headerEnd < 0) break;
                string headers = Encoding.UTF8.GetString(body, start, headerEnd - start);
                int next = IndexOf(body, delimiter, headerEnd + 4);
                if (next < 0) break;
                int end = next - 2;
                string name = null;
                foreach (var line in headers.Split(new[] { "\r\n" }, StringSplitOptions.None))
                {
                    int n = line.IndexOf("name=\"", StringComparison.OrdinalIgnoreCase);
                    if (line.StartsWith("Content-Disposition", StringComparison.OrdinalIgnoreCase) && n >= 0)
                        name = line.Substring(n + 6, line.IndexOf('"', n + 6) - n - 6);
                }
                if (name != null)
                {
                    var value = new byte[Math.Max(0, end - headerEnd - 4)];
                    Array.Copy(body, headerEnd + 4, value, 0, value.Length);
                    fields[name] = value;
                }
                pos = next;
            }
            return fields;
        }

        private static int IndexOf(byte[] data, byte[] pattern, int from)
        {
            for (int i = from; i <= data.Length - pattern.Length; i++)
            {
                int j = 0;
                while (j < pattern.Length && data[i + j] == pattern[j]) j++;
                if (j == pattern.Length) return i;
            }
            return -1;
        }

        private static string Mime(string file)
        {
            switch (Path.GetExtension(file).ToLowerInvariant())
            {
                case ".png": return "image/png";
                case ".jpg": case ".jpeg": return "image/jpeg";
                case ".json": return "application/json";
                case ".txt": return "text/plain";
                case ".zip": return "application/zip";
                default: return "application/octet-stream";
            }
        }

        private static void Error(HttpListenerContext context, int status, string code, string message)
        {
            Server.Reply(context, status, Server.Json("code", code, "message", message));
        }
    }
}
