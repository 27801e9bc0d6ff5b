/*
 * Builds a screen-space canvas holding an encyclopedia search panel and a results panel, both
 * supplied by PediaSearchManager. Init creates or reuses the canvas, sets the asset paths and
 * creates both panels hidden. It also makes their title bars draggable, wires buttons, tooltips
 * and the input field, and hooks the results panel's request callback. ShowSearchPanel and
 * ShowSearchResultPanel toggle each panel together with PublicMask; opening results hides the
 * search panel and loads a query from the given text or the input field. Init must run before the
 * show methods, since they rely on mCanvas and inputField.
 */
using System;
using PelmeNo.UI.DragItem;
using EBookPlugin.Scripts.PediaSearch;
using EBookPlugin.Scripts.Utils;
using EBookPlugin.Scripts.EBookUI;
using NDPluginsKit.UISystem;
using PediaSearch;
using UnityEngine;
using UnityEngine.UI;

namespace EBookWindow.Scripts
{
    public class PediaSearchWindow
    {
        /// <summary>
        /// Root of both panels; DestroyPadeaSearch destroys it, and OnRequestUrlCallBack reaches it
        /// to parent the network tip.
        /// </summary>
        private GameObject mCanvas;
        private Rect rect;
        private CanvasScaler canvasScaler;
        public PediaSearchPanel mSearchPanel;
        public PediaSearchResultPanel mSearchResultPanel;
        /// <summary>
        /// Source of the query text; while it is null, ShowSearchResultPanel returns at once.
        /// </summary>
        private InputField inputField;

        public void Init()
        {
            //画布
            mCanvas = GameObject.Find("PediaSearchCanvas");
            // An existing object named PediaSearchCanvas is reused; otherwise one is created.
            if (mCanvas == null)
            {
                mCanvas = new GameObject("PediaSearchCanvas");
            }

            mCanvas.layer = LayerMask.NameToLayer("UI");

            var canvas = mCanvas.AddComponent<Canvas>();
            canvas.sortingOrder = 1;
            // ScreenSpaceCamera needs a worldCamera, which is assigned at the end of Init.
            canvas.renderMode = RenderMode.ScreenSpaceCamera;
            mCanvas.AddComponent<GraphicRaycaster>();
            canvasScaler = mCanvas.AddComponent<CanvasScaler>();
            rect = new Rect(-Screen.width / 2.0f, -Screen.height / 2.0f, Screen.width, Screen.height);

            // The height ratio is used when matchWidthOrHeight is 1 (within 0.001); otherwise the
            // width ratio. Example: screen 1600x900 with reference width 800 gives scale 0.5, so
            // (-800,-450,1600,900) becomes (-400,-225,800,450).
            float scale = Math.Abs(canvasScaler.matchWidthOrHeight - 1.0f) < 0.001f ?
                          canvasScaler.referenceResolution.y / Screen.height :
                          canvasScaler.referenceResolution.x / Screen.width;
            rect = new Rect(rect.x * scale, rect.y * scale, rect.width * scale, rect.height * scale);

            // These paths are set before either panel is created below.
            PediaSearchManager.AbPath = Application.streamingAssetsPath + "/PediaSearch/Prefabs/";
            PediaSearchManager.PackgePath = Application.streamingAssetsPath + "/Package";

            mSearchPanel = PediaSearchManager.ShowPediaSearchPanel(mCanvas.transform);
            if (mSearchPanel != null)
            {
                var imageDragComponent =
                    mSearchPanel.transform.Find("TitleBar")?.gameObject.AddComponent<VL_DragItem>();
                InitDragItemComponent(imageDragComponent, mSearchPanel.gameObject);
                var buttonSearch = mSearchPanel.transform.Find("Background/ButtonSearch");
                if (buttonSearch != null && buttonSearch.GetComponent<Button>() != null)
                {
                    // The search button and the end of an edit both call ShowSearchResultPanel
                    // with empty content, so the input field's text becomes the query.
                    buttonSearch.GetComponent<Button>().onClick.AddListener(() =>
                    {
                        ShowSearchResultPanel();
                    });
                }

                inputField = mSearchPanel.transform.Find("Background/InputField")?.GetComponent<InputField>();
                if (inputField != null && inputField.GetComponent<InputField>() != null)
                {
                    inputField.GetComponent<InputField>().onEndEdit.AddListener((string InputField) =>
                    {
                        OnInputFieldEndEdit();
                    });
                }

                Transform buttonClose = mSearchPanel.transform.Find("ButtonClose");
                // Unity's Transform converts to false when it is null or destroyed.
                if (buttonClose)
                {
                    buttonClose.GetComponent<Button>().onClick.AddListener(() =>
                    {
                        // Closing through ShowSearchPanel(false) also releases the mask.
                        ShowSearchPanel(false);
                    });

                    ButtonTip buttonCloseButtonTip = buttonClose.gameObject.AddComponent<ButtonTip>();
                    if (buttonCloseButtonTip != null)
                    {
                        buttonCloseButtonTip.tipText = "关闭";
                        buttonCloseButtonTip.Camera = EBookCamera.Instance.Get(CameraType.UI);
                    }
                }

                // The panel starts hidden; ShowSearchPanel reveals it.
                mSearchPanel.gameObject.SetActive(false);
            }

            // The results panel is created with no query; InitData supplies the text when it is
            // shown.
            mSearchResultPanel = PediaSearchManager.ShowPediaSearchResultPanel(mCanvas.transform, null);

            if (mSearchResultPanel != null)
            {
                var imageDragComponent =
                    mSearchResultPanel.transform.Find("TitleBar")?.gameObject.AddComponent<VL_DragItem>();
                InitDragItemComponent(imageDragComponent, mSearchResultPanel.gameObject);

                // Sized to 70% of the screen in pixels, e.g. 1920x1080 gives 1344x756.
                mSearchResultPanel.GetComponent<RectTransform>().sizeDelta =
                    new Vector2(Screen.width * 0.7f, Screen.height * 0.7f);

                Transform buttonBack = mSearchResultPanel.transform.Find("ButtonBack");
                if (buttonBack != null)
                {
                    ButtonTip buttonBackButtonTip = buttonBack.gameObject.AddComponent<ButtonTip>();
                    if (buttonBackButtonTip != null)
                    {
                        buttonBackButtonTip.tipText = "后退";
                        buttonBackButtonTip.Camera = EBookCamera.Instance.Get(CameraType.UI);
                    }
                }

                Transform buttonRefresh = mSearchResultPanel.transform.Find("ButtonRefresh");
                if (buttonRefresh != null)
                {
                    ButtonTip buttonRefreshButtonTip = buttonRefresh.gameObject.AddComponent<ButtonTip>();
                    if (buttonRefreshButtonTip != null)
                    {
                        buttonRefreshButtonTip.tipText = "刷新";
                        buttonRefreshButtonTip.Camera = EBookCamera.Instance.Get(CameraType.UI);
                    }
                }

                Transform buttonClose = mSearchResultPanel.transform.Find("ButtonClose");
                if (buttonClose)
                {
                    buttonClose.GetComponent<Button>().onClick.AddListener(() =>
                    {
                        // Empty content with isShow false runs only the hide branch.
                        ShowSearchResultPanel("", false);
                    });

                    ButtonTip buttonCloseButtonTip = buttonClose.gameObject.AddComponent<ButtonTip>();
                    if (buttonCloseButtonTip != null)
                    {
                        buttonCloseButtonTip.tipText = "关闭";
                        buttonCloseButtonTip.Camera = EBookCamera.Instance.Get(CameraType.UI);
                    }
                }

                // Request failures are reported through OnRequestUrlCallBack.
                mSearchResultPanel.requestUrlCallback += OnRequestUrlCallBack;

                mSearchResultPanel.gameObject.SetActive(false);
            }

            canvas.worldCamera = EBookCamera.Instance.Get(CameraType.UI);
        }

        public void ShowSearchPanel(bool isShow = true)
        {
            // If no panel exists, one is created on mCanvas, which Init must already have set.
            if (mSearchPanel == null)
            {
                mSearchPanel = PediaSearchManager.ShowPediaSearchPanel(mCanvas.transform);
            }

            if (isShow)
            {
                PublicMask.Instance.OpenPanel(mSearchPanel.transform);
                // Making it the last sibling draws the panel above the other children of the
                // canvas.
                mSearchPanel.transform.SetAsLastSibling();
                mSearchPanel.gameObject.SetActive(true);
            }
            else
            {
                PublicMask.Instance.ClosePanel(mSearchPanel.transform);
                mSearchPanel.gameObject.SetActive(false);
            }
        }

        public void ShowSearchResultPanel(string content = "", bool isShow = true)
        {
            // Without an input field nothing happens, not even a close request.
            if (inputField == null)
            {
                return;
            }

            // The search panel is hidden first on every call that gets past the guard, including
            // close requests.
            ShowSearchPanel(false);
            if (mSearchResultPanel == null)
            {
                // The panel is created only when missing; non-empty content takes priority over
                // the input field's text.
                if (string.IsNullOrEmpty(content))
                {
                    mSearchResultPanel = PediaSearchManager.ShowPediaSearchResultPanel(mCanvas.transform, inputField.text);
                }
                else
                {
                    mSearchResultPanel = PediaSearchManager.ShowPediaSearchResultPanel(mCanvas.transform, content);
                }
            }

            if (isShow)
            {
                PublicMask.Instance.OpenPanel(mSearchResultPanel.transform);
                mSearchResultPanel.gameObject.SetActive(true);
                // Empty content falls back to the current input text, so every show calls InitData
                // again with whatever is typed.
                if (string.IsNullOrEmpty(content))
                {
                    mSearchResultPanel.InitData(inputField.text);
                }
                else
                {
                    mSearchResultPanel.InitData(content);
                }
            }
            else
            {
                PublicMask.Instance.ClosePanel(mSearchResultPanel.transform);
                mSearchResultPanel.gameObject.SetActive(false);
            }
        }

        private void OnInputFieldEndEdit()
        {
            // An edit ended by a mouse click that frame is ignored, so losing focus by clicking
            // does not start a search.
            if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1))
            {
                return;
            }

            ShowSearchResultPanel("");
        }

        private void InitDragItemComponent(VL_DragItem imageDrag, GameObject panel)
        {
            // Any missing piece makes this return silently, leaving the drag component unset.
            if (imageDrag == null || panel == null || mCanvas == null)
            {
                return;
            }

            imageDrag.canvasNode = mCanvas.gameObject;
            imageDrag.uiInstance = panel;
            imageDrag.isDropSelf = false;
            imageDrag.isNeedArea = true;
            imageDrag.uiItem = panel;
        }

        public void DestroyPadeaSearch()
        {
            // Both panels are children of the canvas, so they are destroyed with it.
            if (mCanvas)
            {
                GameObject.Destroy(mCanvas);
            }
        }

        public void OnRequestUrlCallBack(bool result)
        {
            // Only a failed request is handled; success needs no action here.
            if (!result)
            {
                Debug.LogError("无网络，请求百度百科失败");
                var networkTip =
                    FrameworkUIManager.GetInstance().OpenWnd<DlgNetworkTip>(false)
                        as DlgNetworkTip;
                if (networkTip != null)
                {
                    // The tip is reparented onto the canvas from DlgWindowMgr's mPediaSearchWindow
                    // and made the last sibling, so it draws above both panels.
                    networkTip.transform.SetParent(DlgWindowMgr.GetInstance().mPediaSearchWindow.GetCanvas().transform);
                    networkTip.transform.SetAsLastSibling();
                }
            }
        }

        public GameObject GetCanvas()
        {
            return mCanvas;
        }
    }
}
