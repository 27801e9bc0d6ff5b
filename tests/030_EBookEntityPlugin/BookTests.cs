using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using EBookConvertPlugin.Scripts.BookFormat;
using EBookEntityPlugin;
using EBookViewPlugin;
using GUISceneManager;
using Tests.GarreLorTests;
using Tests.WeatherModuleTests;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.EBookEntityPlugin
{
    public class BookTests : IDisposable
    {
        private readonly string mFolder = Path.Combine(Path.GetTempPath(), "book030_" + Guid.NewGuid().ToString("N"));

        public BookTests()
        {
            Directory.CreateDirectory(mFolder);
        }

        public void Dispose()
        {
            BookMgr.GetInstance().DelBook(mFolder);
            // The views' objects go at the end of a frame.
            PlayerLoopRunner.RunFrame();
            foreach (GameObject go in UnityEngine.Object.FindObjectsOfType<ImageAtlasLoader>().Select(l => l.gameObject).ToList())
                UnityEngine.Object.DestroyImmediate(go);
            Directory.Delete(mFolder, true);
        }

        // A folder of pages, as the reader's image-folder menu opens one, through BookMgr as the reader calls it.
        private Book Open(int pages, EBookViewType viewType, List<float> progress = null)
        {
            for (int i = 0; i < pages; i++)
            {
                var texture = new Texture2D(4, 4);
                texture.SetPixels(Enumerable.Repeat(new Color(i / 10f, 0, 0), 16).ToArray());
                File.WriteAllBytes(Path.Combine(mFolder, "page" + i + ".png"), texture.EncodeToPNG());
            }
            bool? created = null;
            Assert.True(BookMgr.GetInstance().CreateBookByGuid(mFolder, p => { if (progress != null) progress.Add(p); }, ok => created = ok, viewType));
            var watch = Stopwatch.StartNew();
            while (created == null && watch.Elapsed.TotalSeconds < 20)
            {
                PlayerLoopRunner.RunFrame();
                System.Threading.Thread.Sleep(5);
            }
            Assert.True(created, "the book did not open");
            return BookMgr.GetInstance().GetBook(mFolder);
        }

        // The page numbers (from 0) the view shows, -1 for a blank side.
        private static int[] Shown(Book book)
        {
            IBookFormat format = book.GetBookFormat();
            return book.GetBookView().GetCurViewRoot().Select(face =>
            {
                RawImage image = face == null ? null : face.GetComponentInChildren<RawImage>();
                return Enumerable.Range(0, format.GetPageAmount(0)).Where(i => image != null && format.GetPageData<Texture2D>(i) == image.texture).DefaultIfEmpty(-1).First();
            }).ToArray();
        }

        // Job 1: an image folder opens as an image book in the view asked for, page 0 shown, progress and success
        // reported; the book is kept under its id, its view root carries a BookCtrl.
        [Fact]
        public void AFolderOpensAsAnImageBookAtItsFirstPage()
        {
            var progress = new List<float>();
            Book book = Open(5, EBookViewType.View_2Pages, progress);

            Assert.Equal(new[] { 1f }, progress);
            Assert.Equal(EBookFormat.Image, book.GetBookType());
            Assert.Equal(5, book.GetBookFormat().GetPageAmount(0));
            Assert.Equal(EBookViewType.View_2Pages, book.GetBookView().GetBookViewType());
            Assert.Equal(new[] { 0, 1 }, Shown(book));
            Assert.NotNull(book.GetBookView().GetBookViwRoot().GetComponent<BookCtrl>());
        }

        // Job 2: GotoPage shows that page's spread and raises OnGotoPageFinish; a switched view shows a single page.
        [Fact]
        public void GotoPageShowsThePageAndASwitchedViewShowsOnePage()
        {
            Book book = Open(6, EBookViewType.View_2Pages);
            int finished = 0;
            book.OnGotoPageFinish += () => finished++;

            Assert.True(book.GotoPage(4));
            Assert.Equal(new[] { 4, 5 }, Shown(book));
            Assert.Equal(1, finished);

            book.GetBookView().Destroy();
            book.SwitchBookView(EBookViewType.View_1Page);
            book.SwitchStrategy(book.GetBookType(), book.GetBookFormat());
            Assert.True(book.GotoPage(3));
            Assert.Equal(new[] { 3 }, Shown(book));
        }

        // The page-flipping bounds: a flip moves one view (one page, or a spread of two) and fails before the first
        // page and past the last; the reader follows each flip with GotoPage to the new page (ThirdPluginsMgr.OnFilpFinish).
        [Theory]
        [InlineData(EBookViewType.View_1Page, 1, "0;1;2;3;4")]
        [InlineData(EBookViewType.View_2Pages, 2, "0,1;2,3;4,-1")]
        public void FlipsStayWithinTheBook(EBookViewType viewType, int pagesPerView, string expected)
        {
            Book book = Open(5, viewType);
            int page = 0;
            var flips = new List<int>();
            book.GetBookView().RegisterAfterFilpActon(change =>
            {
                flips.Add(change);
                page += change * pagesPerView;
                book.GotoPage(page);
            });
            var shown = new List<string> { string.Join(",", Shown(book)) };

            Assert.False(book.GetBookView().PrePaper());
            while (book.GetBookView().NextPaper())
                shown.Add(string.Join(",", Shown(book)));
            Assert.Equal(expected, string.Join(";", shown));
            Assert.False(book.GetBookView().NextPaper());

            Assert.True(book.GetBookView().PrePaper());
            Assert.Equal(expected.Split(';').Reverse().ElementAt(1), string.Join(",", Shown(book)));
            Assert.Equal(Enumerable.Repeat(1, shown.Count - 1).Concat(new[] { -1 }), flips);
        }

        // The reader's page edges drag the two-page view's BookPro: a turn dropped back leaves the spread; a finished
        // one turns it and reports to the view's after-flip handlers as NextPaper does; the closed back can't turn on.
        [Fact]
        public void ADraggedPageTurnsOnlyWhenFinished()
        {
            Book book = Open(3, EBookViewType.View_2Pages);
            BookCurl.BookPro bookPro = book.GetBookView().GetBookViwRoot().GetComponent<BookCurl.BookPro>();
            var flips = new List<int>();
            book.GetBookView().RegisterAfterFilpActon(flips.Add);

            Assert.True(bookPro.OnMouseDragRightPage());
            bookPro.EndPageDragging();
            bookPro.TweenBack();
            Assert.Equal(new[] { 0, 1 }, Shown(book));
            Assert.Empty(flips);

            Assert.True(bookPro.OnMouseDragRightPage());
            bookPro.EndPageDragging();
            bookPro.TweenForward();
            Assert.Equal(new[] { 2, -1 }, Shown(book));
            Assert.Equal(new[] { 1 }, flips);

            bookPro.currentPaper = bookPro.papers.Length;
            Assert.False(bookPro.OnMouseDragRightPage());
        }

        // Job 3: DelBook unloads the book (its view root goes) and forgets it.
        [Fact]
        public void DelBookUnloadsTheBookAndForgetsIt()
        {
            Book book = Open(3, EBookViewType.View_2Pages);
            GameObject root = book.GetBookView().GetBookViwRoot();
            int count = BookMgr.GetInstance().GetBookCount();

            BookMgr.GetInstance().DelBook(mFolder);
            PlayerLoopRunner.RunFrame();

            Assert.Null(BookMgr.GetInstance().GetBook(mFolder));
            Assert.Equal(count - 1, BookMgr.GetInstance().GetBookCount());
            Assert.True(root == null);
        }

        // Job 4: the BookCtrl on the view root counts papers of the two-page view: pages 0-4 of the window around page 0 (3 and 4 blank, past the end) and the cover side.
        [Fact]
        public void BookCtrlCountsThePapersOfTheTwoPageView()
        {
            Book book = Open(3, EBookViewType.View_2Pages);

            Assert.Equal(3, book.GetBookView().GetBookViwRoot().GetComponent<BookCtrl>().GetPapperCount());
        }
    }

    /// <summary>A GUI book: a .3dp scene file stored as 048's store stores it, the file the resource's source and config.</summary>
    [Collection("GarreLor")]
    public class GuiBookTests : IClassFixture<ResPlatformFixture>, IDisposable
    {
        private readonly string mFolder = Path.Combine(Path.GetTempPath(), "guibook030_" + Guid.NewGuid().ToString("N")) + "/";
        private readonly string mId = Guid.NewGuid().ToString();

        public GuiBookTests(ResPlatformFixture platform)
        {
            PlayerLoopRunner.ClearScene();
            SceneManager.Instance.ClearAllScenePackages();
            // The program's container: 140's GUI node factory, sketchpad and stage camera, the button's factory.
            Assert.NotNull(new[] { typeof(UIEditor.Sketchapd.Sketchpad), typeof(UnityButton.UnityButton) });
            Autofac.DependencyInjection.Build(null);
            GarreLor.ResFactory.Instance.Init(platform.CsHost, platform.ResHost, mFolder + "cache/", false, "book030");
            // The designer's scene file: a sketchpad holding a button.
            SceneManager.Instance.CreatePackage();
            Scene scene = SceneManager.Instance.CreateScene(true);
            GameObject pad = scene.CreateSceneNode("Sketchpad", SceneNodeType.GUI).RealObject;
            scene.SetHierarchy(pad, scene.CreateSceneNode("UnityButton", SceneNodeType.GUI).RealObject, true);
            Directory.CreateDirectory(mFolder);
            scene.SaveToLocalFile(mFolder + "book.3dp");
            SceneManager.Instance.ClearAllScenePackages();
            WeatherSamples.PublishConfig(platform, mId, "book.3dp", File.ReadAllText(mFolder + "book.3dp"));
        }

        public void Dispose()
        {
            BookMgr.GetInstance().DelBook(mId);
            SceneManager.Instance.ClearAllScenePackages();
            PlayerLoopRunner.ClearScene();
            try { Directory.Delete(mFolder, true); } catch (IOException) { }
        }

        // Job 2: a GUI book opened by its resource id counts its scene as a page and shows the sketchpad on it; closed,
        // its scene goes with its record.
        [Fact]
        public void AGuiBookOpensWithItsScenesAsPages()
        {
            bool? created = null;
            Assert.True(BookMgr.GetInstance().CreateBookByGuid(mId, p => { }, ok => created = ok, EBookViewType.View_1Page));
            var watch = Stopwatch.StartNew();
            while (created == null && watch.Elapsed.TotalSeconds < 20)
            {
                PlayerLoopRunner.RunFrame();
                System.Threading.Thread.Sleep(5);
            }
            Assert.True(created, "the book did not open");
            Book book = BookMgr.GetInstance().GetBook(mId);
            Assert.Equal(EBookFormat.GUI, book.GetBookType());
            Assert.Equal(1, book.GetBookFormat().GetPageAmount(0));
            Assert.NotNull(book.GetBookView().GetCurViewRoot()[0].GetComponentInChildren<UnityButton.UnityButton>());

            // Closed, it leaves no page behind for the next book.
            BookMgr.GetInstance().DelBook(mId);
            Assert.Null(BookMgr.GetInstance().GetBook(mId));
            Assert.Empty(SceneManager.Instance.SceneInfoList);
        }

        // A resource the platform does not hold: the download fails and the book reports it, so its caller does not wait on.
        [Fact]
        public void ABookWhoseDownloadFailsReportsFailure()
        {
            string missing = Guid.NewGuid().ToString();
            bool? created = null;
            Assert.True(BookMgr.GetInstance().CreateBookByGuid(missing, p => { }, ok => created = ok, EBookViewType.View_1Page));
            var watch = Stopwatch.StartNew();
            while (created == null && watch.Elapsed.TotalSeconds < 20)
                PlayerLoopRunner.RunFrame();
            BookMgr.GetInstance().DelBook(missing);
            Assert.False(created);
        }
    }
}
