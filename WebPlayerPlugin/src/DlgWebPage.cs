/*
 * Runs a web page inside a dialog. OnEnter finds or adds the browser component on the WebUI child,
 * or on the dialog itself, binds the buttons by name and forwards URL changes. Open then loads a
 * page at the view's size and stores the caller's close, URL and click callbacks. Closing runs the
 * one-shot clickClose handlers, then the caller's close callback, or closes the dialog through the
 * UI manager when no callback was given.
 */
using System;
using CEF;
using NDPluginsKit.UISystem;
using UnityEngine;
using UnityEngine.UI;

namespace WebPlayerPlugin
{
    /// <summary>
    /// A web page dialog: 090's browser on its child "WebUI" with close, study-task close and full-screen buttons.
    /// </summary>
    [UIResource("WebPlayer/Prefabs", "DlgWebPage")]
    public class DlgWebPage : FrameworkBaseDlg
    {
        public event Action clickClose;
        public event Action OnClickExitFullScreenAction;

        private GameObject _webUi;
        private PelmeTia _web;
        private Button _closeBtn, _studyTaskCloseBtn, _enterFullScreenBtn, _exitFullScreenBtn;
        private Action _onClose;
        private Action<string> _onUrl;
        private Action<EventData> _onClick;

        public override void OnEnter()
        {
            base.OnEnter();
            FrameworkUIBind bind = new FrameworkUIBind(transform);
            var web = transform.Find("WebUI");
            _webUi = web != null ? web.gameObject : gameObject;
            // An existing component is reused, so entering again does not add a second one.
            _web = _webUi.GetComponent<PelmeTia>() ?? _webUi.AddComponent<PelmeTia>();
            _web.OnUrlResponse.AddListener(resp =>
            {
                // Only UrlChange responses are passed on; data that is not a string arrives as
                // null.
                if (_onUrl != null && resp != null && resp.action == ResponseAct.UrlChange) _onUrl(resp.data as string);
            });
            _closeBtn = bind.GetComponent<Button>("CloseBtn");
            _studyTaskCloseBtn = bind.GetComponent<Button>("StudyTaskCloseBtn");
            _enterFullScreenBtn = bind.GetComponent<Button>("EnterFullScreenBtn");
            _exitFullScreenBtn = bind.GetComponent<Button>("ExitFullScreenBtn");
            if (_closeBtn != null) _closeBtn.onClick.AddListener(OnClickClose);
            if (_studyTaskCloseBtn != null) _studyTaskCloseBtn.onClick.AddListener(OnClickClose);
            if (_exitFullScreenBtn != null) _exitFullScreenBtn.onClick.AddListener(() =>
            {
                if (OnClickExitFullScreenAction != null) OnClickExitFullScreenAction();
            });
        }

        /// <summary>
        /// Needs OnEnter to have run first, since that sets _webUi and _web; each call replaces all
        /// three callbacks.
        /// </summary>
        public void Open(string url, Action onClose, Action<string> onUrl, Action<EventData> onClick)
        {
            _onClose = onClose;
            _onUrl = onUrl;
            _onClick = onClick;
            var rt = _webUi.GetComponent<RectTransform>();
            // The size is the view's rect truncated to whole pixels, e.g. 800.6 by 450.2 gives 800
            // by 450; without a RectTransform the screen size is used.
            int w = rt != null ? (int)rt.rect.width : Screen.width;
            int h = rt != null ? (int)rt.rect.height : Screen.height;
            _web.OpenUrl(url, w, h, UrlType.Site);
        }

        /// <summary>A page's object click, as the browser passes it on.</summary>
        public void OnPageClick(string id)
        {
            if (_onClick != null) _onClick(new EventData { id = id });
        }

        private void OnClickClose()
        {
            // The clickClose handlers are dropped after they run, so they fire for one close only.
            if (clickClose != null) clickClose();
            clickClose = null;
            // The callback is cleared before it is called, so a close triggered while it runs
            // falls back to closing the dialog instead of calling it again.
            var onClose = _onClose;
            _onClose = null;
            if (onClose != null) onClose();
            else FrameworkUIManager.GetInstance().CloseWnd<DlgWebPage>();
        }

        public GameObject GetWebUiCom()
        {
            return _webUi;
        }

        /// <summary>Renders the page at the size of its web view.</summary>
        public void ChangeRenderSize()
        {
            var rt = _webUi.GetComponent<RectTransform>();
            if (rt != null) _web.ChangeRenderSize((int)rt.rect.width, (int)rt.rect.height);
        }

        public void SetActiveCloseBtn(bool active) { SetActive(_closeBtn, active); }
        public void SetActiveStudyTaskCloseBtn(bool active) { SetActive(_studyTaskCloseBtn, active); }
        public void SetActiveEnterFullScreenBtn(bool active) { SetActive(_enterFullScreenBtn, active); }
        public void SetActiveExitFullScreenBtn(bool active) { SetActive(_exitFullScreenBtn, active); }

        private static void SetActive(Button btn, bool active)
        {
            if (btn != null) btn.gameObject.SetActive(active);
        }
    }
}
