using CEF;
using NDPluginsKit.UISystem;
using UnityEngine;

namespace WebPlayerPlugin.Scripts.UI
{
    /// <summary>A web page dialog for a book's own (EPUB) links, 090's browser on its child "WebUI".</summary>
    [UIResource("WebPlayer/Prefabs", "DlgEpubWeb")]
    public class DlgEpubWeb : FrameworkBaseDlg
    {
        public void OpenUrl(string url)
        {
            var web = transform.Find("WebUI");
            var go = web != null ? web.gameObject : gameObject;
            var com = go.GetComponent<PelmeTia>() ?? go.AddComponent<PelmeTia>();
            var rt = go.GetComponent<RectTransform>();
            com.OpenUrl(url, rt != null ? (int)rt.rect.width : Screen.width, rt != null ? (int)rt.rect.height : Screen.height, UrlType.Site);
        }
    }
}
