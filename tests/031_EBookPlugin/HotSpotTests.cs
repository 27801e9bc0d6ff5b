using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using Autofac;
using ElementObjectManager;
using NDPluginsKit.UISystem;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Tests.EBookReaderTests
{
    /// <summary>
    /// 031's page hot-spots (job 4): an EPUB book whose page elements carry the reader's event strings, opened as the
    /// reader opens a book (ReadState: BookMgr, then ThirdPluginsMgr.InitThirdPlugin and InitBookPlugins); a click on an
    /// element goes through MouseMsgDispatcher and SelectObjectParse to the handler its event string names.
    /// </summary>
    [Collection("FrameworkUI")]
    public class HotSpotTests : IDisposable
    {
        private readonly string mDir = Path.Combine(Path.GetTempPath(), "hotspot031-" + Guid.NewGuid().ToString("N"));
        private Tests.EBookOpenTests.Reader mReader;
        private readonly string mBook;

        public HotSpotTests()
        {
            // The container as the start builds it, from every part loaded (the video window takes 146's player control
            // from it, which takes the reader's runtime and 144's and the button's controls).
            foreach (var part in typeof(HotSpotTests).Assembly.GetReferencedAssemblies())
                System.Reflection.Assembly.Load(part);
            DependencyInjection.Build(b => { });
            Directory.CreateDirectory(mDir);
            mBook = WriteBook();
        }

        public void Dispose()
        {
            FrameworkUIManager.GetInstance().CloseAllWnd();
            if (mReader != null) mReader.Dispose();
            Directory.Delete(mDir, true);
            string thirdApp = Path.GetFullPath(Path.Combine(Application.dataPath, "../ThirdApp"));
            if (Directory.Exists(thirdApp)) Directory.Delete(thirdApp, true);
        }

        private static readonly string[] HotSpots =
        {
            "playvideo:v1", "showguid:m1", "showimage:i1", "url:http://localhost/page", "lannerex_game_id:g1",
            "lannerex_pc_game_id:g2", "lanbetec_pc_copymap_id:map1", "physicslab_pc:optics/lens.lab", "openvr:1",
        };

        private string WriteBook()
        {
            var body = new StringBuilder("<h1>Hot-spots</h1>");
            foreach (var spot in HotSpots)
                body.Append("<p eventdata=\"" + spot + "\">" + spot + "</p>");
            var files = new Dictionary<string, string>
            {
                { "mimetype", "application/epub+zip" },
                { "META-INF/container.xml", "<?xml version=\"1.0\"?><container version=\"1.0\" xmlns=\"urn:oasis:names:tc:opendocument:xmlns:container\">"
                    + "<rootfiles><rootfile full-path=\"OEBPS/content.opf\" media-type=\"application/oebps-package+xml\"/></rootfiles></container>" },
                { "OEBPS/content.opf", "<?xml version=\"1.0\"?><package xmlns=\"http://www.idpf.org/2007/opf\" version=\"2.0\"><metadata/><manifest>"
                    + "<item id=\"ncx\" href=\"toc.ncx\" media-type=\"application/x-dtbncx+xml\"/>"
                    + "<item id=\"c1\" href=\"Text/c1.xhtml\" media-type=\"application/xhtml+xml\"/>"
                    + "</manifest><spine toc=\"ncx\"><itemref idref=\"c1\"/></spine></package>" },
                { "OEBPS/toc.ncx", "<?xml version=\"1.0\"?><ncx xmlns=\"http://www.daisy.org/z3986/2005/ncx/\" version=\"2005-1\"><navMap>"
                    + "<navPoint id=\"a\" playOrder=\"1\"><navLabel><text>Hot-spots</text></navLabel><content src=\"Text/c1.xhtml\"/></navPoint></navMap></ncx>" },
                { "OEBPS/Text/c1.xhtml", "<?xml version=\"1.0\"?><html xmlns=\"http://www.w3.org/1999/xhtml\"><head><title>Hot-spots</title></head><body>"
                    + body + "</body></html>" },
            };
            string path = Path.Combine(mDir, "hotspots.epub");
            using (var zip = new ZipArchive(File.Create(path), ZipArchiveMode.Create))
                foreach (var kv in files)
                    using (var w = new StreamWriter(zip.CreateEntry(kv.Key).Open(), new UTF8Encoding(false)))
                        w.Write(kv.Value);
            return path;
        }

        /// <summary>The reader started and the book opened as the store opens one (ReadState), its first spread shown.</summary>
        private void OpenBook()
        {
            mReader = new Tests.EBookOpenTests.Reader();
            mReader.Open(mBook);
            PlayerLoopRunner.RunFrames(2);
        }

        /// <summary>A click on the page's element carrying eventData, as the player's click gives it (the mouse through MouseMsgDispatcher).</summary>
        private static void ClickHotSpot(string eventData)
        {
            var spot = UnityEngine.Object.FindObjectsOfType<ElementBase>()
                .FirstOrDefault(e => e.eventData == eventData && e.transform.IsChildOf(GameObject.FindGameObjectWithTag("BookCanvas").transform));
            Assert.True(spot != null, "no hot-spot " + eventData + " on the book");
            EventSystem.SimulateClick(spot.transform.GetChild(0).gameObject);
            PlayerLoopRunner.RunFrames(3);
        }

        /// <summary>An outside program at ThirdApp/PATH beside the data folder: a script writing the arguments it gets, one a line, beside itself.</summary>
        private static string Program(string path)
        {
            string file = Path.GetFullPath(Path.Combine(Application.dataPath, "../ThirdApp", path));
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, "#!/bin/sh\nprintf '%s\\n' \"$@\" > \"$(dirname \"$0\")/args.tmp\"\nmv \"$(dirname \"$0\")/args.tmp\" \"$(dirname \"$0\")/args.txt\"\n");
            System.Diagnostics.Process.Start("chmod", "+x \"" + file + "\"").WaitForExit();
            return Path.Combine(Path.GetDirectoryName(file), "args.txt");
        }

        private static string[] ArgumentsArriving(string argsFile)
        {
            for (int i = 0; i < 100 && !File.Exists(argsFile); i++)
                System.Threading.Thread.Sleep(50);
            Assert.True(File.Exists(argsFile), "the program did not start");
            return File.ReadAllLines(argsFile);
        }

        // Job 4: a click on a page's hot-spot starts the physics lab's player with the lab the hot-spot names.
        [Fact]
        public void ClickingALabHotSpotStartsTheLabPlayerOnTheLab()
        {
            string args = Program("PhysicsLab/LabPlayer.exe");
            OpenBook();
            ClickHotSpot("physicslab_pc:optics/lens.lab");
            // One argument; the single quotes around names and values are the host's to keep (Mono's argument split drops them).
            string lab = Application.dataPath + "/../ThirdApp/PhysicsLab/";
            Assert.Equal(new[] { "##LabPlayer{FullScreen:0,LabPath:" + lab + "LabFiles/optics/lens.lab,TargetUser:teacher,LabObjPackagePath:" + lab + "LabObjPackage/}" },
                ArgumentsArriving(args));
        }

        // Routing by type: each hot-spot's event string reaches its handler, which opens its window: a video in the video
        // window, a model (by id) in the model panel, a picture (by id) in the zoom window, a link or an H5 game in the web
        // page window, a VR book's hint.
        [Fact]
        public void EachHotSpotOpensTheWindowOfItsType()
        {
            OpenBook();
            var cases = new Dictionary<string, Type>
            {
                { "playvideo:v1", typeof(EBookPlugin.Scripts.EBookUI.DlgVideo) },
                { "showguid:m1", typeof(EBookPlugin.DlgBookPanel) },
                { "showimage:i1", typeof(global::EBookWindow.Scripts.DlgImageZoomInWindow) },
                { "url:http://localhost/page", typeof(WebPlayerPlugin.DlgWebPage) },
                { "lannerex_game_id:g1", typeof(WebPlayerPlugin.DlgWebPage) },
                { "openvr:1", typeof(EBookPlugin.DlgHint) },
            };
            foreach (var c in cases)
            {
                ClickHotSpot(c.Key);
                var open = FrameworkUIManager.GetInstance().ListVLBaseDlg.Where(d => d != null).Select(d => d.GetType()).ToList();
                Assert.Contains(c.Value, open);
                if (c.Value == typeof(EBookPlugin.Scripts.EBookUI.DlgVideo))
                    Assert.NotNull(FrameworkUIManager.GetInstance().GetPDType<EBookPlugin.Scripts.EBookUI.DlgVideo>().transform.Find("Background")
                        .GetComponentInChildren<global::MeldeLor.UI.VideoPlayer>());
                // A web page hides the book till its close button is clicked.
                var web = FrameworkUIManager.GetInstance().GetPDType<WebPlayerPlugin.DlgWebPage>();
                if (web != null) web.transform.Find("CloseBtn").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
                // The model panel's blurred mask covers the book till the panel's close button is clicked.
                var panel = FrameworkUIManager.GetInstance().GetPDType<EBookPlugin.DlgBookPanel>();
                if (panel != null) panel.transform.Find("Background/Btn_Close").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
                FrameworkUIManager.GetInstance().CloseWnd(c.Value);
                PlayerLoopRunner.RunFrames(2);
            }
        }

        // The outside programs get the arguments their hot-spots build: a PC game its product and client type; the VR map
        // the signed-in user's id, MAC key and token, the map's id and its download address from the classification service.
        [Fact]
        public void PcGamesAndVrMapsStartWithTheirArguments()
        {
            string game = Program("Lannerex/g2/Game.exe");
            string vr = Program("LanbeTec/VR.exe");
            using (var server = new Tests.ResClassifyTests.ClassificationServer())
            {
                // The map is a resource of the classification service the reader's store points at.
                File.WriteAllText(Path.Combine(server.Data, "bs", "resources.json"),
                    "[{\"id\":\"map1\",\"title\":\"Map\",\"download_url\":\"http://localhost/maps/map1.zip\"}]");
                string shipped = server.PointConfig("CN", "zh-CN", "p1");
                try
                {
                    OpenBook();
                }
                finally
                {
                    Tests.ResClassifyTests.ClassificationServer.RestoreConfig(shipped);
                }
                var bundle = Context.ApplicationContext.Instance.GetBundle();
                bundle.PutValue("UserInfo.UserId", "u7");
                bundle.PutValue("UserInfo.MacKey", "mac7");
                bundle.PutValue("UserInfo.AccessToken", "tok7");

                ClickHotSpot("lannerex_pc_game_id:g2");
                Assert.Equal(new[] { "0", "4" }, ArgumentsArriving(game));

                ClickHotSpot("lanbetec_pc_copymap_id:map1");
                Assert.True(ObservableWait.Frames(() => File.Exists(vr)), "VR.exe did not start");
                Assert.Equal(new[] { "-login", "u7;mac7;tok7", "-a", "99", "-s", "-t", "share", "-p", "map1", "-u", "http://localhost/maps/map1.zip" },
                    ArgumentsArriving(vr));
            }
        }
    }
}
