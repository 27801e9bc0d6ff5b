/*
 * Runs the e-book reading screen as one shared controller. Init opens the main book window and, on
 * desktop, the two drawer panels, then routes their button events, multi-touch zoom and
 * mouse-scroll events to the handlers below. Those handlers open or close tool windows, turn pages
 * through EBookController and BookMgr, switch between reading the book and the study-centre web
 * pages, and toggle full screen. They also start and stop the looping background music. The
 * handlers share the current Mode, CurOperationMode, a lazily built BookZoom and the flags that
 * restore painting after a page turn. Init must run before any handler fires, and OnExitRead
 * reverses what Init set up.
 */
using Welrazo.MessageHelper;
using System;
using basecode.BaseCode;
using annotation;
using PainterPlugin;
using EBookPlugin.Scripts.AI.Dlg;
using EBookEntityPlugin;
using EBookPlugin.EBookState;
using EBookPlugin.Scripts.AI;
using EBookPlugin.Scripts.BookCatalogue;
using EBookPlugin.Scripts.BookController;
using EBookPlugin.Scripts.Language;
using EBookPlugin.Scripts.ReadingGlass;
using EBookPlugin.Scripts.Statistic;
using EBookPlugin.Scripts.Utils;
using EBookPlugin.Scripts.Volume;
using EBookPlugin.Scripts.WebPlayer;
using EBookViewPlugin;
using EBookWindow;
using EBookWindow.Scripts;
using EBookWindow.Scripts.ReadingGlass;
using FontConversion;
using HDAvatarEditer;
using NDPluginsKit.UISystem;
using PediaSearch;
using PediaSearch.PediaSearch;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using utils;
using VL.VREditor.Paint;
using VLPaint.VLCommon;
using GarreLor;
using WebPlayerPlugin;
using EBookConvertPlugin.Scripts;
using EBookConvertPlugin.Scripts.BookFormat;

namespace EBookPlugin.Scripts.EBookUI
{
    public class DlgWindowMgr
    {
        /// <summary>
        /// Created once when the type is first used; GetInstance always returns this same object,
        /// so every field below is shared by all callers.
        /// </summary>
        private static DlgWindowMgr instance = new DlgWindowMgr();
        
        /// <summary>
        /// Main book window opened by Init; it stays null if opening failed, and
        /// SetPreAndNextButton and SetPaintActive check for that.
        /// </summary>
        private DlgEBookWindow dlg;
        /// <summary>
        /// The drawer fields stay null on mobile because InitDrawerPanel returns early there, so
        /// every use of them checks first.
        /// </summary>
        private DlgLeftDrawerPanel dlgLeftDrawerPanel;
        private DlgRightDrawerPanel dlgRightDrawerPanel;

        private GameObject mGoMusic; //背景音乐

        /// <summary>
        /// catalogPage is a 1-based page number; OnClickCatalog passes it to OnClickGoTo, which
        /// subtracts one, so the value 1 jumps to page index 0.
        /// </summary>
        private float count = 100;
        private int catalogPage = 1;

        private int curPage;

        public PediaSearchWindow mPediaSearchWindow;

        /// <summary>
        /// Built on first use by InitBookZoom from any zoom or scroll handler; ResetBookZoom does
        /// nothing while it is still null.
        /// </summary>
        private BookZoom bookZoom;
        /// <summary>
        /// Records whether the book or the study-centre task page is in front; the close handler
        /// that OnClickWeb99U attaches reads it to decide what to show again.
        /// </summary>
        private Mode mCurMode = Mode.BookMode;

        /// <summary>
        /// Set only by ClickEnterFullScreen and ClickExitFullScreen; public so that other code can
        /// read the book's full-screen state.
        /// </summary>
        public bool IsBookFullScreen = false;

        private Vector2 originSizeDelta;
        private Vector2 originAnchorPos;
        /// <summary>
        /// Size of the web view's RectTransform captured when web full screen starts, and written
        /// back by ClickExitWebPageFullScreen.
        /// </summary>
        private float originWebHorizontalSpace;
        private float originWebVerticalSpace;

        private OperationMode _curOperationMode = OperationMode.CurcorMode;

        public Action<OperationMode> OnOperationModeChangeAction;
        
        /// <summary>
        /// openPaint and openEarse are set when a page turn forces painting or erasing off, cleared
        /// by OpenPre when it reopens the tool, and cleared by DelPainted on exit.
        /// </summary>
        private bool openPaint;
        private bool openEarse;
        
        public Sprite CurrentBookCoverSprite { get; set; }

        public OperationMode CurOperationMode
        {
            get { return _curOperationMode; }
            // The setter raises OnOperationModeChangeAction on every assignment, even when the new
            // mode equals the old one, so listeners can get repeated notifications.
            private set
            {
                _curOperationMode = value;
                if (OnOperationModeChangeAction != null)
                {
                    OnOperationModeChangeAction(_curOperationMode);
                }
            }
        }
        
        public static DlgWindowMgr GetInstance()
        {
            return instance;
        }
        
        /// <summary>
        /// BookMode and TaskMode are the only two values, set by OnClickPageBook, ClickStudyCenter
        /// and ClickStudyCenterBack.
        /// </summary>
        private enum Mode
        {
            BookMode = 1,
            TaskMode = 2,
        }
        
        /// <summary>
        /// Cursor, grab and paint modes; the paint and eraser handlers set PaintMode, the move-mode
        /// toggle sets GrabMode, and turning any of these off returns to CurcorMode.
        /// </summary>
        public enum OperationMode
        {
            CurcorMode = 1,
            GrabMode = 2,
            PaintMode = 3,
        }

        #region UI API
        /// <summary>
        /// 初始化
        /// </summary>
        public void Init()
        {
            // OpenWnd returns the base window type, so the cast yields null when the window is not
            // a DlgEBookWindow; every event subscription below is skipped in that case.
            dlg = FrameworkUIManager.GetInstance().OpenWnd<DlgEBookWindow>() as DlgEBookWindow;
            if (dlg)
            {
                // Moving the book window to first sibling draws it beneath the other UI windows
                // opened later.
                dlg.transform.SetAsFirstSibling();

                #region 监听事件
                // Handlers are added with +=, so each Init call attaches another copy of every
                // handler; Init is meant to run once per reading session.
                dlg.clickClose += OnClickCloseArea;
                dlg.clickPainter += OnClickPainter;
                dlg.clickEarser += OnClickEarser;
                dlg.clickSearch += OnClickSearch;
                dlg.clickZoomOut += OnClickZoomOut;
                dlg.clickZoomIn += OnClickZoomIn;
                dlg.clickMagnifyingGlass += OnClickMagnifyingGlass;
                dlg.clickAI += OnClickAI;
                dlg.clickPrevious += OnClickPrevious;
                dlg.clickNext += OnClickNext;
                dlg.clickGoTo += OnClickGoTo;
                dlg.clickExit += OnClickExit;
                dlg.clickWeb99U += OnClickWeb99U;
                dlg.clickKnowledgeMap += OnClickKnowledgeMap;
                dlg.clickStudyReport += OnClickStudyReport;

                dlg.cbClickPageBook += OnClickPageBook;
                dlg.clickMouseMode += OnClickMouseMode;
                dlg.clickMoveMode += OnClickMoveMode;

                dlg.clickSettings += OnClickSettings;

                // The catalogue button's argument is ignored; the lambda only adapts the event
                // signature to the parameterless OnClickCatalog.
                dlg.clickBottomCatalog += a =>
                    { OnClickCatalog(); };
                dlg.cbClickPageTask += OnClickPageTask;
                dlg.cbClickPageImportant += ClickPageImportant;
                if (!EBookUtils.isMobile)
                {
                    // 移动端学习中心上面有个返回按钮，目录和学习中心不能同屏显示
                    dlg.clickStudyCenter += OnClickPageTask;
                }

                // On desktop, clickStudyCenter now runs OnClickPageTask first, which opens the
                // course page, and then ClickStudyCenter, which rearranges the menus; on mobile
                // only the second handler runs.
                dlg.clickStudyCenter += ClickStudyCenter;
                dlg.clickStudyCenterBack += ClickStudyCenterBack;

                dlg.clickExitFullScreen += ClickExitFullScreen;
                dlg.onResolutionChange += OnResolutionChange;

                dlg.clickStudyCenterEnterFullScreen += ClickWebPageFullScreen;

                dlg.clickMore += ClickMore;
                dlg.clickCancelBtn += ClickCancel;


                dlg.clickVolumeSetting += OnClickVolumeSetting;

                dlg.clickFontSetting += OnFontSizeChange;
                
                #endregion
            }
            
            // Touch and scroll listeners are wired even when the window failed to open; they stay
            // inert until OnClickMoveMode enables them.
            MultiTouchParse.Instance.cbBeginZoom += OnBeginZoom;
            MultiTouchParse.Instance.cbEndZoom += OnEndZoom;
            MultiTouchParse.Instance.cbZoomInOut += OnMultiTouchZoom;
            
            MouseScrollListener.Instance.cbBeginScroll += OnBeginScroll;
            MouseScrollListener.Instance.cbEndScroll += OnEndScroll;
            MouseScrollListener.Instance.cbMouseScroll += OnMouseScroll;

            InitDrawerPanel();

            // The order matters: drawers must exist before CreateBackgroundMusic, because its load
            // callback sets their default volume. HTML books then have the paint button turned
            // off. The finish message is broadcast last so listeners see a fully built screen.
            SetBookBg(true);
            CreateBackgroundMusic(); // 背景音乐也要通过工厂创建和销毁
            InitBaiduSearch();
            if (EBookController.GetInstance().Book.GetBookType() == EBookFormat.HTML)
            {
                SetPaintActive(false);
            }
            
            MessageHelper.BroadcastMsg("WindowMgr_Init_Finish");
        }

        /// <summary>
        /// Opens the mirrored left and right drawers on desktop and links them so they act as one
        /// control.
        /// </summary>
        private void InitDrawerPanel()
        {
            if (EBookUtils.isMobile)
            {
                return;
            }
            dlgLeftDrawerPanel = FrameworkUIManager.GetInstance().OpenWnd<DlgLeftDrawerPanel>() as DlgLeftDrawerPanel;
            dlgRightDrawerPanel = FrameworkUIManager.GetInstance().OpenWnd<DlgRightDrawerPanel>() as DlgRightDrawerPanel;
            if (dlgLeftDrawerPanel != null)
            {
                dlgLeftDrawerPanel.clickVolumeSetting += OnClickVolumeSetting;
                dlgLeftDrawerPanel.clickCatalog += OnClickCatalog;
                dlgLeftDrawerPanel.clickEnterFullScreen += ClickEnterFullScreen;
                dlgLeftDrawerPanel.clickBookMask += OnBookMark;
            }

            if (dlgRightDrawerPanel != null)
            {
                dlgRightDrawerPanel.clickVolumeSetting += OnClickVolumeSetting;
                dlgRightDrawerPanel.clickCatalog += OnClickCatalog;
                dlgRightDrawerPanel.clickEnterFullScreen += ClickEnterFullScreen;
                dlgRightDrawerPanel.clickBookMask += OnBookMark;
            }

            if (dlgLeftDrawerPanel != null && dlgRightDrawerPanel)
            {
                // Pressing one drawer's out-arrow folds the opposite drawer in, so only one drawer
                // is out at a time.
                dlgLeftDrawerPanel.mOutArrowButton.onClick.AddListener(dlgRightDrawerPanel.OnBtnInArrow);
                dlgRightDrawerPanel.mOutArrowButton.onClick.AddListener(dlgLeftDrawerPanel.OnBtnInArrow);
                // Each volume slider copies its value to the other. Assigning a Unity Slider the
                // value it already holds raises no onValueChanged, so the echo stops after one
                // round trip.
                dlgLeftDrawerPanel.mSliderVolumeSetting.onValueChanged.AddListener(info =>
                {
                    dlgRightDrawerPanel.mSliderVolumeSetting.value = info;
                });
                dlgRightDrawerPanel.mSliderVolumeSetting.onValueChanged.AddListener(info =>
                {
                    dlgLeftDrawerPanel.mSliderVolumeSetting.value = info;
                });
            }
        }


        // 关闭一些面板
        private void ClickCancel()
        {
            // Hides the "more" group of the book window, looked up again through the UI manager
            // rather than through the dlg field.
            DlgEBookWindow dlgEBook = FrameworkUIManager.GetInstance().GetPDType<DlgEBookWindow>();
            if (dlgEBook)
            {
                dlgEBook.SetActiveMoreGroup(false);
            }
        }

        /// <summary>
        /// Shows the "more" group and hides the bottom menu when value is true, and does the
        /// reverse when it is false, so the two never show together.
        /// </summary>
        private void ClickMore(bool value)
        {
            DlgEBookWindow dlgEBook = FrameworkUIManager.GetInstance().GetPDType<DlgEBookWindow>();
            if (dlgEBook)
            {
                dlgEBook.SetActiveBottomMenu(!value);
                dlgEBook.SetActiveMoreGroup(value);
            }
        }

        /// <summary>
        /// Mobile shows the settings panel inside the book window and returns, while desktop opens
        /// or closes a separate DlgSetting window.
        /// </summary>
        private void OnClickSettings(bool isOn)
        {
            if (EBookUtils.isMobile)
            {
                dlg.SetActiveMobileSetting(isOn);
                return;
            }

            if (isOn)
            {
                FrameworkUIManager.GetInstance().OpenWnd<DlgSetting>();
            }
            else
            {
                FrameworkUIManager.GetInstance().CloseWnd<DlgSetting>();
            }
        }

        private void OnResolutionChange(float arg1, float arg2)
        {
        }

        /// <summary>
        /// Passes the string straight to ClipboardFunc.CopyText.
        /// </summary>
        public void CopyText(string str)
        {
            ClipboardFunc.CopyText(str);
        }

        

        /// <summary>
        /// Reuses an existing search window but calls Init on it again each time, then loads the
        /// search provider from settings through SetSearchType.
        /// </summary>
        private void InitBaiduSearch()
        {
            if (mPediaSearchWindow == null)
            {
                mPediaSearchWindow = new PediaSearchWindow();
            }
            mPediaSearchWindow.Init();
            SetSearchType();
        }

        /// <summary>
        /// 点击关闭区
        /// </summary>
        private void OnClickCloseArea()
        {
            // Closes the painter, eraser, reading-glass and AI windows when the empty area is
            // clicked; closing a window that is not open is left to the UI manager.
            FrameworkUIManager.GetInstance().CloseWnd<DlgPainterWindow>();
            FrameworkUIManager.GetInstance().CloseWnd<DlgEarserWindow>();
            FrameworkUIManager.GetInstance().CloseWnd<DlgReadingGlassWindow>();
            FrameworkUIManager.GetInstance().CloseWnd<DlgAICharacterWindowV2>();
        }

        /// <summary>
        /// 点击音乐按钮
        /// </summary>
        /// <param name="value"></param>
        private void OnClickVolumeSetting(float value)
        {
            MusicControl.GetInstance().SetMusicVolume(value);
        }

        /// <summary>
        /// 点击画笔
        /// </summary>
        /// <param name="value"></param>
        private void OnClickPainter(bool value)
        {
            // When painting is turned on and a painter window already exists, it is reused in one
            // of three ways. If onPaint is true and GetPainterWindowStatus() is false, the panel
            // is shown. If onPaint is false, the panel is hidden and EAnnoMain enters paint mode.
            // Otherwise the panel is hidden.
            if (value) {
                CurOperationMode = OperationMode.PaintMode;
                DlgPainterWindow painterWin =
                    FrameworkUIManager.GetInstance().GetPDType<DlgPainterWindow>();
                if (painterWin)
                {
                    painterWin.gameObject.SetActive(true);
                    if (!painterWin.GetPainterWindowStatus() && painterWin.onPaint)
                    {
                        painterWin.SetPainterWindow(true);
                    }
                    else if (!painterWin.onPaint)
                    {
                        painterWin.SetPainterWindow(false);
                        annotation.EAnnoMain.Instance.OnClickPaint();
                    }
                    else
                    {
                        painterWin.SetPainterWindow(false);
                    }
                    
                    return;
                }
                // First use: the painter window is opened and given the UI camera from
                // EBookCamera, then paint mode is entered with the panel hidden.
                painterWin =
                    FrameworkUIManager.GetInstance().OpenWnd<DlgPainterWindow>() as DlgPainterWindow;
                painterWin.SetUICamera(EBookWindow.Scripts.EBookCamera.Instance.Get(EBookWindow.Scripts.CameraType.UI));
                painterWin.SetPainterWindow(false);
                EAnnoMain.Instance.OnClickPaint(); // 进入画笔模式
            }
            else
            {
                CurOperationMode = OperationMode.CurcorMode;
                DlgPainterWindow painterWin =
                    FrameworkUIManager.GetInstance().GetPDType<DlgPainterWindow>();
                if (painterWin)
                {
                    // Turning off exits painting but only deactivates the window, so the next call
                    // finds it with GetPDType and takes the reuse branch.
                    painterWin.ExitPaint();
                    //画笔也保留
                    painterWin.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// 点击橡皮檫
        /// </summary>
        /// <param name="value"></param>
        private void OnClickEarser(bool value)
        {
            // Mirrors OnClickPainter for the eraser: an existing window is reactivated and the
            // same three-way test on onEarser and GetEarserWindowStatus() decides whether to show
            // the panel or enter erase mode.
            if (value) {
                CurOperationMode = OperationMode.PaintMode;
                DlgEarserWindow earserWin =
                    FrameworkUIManager.GetInstance().GetPDType<DlgEarserWindow>();
                if (earserWin)
                {
                    earserWin.gameObject.SetActive(true);
                    if (!earserWin.GetEarserWindowStatus() && earserWin.onEarser)
                    {
                        earserWin.SetEarserPanel(true);
                    }
                    else if (!earserWin.onEarser)
                    {
                        earserWin.SetEarserPanel(false);
                        EAnnoMain.Instance.OnClickEarse();
                    }
                    else
                    {
                        earserWin.SetEarserPanel(false);
                    }
                    return;
                }

                earserWin = FrameworkUIManager.GetInstance().OpenWnd<DlgEarserWindow>() as DlgEarserWindow;
                earserWin.SetEarserPanel(false);
                EAnnoMain.Instance.OnClickEarse(); //进入橡皮爆模式
            }
            else
            {
                // Turning the eraser off leaves the window alive but inactive, in the same way as
                // the painter.
                CurOperationMode = OperationMode.CurcorMode;
                DlgEarserWindow earserWin =
                    FrameworkUIManager.GetInstance().GetPDType<DlgEarserWindow>();
                if (earserWin)
                {
                    earserWin.ExitEarser();
                    earserWin.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// 点击搜索
        /// </summary>
        /// <param name="value"></param>
        private void OnClickSearch(bool value)
        {
            if (value)
            {
                // Opens the encyclopedia result window with no search term and covers the screen
                // behind it with a semi-transparent black mask. The mask is keyed by the window
                // type name, and the window's close action closes the mask with the same key.
                DlgPediaSearchReuslt dlg =
                    FrameworkUIManager.GetInstance().OpenWnd<DlgPediaSearchReuslt>() as DlgPediaSearchReuslt;
                if (dlg != null)
                {
                    dlg.OnCloseAction += () =>
                    {
                        PublicMask.Instance.ClosePanel(typeof(DlgPediaSearchReuslt).Name);
                    };
                    dlg.InitData(null);
                    Color maskColor = new Color(0, 0, 0, 0.3921569f);
                    PublicMask.PublicMaskInfo info = new PublicMask.PublicMaskInfo(maskColor);
                    PublicMask.Instance.OpenPanel(typeof(DlgPediaSearchReuslt).Name, info);
                }
            }
            else
            {
                FrameworkUIManager.GetInstance().CloseWnd<DlgPediaSearchReuslt>();
            }
        }

        /// <summary>
        /// 打开Android web打开搜索
        /// </summary>
        /// <param name="content"></param>
        public void OpenPediaSearchOnMobile(string content = null)
        {
            // SetSearchType runs first so the provider chosen below matches the saved setting.
            // With an empty content only the site's front page opens. A term such as "cat" is
            // appended as "item/cat" for BaiduPedia, or as "wiki/cat" on the English Wikipedia
            // site.
            SetSearchType();
            string url_baike = "https://baike.baidu.com/";
            string url_wiki = "https://www.wikipedia.org/";
            string url_wiki_en = "https://en.wikipedia.org/";
            if (PediaSearchManager.SearchType == SearchType.BaiduPedia)
            {
                if (string.IsNullOrEmpty(content))
                {
                    ThirdPluginsMgr.Instance().OpenUrl(url_baike);
                }
                else
                {
                    ThirdPluginsMgr.Instance().OpenUrl(url_baike + "item/" + content);
                }
            }
            else if (PediaSearchManager.SearchType == SearchType.Wikipedia)
            {
                if (string.IsNullOrEmpty(content))
                {
                    ThirdPluginsMgr.Instance().OpenUrl(url_wiki);
                }
                else
                {
                    ThirdPluginsMgr.Instance().OpenUrl(url_wiki_en + "wiki/" + content);
                }

            }
            // If an in-app web page window is now open, closing it makes the book visible again;
            // the handler is added on every call.
            DlgAndroidWebPage dlgAndroidWebPage = FrameworkUIManager.GetInstance().GetPDType<DlgAndroidWebPage>();
            if (dlgAndroidWebPage)
            {
                dlgAndroidWebPage.clickCloseAction += () => { ThirdPluginsMgr.Instance().SetBookActive(true); };
            }
        }

        /// <summary>
        /// 点击放大镜
        /// </summary>
        /// <param name="value"></param>
        private void OnClickMagnifyingGlass(bool value)
        {
            // Opens or closes the reading-glass window to match the toggle state.
            if (value)
            {
                FrameworkUIManager.GetInstance().OpenWnd<DlgReadingGlassWindow>();
            }
            else
            {
                FrameworkUIManager.GetInstance().CloseWnd<DlgReadingGlassWindow>();
            }
        }

        
        /// <summary>
        /// Scrolling and pinching build BookZoom on first use, then set the zoom pivot; scrolling
        /// passes false and pinching passes true to UpdateZoomPivot.
        /// </summary>
        private void OnBeginScroll()
        {
            if (bookZoom == null)
            {
                InitBookZoom();
            }

            bookZoom.UpdateZoomPivot(false);
        }

        private void OnEndScroll()
        {
        }
        
        /// <summary>
        /// Scroll deltas are scaled by 10 before the shared zoom path. A scroll of 0.05 becomes 0.5
        /// and is ignored by the dead-zone check, while 0.3 becomes 3 and zooms by 0.03.
        /// </summary>
        private void OnMouseScroll(float fScroll)
        {
            OnMultiTouchZoom(fScroll*10);
        }
        
        private void OnBeginZoom()
        {
            if (bookZoom == null)
            {
                InitBookZoom();
            }

            bookZoom.UpdateZoomPivot(true);
        }

        private void OnEndZoom()
        {
        }

        /// <summary>
        /// Values strictly between -1 and 1 are ignored as noise. The rest are scaled by 0.01. For
        /// example, 30 gives 0.3, which goes to ZoomOut(0.3), while -20 gives -0.2, which goes to
        /// ZoomIn(0.2). A button is re-enabled only when BookZoom reports success.
        /// </summary>
        public void OnMultiTouchZoom(float fZoomValue)
        {
            // zoomIn 为正数 -----> 捏在一起
            // zoomOut 为负数 ----> 分开
            if (fZoomValue > -1 && fZoomValue < 1) return;

            if (bookZoom == null)
            {
                InitBookZoom();
            }

            float zoomValue = fZoomValue * 0.01f;

            if (zoomValue > 0)
            {
                if (bookZoom != null && bookZoom.ZoomOut(zoomValue))
                {
                    DlgEBookWindow dlgEBook = FrameworkUIManager.GetInstance().GetPDType<DlgEBookWindow>();
                    if (dlgEBook)
                    {
                        dlgEBook.SetZoomOutBtnEnable(true);
                    }
                }
            }
            else
            {
                if (bookZoom != null && bookZoom.ZoomIn(-zoomValue))
                {
                    DlgEBookWindow dlgEBook = FrameworkUIManager.GetInstance().GetPDType<DlgEBookWindow>();
                    if (dlgEBook)
                    {
                        dlgEBook.SetZoomInBtnEnable(true);
                    }
                }
            }
        }

        /// <summary>
        /// 点击缩小按钮
        /// </summary>
        private void OnClickZoomOut()
        {
            // The zoom buttons pass 0, so BookZoom picks the step size itself. A successful
            // zoom-out re-enables the zoom-in button, which its min-limit event may have turned
            // off earlier.
            if (bookZoom == null)
            {
                InitBookZoom();
            }

            if (bookZoom != null && bookZoom.ZoomOut(0))
            {
                DlgEBookWindow bookWindow = FrameworkUIManager.GetInstance().GetPDType<DlgEBookWindow>();
                if (bookWindow)
                {
                    bookWindow.SetZoomInBtnEnable(true);
                }
            }
        }

        /// <summary>
        /// 初始化缩放
        /// </summary>
        private void InitBookZoom()
        {
            // Creates BookZoom and links its limit events to the book window's buttons. Reaching
            // the minimum disables zoom-in, reaching the maximum disables zoom-out, and a reset
            // enables zoom-out and disables zoom-in. The window is looked up when each event
            // fires, so a reopened window is still updated.
            bookZoom = new BookZoom();
            bookZoom.Init();

            bookZoom.OnZoomInMin += () =>
            {
                DlgEBookWindow dlgEBook = FrameworkUIManager.GetInstance().GetPDType<DlgEBookWindow>();
                if (dlgEBook)
                {
                    dlgEBook.SetZoomInBtnEnable(false);
                }
            };

            bookZoom.OnZoomOutMax += () =>
            {
                DlgEBookWindow dlgEBook = FrameworkUIManager.GetInstance().GetPDType<DlgEBookWindow>();
                if (dlgEBook)
                {
                    dlgEBook.SetZoomOutBtnEnable(false);
                }
            };

            bookZoom.OnZoomReset += () =>
            {
                DlgEBookWindow dlgEBook = FrameworkUIManager.GetInstance().GetPDType<DlgEBookWindow>();
                if (dlgEBook)
                {
                    dlgEBook.SetZoomOutBtnEnable(true);
                    dlgEBook.SetZoomInBtnEnable(false);
                }
            };
        }

        /// <summary>
        /// 点击放大按钮
        /// </summary>
        private void OnClickZoomIn()
        {
            // Same as OnClickZoomOut but in the other direction: a successful zoom-in re-enables
            // the zoom-out button.
            if (bookZoom == null)
            {
                InitBookZoom();
            }

            if (bookZoom != null && bookZoom.ZoomIn(0))
            {
                DlgEBookWindow dlgEBook = FrameworkUIManager.GetInstance().GetPDType<DlgEBookWindow>();
                if (dlgEBook)
                {
                    dlgEBook.SetZoomOutBtnEnable(true);
                }
            }
        }

        /// <summary>
        /// 点击AI
        /// </summary>
        /// <param name="value"></param>
        private void OnClickAI(bool value)
        {
            // Any open AI window is closed first; a true value then opens it, and a false value
            // closes it.
            if (FrameworkUIManager.GetInstance().GetPDType<DlgAICharacterWindowV2>() != null)
            {
                FrameworkUIManager.GetInstance().CloseWnd<DlgAICharacterWindowV2>();
            }
            else if (value)
            {
                FrameworkUIManager.GetInstance().OpenWnd<DlgAICharacterWindowV2>();
            }
            if (value)
            {
                FrameworkUIManager.GetInstance().OpenWnd<DlgAICharacterWindowV2>();
            }
            else
            {
                FrameworkUIManager.GetInstance().CloseWnd<DlgAICharacterWindowV2>();
            }
        }

        /// <summary>
        /// 上一页
        /// </summary>
        public void OnClickPrevious()
        {
            // Page turns from the UI are guarded by CanFlipPrevious and CanFlipNext, while the
            // public FlipTo methods turn the page without checking.
            if (CanFlipPrevious())
            {
                FlipToPreviousPage();
            }
        }

        /// <summary>
        /// Reports the page turn for the current book, switches painting and erasing off
        /// (remembering them for OpenPre), then asks the book's view for the previous paper. The
        /// book is found by the controller's Guid and skipped if missing.
        /// </summary>
        public void FlipToPreviousPage()
        {
            EBookInfo bookInfo = EBookMain.Instance.GetBookInfo();
            CloudAtlas.Pageturn(bookInfo.Name, bookInfo.Guid);
            
            ClosePaintWhenPageTurn();
            string guid = EBookController.GetInstance().Guid;
            Book book = BookMgr.GetInstance().GetBook(guid);
            if (book != null)
            {
                book.GetBookView().PrePaper();
            }
        }

        /// <summary>
        /// 下一页
        /// </summary>
        public void OnClickNext()
        {
            if (CanFlipNext())
            {
                FlipToNextPage();
            }
        }

        /// <summary>
        /// Same sequence as FlipToPreviousPage, but it checks that the Guid is non-empty instead of
        /// checking the book for null, then calls NextPaper.
        /// </summary>
        public void FlipToNextPage()
        {
            EBookInfo bookInfo = EBookMain.Instance.GetBookInfo();
            CloudAtlas.Pageturn(bookInfo.Name, bookInfo.Guid);
            
            ClosePaintWhenPageTurn();
            string guid = EBookController.GetInstance().Guid;
            if (!string.IsNullOrEmpty(guid))
            {
                BookMgr.GetInstance().GetBook(guid).GetBookView().NextPaper();
            }
        }

        /// <summary>
        /// 转跳到指定页码
        /// </summary>
        /// <param name="pageNum"></param>
        public void OnClickGoTo(int pageNum)
        {
            // The page number arrives 1-based and becomes a 0-based index. For a chapter of 10
            // pages the valid range is 0..9, so entering 11 (index 10) or 0 (index -1) shows the
            // "page does not exist" hint and changes nothing.
            pageNum -= 1;
            string guid = EBookController.GetInstance().Guid;
            Book book = BookMgr.GetInstance().GetBook(guid);
            if (pageNum > book.GetBookFormat().GetPageAmount(
                    EBookController.GetInstance().ChapterIndex) - 1 || pageNum < 0)
            {
                DlgHint dlgHint = FrameworkUIManager.GetInstance().OpenWnd<DlgHint>() as DlgHint;
                if (dlgHint)
                {
                    dlgHint.SetContent("DlgEBookWindow_WebNoExistent");
                }
                return;
            }

            // The controller's page index is set before GotoPage and before the buttons refresh,
            // because both read it back.
            EBookController.GetInstance().CurPageIndex = pageNum;
            ClosePaintWhenPageTurn();
            book.GotoPage(EBookController.GetInstance().CurPageIndex,
                EBookController.GetInstance().ChapterIndex);

            SetPreAndNextButton();

            ThirdPluginsMgr.Instance().SetPageTarget();
        }

        /// <summary>
        /// Bookmarking only shows a hint keyed "DlgEBookWindow_BookMark_Waitting"; no bookmark is
        /// stored here.
        /// </summary>
        public void OnBookMark()
        {
            DlgHint dlgHint = FrameworkUIManager.GetInstance().OpenWnd<DlgHint>() as DlgHint;
            if (dlgHint)
            {
                dlgHint.SetContent("DlgEBookWindow_BookMark_Waitting");
            }
        }

        /// <summary>
        /// 设置按钮
        /// </summary>
        public void SetPreAndNextButton()
        {
            // Enables the previous and next buttons from the same checks the click handlers use;
            // does nothing before Init has opened the window.
            if (dlg == null)
            {
                return;
            }

            dlg.SetBtnPrevious(CanFlipPrevious());
            dlg.SetBtnNext(CanFlipNext());
        }

        /// <summary>
        /// Going back is possible anywhere except page 0 of chapter 0, because flipping back may
        /// cross into the previous chapter.
        /// </summary>
        public bool CanFlipPrevious()
        {
            return EBookController.GetInstance().CurPageIndex > 0 ||
                   EBookController.GetInstance().ChapterIndex > 0;
        }

        /// <summary>
        /// Returns false with no book loaded. Otherwise the page step is 2 for the double
        /// two-dimensional view and 1 for the single view or any other type. For example, with 10
        /// pages in a double view, index 7 is below 10 - 2 = 8, so next is allowed, but index 8 is
        /// not. Any chapter before the last still allows next.
        /// </summary>
        public bool CanFlipNext()
        {
            Book book = EBookController.GetInstance().Book;
            if (book == null)
            {
                return false;
            }

            int maxChapter = book.GetBookFormat().GetChapterCount();
            int curChapter = EBookController.GetInstance().ChapterIndex;

            EBookViewType bookViewType = book.GetBookView().GetBookViewType();

            int nCurrentPage = 1;

            switch (bookViewType)
            {
                case EBookViewType.SingleTwoDimensions:
                    nCurrentPage = 1;
                    break;

                case EBookViewType.DoubleTwoDimensions:
                    nCurrentPage = 2;
                    break;
            }

            return EBookController.GetInstance().CurPageIndex <
                book.GetBookFormat().GetPageAmount(curChapter)-nCurrentPage || 
                   curChapter < maxChapter - 1;
        }
        
        /// <summary>
        /// HTML books toggle their catalogue panel; every other book jumps to catalogPage through
        /// OnClickGoTo.
        /// </summary>
        private void OnClickCatalog()
        {
            Book book = EBookController.GetInstance().Book;
            if (book != null && book.GetBookType() == EBookFormat.HTML)
            {
                CatalogueMgr.GetInstance().ShowOrHideCatalogue();
                return;
            }
            OnClickGoTo(catalogPage);
        }

        /// <summary>
        /// 退出阅读
        /// </summary>
        public void OnExitRead()
        {
            // The reading timer is stopped before its span is read, so the reported reading time
            // is final. Music, zoom, painting and search are then torn down, and input listeners
            // disabled. All windows close before the controller is cleared, and the reading
            // background is hidden last.
            EBookInfo bookInfo = EBookMain.Instance.GetBookInfo();
            EBookTimer.Instance().Stop("ReadbookOut");
            string time = EBookTimer.Instance().GetTimeSpan("ReadbookOut");
            CloudAtlas.ReadbookOut(bookInfo.Name, bookInfo.Guid, time);
            DestroyBackgroundMusic();
            ResetBookZoom();
            DelPainted();
            if (mPediaSearchWindow != null)
            {
                mPediaSearchWindow.DestroyPadeaSearch();
            }

            EBookController.GetInstance().SetActiveBgImg(false);

            // 关闭多点触摸
            MultiTouchParse.Instance.SetEnable(false);
            // 关闭鼠标滚动
            MouseScrollListener.Instance.SetEnable(false);

            

            ThirdPluginsMgr.Instance().ExitBookPlugin();

            FrameworkUIManager.GetInstance().CloseAllWnd();

            EBookController.GetInstance().Clear();

            SetBookBg(false);
        }

        /// <summary>
        /// Leaving goes through the state machine into LobbyState; the last-book id is cleared
        /// after the state change.
        /// </summary>
        private void OnClickExit()
        {
            // 通过状态机跳转状态
            StateMgr.Instance.EnterState<LobbyState>();
            EBookUtils.lastBookResId = string.Empty;   // 清除最后一本阅读的图书记录，否则进入的仍旧是上一本书
        }

        /// <summary>
        /// 问道教材
        /// </summary>
        private void OnClickWeb99U()
        {
            // Opens the web textbook URL for the current language, then adapts the web page window
            // if one was created. The web view's size delta is set to zero, only the close button
            // is shown, and the book window and both drawers are folded and hidden.
            string url = CalculateUrl.CalcWeb99uUrl(EBookLanguageManager.GetInstance().GetLanguageByCode());
            ThirdPluginsMgr.Instance().OpenUrl(url);

            DlgEBookWindow ebook = FrameworkUIManager.GetInstance().GetPDType<DlgEBookWindow>();
            DlgWebPage dlgWebPage = FrameworkUIManager.GetInstance().GetPDType<DlgWebPage>();
            if (dlgWebPage != null && ebook != null)
            {
                GameObject webChildObj = dlgWebPage.GetWebUiCom();
                if (webChildObj == null)
                {
                    return;
                }

                webChildObj.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 0);
                dlgWebPage.SetActiveCloseBtn(true);
                dlgWebPage.SetActiveEnterFullScreenBtn(false);

                // On close, task mode shows the book window, hides the book through
                // ThirdPluginsMgr and reopens the course page one end-of-frame later through a
                // UniRx one-shot observable. Book mode only shows the window again. ShowDrawer
                // restores the drawers in both cases, and these handlers are added on every click.
                dlgWebPage.clickClose += () =>
                {
                    if (mCurMode == Mode.TaskMode)
                    {
                        ebook.gameObject.SetActive(true);
                        ThirdPluginsMgr.Instance().SetBookActive(false);
                        Observable.First<long>(Observable.EveryEndOfFrame()).Subscribe(_ => { OnClickPageTask(); });
                    }
                    else if (mCurMode == Mode.BookMode)
                    {
                        ebook.gameObject.SetActive(true);
                    }
                };
                dlgWebPage.clickClose += ShowDrawer;

                ebook.gameObject.SetActive(false);
                if (dlgLeftDrawerPanel)
                {
                    dlgLeftDrawerPanel.OnBtnInArrow();
                    dlgLeftDrawerPanel.gameObject.SetActive(false);
                }

                if (dlgRightDrawerPanel)
                {
                    dlgRightDrawerPanel.OnBtnInArrow();
                    dlgRightDrawerPanel.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// 知识图谱
        /// </summary>
        private void OnClickKnowledgeMap()
        {
            string coureDomain = UrlConfigMgr.Instance.GetParamValueFromLocal("Course-Domain-Zh");
            string projectCode = UrlConfigMgr.Instance.GetParamValueFromLocal("Project-Code-Zh");
            string kid = UrlConfigMgr.Instance.GetParamValueFromRemote("kid");
            switch (EBookLanguageManager.GetInstance().GetLanguageByCode())
            {
                case "zh-CN":
                    coureDomain = UrlConfigMgr.Instance.GetParamValueFromLocal("Course-Domain-Zh");
                    projectCode = UrlConfigMgr.Instance.GetParamValueFromLocal("Project-Code-Zh");
                    kid = UrlConfigMgr.Instance.GetParamValueFromRemote("kid");
                    break;

                case "en-US":
                    coureDomain = UrlConfigMgr.Instance.GetParamValueFromLocal("Course-Domain-Us");
                    projectCode = UrlConfigMgr.Instance.GetParamValueFromLocal("Project-Code-Us");
                    kid = UrlConfigMgr.Instance.GetParamValueFromLocal("Kid-Us");
                    break;
            }

            // The final URL comes from CalculateUrl.GetKnowledgeUrl, expanded by
            // UrlConfigMgr.CalcUrl, and is opened through ThirdPluginsMgr.
            string knowledgeUrl = CalculateUrl.GetKnowledgeUrl();
            ThirdPluginsMgr.Instance().OpenUrl(UrlConfigMgr.Instance.CalcUrl(knowledgeUrl));
        }

        /// <summary>
        /// 学习报告
        /// </summary>
        private void OnClickStudyReport()
        {
            string projectCode = UrlConfigMgr.Instance.GetParamValueFromLocal("Project-Code-Zh");
            string areadid = UrlConfigMgr.Instance.GetParamValueFromRemote("aid");
            string teachid = UrlConfigMgr.Instance.GetParamValueFromRemote("tid");
            string taskorigin = UrlConfigMgr.Instance.GetParamValueFromRemote("tmo");
            switch (EBookLanguageManager.GetInstance().GetLanguageByCode())
            {
                case "zh-CN":
                    projectCode = UrlConfigMgr.Instance.GetParamValueFromLocal("Project-Code-Zh");
                    areadid = UrlConfigMgr.Instance.GetParamValueFromRemote("aid");
                    teachid = UrlConfigMgr.Instance.GetParamValueFromRemote("tid");
                    taskorigin = UrlConfigMgr.Instance.GetParamValueFromRemote("tmo");
                    break;

                case "en-US":
                    projectCode = UrlConfigMgr.Instance.GetParamValueFromLocal("Project-Code-Us");
                    areadid = UrlConfigMgr.Instance.GetParamValueFromLocal("App-Id-Us");
                    teachid = UrlConfigMgr.Instance.GetParamValueFromLocal("Teach-Us");
                    taskorigin = UrlConfigMgr.Instance.GetParamValueFromLocal("Task-Us");
                    break;
            }

            // As with the knowledge map, the study report URL from CalculateUrl is expanded by
            // UrlConfigMgr.CalcUrl and then opened.
            string studyReportUrl = CalculateUrl.GetStudyReportUrl();
            ThirdPluginsMgr.Instance().OpenUrl(UrlConfigMgr.Instance.CalcUrl(studyReportUrl));
        }
        #endregion

        /// <summary>
        /// 点击书
        /// </summary>
        private void OnClickPageBook()
        {
            // Returns to the book: sets BookMode, closes every web page window, hides the last URL
            // mask and shows the book again.
            mCurMode = Mode.BookMode;
            WebPlayerMgr.Instance().CloseAllDlgWebPage();
            MonoSingleton<WebPageMask>.Instance.HideLastUrlMask();
            ThirdPluginsMgr.Instance().SetBookActive(true);
        }

        /// <summary>
        /// 点击学习
        /// </summary>
        private void OnClickPageTask()
        {
            // Opens the course (study-centre) page by expanding CalculateUrl.GetCourseUrl with
            // UrlConfigMgr.CalcUrl.
            string courseDomain = CalculateUrl.GetCourseUrl();
            ThirdPluginsMgr.Instance().OpenUrl(UrlConfigMgr.Instance.CalcUrl(courseDomain));
        }

        private void ClickPageImportant()
        {
            string courseDomain = UrlConfigMgr.Instance.GetParamValueFromLocal("Course-Domain-Zh");
            string projectCode = UrlConfigMgr.Instance.GetParamValueFromLocal("Project-Code-Zh");
            string iid = UrlConfigMgr.Instance.GetParamValueFromRemote("iid");
            switch (EBookLanguageManager.GetInstance().GetLanguageByCode())
            {
                case "zh-CN":
                    courseDomain = UrlConfigMgr.Instance.GetParamValueFromLocal("Course-Domain-Zh");
                    projectCode = UrlConfigMgr.Instance.GetParamValueFromLocal("Project-Code-Zh");
                    iid = UrlConfigMgr.Instance.GetParamValueFromRemote("iid");
                    break;

                case "en-US":
                    courseDomain = UrlConfigMgr.Instance.GetParamValueFromLocal("Course-Domain-Us");
                    projectCode = UrlConfigMgr.Instance.GetParamValueFromLocal("Project-Code-Us");
                    iid = UrlConfigMgr.Instance.GetParamValueFromLocal("Iid-Us");
                    break;
            }

            // The important-points URL is built the same way as the course URL and opened through
            // ThirdPluginsMgr.
            string importantUrl = CalculateUrl.GetImportantUrl();
            ThirdPluginsMgr.Instance().OpenUrl(UrlConfigMgr.Instance.CalcUrl(importantUrl));
        }

        /// <summary>
        /// 点击学习中心
        /// </summary>
        private void ClickStudyCenter()
        {
            // The study-centre timer starts here and is stopped in ClickStudyCenterBack, which
            // reports the elapsed time. TaskMode is set before the window check, so the mode
            // changes even when the book window is missing.
            EBookTimer.Instance().Start("LearningcenterClick");
            EBookInfo bookInfo = EBookMain.Instance.GetBookInfo();
            CloudAtlas.LearningcenterClick(bookInfo.Name, bookInfo.Guid);

            mCurMode = Mode.TaskMode;

            DlgEBookWindow dlgEbook = FrameworkUIManager.GetInstance().GetPDType<DlgEBookWindow>();
            if (dlgEbook == null)
            {
                return;
            }

            // Desktop turns the mouse-mode toggle on, shows the study-centre top menu, hides the
            // reading controls and page areas, and folds and hides both drawers. Mobile only hides
            // the bottom menu and shows the top menu.
            if (!EBookUtils.isMobile)
            {
                mCurMode = Mode.TaskMode;
                dlgEbook.SetMouseModeToggleValue(true);
                dlgEbook.SetActiveStudyCenterTopMenu(true);
                dlgEbook.SetActiveTopMenuRightPart(false);
                dlgEbook.SetActiveBottomMenuLeftPart(false);
                dlgEbook.SetActivePageTurnGroup(false);
                dlgEbook.SetActivePageGoto(false);
                dlgEbook.SetActiveLeftPageCheckArea(false);
                dlgEbook.SetActiveRightPageCheckArea(false);
                dlgEbook.SetActiveBottomMenuMiddlePart(false);
                dlgEbook.SetActiveStudyConterTaskFullScreenBtn(true);
                if (dlgLeftDrawerPanel)
                {
                    dlgLeftDrawerPanel.OnBtnInArrow();
                    dlgLeftDrawerPanel.gameObject.SetActive(false);
                }

                if (dlgRightDrawerPanel)
                {
                    dlgRightDrawerPanel.OnBtnInArrow();
                    dlgRightDrawerPanel.gameObject.SetActive(false);
                }
            }
            else
            {
                dlgEbook.SetActiveBottomMenu(false);
                dlgEbook.SetActiveStudyCenterTopMenu(true);
            }
        }

        /// <summary>
        ///  返回书
        /// </summary>
        private void ClickStudyCenterBack()
        {
            // The timer must stop before GetTimeSpan so the reported study-centre time covers the
            // whole visit.
            EBookTimer.Instance().Stop("LearningcenterClick");
            string time = EBookTimer.Instance().GetTimeSpan("LearningcenterClick");

            EBookInfo bookInfo = EBookMain.Instance.GetBookInfo();
            CloudAtlas.LearningcenterOut(bookInfo.Name, bookInfo.Guid, time);

            mCurMode = Mode.BookMode;

            DlgEBookWindow dlgEbook = FrameworkUIManager.GetInstance().GetPDType<DlgEBookWindow>();
            if (dlgEbook == null)
            {
                return;
            }

            // Desktop restores every control that ClickStudyCenter hid, closes web pages through
            // OnClickPageBook and shows the drawers again. Mobile only hides the study-centre top
            // menu.
            if (!EBookUtils.isMobile)
            {
                dlgEbook.SetActiveStudyCenterTopMenu(false);
                dlgEbook.SetActiveTopMenuRightPart(true);
                dlgEbook.SetActiveBottomMenuLeftPart(true);
                dlgEbook.SetActivePageTurnGroup(true);
                dlgEbook.SetActivePageGoto(true);
                dlgEbook.SetActiveLeftPageCheckArea(true);
                dlgEbook.SetActiveRightPageCheckArea(true);
                dlgEbook.SetActiveBottomMenuMiddlePart(true);
                dlgEbook.SetMouseModeToggleValue(true);
                OnClickPageBook();
                ShowDrawer();
            }
            else
            {
                dlgEbook.SetActiveStudyCenterTopMenu(false);
            }
        }

        /// <summary>
        /// Reactivates both drawers without unfolding them; used after web pages and study-centre
        /// views close.
        /// </summary>
        private void ShowDrawer()
        {
            if (dlgLeftDrawerPanel)
            {
                dlgLeftDrawerPanel.gameObject.SetActive(true);
            }

            if (dlgRightDrawerPanel)
            {
                dlgRightDrawerPanel.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// The toggle value is ignored: any mouse-mode click sets cursor mode.
        /// </summary>
        private void OnClickMouseMode(bool value)
        {
            CurOperationMode = OperationMode.CurcorMode;
        }

        private void OnClickMoveMode(bool value)
        {
            // Grab mode opens DlgMoveMode with the background image rect and the book's
            // RectTransform (null if no book object exists). It places the window first among
            // siblings and enables touch and scroll input, which drive the zoom handlers above.
            // Turning grab mode off closes the window and disables both inputs.
            if (value)
            {
                CurOperationMode = OperationMode.GrabMode;
                DlgMoveMode dlgMoveMode = FrameworkUIManager.GetInstance().OpenWnd<DlgMoveMode>() as DlgMoveMode;
                if (dlgMoveMode)
                {
                    dlgMoveMode.ImgRect = EBookController.GetInstance().GetBookBg();
                    dlgMoveMode.BookRect = EBookController.GetInstance().GetBookGameObject()?.GetComponent<RectTransform>();
                    dlgMoveMode.transform.SetAsFirstSibling();
                }

                // 开启多点触摸
                MultiTouchParse.Instance.SetEnable(true);
                // 开启鼠标滚动
                MouseScrollListener.Instance.SetEnable(true);
            }
            else
            {
                CurOperationMode = OperationMode.CurcorMode;
                FrameworkUIManager.GetInstance().CloseWnd<DlgMoveMode>();
                // 关闭多点触摸
                MultiTouchParse.Instance.SetEnable(false);
                // 关闭鼠标滚动
                MouseScrollListener.Instance.SetEnable(false);
            }
        }


        /// <summary>
        /// Enters web full screen. Both windows must exist, and the exit handler is attached on
        /// every entry. The current size delta of the web view is saved for the exit handler, then
        /// set to (0, 0) because the margin is 0. The render size is refreshed, and the
        /// study-centre buttons and menus are hidden.
        /// </summary>
        private void ClickWebPageFullScreen()
        {
            DlgWebPage dlgWebPage = FrameworkUIManager.GetInstance().GetPDType<DlgWebPage>();
            if (dlgWebPage == null)
            {
                return;
            }

            DlgEBookWindow dlgEbook = FrameworkUIManager.GetInstance().GetPDType<DlgEBookWindow>();
            if (dlgEbook == null)
            {
                return;
            }

            dlgWebPage.SetActiveExitFullScreenBtn(true);
            dlgWebPage.OnClickExitFullScreenAction += ClickExitWebPageFullScreen;

            var margin = 0f;

            GameObject webChildObj = dlgWebPage.GetWebUiCom();
            if (webChildObj == null)
            {
                return;
            }

            RectTransform rectTransform = webChildObj.GetComponent<RectTransform>();
            if (rectTransform)
            {
                originWebHorizontalSpace = rectTransform.sizeDelta.x;
                originWebVerticalSpace = rectTransform.sizeDelta.y;

                rectTransform.sizeDelta = new Vector2(-margin, 0);
            }

            dlgWebPage.ChangeRenderSize();

            dlgEbook.SetActiveStudyConterTaskFullScreenBtn(false);
            dlgEbook.SetActiveStudyCenterTopMenu(false);
            dlgEbook.SetActiveBottomMenu(false);
        }

        /// <summary>
        /// Restores the size delta saved by ClickWebPageFullScreen and shows the study-centre menus
        /// again. ChangeRenderSize runs after the size is restored so the view renders at the
        /// restored size.
        /// </summary>
        private void ClickExitWebPageFullScreen()
        {
            DlgWebPage dlgWebPage = FrameworkUIManager.GetInstance().GetPDType<DlgWebPage>();
            if (dlgWebPage == null)
            {
                return;
            }

            DlgEBookWindow dlgEbook = FrameworkUIManager.GetInstance().GetPDType<DlgEBookWindow>();
            if (dlgEbook == null)
            {
                return;
            }

            dlgWebPage.SetActiveEnterFullScreenBtn(false);

            



            GameObject webChildObj = dlgWebPage.GetWebUiCom();
            if (webChildObj == null)
            {
                return;
            }

            RectTransform rectTransform = webChildObj.GetComponent<RectTransform>();
            if (rectTransform)
            {
                rectTransform.sizeDelta = new Vector2(originWebHorizontalSpace, originWebVerticalSpace);
                rectTransform.sizeDelta = new Vector2(originWebHorizontalSpace, originWebVerticalSpace);
            }

            dlgEbook.SetActiveStudyConterTaskFullScreenBtn(true);
            dlgEbook.SetActiveStudyCenterTopMenu(true);
            dlgEbook.SetActiveBottomMenu(true);

            dlgWebPage.ChangeRenderSize();
        }

        private void ClickEnterFullScreen()
        {
            // Zoom is reset before full screen so the book fits the new mode unscaled. The bottom
            // menu gives way to an exit button, the controller switches to full-screen matching,
            // and both drawers are folded and hidden.
            ResetBookZoom();
            DlgEBookWindow dlgEbook = FrameworkUIManager.GetInstance().GetPDType<DlgEBookWindow>();
            if (dlgEbook != null)
            {
                dlgEbook.SetActiveExitFullScreenBtn(true);
                dlgEbook.SetActiveBottomMenu(false);
            }
            EBookController.GetInstance().SetBookFullScreenMode();
            IsBookFullScreen = true;
            if (dlgLeftDrawerPanel)
            {
                dlgLeftDrawerPanel.OnBtnInArrow();
                dlgLeftDrawerPanel.gameObject.SetActive(false);
            }

            if (dlgRightDrawerPanel)
            {
                dlgRightDrawerPanel.OnBtnInArrow();
                dlgRightDrawerPanel.gameObject.SetActive(false);
            }
        }

        private void ClickExitFullScreen()
        {
            // Reverses ClickEnterFullScreen, but only when the book window exists. The drawers are
            // reactivated but not unfolded, and zoom is left as it is.
            DlgEBookWindow dlgEbook = FrameworkUIManager.GetInstance().GetPDType<DlgEBookWindow>();
            if (dlgEbook == null)
            {
                return;
            }

            dlgEbook.SetActiveExitFullScreenBtn(false);
            dlgEbook.SetActiveBottomMenu(true);
            EBookController.GetInstance().SetBookDefaultMatchMode();
            IsBookFullScreen = false;
            if (dlgLeftDrawerPanel)
            {
                dlgLeftDrawerPanel.gameObject.SetActive(true);
            }

            if (dlgRightDrawerPanel)
            {
                dlgRightDrawerPanel.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Switches off active painting or erasing before a page changes and records each with a
        /// flag. OpenPre can later turn the same tool back on, once for each flag set.
        /// </summary>
        public void ClosePaintWhenPageTurn()
        {
            DlgPainterWindow painterWin =
                FrameworkUIManager.GetInstance().GetPDType<DlgPainterWindow>();
            if (painterWin && painterWin.onPaint)
            {
                openPaint = true;
                painterWin.ExitPaint();
            }

            DlgEarserWindow earserWin =
                FrameworkUIManager.GetInstance().GetPDType<DlgEarserWindow>();
            if (earserWin && earserWin.onEarser)
            {
                openEarse = true;
                earserWin.ExitEarser();
            }
        }

        /// <summary>
        /// Used on exit: stops painting and erasing, clears the drawing board when one exists, and
        /// resets both restore flags so a later OpenPre reopens nothing.
        /// </summary>
        private void DelPainted()
        {
            DlgPainterWindow painterWin =
                FrameworkUIManager.GetInstance().GetPDType<DlgPainterWindow>();
            if (painterWin && painterWin.onPaint)
            {
                painterWin.ExitPaint();
            }

            DlgEarserWindow earserWin =
                FrameworkUIManager.GetInstance().GetPDType<DlgEarserWindow>();
            if (earserWin && earserWin.onEarser)
            {
                earserWin.ExitEarser();
            }

            if (VLSurfacePaintMgr.Instance.GetDrawingBoardGameObject())
            {
                VLSurfacePaintMgr.Instance.StopPaint();
                VLSurfacePaintMgr.Instance.Clear();
            }
            
            openEarse = false;
            openPaint = false;
        }

        /// <summary>
        /// Reopens the painter or eraser window and re-enters its mode only for the tools that
        /// ClosePaintWhenPageTurn switched off. Each flag is cleared first, so a second call does
        /// nothing.
        /// </summary>
        public void OpenPre()
        {
            if (openPaint)
            {
                openPaint = false;
                DlgPainterWindow painter =
                    FrameworkUIManager.GetInstance().OpenWnd<DlgPainterWindow>() as DlgPainterWindow;
                if (painter)
                {
                    EAnnoMain.Instance.OnClickPaint();
                }
            }

            if (openEarse)
            {
                openEarse = false;
                DlgEarserWindow earser =
                    FrameworkUIManager.GetInstance().OpenWnd<DlgEarserWindow>() as DlgEarserWindow;
                if (earser)
                {
                    EAnnoMain.Instance.OnClickEarse();
                }
            }
        }

        public void OpenBaiduSearch(string targetStr)
        {
            EBookInfo bookInfo = EBookMain.Instance.GetBookInfo();
            // The term is reported, converted to simplified Chinese, stripped of symbols by
            // Util.FilterSymbol and stripped of spaces, so "a b!" becomes "ab" when FilterSymbol
            // removes "!".
            CloudAtlas.SelecttoolPediasearch(bookInfo.Name, bookInfo.Guid);
            //传入简体
            targetStr = FontConversion.FontConversion.ToSimplified(targetStr);

            targetStr = Util.FilterSymbol(targetStr).Replace(" ", "");

            // The search window is created lazily here, in case InitBaiduSearch has not run.
            if (mPediaSearchWindow == null)
            {
                mPediaSearchWindow = new PediaSearchWindow();
                mPediaSearchWindow.Init();
            }

            DlgPediaSearchReuslt dlg =
                FrameworkUIManager.GetInstance().OpenWnd<DlgPediaSearchReuslt>() as DlgPediaSearchReuslt;
            if (dlg)
            {
                dlg.OnCloseAction += () =>
                {
                    PublicMask.Instance.ClosePanel(typeof(DlgPediaSearchReuslt).Name);
                };
                // When a search returns nothing, the window calls SetSearchType, which reloads the
                // provider from settings. Close and no-result handlers are added on each call.
                dlg.OnSearchIsNone += SetSearchType;
                dlg.InitData(targetStr);

                Color maskColor = new Color(0, 0, 0, 0.3921569f);
                PublicMask.PublicMaskInfo info = new PublicMask.PublicMaskInfo(maskColor);
                PublicMask.Instance.OpenPanel(typeof(DlgPediaSearchReuslt).Name, info);
            }
        }

        public void SetSearchType()
        {
            // An empty setting is filled from the system language: any Unity SystemLanguage whose
            // name contains "Chinese" picks BaiduPedia, and any other picks Wikipedia. The choice
            // is saved back. A stored name is parsed with Enum.Parse, which throws for a name that
            // is not a SearchType member.
            string searchType = EBookSetting.GetInstance().SearchType;
            if (string.IsNullOrEmpty(searchType))
            {
                if (Application.systemLanguage.ToString().Contains("Chinese"))
                {
                    PediaSearchManager.SearchType = SearchType.BaiduPedia;
                    EBookSetting.GetInstance().SearchType = PediaSearchManager.SearchType.ToString();
                }
                else
                {
                    PediaSearchManager.SearchType = SearchType.Wikipedia;
                    EBookSetting.GetInstance().SearchType = PediaSearchManager.SearchType.ToString();
                }

                return;
            }

            PediaSearchManager.SearchType = (SearchType) Enum.Parse(typeof(SearchType), searchType);
            EBookSetting.GetInstance().SearchType = PediaSearchManager.SearchType.ToString();
        }

        /// <summary>
        /// 重置书的缩放
        /// </summary>
        public void ResetBookZoom()
        {
            // Resets zoom only if BookZoom has been built; otherwise zoom is already at its
            // default.
            if (bookZoom != null)
            {
                bookZoom.Reset();
            }
        }

        private void CreateBackgroundMusic()
        {
            // Builds a GameObject holding an AudioSource, then loads the looping background clip
            // from StreamingAssets asynchronously.
            mGoMusic = new GameObject("BackgroundMusic"); //创建一个空物体
            if (mGoMusic == null)
            {
                return;
            }

            mGoMusic.AddComponent<AudioSource>(); //创建一个音源
            AudioSource mAudioSource = mGoMusic.GetComponent<AudioSource>();

            ResFactory.Instance.LoadResByPath(LoaderResType.AudioClip,
                Application.streamingAssetsPath + "/EBook/Volume/BgMusic.ogg",
                data =>
                {
                    // The callback may run after DestroyBackgroundMusic. The Unity bool check on
                    // mAudioSource is false for a destroyed component, so the clip is then
                    // dropped. On success, the source is handed to MusicControl, the volume and
                    // all three UI sliders start at 0, and the clip loops.
                    AudioClip clip = data.Get() as AudioClip;
                    if (mAudioSource && clip)
                    {
                        MusicControl.GetInstance().mAudioSource = mAudioSource;
                        MusicControl.GetInstance().SetMusicVolume(0);

                        if (dlg)
                        {
                            dlg.SetDefaultVolume(0);
                        }

                        if (dlgLeftDrawerPanel)
                        {
                            dlgLeftDrawerPanel.SetDefaultVolume(0);
                        }

                        if (dlgRightDrawerPanel)
                        {
                            dlgRightDrawerPanel.SetDefaultVolume(0);
                        }

                        mAudioSource.clip = clip;
                        mAudioSource.loop = true;
                        mAudioSource.playOnAwake = true;
                        mAudioSource.volume = 0; //先默认开启0
                        mAudioSource.Play();
                    }
                });
        }

        private void DestroyBackgroundMusic()
        {
            // Destroying the GameObject also removes its AudioSource, which stops the music.
            GameObject.Destroy(mGoMusic);
        }

        /// <summary>
        /// Forwards to the book window; HTML books get false from Init. Does nothing before the
        /// window exists.
        /// </summary>
        public void SetPaintActive(bool isActive)
        {
            if (dlg)
            {
                dlg.SetPaintActive(isActive);
            }
        }

        private void OnFontSizeChange(float value)
        {
            // The slider value is truncated to an int (14.7 becomes 14). The current page is then
            // reloaded so the text is laid out again at the new size.
            Book book = EBookController.GetInstance().Book;
            book.GetBookFormat().ChangeFontSize((int)value);
            book.GotoPage(EBookController.GetInstance().CurPageIndex, EBookController.GetInstance().ChapterIndex);
        }
        
        private void SetBookBg(bool isActive)
        {
            // The reading background is the child "ReadBg" under the object tagged "BgCanvas";
            // Init shows it and OnExitRead hides it.
            var transBgCanvas = GameObject.FindGameObjectWithTag("BgCanvas").transform;
            if (transBgCanvas == null)
            {
                return;
            }
            var bgObj = transBgCanvas.Find("ReadBg").gameObject;
            if (bgObj)
            {
                bgObj.SetActive(isActive);
            }
        }
    }
}
