using System;
using NDPluginsKit.UISystem;
using UnityEngine;

namespace WebPlayerPlugin
{
    /// <summary>
    /// Opens web pages in DlgWebPage dialogs on the web player's own canvas, drawn by the camera the reader sets.
    /// </summary>
    public class WebPlayerMgr
    {
        private static WebPlayerMgr _instance;
        private Canvas _canvas;

        public static WebPlayerMgr Instance()
        {
            if (_instance == null)
            {
                _instance = new WebPlayerMgr();
            }
            return _instance;
        }

        /// <summary>The canvas the web pages and their masks sit on; created on first use.</summary>
        public Canvas GetCanvas()
        {
            if (_canvas == null)
            {
                var go = new GameObject("WebPlayerCanvas");
                go.AddComponent<RectTransform>();
                _canvas = go.AddComponent<Canvas>();
                _canvas.renderMode = RenderMode.ScreenSpaceCamera;
            }
            return _canvas;
        }

        public void SetCamera(Camera camera)
        {
            GetCanvas().worldCamera = camera;
        }

        /// <summary>
        /// Opens url in the web page dialog; onClose runs when it closes, onUrl with each URL the page reaches,
        /// onClick with each object click the page reports.
        /// </summary>
        public DlgWebPage OpenWebPage(string url, Action onClose, Action<string> onUrl, Action<EventData> onClick)
        {
            var dlg = FrameworkUIManager.GetInstance().OpenWnd<DlgWebPage>(true) as DlgWebPage;
            if (dlg == null)
            {
                return null;
            }
            dlg.Open(url, onClose, onUrl, onClick);
            return dlg;
        }

        public void CloseAllDlgWebPage()
        {
            FrameworkUIManager.GetInstance().CloseWnd<DlgWebPage>();
            FrameworkUIManager.GetInstance().CloseWnd<DlgAndroidWebPage>();
        }
    }
}
