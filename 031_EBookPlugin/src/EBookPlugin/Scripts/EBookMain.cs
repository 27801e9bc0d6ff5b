/*
 * Acts as the scene's single entry point for the e-book app: a MonoBehaviour singleton that sets
 * up language, cameras and the paint plugin's input bridge, and moves the user between the public
 * resource hall, the personal shelf and the login flow. Picking a book in any of those panels
 * fades the panel out, copies the book's four study-space links into UrlConfigMgr and its id, name
 * and author into EBookGlobal, then enters ReadState. OpenBook drives loading: it shows DlgLoading
 * and builds the book through BookMgr, feeding progress into a ProgressAsyncOperation. On success,
 * LoadBookFinished initializes plugins and dialogs and fits the book background. CloudAtlas
 * statistics run alongside, with the EBookTimer keys "Login", "ReadbookEnter" and "ReadbookOut"
 * timing the session and book opening, while Update polls the network by ping and switches the
 * resource config between online and offline mode.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using DG.Tweening.Core;
using EBookEntityPlugin;
using EBookPlugin.EBookState;
using EBookPlugin.Scripts.BookController;
using EBookPlugin.Scripts.EBookNav;
using EBookPlugin.Scripts.EBookUI;
using EBookPlugin.Scripts.Language;
using EBookPlugin.Scripts.Loading;
using EBookPlugin.Scripts.PainterPlugin;
using EBookPlugin.Scripts.Statistic;
using EBookPlugin.Scripts.VREditor;
using EBookPlugin.Scripts.VREditor.PlayerRoam;
using EBookPlugin.Scripts.VREditor.Preview;
using EBookPlugin.Scripts.VRPlayer;
using EBookPlugin.Scripts.WebPlayer;

using EBookViewPlugin;
using lannerex;
using NDPluginsKit.UISystem;
using Context;
using basecode;
using LoginModulePlugin;
using NDPluginsKit.Util;
using UICommon;
using UnityEngine;
using UnityEngine.EventSystems;
using EBookWindow.Scripts;
using PersonResourcesPlugin.Scripts.View;
using PublicResourcesPlugin.Scripts.View;
using UICommon.MessageBox;
using utils;
using Welrazo.MessageHelper;
using VLPaint.Core;
using VL.VREditor.Paint;
using CameraType = EBookWindow.Scripts.CameraType;
using Mobile = PublicResourcesPlugin.Scripts.View.Mobile;

namespace EBookPlugin.Scripts
{
    public class EBookMain : MonoBehaviour
    {
        /// <summary>
        /// Instance is set in Awake, so it stays null until then, and if more than one EBookMain
        /// wakes, the last one replaces the earlier.
        /// </summary>
        private static EBookMain _instance;
        public static EBookMain Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// The login listener is registered before the language tables and removed again in
        /// OnDestroy, so a destroyed instance receives no further broadcasts.
        /// </summary>
        private void Awake()
        {
            _instance = this;
            // A sign-in (082's login window broadcasts it once the context holds the user) starts the statistics session.
            MessageHelper.AddListener<string>("LoginModule_Login", OnLoginModuleLogin);
            InitLanguage();
        }

        private void OnDestroy()
        {
            MessageHelper.RemoveListener<string>("LoginModule_Login", OnLoginModuleLogin);
        }

        /// <summary>
        /// The broadcast payload is ignored; the user id is read from the application context
        /// bundle instead.
        /// </summary>
        private void OnLoginModuleLogin(string userInfo)
        {
            CloudAtlasLogin();
        }

        /// <summary>
        /// One shared EBookInfo is reused for every book opened by id; its fields are overwritten
        /// each time, and it is what GetBookInfo and the ReadbookEnter statistics report.
        /// </summary>
        private EBookInfo _eBookInfo = new EBookInfo();
        /// <summary>
        /// Replaced by each OpenBook call; its ProID keys both progress stages, so LoadBookFinished
        /// works with the operation of the most recent open.
        /// </summary>
        private ProgressAsyncOperation operation;

        /// <summary>
        /// Name and author may be null; a null or empty id makes OpenBook return before anything is
        /// timed or shown, though lastBookResId and the shared info have already been overwritten.
        /// </summary>
        public void OpenBookById(string bookResId, string bookName = null, string bookAuthor = null)
        {
            EBookUtils.lastBookResId = bookResId;
            _eBookInfo.Guid = bookResId;
            _eBookInfo.Name = bookName;
            _eBookInfo.Author = bookAuthor;
            OpenBook(_eBookInfo);
        }

        /// <summary>
        /// Both the config file and the cache folder live under StreamingAssets/StatisticPlugins.
        /// </summary>
        public void InitCloudAtlas()
        {
            string path = Application.streamingAssetsPath + "/StatisticPlugins/CloudConfig.json";
            string cache = Application.streamingAssetsPath + "/StatisticPlugins";
            CloudAtlas.Init(path, cache);
        }

        /// <summary>
        /// Without a bundle nothing happens: no Login timer starts and no login is reported.
        /// </summary>
        public void CloudAtlasLogin()
        {
            var bundle = ApplicationContext.Instance.GetBundle();
            if (bundle != null)
            {
                string userID = bundle.GetValue<string>("UserInfo.UserId");
                EBookTimer.Instance().Start("Login");
                CloudAtlas.Login(userID);
                CloudAtlas.LoginTime(userID, EBookTimer.GetCurrentDateTime());
            }
        }

        /// <summary>
        /// The logout is sent before the bundle check, so it goes out even without a bundle; only
        /// the logout-time record, which needs the user id, depends on it. Used by LoginOut and on
        /// application quit.
        /// </summary>
        private void CloudAtlasQuit()
        {
            CloudAtlas.LogOut();
            EBookTimer.Instance().Stop("Login");
            var timeSpan = EBookTimer.Instance().GetTimeSpan("Login");
            var bundle = ApplicationContext.Instance.GetBundle();
            if (bundle != null)
            {
                CloudAtlas.LoginOutTime(bundle.GetValue<string>("UserInfo.UserId"), EBookTimer.GetCurrentDateTime(),
                    timeSpan);
            }
        }

        private void InitLanguage()
        {
            EBookLanguageManager.GetInstance().Register();
        }

        /// <summary>
        /// Opens the public hall for the platform (the mobile book store or the desktop public
        /// resources dialog), wires its callbacks, then closes the personal panel of the same
        /// platform, so the two halls are not shown together.
        /// </summary>
        public void OpenWorkHall()
        {
            global::PublicResourcesPlugin.PublicResourcesPlugin.GetInstance().Initialize();
            if (EBookUtils.isMobile)
            {
                // OnBookItemClick is assigned and replaces any earlier handler, while
                // OnOpenBookBag is added to.
                var isTrue = FrameworkUIManager.GetInstance().OpenWnd<Mobile.DlgBookStorePanel>() as Mobile.DlgBookStorePanel;
                if (isTrue)
                {
                    isTrue.OnOpenBookBag += OpenMyWorkHall;
                    isTrue.OnBookItemClick = (bmi) =>
                    {
                        // The fade takes 2 seconds and closes the store panel only when the
                        // background alpha reaches 1; the URL setup and ReadState entry below run
                        // immediately, without waiting for the fade.
                        ChangeBg(GetCanvasGroup<Mobile.DlgBookStorePanel>(), 2f, () =>
                        {
                            FrameworkUIManager.GetInstance().CloseWnd<Mobile.DlgBookStorePanel>();
                        });
                        // InitData runs first so the chosen item's four study-space links are
                        // written onto freshly initialized URL data.
                        UrlConfigMgr.Instance.InitData();
                        UrlConfigMgr.Instance.UrlData.CourseUrl = bmi.studySpace1;
                        UrlConfigMgr.Instance.UrlData.ImportantUrl = bmi.studySpace2;
                        UrlConfigMgr.Instance.UrlData.KnowledgeUrl = bmi.studySpace3;
                        UrlConfigMgr.Instance.UrlData.StudyReportUrl = bmi.studySpace4;
                        EBookGlobal.bookResId = bmi.bookId;
                        EBookGlobal.bookName = bmi.name;
                        EBookGlobal.bookAuthor = bmi.author;
                        StateMgr.Instance.EnterState<ReadState>();
                    };
                }
            }
            else
            {
                var isTrue = FrameworkUIManager.GetInstance().OpenWnd<DlgPublicResourcesPanel>() as DlgPublicResourcesPanel;
                if (isTrue)
                {
                    isTrue.OnResOpenAction = (bmi) =>
                    {
                        ChangeBg(GetCanvasGroup<DlgPublicResourcesPanel>(), 2f, () =>
                        {
                            FrameworkUIManager.GetInstance().CloseWnd<DlgPublicResourcesPanel>();
                        });
                        UrlConfigMgr.Instance.InitData();
                        UrlConfigMgr.Instance.UrlData.CourseUrl = bmi.studySpace1;
                        UrlConfigMgr.Instance.UrlData.ImportantUrl = bmi.studySpace2;
                        UrlConfigMgr.Instance.UrlData.KnowledgeUrl = bmi.studySpace3;
                        UrlConfigMgr.Instance.UrlData.StudyReportUrl = bmi.studySpace4;
                        EBookGlobal.bookResId = bmi.bookId;
                        EBookGlobal.bookName = bmi.name;
                        EBookGlobal.bookAuthor = bmi.author;
                        StateMgr.Instance.EnterState<ReadState>();
                    };
                    isTrue.OpenMyWorkHallAction += OpenMyWorkHall;
                    isTrue.OnExitLogin += LoginOut;
                    // Records that login was started from the public hall, so OnDlgLoginClose
                    // reopens it.
                    isTrue.OnGoToLoginIn += () =>
                    {
                        m_isWorkHallLastTime = true;
                        GotoLogin();
                    };
                }
            }

            if (!EBookUtils.isMobile)
                FrameworkUIManager.GetInstance().CloseWnd<DlgPersonResuorcesPanel>();
            else
                FrameworkUIManager.GetInstance().CloseWnd<DlgMyBookBag>();
        }

        /// <summary>
        /// Clears the init flags of both resource plugins, ends the statistics session, then logs
        /// out through LoginInfoMgr.
        /// </summary>
        public void LoginOut()
        {
            global::PersonResourcesPlugin.PersonResourcesPlugin.GetInstance().isInitFinish = false;
            global::PublicResourcesPlugin.PublicResourcesPlugin.GetInstance().isInitFinish = false;
            CloudAtlasQuit();
            LoginInfoMgr.GetInstance().LogOut();
        }

        
        /// <summary>
        /// Unlike LoginOut, this logs out via LoginHelper, enables guest login and a single
        /// registered account name, and sends no CloudAtlas logout.
        /// </summary>
        public void GotoLogin()
        {
            LoginHelper.LogOut();
            LoginHelper.AddGuestLogin ();
            LoginHelper.AddRegisterAccounts (new List<string> {"Lannerex"});
            global::PersonResourcesPlugin.PersonResourcesPlugin.GetInstance().isInitFinish = false;
            global::PublicResourcesPlugin.PublicResourcesPlugin.GetInstance().isInitFinish = false;
        }

        /// <summary>
        /// Mirror of OpenWorkHall for the personal shelf: the mobile book bag or the desktop
        /// personal resources dialog, then closes the public panel of the same platform.
        /// </summary>
        public void OpenMyWorkHall()
        {
            global::PersonResourcesPlugin.PersonResourcesPlugin.GetInstance().Initialize();
            if (EBookUtils.isMobile)
            {
                var isTrue = FrameworkUIManager.GetInstance().OpenWnd<DlgMyBookBag>() as DlgMyBookBag;
                if (isTrue)
                {
                    // Added with +=, whereas the desktop branch below assigns and replaces the
                    // handler.
                    isTrue.OnResOpenAction += (bmi) =>
                    {
                        ChangeBg(GetCanvasGroup<DlgMyBookBag>(), 2f, () =>
                        {
                            FrameworkUIManager.GetInstance().CloseWnd<DlgMyBookBag>();
                        });
                        UrlConfigMgr.Instance.InitData();
                        UrlConfigMgr.Instance.UrlData.CourseUrl = bmi.studySpace1;
                        UrlConfigMgr.Instance.UrlData.ImportantUrl = bmi.studySpace2;
                        UrlConfigMgr.Instance.UrlData.KnowledgeUrl = bmi.studySpace3;
                        UrlConfigMgr.Instance.UrlData.StudyReportUrl = bmi.studySpace4;
                        EBookGlobal.bookResId = bmi.bookId;
                        EBookGlobal.bookName = bmi.name;
                        EBookGlobal.bookAuthor = bmi.author;
                        StateMgr.Instance.EnterState<ReadState>();
                    };
                    isTrue.OpenWorkHallAction += OpenWorkHall;
                }
            }
            else
            {
                var isTrue = FrameworkUIManager.GetInstance().OpenWnd<DlgPersonResuorcesPanel>() as DlgPersonResuorcesPanel;
                if (isTrue)
                {
                    isTrue.OnResOpenAction = (bmi) =>
                    {
                        ChangeBg(GetCanvasGroup<DlgPersonResuorcesPanel>(), 2f, () =>
                        {
                            FrameworkUIManager.GetInstance().CloseWnd<DlgPersonResuorcesPanel>();
                        });
                        UrlConfigMgr.Instance.InitData();
                        UrlConfigMgr.Instance.UrlData.CourseUrl = bmi.studySpace1;
                        UrlConfigMgr.Instance.UrlData.ImportantUrl = bmi.studySpace2;
                        UrlConfigMgr.Instance.UrlData.KnowledgeUrl = bmi.studySpace3;
                        UrlConfigMgr.Instance.UrlData.StudyReportUrl = bmi.studySpace4;
                        EBookGlobal.bookResId = bmi.bookId;
                        EBookGlobal.bookName = bmi.name;
                        EBookGlobal.bookAuthor = bmi.author;
                        StateMgr.Instance.EnterState<ReadState>();
                    };
                    isTrue.OpenWorkHallAction += OpenWorkHall;
                    isTrue.OnExitLogin += LoginOut;
                    isTrue.OnGoToLoginIn += () =>
                    {
                        m_isWorkHallLastTime = false;
                        GotoLogin();
                    };
                }
            }

            if (!EBookUtils.isMobile)
                FrameworkUIManager.GetInstance().CloseWnd<DlgPublicResourcesPanel>();
            else
                FrameworkUIManager.GetInstance().CloseWnd<Mobile.DlgBookStorePanel>();
        }

        /// <summary>
        /// True by default, so closing the login dialog before any panel has set this reopens the
        /// public hall; only the desktop panels' login callbacks change it.
        /// </summary>
        private bool m_isWorkHallLastTime = true;

        /// <summary>
        /// Returns the user to whichever hall the login was started from.
        /// </summary>
        public void OnDlgLoginClose()
        {
            if (m_isWorkHallLastTime)
            {
                OpenWorkHall();
            }
            else
            {
                OpenMyWorkHall();
            }
        }
        /// <summary>
        /// 获取 CanvasGroup
        /// </summary>
        /// <returns></returns>
        private CanvasGroup GetCanvasGroup<T>() where T : FrameworkBaseDlg
        {
            // When no dialog of type T is found, null comes back, and ChangeBg then does nothing
            // with it.
            var obj = FrameworkUIManager.GetInstance().GetPDType<T>();
            if (obj == null) return null;

            var canvasGroup = obj.GetComponent<CanvasGroup>();
            // A CanvasGroup is added on demand so the dialog's alpha can be tweened.
            if (canvasGroup == null)
            {
                canvasGroup = obj.gameObject.AddComponent<CanvasGroup>();
            }

            return canvasGroup;
        }
        /// <summary>
        /// 从dlg到新窗口变更背景
        /// </summary>
        private void ChangeBg(CanvasGroup canvasGroup, float time, Action finish = null)
        {
            // Needs a UI camera, a BgCanvas-tagged object with a CanvasGroup, and a non-null
            // dialog group; if any is missing, neither tween runs and finish is never called, so
            // the dialog stays open.
            if (EBookCamera.Instance.Get(CameraType.UI))
            {
                GameObject bg = GameObject.FindGameObjectWithTag("BgCanvas");
                CanvasGroup cgBgCanvas = null;
                if (bg != null)
                {
                    cgBgCanvas = bg.GetComponent<CanvasGroup>();
                }

                if (canvasGroup != null && cgBgCanvas != null)
                {
                    //设置bgcanvasGroup的值为中间部分
                    cgBgCanvas.alpha = 0.5f;

                    // Both tweens share one duration: the dialog goes from its current alpha to 0
                    // while the background rises from 0.5 to 1, so with time 2 both end after 2
                    // seconds.
                    DOTween.To(() => { return canvasGroup.alpha; },
                        x => canvasGroup.alpha = x,
                        0, time);

                    DOTween.To(() => { return cgBgCanvas.alpha; },
                        x =>
                        {
                            cgBgCanvas.alpha = x;
                            // finish is tied to the background tween reaching its end value of 1,
                            // not to the dialog fade.
                            if (x >= 1 && finish != null)
                            {
                                finish();
                            }
                        },
                        1, time);
                }
            }
        }

        /// <summary>
        /// Parents each camera under its canvas at fixed local offsets: the book camera 800 units
        /// back under BookCanvas, the UI and web player cameras 100 units back, and the model
        /// camera 10 units back in its current parent. Cameras whose canvas isn't found are left
        /// untouched.
        /// </summary>
        public void InitCamera()
        {
            var bkCanvas = GameObject.FindWithTag("BookCanvas");
            var bkCamera = EBookCamera.Instance.Get(CameraType.Book);
            var paintCamera = EBookCamera.Instance.Get(CameraType.Paint);
            if (bkCanvas)
            {
                // Inside this branch the book camera is used without a null check, so it must
                // exist whenever BookCanvas does.
                bkCanvas.GetComponent<Canvas>().worldCamera = bkCamera;
                bkCamera.transform.SetParent(bkCanvas.transform);
                bkCamera.transform.localPosition = new Vector3(0, 0, -800);
                bkCamera.transform.localScale = Vector3.one;
                // The paint camera is not reparented here; only its local position and scale are
                // reset, relative to whatever parent it already has.
                paintCamera.transform.localPosition = new Vector3(0, 0, 0);
                paintCamera.transform.localScale = Vector3.one;
            }

            var mainCanvas = GameObject.FindWithTag("MainCanvas");
            var uiCamera = EBookCamera.Instance.Get(CameraType.UI);
            if (mainCanvas)
            {
                mainCanvas.GetComponent<Canvas>().worldCamera = uiCamera;
                uiCamera.transform.SetParent(mainCanvas.transform);
                uiCamera.transform.localPosition = new Vector3(0, 0, -100);
                uiCamera.transform.localScale = Vector3.one;
            }

            // Found by name, unlike the book and main canvases, which are found by tag; its Canvas
            // gets no worldCamera assignment.
            var playerCanvas = GameObject.Find("WebPlayerCanvas");
            var webPlayerCamera = EBookCamera.Instance.Get(CameraType.WebPlayer);
            if (playerCanvas)
            {
                webPlayerCamera.transform.SetParent(playerCanvas.transform);
                webPlayerCamera.transform.localPosition = new Vector3(0, 0, -100); 
                webPlayerCamera.transform.localScale = Vector3.one;
            }
            var modelCamera = EBookCamera.Instance.Get(CameraType.Model);
            if (modelCamera)
            {
                modelCamera.transform.localPosition = new Vector3(0, 0, -10);
            }

        }

        /// <summary>
        /// The ReadbookEnter timer and the click event start only after an id-less info has been
        /// rejected.
        /// </summary>
        public void OpenBook(EBookInfo info)
        {
            //写书本打开统计
            if (string.IsNullOrEmpty(info.Guid)) return;
            EBookTimer.Instance().Start("ReadbookEnter");
            CloudAtlas.ReadbookClick(info.Name, info.Guid);

            //1.视图切换
            EBookController.GetInstance().Guid = info.Guid;
            // The host is refreshed from UrlConfigMgr on every open.
            var lannerexHost = UrlConfigMgr.Instance.GetUrlFormat(UrlConfigType.LannerexHost);
            LannerexFunc.Instance.SetLannerexHost(lannerexHost);
            EBookController.GetInstance().SetActiveBgImg(false);
            var dlg = FrameworkUIManager.GetInstance().OpenWnd<DlgLoading>() as DlgLoading;
            // If the loading dialog can't be opened, the book isn't built, but the timer has
            // already started and the click event has already been sent.
            if (dlg == null) return;

            dlg.SetCover(info.Guid);
            if (!EBookUtils.isMobile)
            {
                // On desktop the enter animation plays when the loading dialog closes; mobile
                // skips it.
                dlg.OnClose += PlayOpenBookEnterAnim;
            }
            //调用回调

            operation = new ProgressAsyncOperation();
            // A fresh random id per open keeps this load's progress registrations apart from
            // earlier ones.
            operation.ProID = Guid.NewGuid().ToString();
            dlg.SetOperation(operation);
                
            var mgr = LoadPercent.Instance();
            if (mgr == null) return;
            Action<float> loadBookProgress = null;
            // Register takes the delegate by ref; the callback below checks for null, so reports
            // are dropped if no delegate was assigned.
            ProgressUtils.Register(operation.ProID, ref loadBookProgress, mgr.Get("loadBookProgress"));

            /*
             * 1.创建对应书本，解压，并创建相应交互窗口
             * 2.相应的交互dlg，调用dll功能
             * 3.开启客户端goto游戏开始模式，初始化goto资源
             * 123 函数异步不同步，正常应该gotoonclicked之后再3d书本翻页
             * 
             */
            EBookViewType viewType = EBookViewType.Page;
            // Mobile shows the book as a horizontal scroll, desktop as turning pages.
            if(EBookUtils.isMobile)
            {
                viewType = EBookViewType.HorizontalScroll;
            }
            BookMgr.GetInstance().CreateBookByGuid(info.Guid, (progress)=>
            {
                if (loadBookProgress != null)
                {
                    loadBookProgress(progress);
                }
            }, LoadBookFinished, viewType);
        }

        /// <summary>
        /// Adds BookSpecialEffect to the book's parent and plays it; if the component is already
        /// there, the method returns without playing, so the animation runs only on the call that
        /// adds it.
        /// </summary>
        public void PlayOpenBookEnterAnim()
        {
            var bookCtrl = ThirdPluginsMgr.Instance().mBookCtrl;
            if (bookCtrl == null) return;
            Transform bookContentParent = bookCtrl.transform.parent;
            if (bookContentParent == null) return;
            var bse = bookContentParent.gameObject.GetComponent<BookSpecialEffect>();
            if (bse != null) return;
            bse = bookContentParent.gameObject.AddComponent<BookSpecialEffect>();
            if (bse != null)
            {
                bse.Init();
                bse.PlayBookEnterAnim();
            }
        }

        /// <summary>
        /// Same pattern as the enter animation, with BookContentParentControl: an existing
        /// component means no replay.
        /// </summary>
        public void PlayOpenBookExitAnim()
        {
            var bookCtrl = ThirdPluginsMgr.Instance().mBookCtrl;
            if (bookCtrl == null) return;
            Transform bookContentParent = bookCtrl.transform.parent;
            if (bookContentParent == null) return;
            var bc = bookContentParent.gameObject.GetComponent<BookContentParentControl>();
            if (bc != null) return;
            bc = bookContentParent.gameObject.AddComponent<BookContentParentControl>();
            if (bc != null)
            {
                bc.Init();
                bc.PlayBookExitReverseAnim();
            }
        }

        /// <summary>
        /// Only a successful load continues into plugin and dialog setup; on failure the error is
        /// logged and the steps that stop ReadbookEnter are skipped.
        /// </summary>
        private void LoadBookFinished(bool isSuccess)
        {
            if (!isSuccess)
            {
                Debug.LogError("打开书本失败!!!");
                return;
            }

            var mgr = LoadPercent.Instance();
            if (mgr == null)
                return;
            Action<float> initPluginAndDlgProgress = null;
            // The second progress stage reuses the same operation id, under the InitPluginAndDlg
            // key of LoadPercent.
            ProgressUtils.Register(operation.ProID, ref initPluginAndDlgProgress, mgr.Get("InitPluginAndDlg"));
            // The mouse dispatcher is reset before the book's plugins and dialogs are initialized.
            MonoSingleton<MouseMsgDispatcher>.Instance.Reset();
            InitPluginAndDlg(initPluginAndDlgProgress);
            EBookController.GetInstance().SetBookProGoParent();
            if (EBookUtils.isMobile)
            {
                // On mobile both book frame sizes are set to zero; desktop relies on
                // BookBgAdaptive instead.
                EBookController.GetInstance().SetBookProBgSize(0, 0, Vector2.zero);
                EBookController.GetInstance().SetBookProSize(0, 0, Vector2.zero);
            }
            else
            {
                //书本背景适配逻辑
                var bookBg = EBookController.GetInstance().GetBookBg();
                if (bookBg)
                {
                    // The adaptive component is added only when missing, so repeated opens reuse
                    // it; BgAdaptive becomes null when there is no book background.
                    if (bookBg.GetComponent<BookBgAdaptive>() == null)
                    {
                        bookBg.gameObject.AddComponent<BookBgAdaptive>();
                    }
                }
                EBookController.GetInstance().BgAdaptive = bookBg ? bookBg.GetComponent<BookBgAdaptive>() : null;
                EBookController.GetInstance().SetBookDefaultMatchMode();
            }
        }

        /// <summary>
        /// Reports 0, runs the three initializations in order, then reports 1 with nothing in
        /// between, and finally closes the ReadbookEnter timing and starts ReadbookOut.
        /// </summary>
        private void InitPluginAndDlg(Action<float> progress)
        {
            if (progress != null) progress(0);

            ThirdPluginsMgr.Instance().InitThirdPlugin();
            ThirdPluginsMgr.Instance().InitBookPlugins();
            DlgWindowMgr.GetInstance().Init();

            if (progress != null) progress(1);

            EBookTimer.Instance().Stop("ReadbookEnter");
            var timeSpan = EBookTimer.Instance().GetTimeSpan("ReadbookEnter");
            // Reports the shared _eBookInfo, which OpenBookById fills; an OpenBook call with a
            // different info object still reports whatever _eBookInfo holds.
            CloudAtlas.ReadbookEnter(_eBookInfo.Name, _eBookInfo.Guid, timeSpan);
            EBookTimer.Instance().Start("ReadbookOut");
        }

        /// <summary>
        /// Connects the paint library's input layer to Unity's Input class through delegates. Most
        /// hooks use +=, so each call adds another handler to them; mousePositionCallBack is
        /// assigned and replaced instead.
        /// </summary>
        public void InitPaintPlugin()
        {
            //初始化PaintPlugin资源
            VLPaintInitialize.Instance.Init();
            VLInputManager.anyKeyCallBack += () => Input.anyKey;
            VLInputManager.getJoystickNames += () => Input.GetJoystickNames();
            VLInputManager.resetInputAxes += () => Input.ResetInputAxes();
            VLInputManager.getMouseButtonUp += (value) =>
            {
                // Indices 0, 1 and 2 map to the left, right and middle mouse keys; any other index
                // leaves the key at 0 (KeyCode.None), so the check returns false, e.g. an index of
                // 3 always gives false.
                KeyCode key = 0;
                switch (value)
                {
                    case 0:
                        key = KeyCode.Mouse0;
                        break;
                    case 1:
                        key = KeyCode.Mouse1;
                        break;
                    case 2:
                        key = KeyCode.Mouse2;
                        break;
                }

                return key != 0 && Input.GetKeyUp(key);
            };
            VLInputManager.getMouseButtonDown += (value) =>
            {
                KeyCode key = 0;
                switch (value)
                {
                    case 0:
                        key = KeyCode.Mouse0;
                        break;
                    case 1:
                        key = KeyCode.Mouse1;
                        break;
                    case 2:
                        key = KeyCode.Mouse2;
                        break;
                }

                return key != 0 && Input.GetKeyDown(key);
            };
            VLInputManager.getMouseButton += (value) =>
            {
                KeyCode key = 0;
                switch (value)
                {
                    case 0:
                        key = KeyCode.Mouse0;
                        break;
                    case 1:
                        key = KeyCode.Mouse1;
                        break;
                    case 2:
                        key = KeyCode.Mouse2;
                        break;
                }

                return key != 0 && Input.GetKey(key);
            };
            // These pass the value straight to Unity's mouse-button functions after converting it
            // to int, so they lack the 0 to 2 mapping used above.
            VLInputManager.getButtonUpCallBack += (value) => Input.GetMouseButtonUp(Convert.ToInt32(value));
            VLInputManager.getButtonDownCallBack += (value) => Input.GetMouseButtonDown(Convert.ToInt32(value));
            VLInputManager.getButtonCallBack += (value) => Input.GetMouseButton(Convert.ToInt32(value));
            VLInputManager.getAxisRawCallBack += (value) => Input.GetAxisRaw(value);
            VLInputManager.getKeyByString += (value) => Input.GetKey(value);
            VLInputManager.anyKeyDownCallBack += () => Input.anyKeyDown;
            VLInputManager.getAxisCallBack += (value) => Input.GetAxis(value);
            VLInputManager.setCompositionCursorPos += (value) => Input.compositionCursorPos = value;
            VLInputManager.mousePositionCallBack = () => Input.mousePosition;
            VLInputManager.compositionStringCallBack += () => Input.compositionString;
            VLInputManager.inputStringCallBack += () => Input.inputString;
            VLInputManager.getCompositionCursorPos += () => Input.compositionCursorPos;
            VLInputManager.touchCountCallBack += () => Input.touchCount;
            VLInputManager.mousePresentCallBack += () => Input.mousePresent;
            VLInputManager.touchSupportedCallBack += () => Input.touchSupported;
            VLInputManager.getMultiTouchEnabledCallBack += () => Input.multiTouchEnabled;
            VLInputManager.setMultiTouchEnabledCallBack += (value) => Input.multiTouchEnabled = value;
            // True only when the topmost hit under the pointer belongs to a hierarchy whose root
            // is tagged MainCanvas; hits on other canvases, or no hit at all, count as not over
            // the UI.
            VLInputManager.isPointerOverUI += () =>
            {
                PointerEventData pData = new PointerEventData(EventSystem.current);
                // Reads the position back through VLInputManager, which uses the
                // mousePositionCallBack set above.
                pData.position = new Vector2(VLInputManager.mousePosition.x, VLInputManager.mousePosition.y);
                var ray = new List<RaycastResult>();
                EventSystem.current.RaycastAll(pData, ray);
                return ray.Count > 0 && ray[0].gameObject.transform.root.tag == "MainCanvas";
            };
            // The paint manager draws through the paint camera that InitCamera positions.
            VLSurfacePaintMgr.Instance.SetCamera(EBookCamera.Instance.Get(CameraType.Paint));
        }

        /// <summary>
        /// Returns the shared instance itself, so changes made by the caller show up in later
        /// statistics.
        /// </summary>
        public EBookInfo GetBookInfo()
        {
            return _eBookInfo;
        }

        /// <summary>
        /// Counts down in seconds and restarts at 2, so a ping coroutine starts about every 2
        /// seconds.
        /// </summary>
        private float mTimer10s = 2;
        private void Update()
        {
            mTimer10s -= Time.deltaTime;
            if (mTimer10s <= 0)
            {
                // Each new coroutine starts without waiting for the previous ping to finish.
                StartCoroutine(PingConnect(5.0f));
                mTimer10s = 2;
            }
        }

        /// <summary>
        /// Closes the statistics session on quit, sending the logout and the session length.
        /// </summary>
        void OnApplicationQuit()
        {
            Debug.Log("OnApplicationQuit: CloudAtlasQuit");
            CloudAtlasQuit();
        }

        /// <summary>
        /// time counts 0.1-second polls, not seconds: with a timer of 5.0, the check first passes
        /// after the seventh wait (time 6 &gt; 5), about 0.7 s in, and offline mode is set.
        /// </summary>
        private IEnumerator PingConnect(float timer)
        {
            string ip = EBookSetting.GetInstance().PingAddress;
            Ping ping = new Ping(ip);
            float time = 0;
            while (ping.isDone == false)
            {
                yield return new WaitForSeconds(0.1f);
                if (time > timer)
                {
                    time = 0;
                    ResClassify.ResInfoConfig.Instance.SetOfflineMode(true);
                    yield break;
                }

                time += 1;
            }

            // Reached only when the ping completed without the timeout; online mode is set and the
            // database sync runs.
            if (ping.isDone)
            {
                ResClassify.ResInfoConfig.Instance.SetOfflineMode(false);
                //有网络的时候，同步数据
                SqlPlugin.Scripts.EbookDbMgr.Instance.SyncDataOnline();
                // Yields the ping time as a plain value, which Unity treats as a one-frame wait
                // before the coroutine ends.
                yield return ping.time;
            }
        }
    }
}
