// Stand-in for the web sites the embedded browser (090's kit, stubs/CefKit) opens, e.g. the encyclopedia pages of 099:
// the kit sends a page not on this machine to the server its --proxy-server names, as /web/HOST/PATH.
//   GET /web/HOST/PATH    -> the file <data>/web/HOST/PATH (a folder: its index.html; a missing name: PATH.html),
//                            as text/html for .html/.htm or no extension, else by extension
//   otherwise             -> 404, a small HTML page titled "Not Found"
// ".." in a path is refused.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

namespace LocalServer.Handlers
{
    internal class WebHandler : IServiceHandler
    {
        public string Service => "web";

        public void Handle(HttpListenerContext context, string[] path, string folder)
        {
            string file = path.Length == 0 || path.Contains("..") ? null : Path.Combine(folder, Path.Combine(path));
            if (file != null && Directory.Exists(file)) file = Path.Combine(file, "index.html");
            if (file != null && !File.Exists(file) && File.Exists(file + ".html")) file += ".html";
            if (file == null || !File.Exists(file))
            {
                Server.Send(context, 404, "text/html; charset=utf-8",
                    Encoding.UTF8.GetBytes("<html><head><title>Not Found</title></head><body>Not Found</body></html>"));
                return;
            }
            Server.Send(context, 200, ContentType(Path.GetExtension(file)), File.ReadAllBytes(file));
        }

        private static string ContentType(string extension)
        {
            switch (extension.ToLowerInvariant())
            {
                case "": case ".html": case ".htm": return "text/html; charset=utf-8";
                case ".css": return "text/css";
                case ".js": return "application/javascript";
                case ".png": return "image/png";
                case ".jpg": case ".jpeg": return "image/jpeg";
                case ".json": return "application/json";
                default: return "application/octet-stream";
            }
        }
    }
}
