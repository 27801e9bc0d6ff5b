/*
 * Exercises ResFactory's downloading, caching, loading, export and import, and plug-in loading
 * against a local resource platform run by ResPlatformFixture, and against StalledCs, a raw TCP
 * server that holds connections open. Publish uploads a file to the content server and posts a
 * record naming it; the factory then resolves that record and downloads through its queue. Results
 * arrive in callbacks that the tests wait for by pumping PlayerLoopRunner frames in Frames, which
 * Fetch and Load wrap. Each test instance has its own cache folder while ResFactory.Instance is
 * re-initialised per test, and the xUnit collection keeps these tests from running in parallel.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using GarreLor;
using HTTPClient.Module;
using HTTPModule;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace Tests.GarreLorTests
{
    /// <summary>The resource platform's stand-in (stubs/LocalServer: its cs and res services) on a free port.</summary>
    public sealed class ResPlatformFixture : IDisposable
    {
        /// <summary>
        /// Owned by the fixture and disposed with it, so one platform serves all tests of the
        /// class.
        /// </summary>
        private readonly LocalServerProcess _server = new LocalServerProcess();

        /// <summary>The resource-info service, as ResFactory.Init's serverHost.</summary>
        public string ResHost => _server.Url + "res";

        /// <summary>The content server, as ResFactory.Init's csHost (no scheme).</summary>
        public string CsHost => new Uri(_server.Url).Authority + "/cs";

        /// <summary>Uploads a file to the CS at path, as 110 does (HTTPClient's upload in 110's chunks of 20 MB).</summary>
        public void PutFile(string path, byte[] content)
        {
            // A GUID in the temp name keeps uploads of the same file name apart; the temp copy is
            // deleted once the upload ends.
            string local = Path.Combine(Path.GetTempPath(), "upload-" + Guid.NewGuid().ToString("N") + "-" + Path.GetFileName(path));
            File.WriteAllBytes(local, content);
            NDHttpResponse answer = null;
            bool done = false;
            // A fresh session GUID is used per upload. The success callback stores the response,
            // while the failure callback only sets done, so a failed upload leaves answer null and
            // trips the assertion below.
            NDCSModule.Instance.Upload(new Uri(_server.Url + "cs/v0.1/upload?session=" + Guid.NewGuid()), local, path, "1",
                (r, response) => { answer = response; done = true; }, null, null, r => done = true, 20971520);
            Assert.True(ResFactoryTests.Frames(() => done));
            File.Delete(local);
            Assert.True(answer != null && answer.IsSuccess, "upload of " + path);
        }

        /// <summary>Creates resource id with its source file NAME (uploaded unless upload is false) and a logo when given.</summary>
        public JObject Publish(string id, string name, byte[] content, byte[] logo = null, bool upload = true)
        {
            // Every resource's files live under /edu/esp/assets/<id>.pkg/; the retry test later
            // uploads to this same path.
            string folder = "/edu/esp/assets/" + id + ".pkg/";
            if (upload) PutFile(folder + name, content);
            // The location is the CS path behind a ${ref-path} prefix, and size is recorded even
            // when upload is false, so a record can name a file the CS does not have yet.
            var record = new JObject
            {
                ["title"] = name,
                ["life_cycle"] = new JObject { ["version"] = "v0.1", ["status"] = "CREATED" },
                ["tech_info"] = new JObject { ["source"] = new JObject { ["location"] = "${ref-path}" + folder + name, ["size"] = content.Length } },
            };
            if (logo != null)
            {
                PutFile(folder + "logo.png", logo);
                record["preview"] = new JObject { ["png"] = "${ref-path}" + folder + "logo.png" };
            }
            // The returned record is the server's version, including life_cycle.last_update, which
            // the tests compare with what the factory reports.
            return Send("POST", ResHost + "/v0.6/assets/" + id, record);
        }

        public JObject Send(string method, string url, JObject body)
        {
            using (var client = new WebClient { Encoding = Encoding.UTF8 })
            {
                client.Headers[HttpRequestHeader.ContentType] = "application/json";
                // UploadString with an explicit method lets one helper send both the POST of
                // Publish and the PUT of the change test.
                string answer = client.UploadString(url, method, body.ToString());
                // With DateParseHandling.None, last_update stays the exact string the server sent,
                // so it can be compared with DownloadData.Version; default parsing would turn it
                // into a DateTime.
                using (var reader = new Newtonsoft.Json.JsonTextReader(new StringReader(answer)) { DateParseHandling = Newtonsoft.Json.DateParseHandling.None })
                    return JObject.Load(reader);
            }
        }

        public void Dispose()
        {
            _server.Dispose();
        }
    }

    /// <summary>
    /// A content server that never answers, or answers with a body it sends slowly: downloads to it stay running.
    /// Counts the connections made to it.
    /// </summary>
    public sealed class StalledCs : IDisposable
    {
        /// <summary>
        /// Port 0 lets the OS choose a free port, which Host then reads back from LocalEndpoint.
        /// </summary>
        private readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);
        /// <summary>
        /// Accepted clients are kept so that Dispose can close them; without trickle nothing is
        /// read or written, so each connection stays open without an answer.
        /// </summary>
        private readonly List<TcpClient> _clients = new List<TcpClient>();
        private readonly bool _trickle;
        /// <summary>
        /// Incremented with Interlocked on the accept thread and read with Volatile.Read on the
        /// test thread.
        /// </summary>
        private int _connections;

        public StalledCs(bool trickle)
        {
            _trickle = trickle;
            _listener.Start();
            new Thread(Accept) { IsBackground = true }.Start();
        }

        public string Host => "localhost:" + ((IPEndPoint)_listener.LocalEndpoint).Port;
        public int Connections => Volatile.Read(ref _connections);

        private void Accept()
        {
            try
            {
                // The loop ends only when Stop in Dispose makes AcceptTcpClient throw, and the
                // catch swallows that.
                while (true)
                {
                    var client = _listener.AcceptTcpClient();
                    lock (_clients) _clients.Add(client);
                    Interlocked.Increment(ref _connections);
                    if (_trickle) new Thread(() => Trickle(client)) { IsBackground = true }.Start();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Declares 100000 bytes and sends them as 100 writes of 1000 zeros, 50 ms apart, so
        /// progress rises above 0 early while the whole body takes about five seconds. Write errors
        /// after Dispose closes the client are caught.
        /// </summary>
        private static void Trickle(TcpClient client)
        {
            try
            {
                var stream = client.GetStream();
                var head = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: application/octet-stream\r\nContent-Length: 100000\r\n\r\n");
                stream.Write(head, 0, head.Length);
                for (int i = 0; i < 100; i++)
                {
                    stream.Write(new byte[1000], 0, 1000);
                    stream.Flush();
                    Thread.Sleep(50);
                }
            }
            catch (Exception)
            {
            }
        }

        public void Dispose()
        {
            _listener.Stop();
            // Locked because the accept thread may still be adding a client while the list is
            // closed.
            lock (_clients) foreach (var c in _clients) c.Close();
        }
    }

    [Collection("GarreLor")]
    public class ResFactoryTests : IClassFixture<ResPlatformFixture>
    {
        private readonly ResPlatformFixture _platform;
        /// <summary>
        /// A per-instance folder ending in a slash, because tests append "file/", "local/" and
        /// "tests.db" directly.
        /// </summary>
        private readonly string _cache = Path.Combine(Path.GetTempPath(), "resfactory-tests-" + Guid.NewGuid().ToString("N")) + "/";

        public ResFactoryTests(ResPlatformFixture platform)
        {
            _platform = platform;
            PlayerLoopRunner.ClearScene();
        }

        /// <summary>
        /// csHost can be replaced by a StalledCs host; the last argument names the cache database,
        /// which becomes tests.db in the cache folder.
        /// </summary>
        private ResFactory Factory(string csHost = null)
        {
            var factory = ResFactory.Instance;
            factory.Init(csHost ?? _platform.CsHost, _platform.ResHost, _cache, false, "tests");
            return factory;
        }

        /// <summary>A new factory (the old one destroyed, as at a restart) on the same cache.</summary>
        private ResFactory Restart()
        {
            // Clears the scene and then runs Init again on the same cache folder, so anything kept
            // must come from the cache on disk.
            PlayerLoopRunner.ClearScene();
            return Factory();
        }

        /// <summary>
        /// Runs player-loop frames with 5 ms sleeps until done holds or the time limit passes, and
        /// returns the final done(). With () =&gt; false it is a plain wait of that many seconds,
        /// still pumping frames.
        /// </summary>
        public static bool Frames(Func<bool> done, double seconds = 20)
        {
            var watch = Stopwatch.StartNew();
            while (!done() && watch.Elapsed.TotalSeconds < seconds)
            {
                PlayerLoopRunner.RunFrame();
                Thread.Sleep(5);
            }
            return done();
        }

        /// <summary>
        /// start receives the callback and returns a task id that Fetch ignores; a missing answer
        /// within 20 s fails the test.
        /// </summary>
        private static DownloadData Fetch(Func<GetFileFinished, string> start)
        {
            DownloadData result = null;
            start(d => result = d);
            Assert.True(Frames(() => result != null), "no answer");
            return result;
        }

        private static ResLoaderData Load(Action<DelegateLoadFinished> start)
        {
            ResLoaderData result = null;
            start(d => result = d);
            Assert.True(Frames(() => result != null), "not loaded");
            return result;
        }

        private static string NewId() => Guid.NewGuid().ToString();

        /// <summary>A bundle of the engine stand-in: a zip of its files (a prefab in the stand-in's text, images, .unity scenes).</summary>
        public static byte[] Bundle(params string[] nameAndText)
        {
            var ms = new MemoryStream();
            using (var zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
                for (int i = 0; i + 1 < nameAndText.Length; i += 2)
                    using (var w = new StreamWriter(zip.CreateEntry(nameAndText[i]).Open()))
                        w.Write(nameAndText[i + 1]);
            return ms.ToArray();
        }

        /// <summary>
        /// The root is named name and has a child Body with a BoxCollider, which the load and
        /// plug-in tests look up.
        /// </summary>
        public static byte[] ModelBundle(string name) => Bundle(name + ".prefab", "GameObject: " + name + "\n  GameObject: Body\n    Component: UnityEngine.BoxCollider\n");

        private static string Md5(byte[] data)
        {
            // Lower-case hex without dashes, so "0A-1B" becomes "0a1b", the form compared with
            // GetLocalResFileMd5.
            using (var md5 = MD5.Create()) return BitConverter.ToString(md5.ComputeHash(data)).Replace("-", "").ToLowerInvariant();
        }

        // Job 1: Init opens the cache on the cache folder and sets the process-wide certificate check; a second Init is ignored.
        [Fact]
        public void InitOpensTheCacheAndIgnoresASecondInit()
        {
            // Cleared first so that the NotNull check below can only pass if Init set the
            // callback.
            ServicePointManager.ServerCertificateValidationCallback = null;
            var factory = Factory();
            // The second Init names an unreachable host, another folder and another name. The
            // later download from the real platform succeeds and tests.db exists, which shows the
            // first settings were kept.
            factory.Init("localhost:1/cs", "http://localhost:1/res", _cache + "other/", false, "other");

            Assert.True(File.Exists(_cache + "tests.db"));
            Assert.NotNull(ServicePointManager.ServerCertificateValidationCallback);
            string id = NewId();
            _platform.Publish(id, "a.bin", new byte[] { 1, 2, 3 });
            Assert.True(string.IsNullOrEmpty(Fetch(f => factory.GetAssetFile(id, f)).Error));
        }

        // Job 2: a resource's file comes from the CS into the cache, with the server's version and progress up to 1.
        [Fact]
        public void GetAssetFileDownloadsTheResourceIntoTheCache()
        {
            var factory = Factory();
            string id = NewId();
            // 300000 bytes cycling through 0 to 255, so a truncated or reordered download fails
            // the content check.
            var content = Enumerable.Range(0, 300000).Select(i => (byte)i).ToArray();
            var record = _platform.Publish(id, "model.assetbundle", content);
            var progress = new List<double>();

            // The progress callback receives a function, and p() reads the current value at each
            // report.
            var data = Fetch(f => factory.GetAssetFile(id, f, p => progress.Add(p())));

            Assert.True(string.IsNullOrEmpty(data.Error), data.Error);
            Assert.StartsWith(_cache + "file/", data.LocalPath);
            Assert.EndsWith(".assetbundle", data.LocalPath);
            Assert.Equal(content, File.ReadAllBytes(data.LocalPath));
            Assert.Equal((string)record.SelectToken("life_cycle.last_update"), data.Version);
            Assert.Equal(1, progress.Last());
            Assert.Equal(data.LocalPath, factory.GetFilePathByResourceId(id));
        }

        // Job 2: a logo is the resource's preview image.
        [Fact]
        public void GetLogoFileFetchesThePreviewImage()
        {
            var factory = Factory();
            string id = NewId();
            var logo = new byte[] { 9, 8, 7 };
            _platform.Publish(id, "a.bin", new byte[] { 1 }, logo);

            var data = Fetch(f => factory.GetLogoFile(id, f));

            Assert.True(string.IsNullOrEmpty(data.Error), data.Error);
            Assert.Equal(logo, File.ReadAllBytes(data.LocalPath));
            Assert.Equal(data.LocalPath, factory.GetLogoPathByResourceId(id));
        }

        // A logo and the resource's file asked for at once are two downloads, each with its own file.
        [Fact]
        public void ALogoAndTheFileAskedAtOnceEachGetTheirOwn()
        {
            var factory = Factory();
            string id = NewId();
            var logo = new byte[] { 9, 8, 7 };
            _platform.Publish(id, "book.epub", new byte[] { 1, 2 }, logo);
            DownloadData logoData = null;

            // The logo request is left running while the file is fetched, and both must finish
            // with their own content.
            factory.GetLogoFile(id, d => logoData = d);
            var file = Fetch(f => factory.GetAssetFile(id, f));

            Assert.True(Frames(() => logoData != null));
            Assert.Equal(logo, File.ReadAllBytes(logoData.LocalPath));
            Assert.Equal(new byte[] { 1, 2 }, File.ReadAllBytes(file.LocalPath));
        }

        /// <summary>
        /// A string that is not a GUID and a GUID the platform does not know give two different
        /// error texts.
        /// </summary>
        [Fact]
        public void GetAssetFileReportsBadAndUnknownIds()
        {
            var factory = Factory();

            Assert.Equal("输入参数不正确", Fetch(f => factory.GetAssetFile("not-a-guid", f)).Error);
            Assert.Equal("查找不到对应的资源", Fetch(f => factory.GetAssetFile(NewId(), f)).Error);
        }

        // The cache rule: a cached file is used while the server's last_update is the one saved with it.
        [Fact]
        public void ACachedFileIsFetchedAgainOnlyWhenTheResourceChanged()
        {
            var factory = Factory();
            string id = NewId();
            _platform.Publish(id, "a.bin", new byte[] { 1, 2 });
            string first = Fetch(f => factory.GetAssetFile(id, f)).LocalPath;

            Assert.Equal(first, Fetch(f => factory.GetAssetFile(id, f)).LocalPath);

            // The short pause lets the PUT produce a last_update that differs from the first one.
            Thread.Sleep(5);
            // Only the title changes and the file stays the same, yet the new last_update makes
            // the factory download again to a new path and delete the old file.
            _platform.Send("PUT", _platform.ResHost + "/v0.6/assets/" + id, new JObject { ["title"] = "changed" });
            var again = Fetch(f => factory.GetAssetFile(id, f));
            Assert.NotEqual(first, again.LocalPath);
            Assert.Equal(new byte[] { 1, 2 }, File.ReadAllBytes(again.LocalPath));
            Assert.False(File.Exists(first));
            Assert.Equal(again.LocalPath, factory.GetFilePathByResourceId(id));
        }

        // The cache table (SQLite) outlives the factory; at start, records whose file is gone are dropped.
        [Fact]
        public void TheCacheSurvivesARestartWithoutFilesDeletedMeanwhile()
        {
            var factory = Factory();
            string kept = NewId(), deleted = NewId();
            _platform.Publish(kept, "kept.bin", new byte[] { 1 });
            _platform.Publish(deleted, "deleted.bin", new byte[] { 2 });
            string keptPath = Fetch(f => factory.GetAssetFile(kept, f)).LocalPath;
            // The file is deleted behind the factory's back, so only the restart's check can
            // notice it.
            File.Delete(Fetch(f => factory.GetAssetFile(deleted, f)).LocalPath);

            factory = Restart();

            Assert.Equal(keptPath, factory.GetFilePathByResourceId(kept));
            // A resource with no usable cache entry gives an empty string, not null.
            Assert.Equal("", factory.GetFilePathByResourceId(deleted));
        }

        // The download queue: normal downloads run two at a time; an important one starts while up to four more run.
        [Fact]
        public void DownloadsQueueTwoAtATimeAndImportantOnesGoFirst()
        {
            using (var cs = new StalledCs(false))
            {
                var factory = Factory(cs.Host);
                var ids = Enumerable.Range(0, 4).Select(i => NewId()).ToList();
                // Only records are needed here, because the CS is the StalledCs, which never
                // answers.
                foreach (var id in ids) _platform.Publish(id, "f.bin", new byte[] { 1 }, upload: false);

                foreach (var id in ids.Take(3)) factory.GetAssetFileWithLod(id, LODValue.LOD0, null, null, false, "", false);
                // Three downloads are queued, but only two connections open; the half-second wait
                // confirms the third stays queued.
                Assert.True(Frames(() => cs.Connections == 2));
                Frames(() => false, 0.5);
                Assert.Equal(2, cs.Connections);

                factory.GetAssetFile(ids[3]);
                // GetAssetFile gets a third connection while the two held ones are still open,
                // ahead of the queued one.
                Assert.True(Frames(() => cs.Connections == 3));
            }
        }

        // A failed download is tried again: here the file reaches the CS a moment after the first try.
        [Fact]
        public void AFailedDownloadIsRetried()
        {
            var factory = Factory();
            string id = NewId();
            // The record names a file the CS does not have yet, so the first attempt fails.
            _platform.Publish(id, "late.bin", new byte[] { 5 }, upload: false);
            DownloadData data = null;
            factory.GetAssetFile(id, d => data = d);
            // After 1.2 s of frames no callback has come, so the failure was retried rather than
            // reported; uploading the file then lets a later attempt succeed.
            Frames(() => false, 1.2);
            Assert.Null(data);

            _platform.PutFile("/edu/esp/assets/" + id + ".pkg/late.bin", new byte[] { 5 });
            Assert.True(Frames(() => data != null));
            Assert.True(string.IsNullOrEmpty(data.Error), data.Error);
            Assert.Equal(new byte[] { 5 }, File.ReadAllBytes(data.LocalPath));
        }

        /// <summary>
        /// The trickling server keeps the download running long enough for progress to exceed 0
        /// before it is stopped.
        /// </summary>
        [Fact]
        public void StopDownloadTaskEndsARunningDownload()
        {
            using (var cs = new StalledCs(true))
            {
                var factory = Factory(cs.Host);
                string id = NewId();
                _platform.Publish(id, "slow.bin", new byte[100000], upload: false);
                DownloadData data = null;
                string task = factory.GetAssetFile(id, d => data = d);
                Assert.True(Frames(() => factory.GetDownloadProgress(task) > 0));

                factory.StopDownloadTask(task);

                Assert.True(Frames(() => data != null));
                // Stopping reports this error through the callback, leaves no partial file in the
                // cache folder and creates no cache entry.
                Assert.Equal("下载任务停止", data.Error);
                Assert.Empty(Directory.GetFiles(_cache + "file/"));
                Assert.Equal("", factory.GetFilePathByResourceId(id));
            }
        }

        // Job 3: a downloaded bundle loads as its model.
        [Fact]
        public void LoadResLoadsTheDownloadedBundlesModel()
        {
            var factory = Factory();
            string id = NewId();
            _platform.Publish(id, "model.assetbundle", ModelBundle("Model"));
            Assert.True(string.IsNullOrEmpty(Fetch(f => factory.GetAssetFile(id, f)).Error));

            var loaded = Load(d => factory.LoadRes(LoaderResType.GameObject, id, d));

            var model = (GameObject)loaded.Get();
            Assert.Equal("Model", model.name);
            Assert.NotNull(model.transform.Find("Body").GetComponent<BoxCollider>());
            // Loading an id that was never downloaded gives the error "localPath is null".
            Assert.Equal("localPath is null", Load(d => factory.LoadRes(LoaderResType.GameObject, NewId(), d)).errorMsg);
        }

        // The asset cache: a loaded path is answered from memory (unless isAlwaysNew); loads of one path at once share one load.
        [Fact]
        public void LoadedAssetsAreCachedAndConcurrentLoadsShareOneLoad()
        {
            var factory = Factory();
            string file = _cache + "picture.png";
            Directory.CreateDirectory(_cache);
            File.WriteAllBytes(file, new Texture2D(4, 2).EncodeToPNG());
            ResLoaderData a = null, b = null;
            // Both loads start before any frame runs; the same object in both results shows they
            // shared one load.
            factory.LoadResByPath(LoaderResType.Texture2D, file, d => a = d);
            factory.LoadResByPath(LoaderResType.Texture2D, file, d => b = d);
            Assert.True(Frames(() => a != null && b != null));
            Assert.Equal(4, ((Texture2D)a.Get()).width);
            Assert.Same(a.Get(), b.Get());

            // Overwritten with an 8-pixel-wide image, the path still answers from memory with the
            // 4-wide texture until the fifth argument forces a new load.
            File.WriteAllBytes(file, new Texture2D(8, 2).EncodeToPNG());
            Assert.Same(a.Get(), Load(d => factory.LoadResByPath(LoaderResType.Texture2D, file, d)).Get());
            Assert.Equal(8, ((Texture2D)Load(d => factory.LoadResByPath(LoaderResType.Texture2D, file, d, null, true)).Get()).width);
            // A path with no file gives "m_Texture is null".
            Assert.Equal("m_Texture is null", Load(d => factory.LoadResByPath(LoaderResType.Texture2D, _cache + "missing.png", d)).errorMsg);
        }

        /// <summary>
        /// The scene takes its name, Town, from the .unity entry, and its SceneRoot holds Ground.
        /// </summary>
        [Fact]
        public void LoadSceneLoadsTheBundlesSceneWithoutError()
        {
            var factory = Factory();
            string id = NewId();
            _platform.Publish(id, "town.assetbundle", Bundle("Scenes/Town.unity", "GameObject: SceneRoot\n  GameObject: Ground\n"));
            Assert.True(string.IsNullOrEmpty(Fetch(f => factory.GetAssetFile(id, f)).Error));

            var loaded = Load(d => factory.LoadScene(id, d));

            Assert.Equal("", loaded.errorMsg);
            Assert.Equal("Town", loaded.GetScene().name);
            Assert.NotNull(factory.GetSceneRootObj(loaded.GetScene()).transform.Find("Ground"));
        }

        // Two scenes loaded side by side: each lists its own root objects, so each gives its own SceneRoot.
        [Fact]
        public void EachOfTwoLoadedScenesGivesItsOwnSceneRoot()
        {
            var factory = Factory();
            string meadow = NewId(), cave = NewId();
            // Meadow has two roots, SceneRoot and Cow, while Cave has only SceneRoot, so a root
            // list that mixed the scenes would fail the assertion on the second scene.
            _platform.Publish(meadow, "meadow.assetbundle", Bundle("Scenes/Meadow.unity", "GameObject: SceneRoot\n  GameObject: Fence\nGameObject: Cow\n"));
            _platform.Publish(cave, "cave.assetbundle", Bundle("Scenes/Cave.unity", "GameObject: SceneRoot\n  GameObject: Rock\n"));
            Assert.True(string.IsNullOrEmpty(Fetch(f => factory.GetAssetFile(meadow, f)).Error));
            Assert.True(string.IsNullOrEmpty(Fetch(f => factory.GetAssetFile(cave, f)).Error));

            var first = Load(d => factory.LoadScene(meadow, d)).GetScene();
            var second = Load(d => factory.LoadScene(cave, d)).GetScene();

            Assert.Equal(new[] { "SceneRoot" }, second.GetRootGameObjects().Select(g => g.name));
            Assert.NotNull(factory.GetSceneRootObj(second).transform.Find("Rock"));
            Assert.NotNull(factory.GetSceneRootObj(first).transform.Find("Fence"));
        }

        // Job 4: cached resources export to a folder and import back (after being deleted), file and MD5 unchanged.
        [Fact]
        public void CacheExportsAndImportsResources()
        {
            var factory = Factory();
            string id = NewId();
            var content = new byte[] { 4, 5, 6 };
            _platform.Publish(id, "a.bin", content, new byte[] { 7 });
            string path = Fetch(f => factory.GetAssetFile(id, f)).LocalPath;
            Fetch(f => factory.GetLogoFile(id, f));
            string folder = Path.Combine(Path.GetTempPath(), "resfactory-export-" + Guid.NewGuid().ToString("N"));
            List<string> exported = null, imported = null;
            // The callback receives the exported ids and an error; the test waits only for the id
            // list.
            factory.ExportResFromCache(new List<string> { id }, folder, (ids, error) => exported = ids, null);
            Assert.True(Frames(() => exported != null));

            // DelFileCache removes both the record and the file, and the import must restore the
            // same path, content and MD5.
            factory.DelFileCache(id);
            Assert.Equal("", factory.GetFilePathByResourceId(id));
            Assert.False(File.Exists(path));

            factory.ImportResToCache(folder, (ids, error) => imported = ids, null);
            Assert.True(Frames(() => imported != null));
            Assert.Equal(new[] { id }, exported);
            Assert.Equal(new[] { id }, imported);
            Assert.Equal(path, factory.GetFilePathByResourceId(id));
            Assert.Equal(content, File.ReadAllBytes(path));
            Assert.Equal(Md5(content), factory.GetLocalResFileMd5(id));
            Assert.True(File.Exists(factory.GetLogoPathByResourceId(id)));
        }

        // Local files become cached resources of new IDs, which GetAssetFile answers without asking the server.
        [Fact]
        public void LocalFilesAddedToTheCacheAreServedAsResources()
        {
            var factory = Factory();
            string file = Path.Combine(Path.GetTempPath(), "local-" + Guid.NewGuid().ToString("N") + ".txt");
            File.WriteAllText(file, "local");
            Dictionary<string, string> added = null;
            // The callback maps each new id to its source path, and Single picks the entry for
            // this file.
            factory.SaveLocalResourceToCache(file, (files, error) => added = files, null);
            Assert.True(Frames(() => added != null));
            string id = added.Single(p => p.Value == file).Key;

            var data = Fetch(f => factory.GetAssetFile(id, f));

            Assert.True(string.IsNullOrEmpty(data.Error), data.Error);
            Assert.Equal("local", File.ReadAllText(data.LocalPath));
            // Local resources are stored under local/ instead of file/, and ClearCaches removes
            // both their entry and their copied file.
            Assert.StartsWith(_cache + "local/", data.LocalPath);
            factory.ClearCaches();
            Assert.Equal("", factory.GetFilePathByResourceId(id));
            Assert.False(File.Exists(data.LocalPath));
            File.Delete(file);
        }

        // Job 5: a plug-in prefab comes from its StreamingAssets bundle, else from Resources.
        [Fact]
        public void ThirdPluginsLoadFromTheirBundleElseFromResources()
        {
            // The bundle is written under StreamingAssets as TestsThirdPlugins/Widget.ab, but it
            // is requested without the extension.
            string bundle = Path.Combine(Application.streamingAssetsPath, "TestsThirdPlugins", "Widget.ab");
            Directory.CreateDirectory(Path.GetDirectoryName(bundle));
            File.WriteAllBytes(bundle, ModelBundle("Widget"));
            try
            {
                var fromBundle = ResFactory.LoadThirdPluginsRes("TestsThirdPlugins/Widget");
                // MeldeLor/Toast has no bundle, so it comes from Resources with its Toast
                // component; a name found in neither place gives null.
                var fromResources = ResFactory.LoadThirdPluginsRes("MeldeLor/Toast");

                Assert.NotNull(fromBundle.transform.Find("Body"));
                Assert.NotNull(fromResources.GetComponent<global::MeldeLor.UI.Toast>());
                Assert.Null(ResFactory.LoadThirdPluginsRes("TestsThirdPlugins/Missing"));
            }
            finally
            {
                // The test folder is removed even on failure, so later runs don't find the Widget
                // bundle.
                Directory.Delete(Path.GetDirectoryName(bundle), true);
            }
        }
    }
}
