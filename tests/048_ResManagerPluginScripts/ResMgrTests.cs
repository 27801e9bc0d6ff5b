using System;
using System.IO;
using System.Linq;
using GarreLor;
using ResClassify;
using ResClassify.Scripts.Service;
using ResManagerPlugin.Scripts;
using ResTransfer;
using ResTransfer.UserCenter;
using Tests.GarreLorTests;
using UnityEngine;
using Xunit;

namespace Tests.ResManagerTests
{
    /// <summary>048's personal store as 010's PaintMgr uses it (ResMgr.Instance, ResType.Image), on the shared platform stand-in.</summary>
    [Collection("ResTransfer")]
    public class ResMgrTests : IDisposable
    {
        private readonly ResPlatformFixture _platform;
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "resmgr-tests-" + Guid.NewGuid().ToString("N")) + "/";
        private readonly ResMgr _mgr;

        public ResMgrTests(ResPlatformFixture platform)
        {
            _platform = platform;
            Directory.CreateDirectory(_dir);
            PlayerLoopRunner.ClearScene();
            // The host's part: the business server (107), the resource services (110, 151) and the signed-in user.
            string server = Server;
            ResInfoConfig.Instance.SetServerHost(server + "bs/");
            ResClassifyComponent.Instance.Init(true);
            ResClassify.Authentication.InitAuthorization("painter", "key", DateTime.Now, DateTime.Now, false);
            Context.ApplicationContext.Instance.GetBundle().PutValue("UserInfo.UserId", "painter");
            ResTransferCompontent.Instance.Init(platform.ResHost, server + "cs", server + "uc", "", "", null, null);
            ResTransferCompontent.Instance.SetMacToken(new UcMacToken("painter", DateTime.Now, "key", "painter"));
            ResFactory.Instance.Init(platform.CsHost, platform.ResHost, _dir + "cache/", false, "resmgr");

            _mgr = ResMgr.Instance;
            if (!PersonalApiService.Instance) _mgr.Init(); // the scene was cleared since ResMgr started
            Assert.True(ResFactoryTests.Frames(() => ObservableWait.Await(PersonalApiService.Instance.GetPersonalRepNodeList()).Any(f => f.name == "MYDOUDLE")));
            ResFactoryTests.Frames(() => false, 0.3);
        }

        public void Dispose()
        {
            // The factory's transfer threads may still be writing their cache files into the folder.
            try { Directory.Delete(_dir, true); } catch (IOException) { }
        }

        private string Server => _platform.ResHost.Substring(0, _platform.ResHost.Length - 3);

        private string Paint(string text)
        {
            string path = _dir + "paint/SurfacePaint.png";
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
            return path;
        }

        private static T Wait<T>(Action<Action<T>> start) where T : class
        {
            T value = null;
            start(v => value = v);
            Assert.True(ResFactoryTests.Frames(() => value != null), "no answer");
            return value;
        }

        private static string[] Stored()
        {
            var folder = ObservableWait.Await(PersonalApiService.Instance.GetPersonalRepNodeList()).First(f => f.name == "MYDOUDLE");
            return ObservableWait.Await(PersonalApiService.Instance.GetPersonalResList(folder.nodeId, 1, 100, null)).items.Select(r => r.resId).ToArray();
        }

        // Job 1: a painting goes up as a copy into the user's doodle folder; the new resource id comes back, the copy goes.
        [Fact]
        public void UploadStoresACopyInTheDoodleFolder()
        {
            string path = Paint("strokes");

            string id = Wait<string>(f => _mgr.UploadRes(path, ResType.Image, r => f(r)));

            Assert.Contains(id, Stored());
            Assert.Equal(new[] { path }, Directory.GetFiles(Path.GetDirectoryName(path)));

            // A file that is not there: the upload ends with no id and no error.
            var api = new ResApi { USER_ID = "painter" };
            api.Init();
            string got = "none";
            bool ended = false;
            UniRx.ObservableExtensions.Subscribe(api.UploadRes(_dir + "gone.png", ResType.Image), r => got = r, e => got = e.Message, () => ended = true);
            Assert.True(ResFactoryTests.Frames(() => ended));
            Assert.Equal("none", got);
        }

        // Job 1 at a session's start: a painting saved as ResMgr starts (Instance's new ResMgr and Init), before its
        // folder list has come back, waits for the doodle folder's id and is stored.
        [Fact]
        public void FirstUploadOfASessionIsStored()
        {
            var session = new ResMgr();
            session.Init();

            string id = Wait<string>(f => session.UploadRes(Paint("first strokes"), ResType.Image, r => f(r)));

            Assert.Contains(id, Stored());
        }

        // Job 2: a stored painting comes back by its id, through the resource factory.
        [Fact]
        public void DownloadFetchesTheStoredFile()
        {
            string id = Wait<string>(f => _mgr.UploadRes(Paint("red strokes"), ResType.Image, r => f(r)));

            string local = Wait<string>(f => _mgr.DownloadRes(id, r => f(r)));

            Assert.Equal("red strokes", File.ReadAllText(local));
        }

        // Job 3: an update deletes the stored painting and stores the new one under a new id; a delete removes it.
        [Fact]
        public void UpdateReplacesAndDeleteRemoves()
        {
            string id = Wait<string>(f => _mgr.UploadRes(Paint("first"), ResType.Image, r => f(r)));

            string newId = Wait<string>(f => _mgr.UpdateRes(Paint("second"), ResType.Image, id, r => f(r)));
            Assert.NotEqual(id, newId);
            Assert.DoesNotContain(id, Stored());
            Assert.Equal("second", File.ReadAllText(Wait<string>(f => _mgr.DownloadRes(newId, r => f(r)))));

            Assert.Equal("True", Wait<string>(f => _mgr.DeleteRes(newId, ok => f(ok.ToString()))));
            Assert.DoesNotContain(newId, Stored());
        }
    }
}
