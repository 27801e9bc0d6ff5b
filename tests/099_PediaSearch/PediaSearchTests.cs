/*
 * Runs the encyclopedia search panels, the result dialog and a web page view against a browser
 * plugin started with a local server as its proxy. The constructor writes small HTML pages, each
 * titled with its own body text, into the server's web folder. It then creates the plugin's
 * folders, sets its command line before Init, and points the manager at its prefab folder. Tests
 * start searches and wait for UrlLoaded responses, and LoadedTitle reads the page title from the
 * n-th one. Dispose closes the dialog, destroys made objects and restores SearchType, then
 * uninitialises the plugin before disposing the server.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CEF;
using NDPluginsKit.UISystem;
using PediaSearch;
using PediaSearch.PediaSearch;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests.PediaSearchTests
{
    /// <summary>
    /// 099's encyclopedia search as the reader (031's PediaSearchWindow, DlgWindowMgr) drives it, over 090's browser
    /// (stubs/CefKit) whose proxy is the local server's web service: its pages stand in for the encyclopedias.
    /// </summary>
    public class PediaSearchTests : IDisposable
    {
        private readonly LocalServerProcess _server = new LocalServerProcess();
        /// <summary>
        /// Every response reported by any component is appended here for the whole test, so each
        /// later load is read by its running count.
        /// </summary>
        private readonly List<UrlResponse> _responses = new List<UrlResponse>();
        private readonly List<GameObject> _made = new List<GameObject>();
        /// <summary>
        /// SearchType is static and the tests change it, so its starting value is kept for Dispose
        /// to restore.
        /// </summary>
        private readonly SearchType _type = PediaSearchManager.SearchType;

        public PediaSearchTests()
        {
            Page("baike.baidu.com/index.html", "Baike");
            Page("baike.baidu.com/item/Water", "Water (Baike)");
            Page("baike.baidu.com/item/Fire", "Fire (Baike)");
            Page("www.wikipedia.org/index.html", "Wikipedia");
            Page("en.wikipedia.org/wiki/Water", "Water - Wikipedia");
            // Makes an event system only if none exists.
            if (EventSystem.current == null) new GameObject("EventSystem", typeof(EventSystem));
            string kit = Path.Combine(_server.Data, "CefWebKit") + "/";
            Directory.CreateDirectory(kit + "CoursePlayer");
            // A fresh start of the program: an earlier test's scene clear destroyed the kit's singleton, which marks it quitting.
            WelneVia.applicationIsQuitting = false;
            // Set before Init, so the plugin starts with the local server as its proxy.
            WebPluginMgr.InitializeCommandline = "--proxy-server=" + _server.Url;
            // Passes a nonzero handle, the kit folder and the CoursePlayer subfolder created just
            // above.
            Assert.True(WebPluginMgr.Init(new IntPtr(1), kit, kit + "CoursePlayer"));
            PediaSearchManager.AbPath = Application.streamingAssetsPath + "/PediaSearch/Prefabs/";
        }

        public void Dispose()
        {
            FrameworkUIManager.GetInstance().CloseWnd<DlgPediaSearchReuslt>();
            foreach (var go in _made) UnityEngine.Object.Destroy(go);
            PlayerLoopRunner.RunFrames(1);
            PediaSearchManager.SearchType = _type;
            WebPluginMgr.UnInit();
            PlayerLoopRunner.RunFrames(2);
            _server.Dispose();
        }

        private void Page(string path, string title)
        {
            // Each file sits under web, followed by the host and path of the address it answers;
            // the direct address in the last test uses the same layout.
            string file = Path.Combine(_server.Data, "web", path);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, "<html><head><title>" + title + "</title></head><body>" + title + "</body></html>");
        }

        private string LoadedTitle(int count = 1)
        {
            // Waits frames until at least count UrlLoaded responses have arrived, failing if they
            // never do. It checks that the count-th one succeeded, using its data as the message.
            // It then cuts out the JSON title value, from after the 9-character "title":" marker
            // up to the next quote, so {"title":"Fire (Baike)"} gives Fire (Baike).
            Func<List<UrlResponse>> loaded = () => _responses.FindAll(r => r.action == ResponseAct.UrlLoaded);
            Assert.True(ObservableWait.Frames(() => loaded().Count >= count), "page not loaded");
            string data = (string)loaded()[count - 1].data;
            Assert.True(loaded()[count - 1].result, data);
            int at = data.IndexOf("\"title\":\"", StringComparison.Ordinal) + 9;
            return data.Substring(at, data.IndexOf('"', at) - at);
        }

        [Fact]
        public void AWordSearchedInThePanelsOpensItsEncyclopediaPage()
        {
            var canvas = new GameObject("PediaSearchCanvas", typeof(RectTransform), typeof(Canvas));
            _made.Add(canvas);
            PediaSearchPanel panel = PediaSearchManager.ShowPediaSearchPanel(canvas.transform);
            PediaSearchResultPanel result = PediaSearchManager.ShowPediaSearchResultPanel(canvas.transform, null);
            Assert.NotNull(panel);
            Assert.NotNull(result);
            _made.Add(panel.gameObject);
            _made.Add(result.gameObject);
            bool? connected = null;
            result.requestUrlCallback += c => connected = c;
            result.cbUrlResponse += r => _responses.Add(r);
            // SetSearchWords fills the input field, so the click searches for Water through the
            // extra listener added to the button.
            panel.SetSearchWords("Water");
            panel.transform.Find("Background/ButtonSearch").GetComponent<Button>().onClick.AddListener(() =>
                result.InitData(panel.transform.Find("Background/InputField").GetComponent<InputField>().text));

            EventSystem.SimulateClick(panel.transform.Find("Background/ButtonSearch").gameObject);
            Assert.Equal("Water (Baike)", LoadedTitle());
            Assert.NotNull(connected);

            // the result panel's own search; then its back button, enabled by the loading state
            var back = result.transform.Find("ButtonBack").GetComponent<Button>();
            // Back is disabled before a second page loads. The result panel's own search loads
            // Fire, hides its Panel and enables Back, and Back then loads Water again as the third
            // response.
            Assert.False(back.interactable);
            InputField.SimulateTyping(result.transform.Find("Panel/Content/Background/InputField").GetComponent<InputField>(), "Fire");
            EventSystem.SimulateClick(result.transform.Find("Panel/Content/Background/ButtonSearch").gameObject);
            Assert.Equal("Fire (Baike)", LoadedTitle(2));
            Assert.False(result.transform.Find("Panel").gameObject.activeSelf);
            Assert.True(back.interactable);
            EventSystem.SimulateClick(back.gameObject);
            Assert.Equal("Water (Baike)", LoadedTitle(3));

            // closed with its button, the result panel shows again on the next search
            EventSystem.SimulateClick(result.transform.Find("ButtonClose").gameObject);
            // After ButtonClose, the next search from the panel makes the result panel active
            // again.
            EventSystem.SimulateClick(panel.transform.Find("Background/ButtonSearch").gameObject);
            Assert.True(result.gameObject.activeSelf);
        }

        [Fact]
        public void TheDialogOpensThePageOfTheChosenEncyclopedia()
        {
            var dlg = (DlgPediaSearchReuslt)FrameworkUIManager.GetInstance().OpenWnd<DlgPediaSearchReuslt>();
            Assert.NotNull(dlg);
            dlg.cbUrlResponse += r => _responses.Add(r);
            bool none = false;
            dlg.OnSearchIsNone += () => none = true;

            // SearchType chooses the site. Wiki loads the Water article there, Baidu loads the
            // Baike item, and a null word loads the Baike index page, all without raising
            // OnSearchIsNone.
            PediaSearchManager.SearchType = SearchType.Wiki;
            dlg.InitData("Water");
            Assert.Equal("Water - Wikipedia", LoadedTitle(1));
            PediaSearchManager.SearchType = SearchType.Baidu;
            dlg.InitData("Water");
            Assert.Equal("Water (Baike)", LoadedTitle(2));
            dlg.InitData(null);
            Assert.Equal("Baike", LoadedTitle(3));
            Assert.False(none);

            PediaSearchManager.SearchType = SearchType.None;
            dlg.InitData("");
            Assert.True(none);
            Assert.Equal("Wikipedia", LoadedTitle(4));
        }

        [Fact]
        public void AWebPageOpensInItsRawImageAndAsksToClose()
        {
            var go = new GameObject("Page", typeof(RectTransform), typeof(RawImage));
            _made.Add(go);
            ((RectTransform)go.transform).sizeDelta = new Vector2(400, 300);
            // The object is inactive when WebPage is added, so WebPage's Awake does not run until
            // the raw image field below has been set.
            go.SetActive(false);
            var page = go.AddComponent<WebPage>();
            typeof(WebPage).GetField("m_rawImage", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .SetValue(page, go.GetComponent<RawImage>()); // as its prefab binds it
            go.SetActive(true);
            page.cbUrlResponse += r => _responses.Add(r);
            bool closed = false;
            page.cbCloseWebPage += () => closed = true;

            // The address is the server's web folder path for that page.
            page.OpenUrl(_server.Url + "web/en.wikipedia.org/wiki/Water");
            Assert.Equal("Water - Wikipedia", LoadedTitle());
            Assert.True(ObservableWait.Frames(() => go.GetComponent<RawImage>().texture != null));
            // The texture width matches the 400-unit sizeDelta given to the RawImage.
            Assert.Equal(400, go.GetComponent<RawImage>().texture.width);
            // OnBtnClose raises cbCloseWebPage.
            page.OnBtnClose();
            Assert.True(closed);
        }
    }
}
