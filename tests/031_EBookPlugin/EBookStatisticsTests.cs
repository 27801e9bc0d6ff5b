using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Context;
using EBookPlugin;
using EBookPlugin.Scripts;
using ResClassify;
using SQLite;
using SqlPlugin.Scripts;
using SqlPlugin.Scripts.Service;
using SqlPlugin.Scripts.Table;
using Tests.ResClassifyTests;
using UnityEngine;
using Welrazo.MessageHelper;
using Xunit;

namespace Tests.EBookReaderTests
{
    /// <summary>031's job 6: the statistics session and events (CloudAtlas over 054's SDK), and the ping every 2 s
    /// that switches the offline mode and syncs 123's database.</summary>
    [Collection("NativeStandIns")]
    public class EBookStatisticsTests : IClassFixture<ClassificationServer>, IDisposable
    {
        private static readonly string SettingFile = Application.streamingAssetsPath + "/EBook/Setting.json";
        private static readonly string SdkLog = Application.streamingAssetsPath + "/StatisticPlugins/NDDataSdk.log";
        private readonly string _shippedSetting = File.ReadAllText(SettingFile);
        private readonly ClassificationServer _server;

        public EBookStatisticsTests(ClassificationServer server)
        {
            _server = server;
            PlayerLoopRunner.ClearScene();
            ApplicationContext.Instance.SetBundle(new Bundle());
            ResInfoConfig.Instance.SetOfflineMode(false);
            // What LoadingState makes before the login: EBookMain, the settings, the statistics.
            new GameObject("EBookMain").AddComponent<EBookMain>();
            EBookSetting.GetInstance().Init();
            EBookMain.Instance.InitCloudAtlas();
        }

        public void Dispose()
        {
            File.WriteAllText(SettingFile, _shippedSetting);
            EBookSetting.GetInstance().Init();
            PlayerLoopRunner.ClearScene();
            ResInfoConfig.Instance.SetOfflineMode(false);
            ApplicationContext.Instance.SetBundle(new Bundle());
        }

        /// <summary>Frames at about the engine's pace, so a ping's reply can come within the reader's time limit.</summary>
        private static bool PacedFrames(Func<bool> done)
        {
            var watch = Stopwatch.StartNew();
            while (!done() && watch.Elapsed.TotalSeconds < 10)
            {
                PlayerLoopRunner.RunFrame();
                Thread.Sleep(17);
            }
            return done();
        }

        private static void PointPingAt(string address)
        {
            File.WriteAllText(SettingFile, "{\"searchType\":\"\",\"isNeedCheckResInfo\":true,\"pingAddress\":\"" + address + "\"}");
            EBookSetting.GetInstance().Init();
        }

        private static bool Answers(string address)
        {
            try { return new System.Net.NetworkInformation.Ping().Send(address, 2000).Status == System.Net.NetworkInformation.IPStatus.Success; }
            catch (Exception) { return false; }
        }

        private static int Pending(string user)
        {
            return SqliteMgr.Intance.Select<SyncDataInfo>("userId = @p0", user).Count;
        }

        /// <summary>An unanswered ping turns the reader offline, where a favourite is kept as a pending change; the
        /// ping of this machine (Setting.json's address), once answered, turns it online and sends the change. Where
        /// the machine lets no ICMP echo through, only the offline half can be seen.</summary>
        [Fact]
        public void UnansweredPingGoesOfflineAndAnAnswerGoesOnlineAndSyncs()
        {
            SqliteMgr.Intance.Close();
            File.Delete(EbookDbMgr.Instance.DbFile);
            Tests.SqlPluginTests.SqlPluginTests.InitOnline(_server, "u6");
            string thisMachine = EBookSetting.GetInstance().PingAddress;

            PointPingAt("reader-ping.invalid");   // a reserved name: never resolves, never answers
            Assert.True(PacedFrames(() => ResInfoConfig.Instance.IsOffLineMode()));
            bool collected = false;
            EbookServiceMgr.Instance.CollectBook(new CollectBookInfo { collectBookId = "owl", name = "Owl Song" }, ok => collected = ok);
            Assert.True(ObservableWait.Frames(() => collected));
            PlayerLoopRunner.RunFrames(180);   // a further unanswered ping: still offline, nothing sent
            Assert.True(ResInfoConfig.Instance.IsOffLineMode());
            Assert.Equal(1, Pending("u6"));

            PointPingAt(thisMachine);
            if (!Answers(thisMachine)) return;
            Assert.True(PacedFrames(() => !ResInfoConfig.Instance.IsOffLineMode()));
            Assert.True(PacedFrames(() => Pending("u6") == 0));
            Assert.Contains("\"owl\"", File.ReadAllText(Path.Combine(_server.Data, "bs", "favorites.json")));
        }

        /// <summary>A sign-in (082's broadcast, once the context holds the user) starts the statistics session and the
        /// reader's log-out ends it with its length; both reach the SDK.</summary>
        [Fact]
        public void SignInAndLogOutAreReportedToTheStatisticsSdk()
        {
            int before = File.ReadAllLines(SdkLog).Length;
            ApplicationContext.Instance.GetBundle().PutValue("UserInfo.UserId", "100042");
            MessageHelper.BroadcastMsg("LoginModule_Login", "{\"UserId\":\"100042\"}");
            EBookMain.Instance.LoginOut();

            var lines = File.ReadAllLines(SdkLog).Skip(before).ToArray();
            Assert.Equal(4, lines.Length);
            Assert.Equal("Login 100042 ", lines[0]);
            Assert.StartsWith("EventMap ebook_login UserId=100042 LoginTime=", lines[1]);
            Assert.Equal("Logout", lines[2]);
            Assert.Matches("^EventMap ebook_loginout UserId=100042 LoginOutTime=.+ LoginTimeSpan=0$", lines[3]);
        }

        /// <summary>The SDK starts with CloudConfig.json's PC key in the statistics folder; reading a book reports its
        /// opening, the page turns and the exit to the SDK under their event names, keyed by the book.</summary>
        [Fact]
        public void ReadingABookReportsItsEventsToTheSdkKeyedByTheBook()
        {
            using (var reader = new Tests.EBookOpenTests.Reader())
            {
                string[] start = File.ReadAllLines(SdkLog);
                Assert.Equal("Init dir=" + Path.GetDirectoryName(SdkLog) + " appKey=ebook-pc version=1.0.0 channel=PC env=0", start[start.Length - 2]);
                string folder = reader.Pictures(4);
                global::utils.EBookGlobal.bookName = "Pictures";
                reader.Open(folder);
                reader.Click("DlgEBookWindow/RightPageTurnGroup/RightNextPageBtn");
                reader.Click("DlgEBookWindow/TopMenuLeftPart/BackBtn");

                var events = File.ReadAllLines(SdkLog).Skip(start.Length).Where(l => l.StartsWith("EventMap ebook_")).ToArray();
                string book = " BookName=Pictures BookGuid=" + folder;
                Assert.Equal(4, events.Length);
                Assert.Equal("EventMap ebook_readbookclick" + book, events[0]);
                Assert.Matches("^EventMap ebook_readbookenter" + Regex.Escape(book) + " LoadingTime=[0-9]+$", events[1]);
                Assert.Equal("EventMap ebook_pageturn" + book, events[2]);
                Assert.Matches("^EventMap ebook_readbookout" + Regex.Escape(book) + " ReadTime=[0-9]+$", events[3]);
            }
        }
    }
}
