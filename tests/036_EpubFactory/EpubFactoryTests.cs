/*
 * Builds small EPUB archives in a per-test temporary folder and checks what EpubFactory makes of
 * them. MakeBook writes one base book (manifest, spine, NCX and four chapters) with per-test
 * entries replaced or removed. Load runs the factory on that path, asserts it succeeded with
 * progress at 1, and records the book's GameObject in mBooks so Dispose can destroy it before
 * deleting the folder. The tests then read spine order, the NCX tree, chapter pagination and
 * reflow, page media and the failure cases through the returned EPubBookObj or through the parser
 * manager's singleton.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using ElementObjectManager;
using EpubFactory;
using EPubParserMgr;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.EpubFactoryTests
{
    /// <summary>
    /// xUnit runs the classes of one collection one after another, so these tests never overlap
    /// with the other Designer classes; they use the scene and EpubParserMgr.GetInstance(), which
    /// belong to the whole process.
    /// </summary>
    [Collection("Designer")]
    public class EpubFactoryTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own folder, and books,
        /// extracted files and the resource cache never mix between tests.
        /// </summary>
        private readonly string mDir = Path.Combine(Path.GetTempPath(), "epub036_" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Every book GameObject that Load returns, kept so that Dispose can remove it from the
        /// scene.
        /// </summary>
        private readonly List<GameObject> mBooks = new List<GameObject>();

        public EpubFactoryTests()
        {
            Directory.CreateDirectory(mDir);
        }

        public void Dispose()
        {
            foreach (GameObject go in mBooks)
                UnityEngine.Object.DestroyImmediate(go);
            // The delete is recursive, so it also removes the cache folder that the media tests
            // give to ResFactory.
            Directory.Delete(mDir, true);
        }

        /// <summary>
        /// Paragraphs are put in as raw markup and are not escaped, so any text passed here must
        /// not contain '&lt;' or '&amp;'.
        /// </summary>
        private static string Chapter(string title, params string[] paragraphs)
        {
            return "<?xml version=\"1.0\" encoding=\"UTF-8\"?><html xmlns=\"http://www.w3.org/1999/xhtml\"><head><title>" + title +
                "</title></head><body><h1>" + title + "</h1>" + string.Concat(paragraphs.Select(p => "<p>" + p + "</p>")) + "</body></html>";
        }

        // A book whose manifest lists the chapters c3, c1, c2 and whose spine reads them c1, c2, c3;
        // the NCX sits in its own folder (its paths are relative to it) and lists c1 (with two
        // sections), c2, c3 in that order, with playOrder numbers that don't follow it.
        private string MakeBook(Dictionary<string, string> files = null)
        {
            var f = new Dictionary<string, string>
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
                    "<navPoint id=\"a\" playOrder=\"5\"><navLabel><text>One</text></navLabel><content src=\"../Text/c1.xhtml\"/>" +
                    "<navPoint id=\"a1\" playOrder=\"4\"><navLabel><text>One A</text></navLabel><content src=\"../Text/c1.xhtml#s1\"/></navPoint>" +
                    "<navPoint id=\"a2\" playOrder=\"3\"><navLabel><text>One B</text></navLabel><content src=\"../Text/c1.xhtml#s2\"/></navPoint></navPoint>" +
                    "<navPoint id=\"b\" playOrder=\"2\"><navLabel><text>Two</text></navLabel><content src=\"../Text/c2.xhtml\"/></navPoint>" +
                    "<navPoint id=\"c\" playOrder=\"1\"><navLabel><text>Three</text></navLabel><content src=\"../Text/c3.xhtml\"/></navPoint>" +
                    "</navMap></ncx>" },
                { "OPS/Text/c1.xhtml", Chapter("One", "Alpha.", "Beta.") },
                { "OPS/Text/c2.xhtml", Chapter("Two", Enumerable.Range(0, 60).Select(i => "Paragraph " + i + " of a long chapter that runs over several pages.").ToArray()) },
                { "OPS/Text/c3.xhtml", Chapter("Three", "Gamma.") },
                { "OPS/Text/extra.xhtml", Chapter("Extra", "Not in the spine.") },
            };
            // A null value removes the entry, for example container.xml to test a book with no
            // package document; any other value replaces the entry or adds a new one.
            if (files != null)
                foreach (var kv in files)
                {
                    if (kv.Value == null) f.Remove(kv.Key);
                    else f[kv.Key] = kv.Value;
                }
            // A random file name lets one test build several books in the same folder without them
            // overwriting each other.
            string path = Path.Combine(mDir, Guid.NewGuid().ToString("N") + ".epub");
            using (var zip = new ZipArchive(File.Create(path), ZipArchiveMode.Create))
                foreach (var kv in f)
                    using (var w = new StreamWriter(zip.CreateEntry(kv.Key).Open(), kv.Key.EndsWith(".png") ? Encoding.GetEncoding("ISO-8859-1") : new UTF8Encoding(false)))
                        w.Write(kv.Value);
            return path;
        }

        private EPubBookObj Load(string path)
        {
            GameObject book = null;
            bool ok = false;
            float progress = 0;
            // The assertions right after this line read ok, book and progress straight away, so
            // they rely on the factory calling both callbacks before Load returns.
            new EpubFactory.EpubFactory().Load(path, (b, go) => { ok = b; book = go; }, p => progress = p);
            Assert.True(ok);
            Assert.Equal(1f, progress);
            // The book is added before its name is checked, so Dispose still destroys it when that
            // check fails.
            mBooks.Add(book);
            Assert.Equal("Epub", book.name);
            return book.GetComponent<EPubBookObj>();
        }

        [Fact]
        public void LoadByPathGivesTheSpineInReadingOrderNotManifestOrder()
        {
            string path = MakeBook();
            EPubBookObj book = Load(path);
            Assert.Equal(path, new EpubFactory.EpubFactory().GetBuildParam(book.gameObject));
            // The manifest lists c3 before c1 and c2 and also lists extra, but the result follows
            // the spine; hrefs stay relative to the package folder OPS.
            Assert.Equal(new[] { "Text/c1.xhtml", "Text/c2.xhtml", "Text/c3.xhtml" }, book.GetSpineList());
            Assert.Equal("Text/c3.xhtml", book.ReadChapterByIndex(2).href);
            // Index 3 is one past the three spine entries.
            Assert.Null(book.ReadChapterByIndex(3));
        }

        [Fact]
        public void TableOfContentsKeepsNcxOrderAndNestingWithPathsRelativeToThePackage()
        {
            EPubNcx ncx = Load(MakeBook()).GetEPubNcx();
            // The NCX's playOrder values (5, 2, 1) run the other way, so this checks that document
            // order is kept.
            Assert.Equal(new[] { "One", "Two", "Three" }, ncx.listNav.Select(n => n.title));
            Assert.Equal(new[] { "One A", "One B" }, ncx.listNav[0].subNavPoints.Select(n => n.title));
            EPubNavPoint section = ncx.listNav[0].subNavPoints[1];
            // The NCX sits in OPS/nav, so its "../Text/c1.xhtml#s2" resolves to "Text/c1.xhtml"
            // relative to the package, with the fragment moved into anchor.
            Assert.Equal("Text/c1.xhtml", section.href);
            Assert.Equal("s2", section.anchor);
            // An entry with no fragment gets an empty anchor, not null.
            Assert.Equal("", ncx.listNav[1].anchor);
        }

        [Fact]
        public void TocEntryOpensItsChapterByPathOnlyIfTheSpineHoldsIt()
        {
            EPubBookObj book = Load(MakeBook());
            // listNav[1] is "Two", whose href "Text/c2.xhtml" is spine entry 1, and asking by
            // index returns the same cached object.
            EPubChapterObj chapter = book.ReadChapterByPath(book.GetEPubNcx().listNav[1].href);
            Assert.Equal(1, chapter.chapterIndex);
            Assert.Same(chapter, book.ReadChapterByIndex(1));
            // extra.xhtml is in the manifest but not in the spine, so it has no chapter.
            Assert.Null(book.ReadChapterByPath("Text/extra.xhtml"));
        }

        [Fact]
        public void EmptyChapterReadsAsNullEveryTimeAndIsNotKeptForReflow()
        {
            // c3 is replaced by an empty file; the second read also returning null shows that no
            // empty chapter object was kept after the first read.
            EPubBookObj book = Load(MakeBook(new Dictionary<string, string> { { "OPS/Text/c3.xhtml", "" } }));
            Assert.Null(book.ReadChapterByIndex(2));
            Assert.Null(book.ReadChapterByIndex(2));
            Assert.Null(book.ReadChapterByPath("Text/c3.xhtml"));
            int pages = book.ReadChapterByIndex(0).GetAmountPage();
            // The reflow at size 0 must leave chapter 0's page count unchanged.
            book.ChangeFontSize(0);
            Assert.Equal(pages, book.ReadChapterByIndex(0).GetAmountPage());
        }

        [Fact]
        public void ChapterIsPaginatedInDocumentOrderWithinBounds()
        {
            EPubBookObj book = Load(MakeBook());
            EPubChapterObj chapter = book.ReadChapterByIndex(1);
            int pages = chapter.GetAmountPage();
            // Sixty paragraphs have to overflow a single page, otherwise the ordering checks
            // across pages below would prove nothing.
            Assert.True(pages >= 2, "pages " + pages);
            var texts = new List<string>();
            for (int p = 0; p < pages; p++)
            {
                GameObject page = chapter.GetGameObjectByPage(p);
                // The page's elements are put first one by one: the last child is the top one.
                var onPage = Enumerable.Range(0, page.transform.childCount).Reverse()
                    .Select(i => page.transform.GetChild(i).GetComponentInChildren<Text>().text).ToList();
                Assert.NotEmpty(onPage);
                texts.AddRange(onPage);
            }
            string all = string.Join(" ", texts);
            // The h1 text "Two" comes first, then paragraph 0.
            Assert.StartsWith("Two Paragraph 0 of", all);
            Assert.EndsWith("Paragraph 59 of a long chapter that runs over several pages.", all);
            for (int i = 1; i < 60; i++)
                Assert.True(all.IndexOf("Paragraph " + (i - 1) + " ") < all.IndexOf("Paragraph " + i + " "), "order at " + i);
            // Both ends are checked: a page equal to the page count and page -1 each return null.
            Assert.Null(chapter.GetGameObjectByPage(pages));
            Assert.Null(chapter.GetGameObjectByPage(-1));
        }

        [Fact]
        public void LargerFontReflowsChapterOntoMorePages()
        {
            EPubBookObj book = Load(MakeBook());
            EPubChapterObj chapter = book.ReadChapterByIndex(1);
            int pages = chapter.GetAmountPage();
            try
            {
                // The chapter object taken before the reflow must report more pages afterwards, so
                // the same instance is laid out again.
                book.ChangeFontSize(20);
                Assert.True(chapter.GetAmountPage() > pages);
                Assert.Equal(46, chapter.GetGameObjectByPage(0).GetComponentsInChildren<Text>().First(t => t.text.StartsWith("Paragraph")).fontSize);
            }
            finally
            {
                // This runs even when an assertion above throws, so the font size is always set
                // back to 0.
                book.ChangeFontSize(0);
            }
        }

        [Fact]
        public void PageImageLoadsFromTheBookRelativeToItsChapter()
        {
            var png = new MemoryStream();
            png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 0, 0, 0, 13, 0x49, 0x48, 0x44, 0x52, 0, 0, 0, 40, 0, 0, 0, 20, 8, 6, 0, 0, 0, 0, 0, 0, 0 }, 0, 33);
            // The img src "../Images/a.png" is relative to OPS/Text, so it must resolve to
            // OPS/Images/a.png; the bytes go in as an ISO-8859-1 string so that MakeBook writes
            // them back unchanged.
            string path = MakeBook(new Dictionary<string, string>
            {
                { "OPS/Text/c3.xhtml", "<html><body><h1>Three</h1><div><img src=\"../Images/a.png\"/></div></body></html>" },
                { "OPS/Images/a.png", Encoding.GetEncoding("ISO-8859-1").GetString(png.ToArray()) },
            });
            EPubChapterObj chapter = Load(path).ReadChapterByIndex(2);
            Image image = chapter.GetGameObjectByPage(0).GetComponentInChildren<Element_Img>().GetComponent<Image>();
            Assert.NotNull(image.sprite);
            Assert.Equal(new Vector2(40, 20), image.rectTransform.sizeDelta);
        }

        [Fact]
        public void PageAudioVideoAndModelAreBuiltWithTheirPlayersAndView()
        {
            // As the reader runs: the container built from the parts (the players and their controls) and the resource factory ready.
            PlayerLoopRunner.ClearScene();
            var parts = new[] { typeof(AudioPlayerControl.AudioPlayerControl), typeof(VideoPlayerControl.VideoPlayerControl), typeof(ImageControl.ImageControl),
                typeof(PlayProgressControl.PlayProgressControl), typeof(VolumeControl.VolumeControl), typeof(UnityButton.UnityButton), typeof(UnityImage.UnityImage), typeof(UnityText.UnityText) };
            Autofac.DependencyInjection.Build(null);
            // The cache folder sits inside mDir, so Dispose removes whatever the resource factory
            // writes there.
            GarreLor.ResFactory.Instance.Init("localhost:1/cs", "http://localhost:1/res", Path.Combine(mDir, "cache"), false, "tests");
            string path = MakeBook(new Dictionary<string, string>
            {
                { "OPS/Text/c3.xhtml", "<html><body><h1>Three</h1><audio src=\"../Audio/drip036.wav\"></audio>" +
                    "<model type=\"model\" src=\"../Models/m.prefab\"></model><video src=\"../Video/boil.mp4\"></video></body></html>" },
                { "OPS/Audio/drip036.wav", "RIFF drip" },
                { "OPS/Video/boil.mp4", "MP4" },
            });
            EPubChapterObj chapter = Load(path).ReadChapterByIndex(2);
            var elements = Enumerable.Range(0, chapter.GetAmountPage()).SelectMany(p => chapter.GetGameObjectByPage(p).GetComponentsInChildren<ElementBase>()).ToList();
            // In this chapter, ordering by strAnchor gives document order: h1 text, audio, model,
            // video.
            Assert.Equal(new[] { "Element_Text", "Element_Audio", "Element_3DModel", "Element_Video" },
                elements.OrderBy(e => e.strAnchor).Select(e => e.GetType().Name));
            string sound = elements.OfType<Element_Audio>().Single().GetComponentInChildren<global::MeldeLor.UI.AudioPlayer>().FilePath;
            // The audio player's FilePath must name a file on disk holding the entry's exact
            // content, taken out of the archive.
            Assert.Equal("RIFF drip", File.ReadAllText(sound));
            // The model is shown through a RawImage whose texture must be a RenderTexture.
            Assert.IsType<RenderTexture>(elements.OfType<Element_3DModel>().Single().GetComponentInChildren<RawImage>().texture);
            Assert.NotNull(elements.OfType<EpubFactory.Scripts.ElementObject.Element_Video>().Single().GetComponentInChildren<global::MeldeLor.UI.VideoPlayer>());
        }

        [Fact]
        public void PageAudiosOfOneFileNameInTwoFoldersPlayTheirOwnFiles()
        {
            PlayerLoopRunner.ClearScene();
            var parts = new[] { typeof(AudioPlayerControl.AudioPlayerControl), typeof(PlayProgressControl.PlayProgressControl), typeof(VolumeControl.VolumeControl),
                typeof(UnityButton.UnityButton), typeof(UnityImage.UnityImage), typeof(UnityText.UnityText) };
            Autofac.DependencyInjection.Build(null);
            GarreLor.ResFactory.Instance.Init("localhost:1/cs", "http://localhost:1/res", Path.Combine(mDir, "cache"), false, "tests");
            // Both folders get the same random file name, so only the folder tells the two files
            // apart, and no earlier test can have left a file with this name behind.
            string name = Guid.NewGuid().ToString("N") + ".wav";
            string path = MakeBook(new Dictionary<string, string>
            {
                { "OPS/Text/c3.xhtml", "<html><body><audio src=\"../A/" + name + "\"></audio><audio src=\"../B/" + name + "\"></audio></body></html>" },
                { "OPS/A/" + name, "RIFF a" },
                { "OPS/B/" + name, "RIFF b" },
            });
            EPubChapterObj chapter = Load(path).ReadChapterByIndex(2);
            var sounds = Enumerable.Range(0, chapter.GetAmountPage()).SelectMany(p => chapter.GetGameObjectByPage(p).GetComponentsInChildren<Element_Audio>())
                .OrderBy(e => e.strAnchor).Select(e => File.ReadAllText(e.GetComponentInChildren<global::MeldeLor.UI.AudioPlayer>().FilePath));
            // Sorted by anchor, the first audio element is the one from folder A, so each player
            // must have read its own file.
            Assert.Equal(new[] { "RIFF a", "RIFF b" }, sounds);
        }

        [Fact]
        public void BookWithoutPackageDocumentIsNotOpened()
        {
            // With container.xml removed the package cannot be found, so nothing is returned; a
            // path that does not exist also gives null.
            Assert.Null(EpubParser.EpubParserMgr.GetInstance().ReadEPubByPath(MakeBook(new Dictionary<string, string> { { "META-INF/container.xml", null } })));
            Assert.Null(EpubParser.EpubParserMgr.GetInstance().ReadEPubByPath(Path.Combine(mDir, "missing.epub")));
            // Starting at null rather than false means that Assert.False, which fails on null,
            // also catches a callback that was never called.
            bool? loaded = null;
            // A null progress callback is passed here, so the failing path must run without one.
            new EpubFactory.EpubFactory().Load(Path.Combine(mDir, "missing.epub"), (ok, go) => loaded = ok, null);
            Assert.False(loaded);
        }

        [Fact]
        public void BookFilesAreFoundRelativeToThePackageForTheResourceBuilders()
        {
            string path = MakeBook(new Dictionary<string, string> { { "OPS/Images/a.png", "PNG" } });
            Load(path);
            var parser = EpubParser.EpubParserMgr.GetInstance().GetCurrentParser();
            // The key "Images/a.png" is relative to the package folder OPS, and the content comes
            // back as the raw bytes of "PNG".
            Assert.Equal("PNG", Encoding.ASCII.GetString((byte[])parser.GetContentByKey("Images/a.png")));
            Assert.Null(parser.GetContentByKey("Images/b.png"));
        }
    }
}
