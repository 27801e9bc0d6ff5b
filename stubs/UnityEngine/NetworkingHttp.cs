// Part of the Unity engine stand-in: plain http:// transfers over a blocking socket on the transfer's own thread, as
// Unity's native transfers run beside the managed thread pool. (Mono's HttpWebRequest completes on pool threads: where
// the pool is busy, every request waits for the pool to grow.) https:// goes through HttpWebRequest.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;

namespace UnityEngine.Networking
{
    internal sealed partial class Transfer
    {
        // Mono sets its sockets up on first use under a lock; transfer threads that meet there at once cannot be
        // suspended by Environment.Exit, so the player would hang at quit: the thread making the first transfer does it.
        static Transfer() { bool ipv4 = Socket.OSSupportsIPv4; }

        void RunHttp(Uri uri, string method, byte[] body, int redirects)
        {
            using (var client = new TcpClient(uri.DnsSafeHost, uri.Port))
            {
                if (TimeoutSeconds > 0) client.ReceiveTimeout = client.SendTimeout = TimeoutSeconds * 1000;
                var stream = client.GetStream();
                bool hasBody = body != null && method != "GET" && method != "HEAD";
                var head = new StringBuilder(method + " " + uri.PathAndQuery + " HTTP/1.1\r\nHost: " + uri.Authority + "\r\nConnection: close\r\n");
                foreach (var h in RequestHeaders) head.Append(h.Key).Append(": ").Append(h.Value).Append("\r\n");
                if (hasBody || method == "POST" || method == "PUT") head.Append("Content-Length: ").Append(hasBody ? body.Length : 0).Append("\r\n");
                byte[] headBytes = Encoding.UTF8.GetBytes(head.Append("\r\n").ToString());
                stream.Write(headBytes, 0, headBytes.Length);
                if (hasBody) stream.Write(body, 0, body.Length);

                var reader = new BufferedStream(stream);
                string[] status = ReadLine(reader).Split(new[] { ' ' }, 3);
                var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                for (string line = ReadLine(reader); line.Length > 0; line = ReadLine(reader))
                {
                    int colon = line.IndexOf(':');
                    if (colon > 0) headers[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
                }
                int code = int.Parse(status[1]);
                string location;
                if (code >= 301 && code <= 308 && code != 304 && redirects > 0 && headers.TryGetValue("Location", out location))
                {
                    bool keep = code == 307 || code == 308 || method == "HEAD";
                    RunHttp(new Uri(uri, location), keep ? method : "GET", keep ? body : null, redirects - 1);
                    return;
                }
                var ms = new MemoryStream();
                string value;
                if (method == "HEAD" || code == 204 || code == 304) { }
                else if (headers.TryGetValue("Transfer-Encoding", out value) && value.IndexOf("chunked", StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    for (int size; (size = Convert.ToInt32(ReadLine(reader).Split(';')[0].Trim(), 16)) > 0; ReadLine(reader)) Copy(reader, ms, size);
                }
                else if (headers.TryGetValue("Content-Length", out value)) Copy(reader, ms, long.Parse(value));
                else reader.CopyTo(ms);

                ResponseCode = code;
                ResponseHeaders = headers;
                Data = ms.ToArray();
                if (code >= 400) Error = "HTTP/1.1 " + code + " " + (status.Length > 2 ? status[2] : "");
            }
        }

        static string ReadLine(Stream s)
        {
            var bytes = new List<byte>();
            for (int b; (b = s.ReadByte()) != '\n';)
            {
                if (b < 0) throw new IOException("The connection closed before the response ended", new SocketException((int)SocketError.ConnectionReset));
                if (b != '\r') bytes.Add((byte)b);
            }
            return Encoding.UTF8.GetString(bytes.ToArray());
        }

        static void Copy(Stream from, Stream to, long count)
        {
            var buffer = new byte[81920];
            for (int n; count > 0 && (n = from.Read(buffer, 0, (int)Math.Min(buffer.Length, count))) > 0; count -= n) to.Write(buffer, 0, n);
        }
    }
}
