using System.Collections.Generic;
using System.IO;
using CEF;
using UnityEngine;
using UnityEngine.UI;

namespace Examples
{
    // mono out/UnityPlayer.exe --start Examples.Example090 [--proxy-server=http://localhost:PORT] URL...
    // The host's part around 090's browser: the kit started (WebPluginMgr.Init with the kit's folders under the
    // persistent data path, the command line passed on), a RawImage Canvas/Browser (640x480) with a PelmeTia that opens
    // the first URL, and buttons for its calls: Canvas/Next (the next URL), Back, Forward, Reload, Source, Text, Script
    // (LoadJs and ExecuteJs), WordCard (the first URL as tool, the next as resource), Zoom (50%), Size (320x240), Cookies,
    // Thumbnail (persistentDataPath/thumbnail.png), Close, Stop (WebPluginMgr.UnInit). Prints every OnUrlResponse and
    // OnReceiveCopyData, and the RawImage's texture once it changes.
    public class Example090 : MonoBehaviour
    {
        private PelmeTia _browser;
        private readonly List<string> _urls = new List<string>();
        private int _next = 1;
        private Texture _shown;

        void Start()
        {
            var args = new List<string>(System.Environment.GetCommandLineArgs());
            string commandLine = "";
            for (int i = args.IndexOf("Examples.Example090") + 1; i < args.Count; i++)
            {
                if (args[i].StartsWith("--")) commandLine += (commandLine.Length > 0 ? " " : "") + args[i];
                else _urls.Add(args[i]);
            }

            string kit = Application.persistentDataPath + "/CefWebKit/";
            Directory.CreateDirectory(kit + "CoursePlayer");
            WebPluginMgr.logActive = true;
            WebPluginMgr.InitializeCommandline = commandLine;
            Debug.Log("kit started: " + WebPluginMgr.Init(new System.IntPtr(System.Diagnostics.Process.GetCurrentProcess().Id), kit, kit + "CoursePlayer"));

            if (UnityEngine.EventSystems.EventSystem.current == null) new GameObject("EventSystem", typeof(UnityEngine.EventSystems.EventSystem));
            var canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas));
            var image = new GameObject("Browser", typeof(RectTransform), typeof(RawImage));
            image.transform.SetParent(canvas.transform, false);
            ((RectTransform)image.transform).sizeDelta = new Vector2(640, 480);
            _browser = image.AddComponent<PelmeTia>();
            _browser.OnUrlResponse.AddListener(r => Debug.Log("OnUrlResponse " + r.action + " " + r.result + ": "
                + (r.data is RespLoadingState ? "canGoBack " + ((RespLoadingState)r.data).canGoBack : r.data)));
            _browser.OnReceiveCopyData.AddListener((message, json) => Debug.Log("OnReceiveCopyData " + message + ": " + json));

            Add(canvas, "Next", () => { if (_next < _urls.Count) Debug.Log("OpenUrl: " + _browser.OpenUrl(_urls[_next++], 640, 480)); });
            Add(canvas, "Back", () => Debug.Log("GoBack: " + _browser.GoBack()));
            Add(canvas, "Forward", () => Debug.Log("GoForward: " + _browser.GoForward()));
            Add(canvas, "Reload", () => _browser.Reload());
            Add(canvas, "Source", () => _browser.GetSource());
            Add(canvas, "Text", () => _browser.GetText());
            Add(canvas, "Script", () => { _browser.LoadJs("window.preloaded = true;"); _browser.ExecuteJs("document.title"); });
            Add(canvas, "WordCard", () => Debug.Log("OpenWordCard: " + _browser.OpenWordCard(_urls[0], _urls.Count > 1 ? _urls[1] : _urls[0], 640, 480)));
            Add(canvas, "Zoom", () => _browser.Zoom(50));
            Add(canvas, "Size", () => _browser.ChangeRenderSize(320, 240));
            Add(canvas, "Cookies", () => _browser.ClearCookies());
            Add(canvas, "Thumbnail", () => PelmeTia.ThumbnailSave(_urls[0], Application.persistentDataPath + "/thumbnail.png"));
            Add(canvas, "Close", () => _browser.Close());
            Add(canvas, "Stop", () => WebPluginMgr.UnInit());

            if (_urls.Count > 0) Debug.Log("OpenUrl: " + _browser.OpenUrl(_urls[0], 640, 480));
        }

        void Update()
        {
            var texture = _browser != null ? _browser.GetComponent<RawImage>().texture : null;
            if (texture == _shown) return;
            _shown = texture;
            if (texture != null) Debug.Log("page shown: " + texture.width + "x" + texture.height);
        }

        private static void Add(GameObject canvas, string name, UnityEngine.Events.UnityAction action)
        {
            var button = new GameObject(name, typeof(RectTransform), typeof(Image), typeof(Button));
            button.transform.SetParent(canvas.transform, false);
            button.GetComponent<Button>().onClick.AddListener(action);
        }
    }
}
