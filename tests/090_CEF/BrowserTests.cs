/*
 * Tests the CEF browser component PelmeTia with pages served by the local server. The constructor
 * writes two small pages and makes sure an EventSystem exists. It then creates the kit folders and
 * initialises WebPluginMgr with a proxy command line. Each browser reports through OnUrlResponse
 * and OnReceiveCopyData into shared lists, and WaitLoaded picks one browser's UrlLoaded answers by
 * its GameObject. Dispose destroys the browsers, lets a frame pass, shuts the kit down and runs
 * two more frames before stopping the server.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CEF;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.BrowserTests
{
    /// <summary>
    /// 090's browser as its hosts use it: the kit started with WebPluginMgr.Init (its native kit is stubs/CefKit), a
    /// PelmeTia on a RawImage opening pages of the local server's web service (pages of other sites through the kit's
    /// --proxy-server).
    /// </summary>
    public class BrowserTests : IDisposable
    {
        private readonly LocalServerProcess _server = new LocalServerProcess();
        /// <summary>
        /// Responses from every browser in a test land here; tests tell them apart by action and
        /// GameObject.
        /// </summary>
        private readonly List<UrlResponse> _responses = new List<UrlResponse>();
        /// <summary>
        /// Copy-data messages as message number and JSON text, in arrival order.
        /// </summary>
        private readonly List<KeyValuePair<int, string>> _copyData = new List<KeyValuePair<int, string>>();
        private readonly List<GameObject> _browsers = new List<GameObject>();
        private readonly string _kit;

        public BrowserTests()
        {
            // The text check below expects the script's content to be gone and the sub tag's digit
            // kept inline, giving "It is H2O.".
            Page("site.test/water.html", "<html><head><title>Water</title></head><body><h1>Water</h1><p>It is H<sub>2</sub>O.</p><script>x=1;</script></body></html>");
            Page("site.test/fire.html", "<html><head><title>Fire</title></head><body>Fire burns.</body></html>");
            if (UnityEngine.EventSystems.EventSystem.current == null) new GameObject("EventSystem", typeof(UnityEngine.EventSystems.EventSystem));
            // Ends with a slash because CoursePlayer and the kit path are joined by plain
            // concatenation.
            _kit = Path.Combine(_server.Data, "CefWebKit") + "/";
            Directory.CreateDirectory(_kit + "CoursePlayer");
            // A fresh start of the program: an earlier test's scene clear destroyed the kit's singleton, which marks it quitting.
            WelneVia.applicationIsQuitting = false;
            // Set before Init so the proxy is part of the kit's command line.
            WebPluginMgr.InitializeCommandline = "--proxy-server=" + _server.Url;
            // Every test starts with the kit running; the constructor fails if Init does.
            Assert.True(WebPluginMgr.Init(new IntPtr(1), _kit, _kit + "CoursePlayer"));
        }

        public void Dispose()
        {
            foreach (var go in _browsers) UnityEngine.Object.Destroy(go);
            // Unity's Destroy completes at the end of a frame, so one frame runs before the kit is
            // shut down under the browsers.
            PlayerLoopRunner.RunFrames(1);
            WebPluginMgr.UnInit();
            PlayerLoopRunner.RunFrames(2);
            _server.Dispose();
        }

        private void Page(string path, string html)
        {
            string file = Path.Combine(_server.Data, "web", path);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, html);
        }

        private PelmeTia Browser(string name = "Browser")
        {
            // The RawImage is where each test reads the rendered texture from. The object is kept
            // for Dispose to destroy.
            var go = new GameObject(name, typeof(RectTransform), typeof(RawImage));
            _browsers.Add(go);
            var browser = go.AddComponent<PelmeTia>();
            browser.OnUrlResponse.AddListener(r => _responses.Add(r));
            browser.OnReceiveCopyData.AddListener((message, json) => _copyData.Add(new KeyValuePair<int, string>(message, json)));
            return browser;
        }

        private UrlResponse WaitLoaded(PelmeTia browser, int count = 1)
        {
            // Filters afresh on every call, so the list grows as answers arrive. count is
            // one-based: WaitLoaded(browser, 2) returns the second load.
            Func<List<UrlResponse>> loaded = () => _responses.FindAll(r => r.action == ResponseAct.UrlLoaded && r.gameObject == browser.gameObject);
            Assert.True(ObservableWait.Frames(() => loaded().Count >= count), "page not loaded");
            return loaded()[count - 1];
        }

        [Fact]
        public void TheEngineStopsAndStartsAgainInTheBackground()
        {
            // Stops the kit the constructor started. Dispose's UnInit later applies to the kit
            // this test starts again.
            WebPluginMgr.UnInit();
            Assert.False(WebPluginMgr.IsInitialize);
            // With the kit down, OpenUrl must refuse and return false.
            Assert.False(Browser().OpenUrl(_server.Url + "web/site.test/water.html", 320, 200));

            bool ready = false;
            // The startup event is static, so the handler is removed in finally even when an
            // assert fails.
            CEF.OnProcessStartupDelegate onReady = () => ready = true;
            WelneVia.OnProcessStartupReadyFunc += onReady;
            try
            {
                Assert.True(WebPluginMgr.Init(new IntPtr(1), _kit, _kit + "CoursePlayer"));
                Assert.True(ObservableWait.Frames(() => ready));
                Assert.False(WelneVia.IsError);
            }
            finally { WelneVia.OnProcessStartupReadyFunc -= onReady; }
        }

        [Fact]
        public void APageOpensWithItsTitleAndSizeAndRendersAtTheViewSize()
        {
            var browser = Browser();
            Assert.True(browser.OpenUrl("https://site.test/water.html", 320, 200));
            var loaded = WaitLoaded(browser);
            Assert.True(loaded.result);
            Assert.Contains("\"title\":\"Water\"", (string)loaded.data);
            // The reported size must equal the byte length of the file on disk, so the page
            // arrived whole.
            Assert.Contains("\"size\":" + File.ReadAllBytes(Path.Combine(_server.Data, "web/site.test/water.html")).Length, (string)loaded.data);
            // The texture comes later than the load answer, so it is waited for on its own.
            Assert.True(ObservableWait.Frames(() => browser.GetComponent<RawImage>().texture != null));
            Assert.Equal(320, browser.GetComponent<RawImage>().texture.width);
            Assert.Equal(200, browser.GetComponent<RawImage>().texture.height);
            Assert.True(ObservableWait.Frames(() => browser.IsLoaded));

            // Halving the render size must bring a texture 160 pixels wide.
            browser.ChangeRenderSize(160, 100);
            Assert.True(ObservableWait.Frames(() => browser.GetComponent<RawImage>().texture.width == 160));
        }

        [Fact]
        public void APageThatIsNotThereFailsToLoad()
        {
            var browser = Browser();
            // The server's own URL is used, without the proxy. The missing file still yields a
            // UrlLoaded answer, with result false and status 404.
            browser.OpenUrl(_server.Url + "web/site.test/none.html", 320, 200);
            var loaded = WaitLoaded(browser);
            Assert.False(loaded.result);
            Assert.Contains("\"status\":404", (string)loaded.data);
        }

        [Fact]
        public void BackAndForwardFollowTheHistoryAndTheLoadingStateSaysSo()
        {
            var browser = Browser();
            browser.OpenUrl("https://site.test/water.html", 320, 200);
            WaitLoaded(browser);
            // Right after the first page there is no history, so GoBack returns false.
            Assert.False(browser.GoBack());
            browser.OpenUrl("https://site.test/fire.html", 320, 200);
            Assert.Contains("Fire", (string)WaitLoaded(browser, 2).data);
            // The latest loading-state update after the second page must allow going back.
            var state = (RespLoadingState)_responses.FindLast(r => r.action == ResponseAct.UpdateLoadingState).data;
            Assert.True(state.canGoBack);

            Assert.True(browser.GoBack());
            // Going back counts as a third load and going forward as a fourth, which is why the
            // counts passed to WaitLoaded keep rising.
            Assert.Contains("\"title\":\"Water\"", (string)WaitLoaded(browser, 3).data);
            Assert.False(browser.GoBack());
            Assert.True(browser.GoForward());
            Assert.Contains("\"title\":\"Fire\"", (string)WaitLoaded(browser, 4).data);
            Assert.False(browser.GoForward());
        }

        [Fact]
        public void EachBrowserTakesOnlyItsOwnPagesAnswers()
        {
            var first = Browser("First");
            var second = Browser("Second");
            first.OpenUrl("https://site.test/water.html", 320, 200);
            second.OpenUrl("https://site.test/fire.html", 320, 200);
            Assert.Contains("Water", (string)WaitLoaded(first).data);
            Assert.Contains("Fire", (string)WaitLoaded(second).data);
            // Five extra frames give a stray second load notice time to show up before the count.
            PlayerLoopRunner.RunFrames(5);
            Assert.Single(_responses.FindAll(r => r.action == ResponseAct.UrlLoaded && r.gameObject == first.gameObject));
            Assert.NotEqual(first.viewID, second.viewID);
        }

        [Fact]
        public void TheSourceAndTextOfThePageComeBackAsCopyData()
        {
            var browser = Browser();
            browser.OpenUrl("https://site.test/water.html", 320, 200);
            WaitLoaded(browser);
            // Both requests go out together. Only message 50004 is waited for, so 50003 must
            // arrive no later than it.
            browser.GetSource();
            browser.GetText();
            Assert.True(ObservableWait.Frames(() => _copyData.Exists(d => d.Key == 50004)));
            Assert.Contains("<h1>Water</h1>", _copyData.Find(d => d.Key == 50003).Value);
            Assert.Contains("\"eventData\":\"Water It is H2O.\"", _copyData.Find(d => d.Key == 50004).Value);
        }

        [Fact]
        public void AWordCardCountsAsLoadedOnlyThroughItsOwnNotice()
        {
            var browser = Browser();
            // A word card opens with two URLs, and its load answer holds only the view id as JSON.
            Assert.True(browser.OpenWordCard("https://site.test/water.html", "https://site.test/fire.html", 320, 200));
            var loaded = WaitLoaded(browser);
            Assert.Equal("{\"id\":" + browser.viewID + "}", loaded.data);
            Assert.Equal(UrlType.WorldCard, browser.urlType);
            Assert.True(ObservableWait.Frames(() => browser.IsLoaded));
        }

        [Fact]
        public void AThumbnailOfAPageIsSavedAsAPicture()
        {
            string file = Path.Combine(_server.Data, "thumb.png");
            // ThumbnailSave is static and needs no browser object.
            PelmeTia.ThumbnailSave("https://site.test/water.html", file);
            // The 2 by 2 size is replaced by the image's own size when LoadImage succeeds.
            var texture = new Texture2D(2, 2);
            Assert.True(texture.LoadImage(File.ReadAllBytes(file)));
            Assert.Equal(160, texture.width);
            Assert.Equal(120, texture.height);
        }
    }
}
