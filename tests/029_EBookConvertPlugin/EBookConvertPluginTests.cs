using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using Autofac;
using EBookConvertPlugin;
using EBookConvertPlugin.Scripts.BookChapter;
using EBookConvertPlugin.Scripts.BookFormat;
using EBookConvertPlugin.Scripts.Data;
using EBookWindow;
using EpubFactory;
using GUISceneManager;
using UIEditor.Sketchapd;
using UnityEngine;
using Xunit;

namespace Tests.EBookConvertPluginTests
{
    public class EBookConvertPluginTests : IDisposable
    {
        private readonly string mDir = Path.Combine(Path.GetTempPath(), "ebook029_" + Guid.NewGuid().ToString("N"));

        public EBookConvertPluginTests()
        {
            PlayerLoopRunner.ClearScene();
            SceneManager.Instance.ClearAllScenePackages();
            Directory.CreateDirectory(mDir);
        }

        public void Dispose()
        {
            PlayerLoopRunner.ClearScene();
            SceneManager.Instance.ClearAllScenePackages();
            Directory.Delete(mDir, true);
        }

        private static string Chapter(string title, int paragraphs)
        {
            return "<?xml version=\"1.0\" encoding=\"UTF-8\"?><html xmlns=\"http://www.w3.org/1999/xhtml\"><head><title>" + title + "</title></head><body><h1>" + title + "</h1>"
                + string.Concat(Enumerable.Range(0, paragraphs).Select(i => "<p id=\"" + title + i + "\">" + title + " paragraph " + i + " of a chapter that may run over several pages.</p>")) + "</body></html>";
        }

        // The manifest lists c3, c1, c2 (and an item no spine entry names); the spine reads c1, c2, c3; the NCX sits in
        // a folder of its own, its paths relative to it, and lists Two before One.
        private EPubBookObj LoadBook()
        {
            var files = new Dictionary<string, string>
            {
                { "mimetype", "application/epub+zip" },
                { "META-INF/container.xml", "<?xml version=\"1.0\"?><container version=\"1.0\" xmlns=\"urn:oasis:names:tc:opendocument:xmlns:container\"><rootfiles><rootfile full-path=\"OPS/book.opf\" media-type=\"application/oebps-package+xml\"/></rootfiles></container>" },
                { "OPS/book.opf", "<?xml version=\"1.0\"?><package xmlns=\"http://www.idpf.org/2007/opf\" version=\"2.0\"><metadata/><manifest>" +
                    "<item id=\"c3\" href=\"Text/c3.xhtml\" media-type=\"application/xhtml+xml\"/>" +
                    "<item id=\"toc\" href=\"nav/toc.ncx\" media-type=\"application/x-dtbncx+xml\"/>" +
                    "<item id=\"c1\" href=\"Text/c1.xhtml\" media-type=\"application/xhtml+xml\"/>" +
                    "<item id=\"c2\" href=\"Text/c2.xhtml\" media-type=\"application/xhtml+xml\"/>" +
                    "<item id=\"extra\" href=\"Text/extra.xhtml\" media-type=\"application/xhtml+xml\"/>" +
                    "</manifest><spine toc=\"toc\"><itemref idref=\"c1\"/><itemref idref=\"c2\"/><itemref idref=\"c3\"/></spine></package>" },
                { "OPS/nav/toc.ncx", "<?xml version=\"1.0\"?><ncx xmlns=\"http://www.daisy.org/z3986/2005/ncx/\" version=\"2005-1\"><navMap>" +
                    "<navPoint id=\"b\" playOrder=\"1\"><navLabel><text>Two</text></navLabel><content src=\"../Text/c2.xhtml\"/></navPoint>" +
                    "<navPoint id=\"a\" playOrder=\"2\"><navLabel><text>One</text></navLabel><content src=\"../Text/c1.xhtml\"/></navPoint>" +
                    "<navPoint id=\"c\" playOrder=\"3\"><navLabel><text>Three</text></navLabel><content src=\"../Text/c3.xhtml#s1\"/></navPoint>" +
                    "</navMap></ncx>" },
                { "OPS/Text/c1.xhtml", Chapter("One", 2) },
                { "OPS/Text/c2.xhtml", Chapter("Two", 60) },
                { "OPS/Text/c3.xhtml", Chapter("Three", 1) },
                { "OPS/Text/extra.xhtml", Chapter("Extra", 1) },
            };
            string path = Path.Combine(mDir, "book.epub");
            using (var zip = new ZipArchive(File.Create(path), ZipArchiveMode.Create))
                foreach (var kv in files)
                    using (var w = new StreamWriter(zip.CreateEntry(kv.Key).Open(), new UTF8Encoding(false)))
                        w.Write(kv.Value);
            GameObject book = null;
            new EpubFactory.EpubFactory().Load(path, (ok, go) => book = go, null);
            return book.GetComponent<EPubBookObj>();
        }

        // Job 1 (EPUB): one chapter per spine entry in spine order (not manifest order, nor the NCX's); each table of
        // contents entry finds its chapter by its path, and a loaded chapter knows its spine position.
        [Fact]
        public void EpubChaptersFollowTheSpineAndTheTableOfContentsFindsThem()
        {
            var format = new EPUBFormat(LoadBook());
            Assert.Equal(3, format.GetChapterCount());
            Assert.Equal(new[] { "Text/c1.xhtml", "Text/c2.xhtml", "Text/c3.xhtml" }, Enumerable.Range(0, 3).Select(i => format.GetChapterByIndex(i).GetChapterID()));
            Assert.Null(format.GetChapterByIndex(3));

            var toc = format.GetEPubNcx().listNav;
            Assert.Equal(new[] { "Two", "One", "Three" }, toc.Select(n => n.title));
            var chapters = toc.Select(n => format.GetChapterByName(n.href)).ToList();
            Assert.Equal(new[] { format.GetChapterByIndex(1), format.GetChapterByIndex(0), format.GetChapterByIndex(2) }, chapters);
            Assert.Equal(-1, chapters[0].GetChapterIndex());
            chapters[0].Load();
            Assert.Equal(1, chapters[0].GetChapterIndex());
            Assert.Null(format.GetChapterByName("Text/extra.xhtml"));
        }

        // Job 2 (EPUB): a chapter's page count is rounded up to even for two-page spreads; each page comes as its
        // laid-out object or as an EPubInfo (the chapter's canvas, chapter and page index); an element's anchor leads
        // back to its page.
        [Fact]
        public void EpubPagesComeAsObjectsAndInfoWithCountsRoundedUpToEven()
        {
            EPubBookObj book = LoadBook();
            var format = new EPUBFormat(book);
            Assert.Equal(2, format.GetPageAmount(0));
            Assert.Equal(1, format.GetChapterByIndex(0).GetPageAmount());
            int laidOut = book.ReadChapterByIndex(1).GetAmountPage();
            Assert.True(laidOut >= 2, "pages " + laidOut);
            Assert.Equal(laidOut + laidOut % 2, format.GetPageAmount(1));
            Assert.Equal(0, format.GetPageAmount(3));

            GameObject page = format.GetPageData<GameObject>(1, 1);
            Assert.Equal("1-1", page.name);
            Assert.True(page.transform.childCount > 0);
            EPubInfo info = format.GetPageData<EPubInfo>(1, 1);
            Assert.Same(book.ReadChapterByIndex(1).GetCanvas().GetComponent<Canvas>(), info.targetCanvas);
            Assert.Null(info.targetCamera);
            Assert.Equal(1, info.chapterIndex);
            Assert.Equal(1, info.pageIndex);
            Assert.Null(format.GetPageData<Camera>(1, 1));
            Assert.Null(format.GetPageData<Texture2D>(1, 1));
            Assert.Null(format.GetPageData<GameObject>(-1, 1));

            string anchor = format.GetAnchorByGameObject(page.transform.GetChild(0).gameObject);
            Assert.False(string.IsNullOrEmpty(anchor));
            Assert.Contains(anchor, format.GetChapterByIndex(1).GetElementByPage(1));
            Assert.Contains(page.transform.GetChild(0).gameObject, format.GetChapterByIndex(1).GetElementByAnchor(anchor).GetElementObj());

            // A table-of-contents anchor (an element's id) leads to the page holding that element.
            int anchorPage = format.GetChapterByIndex(1).GetPageIndexByAnchor("Two50");
            Assert.True(anchorPage >= 1, "page " + anchorPage);
            Assert.Contains(format.GetPageData<GameObject>(anchorPage, 1).GetComponentsInChildren<UnityEngine.UI.Text>(), t => t.text.StartsWith("Two paragraph 50 "));
        }

        // Jobs 1 and 2 (PDF): one chapter whatever index is asked, its pages the PDF's rendered textures.
        [Fact]
        public void PdfIsOneChapterOfItsPageTextures()
        {
            string path = Path.Combine(mDir, "book.pdf");
            File.WriteAllBytes(path, Tests.PdfTests.PdfTests.Pdf(3));
            var pdf = new GameObject("PDF").AddComponent<PdfObject>();
            bool? ok = null;
            pdf.LoadPdf(path, success => ok = success, null);
            Assert.True(Tests.GUISceneManagerTests.SceneTestBase.Frames(() => ok != null) && ok == true);

            var format = new PDFFormat(pdf);
            Assert.Equal(1, format.GetChapterCount());
            Assert.Equal(3, format.GetPageAmount());
            Assert.Same(pdf.GetPage(2), format.GetPageData<Texture2D>(2, 5));
            Assert.Equal(1920, format.GetPageData<Texture2D>(0).width);
            Assert.Same(format.GetChapterByIndex(0), format.GetChapterByIndex(4));
            Assert.Equal(new[] { "1" }, format.GetChapterByIndex().GetElementByPage(1));
        }

        private static void Png(string path, int width, int height)
        {
            var texture = new Texture2D(width, height);
            File.WriteAllBytes(path, texture.EncodeToPNG());
        }

        // Job 3: the folder's png and jpg files (nothing else) load through WWW; the callback comes once all are done,
        // and the image-atlas format shows them as the pages of one chapter.
        [Fact]
        public void FolderOfPicturesLoadsAsAPictureBook()
        {
            string folder = Path.Combine(mDir, "pictures");
            Directory.CreateDirectory(folder);
            Png(Path.Combine(folder, "a.png"), 40, 30);
            Png(Path.Combine(folder, "b.png"), 50, 20);
            File.WriteAllText(Path.Combine(folder, "notes.txt"), "not a picture");
            var loader = new GameObject("atlas").AddComponent<ImageAtlasLoader>();
            int finished = 0;
            loader.LoadImagesByPath(folder, () => finished++);
            loader.LoadImagesByPath(folder, () => finished += 10);
            Assert.True(Tests.GUISceneManagerTests.SceneTestBase.Frames(() => finished > 0));
            PlayerLoopRunner.RunFrames(2);
            Assert.Equal(1, finished);

            var format = new ImageAtlasFormat(loader);
            Assert.Equal(2, format.GetPageAmount());
            var sizes = Enumerable.Range(0, 2).Select(i => format.GetPageData<Texture2D>(i)).Select(t => t.width + "x" + t.height).OrderBy(s => s);
            Assert.Equal(new[] { "40x30", "50x20" }, sizes);
            Assert.Null(format.GetPageData<Texture2D>(2));
            // loading again gives the folder's pictures once, not on top of the last load's
            loader.LoadImagesByPath(folder, () => finished++);
            Assert.True(Tests.GUISceneManagerTests.SceneTestBase.Frames(() => finished == 2));
            Assert.Equal(2, format.GetPageAmount());

            var missing = new GameObject("atlas2").AddComponent<ImageAtlasLoader>();
            bool called = false;
            missing.LoadImagesByPath(Path.Combine(mDir, "none"), () => called = true);
            PlayerLoopRunner.RunFrames(3);
            Assert.False(called);
        }

        // Job 4 (EPUB): a destroyed chapter is read again when asked for; destroying everything leaves no chapters;
        // a bigger font makes a long chapter take more pages.
        [Fact]
        public void EpubChaptersAreDestroyedAndRestyled()
        {
            EPubBookObj book = LoadBook();
            var format = new EPUBFormat(book);
            int pages = format.GetPageAmount(1);
            GameObject canvas = book.ReadChapterByIndex(1).GetCanvas();
            Assert.True(format.DestroyChapter(1));
            Assert.False(format.DestroyChapter(1));
            PlayerLoopRunner.RunFrame();
            Assert.True(canvas == null);
            Assert.Equal(pages, format.GetPageAmount(1));
            Assert.NotNull(format.GetPageData<GameObject>(0, 1));

            format.ChangeFontSize(20);
            Assert.True(format.GetPageAmount(1) > pages, "pages " + format.GetPageAmount(1) + " after " + pages);
            format.ChangeFontSize(0);

            Assert.True(format.DestroyAll());
            Assert.Equal(0, format.GetChapterCount());
            Assert.Equal(0, format.GetPageAmount(0));
            Assert.Null(format.GetPageData<GameObject>(0, 0));
        }

        private static List<Scene> MakeGuiPackage(int count)
        {
            // The player loads every assembly before the container is built; here those whose [Register] classes the
            // pages reach (140's stage camera and sketchpad, 084's asset layer, 078's image control). The container is the one
            // the program's start builds: GUI nodes are made by 140's ControlNodeFactory.
            GC.KeepAlive(new[] { typeof(Sketchpad), typeof(NAssetsDatabase.NAssetResources), typeof(ImageControl.ImageControl) });
            global::Main.Startup.Run(new string[0]);
            var scenes = SceneManager.Instance;
            scenes.CreatePackage();
            var list = new List<Scene>();
            for (int i = 0; i < count; i++)
            {
                Scene scene = scenes.CreateScene(i == 0, LoadMode.Default, "Page" + i);
                scene.Root.RealObject.AddComponent<CanvasControl.CanvasControl>();
                GameObject pad = scene.CreateSceneNode("Sketchpad", SceneNodeType.GUI).RealObject;
                for (int c = 0; c <= i; c++)
                {
                    GameObject image = scene.CreateSceneNode("ImageControl", SceneNodeType.GUI).RealObject;
                    scene.SetHierarchy(pad, image, true);
                    image.transform.SetParent(pad.transform, false);
                }
                list.Add(scene);
            }
            PlayerLoopRunner.RunFrame();
            return list;
        }

        // Jobs 1 and 2 (GUI): the package's scenes are the pages of one chapter; a page is a new root holding the
        // scene's sketchpad, its elements are the scene nodes on it, found back by their guid.
        [Fact]
        public void GuiScenesArePagesHoldingTheirSketchpads()
        {
            List<Scene> scenes = MakeGuiPackage(2);
            var format = new GUIFormat();
            Assert.False(DependencyInjection.Container.Resolve<UICommon.Camera.IStageCamera>().Cameara.gameObject.activeSelf);
            Assert.Equal(1, format.GetChapterCount());
            Assert.Equal(2, format.GetPageAmount());

            GameObject root = format.GetPageData<GameObject>(1);
            Sketchpad pad = root.GetComponentInChildren<Sketchpad>();
            Assert.Same(scenes[1], SceneManager.Instance.FindSceneNode(pad.gameObject).Scene);
            Assert.NotNull(root.GetComponent<GuiScaleAdapter>());
            Assert.Same(root, format.GetPageData<GameObject>(1));
            Assert.Null(format.GetPageData<GameObject>(2));

            List<string> guids = format.GetChapterByIndex().GetElementByPage(1);
            Assert.Equal(3, guids.Count);
            Assert.Equal(SceneManager.Instance.FindSceneNode(pad.gameObject).Guid, guids[0]);
            GameObject image = format.GetChapterByIndex().GetElementByAnchor(guids[2]).GetElementObj().Single();
            Assert.Same(pad.transform, image.transform.parent);
            Assert.Equal(guids[2], format.GetAnchorByGameObject(image));
            Assert.Null(format.GetChapterByIndex().GetElementByPage(0));
        }

        // Job 4 (GUI): destroying a page unloads its scene and removes its root; destroying everything unloads every
        // scene and the roots.
        [Fact]
        public void GuiPagesAndScenesAreUnloaded()
        {
            List<Scene> scenes = MakeGuiPackage(2);
            var format = new GUIFormat();
            GameObject root0 = format.GetPageData<GameObject>(0);
            GameObject root1 = format.GetPageData<GameObject>(1);
            Assert.False(format.DestroyPage(2));
            Assert.True(format.DestroyPage(0));
            PlayerLoopRunner.RunFrame();
            Assert.True(root0 == null);
            Assert.Null(SceneManager.Instance.FindScene(scenes[0].SceneID));
            Assert.NotNull(SceneManager.Instance.FindScene(scenes[1].SceneID));
            Assert.Equal(2, format.GetPageAmount());

            Assert.True(format.DestroyAll());
            PlayerLoopRunner.RunFrame();
            Assert.True(root1 == null);
            Assert.Empty(SceneManager.Instance.GetScenePackage().Scenes);
        }

        // Job 5: calls run after N frames (counted from the frame after they join), after N ms, or once a condition
        // holds (at once if it already does); one that throws is dropped and the others still run.
        [Fact]
        public void DelayedCallsRunAfterFramesTimeOrCondition()
        {
            var delay = MonoBehaviourSingleton<DelayInvoke>.inst;
            Assert.Equal("MonoSingletonRoot", delay.transform.parent.name);
            var log = new List<string>();
            int frame = 0;
            bool flag = false;
            delay.InvokeDelayFrames(3, () => log.Add("frames@" + frame));
            delay.InvokeDelayFrames(1, () => { throw new InvalidOperationException("dropped"); });
            delay.InvokeDelayUntil(() => flag, () => log.Add("until@" + frame));
            delay.InvokeDelayUntil(null, () => log.Add("now@" + frame));
            var start = DateTime.Now;
            delay.InvokeDelayTime(3000, () => log.Add("time " + ((DateTime.Now - start).TotalMilliseconds >= 3000)));
            for (frame = 1; frame <= 6; frame++)
            {
                if (frame == 5) flag = true;
                PlayerLoopRunner.RunFrame();
            }
            Assert.Equal(new[] { "now@0", "frames@4", "until@5" }, log);
            Assert.True(Tests.GUISceneManagerTests.SceneTestBase.Frames(() => log.Count == 4));
            Assert.Equal("time True", log[3]);
        }
    }
}
