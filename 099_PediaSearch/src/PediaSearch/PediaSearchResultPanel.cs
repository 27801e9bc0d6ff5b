/*
 * Shows search results in a PelmeTia component drawn on a RawImage. Awake wires the buttons and
 * finds or adds that component. InitData builds a page address from the base url and the search
 * term, sizes the page to the RawImage rect, and then reports connectivity through
 * requestUrlCallback. Responses from PelmeTia are forwarded to cbUrlResponse, and loading-state
 * responses also set whether the back button is enabled. A collapsible left panel holds the search
 * field and is hidden after each search.
 */
using System;
using ND.Plugins.Kit;
using UnityEngine;
using UnityEngine.UI;
using CEF;
using System.Runtime.InteropServices;

namespace PediaSearch
{
    public class PediaSearchResultPanel : MonoBehaviour
    {

        /// <summary>
        /// Raised with every response PelmeTia reports, after the back button state has been
        /// updated.
        /// </summary>
        public event Action<UrlResponse> cbUrlResponse;

        /// <summary>
        /// WinINet query used by IsConnectInternet; this binding resolves only on Windows.
        /// </summary>
        [DllImport("wininet.dll")]
        private extern static bool InternetGetConnectedState(int Description, int ReservedValue);
        private PelmeTia webCom;

        private InputField inputField;
        private RectTransform mainContent;
        private GameObject leftPanel;
        private Button btnBack;

        private string url = "https://baike.baidu.com/";
        private string ndrTools = "";

        /// <summary>
        /// Receives the connectivity result after each InitData call; OpenUrl never invokes it.
        /// </summary>
        public Action<bool> requestUrlCallback;


        public void InitData(string content)
        {
            // A term is appended after "item/", so "Unity" opens the base url followed by
            // item/Unity; a null or empty term opens the base url itself.
            if (!string.IsNullOrEmpty(content))
            {
                // Rect sizes are truncated to whole pixels, so a width of 800.6 is passed as 800.
                webCom.OpenUrl(
                    url + "item/" + content,
                    (int)mainContent.rect.width,
                    (int)mainContent.rect.height,
                    UrlType.EXTERNAL);
            }
            else
            {
                webCom.OpenUrl(
                    url,
                    (int)mainContent.rect.width,
                    (int)mainContent.rect.height,
                    UrlType.EXTERNAL);
            }
            if (requestUrlCallback != null)
            {
                requestUrlCallback(IsConnectInternet());
            }

        }

        public void OpenUrl(string url)
        {
            // Unlike InitData, this returns quietly for an empty url or before Awake has set
            // webCom.
            if (string.IsNullOrEmpty(url) || webCom==null)
                return;

            webCom.OpenUrl(
                url,
                (int)mainContent.rect.width,
                (int)mainContent.rect.height,
                UrlType.EXTERNAL);
        }

        private void Awake()
        {
            leftPanel = transform.Find("Panel").gameObject;
            Transform transContent = transform.Find("Panel/Content");
            Transform transBackground = transContent.Find("Background");



            inputField = transBackground.Find("InputField").GetComponent<InputField>();
            if (inputField != null)
                inputField.characterLimit = 32;
            transBackground.Find("ButtonSearch").GetComponent<Button>().onClick.AddListener(OnClickSearch);
            transform.Find("ButtonOpenPanel").GetComponent<Button>().onClick.AddListener(OnClickShowPanel);
            transContent.Find("ButtonClosePanel").GetComponent<Button>().onClick.AddListener(OnClickHidePanel);

            // Back starts disabled and is enabled only when a loading-state response reports
            // canGoBack.
            btnBack = transform.Find("ButtonBack").GetComponent<Button>();
            //初始化状态以及添加按钮监听
            if (btnBack)
            {
                btnBack.onClick.AddListener(OnClickBack);
                btnBack.interactable = false;
            }
            //初始化按钮以及添加监听
            Button btnRefresh = transform.Find("ButtonRefresh").GetComponent<Button>();
            if (btnRefresh)
            {
                btnRefresh.onClick.AddListener(OnClickRefresh);
            }

            Button btnClose = transform.Find("ButtonClose").GetComponent<Button>();
            if (btnClose) btnClose.onClick.AddListener(OnClickClose);

            Transform transRawImage = transform.Find("RawImage");

            mainContent = transRawImage.GetComponent<RawImage>().rectTransform;
            webCom = mainContent.gameObject.GetComponent<PelmeTia>();

            // The response listener is attached only when this panel adds the component itself; a
            // PelmeTia already on the RawImage gets no listener here.
            if (webCom == null)
            {
                webCom = mainContent.gameObject.AddComponent<PelmeTia>();

                webCom.OnUrlResponse.AddListener(resp =>
                {
                    if (resp.action == ResponseAct.LOADING_STATE)
                    {
                        // The cast expects loading-state responses to carry RespLoadingState data.
                        var data = resp.data as RespLoadingState;
                        btnBack.interactable = data.canGoBack;
                    }
                    cbUrlResponse?.Invoke(resp);
                });
            }

        }

        private void OnClickSearch()
        {
            /////.2加载百科网页
            InitData(inputField.text);
            // Hides the left panel once the page request has been sent.
            leftPanel.gameObject.SetActive(false);
        }

        private void OnClickClose()
        {
            gameObject.SetActive(false);
        }

        private void OnClickBack()
        {
            webCom.GoBack();
        }

        private void OnClickRefresh()
        {
        }


        private void OnClickShowPanel()
        {
            leftPanel.gameObject.SetActive(true);
        }

        private void OnClickHidePanel()
        {
            leftPanel.gameObject.SetActive(false);
        }


        private void OnDestroy()
        {
            PediaSearchManager.pediaSearchResultPanelObj = null;
        }

        public void SetInteractable(bool isInteractable)
        {
            // Controls whether the RawImage receives UI raycasts, and with them pointer events.
            mainContent.GetComponent<RawImage>().raycastTarget = isInteractable;
        }

        public static bool IsConnectInternet()
        {
            // desc is passed by value, so only the returned bool is used.
            int desc = 0;
            return InternetGetConnectedState(desc, 0);
        }

    }
}
