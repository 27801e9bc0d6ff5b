/*
 * Drives the personal bookshelf window, with a MyBookScrollView of the user's books, search, a
 * manage mode for selecting and deleting books, login-dependent head buttons and a person-center
 * panel. Book queries, searches and deletes go through a FrontCategoryPresenter<BookItemInfo>
 * built with this dialog, and NotifyDataChanged takes a book list and updates the scroll view, the
 * previous/next buttons and the empty tip. InitData first sets up ResFactory from a JSON config in
 * StreamingAssets and then ResClassify. It then refreshes login info, adds the CollectApiService,
 * sets the resource language and requests the current page. Login, logout and opening the work
 * hall are handed out through public Action fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using NDPluginsKit.UISystem;
using PersonResourcesPlugin.Scripts.Common;
using PersonResourcesPlugin.Scripts.Interface;
using PersonResourcesPlugin.Scripts.Presenter;
using PersonResourcesPlugin.Scripts.View.Base;
using PersonResourcesPlugin.Scripts.Model;
using Localization;
using Localization.Loc;
using FancyScrollView;
using Welrazo.MessageHelper; // was "using EBook;": no file declares EBook, and MessageHelper is what this file calls from it
using ResClassify;
// "using ResFactory;" dropped: no file declares it, and such a namespace would hide GarreLor.ResFactory from ImageLoader
using FrameworkCore.Serialize.LitJson;
using PersonResourcesPlugin.Scripts.Bean;
using System.IO;

namespace PersonResourcesPlugin.Scripts.View
{
    /// <summary>
    /// Implements IFrontCategoryShow&lt;BookItemInfo&gt; so the presenter created in InitPresenter
    /// can be given this dialog; the attribute binds it to the DlgMyBookstackWindow prefab.
    /// </summary>
    [UIResourceAttribute("PersonResourcesPlugin", "DlgMyBookstackWindow")]
    public class DlgPersonResuorcesPanel : BaseDlg, IFrontCategoryShow<BookItemInfo>
    {
        private MyWorkItemPresenter myWorkPresenter;
        private FrontCategoryPresenter<BookItemInfo> frontCategoryPresenter;
        private AreaDelect areaDetect;

        private Button mBtnExit;
        private Button mBtnHeadIcon;
        private Button mBtnUnLoginHeadIcon;
        private Button mBtnUnLoginTips;
        private Button mBtnNetBookStack;
        private Button mBtnPreCell;
        private Button mBtnNextCell;
        private Button mBtnManage;
        private Button mBtnSearch;
        private Button mBtnClear;
        private Button mBtnAddBook;
        private Button mBtnDeleteBook;
        private Button mBtnFinishManage;
        private Button mBtnPersonCenter;

        private Transform mTFTopPanel;
        private RectTransform mTfNewShelf;

        private Toggle mTgoSelectBook;

        private Image mImgLoading;
        private Image mImgHeadIcon;

        private InputField mIpfSearch;

        private GameObject mEmptyTip;
        private GameObject mGoOutsiteArea;
        private GameObject mGoPersonCenterPanel;

        private MyBookScrollView mMyBookScrollView;
        /// <summary>
        /// Index of the selected cell as reported by the scroll view; SetPreButton and
        /// SetNextButton treat -1 as no selection and hide both arrows.
        /// </summary>
        private int mCurrentIndex = 0;
        /// <summary>
        /// Stays true until the first non-empty list reaches NotifyDataChanged, which then selects
        /// cell 0 once; later updates keep the current selection.
        /// </summary>
        private bool mIsFirst = true;

        public bool isOpenBook = false;

        /// <summary>
        /// Hooks the host assigns. Within this class only OpenWorkHallAction, OnExitLogin and
        /// OnGoToLoginIn are invoked, each after a null check.
        /// </summary>
        public Action OpenWorkHallAction;
        public Action<string> OnResPreviewAction;
        public Action<BookItemInfo> OnResOpenAction;
        public Action<BookItemInfo> OnResDownLoadAction;
        public Action<float> OnDownLoadingAction;
        public Action<bool> OnDowndLoadedAction;
        public Action<string> OnCheckDownLoadAction;
        public Action<bool> SetDownLoadStateAction;
        public Action OnExitLogin;
        public Action OnGoToLoginIn;
        
        /// <summary>
        /// Appended to Application.streamingAssetsPath; InitResfactory reads this file to decide
        /// whether ResFactory is initialised.
        /// </summary>
        private const string RESFACTROY = "/ResFactory/ResManagerConfig.json";

        #region 初始化

        protected override void InitPresenter()
        {
            // The presenter receives this dialog and its GameObject; the clicks, the language
            // handler and InitData below all call it, so they rely on it being set here.
            frontCategoryPresenter = new FrontCategoryPresenter<BookItemInfo>(this, gameObject);
        }

        /// <summary>
        /// 初始化控件上的方法
        /// </summary>
        /// <param name="uiBind"></param>
        protected override void InitView(FrameworkUIBind uiBind)
        {
            mBtnExit = uiBind.GetComponent<Button>("ExitButton");
            mBtnHeadIcon = uiBind.GetComponent<Button>("HeadIconButton");
            mBtnUnLoginHeadIcon = uiBind.GetComponent<Button>("UnLoginHeadIconButton");
            mBtnManage = uiBind.GetComponent<Button>("ManageButton");
            mBtnSearch = uiBind.GetComponent<Button>("SearchButton");
            mBtnNetBookStack = uiBind.GetComponent<Button>("NetBookstackButton");
            mBtnUnLoginTips = uiBind.GetComponent<Button>("UnLoginTips");
            mBtnAddBook = uiBind.GetComponent<Button>("AddBook");
            mBtnPreCell = uiBind.GetComponent<Button>("PrevCellButton");
            mBtnNextCell = uiBind.GetComponent<Button>("NextCellButton");
            mBtnPersonCenter = uiBind.GetComponent<Button>("PersonCenterBtn");
            mBtnClear = uiBind.GetComponent<Button>("ClearButton");
            mBtnDeleteBook = uiBind.GetComponent<Button>("DeleteBook");
            mBtnFinishManage = uiBind.GetComponent<Button>("FinishManage");
            mIpfSearch = uiBind.GetComponent<InputField>("SearchInputField");
            mTgoSelectBook = uiBind.GetComponent<Toggle>("SelectedBook");
            mImgLoading = uiBind.GetComponent<Image>("LoadingImage");
            mImgHeadIcon = uiBind.GetComponent<Image>("HeadIconImage");
            mTfNewShelf = uiBind.GetComponent<RectTransform>("NewBookShelf");
            mTFTopPanel = uiBind.GetComponent<Transform>("TopPanel");
            mEmptyTip = uiBind.GetGameObject("EmptyTipBg");
            mGoOutsiteArea = uiBind.GetGameObject("OutsiteArea");
            mGoPersonCenterPanel = uiBind.GetGameObject("PersonCenterPanel");

            if (mImgLoading)
            {
                // The spinner's rotation comes from the LoadRotate added here; BeforeLoading and
                // AfterLoading only toggle the image's GameObject.
                mImgLoading.gameObject.AddComponent<LoadRotate>();
            }

            if (mTfNewShelf)
            {
                ScrollPositionController scrollPositionController = mTfNewShelf.GetComponent<ScrollPositionController>();
                if (scrollPositionController)
                {
                    scrollPositionController.viewport = mTfNewShelf;
                }

                mMyBookScrollView = mTfNewShelf.GetComponent<MyBookScrollView>();
                // If the prefab carries no MyBookScrollView, one is added here and configured with
                // a 0.1 cell interval and a 0.5 offset; one that comes with the prefab keeps its
                // own settings.
                if(mMyBookScrollView == null)
                {
                    mMyBookScrollView = mTfNewShelf.gameObject.AddComponent<MyBookScrollView>();
                    mMyBookScrollView.cellContainer = mTfNewShelf;
                    mMyBookScrollView.scrollPositionController = scrollPositionController;
                    mMyBookScrollView.cellInterval = 0.1f;
                    mMyBookScrollView.cellOffset = 0.5f;
                }

                // Selection changes reach HandleSelectedIndexChanged, which stores the index and
                // refreshes the previous/next buttons.
                mMyBookScrollView.OnSelectedIndexChanged(HandleSelectedIndexChanged);

                if (mBtnPreCell)
                {
                    // The arrow buttons call the scroll view directly rather than going through
                    // this class.
                    mBtnPreCell.onClick.AddListener(mMyBookScrollView.SelectPrevCell);
                }

                if (mBtnNextCell)
                {
                    mBtnNextCell.onClick.AddListener(mMyBookScrollView.SelectNextCell);
                }
            }

            AddExitBtnListener();
            // Of the message's two strings, the second is the language code passed to
            // ResInfoConfig; the first is not used.
            MessageHelper.AddListener<string, string>("MSG_ON_LOCALIZATION_LANGUAGE_CHANGE", OnLauguageChange);
        }

        private void OnLauguageChange(string lauguage, string code)
        {
            ResInfoConfig.Instance.SetLanguage(code);
            // After the language changes, the current page is requested again so the shelf is
            // rebuilt in the new language.
            frontCategoryPresenter.ShowMyBookInCurPage();
        }

        private void HandleSelectedIndexChanged(int index)
        {
            mCurrentIndex = index;
            SetPreNextBtn();
        }

        #endregion

        #region 监听

        /// <summary>
        /// 按钮加监听
        /// </summary>
        protected override void InitListener()
        {
            if (mBtnNetBookStack)
            {
                mBtnNetBookStack.onClick.AddListener(OnBtnNetBookStackClick);
            }

            if (mBtnHeadIcon != null)
            {
                // The logged-in head button toggles the person-center panel, while the logged-out
                // one (OnClickUnLoginInHeadIcon) only opens it.
                mBtnHeadIcon.onClick.AddListener(SetPersonCenterPanel);
            }

            if (mBtnPersonCenter)
            {
                mBtnPersonCenter.onClick.AddListener(OnBtnPersonCenter);
            }

            if (mBtnManage)
            {
                mBtnManage.onClick.AddListener(ManageClick);
            }

            if (mBtnSearch)
            {
                mBtnSearch.onClick.AddListener(SearchClick);
            }

            if (mIpfSearch)
            {
                // Finishing an edit searches with the typed text, the same search the search
                // button runs with mIpfSearch.text.
                mIpfSearch.onEndEdit.AddListener(SearchInput);
                mIpfSearch.onValueChanged.AddListener(OnInput);
            }

            if (mBtnClear)
            {
                mBtnClear.onClick.AddListener(ClearClick);
            }

            if (mBtnAddBook)
            {
                mBtnAddBook.onClick.AddListener(AddBookClick);
            }

            if(mTgoSelectBook)
            {
                mTgoSelectBook.onValueChanged.AddListener(SelectBookClick);
            }

            if(mBtnFinishManage)
            {
                mBtnFinishManage.onClick.AddListener(FinishManegeClick);
            }

            if(mBtnDeleteBook)
            {
                mBtnDeleteBook.onClick.AddListener(DeleteBookClick);
            }

            if (mBtnUnLoginHeadIcon)
            {
                mBtnUnLoginHeadIcon.onClick.AddListener(OnClickUnLoginInHeadIcon);
            }

            if (mBtnUnLoginTips)
            {
                mBtnUnLoginTips.onClick.AddListener(OnClickUnLoginTips);
            }
        }

        private void OnClickUnLoginTips()
        {
            if (OnGoToLoginIn != null)
                OnGoToLoginIn();

            FrameworkUIManager.GetInstance().CloseWnd<DlgPersonResuorcesPanel>();
        }

        private void ShowLoginHead(bool isLoginIn)
        {
            // Exactly one head button is visible: HeadIconButton when logged in,
            // UnLoginHeadIconButton when not.
            if (mBtnHeadIcon)
            {
                mBtnHeadIcon.gameObject.SetActive(isLoginIn);
            }

            if (mBtnUnLoginHeadIcon)
            {
                mBtnUnLoginHeadIcon.gameObject.SetActive(!isLoginIn);
            }
        }

        private void OnBtnPersonCenter()
        {
            FrameworkUIManager.GetInstance().OpenWnd<DlgPersonCenter>(false);
        }

        private void SetPersonCenterPanel()
        {
            if (mGoPersonCenterPanel)
            {
                // activeInHierarchy also reads false when a parent is inactive, and in that case
                // the panel is set active rather than hidden.
                bool isActive = mGoPersonCenterPanel.activeInHierarchy;

                mGoPersonCenterPanel.SetActive(!isActive);
            }
        }

        private void OnClickUnLoginInHeadIcon()
        {
            if(mGoPersonCenterPanel)
            {
                mGoPersonCenterPanel.SetActive(true);
            }

            if(mBtnExit)
            {
                // Opening from the logged-out head also hides the exit button, which
                // SetPersonCenterPanel leaves alone.
                mBtnExit.gameObject.SetActive(false);
            }
        }

        #endregion

        /// <summary>
        /// 给退出按钮加上监听的方法
        /// </summary>
        public void AddExitBtnListener()
        {
            if (mBtnExit == null) return;
            mBtnExit.onClick.AddListener(ExitLogin);
        }

        private void OnBtnNetBookStackClick()
        {
            // The work hall is opened through the presenter first, and then every book item held
            // by BookItemMgr is removed.
            frontCategoryPresenter.OpenWorkHallPanel();
            BookItemMgr.GetInstance().DelAllBookItem();
        }

        private void ExitLogin()
        {
            // After the host's logout hook, both overlays are hidden and InitData runs again. This
            // reloads login info, the head buttons, the shelf and the avatar for the new state,
            // and it also repeats the ResFactory and ResClassify setup.
            if (OnExitLogin != null)
                OnExitLogin();

            if (mGoOutsiteArea)
            {
                mGoOutsiteArea.SetActive(false);
            }

            if (mGoPersonCenterPanel)
            {
                mGoPersonCenterPanel.SetActive(false);
            }

            InitData();
        }

        /// <summary>
        /// The same avatar download as in DlgPersonCenter: it waits on the WWW request and, only
        /// when the error is empty, wraps the whole texture in a sprite with a bottom-left pivot.
        /// </summary>
        public IEnumerator SetHeadIcon(string userId)
        {
            string urlIcon = "http://avatars.example/v0.1/static/common/avatar/" + userId + "/" + userId + ".jpg";
            WWW www = new WWW(urlIcon);
            yield return www;

            if (string.IsNullOrEmpty(www.error))
            {
                Texture2D tex = www.texture;
                Sprite spr = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0, 0));
                mImgHeadIcon.sprite = spr;
            }
        }

        /// <summary>
        /// The resource libraries are set up before the user info refresh, the API service and the
        /// language. The shelf query and the avatar download come last so that they use that state.
        /// </summary>
        protected override void InitData()
        {
            //加载第三方库
            InitThirdPlugin();
            //更新信息
            SingleTon<LoginInfoMgr>.Instance.UpdateUserInfo();
            ShowLoginHead(SingleTon<LoginInfoMgr>.Instance.GetLoginStatu());
            InitApiSerice();

            // The current localization code is applied before ShowMyBookInCurPage so that the
            // shelf is queried in that language.
            ResInfoConfig.Instance.SetLanguage(LocalizationManager.CurrentLanguageCode);
            frontCategoryPresenter.ShowMyBookInCurPage();
            StartCoroutine(SetHeadIcon(SingleTon<LoginInfoMgr>.Instance.GetUserId()));
        }

        private void InitApiSerice()
        {
            // Without a server object no service is added; the GetComponent check keeps repeated
            // InitData calls from adding a second CollectApiService.
            GameObject serObj = ResClassify.ResClassifyComponent.Instance.GetServerObj();
            if (serObj)
            {
                if (serObj.GetComponent<CollectApiService>() == null)
                {
                    serObj.AddComponent<CollectApiService>();
                }
            }
        }

        #region 点击监听

        private void ManageClick()
        {
            ChangeManageStatus(true);
            // The manage flag lives on BookItemMgr as well as in the panel's layout; the two are
            // switched together here and in FinishManegeClick.
            BookItemMgr.GetInstance().IsManaged = true;
        }

        private void FinishManegeClick()
        {
            ChangeManageStatus(false);
            BookItemMgr.GetInstance().IsManaged = false;
        }

        private void SearchClick()
        {
            if (!mIpfSearch) return;
            frontCategoryPresenter.SearchBook(mIpfSearch.text);
        }

        private void SearchInput(string input)
        {
            frontCategoryPresenter.SearchBook(input);
        }

        private void OnInput(string input)
        {
            if(input != null)
            {
                mBtnClear.gameObject.SetActive(true);
            }
        }

        private void ClearClick()
        {
            // The clear button is hidden after the text is cleared, because assigning text raises
            // onValueChanged and OnInput would show the button again. The search then runs with
            // the cleared field.
            mIpfSearch.text = null;
            mBtnClear.gameObject.SetActive(false);
            frontCategoryPresenter.SearchBook(mIpfSearch.text);
        }

        private void AddBookClick()
        {
            // OpenWnd for this same window type returns a BaseDlg that is cast back; its
            // OpenWorkHallAction runs only if the cast succeeds and the hook is set.
            DlgPersonResuorcesPanel mBaseDlg = FrameworkUIManager.GetInstance().OpenWnd<DlgPersonResuorcesPanel>(false) as DlgPersonResuorcesPanel;

            if (mBaseDlg && mBaseDlg.OpenWorkHallAction != null)
            {
                mBaseDlg.OpenWorkHallAction();
            }
        }

        private void SelectBookClick(bool isOn)
        {
        }

        private void DeleteBookClick()
        {
            // The manage flag is switched off before the presenter collects the selected books'
            // paths with JudgHaveSelect and passes them to DelCopyMap.
            BookItemMgr.GetInstance().IsManaged = false;

            List<string> lstpath = frontCategoryPresenter.JudgHaveSelect();

            frontCategoryPresenter.DelCopyMap(lstpath);
        }

        public void ChangeManageStatus(bool isManage)
        {
            // Without mTFTopPanel none of the manage controls change. In manage mode the top panel
            // and the add button are hidden while delete and finish are shown, and leaving it
            // reverses all four along with the presenter's toggles.
            if (mTFTopPanel)
            {
                mTFTopPanel.gameObject.SetActive(!isManage);
                mBtnAddBook.gameObject.SetActive(!isManage);
                mBtnDeleteBook.gameObject.SetActive(isManage);
                mBtnFinishManage.gameObject.SetActive(isManage);

                frontCategoryPresenter.ChangeToggleState(isManage);
            }
        }

        #endregion

        #region 加载、预览、打开、下载

        //加载前的方法
        public void BeforeLoading()
        {
            if (mImgLoading)
            {
                mImgLoading.gameObject.SetActive(true);
            }
        }

        //加载后的方法
        public void AfterLoading()
        {
            if (mImgLoading)
            {
                mImgLoading.gameObject.SetActive(false);
            }
        }

        #endregion

        #region 刷新 + 切换Cell

        private void SetPreNextBtn()
        {
            SetPreButton(mCurrentIndex);
            SetNextButton(mCurrentIndex);
        }

        /// <summary>
        /// Example: index -1 or 0 hides the previous button, and index 2 shows it.
        /// </summary>
        private void SetPreButton(int index)
        {
            if (mBtnPreCell)
            {
                if(index == -1)
                {
                    mBtnPreCell.gameObject.SetActive(false);
                }
                else
                {
                    mBtnPreCell.gameObject.SetActive(index != 0);
                }
            }
        }

        private void SetNextButton(int index)
        {
            if (mBtnNextCell && mMyBookScrollView && mMyBookScrollView.scrollPositionController)
            {
                // Example with 5 books: index 3 shows the next button (5 > 4) and index 4 hides it
                // (5 > 5 is false). A single book or index -1 always hides it.
                int total = mMyBookScrollView.scrollPositionController.GetDataCount();

                if(index == -1 || total == 1)
                {
                    mBtnNextCell.gameObject.SetActive(false);
                }
                else
                {
                    mBtnNextCell.gameObject.SetActive(total > (index + 1));
                }
            }
        }

        //通知刷新
        public void NotifyDataChanged(List<BookItemInfo> lstGo)
        {
            // The list goes into the scroll view first and the presenter's toggles are then reset,
            // so a refreshed list starts with nothing selected for deletion.
            mMyBookScrollView.UpdateData(lstGo);
            frontCategoryPresenter.ChangeToggleState(false);

            // Only the first non-empty list selects cell 0; an empty first list leaves mIsFirst
            // true for the next call.
            if (mIsFirst && lstGo != null && lstGo.Count > 0)
            {
                mMyBookScrollView.UpdateSelection(0);
                mIsFirst = false;
            }

            SetPreNextBtn();

            if (mEmptyTip == null) return;
            // A null list counts as empty and shows the tip; without an EmptyTipBg object the
            // method returns before this check.
            if (lstGo == null || lstGo.Count == 0)
            {
                mEmptyTip.SetActive(true);
                return;
            }
            mEmptyTip.SetActive(false);
        }

        #endregion

        #region 加载第三方库

        private void InitThirdPlugin()
        {
            // ResFactory is set up first, then ResClassify, which reports its result through a
            // callback.
            InitResfactory();
            InitResClassify();
        }

        /// <summary>
        /// 初始化资源管理器
        /// </summary>
        private void InitResfactory()
        {
            string configtext = string.Empty;
            try
            {
                // 读取Config文件
                string configtPath = Application.streamingAssetsPath + RESFACTROY;

                // A missing file leaves configtext empty, so the initialisation below is skipped
                // without an error.
                if (File.Exists(configtPath))
                {
                    StreamReader sr = new StreamReader(configtPath);
                    configtext = sr.ReadToEnd();
                    sr.Close();
                }
                
                // The text is parsed with LitJson, serialised again and read into HostInfoBean
                // with JsonUtility. Only a non-null result starts ResFactory, with the
                // StreamingAssets root and the "ResManagerCache" name. Any exception from reading
                // or parsing is logged below and InitData carries on.
                if (!string.IsNullOrEmpty(configtext) && JsonUtility.FromJson<HostInfoBean>(JsonMapper.ToObject(configtext).ToJson()) != null)
                {
                    string path = Application.streamingAssetsPath + "/";
                    GarreLor.ResFactory.Instance.Init(path, false, "ResManagerCache");
                }
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogError(ex);
            }
        }

        /// <summary>
        /// 初始化资源分类
        /// </summary>
        private void InitResClassify()
        {
            // The callback's flag reports the init result; when it is false, only an error is
            // logged and no service is added here.
            ResClassifyComponent.Instance.Init((bool info) =>
            {
                if (info)
                {
                    // Like InitApiSerice, the service is added only when absent, and the language
                    // is set again once classification is ready.
                    var serverObj = ResClassifyComponent.Instance.GetServerObj();
                    if (serverObj.GetComponent<CollectApiService>() == null)
                    {
                        serverObj.AddComponent<CollectApiService>();
                    }
                    ResInfoConfig.Instance.SetLanguage(LocalizationManager.CurrentLanguageCode);
                }
                else
                {
                    UnityEngine.Debug.LogError("ResClassifyComponent init fail");
                }
            }
            );
        }
        #endregion
    }
}
