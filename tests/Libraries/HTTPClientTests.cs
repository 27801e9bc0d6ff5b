using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using HTTPClient.Module;
using HTTPModule;
using UnityEngine;
using Xunit;

namespace Tests.Libraries
{
    /// <summary>An HttpListener that records each multipart POST's fields and answers with the status the test chooses.</summary>
    internal sealed class ChunkServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        public readonly List<Dictionary<string, string>> Posts = new List<Dictionary<string, string>>();
        public readonly string Url;
        public Func<int, int> Status = n => 200;

        public ChunkServer()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = "http://localhost:" + port + "/v0.1/upload?session=s1";
            _listener.Prefixes.Add("http://localhost:" + port + "/");
            _listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        private void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext c;
                try { c = _listener.GetContext(); } catch (Exception) { return; }
                var ms = new MemoryStream();
                c.Request.InputStream.CopyTo(ms);
                string body = Encoding.GetEncoding("ISO-8859-1").GetString(ms.ToArray());
                var fields = Regex.Matches(body, "name=\"([^\"]+)\"[^\\r]*\\r\\n(?:Content-Type: [^\\r]*\\r\\n)?\\r\\n(.*?)\\r\\n--", RegexOptions.Singleline)
                    .Cast<Match>().ToDictionary(m => m.Groups[1].Value, m => m.Groups[2].Value);
                fields["session"] = c.Request.QueryString["session"];
                int n;
                lock (Posts) { Posts.Add(fields); n = Posts.Count; }
                byte[] answer = Encoding.UTF8.GetBytes("{\"chunk\":" + n + "}");
                c.Response.StatusCode = Status(n);
                c.Response.OutputStream.Write(answer, 0, answer.Length);
                c.Response.Close();
            }
        }

        public void Dispose() { _listener.Close(); }
    }

    public class HTTPClientTests : IDisposable
    {
        private readonly ChunkServer _server = new ChunkServer();
        private readonly string _file = Path.GetTempFileName();

        public HTTPClientTests() { File.WriteAllText(_file, "abcde"); }

        public void Dispose()
        {
            _server.Dispose();
            File.Delete(_file);
        }

        private static void RunUntil(Func<bool> done)
        {
            var until = DateTime.Now.AddSeconds(10);
            while (!done() && DateTime.Now < until)
            {
                PlayerLoopRunner.RunFrame();
                Thread.Sleep(5);
            }
        }

        /// <summary>A 5-byte file in 2-byte chunks: three multipart POSTs, in order, with the chunk fields; progress after each, then one finish.</summary>
        [Fact]
        public void UploadSendsTheFileChunkByChunkAndFinishesWithTheLastAnswer()
        {
            var progress = new List<string>();
            var finished = new List<string>();
            NDCSModule.Instance.Upload(new Uri(_server.Url), _file, "/avatars/42.jpg", "1",
                (r, resp) => finished.Add(r.State + " " + (resp == null ? "null" : resp.StatusCode + " " + resp.DataAsText)),
                (r, up, all) => progress.Add(up + "/" + all), (r, resp) => { }, r => finished.Add("aborted"), 2);

            RunUntil(() => finished.Count > 0);

            Assert.Equal(new[] { "Finished 200 {\"chunk\":3}" }, finished);
            Assert.Equal(new[] { "2/5", "4/5", "5/5" }, progress);
            Assert.Equal(new[] { "ab", "cd", "e" }, _server.Posts.Select(p => p["file"]));
            Assert.Equal(new[] { "0", "1", "2" }, _server.Posts.Select(p => p["chunk"]));
            Assert.All(_server.Posts, p =>
            {
                Assert.Equal("/avatars/42.jpg", p["filePath"]);
                Assert.Equal("1", p["scope"]);
                Assert.Equal("3", p["chunks"]);
                Assert.Equal("5", p["size"]);
                Assert.Equal("s1", p["session"]);
            });
        }

        /// <summary>A refused chunk ends the upload: no later chunk goes, and the finish carries the refusal.</summary>
        [Fact]
        public void AFailedChunkStopsTheUpload()
        {
            _server.Status = n => n == 2 ? 500 : 200;
            var finished = new List<string>();
            NDCSModule.Instance.Upload(new Uri(_server.Url), _file, "/f", "0",
                (r, resp) => finished.Add(resp.StatusCode + " " + resp.IsSuccess), (r, up, all) => { }, (r, resp) => { }, r => { }, 2);

            RunUntil(() => finished.Count > 0);
            Thread.Sleep(100);

            Assert.Equal(new[] { "500 False" }, finished);
            Assert.Equal(2, _server.Posts.Count);
        }
    }
}
