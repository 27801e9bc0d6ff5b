/*
 * Binds the e-book reader's toolbar window to its prefab and turns its buttons, toggles, sliders
 * and page input into C# events that outside code subscribes to. OnEnter must run first: it
 * creates mBind from the window transform, finds child objects by name, adds the PC or mobile page
 * check components and registers the listeners, each of which raises one event. Outside code
 * drives the view back through the public SetActive, SetBtn and Set...Enable methods. Several
 * SetActive calls save the previous active state, so a matching Recover call can restore it.
 * Update polls the screen size each frame and raises onResolutionChange when the size changes.
 */
using EBookPlugin.Scripts.AI;
using EBookPlugin.Scripts.AI.Dlg;
using EBookPlugin.Scripts.BLLExpand;
using EBookPlugin.Scripts.Config;
using EBookPlugin.Scripts.Data;
using EBookPlugin.Scripts.DataSource;
using EBookPlugin.Scripts.DataSource.Impl;
using EBookPlugin.Scripts.EBookUI;
using EBookPlugin.Scripts.MessengerMgr;
using EBookPlugin.Scripts.StudyCenter;
using EBookPlugin.Scripts.Utils;
using EBookPlugin.Scripts.WebPlayer;
using EBookPlugin.Scripts.WebPlayer.Data;
using EBookPlugin.Scripts.WebPlayer.SetupChecker;
using NDPluginsKit.UISystem;
using System;
using UnityEngine;
using UnityEngine.UI;
using utils;

namespace EBookWindow
{
    /// <summary>
    /// Dialog loaded from the named UI resource. Each public event is raised by a private handler
    /// further down only after a null check, so an event with no subscribers is skipped instead of
    /// throwing.
    /// </summary>
    [UIResource("EBook/Home/HomePrefabs/DlgEBookWindow")]
    public class DlgEBookWindow : FrameworkBaseDlg
    {
        /**  点击关闭  */
        public event Action clickClose;
        /**  点击笔画  */
        public event Action<bool> clickPainter;
        /**  点击橡皮擦  */
        public event Action<bool> clickEarser;
        /**  点击点读  */
        public event Action<bool> clickSearch;
        /**  点击 缩小  */
        public event Action clickZoomOut;
        /**  点击 放大  */
        public event Action clickZoomIn;
        /**  点击AI  */
        public event Action<bool> clickAI;
        /**  点击放大镜 (the reading glass toggle of ReadingGlassGroup) */
        public event Action<bool> clickMagnifyingGlass;
        /**  点击上一页  */
        public event Action clickPrevious;
        /**  点击下一页  */
        public event Action clickNext;
        /**  点击跳转页码  */
        public event Action<int> clickGoTo;
        /**  点击返回  */
        public event Action clickExit;
        /**  点击我要提问  */
        public event Action clickWeb99U;
        /** 点击知识图谱 */
        public event Action clickKnowledgeMap;
        /** 点击学情报告 */
        public event Action clickStudyReport;
        /** 电子书 */
        public event Action cbClickPageBook;
        /** 课后达标 */
        public event Action cbClickPageTask;
        /** 划重点 */
        public event Action cbClickPageImportant;
        /** 快捷栏-学习中心 */
        public event Action clickStudyCenter;
        /** 学习中心-返回电子书 */
        public event Action clickStudyCenterBack;
        /// <summary>
        /// 点击退出全屏
        /// </summary>
        public event Action clickExitFullScreen;
        /** 学习中心-进入全屏阅读 */
        public event Action clickStudyCenterEnterFullScreen;
        /** 点击鼠标模式 */
        public event Action<bool> clickMouseMode;
        /** 点击移动模式 */
        public event Action<bool> clickMoveMode;
        /** 屏幕分辨率变化 */
        public event Action<float, float> onResolutionChange;
        /** 设置 */
        public event Action<bool> clickSettings;
        /** 更多 */
        public event Action<bool> clickMore;
        /** 底部功能区点击目录按钮 */
        public event Action<bool> clickBottomCatalog;
        /** 点击取消按钮 */
        public event Action clickCancelBtn;
        /** 音量设置 */
        public event Action<float> clickVolumeSetting;
        /** 字号设置 */
        public event Action<float> clickFontSetting;

        /// <summary>
        /// Name-based lookup over the window's child hierarchy, created at the start of OnEnter.
        /// While it is null, AddButtonListener, AddToggleListener and AddInputFieldListener return
        /// null and register nothing.
        /// </summary>
        private FrameworkUIBind mBind = null;
        // 页码输入区域
        private GameObject mGotoInputField;
        // 右上角区域
        private GameObject mTopMenuRightPart;
        // 左上角区域
        private GameObject mTopMenuLeftPart;
        // 学习中心菜单
        private GameObject mStudyConterTopMenu;
        // 底部工具栏
        private GameObject mBottomMenu;
        // 页码跳转
        private GameObject mPageGoto;
        // 底部工具栏左侧部分
        private GameObject mBottomMenuLeftPart;
        // 底部工具栏中间部分
        private GameObject mBottomMenuMiddlePart;
        // 底部工具栏右侧部分
        private GameObject mBottomMenuRightPart;
        // 左侧翻页检测区域
        private GameObject mLeftPageCheckArea;
        // 右侧翻页检测区域
        private GameObject mRightPageCheckArea;
        // 屏幕中间检测区域
        private GameObject mMiddleCheckArea;
        // 退出全屏按钮区域
        private GameObject mExitFullScreen;
        // 阅读放大镜组
        private GameObject mReadingGlassGroup;
        // 音量组
        private GameObject mVolume;
        // 静音组
        private GameObject mMuteVolume;
        // 返回书架按钮
        private GameObject mBackBtn;
        // 左翻页按钮组
        private GameObject mLeftPageturnGroup;
        // 右翻页按钮组
        private GameObject mRightPageturnGroup;
        // 课后达标里的全屏按钮
        private GameObject mStudyConterTaskFullScreenBtn;
        // 更多按钮组
        private GameObject mMoreGroup;
        // 移动端设置按钮
        private GameObject mMobileSettingGroup;
        // 设置界面
        private GameObject mSettingMenuGroup;

        /// <summary>
        /// Taken from the GotoInputField object. Its text decides whether mBtnGoto is interactable,
        /// and OnClickGoTo reads it and then clears it.
        /// </summary>
        private InputField mPage;
        /// <summary>
        /// Each page-turn action has a copy on the left and one on the right. SetBtnPrevious and
        /// SetBtnNext always set both copies of a pair together.
        /// </summary>
        private Button mBtnPreviousLeft;
        private Button mBtnNextLeft;
        private Button mBtnPreviousRight;
        private Button mBtnNextRight;
        private Button mBtnGoto;
        private Button mBackBtnInCover;
        private Toggle mPageBook;
        private Toggle mPageTask;
        private Toggle mPageImportant;
        private Toggle mPageStudyReport;
        private Toggle mPageKnowledgeMap;
        private Toggle mMouseMode;
        private Toggle mTogPaint;
        private Toggle mTogEarse;
        private Toggle mTogSet;
        /// <summary>
        /// Group that holds the bottom toolbar toggles. SetMouseModeToggleValue resets it before it
        /// selects mouse mode.
        /// </summary>
        private ToggleGroup mBottomMenuToggleGroup;
        private Button mZoomOutBtn;
        private Button mZoomInBtn;
        private Button mBookMarkBtn;
        private Button mMoreBtn;
        /// <summary>
        /// Volume slider. ChangeVolume forwards its value through clickVolumeSetting and uses it to
        /// choose between the volume icon and the mute icon.
        /// </summary>
        private Slider mSliderVolumeSetting = null;
        /// <summary>
        /// Font size slider whose midpoint counts as an offset of zero. OnFontValueChange reports
        /// positions relative to that midpoint.
        /// </summary>
        private Slider mSldFontSize = null;

        /// <summary>
        /// Last screen size seen by ProcessResolutionChange. Both fields start at 0, so the first
        /// Update after entering sees a difference and raises onResolutionChange once with the real
        /// size.
        /// </summary>
        private int m_screenWidth;
        private int m_screenHeight;
        
        // 底部工具栏状态
        private bool _bottomMenuLastState;
        // 左翻页引导区域状态
        private bool _leftPageCheckAreaLastState;
        // 右翻页引导区域状态
        private bool _rightPageCheckAreaLastState;
        // 左上角退出区域
        private bool _exitFullScreenBtnLastState;
        // 左翻页按钮组状态
        private bool _leftPageturnGroupLastState;
        // 右翻页按钮组状态
        private bool _rightPageturnGroupLastState;
        // 右上角更多工具栏状态
        private bool _moreGroupLastState;

        /// <summary>
        /// Sets up the window in this order: lookups, play-mode and platform setup, then listeners.
        /// A child missing from the prefab leaves its field null, and most later steps check for
        /// null before using it.
        /// </summary>
        public override void OnEnter()
        {
            base.OnEnter();
            IsSetTop = false;
            // Must come before any lookup or Add...Listener call below, because those helpers
            // return null while mBind is null.
            mBind = new FrameworkUIBind(this.transform);
            // 页码输入跳转部分
            mGotoInputField = mBind.GetGameObject("GotoInputField");
            // 右上角部分
            mTopMenuRightPart = mBind.GetGameObject("TopMenuRightPart");
            // 左上角部分
            mTopMenuLeftPart = mBind.GetGameObject("TopMenuLeftPart");
            // 底部工具栏部分
            mBottomMenu = mBind.GetGameObject("BottomMenu");
            // 学习中心菜单区域
            mStudyConterTopMenu = mBind.GetGameObject("StudyConterTopMenu");
            // 页码跳转
            mPageGoto = mBind.GetGameObject("GoTo");
            // 底部工具栏左侧部分
            mBottomMenuLeftPart = mBind.GetGameObject("BottomMenuLeftPart");
            // 底部工具栏中间部分
            mBottomMenuMiddlePart = mBind.GetGameObject("BottomMenuMiddlePart");
            // 底部工具栏右侧部分
            mBottomMenuRightPart = mBind.GetGameObject("BottomMenuRightPart");
            // 左侧翻页检测区域
            mLeftPageCheckArea = mBind.GetGameObject("LeftPageCheckArea");
            // 右侧翻页检测区域
            mRightPageCheckArea = mBind.GetGameObject("RightPageCheckArea");
            // 中间检测区域
            mMiddleCheckArea = mBind.GetGameObject("MiddleCheckArea");
            // 退出全屏按钮区域
            mExitFullScreen = mBind.GetGameObject("ExitFullScreenGroup");
            // 放大镜组
            mReadingGlassGroup = mBind.GetGameObject("ReadingGlassGroup");
            // 返回书架按钮
            mBackBtn = mBind.GetGameObject("BackBtn");
            // 课后达标进入全屏按钮
            mStudyConterTaskFullScreenBtn = mBind.GetGameObject("FullScreenGroup");
            // 左翻页按钮组
            mLeftPageturnGroup = mBind.GetGameObject("LeftPageTurnGroup");
            // 右翻页按钮组
            mRightPageturnGroup = mBind.GetGameObject("RightPageTurnGroup");
            // 更多按钮组
            mMoreGroup = mBind.GetGameObject("MoreGroup");
            // 移动端设置按钮
            mMobileSettingGroup = mBind.GetGameObject("SettingGroup");
            // 设置按钮组
            mSettingMenuGroup = mBind.GetGameObject("SettingMenuGroup");
            
            mZoomInBtn = mBind.GetComponent<Button>("ZoomIn");
            mZoomOutBtn = mBind.GetComponent<Button>("ZoomOut");
            mMouseMode = mBind.GetComponent<Toggle>("MouseMode");
            mBottomMenuToggleGroup = mBind.GetComponent<ToggleGroup>("BottomMenuToggleGroup");
            mBackBtnInCover = mBind.GetComponent<Button>("BackBtnInCover");
            // 移动端标记的物体
            mMuteVolume = mBind.GetGameObject("MutePic");
            mVolume = mBind.GetGameObject("VolumePic");
            mSliderVolumeSetting = mBind.GetComponent<Slider>("VolumePress");
            mTogPaint = mBind.GetComponent<Toggle>("Draw");
            mTogEarse = mBind.GetComponent<Toggle>("Eraser");
            mSldFontSize = mBind.GetComponent<Slider>("FontSizePress");
            mTogSet = mBind.GetComponent<Toggle>("Set");

            // 如果是UC 模式,屏蔽 书架隐藏移动设备
            if (EBookPlayMode.Instance.IsPlayMode)
            {
                // In play mode, both back buttons and the IM toggle stay visible but are made
                // non-interactable. This block is entered only when the BackBtn object was found.
                if (mBackBtn)
                {
                    mBackBtnInCover.interactable = false;
                    Button btnBackBtn = mBind.GetComponent<Button>("BackBtn");
                    if (btnBackBtn)
                    {
                        btnBackBtn.interactable = false;
                    }

                    Toggle IMToggle = mBind.GetComponent<Toggle>("IM");
                    if (IMToggle)
                    {
                        IMToggle.interactable = false;
                    }
                }
            }

            // The exit full screen group starts hidden. SetActiveExitFullScreenBtn shows it later.
            if (mExitFullScreen)
            {
                mExitFullScreen.SetActive(false);
            }

            // 如果是PC
            if (!EBookUtils.isMobile)
            {
                // On PC, each edge area gets a PageCheckArea that is told which side it covers.
                // The middle area keeps whatever state the prefab gives it.
                if (mLeftPageCheckArea)
                {
                    PageCheckArea checker=mLeftPageCheckArea.AddComponent<PageCheckArea>();
                    checker.Init(PageCheckArea.PageCheckAreaSide.Left);
                }
                if (mRightPageCheckArea)
                {
                    PageCheckArea checker=mRightPageCheckArea.AddComponent<PageCheckArea>();
                    checker.Init(PageCheckArea.PageCheckAreaSide.Right);
                }
            }
            // 如果是移动端
            else if (EBookUtils.isMobile)
            {
                // On mobile, all three check areas are switched off. A single MobilePageCheckArea
                // on the window root takes over and is given the bottom menu.
                if (mLeftPageCheckArea)
                {
                    mLeftPageCheckArea.SetActive(false);
                }
                if (mRightPageCheckArea)
                {
                    mRightPageCheckArea.SetActive(false);
                }
                if (mMiddleCheckArea)
                {
                    mMiddleCheckArea.SetActive(false);
                }
                MobilePageCheckArea mpc = gameObject.AddComponent<MobilePageCheckArea>();
                mpc.Init(mBottomMenu);
                if (mSettingMenuGroup)
                {
                    MobileSettingCheckArea msc = mSettingMenuGroup.AddComponent<MobileSettingCheckArea>();
                    // Dragging down on the settings menu turns the Set toggle off when it is on.
                    // OnClickSettings is registered on that toggle further down, so the drag ends
                    // up raising clickSettings(false) just as a click would.
                    msc.OnDragDown += () =>
                    {
                        if (mTogSet)
                        {
                            mTogSet.isOn = false;
                        }
                    };
                }
            }

            // 页码跳转
            if (mGotoInputField!=null)
            {
                // mPage stays null when GotoInputField is missing. In that case the page input
                // gets no listener and the go-to button is never enabled.
                mPage = mGotoInputField.GetComponent<InputField>();
            }

            if (mPage)
            {
                mPage.onValueChanged.AddListener(OnPageInputValueChange);
            }

            // Both previous buttons start disabled, and the next buttons keep their prefab state.
            // Outside code updates them through SetBtnPrevious and SetBtnNext as the page changes.
            mBtnPreviousLeft = AddButtonListener("LeftPrePageBtn", OnClickPrevious);
            if (mBtnPreviousLeft)
            {
                mBtnPreviousLeft.interactable = false;
            }

            mBtnPreviousRight = AddButtonListener("RightPrePageBtn", OnClickPrevious);
            if (mBtnPreviousRight)
            {
                mBtnPreviousRight.interactable = false;
            }

            // The go-to confirm button starts disabled. OnPageInputValueChange enables it only
            // while the input text parses as an Int32.
            mBtnGoto = AddButtonListener("GotoConfirmBtn", OnClickGoTo);
            if (mBtnGoto)
            {
                mBtnGoto.interactable = false;
            }

            mBtnNextLeft = AddButtonListener("LeftNextPageBtn", OnClickNext);
            mBtnNextRight = AddButtonListener("RightNextPageBtn", OnClickNext);

            // Each toggle below forwards its new isOn value, both true and false, to its event.
            AddButtonListener("CloseArea", OnClickClose);
            AddToggleListener("Draw", OnClickPainter);
            AddToggleListener("Eraser", OnClickEarser);
			AddToggleListener("Search", OnClickSearch);

            AddButtonListener("ZoomOut", OnClickZoomOut);
            AddButtonListener("ZoomIn", OnClickZoomIn);
            // ReadingGlass has no named handler. The lambda passes the toggle value straight to
            // clickMagnifyingGlass.
            AddToggleListener("ReadingGlass", value => { if (clickMagnifyingGlass != null) clickMagnifyingGlass(value); });
            var togAI = AddToggleListener("AI", OnClickAI);
            if (togAI)
            {
                // While the pointer is over the AI toggle, the AI chat window's click-outside
                // setting is switched off, and it is switched back on when the pointer leaves. The
                // window is looked up on every enter and exit, so nothing happens when the lookup
                // finds none.
                var pointer = togAI.gameObject.AddComponent<UIPointer>();
                pointer.OnPointerEnterAction += () =>
                {
                    DlgAICharacterWindowV2 chatDlg =
                        FrameworkUIManager.GetInstance().GetPDType<DlgAICharacterWindowV2>();
                    if (chatDlg)
                    {
                        chatDlg.SetClickOutsideEnable(false);
                    }
                };
                pointer.OnPointerExitAction += () =>
                {
                    DlgAICharacterWindowV2 chatDlg =
                        FrameworkUIManager.GetInstance().GetPDType<DlgAICharacterWindowV2>();
                    if (chatDlg)
                    {
                        chatDlg.SetClickOutsideEnable(true);
                    }
                };
            }

            // The key points, knowledge map, study report and tasks toggles are kept in fields for
            // SetToggleSelected. Each one is interactable only when its URL in UrlConfigMgr is
            // non-empty.
            var TogImportantPoints = mPageImportant = AddToggleListener("KeyPointsBtn", OnPageImportant);
            if (TogImportantPoints)
            {
                TogImportantPoints.interactable = !string.IsNullOrEmpty(UrlConfigMgr.Instance.UrlData.ImportantUrl);
            }

            // The study center button depends on the same CourseUrl as the tasks toggle. With no
            // course URL, the button is disabled and its label is greyed to 0xBB (about 0.73) on
            // each of red, green and blue.
            var studyCenterBtn = AddButtonListener("LearningCenterBtn", OnClickStudyCener);
            if (studyCenterBtn != null &&
                string.IsNullOrEmpty(UrlConfigMgr.Instance.UrlData.CourseUrl))
            {
                studyCenterBtn.interactable = false;
                Text text = studyCenterBtn.GetComponentInChildren<Text>();
                if (text)
                {
                    text.color = new Color(0xBB / 255.0f, 0xBB / 255.0f, 0xBB / 255.0f);
                }
            }

            AddButtonListener("StudyConterBackBtn", OnClickStudyCenterBack);

            var TogIm = AddToggleListener("IM", OnBtnWeb99U);

            var TogKnowledgeMap = mPageKnowledgeMap = AddToggleListener("ProgressBtn", OnBtnKnowledgeMap);
            if (TogKnowledgeMap)
            {
                TogKnowledgeMap.interactable =
                    !string.IsNullOrEmpty(UrlConfigMgr.Instance.UrlData.KnowledgeUrl);
            }

            var TogStudyRpt = mPageStudyReport = AddToggleListener("LeaningStatusBtn", OnBtnStudyReport);
            if (TogStudyRpt)
            {
                TogStudyRpt.interactable =
                    !string.IsNullOrEmpty(UrlConfigMgr.Instance.UrlData.StudyReportUrl);
            }
            var TogPageTask = mPageTask = AddToggleListener("TasksBtn", OnPageTask);
            if (TogPageTask)
            {
                TogPageTask.interactable =
                    !string.IsNullOrEmpty(UrlConfigMgr.Instance.UrlData.CourseUrl);
            }

            // 学习中心全屏按钮（左右两个按钮）
            AddButtonListener("LeftFullBtn", OnClickStudyCenterEnterFullScreenBtn);
            // The left and right full screen buttons share one handler. So do the left and right
            // exit full screen buttons below.
            AddButtonListener("RighttFullBtn", OnClickStudyCenterEnterFullScreenBtn);

            AddToggleListener("MouseMode", OnClickMouseMode);
            AddToggleListener("MoveMode", OnClickMoveMode);

            // BackBtn and BackBtnInCover both raise clickExit.
            AddButtonListener("BackBtn", OnClickExit);

            AddToggleListener("Set", OnClickSettings);
            AddButtonListener("LeftExitFullBtn", OnClickExitFullScreenBtn);
            AddButtonListener("RightExitFullBtn", OnClickExitFullScreenBtn);
            AddButtonListener("BackBtnInCover", OnClickExit);

            AddToggleListener("More", OnClickMore);
            AddButtonListener("CancelBtn", OnClickCancelBtn);
            AddToggleListener("BottomCatalog", OnClickBottomCatalog);

            if (mSliderVolumeSetting)
            {
                //              设置监听val为当前滑动条音量大小的回调函数
                mSliderVolumeSetting.onValueChanged.AddListener(ChangeVolume);
            }

            if (mSldFontSize)
            {
                //初始化滑动条中间小圆点滑动位置   
                mSldFontSize.value = (int)((mSldFontSize.maxValue - mSldFontSize.minValue) / 2);
                //滑动条数值滑动时   
                mSldFontSize.onValueChanged.AddListener(OnFontValueChange);
            }
        }

        /// <summary>
        /// Widens the base hit test: a point also counts as over the dialog when it lies over the
        /// left or right part of the bottom toolbar. The middle part is not tested here, so a point
        /// over it counts only if the base test accepts it.
        /// </summary>
        public override bool IsPointerOverDlg(Vector2 screenPos, Camera camera)
        {
            if (base.IsPointerOverDlg(screenPos, camera))
            {
                return true;
            }

            if (mBottomMenuLeftPart &&
                IsPointerOverUINode(mBottomMenuLeftPart.transform, screenPos, camera))
            {
                return true;
            }

            if (mBottomMenuRightPart &&
                IsPointerOverUINode(mBottomMenuRightPart.transform, screenPos, camera))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Raised by the CancelBtn button wired in OnEnter.
        /// </summary>
        private void OnClickCancelBtn()
        {
            if (clickCancelBtn != null)
            {
                clickCancelBtn();
            }
        }

#region UI Binding

        /// <summary>
        /// Finds a Button by child name and adds the handler to its click event. Returns the button
        /// so the caller can adjust it, or null when mBind is unset or no button has that name.
        /// Calling it twice for the same name adds the handler twice.
        /// </summary>
        private Button AddButtonListener(string targetName, UnityEngine.Events.UnityAction action)
        {
            if (mBind == null)
            {
                return null;
            }

            var btn = mBind.GetComponent<Button>(targetName);
            if (btn)
            {
                btn.onClick.AddListener(action);
            }

            return btn;
        }

        /// <summary>
        /// Same pattern for toggles. The handler gets the new isOn value on each change, including
        /// changes made from code by setting isOn.
        /// </summary>
        private Toggle AddToggleListener(string targetName, UnityEngine.Events.UnityAction<bool> action)
        {
            if (mBind == null)
            {
                return null;
            }

            var toggle = mBind.GetComponent<Toggle>(targetName);
            if (toggle)
            {
                toggle.onValueChanged.AddListener(action);
            }

            return toggle;
        }

        /// <summary>
        /// Same pattern for input fields. The handler gets the new text on each change.
        /// </summary>
        private InputField AddInputFieldListener(string targetName, UnityEngine.Events.UnityAction<string> action)
        {
            if (mBind == null)
            {
                return null;
            }

            var input = mBind.GetComponent<InputField>(targetName);
            if (input)
            {
                input.onValueChanged.AddListener(action);
            }

            return input;
        }

#endregion

        /// <summary>
        /// Runs the base update first, then the resolution check, once per frame.
        /// </summary>
        public override void Update()
        {
            base.Update();
            //外部的更新输入
            ProcessResolutionChange();
        }

#region Resolution Change

        /// <summary>
        /// Compares the current screen size with the cached size and raises onResolutionChange only
        /// when the width or height differs. For example, a resize from 1920x1080 to 1280x720
        /// updates both fields and raises the event once with 1280 and 720. Later frames at that
        /// size return at the first check.
        /// </summary>
        private void ProcessResolutionChange()
        {
            if (m_screenWidth == Screen.width &&
                m_screenHeight == Screen.height)
            {
                return;
            }

            m_screenWidth = Screen.width;
            m_screenHeight = Screen.height;

            if (onResolutionChange != null)
            {
                onResolutionChange(m_screenWidth, m_screenHeight);
            }
        }

        /// <summary>
        /// Enables the confirm button exactly when the text parses as an Int32. "12" enables it,
        /// while an empty string, "1a" or a number beyond the Int32 range disables it.
        /// </summary>
        private void OnPageInputValueChange(string value)
        {
            if (mBtnGoto)
            {
                int convertValue;
                mBtnGoto.interactable = Int32.TryParse(value, out convertValue);
            }
        }

#endregion

#region Event Handler

        private void OnClickClose()
        {
            if (clickClose != null)
            {
                clickClose();
            }
        }

        /// <summary>
        /// Tab toggles like this one act only on selection. A toggle switched off, for example by
        /// its group when another is chosen, also calls in with false, and that call is ignored.
        /// </summary>
        private void OnBtnWeb99U(bool bSelect)
        {
            if (!bSelect)
                return;
            if (clickWeb99U != null)
            {
                clickWeb99U();
            }
        }

        private void OnClickStudyCener()
        {
            if (clickStudyCenter != null)
            {
                clickStudyCenter();
            }
        }

        private void OnClickStudyCenterBack()
        {
            if (clickStudyCenterBack != null)
            {
                clickStudyCenterBack();
            }
        }

        /// <summary>
        /// Follows the same selection-only rule as OnBtnWeb99U.
        /// </summary>
        private void OnBtnKnowledgeMap(bool bSelect)
        {
            if (!bSelect)
                return;
            if (clickKnowledgeMap != null)
            {
                clickKnowledgeMap();
            }
        }

        private void OnBtnStudyReport(bool bSelect)
        {
            if (!bSelect)
                return;
            if (clickStudyReport != null)
            {
                clickStudyReport();
            }
        }

        /// <summary>
        /// Follows the selection-only rule; also reached when SetToggleSelected(3) turns this
        /// toggle on.
        /// </summary>
        private void OnPageImportant(bool bSelect)
        {
            if (!bSelect)
                return;
            if (cbClickPageImportant != null)
            {
                cbClickPageImportant();
            }
        }

        private void OnPageBook(bool bSelect)
        {
            if (!bSelect)
                return;
            if (cbClickPageBook != null)
            {
                cbClickPageBook();
            }
        }

        private void OnPageTask(bool bSelect)
        {
            if (!bSelect)
                return;
            if (cbClickPageTask != null)
            {
                cbClickPageTask();
            }
        }

        /// <summary>
        /// Unlike the tab toggles, the tool toggles forward both true and false, so subscribers
        /// also see a tool being switched off.
        /// </summary>
        private void OnClickPainter(bool value)
        {
            if (clickPainter != null)
            {
                clickPainter(value);
            }
        }

        private void OnClickEarser(bool value)
        {
            if (clickEarser != null)
            {
                clickEarser(value);
            }
        }

        private void OnClickSearch(bool value)
        {
            if (clickSearch != null)
            {
                clickSearch(value);
            }
        }

        private void OnClickZoomOut()
        {
            if (clickZoomOut != null)
            {
                clickZoomOut();
            }
        }

        private void OnClickZoomIn()
        {
            if (clickZoomIn != null)
            {
                clickZoomIn();
            }
        }

        private void OnClickMore(bool value)
        {
            if (clickMore != null)
            {
                clickMore(value);
            }
        }

        /// <summary>
        /// Reports the slider position as an offset from the midpoint used in OnEnter. With a 0 to
        /// 10 slider the midpoint is 5, so 7 raises clickFontSetting(2) and 3 raises
        /// clickFontSetting(-2). With a range of 9 the integer division gives a midpoint of 4.
        /// </summary>
        private void OnFontValueChange(float changeValue)
        {
            if (clickFontSetting != null && mSldFontSize != null)
            {
                float fontChangeValue = changeValue - (int)(mSldFontSize.maxValue - mSldFontSize.minValue) / 2;
                clickFontSetting(fontChangeValue);
            }
        }

        private void OnClickAI(bool value)
        {
            if (clickAI != null)
            {
                clickAI(value);
            }
        }

        private void OnClickPrevious()
        {
            if (clickPrevious != null)
            {
                clickPrevious();
            }
        }

        private void OnClickNext()
        {
            if (clickNext != null)
            {
                clickNext();
            }
        }

        /// <summary>
        /// Reads the page number, clears the field and then raises clickGoTo. The button is
        /// clickable only after OnPageInputValueChange accepted the text as an Int32, so the
        /// conversion normally sees a valid number.
        /// </summary>
        private void OnClickGoTo()
        {
            if (string.IsNullOrEmpty(mPage.text))
            {
                return;
            }

            int value = Convert.ToInt32(mPage.text);

            // Clearing the text raises onValueChanged with an empty value, so
            // OnPageInputValueChange disables the confirm button until a new number is typed.
            mPage.text = null;

            if (clickGoTo != null)
            {
                clickGoTo(value);
            }
        }

        private void OnClickExit()
        {
            if (clickExit != null)
            {
                clickExit();
            }
        }

        private void OnClickExitFullScreenBtn()
        {
            if (clickExitFullScreen != null)
            {
                clickExitFullScreen();
            }
        }

        private void OnClickStudyCenterEnterFullScreenBtn()
        {
            if (clickStudyCenterEnterFullScreen != null)
            {
                clickStudyCenterEnterFullScreen();
            }
        }

        private void OnClickMouseMode(bool value)
        {
            if (clickMouseMode != null)
            {
                clickMouseMode(value);
            }
        }

        private void OnClickMoveMode(bool value)
        {
            if (clickMoveMode != null)
            {
                clickMoveMode(value);
            }
        }

        private void OnClickBottomCatalog(bool value)
        {
            if (clickBottomCatalog != null)
            {
                clickBottomCatalog.Invoke(value);
            }
        }

#endregion

        /// <summary>
        /// Keeps the left and right previous buttons in step.
        /// </summary>
        public void SetBtnPrevious(bool isEnable)
        {
            if (mBtnPreviousLeft)
            {
                mBtnPreviousLeft.interactable = isEnable;
            }

            if (mBtnPreviousRight)
            {
                mBtnPreviousRight.interactable = isEnable;
            }
        }

        /// <summary>
        /// Keeps the left and right next buttons in step.
        /// </summary>
        public void SetBtnNext(bool isEnable)
        {
            if (mBtnNextLeft)
            {
                mBtnNextLeft.interactable = isEnable;
            }

            if (mBtnNextRight)
            {
                mBtnNextRight.interactable = isEnable;
            }
        }

        /// <summary>
        /// Selects a tab by number: 1 book, 2 tasks, 3 key points, 4 study report, 5 knowledge map.
        /// Any other value only logs a warning. Setting isOn on a toggle that was off runs its
        /// listener, so for example SetToggleSelected(2) raises cbClickPageTask through OnPageTask.
        /// </summary>
        public void SetToggleSelected(int flag)
        {
            switch (flag)
            {
                case 1:
                    // The window has no book page toggle, so mPageBook stays null and no tab is
                    // selected.
                    if (mPageBook)
                    {
                        mPageBook.isOn = true;
                    }
                    break;
                case 2:
                    mPageTask.isOn = true;
                    break;
                case 3:
                    mPageImportant.isOn = true;
                    break;
                case 4:
                    mPageStudyReport.isOn = true;
                    break;
                case 5:
                    mPageKnowledgeMap.isOn = true;
                    break;
                default:
                    Debug.LogWarning("输入参数有误");
                    break;
            }
        }

        public void SetActiveTopMenuRightPart(bool isActive)
        {
            if (mTopMenuRightPart)
            {
                mTopMenuRightPart.SetActive(isActive);
            }
        }

        public void SetActiveTopMenuLeftPart(bool isActive)
        {
            if (mTopMenuLeftPart)
            {
                mTopMenuLeftPart.SetActive(isActive);
            }
        }

        /// <summary>
        /// 改换学习中心顶部区域显示和隐藏
        /// </summary>
        /// <param name="isActive"></param>
        public void SetActiveStudyCenterTopMenu(bool isActive)
        {
            if (mStudyConterTopMenu)
            {
                mStudyConterTopMenu.SetActive(isActive);
            }
        }

        /// <summary>
        /// Saves whether the bottom menu was active in the hierarchy before applying the new state,
        /// so RecoverBottomMenuActive can put it back. Only one state is kept, so two Set calls in
        /// a row leave the state that was current between them. activeInHierarchy also reads false
        /// when a parent is hidden.
        /// </summary>
        public void SetActiveBottomMenu(bool isActive)
        {
            if (mBottomMenu)
            {
                _bottomMenuLastState = mBottomMenu.activeInHierarchy;
                mBottomMenu.SetActive(isActive);
            }
        }

        public void RecoverBottomMenuActive()
        {
            if (mBottomMenu)
            {
                mBottomMenu.SetActive(_bottomMenuLastState);
            }
        }

        /// <summary>
        /// Returns false when the bottom menu is missing, and also when the menu or one of its
        /// parents is inactive.
        /// </summary>
        public bool GetActiveBottomMenu()
        {
            return mBottomMenu && mBottomMenu.activeInHierarchy;
        }

        public void SetActiveBottomMenuLeftPart(bool isActive)
        {
            if (mBottomMenuLeftPart)
            {
                mBottomMenuLeftPart.SetActive(isActive);
            }
        }

        public void SetActiveReadingGlassGroup(bool isActive)
        {
            if (mReadingGlassGroup)
            {
                mReadingGlassGroup.SetActive(isActive);
            }
        }

        public void SetActivePageGoto(bool isActive)
        {
            if (mPageGoto)
            {
                mPageGoto.SetActive(isActive);
            }
        }

        /// <summary>
        /// Uses the same save-then-set pattern as SetActiveBottomMenu and pairs with
        /// RecoverLeftPageCheckAreaActive.
        /// </summary>
        public void SetActiveLeftPageCheckArea(bool isActive)
        {
            if (mLeftPageCheckArea)
            {
                _leftPageCheckAreaLastState = mLeftPageCheckArea.activeInHierarchy;
                mLeftPageCheckArea.SetActive(isActive);
            }
        }

        public void RecoverLeftPageCheckAreaActive()
        {
            if (mLeftPageCheckArea)
            {
                mLeftPageCheckArea.SetActive(_leftPageCheckAreaLastState);
            }
        }

        /// <summary>
        /// Uses the save-then-set pattern and pairs with RecoverRightPageCheckAreaActive.
        /// </summary>
        public void SetActiveRightPageCheckArea(bool isActive)
        {
            if (mRightPageCheckArea)
            {
                _rightPageCheckAreaLastState = mRightPageCheckArea.activeInHierarchy;
                mRightPageCheckArea.SetActive(isActive);
            }
        }

        public void RecoverRightPageCheckAreaActive()
        {
            if (mRightPageCheckArea)
            {
                mRightPageCheckArea.SetActive(_rightPageCheckAreaLastState);
            }
        }

        /// <summary>
        /// Uses the save-then-set pattern. Before the first call the saved state is false, which
        /// matches the hidden state OnEnter gives the group.
        /// </summary>
        public void SetActiveExitFullScreenBtn(bool isActive)
        {
            if (mExitFullScreen)
            {
                _exitFullScreenBtnLastState = mExitFullScreen.activeInHierarchy;
                mExitFullScreen.SetActive(isActive);
            }
        }

        public void RecoverExitFullScreenBtnActive()
        {
            if (mExitFullScreen)
            {
                mExitFullScreen.SetActive(_exitFullScreenBtnLastState);
            }
        }

        /// <summary> 设置课后达标界面里面的全屏按钮是否激活 </summary>
        /// <param name="isEnable"></param>
        public void SetActiveStudyConterTaskFullScreenBtn(bool isEnable)
        {
            if (mStudyConterTaskFullScreenBtn)
            {
                mStudyConterTaskFullScreenBtn.SetActive(isEnable);
            }
        }

        /// <summary>
        /// Shows or hides the shelf back button object. It leaves mBackBtnInCover alone, which
        /// SetActiveBackBtnInCover handles.
        /// </summary>
        public void SetActiveShelfBtn(bool isActive)
        {
            if (mBackBtn)
            {
                mBackBtn.SetActive(isActive);
            }
        }

        /// <summary>
        /// 设置左翻页按钮组激活状态
        /// </summary>
        /// <param name="isActive"></param>
        public void SetActiveLeftPageturnGroup(bool isActive)
        {
            // Uses the save-then-set pattern and pairs with RecoverLeftPageturnGroupActive.
            if (mLeftPageturnGroup)
            {
                _leftPageturnGroupLastState = mLeftPageturnGroup.activeInHierarchy;
                mLeftPageturnGroup.SetActive(isActive);
            }
        }

        public void RecoverLeftPageturnGroupActive()
        {
            if (mLeftPageturnGroup)
            {
                mLeftPageturnGroup.SetActive(_leftPageturnGroupLastState);
            }
        }

        /// <summary>
        /// 设置右翻页按钮组激活状态
        /// </summary>
        /// <param name="isActive"></param>
        public void SetActiveRightPageturnGroup(bool isActive)
        {
            // Uses the save-then-set pattern and pairs with RecoverRightPageturnGroupActive.
            if (mRightPageturnGroup)
            {
                _rightPageturnGroupLastState = mRightPageturnGroup.activeInHierarchy;
                mRightPageturnGroup.SetActive(isActive);
            }
        }

        public void RecoverRightPageturnGroupActive()
        {
            if (mRightPageturnGroup)
            {
                mRightPageturnGroup.SetActive(_rightPageturnGroupLastState);
            }
        }

        /// <summary>
        /// 设置右上角更多工具栏激活状态
        /// </summary>
        /// <param name="isActive"></param>
        public void SetActiveMoreGroup(bool isActive)
        {
            // Uses the save-then-set pattern and pairs with RecoverMoreGroupActive.
            if (mMoreGroup)
            {
                _moreGroupLastState = mMoreGroup.activeInHierarchy;
                mMoreGroup.SetActive(isActive);
            }
        }

        public void RecoverMoreGroupActive()
        {
            if (mMoreGroup)
            {
                mMoreGroup.SetActive(_moreGroupLastState);
            }
        }

        /// <summary>
        /// 点击设置
        /// </summary>
        /// <param name="isOn"></param>
        private void OnClickSettings(bool isOn)
        {
            // Raised by the Set toggle, either by a click or, on mobile, by a drag down on the
            // settings menu.
            if (clickSettings != null)
            {
                clickSettings(isOn);
            }
        }

        public void SetZoomInBtnEnable(bool isEnable)
        {
            if (mZoomInBtn != null)
            {
                mZoomInBtn.interactable = isEnable;
            }
        }

        public void SetZoomOutBtnEnable(bool isEnable)
        {
            if (mZoomOutBtn != null)
            {
                mZoomOutBtn.interactable = isEnable;
            }
        }

        public void SetMouseModeToggleValue(bool value)
        {
            // Does nothing unless the mouse mode toggle is active and enabled and the group
            // exists.
            if (mMouseMode && mMouseMode.isActiveAndEnabled && mBottomMenuToggleGroup)
            {
                // Turning the group's toggles off first runs the listener of any toggle that was
                // on. For example, an active Draw toggle raises clickPainter(false) before mouse
                // mode is set. NotifyToggleOn then tells the group which toggle it now holds.
                mBottomMenuToggleGroup.SetAllTogglesOff();
                mMouseMode.isOn = value;
                mBottomMenuToggleGroup.NotifyToggleOn(mMouseMode);
            }
        }

        public void SetActiveBottomMenuMiddlePart(bool isActive)
        {
            if (mBottomMenuMiddlePart)
            {
                mBottomMenuMiddlePart.SetActive(isActive);
            }
        }

        /// <summary>
        /// 设置翻页按钮组显示隐藏
        /// </summary>
        /// <param name="isActive"></param>
        public void SetActivePageTurnGroup(bool isActive)
        {
            // Sets both page-turn groups without saving their previous state, so it does not
            // change what RecoverLeftPageturnGroupActive and RecoverRightPageturnGroupActive
            // restore.
            if (mLeftPageturnGroup)
            {
                mLeftPageturnGroup.SetActive(isActive);
            }

            if (mRightPageturnGroup)
            {
                mRightPageturnGroup.SetActive(isActive);
            }
        }

        public void SetActiveBackBtnInCover(bool isActive)
        {
            if (mBackBtnInCover)
            {
                mBackBtnInCover.gameObject.SetActive(isActive);
            }
        }

        public void SetActiveMobileSetting(bool isActive)
        {
            if (mMobileSettingGroup)
            {
                mMobileSettingGroup.gameObject.SetActive(isActive);
            }
        }

        /// <summary> 改变音量并转化相应图片 </summary>
        /// <param name="value"></param>
        private void ChangeVolume(float value)
        {
            // Swaps the icons only when the value crosses zero. With the volume icon showing, 0
            // hides it and shows mute; with mute showing, any value above 0 swaps back; other
            // values leave the icons as they are. When either icon is missing, it returns before
            // raising the event.
            if (mVolume == null || mMuteVolume == null)
            {
                return;
            }

            // The activeSelf state of the volume icon is taken as the current on/off state.
            bool isVolumeOn = mVolume.gameObject.activeSelf;
            if (value == 0 && isVolumeOn)
            {
                mVolume.SetActive(false);
                mMuteVolume.SetActive(true);
            }
            else if (value > 0 && !isVolumeOn)
            {
                mVolume.SetActive(true);
                mMuteVolume.SetActive(false);
            }

            if (clickVolumeSetting != null)
            {
                // Passes the slider's own value, not the argument. The two match when the call
                // comes from the slider or from SetDefaultVolume, which sets the slider first.
                clickVolumeSetting(mSliderVolumeSetting.value);
            }
        }

        /// <summary>
        /// 设置音量
        /// </summary>
        /// <param name="value"></param>
        public void SetDefaultVolume(float value = 0)
        {
            if (mSliderVolumeSetting == null)
            {
                return;
            }

            // Assigning a new value already runs ChangeVolume through the slider listener. The
            // explicit call after it updates the icons and the event even when the value is
            // unchanged, so a changed value raises clickVolumeSetting twice.
            mSliderVolumeSetting.value = value;
            ChangeVolume(value);
        }

        /// <summary>
        /// 设置画笔和橡皮擦激活和隐藏
        /// </summary>
        /// <param name="isActive"></param>
        public void SetPaintActive(bool isActive)
        {
            // Shows or hides the eraser and draw toggles together.
            if (mTogEarse)
            {
                mTogEarse.gameObject.SetActive(isActive);
            }

            if (mTogPaint)
            {
                mTogPaint.gameObject.SetActive(isActive);
            }
        }

    }
}
