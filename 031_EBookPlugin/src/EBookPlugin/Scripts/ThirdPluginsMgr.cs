/*
 * Connects an opened e-book to the surrounding plugins (annotation, object selection, catalogue,
 * web player, AI speech and 3D model viewing) through one eagerly created singleton.
 * InitThirdPlugin sets up the web-page mask and the AI helpers. InitBookPlugins then binds the
 * current book's view root, subscribes handlers to click, drag, selection and page-flip events,
 * and ExitBookPlugin removes the click and selection handlers before clearing the book controller.
 * Clicks on page objects open web pages, zoom dialogs, videos or models. OpenUrl hides the book
 * root while a page is shown, and OnCloseWebPage shows it again. SetPageTarget points
 * ObjectDataMgr at the current page's roots and elements after init, page jumps and size changes.
 */
using Welrazo.MessageHelper;
using basecode;
using lannerex;
using EBookConvertPlugin.Scripts.BookChapter;
using EBookEntityPlugin;
using EBookPlugin.Scripts.BookCatalogue;
using EBookPlugin.Scripts.BookController;
using EBookPlugin.Scripts.EBookUI;
using EBookPlugin.Scripts.Language;
using EBookPlugin.Scripts.PhysicsLab;
using EBookPlugin.Scripts.Statistic;
using EBookPlugin.Scripts.TransformHandler;
using EBookPlugin.Scripts.Utils;
using EBookPlugin.Scripts.WebPlayer;
using EBookViewPlugin;
using EBookWindow.Scripts;
using Localization.Loc;
using NDPluginsKit.UISystem;
using ObjectSelectPlugin.Scripts;
using MeldeLor.UI;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GarreLor;
using WebPlayerPlugin;
using WebPlayerPlugin.Scripts.UI;
using EBookConvertPlugin.Scripts.BookFormat;
using BookCurl;
using CameraType = EBookWindow.Scripts.CameraType;

namespace EBookPlugin.Scripts
{
    /// <summary>
    /// Implements IMouseMsgHandler so that InitBookPlugins can register it with MouseMsgDispatcher
    /// next to SelectObjectParse. Its pointer callbacks close the magnifier and forward clicks to
    /// the annotation layer.
    /// </summary>
    public class ThirdPluginsMgr : IMouseMsgHandler
    {
        /// <summary>
        /// BookCtrl found on the book view root in InitBookPlugins. SetBookActive and
        /// ResetBookAnchor do nothing while it is unset.
        /// </summary>
        public BookCtrl mBookCtrl { get; set; }
        /// <summary>
        /// Root GameObject of the current book view. InitBookPlugins sets it, and
        /// CreateObjectSelect parents its overlay to this root's parent, so CreateObjectSelect
        /// needs InitBookPlugins to have run first.
        /// </summary>
        private GameObject mRoot;
        /// <summary>
        /// Overlay created by CreateObjectSelect and destroyed by DestroyObjectSelect.
        /// </summary>
        private GameObject mGoObjectSelect;
        /// <summary>
        /// Single directional light shared by 3D model previews. It is created lazily on the first
        /// successful model load and destroyed when the model panel closes.
        /// </summary>
        private GameObject mLight;
        /// <summary>
        /// Besides holding the component, this field acts as the condition for both registering and
        /// unregistering the input and selection handlers. InitBookPlugins and ExitBookPlugin
        /// therefore check the same value and stay symmetric.
        /// </summary>
        private UIParserEvent mUiParserEvent;
        /// <summary>
        /// Margin, in view units, applied to all four sides of EPUB pages.
        /// </summary>
        private readonly float PagePadding = 80f;

        /// <summary>
        /// Created eagerly by the static initializer; the private constructor keeps this the only
        /// instance.
        /// </summary>
        private static ThirdPluginsMgr instance = new ThirdPluginsMgr();
        private ThirdPluginsMgr()
        {

        }

        public static ThirdPluginsMgr Instance()
        {
            return instance;
        }
        /// <summary>
        /// Runs the one-time setup that does not depend on a book. It loads the web-page mask
        /// prefab and attaches the mask to the web player's canvas if that canvas already exists,
        /// then initialises the AI helpers.
        /// </summary>
        public void InitThirdPlugin()
        {
            GoFunc.LoadGameObject<WebPageMask>("EBook/Main/WebPageMask", null);

            var webPageCanvas = WebPlayerMgr.Instance().GetCanvas();
            if (webPageCanvas != null)
            {
                Utils.MonoSingleton<WebPageMask>.Instance.Init(webPageCanvas.transform);
            }
            InitAI();
        }
        /// <summary>
        /// Binds the currently opened book to the plugins. The web player camera is set even when
        /// no book is loaded, because the early return only comes after it.
        /// </summary>
        public void InitBookPlugins()
        {
            WebPlayerMgr.Instance().SetCamera(EBookCamera.Instance.Get(CameraType.WebPlayer));
            var book = BookController.EBookController.GetInstance().Book;
            if (book == null)
                return;
            // Later steps such as ClickOutside, BookCtrl lookup and ObjectDataMgr all work on this
            // view root.
            mRoot = book.GetBookView().GetBookViwRoot();
            annotation.EAnnoMain.Instance.SetCurBookGuid(BookController.EBookController.GetInstance().Guid);
            annotation.EAnnoMain.Instance.mBookCamera = EBookCamera.Instance.Get(CameraType.Book);

            // EPUB books get page padding, a catalogue built from their NCX table of contents, and
            // a size monitor that is re-added each time "Animation_Finish" is broadcast.
            if (book.GetBookType() == EBookFormat.EPUB &&
                book != null)
            {
                book.GetBookView().SetPageOffset(PagePadding, PagePadding, PagePadding, PagePadding);
                EPUBFormat current = book.GetBookFormat() as EPUBFormat;
                if (current != null)
                {
                    CatalogueMgr.GetInstance().InitCatalogue(current.GetEPubNcx());
                }
                // The catalogue is opened and then passed through ShowOrHideCatalogue, so its
                // visible state after init depends on that toggle.
                CatalogueMgr.GetInstance().OpenCatalogue();
                CatalogueMgr.GetInstance().ShowOrHideCatalogue();
                CatalogueMgr.GetInstance().clickNacAction += OnClickNcx;
                MessageHelper.AddListener("Animation_Finish", AddSizeMonitor);
                AddSizeMonitor();
            }
            // A click outside the book's RectTransform, as seen by the book camera, clears the
            // current annotation highlight through OnClickOutside.
            ClickOutside clickOutside = mRoot.AddComponent<ClickOutside>();
            clickOutside.Init(mRoot.GetComponent<RectTransform>(), EBookCamera.Instance.Get(CameraType.Book));
            clickOutside.clickOutside += this.OnClickOutside;
            mBookCtrl = mRoot.GetComponent<BookCtrl>();
            ObjectDataMgr.GetInstance().SetBookRoot(mRoot);
            mUiParserEvent = mRoot.GetComponent<UIParserEvent>();
            // The handlers are wired only when the root carries a UIParserEvent. Mouse down, drag
            // and up from it drive ObjectSelectMgr. The text drag and select events it raises then
            // reach the annotation layer, the magnifier and the selection menu.
            if (mUiParserEvent)
            {
                annotation.EAnnoMain.Instance.clickSearch += DlgWindowMgr.GetInstance().OpenBaiduSearch;
                annotation.EAnnoMain.Instance.clickCopy += DlgWindowMgr.GetInstance().CopyText;
                annotation.EAnnoMain.Instance.clickSave += OnSaveNote;
                annotation.EAnnoMain.Instance.clickUnderline += OnClickUnderline;
                basecode.MonoSingleton<MouseMsgDispatcher>.Instance.RegistHandler(SelectObjectParse.Instance);
                basecode.MonoSingleton<MouseMsgDispatcher>.Instance.RegistHandler(this);
                UIParserEvent.MouseLDown += ObjectSelectMgr.Instance.OnPointerDown;
                UIParserEvent.MouseLDrag += ObjectSelectMgr.Instance.OnDrag;
                UIParserEvent.MouseLUp += ObjectSelectMgr.Instance.OnPointerUp;
                SelectObjectParse.Instance.clickObjectHandler += OnClickImageBook;
                SelectObjectParse.Instance.clickVrHandler += OnClickVrBook;
                SelectObjectParse.Instance.clickVideoHandler += OnClickVideoBook;
                SelectObjectParse.Instance.clickBtnHandler += OnShowObjClick;
                SelectObjectParse.Instance.clickImageBtnHandler += OnClickImageBtn;
                SelectObjectParse.Instance.clickCourseHandler += OnClickCourseBtn;
                SelectObjectParse.Instance.cbClickGoodQuestion += OnClickGoodQuestion;
                SelectObjectParse.Instance.clickCataReourceHandler += OnClickCataResourceBtn;
                SelectObjectParse.Instance.cbClickForum += OnClickForumBtn;
                SelectObjectParse.Instance.clickGotoPageHandler += HandleGotoPage;
                SelectObjectParse.Instance.clickLannerexGameHandler += HandleOpenLannerexGame;
                SelectObjectParse.Instance.clickLannerexPcGameHandler += HandleOpenLannerexPcGame;
                SelectObjectParse.Instance.clickLanbeTecPcHandler += HandleOpenLanbeTecPcGame;
                SelectObjectParse.Instance.clickPhysicsLabPcHandler += HandleOpenPhysicsLabPcGame;
                SelectObjectParse.Instance.clickUrlHandler += HandleOpenUrl;
                SelectObjectParse.Instance.clickReadText += HandleReadText;
                SelectObjectParse.Instance.clickWordsCard += HandleWordsCard;
                SelectObjectParse.Instance.click3DModelHandle += OnClick3DModel;
                SelectObjectParse.Instance.clickActivitycourseWeb += OnClickActivitycourseWeb;
                ObjectSelectMgr.Instance.dragTextHandler += annotation.EAnnoMain.Instance.OnDragUiText;
                ObjectSelectMgr.Instance.dragTextHandler += OpenMagnifier;
                ObjectSelectMgr.Instance.selectTextHandler += OnSelectUIText;
            }
            // Before a flip, audio and video on the current page are paused. After a flip, page
            // anchors are reset and OnFilpFinish moves the controller's page index.
            book.GetBookView().RegisterBeforeFilpActon(PauseAudio);
            book.GetBookView().RegisterBeforeFilpActon(num => PauseVideo());
            book.GetBookView().RegisterAfterFilpActon(ResetBookAnchor);
            MessageHelper.AddListener("PageDragPageSuccess", OnPageDragPageSuccess);
            // Each completed page jump refreshes the page targets, so selection and annotation
            // follow the newly shown page.
            book.OnGotoPageFinish += () => SetPageTarget();
            MessageHelper.AddListener<float, float>("BookSizeChange", OnBookSizeChange);
            book.GetBookView().RegisterAfterFilpActon(OnFilpFinish);
            // Primes ObjectDataMgr with the page that is visible at startup.
            SetPageTarget();
        }

        /// <summary>
        /// Reports a save-note action for the current book's name and guid.
        /// </summary>
        private void OnSaveNote()
        {
            EBookInfo info = EBookMain.Instance.GetBookInfo();
            CloudAtlas.SelecttoolSaveNote(info.Name, info.Guid);
        }

        /// <summary>
        /// Reports an underline action for the current book's name and guid.
        /// </summary>
        private void OnClickUnderline()
        {
            EBookInfo info = EBookMain.Instance.GetBookInfo();
            CloudAtlas.SelecttoolUnderline(info.Name, info.Guid);
        }

        /// <summary>
        /// Tears down what InitBookPlugins set up. The book root is re-shown first in case a web
        /// page had hidden it. The controller is cleared last, because the steps before it still
        /// read its Guid and Book.
        /// </summary>
        public void ExitBookPlugin()
        {
            SetBookActive(true);
            NoteSignMgr.Instance.DestroyNoteSign();
            BookMgr.GetInstance().DelBook(BookController.EBookController.GetInstance().Guid);
            //刷新作者朗读状态,为了取消上个文件播放.
            EBookWindow.AIUtil.Instance.Destroy();
            WebPlayerMgr.Instance().CloseAllDlgWebPage();
            FrameworkUIManager.GetInstance().CloseAllWnd();
            // Uses the same condition as InitBookPlugins, so handlers are removed only if they
            // were added.
            if (mUiParserEvent)
            {
                annotation.EAnnoMain.Instance.clickSearch -= DlgWindowMgr.GetInstance().OpenBaiduSearch;
                annotation.EAnnoMain.Instance.clickCopy -= DlgWindowMgr.GetInstance().CopyText;
                annotation.EAnnoMain.Instance.clickSave -= OnSaveNote;
                annotation.EAnnoMain.Instance.clickUnderline -= OnClickUnderline;
                basecode.MonoSingleton<MouseMsgDispatcher>.Instance.RemoveHandler(this);
                basecode.MonoSingleton<MouseMsgDispatcher>.Instance.RemoveHandler(SelectObjectParse.Instance);
                UIParserEvent.MouseLDown -= ObjectSelectMgr.Instance.OnPointerDown;
                UIParserEvent.MouseLDrag -= ObjectSelectMgr.Instance.OnDrag;
                UIParserEvent.MouseLUp -= ObjectSelectMgr.Instance.OnPointerUp;
                SelectObjectParse.Instance.clickObjectHandler -= OnClickImageBook;
                SelectObjectParse.Instance.clickVrHandler -= OnClickVrBook;
                SelectObjectParse.Instance.clickVideoHandler -= OnClickVideoBook;
                SelectObjectParse.Instance.clickBtnHandler -= OnShowObjClick;
                SelectObjectParse.Instance.clickImageBtnHandler -= OnClickImageBtn;
                SelectObjectParse.Instance.clickCourseHandler -= OnClickCourseBtn;
                SelectObjectParse.Instance.cbClickGoodQuestion -= OnClickGoodQuestion;
                SelectObjectParse.Instance.cbClickForum -= OnClickForumBtn;
                SelectObjectParse.Instance.clickCataReourceHandler -= OnClickCataResourceBtn;
                SelectObjectParse.Instance.clickGotoPageHandler -= HandleGotoPage;
                SelectObjectParse.Instance.clickLannerexGameHandler -= HandleOpenLannerexGame;
                SelectObjectParse.Instance.clickLannerexPcGameHandler -= HandleOpenLannerexPcGame;
                SelectObjectParse.Instance.clickLanbeTecPcHandler -= HandleOpenLanbeTecPcGame;
                SelectObjectParse.Instance.clickPhysicsLabPcHandler -= HandleOpenPhysicsLabPcGame;
                SelectObjectParse.Instance.clickActivitycourseWeb -= OnClickActivitycourseWeb;
                SelectObjectParse.Instance.clickReadText -= HandleReadText;
                SelectObjectParse.Instance.clickWordsCard -= HandleWordsCard;
                SelectObjectParse.Instance.click3DModelHandle -= OnClick3DModel;
                ObjectSelectMgr.Instance.dragTextHandler -= OpenMagnifier;
                ObjectSelectMgr.Instance.dragTextHandler -= annotation.EAnnoMain.Instance.OnDragUiText;
                ObjectSelectMgr.Instance.selectTextHandler -= OnSelectUIText;
                SelectObjectParse.Instance.clickUrlHandler -= HandleOpenUrl;
            }
            MessageHelper.RemoveListener<float, float>("BookSizeChange", OnBookSizeChange);
            var book = BookController.EBookController.GetInstance().Book;
            if (book != null)
            {
                book.GetBookView().RemoveBeforeFilpActon(PauseAudio);
                book.GetBookView().RemoveBeforeFilpActon(num => PauseVideo());
                MessageHelper.RemoveListener("PageDragPageSuccess", OnPageDragPageSuccess);
                // Only EPUB books opened a catalogue, so only they close one.
                if (book.GetBookType() == EBookFormat.EPUB)
                {
                    CatalogueMgr.GetInstance().CloseCatalogue();
                }
            }
            BookController.EBookController.GetInstance().Clear();
        }
        /// <summary>
        /// Toggles the topmost ancestor of the BookCtrl, not just the book view. This hides or
        /// shows the whole hierarchy the book lives in.
        /// </summary>
        public void SetBookActive(bool flag)
        {
            if (mBookCtrl && mBookCtrl.transform.root)
            {
                mBookCtrl.transform.root.gameObject.SetActive(flag);
            }
        }
        /// <summary>
        /// The question manager reads its configuration from a path relative to StreamingAssets.
        /// </summary>
        private void InitAI()
        {
            EBookWindow.AIUtil.Instance.Init();
            EBookWindow.AICharacterManager.Instance.Init();
            // Path.Combine joins StreamingAssets with the manager's relative config path, so the
            // file must ship inside StreamingAssets.
            AI.AIQuestionManager.Instance.Init(System.IO.Path.Combine(Application.streamingAssetsPath, AI.AIQuestionManager.CONFIG_RELATIVE_PATH));
        }

        /// <summary>
        /// Runs on text drag. It opens the magnifier dialog and gives it the book camera.
        /// HandlePointerUp closes it again when the mouse is released.
        /// </summary>
        private void OpenMagnifier(List<ObjectData> objectDatas)
        {
            if (objectDatas == null || objectDatas.Count == 0)
            {
                return;
            }
            DlgMagnifier dlg = FrameworkUIManager.GetInstance().OpenWnd<DlgMagnifier>(false) as DlgMagnifier;
            if (dlg)
            {
                Camera camera = EBookCamera.Instance.Get(CameraType.Book);
                dlg.SetCamera(camera);
            }
        }
        /// <summary>
        /// Pushes the roots and chapter elements of the current view into ObjectDataMgr, so hit
        /// tests, media lookups and annotations use the visible page. A null list leaves the
        /// previous data in place. Afterwards the annotation layer reloads its elements and the
        /// previous-page state is refreshed.
        /// </summary>
        public void SetPageTarget()
        {
            List<GameObject> list = BookController.EBookController.GetInstance().GetCurViewRoot();
            if (list != null)
            {
                ObjectDataMgr.GetInstance().SetCurRoots(list);
            }
            List<EBookConvertPlugin.Scripts.ChapterElement.IElement> elements = BookController.EBookController.GetInstance().GetCurElements();
            if (elements != null)
            {
                ObjectDataMgr.GetInstance().SetCurData(elements);
            }
            annotation.EAnnoMain.Instance.SetBookElements();
            DlgWindowMgr.GetInstance().OpenPre();
        }
        /// <summary>
        /// Clears the annotation highlight only when a selection exists and holds at least one
        /// object.
        /// </summary>
        public void OnClickOutside()
        {
            if (annotation.EAnnoMain.Instance.mCurtSelectObject == null)
            {
                return;
            }
            if (annotation.EAnnoMain.Instance.mCurtSelectObject.Count > 0)
                annotation.EAnnoMain.Instance.ResetHighlight();
        }
        /// <summary>
        /// Zooms a clicked image. The object needs an Image with a sprite; otherwise nothing opens.
        /// </summary>
        private void OnClickImageBook(GameObject imageGo)
        {
            if (imageGo == null)
            {
                return;
            }
            var image = imageGo.GetComponent<Image>();
            if (image == null || image.sprite == null)
            {
                return;
            }
            DlgImageZoomInWindow dlg = FrameworkUIManager.GetInstance().OpenWnd<DlgImageZoomInWindow>(false) as DlgImageZoomInWindow;
            if (dlg)
            {
                dlg.SetSprite(image.sprite);
            }
        }
        /// <summary>
        /// Zooms an image identified by guid. An empty or null guid is ignored.
        /// </summary>
        private void OnClickImageBtn(string guid)
        {
            if (string.IsNullOrEmpty(guid))
            {
                return;
            }
            DlgImageZoomInWindow dlg = FrameworkUIManager.GetInstance().OpenWnd<DlgImageZoomInWindow>(false) as DlgImageZoomInWindow;
            if (dlg)
            {
                dlg.SetSprite(guid);
            }
        }
        /// <summary>
        /// Shows a localized hint in place of VR content, whatever value was clicked.
        /// </summary>
        private void OnClickVrBook(string value)
        {
            DlgHint dlg = FrameworkUIManager.GetInstance().OpenWnd<DlgHint>(false) as DlgHint;
            if (dlg)
            {
                dlg.SetContent("DlgEBookWindow_VRGlass");
            }
        }
        /// <summary>
        /// Opens the video dialog for a non-empty file path.
        /// </summary>
        private void OnClickVideoBook(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                return;
            }
            DlgVideo dlg = FrameworkUIManager.GetInstance().OpenWnd<DlgVideo>(false) as DlgVideo;
            if (dlg)
            {
                dlg.SetVideoPath(filePath);
            }
        }
        private void OnClick3DModel(string guid)
        {
            OnShowObjClick(guid);
        }
        /// <summary>
        /// Shows a 3D model asset in the model panel. The guid is first cut at the first line
        /// break, then fetched and loaded asynchronously. The result is parented under the model
        /// camera and sized by Set3DModelParameter. The flag chooses between bounds-centred and
        /// origin placement.
        /// </summary>
        public void OnShowObjClick(string guid, bool flag = true)
        {
            // Trim runs first, so a line break can no longer sit at index 0. For example, "
            // abc\r\ndef " becomes "abc\r\ndef", the break is found at index 3, and the guid
            // becomes "abc". The second search catches a lone carriage return.
            guid = guid.Trim();
            var index = guid.IndexOf("\r\n");
            if (index > 0)
            {
                guid = guid.Remove(index);
            }
            index = guid.IndexOf("\r");
            if (index > 0)
            {
                guid = guid.Remove(index);
            }
            // The model camera's transform is the parent of every loaded model, so the model is
            // shown by that camera.
            Transform parentObj = EBookCamera.Instance.Get(CameraType.Model).transform;
            if (parentObj == null)
            {
                return;
            }

            DlgBookPanel dlg = FrameworkUIManager.GetInstance().OpenWnd<DlgBookPanel>(false) as DlgBookPanel;
            if (dlg == null)
            {
                return;
            }
            // A white blur mask sits behind the panel. The panel's close handler removes the mask
            // and the shared light.
            var param = new PublicMask.PublicMaskInfo();
            param.Material = PublicMask.Instance.BackBlurMat;
            param.ImageColor = new Color(1, 1, 1, 1);
            param.SiblingIndex = -1;
            PublicMask.Instance.OpenPanel(typeof(DlgBookPanel).Name, param);
            dlg.clickBtnClose += () =>
            {
                PublicMask.Instance.ClosePanel(typeof(DlgBookPanel).Name);
                if (mLight)
                {
                    GameObject.Destroy(mLight);
                }
            };
            // An error from GetAssetFile is only logged; the load below runs either way. Only a
            // load error shows the failure text on the dialog.
            ResFactory.Instance.GetAssetFile(guid,
            (GetResult) =>
            {
                if (!string.IsNullOrEmpty(GetResult.Error))
                {
                    Debug.LogError("GetAssetFile Error" + GetResult.Error);
                }
                ResFactory.Instance.LoadRes(LoaderResType.Asset, guid,
                    (loadResult) =>
                {
                    if (!string.IsNullOrEmpty(loadResult.errorMsg))
                    {
                        dlg.SetText("BookPanel_LoadFail");
                        dlg.SetProgressActive(false);
                        Debug.LogError(loadResult.errorMsg);
                        return;
                    }
                    if (loadResult.Get() == null)
                    {
                        return;
                    }
                    // The dialog is checked again because the load callback may arrive after the
                    // window has gone.
                    if (dlg == null)
                    {
                        return;
                    }
                    dlg.SetLoadingActive(false);

                    if (mLight == null)
                    {
                        mLight = new GameObject();
                        Light light = mLight.AddComponent<Light>();
                        light.type = LightType.Directional;
                    }
                    // Each model instance gets its own rotate/scale component. The panel's reset
                    // button resets that component, and closing the panel destroys that instance.
                    GameObject go = GameObject.Instantiate(loadResult.Get() as GameObject);
                    ModelRotationScaling mrs = go.AddComponent<ModelRotationScaling>();
                    Set3DModelParameter(go, parentObj, flag);
                    dlg.clickBtnReset += mrs.Reset;
                    dlg.clickBtnClose += () =>
                    {
                        GameObject.Destroy(go);
                    };
                }, null);
            }, null);
        }
        /// <summary>
        /// Places a model in front of its parent. The model is moved to the "Book3DModel" layer,
        /// turned toward the parent and re-parented. It is then pushed along the parent's local z
        /// by twice its largest bounds side. For example, bounds size (0.5, 2, 1) gives a distance
        /// of 4.
        /// </summary>
        private void Set3DModelParameter(GameObject go, Transform parent, bool flag = true)
        {
            if (go == null || parent == null)
            {
                return;
            }
            float maxSideLen = 1f;
            Util.SetObjLayer(go, "Book3DModel");
            go.transform.LookAt(parent);
            go.transform.SetParent(parent);
            Bounds bo = ObjectBoundsMgr.Instance().GetBounds(go.transform);
            maxSideLen = Mathf.Max(bo.size.x, bo.size.y, bo.size.z);
            // With the flag set, x and y are offset by the negated bounds centre to pull the
            // model's centre onto the parent's axis. Without it, the model origin sits on that
            // axis.
            if (flag)
            {
                Vector3 center = bo.center;
                go.transform.localPosition = new Vector3(-center.x, -center.y, maxSideLen * 2);
            }
            else
            {
                go.transform.localPosition = new Vector3(0, 0, maxSideLen * 2);
            }
        }
        #region Jump to WebPlayerPlugin
        /// <summary>
        /// Builds a course URL from the configured domain and project code for the current
        /// language. Any language other than "en-US" uses the "-Zh" settings, which are also the
        /// defaults read above the switch. The URL is then opened under the web-page mask.
        /// </summary>
        private void OnClickCourseBtn(string courseId)
        {
            string domain = UrlConfigMgr.Instance.GetParamValueFromLocal("Course-Domain-Zh");
            string projectCode = UrlConfigMgr.Instance.GetParamValueFromLocal("Project-Code-Zh");
            string lanCode = EBookLanguageManager.GetInstance().GetLanguageByCode();
            switch (lanCode)
            {
                case "zh-CN":
                    domain = UrlConfigMgr.Instance.GetParamValueFromLocal("Course-Domain-Zh");
                    projectCode = UrlConfigMgr.Instance.GetParamValueFromLocal("Project-Code-Zh");
                    break;
                case "en-US":
                    domain = UrlConfigMgr.Instance.GetParamValueFromLocal("Course-Domain-Us");
                    projectCode = UrlConfigMgr.Instance.GetParamValueFromLocal("Project-Code-Us");
                    break;
            }
            string url = CalculateUrl.CalcCourseUrl(domain, projectCode, courseId);
            OpenUrl(url);
            OpenPublicMask();
        }

        /// <summary>
        /// Opens the question page for an app and module under the web-page mask.
        /// </summary>
        private void OnClickGoodQuestion(string appId, string moduleId)
        {
            string url = CalculateUrl.CalcGoodQuestionUrl(appId, moduleId);
            OpenUrl(url);
            OpenPublicMask();
        }

        /// <summary>
        /// Maps "zh-CN" to "zh" and "en-US" to "en" for the forum URL. Any other language code is
        /// passed through unchanged.
        /// </summary>
        private void OnClickForumBtn(string moduleId)
        {
            string lanCode = EBookLanguageManager.GetInstance().GetLanguageByCode();
            switch (lanCode)
            {
                case "zh-CN":
                    lanCode = "zh";
                    break;
                case "en-US":
                    lanCode = "en";
                    break;
            }
            string url = CalculateUrl.CalcForumsUrl(lanCode, moduleId);
            OpenUrl(url);
            OpenPublicMask();
        }
        /// <summary>
        /// Starts the "SelecttoolClick" timer and reports the click. OnCloseWebPage stops the timer
        /// and reports the elapsed time when the page closes. Domain and project code are chosen by
        /// language exactly as in OnClickCourseBtn.
        /// </summary>
        private void OnClickCataResourceBtn(string courseId, string cata_type, string cata_id, string resource_id)
        {
            EBookTimer.Instance().Start("SelecttoolClick");
            EBookInfo info = EBookMain.Instance.GetBookInfo();
            CloudAtlas.SelecttoolClick(info.Name, info.Guid);

            string domain = UrlConfigMgr.Instance.GetParamValueFromLocal("Course-Domain-Zh");
            string projectCode = UrlConfigMgr.Instance.GetParamValueFromLocal("Project-Code-Zh");
            string lanCode = EBookLanguageManager.GetInstance().GetLanguageByCode();
            switch (lanCode)
            {
                case "zh-CN":
                    domain = UrlConfigMgr.Instance.GetParamValueFromLocal("Course-Domain-Zh");
                    projectCode = UrlConfigMgr.Instance.GetParamValueFromLocal("Project-Code-Zh");
                    break;
                case "en-US":
                    domain = UrlConfigMgr.Instance.GetParamValueFromLocal("Course-Domain-Us");
                    projectCode = UrlConfigMgr.Instance.GetParamValueFromLocal("Project-Code-Us");
                    break;
            }
            string url = CalculateUrl.CalcCataResourseUrl(domain, projectCode, courseId, cata_type, cata_id, resource_id);
            OpenUrl(url);
            OpenPublicMask();
        }

        /// <summary>
        /// Hides the book window's menus, page-turn areas and side drawers, and covers the web
        /// player canvas with a grey blur mask. It also subscribes a close handler that restores
        /// those controls and removes the mask. It returns early unless both the web page and book
        /// dialogs exist, so OpenUrl must have opened the page before this runs.
        /// </summary>
        public void OpenPublicMask()
        {
            DlgWebPage dlgWebPage = FrameworkUIManager.GetInstance().GetPDType<DlgWebPage>();
            EBookWindow.DlgEBookWindow ebook = FrameworkUIManager.GetInstance().GetPDType<EBookWindow.DlgEBookWindow>();
            if (dlgWebPage == null || ebook == null)
            {
                return;
            }
            // The same mask name is used to open and close, so the close handler removes exactly
            // this panel.
            string maskName = "WebPageUnifyMask";
            dlgWebPage.SetActiveStudyTaskCloseBtn(true);
            
            //网站页面关闭
            dlgWebPage.clickClose += () =>
            {
                SetBookActive(true);
                ebook.RecoverBottomMenuActive();
                ebook.RecoverRightPageCheckAreaActive();
                ebook.RecoverLeftPageCheckAreaActive();
                ebook.RecoverExitFullScreenBtnActive();
                ebook.RecoverLeftPageturnGroupActive();
                ebook.RecoverRightPageturnGroupActive();
                FrameworkUIManager.GetInstance().ShowDlg<DlgLeftDrawerPanel>(true);
                FrameworkUIManager.GetInstance().ShowDlg<DlgRightDrawerPanel>(true);
                PublicMask.Instance.ClosePanel(maskName);
            };
            ebook.SetActiveBottomMenu(false);
            ebook.SetActiveRightPageCheckArea(false);
            ebook.SetActiveLeftPageCheckArea(false);
            ebook.SetActiveExitFullScreenBtn(false);
            ebook.SetActiveLeftPageturnGroup(false);
            ebook.SetActiveRightPageturnGroup(false);
            FrameworkUIManager.GetInstance().ShowDlg<DlgLeftDrawerPanel>(false);
            FrameworkUIManager.GetInstance().ShowDlg<DlgRightDrawerPanel>(false);
            var param = new PublicMask.PublicMaskInfo();
            param.ImageColor = new Color(0.6f, 0.6f, 0.6f, 1f);
            param.Material = PublicMask.Instance.BackBlurMat;
            // Sibling index 0 puts the mask first under the web player canvas, which draws it
            // beneath the canvas's other children.
            param.SiblingIndex = 0;
            param.Canvas = WebPlayerMgr.Instance().GetCanvas().transform;
            PublicMask.Instance.OpenPanel(maskName, param);
        }

        /// <summary>
        /// Jumps to a page number given as text. Text that int.TryParse rejects is ignored.
        /// </summary>
        private void HandleGotoPage(string str)
        {
            int page;
            if (int.TryParse(str, out page))
            {
                DlgWindowMgr.GetInstance().OnClickGoTo(page);
            }
        }

        /// <summary>
        /// The URL callback is assigned, not added, so it replaces any earlier one before the
        /// request is sent. When the H5 game URL arrives, it is opened under the web-page mask.
        /// </summary>
        protected void HandleOpenLannerexGame(string strLannerexGameId)
        {
            LannerexFunc.Instance.cbGameUrl = (gameUrl) =>
            {
                Instance().OpenUrl(gameUrl);
                OpenPublicMask();
            };
            LannerexFunc.Instance.RequestH5GameUrl(strLannerexGameId, ProductType.eEpubGame, 4);
        }

        /// <summary>
        /// Opens the PC version of the game directly, with no web page or mask.
        /// </summary>
        protected void HandleOpenLannerexPcGame(string strLannerexGameId)
        {
            LannerexFunc.Instance.OpenPcGame(strLannerexGameId, ProductType.eEpubGame, 4);
        }

        protected void HandleOpenLanbeTecPcGame(string strLannerexGameId)
        {
            LanbeTecFunc.Instance.OpenLanbeTecCopyMap(strLannerexGameId);
        }

        protected void HandleOpenPhysicsLabPcGame(string lab)
        {
            PhysicsLabFunc.Instance.OpenPhysicsLab(lab);
        }

        /// <summary>
        /// Opens a raw link under the web-page mask.
        /// </summary>
        private void HandleOpenUrl(string obj)
        {
            OpenUrl(obj);
            OpenPublicMask();
        }

        /// <summary>
        /// Passes the text to the AI helper's Speak method.
        /// </summary>
        private void HandleReadText(string readText)
        {
            EBookWindow.AIUtil.Instance.Speak(readText);
        }

        /// <summary>
        /// Builds the word-card URL from the localization system's current language code, not from
        /// EBookLanguageManager.
        /// </summary>
        private void HandleWordsCard(string wordsCardId)
        {
            string url = CalculateUrl.CalcWordsCardUrl(LocalizationManager.CurrentLanguageCode, wordsCardId);
            OpenUrl(url);
            OpenPublicMask();
        }

        #endregion
        /// <summary>
        /// Copies the selected objects into the annotation layer and builds an annotation for them.
        /// It then opens the selection menu at the end index of the last selected object. The
        /// menu's overlap flag is inverted, so an overlap with an existing text annotation passes
        /// false. An empty or null list is ignored, which also keeps count - 1 in range.
        /// </summary>
        private void OnSelectUIText(List<ObjectData> objectDatas)
        {
            if (objectDatas == null || objectDatas.Count <= 0)
            {
                return;
            }
            annotation.EAnnoMain.Instance.mCurtSelectObject = new List<ObjectData>(objectDatas);
            annotation.EAnnotation anno = annotation.EAnnoMain.Instance.CreateCurSelectAnno();
            bool over = annotation.EAnnoMain.Instance.IsOverlapTextAnnotation();
            int count = objectDatas.Count;
            ObjectData objectData = objectDatas[count - 1];
            if (objectData == null)
            {
                Debug.LogError("objectData is null");
                return;
            }
            Vector3 worldPos = annotation.EAnnoMain.Instance.CalcMenuPosition(objectData.mObj, objectData.mEndIndex);
            annotation.MenuMgr.Instance.OpenMenu(anno, worldPos, !over, true);
        }
        /// <summary>
        /// Hides the book root, opens the page with callbacks for close, navigation and in-page
        /// clicks, and shows the URL mask for this address.
        /// </summary>
        public void OpenUrl(string url)
        {
            SetBookActive(false);
            WebPlayerMgr.Instance().OpenWebPage(url, OnCloseWebPage, OnUrlResponse, OnClickResponse);
            Utils.MonoSingleton<WebPageMask>.Instance.ShowUrlMask(url);
        }
        /// <summary>
        /// Closes any open EPUB web dialog before opening a new one, so at most one is open through
        /// this call.
        /// </summary>
        public void OpenEpubUrl(string url)
        {
            FrameworkUIManager.GetInstance().CloseWnd<DlgEpubWeb>();
            DlgEpubWeb dlg = FrameworkUIManager.GetInstance().OpenWnd<DlgEpubWeb> (false) as DlgEpubWeb;
            if (dlg) {
                dlg.OpenUrl (url);
            }
        }
        /// <summary>
        /// Stops the timer started by a tracked click and reports its span. It closes every web
        /// page dialog, hides the most recent URL mask and shows the book again.
        /// </summary>
        private void OnCloseWebPage()
        {
            EBookTimer.Instance().Stop("SelecttoolClick");
            string time = EBookTimer.Instance().GetTimeSpan("SelecttoolClick");
            EBookInfo info = EBookMain.Instance.GetBookInfo();
            CloudAtlas.SelecttoolClickOut(info.Name, info.Guid, time);
            WebPlayerMgr.Instance().CloseAllDlgWebPage();
            Utils.MonoSingleton<WebPageMask>.Instance.HideLastUrlMask();
            SetBookActive(true);
        }
        /// <summary>
        /// Runs when the web page navigates. It resizes the page render and shows the mask for the
        /// new URL; an empty URL is ignored.
        /// </summary>
        private void OnUrlResponse(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                return;
            }
            DlgWebPage dlg = FrameworkUIManager.GetInstance().GetPDType<DlgWebPage> ();
            if (dlg) {
                dlg.ChangeRenderSize();
            }
            Utils.MonoSingleton<WebPageMask>.Instance.ShowUrlMask(url);
        }
        /// <summary>
        /// An event id sent back from the web page is treated as a model guid and shown in the 3D
        /// model panel.
        /// </summary>
        private void OnClickResponse(EventData data)
        {
            if (data == null || string.IsNullOrEmpty(data.id))
            {
                return;
            }
            OnShowObjClick(data.id);
        }
        /// <summary>
        /// Runs after each flip and zeroes the offsets of the two visible page sides, so they fill
        /// their paper again. It resets the back of the previous paper and the front of the current
        /// one. For example, with currentPaper 3, papers[2].Back and papers[3].Front are reset. An
        /// index outside the papers array returns early.
        /// </summary>
        public void ResetBookAnchor(int changNum)
        {
            if (mBookCtrl)
            {
                BookPro bp = mBookCtrl.GetComponent<BookPro>();
                if (bp && bp.papers != null)
                {
                    if (bp.currentPaper < 0 || bp.currentPaper >= bp.papers.Length)
                    {
                        return;
                    }
                    // The previous paper exists only when currentPaper is at least 1, so the first
                    // paper has no back side to reset.
                    if (bp.currentPaper - 1 >= 0 &&
                        bp.papers[bp.currentPaper - 1] != null &&
                        bp.papers[bp.currentPaper - 1].Back != null)
                    {
                        RectTransform rectTransform = bp.papers[bp.currentPaper - 1].Back.GetComponent<RectTransform>();
                        rectTransform.offsetMin = Vector2.zero;
                        rectTransform.offsetMax = Vector2.zero;
                    }
                    if (bp.papers[bp.currentPaper] != null &&
                        bp.papers[bp.currentPaper].Front != null)
                    {
                        RectTransform rectTransform = bp.papers[bp.currentPaper].Front.GetComponent<RectTransform>();
                        rectTransform.offsetMin = Vector2.zero;
                        rectTransform.offsetMax = Vector2.zero;
                    }
                }
            }
        }

        public string GetCurrentPageContent()
        {
            return string.Empty;
        }

        /// <summary>
        /// Pauses every video player registered on the current page in ObjectDataMgr. Objects
        /// without the component are skipped.
        /// </summary>
        private void PauseVideo()
        {
            List<GameObject> listGo = ObjectDataMgr.GetInstance().GetSpecifiedObject(ObjType.Video);
            if (listGo == null || listGo.Count <= 0)
            {
                return;
            }
            for (int i = 0; i < listGo.Count; i++)
            {
                VideoPlayer vp = listGo[i].GetComponent<VideoPlayer>();
                if (vp == null)
                    continue;
                vp.Pause();
            }
        }

        /// <summary>
        /// Pauses audio the same way. The int parameter matches the before-flip action signature;
        /// OnPageDragPageSuccess passes 0.
        /// </summary>
        private void PauseAudio(int changeNum)
        {
            List<GameObject> listGo = ObjectDataMgr.GetInstance().GetSpecifiedObject(ObjType.Audio);
            if (listGo == null || listGo.Count <= 0)
            {
                return;
            }
            for (int i = 0; i < listGo.Count; i++)
            {
                AudioPlayer ap = listGo[i].GetComponent<AudioPlayer>();
                if (ap == null)
                    continue;
                ap.Pause();
            }
        }
        /// <summary>
        /// Adds a full-stretch "ObjectSelect" overlay next to the book root. As first sibling it is
        /// drawn before the book in the UI hierarchy.
        /// </summary>
        public void CreateObjectSelect()
        {
            mGoObjectSelect = new GameObject("ObjectSelect");
            mGoObjectSelect.transform.SetParent(mRoot.transform.parent);
            mGoObjectSelect.transform.SetAsFirstSibling();
            mGoObjectSelect.AddComponent<RectTransform>();
            mGoObjectSelect.AddComponent<ObjectSelect>();
            RectTransform rt = mGoObjectSelect.GetComponent<RectTransform>();
            rt.anchorMin = new Vector2(0, 0);
            rt.anchorMax = new Vector2(1f, 1f);
            rt.localScale = Vector3.one;
            rt.rect.Set(0, 0, 0, 0);
        }
        private void DestroyObjectSelect()
        {
            GameObject.Destroy(mGoObjectSelect);
        }
        /// <summary>
        /// Updates the controller's page index after a flip, then re-shows that page. A single
        /// adaptive view moves by changeNum, and a double view moves by twice that. For example,
        /// changeNum -1 in double view moves back 2 pages. Other view types leave the index
        /// unchanged, though GotoPage still runs.
        /// </summary>
        private void OnFilpFinish(int changeNum)
        {
            string bookGuid = BookController.EBookController.GetInstance().Guid;
            Book book = BookMgr.GetInstance().GetBook(bookGuid);
            var type = book.GetBookView().GetBookViewType();
            int cashNum = 0;
            switch (type)
            {
                case EBookViewType.AllAdaptive:
                    cashNum = changeNum;
                    BookController.EBookController.GetInstance().CurPageIndex += cashNum;
                    break;
                case EBookViewType.AllAdaptiveDouble:
                    cashNum = changeNum * 2;
                    BookController.EBookController.GetInstance().CurPageIndex += cashNum;
                    break;
            }
            // GotoPage triggers OnGotoPageFinish, which refreshes the page targets. Then the
            // previous and next buttons are updated for the new position.
            book.GotoPage(BookController.EBookController.GetInstance().CurPageIndex,
                BookController.EBookController.GetInstance().ChapterIndex);
            DlgWindowMgr.GetInstance().SetPreAndNextButton();
        }
        /// <summary>
        /// Handles a catalogue click. The chapter is loaded before its anchor is resolved to a page
        /// index. Both chapter and page are stored in the controller before the jump.
        /// </summary>
        private void OnClickNcx(string chapterName, string anchor)
        {
            Book book = BookController.EBookController.GetInstance().Book;
            IChapter chapterByName = book.GetBookFormat().GetChapterByName(chapterName);
            chapterByName.Load();
            int chapterNum = chapterByName.GetChapterIndex();
            int pageNum = chapterByName.GetPageIndexByAnchor(anchor);
            BookController.EBookController.GetInstance().ChapterIndex = chapterNum;
            BookController.EBookController.GetInstance().CurPageIndex = pageNum;
            book.GotoPage(BookController.EBookController.GetInstance().CurPageIndex,
                BookController.EBookController.GetInstance().ChapterIndex);
        }

        /// <summary>
        /// Times and reports the click like OnClickCataResourceBtn, then resolves the URL through
        /// the configuration before opening it.
        /// </summary>
        private void OnClickActivitycourseWeb(string url)
        {
            EBookTimer.Instance().Start("SelecttoolClick");
            EBookInfo info = EBookMain.Instance.GetBookInfo();
            CloudAtlas.SelecttoolClick(info.Name, info.Guid);
            url = UrlConfigMgr.Instance.CalcUrl(url);
            OpenUrl(url);
            OpenPublicMask();
        }

        /// <summary>
        /// Forwards to the EPUB controller. It is called once during init and again on each
        /// "Animation_Finish" message.
        /// </summary>
        private void AddSizeMonitor()
        {
            BookController.EPubController.GetInstance().AddSizeMonitor();
        }

        /// <summary>
        /// A size change can re-layout pages, so the page targets are refreshed; the new width and
        /// height are not used here.
        /// </summary>
        private void OnBookSizeChange(float width, float height)
        {
            SetPageTarget();
        }

        /// <summary>
        /// A page turned by dragging pauses media the same way as a button flip.
        /// </summary>
        private void OnPageDragPageSuccess()
        {
            PauseVideo();
            PauseAudio(0);
        }

        /// <summary>
        /// Takes no action on pointer down and returns false.
        /// </summary>
        public bool HandlePointerDown(Vector3 mousePosition, MOUSE_BUTTON mouseButton)
        {

            return false;
        }

        /// <summary>
        /// Closes the magnifier opened during a text drag and returns false.
        /// </summary>
        public bool HandlePointerUp(Vector3 mousePosition, MOUSE_BUTTON mouseButton)
        {
            FrameworkUIManager.GetInstance().CloseWnd<DlgMagnifier>();
            return false;
        }

        /// <summary>
        /// Finds the UI object under the mouse and lets the annotation layer handle the click. Its
        /// result is returned to the dispatcher.
        /// </summary>
        public bool HandlePointerClick(Vector3 mousePosition, MOUSE_BUTTON mouseButton)
        {
            GameObject goBase = ObsoleteFunc.GetUIGO(mousePosition);
            return annotation.EAnnoMain.Instance.OnClickBook(goBase, mousePosition);
        }
    }
}
