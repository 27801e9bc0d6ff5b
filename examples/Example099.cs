using System.Collections.Generic;
using System.IO;
using CEF;
using NDPluginsKit.UISystem;
using PediaSearch;
using PediaSearch.PediaSearch;
using UnityEngine;
using UnityEngine.UI;

namespace Examples
{
    // mono out/UnityPlayer.exe --start Examples.Example099 [--proxy-server=http://localhost:PORT] [baidu|wiki|none] [URL]
    // The reader's part around 099's encyclopedia search (as 031's PediaSearchWindow and DlgWindowMgr do): the browser
    // kit started (as Example090), the search type set, the search panel and the result panel made from the bundles in
    // StreamingAssets/PediaSearch/Prefabs under PediaSearchCanvas; the panel's search button shows the result panel and
    // searches the typed word there (InitData). The button PediaSearchCanvas/Dialog opens the framework dialog
    // DlgPediaSearchReuslt with the typed word; PediaSearchCanvas/Page opens URL in a WebPage on a RawImage.
    // Prints every browser response, the connection state and OnSearchIsNone.
    public class Example099 : MonoBehaviour
    {
        void Start()
        {
            var args = new List<string>(System.Environment.GetCommandLineArgs());
            string commandLine = "", url = null;
            PediaSearchManager.SearchType = SearchType.Baidu;
            for (int i = args.IndexOf("Examples.Example099") + 1; i < args.Count; i++)
            {
                if (args[i].StartsWith("--")) commandLine = args[i];
                else if (args[i] == "wiki") PediaSearchManager.SearchType = SearchType.Wiki;
                else if (args[i] == "none") PediaSearchManager.SearchType = SearchType.None;
                else if (args[i] != "baidu") url = args[i];
            }
            string kit = Application.persistentDataPath + "/CefWebKit/";
            Directory.CreateDirectory(kit + "CoursePlayer");
            WebPluginMgr.InitializeCommandline = commandLine;
            WebPluginMgr.Init(new System.IntPtr(System.Diagnostics.Process.GetCurrentProcess().Id), kit, kit + "CoursePlayer");
            if (UnityEngine.EventSystems.EventSystem.current == null) new GameObject("EventSystem", typeof(UnityEngine.EventSystems.EventSystem));

            var canvas = new GameObject("PediaSearchCanvas", typeof(RectTransform), typeof(Canvas));
            PediaSearchManager.AbPath = Application.streamingAssetsPath + "/PediaSearch/Prefabs/";
            PediaSearchManager.PackgePath = Application.streamingAssetsPath + "/Package";
            PediaSearchPanel panel = PediaSearchManager.ShowPediaSearchPanel(canvas.transform);
            PediaSearchResultPanel result = PediaSearchManager.ShowPediaSearchResultPanel(canvas.transform, null);
            result.requestUrlCallback += connected => Debug.Log("connected: " + connected);
            result.cbUrlResponse += Print;
            result.gameObject.SetActive(false);
            var input = panel.transform.Find("Background/InputField").GetComponent<InputField>();
            panel.transform.Find("Background/ButtonSearch").GetComponent<Button>().onClick.AddListener(() =>
            {
                panel.gameObject.SetActive(false);
                result.gameObject.SetActive(true);
                result.InitData(input.text);
            });

            Add(canvas, "Dialog", () =>
            {
                var dlg = FrameworkUIManager.GetInstance().OpenWnd<DlgPediaSearchReuslt>() as DlgPediaSearchReuslt;
                dlg.cbUrlResponse += Print;
                dlg.OnSearchIsNone += () => Debug.Log("OnSearchIsNone");
                dlg.OnCloseAction += () => Debug.Log("dialog closed");
                dlg.InitData(input.text);
            });

            var page = new GameObject("Page", typeof(RectTransform), typeof(RawImage));
            page.transform.SetParent(canvas.transform, false);
            ((RectTransform)page.transform).sizeDelta = new Vector2(400, 300);
            page.SetActive(false);
            var webPage = page.AddComponent<WebPage>();
            typeof(WebPage).GetField("m_rawImage", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .SetValue(webPage, page.GetComponent<RawImage>()); // as the page's prefab binds it
            page.SetActive(true);
            webPage.cbUrlResponse += Print;
            webPage.cbCloseWebPage += () => { Debug.Log("web page closed"); page.SetActive(false); };
            Add(canvas, "OpenPage", () => webPage.OpenUrl(url));
            Add(canvas, "ClosePage", () => webPage.OnBtnClose());
        }

        private static void Print(UrlResponse r)
        {
            if (r.action == ResponseAct.UrlLoaded || r.action == ResponseAct.LoadingState)
                Debug.Log(r.gameObject.name + ": " + r.action + " " + r.result + " "
                    + (r.data is RespLoadingState ? "canGoBack " + ((RespLoadingState)r.data).canGoBack : r.data));
        }

        private static void Add(GameObject canvas, string name, UnityEngine.Events.UnityAction action)
        {
            var button = new GameObject(name, typeof(RectTransform), typeof(Image), typeof(Button));
            button.transform.SetParent(canvas.transform, false);
            button.GetComponent<Button>().onClick.AddListener(action);
        }
    }
}
