// Stand-in for the servers the parts talk to over HTTP: an HttpListener on localhost that hands each request to the
// handler of the service named by the first path segment (one IServiceHandler class a file under Handlers/).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace LocalServer
{
    /// <summary>One service: answers the requests under /Service/ from what it keeps in its own folder.</summary>
    public interface IServiceHandler
    {
        string Service { get; }

        /// <summary>path: the URL's segments after the service name, unescaped; folder: the service's data folder.</summary>
        void Handle(HttpListenerContext context, string[] path, string folder);
    }

    public sealed class Server : IDisposable
    {
        private readonly string _data;
        private readonly Dictionary<string, IServiceHandler> _handlers;
        private HttpListener _listener;

        public Server(string dataFolder)
        {
            _data = Path.GetFullPath(dataFolder);
            _handlers = typeof(Server).Assembly.GetTypes()
                .Where(t => typeof(IServiceHandler).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface)
                .Select(t => (IServiceHandler)Activator.CreateInstance(t))
                .ToDictionary(h => h.Service, StringComparer.OrdinalIgnoreCase);
        }

        public IEnumerable<string> Services => _handlers.Keys;

        /// <summary>Starts listening (port 0: a free one) and returns the base address.</summary>
        public string Start(int port)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            string prefix = "http://localhost:" + port + "/";
            _listener = new HttpListener();
            _listener.Prefixes.Add(prefix);
            _listener.Start();
            new Thread(Loop) { IsBackground = true, Name = "LocalServer" }.Start();
            return prefix;
        }

        private void Loop()
        {
            while (_listener != null && _listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => Serve(context));
            }
        }

        private void Serve(HttpListenerContext context)
        {
            try
            {
                string[] segments = context.Request.Url.AbsolutePath.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(Uri.UnescapeDataString).ToArray();
                IServiceHandler handler;
                if (segments.Length == 0 || !_handlers.TryGetValue(segments[0], out handler))
                {
                    Reply(context, 404, Json("error", "no such service"));
                    return;
                }
                string folder = Path.Combine(_data, handler.Service);
                Directory.CreateDirectory(folder);
                lock (handler)
                {
                    handler.Handle(context, segments.Skip(1).ToArray(), folder);
                }
            }
            catch (Exception e)
            {
                // A client gone mid-answer leaves the headers sent and the stream broken: nothing more reaches it.
                try { Reply(context, 500, Json("error", e.Message)); } catch (Exception) { }
            }
            finally
            {
                context.Response.Close();
            }
        }

        public static void Reply(HttpListenerContext context, int status, string json)
        {
            Send(context, status, "application/json; charset=utf-8", Encoding.UTF8.GetBytes(json));
        }

        public static void Send(HttpListenerContext context, int status, string contentType, byte[] body)
        {
            context.Response.StatusCode = status;
            context.Response.ContentType = contentType;
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
        }

        public static byte[] ReadBody(HttpListenerContext context)
        {
            var ms = new MemoryStream();
            context.Request.InputStream.CopyTo(ms);
            return ms.ToArray();
        }

        /// <summary>A flat JSON object of string values: Json("id", "1", "name", "a.png").</summary>
        public static string Json(params string[] pairs)
        {
            var sb = new StringBuilder("{");
            for (int i = 0; i + 1 < pairs.Length; i += 2)
            {
                if (i > 0) sb.Append(',');
                sb.Append(Quote(pairs[i])).Append(':').Append(Quote(pairs[i + 1]));
            }
            return sb.Append('}').ToString();
        }

        private static string Quote(string s)
        {
            var sb = new StringBuilder("\"");
            foreach (char c in s ?? "")
            {
                if (c == '"' || c == '\\') sb.Append('\\').Append(c);
                else if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
                else sb.Append(c);
            }
            return sb.Append('"').ToString();
        }

        public void Dispose()
        {
            var listener = _listener;
            _listener = null;
            if (listener != null) listener.Close();
        }
    }
}
