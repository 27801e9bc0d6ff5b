/*
 * Exercises the resource transfer client against the shared resource platform fixture: upload
 * jobs, resource creation and update, logo changes, MD5 checks, downloads with caching, stopping,
 * queue limits, chunked upload, request signing and REST queries. FakeHttp is a raw TCP server
 * that records each request head and answers with a chosen JSON body, or holds the connection open
 * when the answer is null, so a test can feed the client wrong MD5s or stalls and read the headers
 * it sent. Each test instance gets its own temp folder and re-initialises the component with the
 * platform's hosts and a MAC token. Dispose puts the NDR host back to the platform, since several
 * tests point it at a FakeHttp. Callback results are gathered by Wait, which pumps frames until a
 * non-null value arrives.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ResTransfer;
using ResTransfer.Download;
using ResTransfer.HttpClient.RestClient.Adapter;
using ResTransfer.HttpClient.RestClient.Service;
using ResTransfer.Upload;
using ResTransfer.UserCenter;
using Tests.GarreLorTests;
using UnityEngine;
using Xunit;

namespace Tests.ResTransferTests
{
    /// <summary>
    /// One resource platform stand-in for 110's and 048's tests: DownloadMgr reads the CS host once per process.
    /// </summary>
    [CollectionDefinition("ResTransfer")]
    public class ResTransferCollection : ICollectionFixture<ResPlatformFixture> { }

    /// <summary>
    /// A small HTTP server on a TcpListener (not an HttpListener: see LocalServerProcess) that keeps each request's
    /// head and answers it with answer(method, path and query) as JSON, or, for null, never (until Dispose).
    /// </summary>
    public sealed class FakeHttp : IDisposable
    {
        /// <summary>
        /// Port 0 lets the OS pick a free port; Url reads it back after Start.
        /// </summary>
        private readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);
        /// <summary>
        /// Accepted connections are kept so Dispose can close the ones still held open.
        /// </summary>
        private readonly List<TcpClient> _clients = new List<TcpClient>();
        private readonly Func<string, string, string> _answer;
        /// <summary>
        /// Raw request heads in arrival order, locked on itself because each connection is served
        /// on its own thread.
        /// </summary>
        public readonly List<string> Heads = new List<string>();

        public FakeHttp(Func<string, string, string> answer)
        {
            _answer = answer;
            _listener.Start();
            // The accept loop runs on a background thread; AcceptTcpClient throws once the
            // listener is stopped, and the catch ends the loop quietly.
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        var client = _listener.AcceptTcpClient();
                        lock (_clients) _clients.Add(client);
                        // Each connection gets its own thread, so a held connection does not block
                        // the next one.
                        new Thread(() => Serve(client)) { IsBackground = true }.Start();
                    }
                }
                catch (Exception) { }
            }) { IsBackground = true }.Start();
        }

        public string Url => "http://localhost:" + ((IPEndPoint)_listener.LocalEndpoint).Port + "/";

        private void Serve(TcpClient client)
        {
            try
            {
                var stream = client.GetStream();
                // Reads one byte at a time, each taken as a char, until the blank line that ends
                // the head.
                var head = new StringBuilder();
                while (!head.ToString().EndsWith("\r\n\r\n")) head.Append((char)stream.ReadByte());
                string text = head.ToString();
                lock (Heads) Heads.Add(text);
                // A client that sends Expect: 100-continue waits for this interim reply before its
                // body; the 25 bytes are exactly the status line and the blank line.
                if (text.IndexOf("Expect: 100-continue", StringComparison.OrdinalIgnoreCase) >= 0)
                    stream.Write(Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n"), 0, 25);
                // Content-Length: is 15 characters, so Substring(15) leaves the number; the body
                // is read and discarded, and nothing is read when the header is absent.
                var length = text.Split('\n').Select(l => l.Trim()).FirstOrDefault(l => l.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase));
                for (int left = length == null ? 0 : int.Parse(length.Substring(15).Trim()); left > 0; left--) stream.ReadByte();
                // The request line is method, path and version, so the first two words go to the
                // answer function.
                var request = text.Split(' ');
                string body = _answer(request[0], request[1]);
                // Null leaves the connection open and unanswered; only Dispose closes it.
                if (body == null) return;
                var bytes = Encoding.UTF8.GetBytes(body);
                // The exact length together with Connection: close lets the client end the
                // response with no further framing.
                var reply = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: application/json\r\nContent-Length: " + bytes.Length + "\r\nConnection: close\r\n\r\n");
                stream.Write(reply, 0, reply.Length);
                stream.Write(bytes, 0, bytes.Length);
                client.Close();
            }
            catch (Exception) { }
        }

        public void Dispose()
        {
            // Stopping the listener ends the accept loop, and closing the kept clients releases
            // any held connections.
            _listener.Stop();
            lock (_clients) foreach (var c in _clients) c.Close();
        }
    }

    [Collection("ResTransfer")]
    public class ResTransferTests : IDisposable
    {
        private readonly ResPlatformFixture _platform;
        /// <summary>
        /// A fresh temp folder for each test instance, ending in a slash so file names can be
        /// appended directly.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "restransfer-tests-" + Guid.NewGuid().ToString("N")) + "/";

        public ResTransferTests(ResPlatformFixture platform)
        {
            _platform = platform;
            PlayerLoopRunner.ClearScene();
            Directory.CreateDirectory(_dir);
            // The host's part (157's LoadManager): hosts, cache, the signed-in user's token.
            ResTransferCompontent.Instance.Init(platform.ResHost, Server + "cs", Server + "uc", "", "", _dir + "cache", null);
            // Signs requests as tester; the REST signing test swaps it for null and back.
            ResTransferCompontent.Instance.SetMacToken(new UcMacToken("tests-token", DateTime.Now, "tests-key", "tester"));
        }

        public void Dispose()
        {
            // Tests that point the NDR host at a FakeHttp leave it changed, so it goes back to the
            // platform here.
            ResTransferCompontent.Instance.SetNDRHost(_platform.ResHost);
            Directory.Delete(_dir, true);
        }

        /// <summary>
        /// Drops the last three characters of the platform's resource host, e.g. a host ending in
        /// res gives the base that cs and uc are appended to.
        /// </summary>
        private string Server => _platform.ResHost.Substring(0, _platform.ResHost.Length - 3);

        private string Put(string name, byte[] content)
        {
            File.WriteAllBytes(_dir + name, content);
            return _dir + name;
        }

        /// <summary>
        /// Lower-case hex MD5 without dashes, the form the file records are compared against.
        /// </summary>
        private static string Md5(byte[] data)
        {
            using (var md5 = MD5.Create()) return BitConverter.ToString(md5.ComputeHash(data)).Replace("-", "").ToLowerInvariant();
        }

        /// <summary>
        /// Starts an operation with a setter for its result and pumps frames until a non-null value
        /// arrives, failing with no answer after the given seconds; results must therefore be
        /// reference types.
        /// </summary>
        private static T Wait<T>(Action<Action<T>> start, double seconds = 20) where T : class
        {
            T value = null;
            start(v => value = v);
            Assert.True(ResFactoryTests.Frames(() => value != null, seconds), "no answer");
            return value;
        }

        private static ResourceInfoData NewResource(string title)
        {
            // A minimal resource: title, a v0.1 life cycle by tester, one RE category and one
            // coverage.
            var data = new ResourceInfoData { title = title, lifeCycle = new LifeCycleItem("v0.1", "tester") };
            data.categoryInfo["RE"] = new List<CategoryItem> { new CategoryItem("TESTS") };
            data.coverages.Add(new CoverageItem("nd"));
            return data;
        }

        private static ResourceInfoData Detail(string id)
        {
            return Wait<ResourceInfoData>(f => ResTransferCompontent.Instance.GetResDetail(id, r => f(r)));
        }

        private static string UploadJob(UploadFilesData job)
        {
            // Upload jobs go in and come back as JSON strings.
            return Wait<string>(f => UploadMgr.Instance.AddUploadWork(JsonConvert.SerializeObject(job), r => f(r)));
        }

        // Job 1: an upload job (JSON) gets a session, sends the cover and the files to the CS, and comes back with each file's dentry.
        [Fact]
        public void UploadJobSendsTheCoverAndFilesToTheContentServer()
        {
            byte[] a = Encoding.UTF8.GetBytes("model"), b = Encoding.UTF8.GetBytes("config");
            var job = new UploadFilesData { UserID = "tester", Coverage = CoverageType.ORG_ND_OWNER, CoverData = new UploadFileResult { LocalPath = Put("cover.png", new byte[] { 1, 2 }) } };
            job.Files.Add(new UploadFileItem { LocalPath = Put("a.bin", a), FileType = "SOURCE", PlatForm = "pc" });
            job.Files.Add(new UploadFileItem { LocalPath = Put("b.cfg", b), FileType = "CONFIG", PlatForm = "pc" });

            // The finished job comes back with status, MD5s, server paths and the cover's dentry
            // filled in.
            var done = JsonConvert.DeserializeObject<UploadFilesData>(UploadJob(job));

            Assert.Equal("Success", done.UploadStatus);
            Assert.Equal(new[] { Md5(a), Md5(b) }, done.Files.Select(f => f.FileMD5));
            // Server paths carry a ${ref-path} placeholder; with it removed, each file sits under
            // the job's dist path in a folder named after its lowercased file type.
            Assert.Equal(new[] { done.DistPath + "/source/a.bin", done.DistPath + "/config/b.cfg" }, done.Files.Select(f => f.FileServerPath.Replace("${ref-path}", "")));
            Assert.False(string.IsNullOrEmpty(done.CoverData.DentryId));
            // Fetching the second file through the URL the component builds from its server path
            // returns the bytes that were sent.
            using (var web = new WebClient())
                Assert.Equal(b, web.DownloadData(ResTransferCompontent.Instance.GetURLByFilePath(done.Files[1].FileServerPath)));

            // A job with no cover and no files is answered too.
            var empty = new UploadFilesData { UserID = "tester", Coverage = CoverageType.ORG_ND_OWNER };
            Assert.Equal("Success", JsonConvert.DeserializeObject<UploadFilesData>(UploadJob(empty)).UploadStatus);
        }

        // Job 2: a resource is created with its file and cover, updated with new files, and given and relieved of a logo.
        [Fact]
        public void CreatesUpdatesAndChangesTheLogosOfAResource()
        {
            var data = NewResource("stone");
            var created = Wait<ResourceInfoData>(f => ResTransferCompontent.Instance.CreateResource(
                new FileInfoData(Put("stone.bin", new byte[] { 7 }), ResPlatform.PC, ResFileType.SOURCE), Put("stone.png", new byte[] { 9 }), data, r => f(r)));
            Assert.True(created.IsSuccess, created.ErrorMsg);
            string id = created.ResourceID;
            var stored = Detail(id);
            Assert.Equal("stone", stored.title);
            // Tech info is keyed by lowercase file type; the source entry holds the MD5 of the
            // single byte 7.
            Assert.Equal(Md5(new byte[] { 7 }), stored.techInfoData["source"].md5);
            Assert.EndsWith("/png/stone.png", stored.preview["png"]);

            var files = new List<FileInfoData> { new FileInfoData(Put("stone2.bin", new byte[] { 8, 8 }), ResPlatform.PC, ResFileType.SOURCE) };
            var updated = Wait<ResourceInfoData>(f => ResTransferCompontent.Instance.UpdateResource(id, files, stored, r => f(r)));
            Assert.True(updated.IsSuccess, updated.ErrorMsg);
            // The replacement file is two bytes long, so the source size becomes 2.
            Assert.Equal(2, Detail(id).techInfoData["source"].size);

            var thumb = new LogoInfoItem(Put("thumb.png", new byte[] { 3 }), LogoType.Thumb, CamPosition.NONE, LogoSize.NONE);
            // The logo callback gives a success flag and an error; success maps to an empty string
            // because Wait needs a non-null value either way.
            Assert.Equal("", Wait<string>(f => ResTransferCompontent.Instance.UpdateResLogoItem(id, thumb, (ok, error) => f(ok ? "" : error))));
            var withThumb = Detail(id);
            // The thumb is stored under a Thumb folder and preview key.
            Assert.EndsWith("/Thumb/thumb.png", withThumb.preview["Thumb"]);
            var relieved = Wait<ResourceInfoData>(f => ResUploadMgr.Instance.DeleteResLogos(withThumb, new List<LogoInfoItem> { thumb }, r => f(r)));
            Assert.True(relieved.IsSuccess, relieved.ErrorMsg);
            // With the thumb removed, only the two preview keys from creation remain.
            Assert.Equal(new[] { "240", "png" }, Detail(id).preview.Keys.OrderBy(k => k));
        }

        // Rule: every file's record carries the MD5 of its own content; the CS's MD5 of a stored file must match the local one.
        [Fact]
        public void EachFileCarriesItsOwnMd5AndAMismatchIsRefused()
        {
            byte[] source = Encoding.UTF8.GetBytes("source"), config = Encoding.UTF8.GetBytes("config!");
            var created = Wait<ResourceInfoData>(f => ResTransferCompontent.Instance.CreateResource(
                new FileInfoData(Put("m.bin", source), ResPlatform.PC, ResFileType.SOURCE), null, NewResource("md5"), r => f(r)));
            var files = new List<FileInfoData> { new FileInfoData(Put("m.cfg", config), ResPlatform.PC, ResFileType.CONFIG) };
            Wait<ResourceInfoData>(f => ResTransferCompontent.Instance.UpdateResource(created.ResourceID, files, Detail(created.ResourceID), r => f(r)));
            var tech = Detail(created.ResourceID).techInfoData;
            // Each type's record holds the MD5 of its own content, not the other file's.
            Assert.Equal(Md5(source), tech["source"].md5);
            Assert.Equal(Md5(config), tech["config"].md5);

            string url = null;
            // Hands out an upload session whose access URL points back at this server, then
            // answers the upload with a dentry whose MD5 is not the local file's; url is read only
            // when a request arrives, after it has been set below.
            using (var fake = new FakeHttp((method, path) => path.Contains("/uploadurl")
                ? "{\"uuid\":\"" + Guid.NewGuid() + "\",\"session_id\":\"s1\",\"access_url\":\"" + url + "cs/v0.1/upload\",\"dist_path\":\"/edu/esp/assets/x.pkg\"}"
                : "{\"dentry_id\":\"d1\",\"path\":\"/edu/esp/assets/x.pkg/source/m.bin\",\"inode\":{\"size\":6,\"md5\":\"00000000000000000000000000000000\"}}"))
            {
                url = fake.Url;
                // Sends this create to the fake server instead of the platform.
                ResTransferCompontent.Instance.SetNDRHost(url + "res");
                var refused = Wait<ResourceInfoData>(f => ResTransferCompontent.Instance.CreateResource(
                    new FileInfoData(Put("m.bin", source), ResPlatform.PC, ResFileType.SOURCE), null, NewResource("bad"), r => f(r)));
                Assert.False(refused.IsSuccess);
                // The refusal names the MD5 mismatch in its message.
                Assert.Contains("MD5", refused.ErrorMsg);
            }
        }

        // Job 3: a resource's file comes into the local folder by GUID; again from the cache while the resource is unchanged.
        [Fact]
        public void DownloadsAResourceByGuidAndReusesTheCachedCopyUntilItChanges()
        {
            string id = Guid.NewGuid().ToString();
            // 100,000 bytes cycling through 0 to 255, so any misplaced block would change the
            // content.
            var content = Enumerable.Range(0, 100000).Select(i => (byte)i).ToArray();
            _platform.Publish(id, "model.bin", content);
            Func<DownloadResult> download = () => Wait<DownloadResult>(f => ResTransferCompontent.Instance.GetResourceFile(new DownloadInfoData(id, _dir + "dl/"), r => f(r)));

            var first = download();
            Assert.True(string.IsNullOrEmpty(first.Error), first.Error);
            // The first download fetches the file; the second finds the cached copy.
            Assert.False(first.IsExistFile);
            Assert.Equal(content, File.ReadAllBytes(first.LocalPath));
            Assert.True(download().IsExistFile);

            // Changing the title counts as a change, so the next download fetches again instead of
            // reusing the copy.
            _platform.Send("PUT", _platform.ResHost + "/v0.6/assets/" + id, new JObject { ["title"] = "changed" });
            Assert.False(download().IsExistFile);
            // In a batch, an item whose download id is not its resource id is looked up by its resource id.
            string batch = Wait<string>(f => DownloadMgr.Instance.DownloadResources(JsonConvert.SerializeObject(new[] { new { Id = "batch-" + id, ResourceId = id, LocalFloder = _dir + "batch/" } }), r => f(r)));
            Assert.Equal(content, File.ReadAllBytes(JsonConvert.DeserializeObject<List<DownloadResult>>(batch)[0].LocalPath));

            // A resource with no usable file is answered with an error, and its queue slot is freed.
            id = Guid.NewGuid().ToString();
            // Empty tech info leaves this resource with no file to fetch.
            _platform.Send("POST", _platform.ResHost + "/v0.6/assets/" + id, new JObject { ["title"] = "none", ["life_cycle"] = new JObject { ["version"] = "v0.1" }, ["tech_info"] = new JObject() });
            Assert.False(string.IsNullOrEmpty(download().Error));
            // The failed download frees its slot, leaving none in progress.
            Assert.Equal(0, DownloadMgr.Instance.CurDownload);
        }

        // Rule: StopAllDownload ends a download mid-file; the server that was sending it answers the next one.
        [Fact]
        public void StoppingADownloadMidFileLeavesTheServerAnswering()
        {
            using (var server = new LocalServerProcess())
            {
                Directory.CreateDirectory(server.Data + "/cs/files");
                // A 40 MB file is large enough that the stop lands while it is still being sent.
                File.WriteAllBytes(server.Data + "/cs/files/big.bin", new byte[40 * 1024 * 1024]);
                File.WriteAllBytes(server.Data + "/cs/files/small.bin", new byte[] { 1, 2, 3 });
                // Downloads by URL answer with a JSON DownloadResult.
                Func<string, string, DownloadResult> download = (id, name) => JsonConvert.DeserializeObject<DownloadResult>(
                    Wait<string>(f => DownloadMgr.Instance.DownloadByUrl(id, server.Url + "cs/v0.1/static/" + name, _dir + "url/", r => f(r))));
                string big = Guid.NewGuid().ToString();
                new Thread(() =>
                {
                    // Stopped once the request is on its way: the client drops the connection after its first block.
                    while (DownloadClinet.Instance.GetDownloadStatus(big) != "Downloading") Thread.Sleep(0);
                    DownloadMgr.Instance.StopAllDownload();
                }) { IsBackground = true }.Start();
                try
                {
                    // The stopped download ends with the client's failure message.
                    Assert.Equal("下载失败", download(big, "big.bin").Error);
                    // A second download from the same server must succeed, showing the stopped one
                    // did not leave the server stuck.
                    var next = download(Guid.NewGuid().ToString(), "small.bin");
                    Assert.True(string.IsNullOrEmpty(next.Error), next.Error);
                    Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(next.LocalPath));
                }
                finally
                {
                    DownloadMgr.Instance.bStopAllDownload = false; // one-way in 110; the other tests queue downloads
                }
            }
        }

        // Rule: the upload and download queues run at most three jobs at a time; the rest wait their turn.
        [Fact]
        public void QueuesRunAtMostThreeJobsAtATime()
        {
            var file = Put("q.bin", new byte[] { 5 });
            var uploads = new List<string>();
            var downloads = new List<string>();
            int most = 0;
            // A server that never answers keeps every started job in progress.
            using (var stalled = new FakeHttp((method, path) => null))
            {
                ResTransferCompontent.Instance.SetNDRHost(stalled.Url + "res");
                // Five uploads and five downloads, two more of each than the limit.
                for (int i = 0; i < 5; i++)
                {
                    var job = new UploadFilesData { UserID = "tester", Coverage = CoverageType.ORG_ND_OWNER };
                    job.Files.Add(new UploadFileItem { LocalPath = file, FileType = "SOURCE", PlatForm = "pc" });
                    UploadMgr.Instance.AddUploadWork(JsonConvert.SerializeObject(job), r => uploads.Add(r));
                    DownloadMgr.Instance.AddDownloadWork(JsonConvert.SerializeObject(new DownloadInfoData(Guid.NewGuid().ToString(), _dir)), "source", r => downloads.Add(r));
                }
                // Pumps frames for 1.5 seconds with no exit condition.
                ResFactoryTests.Frames(() => false, 1.5);
                // Three of each are running and two are waiting; none has answered yet.
                Assert.Equal(3, UploadMgr.Instance.CurUpload);
                Assert.Equal(3, DownloadMgr.Instance.CurDownload);
                Assert.Empty(uploads);
                // Back to the platform, so jobs that start from now on can finish.
                ResTransferCompontent.Instance.SetNDRHost(_platform.ResHost);
            }
            // Disposing the stalled server closes its held connections; every job must then answer
            // within 40 seconds while the highest in-progress count is tracked.
            Assert.True(ResFactoryTests.Frames(() =>
            {
                most = Math.Max(most, Math.Max(UploadMgr.Instance.CurUpload, DownloadMgr.Instance.CurDownload));
                return uploads.Count == 5 && downloads.Count == 5;
            }, 40));
            Assert.True(most <= 3);
            // Exactly two uploads succeed: the two that waited in the queue and started against
            // the platform, not the three sent to the stalled server.
            Assert.Equal(2, uploads.Select(u => JsonConvert.DeserializeObject<UploadFilesData>(u)).Count(u => u.UploadStatus == "Success"));
        }

        // Rule: HTTPClient sends a file of more than one chunk (20 MB) as 110 drives it: chunk by chunk, then whole on the CS.
        [Fact]
        public void UploadsALargeFileInChunks()
        {
            // 25 MB is more than one 20 MB chunk, so the file goes in two chunks; the fixed seed
            // gives the same content on each run.
            var content = new byte[25 * 1024 * 1024];
            new System.Random(3).NextBytes(content);
            var job = new UploadFilesData { UserID = "tester", Coverage = CoverageType.ORG_ND_OWNER };
            job.Files.Add(new UploadFileItem { UploadId = "big", LocalPath = Put("big.bin", content), FileType = "SOURCE", PlatForm = "pc" });
            string answer = null;
            var seen = new HashSet<float>();
            // CreateFiles takes the chunked path; its progress is sampled on each frame while it
            // runs.
            UploadMgr.Instance.CreateFiles(JsonConvert.SerializeObject(job), r => answer = r);
            Assert.True(ResFactoryTests.Frames(() =>
            {
                seen.Add(UploadMgr.Instance.GetProgressById("big"));
                return answer != null;
            }, 60));

            var done = JsonConvert.DeserializeObject<UploadFilesData>(answer);
            Assert.Equal("Success", done.UploadStatus);
            // After the first 20 MB of 25 MB the progress reads 20/25 = 0.8.
            Assert.Contains(0.8f, seen);
            // The MD5 is that of the whole file, not of one chunk.
            Assert.Equal(Md5(content), done.Files[0].FileMD5);
        }

        // Rule: ApiRestAdapter signs a request with the MAC Authorization header while UCManager has a token (both engines).
        [Fact]
        public void RestRequestsCarryTheMacHeaderOnlyWithAToken()
        {
            // Every request gets the same answer; only the recorded heads are checked.
            using (var fake = new FakeHttp((method, path) => "{\"identifier\":\"r1\"}"))
            {
                ResTransferCompontent.Instance.SetNDRHost(fake.Url + "res");
                // ResourceServer is the REST API component these requests go through.
                var api = new GameObject("ResourceServer").AddComponent<ResourceServer>();
                Func<string> request = () =>
                {
                    Assert.Equal("r1", ObservableWait.Await(api.GetResDetail("r1")).identifier);
                    // The latest recorded head is that of the request just sent.
                    lock (fake.Heads) return fake.Heads.Last();
                };

                // Without a token the request goes out unsigned.
                ResTransferCompontent.Instance.SetMacToken(null);
                Assert.DoesNotContain("Authorization:", request());
                ResTransferCompontent.Instance.SetMacToken(new UcMacToken("tok", DateTime.Now, "key", "tester"));
                Assert.Contains("Authorization: MAC id=\"tok\"", request());
                // The other HTTP engine signs the same way.
                api.SwitchHttpEnging(HttpEngineImpl.UnityWebRequest);
                Assert.Contains("Authorization: MAC id=\"tok\"", request());
            }
        }

        // Job 4: details, lists by category, search, relations and categories through the REST service (IResourceApi).
        [Fact]
        public void QueriesTheResourceService()
        {
            // A unique search word keeps other tests' resources out of the results.
            string parent = Guid.NewGuid().ToString(), child = Guid.NewGuid().ToString(), word = "q" + Guid.NewGuid().ToString("N");
            _platform.Send("POST", _platform.ResHost + "/v0.6/assets/" + parent, new JObject
            {
                ["title"] = word + " parent", ["categories"] = new JObject { ["RE"] = new JArray(new JObject { ["taxoncode"] = word }) },
                ["life_cycle"] = new JObject { ["status"] = "ONLINE" },
            });
            // The child names the parent as its relation source and is only CREATED, not ONLINE.
            _platform.Send("POST", _platform.ResHost + "/v0.6/assets/" + child, new JObject
            {
                ["title"] = "child", ["relations"] = new JArray(new JObject { ["source"] = parent }), ["life_cycle"] = new JObject { ["status"] = "CREATED" },
            });
            // A category entry under the word, listed below from ROOT.
            _platform.Send("POST", _platform.ResHost + "/v0.8/categories/" + word + "/datas", new JObject { ["title"] = "Stones" });
            var api = new GameObject("ResourceServer").AddComponent<ResourceServer>();

            Assert.Equal(word + " parent", ObservableWait.Await(api.GetResDetail(parent)).title);
            Assert.Equal(new[] { parent }, ObservableWait.Await(api.GetResListByCategory("", "0", "10", word, "", "")).items.Select(r => r.identifier));
            Assert.Equal(new[] { parent }, ObservableWait.Await(api.SearchFiles(word, "0", "10", "", "", "", "")).items.Select(r => r.identifier));
            // The parent's relations list the child that names it.
            Assert.Equal(new[] { child }, ObservableWait.Await(api.GetResRelations(parent, "0", "10", "", "")).items.Select(r => r.identifier));
            Assert.Equal(new[] { "Stones" }, ObservableWait.Await(api.GetResCategory(word, "", "0", "10", "ROOT")).listCategory.Select(c => c.title));
            // Filtering by ONLINE status leaves only the parent.
            var online = Wait<ResListInfoData>(f => ResTransferCompontent.Instance.GetResListByCategory(word, "", 0, 10, r => f(r), ResLifeCycleStatus.ONLINE, ""));
            Assert.Equal(new[] { parent }, online.listRes.Select(r => r.ResourceID));
        }
    }
}
