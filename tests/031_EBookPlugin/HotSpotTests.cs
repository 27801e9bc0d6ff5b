using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using EBookEntityPlugin;
using EBookPlugin.Scripts;
using EBookPlugin.Scripts.BookController;
using EBookViewPlugin;
using EBookWindow;
using ElementObjectManager;
using NDPluginsKit.UISystem;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Tests.EBookReaderTests
{
    /// <summary>
    /// 031's page hot-spots (job 4): an EPUB book whose page elements carry the reader's event strings, opened through
    /// 030's BookMgr and joined as the reader joins it (ThirdPluginsMgr.InitThirdPlugin and InitBookPlugins); a click on
    /// an element goes through SelectObjectParse to the handler its event string names.
    /// </summary>
    [Collection("FrameworkUI")]
    public class HotSpotTests : IDisposable
    {
        private readonly string mDir = Path.Combine(Path.GetTempPath(), "hotspot031-" + Guid.NewGuid().ToString("N"));
        private readonly string mConfig = Path.Combine(Application.streamingAssetsPath, "GUISceneManager/FactoryConfig.xml");
        private readonly string mOriginalConfig;
        private readonly string mBook;

        public HotSpotTests()
        {
            PlayerLoopRunner.ClearScene();
            Context.ApplicationContext.Instance.SetBundle(new Context.Bundle());
            global::utils.EBookUtils.isMobile = false;
            FrameworkUIManager.GetInstance().SetUIFolder("");
            Directory.CreateDirectory(mDir);
            mOriginalConfig = File.ReadAllText(mConfig);
            File.WriteAllText(mConfig, "<FactoryConfig><Assemblies><AssemblyInfo><Type>BookEpub</Type><ModuleName>EpubFactory</ModuleName>"
                + "<RuntimePath>036_EpubFactory.dll</RuntimePath></AssemblyInfo></Assemblies></FactoryConfig>");
            ResetFactories();
            mBook = WriteBook();
        }

        public void Dispose()
        {
            FrameworkUIManager.GetInstance().CloseAllWnd();
            BookMgr.GetInstance().DelBook(mBook);
            PlayerLoopRunner.ClearScene();
            File.WriteAllText(mConfig, mOriginalConfig);
            ResetFactories();
            Directory.Delete(mDir, true);
            string thirdApp = Path.GetFullPath(Path.Combine(Application.dataPath, "../ThirdApp"));
            if (Directory.Exists(thirdApp)) Directory.Delete(thirdApp, true);
        }

        /// <summary>073 reads FactoryConfig.xml once a process: it reads it again after the test's config is in (and out).</summary>
        private static void ResetFactories()
        {
            typeof(GUISceneManager.SceneManager).Assembly.GetType("GUISceneManager.CustomTypeLoader")
                .GetField("factories", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
        }

        private static readonly string[] HotSpots =
        {
            "playvideo:v1", "showguid:m1", "showimage:i1", "url:http://localhost/page", "lannerex_game_id:g1",
            "lannerex_pc_game_id:g2", "lanbetec_pc_copymap_id:map1", "physicslab_pc:optics/lens.lab", "gotopage:1",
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

        private void OpenBook()
        {
            new EBookWindowModule().Initialize(null);
            PlayerLoopRunner.RunFrames(2);
            bool? created = null;
            Assert.True(BookMgr.GetInstance().CreateBookByGuid(mBook, p => { }, ok => created = ok, EBookViewType.View_2Pages));
            Assert.True(ObservableWait.Frames(() => created != null) && created.Value, "the book did not open");
            EBookController.GetInstance().Guid = mBook;
            ThirdPluginsMgr.Instance().InitThirdPlugin();
            ThirdPluginsMgr.Instance().InitBookPlugins();
            EBookController.GetInstance().SetBookProGoParent();
            EBookController.GetInstance().SetBookDefaultMatchMode();
            PlayerLoopRunner.RunFrames(2);
        }

        /// <summary>A click on the page's element carrying eventData, as the player's click gives it (the mouse through MouseMsgDispatcher).</summary>
        private static void ClickHotSpot(string eventData)
        {
            var spot = UnityEngine.Object.FindObjectsOfType<ElementBase>()
                .First(e => e.eventData == eventData && e.transform.IsChildOf(GameObject.FindGameObjectWithTag("BookCanvas").transform));
            EventSystem.SimulateClick(spot.transform.GetChild(0).gameObject);
            PlayerLoopRunner.RunFrames(3);
        }

        /// <summary>An outside program at out/ThirdApp/PATH: a script writing the arguments it gets, one a line, beside itself.</summary>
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
            string folder = Path.GetFullPath(Path.Combine(Application.dataPath, "../ThirdApp/PhysicsLab"));
            string got = string.Join(" ", ArgumentsArriving(args));
            Console.WriteLine("GOT " + got);
            Assert.StartsWith("##LabPlayer{", got);
            Assert.Contains("LabFiles/optics/lens.lab", got);
            Assert.Contains("LabObjPackage/", got);
        }
    }
}
