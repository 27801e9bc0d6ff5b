/*
 * Drives the reader's reading tools through their dialogs and classes. It covers the settings
 * dialog's search-source, update-check and language choices and how they are saved, the
 * encyclopedia lookup of a selected text through a local server used as proxy, the source chosen
 * from the system language, the reading glass slider, and the page zoom's pivot and limits.
 * ReadingToolsTests keeps the setting file's text, the static search type and the working
 * directory, then points the working directory at a temporary program folder; Dispose puts each of
 * these back. ReadingWindowToolsTests opens a real book through the shared Reader helper and
 * clicks the window's toolbar by path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using annotation;
using AnnotationService.AnnotationService;
using CEF;
using EBookPlugin;
using EBookPlugin.Scripts;
using EBookPlugin.Scripts.EBookUI;
using EBookPlugin.Scripts.Language;
using EBookPlugin.Scripts.ReadingGlass;
using EBookWindow;
using Localization.Loc;
using NDPluginsKit.UISystem;
using PediaSearch;
using PediaSearch.PediaSearch;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests.EBookReadingToolsTests
{
    /// <summary>
    /// 031's reading tools (job 3): the settings (search source, language, update check), the encyclopedia search of
    /// a selected text, the zoom and the reading glass, as the reader starts and calls them.
    /// </summary>
    public class ReadingToolsTests : IDisposable
    {
        /// <summary>
        /// This file is rewritten both by WriteSetting and by the reader's own saving; the
        /// constructor keeps its text in _setting and Dispose writes it back.
        /// </summary>
        private readonly string _settingFile = Application.streamingAssetsPath + "/EBook/Setting.json";
        private readonly string _setting;
        private readonly string _cwd = Environment.CurrentDirectory;
        /// <summary>
        /// A fresh folder for each test instance; the N format gives 32 hex digits with no hyphens,
        /// so the name is a single path segment.
        /// </summary>
        private readonly string _program = Path.Combine(Path.GetTempPath(), "ebook-tools-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// The static search type as it was at construction, restored by Dispose because the tests
        /// set it directly.
        /// </summary>
        private readonly SearchType _type = PediaSearchManager.SearchType;

        public ReadingToolsTests()
        {
            PlayerLoopRunner.ClearScene();
            Context.ApplicationContext.Instance.SetBundle(new Context.Bundle());
            global::utils.EBookUtils.isMobile = false;
            FrameworkUIManager.GetInstance().SetUIFolder("");
            LocalizationManager.SetLanguageByCode("zh-CN");
            _setting = File.ReadAllText(_settingFile);
            // The program's folder with the auto-patcher's language file (UpdaterLanguageListener reads it there).
            Directory.CreateDirectory(Path.Combine(_program, "AutoPatch"));
            // Set only after the AutoPatch folder exists; Dispose restores the old directory
            // before it deletes this folder.
            Environment.CurrentDirectory = _program;
        }

        public void Dispose()
        {
            FrameworkUIManager.GetInstance().CloseAllWnd();
            PlayerLoopRunner.ClearScene();
            File.WriteAllText(_settingFile, _setting);
            // Init after the write-back makes the setting singleton match the restored file for
            // later tests.
            EBookSetting.GetInstance().Init();
            PediaSearchManager.SearchType = _type;
            LocalizationManager.SetLanguageByCode("zh-CN");
            Environment.CurrentDirectory = _cwd;
            Directory.Delete(_program, true);
        }

        private void WriteSetting(string searchType)
        {
            // The value is inserted as it is, so it must not contain a quote; an empty string
            // gives "searchType":"", which is the case the empty-setting test uses. The update
            // check starts true so the settings test can see it turned off.
            File.WriteAllText(_settingFile, "{\"searchType\":\"" + searchType + "\",\"isNeedCheckResInfo\":true,\"pingAddress\":\"127.0.0.1\"}");
        }

        private string LanguageFile
        {
            get { return Path.Combine(_program, "AutoPatch", "LanguageConfig.json"); }
        }

        private static void Click(Component dlg, string name)
        {
            // FrameworkUIBind looks up the named object under the dialog's transform, and the
            // click goes through the simulated event system.
            EventSystem.SimulateClick(new FrameworkUIBind(dlg.transform).GetGameObject(name));
        }

        [Fact]
        public void TheSettingsSwitchTheSearchSourceAndTheLanguageAndKeepThem()
        {
            WriteSetting("Baidu");
            // ChineseTraditional in the program folder's language file is what makes the reader
            // start in zh-HK below.
            File.WriteAllText(LanguageFile, "{\"settingConfig\":{\"languageType\":\"ChineseTraditional\"}}");
            // The dropdown and toggle clicks need a current EventSystem; one is made only when
            // none exists, so an existing one is not duplicated.
            if (EventSystem.current == null) new GameObject("EventSystem", typeof(EventSystem));
            new EBookWindowModule().Initialize(null);
            PlayerLoopRunner.RunFrames(2);
            // the language saved by the program's folder is the reader's at start, its texts from its table
            Assert.Equal("zh-HK", LocalizationManager.GetLanguageCode());
            Assert.Equal("加載失敗", EBookLanguageManager.GetInstance().Get("BookPanel_LoadFail"));

            // the toolbar's Set toggle opens the settings (DlgWindowMgr.OnClickSettings)
            var dlg = (DlgSetting)FrameworkUIManager.GetInstance().OpenWnd<DlgSetting>();
            Assert.NotNull(dlg);
            var bind = new FrameworkUIBind(dlg.transform);
            var dropdown = bind.GetComponent<Dropdown>("LanguageChooseDropDown");
            // Index 1 is the traditional Chinese entry read at start; index 2 is English, as the
            // list item's name shows below.
            Assert.Equal(1, dropdown.value);
            Assert.True(bind.GetComponent<Toggle>("BaiduToggle").isOn);
            Assert.Equal(SearchType.Baidu, PediaSearchManager.SearchType);

            // SearchToggle shows the search page and hides the language page; WikiToggle then sets
            // the static search type and turns BaiduToggle off.
            Click(dlg, "SearchToggle");
            Assert.True(bind.GetGameObject("SearchSetting").activeSelf);
            Assert.False(bind.GetGameObject("LanguageSetting").activeSelf);
            Click(dlg, "WikiToggle");
            Assert.Equal(SearchType.Wiki, PediaSearchManager.SearchType);
            Assert.False(bind.GetComponent<Toggle>("BaiduToggle").isOn);
            // The file was written with the update check on, and after these two clicks
            // IsNeedCheckResInfo reads false.
            Click(dlg, "UpdateToggle");
            Click(dlg, "OpenToggle");
            Assert.False(EBookSetting.GetInstance().IsNeedCheckResInfo);

            // English from the dropdown's list: the texts follow, the choice is written to the program's folder
            Click(dlg, "LanguageSetToggle");
            Click(dlg, "LanguageChooseDropDown");
            // Unity's Dropdown builds this list, with items named "Item index: text", only while
            // it is open, which is why the dropdown is clicked first.
            EventSystem.SimulateClick(dropdown.transform.Find("Dropdown List/Viewport/Content/Item 2: English").gameObject);
            Assert.Equal("en-US", LocalizationManager.GetLanguageCode());
            Assert.Equal("Loading failed", EBookLanguageManager.GetInstance().Get("BookPanel_LoadFail"));
            // The language choice goes to the program folder's file, not to the reader's setting
            // file.
            Assert.Contains("\"languageType\":\"English\"", File.ReadAllText(LanguageFile));

            // closing saves the reader's settings; the next start reads them back
            Click(dlg, "CloseBtn");
            // One frame lets the close finish; the setting file then holds Wiki and the update
            // check off.
            PlayerLoopRunner.RunFrames(1);
            Assert.Null(FrameworkUIManager.GetInstance().GetPDType<DlgSetting>());
            string saved = File.ReadAllText(_settingFile);
            Assert.Contains("\"searchType\":\"Wiki\"", saved);
            Assert.Contains("\"isNeedCheckResInfo\":false", saved);
            // The search type is cleared and the file is re-read, so a Wiki result at the end can
            // only come from the saved setting through SetSearchType.
            PediaSearchManager.SearchType = SearchType.None;
            EBookSetting.GetInstance().Init();
            DlgWindowMgr.GetInstance().SetSearchType();
            Assert.Equal(SearchType.Wiki, PediaSearchManager.SearchType);
        }

        [Fact]
        public void ASelectedTextIsLookedUpInTheEncyclopediaTheSettingNames()
        {
            using (var server = new LocalServerProcess())
            {
                foreach (var page in new[] { "baike.baidu.com/item/Water", "en.wikipedia.org/wiki/Water" })
                {
                    // Pages are written under the server's web folder by host and path, and each
                    // page's title is its own path, so the loaded title tells which source was
                    // asked.
                    string file = Path.Combine(server.Data, "web", page);
                    Directory.CreateDirectory(Path.GetDirectoryName(file));
                    File.WriteAllText(file, "<html><head><title>" + page + "</title></head></html>");
                }
                // the host's part: the browser kit started through the proxy the setting names
                string kit = Path.Combine(server.Data, "CefWebKit") + "/";
                // The kit folder and its CoursePlayer subfolder are created empty under the
                // server's data, and Init is then called with the two paths.
                Directory.CreateDirectory(kit + "CoursePlayer");
                File.WriteAllText(_settingFile, "{\"searchType\":\"Wiki\",\"proxyServer\":\"" + server.Url + "\"}");
                EBookSetting.GetInstance().Init();
                // EBookSetting.Init turns the setting's proxyServer into the browser kit's command
                // line, so the page requests go to the local server.
                Assert.Equal("--proxy-server=" + server.Url, WebPluginMgr.InitializeCommandline);
                WelneVia.applicationIsQuitting = false;
                Assert.True(WebPluginMgr.Init(new IntPtr(1), kit, kit + "CoursePlayer"));
                try
                {
                    new GameObject("EBookMain").AddComponent<EBookMain>();
                    // The type is set to None here, so the Wiki asserted after the lookup comes
                    // from the setting read by Init.
                    PediaSearchManager.SearchType = SearchType.None;
                    var loaded = new List<string>();

                    // the selection menu's Search (010's clickSearch): symbols dropped, the source taken from the setting
                    DlgWindowMgr.GetInstance().OpenBaiduSearch("Wa-ter!");
                    var dlg = FrameworkUIManager.GetInstance().GetPDType<DlgPediaSearchReuslt>();
                    Assert.NotNull(dlg);
                    // The handler is added after the dialog opens and keeps the data of each
                    // url-loaded response; the wait below needs exactly one.
                    dlg.cbUrlResponse += r => { if (r.action == ResponseAct.UrlLoaded) loaded.Add((string)r.data); };
                    Assert.Equal(SearchType.Wiki, PediaSearchManager.SearchType);
                    Assert.True(ObservableWait.Frames(() => loaded.Count == 1), "page not loaded");
                    Assert.Contains("\"title\":\"en.wikipedia.org/wiki/Water\"", loaded[0]);
                }
                finally
                {
                    // Windows close and a frame runs before the browser kit is shut down, then two
                    // more frames let its teardown run.
                    FrameworkUIManager.GetInstance().CloseAllWnd();
                    PlayerLoopRunner.RunFrames(1);
                    WebPluginMgr.UnInit();
                    PlayerLoopRunner.RunFrames(2);
                }
            }
        }

        [Fact]
        public void AnEmptySearchSettingTakesTheSourceOfTheSystemLanguageAndKeepsIt()
        {
            // the stand-in's system language is simplified Chinese: Baidu
            WriteSetting("");
            // Init reads the empty search type. The static type is then set to Wiki, so a Baidu
            // result shows that SetSearchType chose anew from the system language.
            EBookSetting.GetInstance().Init();
            PediaSearchManager.SearchType = SearchType.Wiki;
            DlgWindowMgr.GetInstance().SetSearchType();
            Assert.Equal(SearchType.Baidu, PediaSearchManager.SearchType);
            // The chosen source is also stored back in the setting, so later reads give Baidu
            // without consulting the language again.
            Assert.Equal("Baidu", EBookSetting.GetInstance().SearchType);
        }

        [Fact]
        public void TheReadingGlassMagnifiesByItsSliderAndItsBoxMarksTheShownPart()
        {
            // the toolbar's reading glass toggle (DlgWindowMgr.OnClickMagnifyingGlass); the dialog's class is internal to 031
            Type type = Type.GetType("EBookWindow.Scripts.ReadingGlass.DlgReadingGlassWindow, 031_EBookPlugin");
            var dlg = FrameworkUIManager.GetInstance().OpenWnd(type);
            Assert.NotNull(dlg);
            var bind = new FrameworkUIBind(dlg.transform);
            var picture = bind.GetComponent<RectTransform>("BookPic");
            var slider = bind.GetComponent<Slider>("AreaControll");
            Assert.Equal(5f, slider.maxValue);

            // Setting the slider value runs its change handler at once. A value of 2.5 scales the
            // picture to 2.5, shrinks the AreaSelect box to 1/2.5 = 0.4 and shows 2.5 × 100 as
            // 250%.
            slider.value = 2.5f;
            Assert.Equal(2.5f, picture.localScale.x, 3);
            Assert.Equal(0.4f, bind.GetComponent<RectTransform>("AreaSelect").localScale.x, 3);
            Assert.Equal("250%", bind.GetComponent<Text>("RateText").text);

            // Closing removes the dialog from the manager's list and puts the picture's scale back
            // to 1.
            EventSystem.SimulateClick(bind.GetGameObject("CloseMinimap"));
            Assert.DoesNotContain(FrameworkUIManager.GetInstance().ListVLBaseDlg, d => d.GetType() == type);
            Assert.Equal(1f, picture.localScale.x, 3);
        }

        [Fact]
        public void TheZoomScalesThePageAboutThePointerWithinOneToFive()
        {
            // A canvas holds a page and a background of the same 1000 by 500 size, and BookZoom
            // scales the page's RectTransform with the background given alongside.
            var canvas = new GameObject("BookCanvas", typeof(RectTransform), typeof(Canvas));
            var page = new GameObject("Page", typeof(RectTransform));
            page.transform.SetParent(canvas.transform, false);
            var bg = new GameObject("Bg", typeof(RectTransform));
            bg.transform.SetParent(canvas.transform, false);
            var rect = (RectTransform)page.transform;
            rect.sizeDelta = new Vector2(1000, 500);
            ((RectTransform)bg.transform).sizeDelta = new Vector2(1000, 500);
            var zoom = new BookZoom { GoRectTransform = rect, BgRectTransform = (RectTransform)bg.transform };
            // Each counter records how often its event fires: the upper limit, the lower limit and
            // a reset.
            int max = 0, min = 0, reset = 0;
            zoom.OnZoomOutMax += () => max++;
            zoom.OnZoomInMin += () => min++;
            zoom.OnZoomReset += () => reset++;

            // the point under the pointer stays put: here the page's left edge middle
            Input.SimulateMousePosition(new Vector3(Screen.width / 2f - 500, Screen.height / 2f, 0));
            zoom.UpdateZoomPivot(false);
            // ZoomOut(1) takes the scale from 1 to 2. For the left edge, 500 left of centre, to
            // stay put, the centre moves right by 500 × (2 − 1) = 500.
            Assert.True(zoom.ZoomOut(1f));
            Assert.Equal(2f, rect.localScale.x, 3);
            Assert.Equal(500f, rect.anchoredPosition.x, 1);
            // ZoomOut(5) would reach 7, so the scale stops at 5, the call returns false and
            // OnZoomOutMax fires once.
            Assert.False(zoom.ZoomOut(5f));
            Assert.Equal(5f, rect.localScale.x, 3);
            Assert.Equal(1, max);
            // Even a zero step lowers the scale, here from 5 to 4.9.
            Assert.True(zoom.ZoomIn(0));
            Assert.Equal(4.9f, rect.localScale.x, 3);
            // A step of 10 would go below 1, so the scale stops at 1, false is returned and
            // OnZoomInMin fires once.
            Assert.False(zoom.ZoomIn(10f));
            Assert.Equal(1f, rect.localScale.x, 3);
            Assert.Equal(1, min);
            zoom.Reset();
            Assert.Equal(1, reset);
        }
    }

    /// <summary>The reading window's tools on an open book (031's DlgEBookWindow -> DlgWindowMgr), opened as 031's page tests do.</summary>
    public class ReadingWindowToolsTests : IDisposable
    {
        private readonly string _settingFile = Application.streamingAssetsPath + "/EBook/Setting.json";
        private readonly string _setting;
        /// <summary>
        /// The constructor makes the Reader only after keeping the setting file's text, and Dispose
        /// disposes the Reader before writing that text back.
        /// </summary>
        private readonly Tests.EBookOpenTests.Reader _reader;

        public ReadingWindowToolsTests()
        {
            _setting = File.ReadAllText(_settingFile);
            _reader = new Tests.EBookOpenTests.Reader();
        }

        public void Dispose()
        {
            _reader.Dispose();
            File.WriteAllText(_settingFile, _setting);
            EBookSetting.GetInstance().Init();
        }

        private bool Open(string typeName)
        {
            // Dialogs are matched by simple type name, since the reading glass dialog's class is
            // internal and cannot be named here.
            return FrameworkUIManager.GetInstance().ListVLBaseDlg.Exists(d => d.GetType().Name == typeName);
        }

        [Fact]
        public void TheToolbarZoomsTheBookAndOpensTheSettingsReadingGlassAndEncyclopedia()
        {
            _reader.Open(_reader.Pictures(3));
            const string tools = "DlgEBookWindow/TopMenuRightPart/";
            RectTransform book = EBookPlugin.Scripts.BookController.EBookController.GetInstance().GetBookGameObject().GetComponent<RectTransform>();
            Assert.Equal(1f, book.localScale.x, 3);

            // Each ZoomOut click adds 0.1 to the book's scale, from 1 to 1.1 to 1.2, and one
            // ZoomIn goes back to 1.1.
            _reader.Click(tools + "ReadingGlassGroup/ZoomOut");
            _reader.Click(tools + "ReadingGlassGroup/ZoomOut");
            Assert.Equal(1.2f, book.localScale.x, 3);
            _reader.Click(tools + "ReadingGlassGroup/ZoomIn");
            Assert.Equal(1.1f, book.localScale.x, 3);

            // Each toolbar entry acts as a toggle: the first click opens its dialog and the second
            // closes it.
            _reader.Click(tools + "Set");
            Assert.True(Open("DlgSetting"));
            _reader.Click(tools + "Set");
            Assert.False(Open("DlgSetting"));

            _reader.Click(tools + "ReadingGlassGroup/ReadingGlass");
            Assert.True(Open("DlgReadingGlassWindow"));
            _reader.Click(tools + "ReadingGlassGroup/ReadingGlass");
            Assert.False(Open("DlgReadingGlassWindow"));

            _reader.Click(tools + "Search");
            Assert.True(Open("DlgPediaSearchReuslt"));
            _reader.Click(tools + "Search");
            Assert.False(Open("DlgPediaSearchReuslt"));
        }

        /// <summary>The page's SurfacePaint.png, which 010's PaintMgr keeps under the book's path.</summary>
        private static Texture2D Saved(string book)
        {
            // The 2×2 size is only a start, because LoadImage resizes the texture to the PNG it
            // reads.
            var texture = new Texture2D(2, 2);
            // Single throws unless exactly one SurfacePaint.png lies under a path containing the
            // book's; the paint test's cleanup keeps this true across runs.
            texture.LoadImage(File.ReadAllBytes(Directory.GetFiles(Application.streamingAssetsPath + "/ThirdPlugins/VLPaint", "SurfacePaint.png",
                SearchOption.AllDirectories).Single(f => f.Contains(book))));
            return texture;
        }

        /// <summary>
        /// A mouse stroke across the spread with the left button held, one frame a point (as 096's tests drag), left of the
        /// login that stays open in the middle of the screen (no one has signed in).
        /// </summary>
        private static void Stroke()
        {
            // x runs 200, 220 … 860, giving 34 points at y 540 with the button held, each in its
            // own frame so the painter sees a drag.
            for (int x = 200; x <= 860; x += 20)
            {
                Input.SimulateMousePosition(new Vector2(x, 540));
                Input.SimulateKey(KeyCode.Mouse0, true);
                PlayerLoopRunner.RunFrame();
            }
            // Releasing the button and running two frames ends the stroke before the toolbar is
            // clicked again.
            Input.SimulateKey(KeyCode.Mouse0, false);
            PlayerLoopRunner.RunFrames(2);
        }

        // Job 3 (paint): the toolbar's Draw opens 096's painter under the reading window (010's PaintMgr), whose stroke paints the
        // page where no dialog's graphic is over it (the middle of the spread too); Draw
        // again saves the page's picture. The Eraser's strokes clear it.
        [Fact]
        public void DrawPaintsAStrokeOnTheOpenBookAndTheEraserClearsIt()
        {
            string book = _reader.Pdf(2);
            _reader.Open(book);
            const string tools = "DlgEBookWindow/TopMenuRightPart/";
            try
            {
                // Draw's first click opens the painter, and its second, after the stroke, saves
                // the page's picture that Saved reads.
                _reader.Click(tools + "Draw");
                Stroke();
                _reader.Click(tools + "Draw");
                // Pixels at x 300 and 800 lie inside the stroke's 200 to 860 range, on both halves
                // of the spread.
                Assert.Equal((Color32)Color.red, (Color32)Saved(book).GetPixel(300, 540));
                Assert.Equal((Color32)Color.red, (Color32)Saved(book).GetPixel(800, 540));

                _reader.Click(tools + "Eraser");
                Stroke();
                _reader.Click(tools + "Eraser");
                // After erasing along the same path, no pixel of the saved picture is left with
                // any alpha.
                Assert.DoesNotContain(Saved(book).GetPixels32(), c => c.a > 0);
            }
            finally
            {
                // Saved pages sit under the user id followed by the book's folder. Deleting that
                // folder even after a failed assertion keeps Saved's single match for later runs.
                string pages = Application.streamingAssetsPath + "/ThirdPlugins/VLPaint/" + AnnoService<EAnnotationData>.GetUserId() + Path.GetDirectoryName(book);
                if (Directory.Exists(pages)) Directory.Delete(pages, true);
            }
        }
    }
}
