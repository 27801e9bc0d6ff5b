using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Text;
using annotation;
using AnnotationService.AnnotationService;
using BookCurl;
using EBookConvertPlugin.Scripts.BookFormat;
using EBookEntityPlugin;
using EBookPlugin;
using EBookPlugin.EBookState;
using EBookPlugin.Scripts;
using EBookPlugin.Scripts.BookController;
using EBookPlugin.Scripts.EBookUI;
using EBookPlugin.Scripts.Language;
using EBookWindow;
using GUISceneManager;
using HierarchyPlugin.HierarchyPlugin;
using NDPluginsKit.UISystem;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using utils;
using Xunit;

namespace Tests.EBookOpenTests
{
    /// <summary>
    /// 031's reader as `--load EBookPlugin` starts it, with a book opened as the store and the image-folder menu open one:
    /// the id in EBookGlobal, then ReadState.
    /// </summary>
    internal sealed class Reader : IDisposable
    {
        private readonly string mFolder = Path.Combine(Path.GetTempPath(), "reader031_" + Guid.NewGuid().ToString("N"));
        public string Id;

        public Reader()
        {
            ClearScene();
            SceneManager.Instance.ClearAllScenePackages();
            Context.ApplicationContext.Instance.SetBundle(new Context.Bundle());
            EBookUtils.isMobile = false;
            FrameworkUIManager.GetInstance().SetUIFolder("");
            EBookLanguageManager.GetInstance().Register();
            EBookLanguageManager.GetInstance().SetLanguageByCode("zh-CN");
            // 031's MonoSingleton takes its instance's destruction for the application's quit: a scene cleared
            // between tests is none.
            foreach (var singleton in new[] { typeof(EBookPlugin.Scripts.Utils.MonoSingleton<WebPageMask>), typeof(EBookPlugin.Scripts.Utils.MonoSingleton<MouseScrollListener>) })
            {
                singleton.GetField("_applicationIsQuitting", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
                singleton.GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            }
            // 029's DelayInvoke closes DlgHint 700 ms of wall-clock time after it opens; paused, each frame's length is
            // added to the wait, so a slow machine's frames do not close a hint before a test reads it.
            DelayInvoke.isPause = true;
            Directory.CreateDirectory(mFolder);
            // The annotations' cache the book's plug-ins load from (another test may have closed the service).
            AnnoService<EAnnotationData>.DbFile = Path.Combine(mFolder, "anno.db");
            AnnoService<EAnnotationData>.Instance.Init();
            // The player loads every assembly of its folder before 073 reads its factory config; here 098's (PDF) is
            // loaded and the config read again, so 073 takes the loaded assembly, not a second copy from its bytes.
            Assert.NotNull(typeof(PdfObject).Assembly);
            typeof(SceneManager).Assembly.GetType("GUISceneManager.CustomTypeLoader").GetField("factories", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            new EBookWindowModule().Initialize(null);
            PlayerLoopRunner.RunFrames(2);
        }

        public void Dispose()
        {
            if (Window != null) StateMgr.Instance.CurrentState.ExitState();
            StateMgr.Instance.Init();
            DropAnnoMain();
            ClearScene();
            AnnoService<EAnnotationData>.Instance.Close();
            AnnoService<EAnnotationData>.DbFile = null;
            SceneManager.Instance.ClearAllScenePackages();
            Directory.Delete(mFolder, true);
            DelayInvoke.isPause = false;
        }

        /// <summary>The scene cleared but for 010's EAnnoMain (see DropAnnoMain), which another test may hold.</summary>
        private static void ClearScene()
        {
            foreach (GameObject root in PlayerLoopRunner.SceneObjects().Where(go => go.transform.parent == null && go.name != "EAnnoMain").ToList())
                if (root) UnityEngine.Object.DestroyImmediate(root);
        }

        /// <summary>
        /// 010's EAnnoMain with its bindings: it binds the static menu, note and paint managers at its Start and never
        /// lets go (the program keeps its one), so the next one made would find them bound twice.
        /// </summary>
        private static void DropAnnoMain()
        {
            GameObject main = GameObject.Find("EAnnoMain");
            if (main == null) return;
            foreach (object manager in new object[] { MenuMgr.Instance, NoteMgr.Instance, PaintMgr.Instance })
                foreach (FieldInfo field in manager.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .Where(f => typeof(Delegate).IsAssignableFrom(f.FieldType)))
                {
                    var handlers = field.GetValue(manager) as Delegate;
                    if (handlers == null) continue;
                    foreach (Delegate handler in handlers.GetInvocationList().Where(d => d.Target is EAnnoMain))
                        handlers = Delegate.Remove(handlers, handler);
                    field.SetValue(manager, handlers);
                }
            UnityEngine.Object.DestroyImmediate(main);
        }

        /// <summary>A folder of pages (as the image-folder menu picks one), each a picture of its own colour.</summary>
        public string Pictures(int pages)
        {
            for (int i = 0; i < pages; i++)
            {
                var texture = new Texture2D(4, 4);
                texture.SetPixels(Enumerable.Repeat(new Color(i / 10f, 0, 0), 16).ToArray());
                File.WriteAllBytes(Path.Combine(mFolder, "page" + i + ".png"), texture.EncodeToPNG());
            }
            return mFolder;
        }

        /// <summary>A PDF of the given number of pages, as 098's tests make one.</summary>
        public string Pdf(int pages)
        {
            string path = Path.Combine(mFolder, "book.pdf");
            File.WriteAllBytes(path, Tests.PdfTests.PdfTests.Pdf(pages));
            return path;
        }

        /// <summary>An EPUB of three chapters (the second runs over several pages) with a table of contents.</summary>
        public string Epub()
        {
            Func<string, int, string> chapter = (title, paragraphs) => "<?xml version=\"1.0\" encoding=\"UTF-8\"?><html xmlns=\"http://www.w3.org/1999/xhtml\"><head><title>"
                + title + "</title></head><body><h1>" + title + "</h1>" + string.Concat(Enumerable.Range(0, paragraphs).Select(i => "<p>"
                + title + " paragraph " + i + " of a chapter that may run over several pages.</p>")) + "</body></html>";
            var files = new Dictionary<string, string>
            {
                { "mimetype", "application/epub+zip" },
                { "META-INF/container.xml", "<?xml version=\"1.0\"?><container version=\"1.0\" xmlns=\"urn:oasis:names:tc:opendocument:xmlns:container\"><rootfiles><rootfile full-path=\"OPS/book.opf\" media-type=\"application/oebps-package+xml\"/></rootfiles></container>" },
                { "OPS/book.opf", "<?xml version=\"1.0\"?><package xmlns=\"http://www.idpf.org/2007/opf\" version=\"2.0\"><metadata/><manifest>"
                    + "<item id=\"toc\" href=\"toc.ncx\" media-type=\"application/x-dtbncx+xml\"/>"
                    + string.Concat(new[] { "c1", "c2", "c3" }.Select(c => "<item id=\"" + c + "\" href=\"" + c + ".xhtml\" media-type=\"application/xhtml+xml\"/>"))
                    + "</manifest><spine toc=\"toc\"><itemref idref=\"c1\"/><itemref idref=\"c2\"/><itemref idref=\"c3\"/></spine></package>" },
                { "OPS/toc.ncx", "<?xml version=\"1.0\"?><ncx xmlns=\"http://www.daisy.org/z3986/2005/ncx/\" version=\"2005-1\"><navMap>"
                    + string.Concat(new[] { "One", "Two", "Three" }.Select((t, i) => "<navPoint id=\"n" + i + "\" playOrder=\"" + (i + 1) + "\"><navLabel><text>" + t
                        + "</text></navLabel><content src=\"c" + (i + 1) + ".xhtml\"/></navPoint>")) + "</navMap></ncx>" },
                { "OPS/c1.xhtml", chapter("One", 2) },
                { "OPS/c2.xhtml", chapter("Two", 60) },
                { "OPS/c3.xhtml", chapter("Three", 1) },
            };
            string path = Path.Combine(mFolder, "book.epub");
            using (var zip = new ZipArchive(File.Create(path), ZipArchiveMode.Create))
                foreach (var kv in files)
                    using (var w = new StreamWriter(zip.CreateEntry(kv.Key).Open(), new UTF8Encoding(false)))
                        w.Write(kv.Value);
            return path;
        }

        /// <summary>ReadState with the id, frames run until the reading window is up and the open animation is over.</summary>
        public Book Open(string id)
        {
            Enter(id);
            RunUntil(() => Window != null && FrameworkUIManager.GetInstance().GetPDType<DlgLoading>() == null);
            Assert.NotNull(Window);
            PlayerLoopRunner.RunFrames(150);
            return BookMgr.GetInstance().GetBook(id);
        }

        public void Enter(string id)
        {
            Id = id;
            EBookGlobal.bookResId = id;
            StateMgr.Instance.EnterState<ReadState>();
        }

        public static void RunUntil(Func<bool> done)
        {
            var watch = Stopwatch.StartNew();
            while (!done() && watch.Elapsed.TotalSeconds < 30)
            {
                PlayerLoopRunner.RunFrame();
                System.Threading.Thread.Sleep(2);
            }
        }

        public DlgEBookWindow Window { get { return FrameworkUIManager.GetInstance().GetPDType<DlgEBookWindow>(); } }

        public GameObject Find(string path)
        {
            Transform found = GameObject.Find("UIRoot").transform.Find(path);
            return found == null ? null : found.gameObject;
        }

        public void Click(string path)
        {
            EventSystem.SimulateClick(Find(path));
            PlayerLoopRunner.RunFrames(30);
        }

        public void GoTo(string page)
        {
            Find("DlgEBookWindow/BottomMenu/BottomMenuMiddlePart/GoTo/GotoInputField").GetComponent<InputField>().text = page;
            Click("DlgEBookWindow/BottomMenu/BottomMenuMiddlePart/GoTo/GotoConfirmBtn");
        }

        /// <summary>The text of the hint shown now, null when none is.</summary>
        public string Hint()
        {
            var hint = FrameworkUIManager.GetInstance().GetPDType<DlgHint>();
            return hint == null ? null : hint.transform.Find("Text").GetComponent<Text>().text;
        }

        public bool Interactable(string button)
        {
            return Find("DlgEBookWindow/" + button).GetComponent<Button>().interactable;
        }

        /// <summary>
        /// The page numbers (from 0) an image book's view shows, -1 for a blank side: each face's picture told by its
        /// colour (a page dropped from the strategy's window is loaded again as a new texture).
        /// </summary>
        public int[] Shown()
        {
            Book book = BookMgr.GetInstance().GetBook(Id);
            IBookFormat format = book.GetBookFormat();
            Func<Texture2D, int> colour = texture => texture == null ? -1 : Mathf.RoundToInt(texture.GetPixel(0, 0).r * 10);
            var pages = Enumerable.Range(0, format.GetPageAmount(0)).ToDictionary(i => colour(format.GetPageData<Texture2D>(i)), i => i);
            return book.GetBookView().GetCurViewRoot().Select(face =>
            {
                RawImage image = face == null ? null : face.GetComponentInChildren<RawImage>();
                int key = colour(image == null ? null : image.texture as Texture2D);
                return pages.ContainsKey(key) ? pages[key] : -1;
            }).ToArray();
        }
    }

    public class OpenBookTests : IDisposable
    {
        private readonly Reader mReader = new Reader();

        public void Dispose()
        {
            mReader.Dispose();
        }

        // Job 2: ReadState opens the book by its id: the loading dialog shows while BookMgr creates it, the book's
        // plug-ins and the reading window with its drawers are set up, and once the loading dialog closes (loaded, 2 s
        // on) the open animation plays its copy of the book and gives way to the book, page 0 shown.
        [Fact]
        public void ReadStateOpensTheBookBehindTheLoadingDialogThenPlaysTheOpenAnimation()
        {
            string folder = mReader.Pictures(5);
            float opened = Time.time;
            mReader.Enter(folder);
            Assert.NotNull(FrameworkUIManager.GetInstance().GetPDType<DlgLoading>());

            Reader.RunUntil(() => mReader.Window != null);
            Book book = BookMgr.GetInstance().GetBook(folder);
            Assert.NotNull(book);
            Assert.Same(book, EBookController.GetInstance().Book);
            Assert.NotNull(ThirdPluginsMgr.Instance().mBookCtrl);
            Assert.NotNull(FrameworkUIManager.GetInstance().GetPDType<DlgLeftDrawerPanel>());
            Assert.NotNull(FrameworkUIManager.GetInstance().GetPDType<DlgRightDrawerPanel>());

            Reader.RunUntil(() => FrameworkUIManager.GetInstance().GetPDType<DlgLoading>() == null);
            Assert.True(Time.time - opened >= 2);
            PlayerLoopRunner.RunFrames(2);
            GameObject canvas = GameObject.FindGameObjectWithTag("BookCanvas");
            Assert.NotNull(canvas.GetComponent<BookSpecialEffect>());
            Assert.False(book.GetBookView().GetBookViwRoot().activeSelf);

            PlayerLoopRunner.RunFrames(150);
            Assert.Null(canvas.GetComponent<BookSpecialEffect>());
            Assert.True(book.GetBookView().GetBookViwRoot().activeInHierarchy);
            Assert.Equal(new[] { 0, 1 }, mReader.Shown());
        }

        // A book canvas whose Content (the book's background) is not there: the book still opens and gets the desktop's
        // default size, 1590x865.
        [Fact]
        public void ABookCanvasWithoutItsBackgroundStillSizesTheBook()
        {
            GameObject.FindGameObjectWithTag("BookCanvas").transform.Find("Content").name = "Pages";
            Book book = mReader.Open(mReader.Pictures(5));
            Assert.Null(EBookController.GetInstance().GetBookBg());
            Assert.Equal(new Vector2(1590, 865), book.GetBookView().GetBookViwRoot().GetComponent<RectTransform>().sizeDelta);
            Assert.Equal(new[] { 0, 1 }, mReader.Shown());
        }

        // The menu's 查看CPU prints the process's working set and CPU use every second beside the frames, which run on meanwhile.
        [Fact]
        public void TheCpuMenuItemPrintsItsReadoutWhileTheFramesRunOn()
        {
            var output = new StringWriter();
            // The readout thread writes through the synchronized writer, which locks itself: the text is read under that lock.
            TextWriter synced = TextWriter.Synchronized(output);
            Func<int> readouts = () => { lock (synced) return output.ToString().Split('\n').Count(line => line.Contains("工作集(进程类)") && line.Contains("CPU使用率")); };
            TextWriter console = Console.Out;
            Console.SetOut(synced);
            try
            {
                if (GameObject.Find("FrameworkMenu/电子课本/查看CPU") == null) FrameworkMenu.Build();
                int frame = Time.frameCount;
                EventSystem.SimulateClick(GameObject.Find("FrameworkMenu/电子课本/查看CPU"));
                Reader.RunUntil(() => readouts() >= 2);
                Assert.True(readouts() >= 2);
                Assert.True(Time.frameCount > frame + 10);
            }
            finally { Console.SetOut(console); }
        }
    }

    public class PdfBookTests : IDisposable
    {
        private readonly Reader mReader = new Reader();

        public void Dispose()
        {
            mReader.Dispose();
        }

        // Job 2 (PDF): a typed PDF path opens as a PDF book (098's node through the factory config), its pages rendered
        // by 029's PDF format in the spread; a flip shows the last page beside a blank side.
        [Fact]
        public void APdfBookOpensWithItsRenderedPagesAndFlips()
        {
            Book book = mReader.Open(mReader.Pdf(3));
            Assert.Equal(EBookFormat.PDF, book.GetBookType());
            IBookFormat format = book.GetBookFormat();
            Assert.Equal(3, format.GetPageAmount(0));
            Func<Texture[]> shown = () => book.GetBookView().GetCurViewRoot()
                .Select(face => face == null || face.GetComponentInChildren<RawImage>() == null ? null : face.GetComponentInChildren<RawImage>().texture).ToArray();
            Assert.Equal(new Texture[] { format.GetPageData<Texture2D>(0), format.GetPageData<Texture2D>(1) }, shown());
            Assert.Equal(1920, shown()[0].width);

            mReader.Click("DlgEBookWindow/RightPageTurnGroup/RightNextPageBtn");
            Assert.Equal(new Texture[] { format.GetPageData<Texture2D>(2), null }, shown());
            Assert.False(mReader.Interactable("RightPageTurnGroup/RightNextPageBtn"));
        }
    }

    public class PageReadingTests : IDisposable
    {
        private readonly Reader mReader = new Reader();

        public void Dispose()
        {
            mReader.Dispose();
        }

        // Job 3 (pages): the side buttons flip a spread, the go-to field opens a page, the drawer's full-screen button
        // hides the menus until the exit button, and its bookmark button says bookmarks are to come.
        [Fact]
        public void PagesFlipGoToAndShowFullScreen()
        {
            mReader.Open(mReader.Pictures(5));

            mReader.Click("DlgEBookWindow/RightPageTurnGroup/RightNextPageBtn");
            Assert.Equal(new[] { 2, 3 }, mReader.Shown());
            Assert.Equal(2, EBookController.GetInstance().CurPageIndex);
            Assert.True(mReader.Interactable("LeftPageTurnGroup/LeftPrePageBtn"));

            mReader.GoTo("5");
            Assert.Equal(new[] { 4, -1 }, mReader.Shown());
            Assert.False(mReader.Interactable("RightPageTurnGroup/RightNextPageBtn"));

            mReader.Click("DlgLeftDrawerPanel/OutArrowButton");
            mReader.Click("DlgLeftDrawerPanel/ButtonContent/EnterFullScreenBtn");
            Assert.False(mReader.Find("DlgEBookWindow/BottomMenu").activeSelf);
            Assert.True(mReader.Find("DlgEBookWindow/ExitFullScreenGroup").activeSelf);
            Assert.False(FrameworkUIManager.GetInstance().GetPDType<DlgLeftDrawerPanel>().gameObject.activeSelf);
            Assert.True(DlgWindowMgr.GetInstance().IsBookFullScreen);
            mReader.Click("DlgEBookWindow/ExitFullScreenGroup/LeftExitFullBtn");
            Assert.True(mReader.Find("DlgEBookWindow/BottomMenu").activeSelf);
            Assert.False(mReader.Find("DlgEBookWindow/ExitFullScreenGroup").activeSelf);
            Assert.False(DlgWindowMgr.GetInstance().IsBookFullScreen);

            mReader.Click("DlgLeftDrawerPanel/OutArrowButton");
            mReader.Click("DlgLeftDrawerPanel/ButtonContent/BookMark");
            Assert.Equal("书签功能敬请期待", mReader.Hint());
        }

        // SetToggleSelected selects the page tab of its flag: 2 tasks, 3 key points, 4 study report, 5 knowledge map; the
        // window has no book tab, so 1 selects none.
        [Fact]
        public void SetToggleSelectedSelectsThePageTabOfItsFlag()
        {
            mReader.Open(mReader.Pictures(5));
            mReader.Window.SetToggleSelected(1);
            string[] tabs = { "TasksBtn", "KeyPointsBtn", "LeaningStatusBtn", "ProgressBtn" };
            for (int i = 0; i < tabs.Length; i++)
            {
                mReader.Window.SetToggleSelected(i + 2);
                Assert.True(mReader.Find("DlgEBookWindow/BottomMenu/BottomMenuRightPart/" + tabs[i]).GetComponent<Toggle>().isOn);
            }
        }

        // Job 3 (catalogue): an EPUB's table of contents is 076's tree (CatalogueMgr), hidden until the catalogue button
        // shows it (and a click beside the tree hides it again); a chapter picked there is opened at its first page.
        [Fact]
        public void TheCatalogueButtonShowsTheChaptersAndAPickedOneOpens()
        {
            mReader.Open(mReader.Epub());
            var list = FrameworkUIManager.GetInstance().GetPDType<HierarchyList>();
            Assert.False(list.gameObject.activeSelf);

            mReader.Click("DlgRightDrawerPanel/OutArrowButton");
            mReader.Click("DlgRightDrawerPanel/ButtonContent/Catalog");
            Assert.True(list.gameObject.activeSelf);
            mReader.Click("DlgEBookWindow/BottomMenu");
            Assert.False(list.gameObject.activeSelf);

            mReader.Click("DlgRightDrawerPanel/ButtonContent/Catalog");
            Assert.True(list.gameObject.activeSelf);
            var rows = list.transform.Find("VLTreeView/TreeView/Viewport/Content").GetComponentsInChildren<Text>()
                .Where(t => t.name == "ObjectName").ToList();
            Assert.Equal(new[] { "One", "Two", "Three" }, rows.Select(t => t.text).ToArray());

            EventSystem.SimulateClick(rows[2].transform.parent.parent.parent.gameObject);
            PlayerLoopRunner.RunFrames(2);
            Assert.Equal(2, EBookController.GetInstance().ChapterIndex);
            Assert.Equal(0, EBookController.GetInstance().CurPageIndex);
        }
    }

    public class PageRuleTests : IDisposable
    {
        private readonly Reader mReader = new Reader();

        public void Dispose()
        {
            mReader.Dispose();
        }

        // Flipping stops at the book's ends: before the first spread and past the last the buttons are off and a flip
        // asked for anyway leaves the page.
        [Fact]
        public void FlippingStopsAtTheFirstAndTheLastSpread()
        {
            mReader.Open(mReader.Pictures(5));
            Assert.False(mReader.Interactable("LeftPageTurnGroup/LeftPrePageBtn"));
            DlgWindowMgr.GetInstance().OnClickPrevious();
            PlayerLoopRunner.RunFrames(2);
            Assert.Equal(new[] { 0, 1 }, mReader.Shown());

            mReader.Click("DlgEBookWindow/RightPageTurnGroup/RightNextPageBtn");
            mReader.Click("DlgEBookWindow/RightPageTurnGroup/RightNextPageBtn");
            Assert.Equal(new[] { 4, -1 }, mReader.Shown());
            Assert.False(mReader.Interactable("RightPageTurnGroup/RightNextPageBtn"));
            DlgWindowMgr.GetInstance().OnClickNext();
            PlayerLoopRunner.RunFrames(2);
            Assert.Equal(new[] { 4, -1 }, mReader.Shown());
            Assert.Equal(4, EBookController.GetInstance().CurPageIndex);

            mReader.Click("DlgEBookWindow/LeftPageTurnGroup/LeftPrePageBtn");
            Assert.Equal(new[] { 2, 3 }, mReader.Shown());
        }

        // A drag at the left edge of the closed cover (paper 0, no page before it) does nothing, and the next left drag
        // on an open spread turns back as ever, object selection on again after it.
        [Fact]
        public void ALeftDragOnTheClosedCoverLeavesTheNextLeftDragWorking()
        {
            mReader.Open(mReader.Pictures(5));
            BookPro pro = ThirdPluginsMgr.Instance().mBookCtrl.GetComponent<BookPro>();
            GameObject left = mReader.Find("DlgEBookWindow/LeftPageCheckArea");
            pro.currentPaper = 0;
            EventSystem.SimulateDrag(left, new Vector2(100, 0), 5);
            Assert.Equal(0, pro.currentPaper);
            pro.currentPaper = 1;

            EventSystem.SimulateDrag(mReader.Find("DlgEBookWindow/RightPageCheckArea"), new Vector2(-100, 0), 5);
            PlayerLoopRunner.RunFrames(30);
            Assert.Equal(new[] { 2, 3 }, mReader.Shown());
            EventSystem.SimulateDrag(left, new Vector2(100, 0), 5);
            PlayerLoopRunner.RunFrames(30);
            Assert.Equal(new[] { 0, 1 }, mReader.Shown());
            Assert.True(ObjectSelectPlugin.Scripts.ObjectSelectMgr.mSwitch);
        }

        // Go-to takes pages from 1 to the page count: 0 and past the end only show the "no such page" hint; a page on
        // the right of a spread opens its spread.
        [Fact]
        public void GoToOutsideTheBookOnlyShowsAHint()
        {
            mReader.Open(mReader.Pictures(5));
            mReader.Click("DlgEBookWindow/RightPageTurnGroup/RightNextPageBtn");

            mReader.GoTo("6");
            Assert.Equal("页码不存在", mReader.Hint());
            Assert.Equal(2, EBookController.GetInstance().CurPageIndex);
            FrameworkUIManager.GetInstance().CloseWnd<DlgHint>();
            mReader.GoTo("0");
            Assert.Equal("页码不存在", mReader.Hint());
            Assert.Equal(new[] { 2, 3 }, mReader.Shown());
            FrameworkUIManager.GetInstance().CloseWnd<DlgHint>();

            mReader.GoTo("2");
            Assert.Null(mReader.Hint());
            Assert.Equal(0, EBookController.GetInstance().CurPageIndex);
            Assert.Equal(new[] { 0, 1 }, mReader.Shown());
        }

        // An EPUB reads on across chapters: the next flip after a chapter's last spread opens the next chapter at its
        // first page, a flip back from a chapter's first page the previous chapter's last spread.
        [Fact]
        public void FlipsCrossChapterEnds()
        {
            Book book = mReader.Open(mReader.Epub());
            mReader.Click("DlgEBookWindow/RightPageTurnGroup/RightNextPageBtn");
            Assert.Equal(1, EBookController.GetInstance().ChapterIndex);
            Assert.Equal(0, EBookController.GetInstance().CurPageIndex);
            // The chapter, laid out now it is open, reads in spreads: its page count rounded up to even.
            int spreads = (book.GetBookFormat().GetPageAmount(1) + 1) / 2;
            Assert.True(spreads > 1);
            for (int i = 0; i < spreads; i++)
                mReader.Click("DlgEBookWindow/RightPageTurnGroup/RightNextPageBtn");
            Assert.Equal(2, EBookController.GetInstance().ChapterIndex);
            Assert.Equal(0, EBookController.GetInstance().CurPageIndex);

            mReader.Click("DlgEBookWindow/LeftPageTurnGroup/LeftPrePageBtn");
            Assert.Equal(1, EBookController.GetInstance().ChapterIndex);
            Assert.Equal(2 * (spreads - 1), EBookController.GetInstance().CurPageIndex);
        }
    }
}
