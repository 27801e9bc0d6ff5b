/*
 * Tests for the network module against a local server process: a login-signed GET, a chunked
 * download with progress, a download of a missing file, and socket receive locking. RunFramesUntil
 * pumps the player loop for up to 1000 frames with 5 ms sleeps, because BestHTTP delivers its
 * callbacks on frames.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using BestHTTP;
using JaldaRex;
using UnityEngine;
using Xunit;

namespace Tests.JaldaRexTests
{
    // 081 adds a namespace LoginModule; the class meant here is 089's
    using LoginModule = JaldaRex.LoginModule;

    public class JaldaRexTests
    {
        static void RunFramesUntil(Func<bool> done)
        {
            for (int i = 0; i < 1000 && !done(); i++)
            {
                PlayerLoopRunner.RunFrame();
                Thread.Sleep(5);
            }
        }

        [Fact]
        public void SignedRequestAnswersAndBigFileDownloadsWithProgress()
        {
            using (var server = new LocalServerProcess())
            {
                // NetworkRequest takes a host without the scheme or a trailing slash.
                string host = server.Url.Substring("http://".Length).TrimEnd('/');
                // The bytes follow i*7 truncated to a byte, so a chunk written at the wrong offset
                // would change the file.
                byte[] content = Enumerable.Range(0, 20000).Select(i => (byte)(i * 7)).ToArray();
                Directory.CreateDirectory(Path.Combine(server.Data, "cs", "files"));
                File.WriteAllBytes(Path.Combine(server.Data, "cs", "files", "big.bin"), content);

                string answer = null;
                int errors = 0;
                // LoginModule.Instance is shared, so the flag is set back to false once the signed
                // request has answered.
                LoginModule.Instance.isLogin = true;
                var request = new NetworkRequest(host, "/cs/v0.1/hosts", (response, args) => answer = response.DataAsText, HTTPMethods.Get);
                request.onRequestFinishedError = (response, args) => errors++;
                request.AddLoginHeader();
                // The login header uses the MAC scheme, with an id parameter first.
                Assert.StartsWith("MAC id=\"", request.Headers["Authorization"]);
                request.Connect();
                RunFramesUntil(() => answer != null);
                LoginModule.Instance.isLogin = false;
                Assert.Contains("\"hosts\"", answer);
                Assert.Equal(0, errors);

                string saved = Path.Combine(server.Data, "download", "big.bin");
                int completed = -1, last = 0, total = 0;
                // The 3 passed last comes back to the completion callback as its index, and the
                // progress callback receives bytes done and total length.
                NetworkModule.Instance.CDownloadBigFile(server.Url + "cs/v0.1/static/big.bin", "", saved,
                    index => completed = index, (index, done, length) => { last = done; total = length; }, 0, 3);
                RunFramesUntil(() => completed >= 0);

                Assert.Equal(3, completed);
                // The last progress report must show the whole file done against the full length.
                Assert.Equal(new[] { content.Length, content.Length }, new[] { last, total });
                Assert.Equal(content, File.ReadAllBytes(saved));

                // A file the server does not have: its error page is neither saved nor reported complete.
                string missing = Path.Combine(server.Data, "download", "missing.bin");
                bool finished = false;
                var failed = NetworkModule.Instance.CDownloadBigFile(server.Url + "cs/v0.1/static/missing.bin", "", missing,
                    index => finished = true, (index, done, length) => { }, 0, 4);
                // Neither callback fires for a missing file, so the wait is on the request state
                // reaching Finished or beyond.
                RunFramesUntil(() => failed.State >= HTTPRequestStates.Finished);
                Assert.False(finished);
                Assert.False(File.Exists(missing));
            }
        }

        // A message received while the frame reads the queue waits for the queue's lock instead of changing it underneath.
        [Fact]
        public void ReceivedMessagesAreQueuedUnderTheQueuesLock()
        {
            // Port 0 lets the system pick a free port, read back from LocalEndpoint.
            var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            listener.Start();
            var client = new SocketClient { connectCompleteCallback = () => { } };
            client.AsynConnect("127.0.0.1", ((System.Net.IPEndPoint)listener.LocalEndpoint).Port);
            using (var peer = listener.AcceptTcpClient())
            {
                // Holding the queue's lock while the peer writes means the receiving thread must
                // wait, so the queue stays empty through the 300 ms.
                lock (client.MessageQueue)
                {
                    peer.GetStream().Write(new byte[] { 1, 2, 3 }, 0, 3);
                    Thread.Sleep(300);
                    Assert.Equal(0, client.MessageQueue.Count);
                }
                // After the lock is released, the waiting message arrives; the count is read under
                // the same lock.
                RunFramesUntil(() => { lock (client.MessageQueue) return client.MessageQueue.Count == 1; });
                Assert.Equal(3, client.MessageQueue.Dequeue().Length);
            }
            client.Dispose();
            listener.Stop();
        }
    }
}
