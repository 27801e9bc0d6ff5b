/*
 * Drives the public resources browsing window: it binds its widgets, wires their events to a
 * FrontCategoryPresenter, and gives that presenter methods to call back into for spawning result
 * items and category nodes, toggling loading and empty states, and setting paging. InitData sets
 * up the resource factory and classify component, refreshes login state, then syncs data and
 * passes the presenter's category fetch as the callback. Removed items and nodes are reparented
 * under a shared pool object that survives scene loads before they are destroyed. Every frame,
 * Update rescales the book display panel to the canvas width.
 */
namespace PublicResourcesPlugin.Scripts.View
{
    using Localization.Loc;
    using NDPluginsKit.UISystem;
    using global::PublicResourcesPlugin.Scripts.Common;
    using global::PublicResourcesPlugin.Scripts.Interface;
    using global::PublicResourcesPlugin.Scripts.Model;
    using global::PublicResourcesPlugin.Scripts.Presenter;
    using global::PublicResourcesPlugin.Scripts.View.Base;
    using ResClassify;
    using System;
    using System.Collections;
    using System.IO;
    using UnityEngine;
    using UnityEngine.UI;
    using GarreLor;
    using Welrazo.MessageHelper;

    [UIResourceAttribute("PublicResourcesPlugin", "DlgNetBookstackWindow")]
    public class DlgPublicResourcesPanel : BaseDlg,IFrontCategoryShow
    {
        /// <summary>
        /// Capacity of each of the two result rows; SpawnResItem fills the first root up to this
        /// count before it uses the second.
        /// </summary>
        private int perContentCount = 4;
        public Action<BookItemInfo> OnResOpenAction;
        public Action<BookItemInfo> OnResCollectAction;
        public Action OpenMyWorkHallAction;
        public Action OnExitLogin;
        public Action OnGoToLoginIn;
        /// <summary>
        /// Created in InitPresenter and rebuilt by ExitLogin; every search, paging and category
        /// request goes through it.
        /// </summary>
        private FrontCategoryPresenter frontCategoryPresenter;

        private Text mTvPage;
        private Image mImgLoading;
        private Image mImgHeadIcon;
        public Image mImgMyBookstack;
        public Image mImgAddOne;
        private Button mBtnFilter;
        private Button mBtnSearch;
        private Button mBtnClear;
        private Button mBtnMyBookstack;
        private Button mBtnPageUp;
        private Button mBtnPageDown;
        private Button mBtnHeadIcon;
        private Button mBtnUnLoginHeadIcon;
        private Button mBtnExit;
        private Button mBtnPersonCenter;
        private Button mBtnUnLoginTips;
        private InputField mIpfSearch;
        private Transform mTfCategoryPanel;
        private AreaDelect areaDetect;
        private GameObject mEmptyTip;

        private GameObject mGoOutsiteArea;
        private GameObject mBookDisplayPanel;
        private GameObject mGoPersonCenterPanel;
        /// <summary>
        /// Shared holding object: children are moved here before Destroy so their old parent loses
        /// them at once, because Destroy only takes effect at the end of the frame.
        /// </summary>
        private GameObject mGoGCPool;
        private RectTransform mTfResContentRoot;
        private RectTransform mTfResContentRoot2;
        /// <summary>
        /// Found by the BookCanvas tag rather than through the UI binding; its width drives
        /// AutoFit.
        /// </summary>
        private RectTransform mBookCanvas;
        /// <summary>
        /// Tolerance in canvas units around 1920; inside it, AutoFit keeps the display panel at
        /// scale one.
        /// </summary>
        private int degree = 10;
        /// <summary>
        /// Relative to Application.streamingAssetsPath; read by InitResfactory.
        /// </summary>
        private const string RESFACTROY = "/ResFactory/ResManagerConfig.json";
        public bool isOpenBook = false;
        #region inherit
        protected override void InitPresenter()
        {
            frontCategoryPresenter = new FrontCategoryPresenter(this, gameObject);
        }

        protected override void InitView(FrameworkUIBind uiBind)
        {
            mTvPage = uiBind.GetComponent<Text>("PageText");
            mBtnExit = uiBind.GetComponent<Button>("ExitButton");
            mBtnClear = uiBind.GetComponent<Button>("ClearButton");
            mBtnFilter = uiBind.GetComponent<Button>("FilterButton");
            mBtnSearch=uiBind.GetComponent<Button>("SearchButton");
            mBtnPageUp = uiBind.GetComponent<Button>("PrePageButton");
            mBtnPageDown = uiBind.GetComponent<Button>("NextPageButton");
            mBtnHeadIcon = uiBind.GetComponent<Button>("HeadIconButton");
            mBtnUnLoginHeadIcon = uiBind.GetComponent<Button>("UnLoginHeadIconButton");
            mBtnMyBookstack = uiBind.GetComponent<Button>("MyBookstackButton");
            mBtnPersonCenter=uiBind.GetComponent<Button>("PersonCenterBtn");
            mBtnUnLoginTips=uiBind.GetComponent<Button>("UnLoginTips");
            mImgAddOne = uiBind.GetComponent<Image>("AddOne");
            mImgLoading = uiBind.GetComponent<Image>("LoadingImage");
            mImgHeadIcon=uiBind.GetComponent<Image>("HeadIconImage");
            mImgMyBookstack = uiBind.GetComponent<Image>("MyBookstackImage");
            mTfCategoryPanel = uiBind.GetComponent<Transform>("FilterChoicePanel");
            mIpfSearch = uiBind.GetComponent<InputField>("SearchInputField");
            mTfResContentRoot = uiBind.GetComponent<RectTransform>("ResContentRoot");
            mTfResContentRoot2 = uiBind.GetComponent<RectTransform>("ResContentRoot2");
            mEmptyTip = uiBind.GetGameObject("EmptyTipBg");
            mGoOutsiteArea=uiBind.GetGameObject("OutsiteArea");
            mBookDisplayPanel=uiBind.GetGameObject("BookDisplayPanel");
            mGoPersonCenterPanel=uiBind.GetGameObject("PersonCenterPanel");
            mBookCanvas = GameObject.FindGameObjectWithTag("BookCanvas").GetComponent<RectTransform>();
            if (mImgLoading)
            {
                mImgLoading.gameObject.AddComponent<LoadingRotate>();
            }
           
            if (mTfCategoryPanel)
            {
                // AreaDelect is attached at runtime, and InitListener later hooks its
                // OutAreaDetectAction, so this step has to run first.
                areaDetect=mTfCategoryPanel.gameObject.AddComponent<AreaDelect>();
            }

            // An existing pool is found by name so reopening the window does not create a second
            // one; a new pool is marked DontDestroyOnLoad so it outlives scene changes.
            mGoGCPool = GameObject.Find("PublicresourceGCPool");
            if (mGoGCPool == null)
            {
                mGoGCPool = new GameObject("PublicresourceGCPool");
                GameObject.DontDestroyOnLoad(mGoGCPool);
            }
        }

        protected override void InitListener()
        {
            if (mBtnPersonCenter)
            {
                mBtnPersonCenter.onClick.AddListener(OnBtnPersonCenter);
            }
            if(mBtnHeadIcon !=null)
            {
                mBtnHeadIcon.onClick.AddListener(SetPersonCenterPanel);
            }
            if (mBtnFilter)
            {
                mBtnFilter.onClick.AddListener(FilterClick);
            }
            if (mBtnSearch)
            {
                mBtnSearch.onClick.AddListener(SearchClick);
            }
            if (mIpfSearch)
            {
                // onEndEdit runs the search when editing finishes; onValueChanged only reveals the
                // clear button.
                mIpfSearch.onEndEdit.AddListener(SearchInput);
                mIpfSearch.onValueChanged.AddListener(OnInput);
            }
            if (mBtnClear)
            {
                mBtnClear.onClick.AddListener(ClearClick);
            }
            if (mBtnMyBookstack)
            {
                mBtnMyBookstack.onClick.AddListener(MyBookstackClick);
            }
            if (mBtnPageUp)
            {
                mBtnPageUp.onClick.AddListener(OnBtnPageUpClick);
            }
            if (mBtnPageDown)
            {
                mBtnPageDown.onClick.AddListener(OnBtnPageDownClick);
            }
            if (areaDetect)
            {
                areaDetect.OutAreaDetectAction = OutFilterChoiceClick;
            }
            if (mBtnUnLoginHeadIcon)
            {
                mBtnUnLoginHeadIcon.onClick.AddListener(OnClickUnLoginInHeadIcon);
            }
            if (mBtnUnLoginTips)
            {
                mBtnUnLoginTips.onClick.AddListener(OnClickUnLoginTips);
            }
			AddExitBtnListener();
            // Language changes arrive as a broadcast message rather than a UI event; only the
            // second argument, the code, is used.
            MessageHelper.AddListener<string, string>("MSG_ON_LOCALIZATION_LANGUAGE_CHANGE", OnLauguageChange);
        }

        private void OnLauguageChange(string lauguage, string code)
        {
            ResInfoConfig.Instance.SetLanguage(code);
            // Category data is fetched again only after the new language code has been applied, so
            // these two calls must stay in this order.
            frontCategoryPresenter.GetFronyCategorySortData();
        }

        private void OutFilterChoiceClick()
        {
            // Wired to AreaDelect.OutAreaDetectAction in InitListener; it only hides the filter
            // panel if that panel is showing.
            if (mTfCategoryPanel && mTfCategoryPanel.gameObject.activeInHierarchy)
            {
                mTfCategoryPanel.gameObject.SetActive(false);
            }
        }

		public void AddExitBtnListener()
        {
			if (mBtnExit == null) return;
            mBtnExit.onClick.AddListener(ExitLogin);
        }

        /// <summary>
        /// The external logout callback runs first. Both person-center overlays are then hidden,
        /// and a fresh presenter is built before InitData reloads, so the head icon and content
        /// follow the new login state.
        /// </summary>
        private void ExitLogin()
        {
            if(OnExitLogin != null)
            {
                OnExitLogin();
            }
            if (mGoOutsiteArea)
            {
                mGoOutsiteArea.SetActive(false);
            }
            if (mGoPersonCenterPanel)
            {
                mGoPersonCenterPanel.SetActive(false);
            }
            InitPresenter();
            InitData();
        }

        /// <summary>
        /// Hands over to the login flow through OnGoToLoginIn, then closes this window via the UI
        /// manager.
        /// </summary>
        private void OnClickUnLoginTips()
        {
            if(OnGoToLoginIn != null)
            {
                OnGoToLoginIn();
            }
            FrameworkUIManager.GetInstance().CloseWnd<DlgPublicResourcesPanel>();
        }

        /// <summary>
        /// Shows one of the two head buttons: the logged-in one when isLoginIn is true, the guest
        /// one otherwise.
        /// </summary>
        private void ShowLoginHead(bool isLoginIn)
        {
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
                var isActive=mGoPersonCenterPanel.activeInHierarchy;
                mGoPersonCenterPanel.SetActive(!isActive);
            }
        }

        /// <summary>
        /// Unlike SetPersonCenterPanel, this always shows the panel and hides the exit button for
        /// guests; nothing in this class shows that button again.
        /// </summary>
        private void OnClickUnLoginInHeadIcon()
        {
            if (mGoPersonCenterPanel)
            {
                mGoPersonCenterPanel.SetActive(true);
            }
            if (mBtnExit)
            {
                mBtnExit.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Order matters here. Plugins are set up first, user info is refreshed before its status
        /// is read, the language is set and old category nodes are cleared before SyncData, and the
        /// category fetch runs only as SyncData's callback.
        /// </summary>
        protected override void InitData()
        {
            InitThirdPlugin();
            SingleTon<LoginInfoMgr>.Instance.UpdateUserInfo();
            ShowLoginHead(SingleTon<LoginInfoMgr>.Instance.GetLoginStatu());
            InitApiSerice();
            ClearClassifyPanel();
            ResInfoConfig.Instance.SetLanguage(LocalizationManager.CurrentLanguageCode);
            SingleTon<BookRequestApi>.Instance.SyncData(frontCategoryPresenter.GetFronyCategorySortData);
            StartCoroutine(SetHeadIcon(SingleTon<LoginInfoMgr>.Instance.GetUserId()));
        }

        /// <summary>
        /// Adds CollectApiService to the classify server object only when it is missing, so
        /// repeated InitData calls do not stack copies.
        /// </summary>
        private void InitApiSerice()
        {
            var serviceObj = ResClassifyComponent.Instance.GetServerObj();
            if (serviceObj && serviceObj.GetComponent<CollectApiService>()==null)
            {
                serviceObj.AddComponent<CollectApiService>();
            }
        }

        public void BeforeLoading()
        {
            if (mImgLoading)
            {
                mImgLoading.gameObject.SetActive(true);
            } 
        }

        public void  AfterLoading()
        {
            if (mImgLoading)
            {
                mImgLoading.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Empties both result rows so that the next SpawnResItem calls start from the first row
        /// again.
        /// </summary>
        public void ClearContent()
        {
            ClearResContent(mTfResContentRoot);
            ClearResContent(mTfResContentRoot2);
        }

        /// <summary>
        /// Each pass takes GetChild(0) because SetParent moves that child out of content
        /// immediately and exposes the next one. The count is read once up front, so with 3
        /// children the loop runs 3 times and content ends empty.
        /// </summary>
        private void ClearResContent(RectTransform content)
        {
            if (content && content.childCount > 0)
            {
                var childrenCount = content.childCount;
                for (var i = 0; i < childrenCount; i++)
                {
                    var childObj = content.GetChild(0).gameObject;
                    childObj.transform.SetParent(mGoGCPool.transform);
                    GameObject.Destroy(childObj);
                }
            }
        }

        /// <summary>
        /// Loads a ResItem under the first root while it has fewer than perContentCount children,
        /// otherwise under the second. With 4 per row, calls one to four fill row one, calls five
        /// to eight fill row two, and a ninth returns null. Null also comes back if the prefab
        /// fails to load.
        /// </summary>
        public GameObject  SpawnResItem()
        {
            GameObject itemGo = null;
            if (mTfResContentRoot && mTfResContentRoot.childCount < perContentCount)
            {
                itemGo = ResFactory.LoadThirdPluginsRes("PublicResourcesPlugin/ResItem");
                if (itemGo)
                {
                    itemGo.transform.SetParent(mTfResContentRoot);
                    // Position and scale are reset after parenting, so the item sits at the
                    // parent's origin at unit scale whatever the prefab stored.
                    itemGo.transform.localPosition = Vector3.zero;
                    itemGo.transform.localScale = Vector3.one;
                }
            }
            else if(mTfResContentRoot2 && mTfResContentRoot2.childCount < perContentCount)
            {
                itemGo = ResFactory.LoadThirdPluginsRes("PublicResourcesPlugin/ResItem");
                if (itemGo)
                {
                    itemGo.transform.SetParent(mTfResContentRoot2);
                    itemGo.transform.localPosition = Vector3.zero;
                    itemGo.transform.localScale = Vector3.one;
                }
            }
            return itemGo;
        }

        public void SetPageDownEnable(bool isEnable)
        {
            if (mBtnPageDown)
            {
                mBtnPageDown.interactable = isEnable;
            }
        }

        public void SetPageUpEnable(bool isEnable)
        {
            if (mBtnPageUp)
            {
                mBtnPageUp.interactable = isEnable;
            }
        }

        /// <summary>
        /// Coroutine started from InitData. After the download it builds a sprite over the whole
        /// texture, with its pivot at the bottom-left, only when WWW reports no error; on failure
        /// the current sprite stays.
        /// </summary>
        public IEnumerator SetHeadIcon(string userId)
        {
            //读取图片
            string url = "http://avatars.example/v0.1/static/cscommon/avatar/" + userId + "/" + userId + ".jpg";
            WWW www = new WWW(url);
            yield return www;
            // 判断是否加载成功
            if (string.IsNullOrEmpty(www.error))
            {
                Texture2D t2d = www.texture;
                Sprite s = Sprite.Create(t2d, new Rect(0, 0, t2d.width, t2d.height), new Vector2(0, 0));
                mImgHeadIcon.sprite = s;
            }
        }

        public void SetPageInfo(string strPageInfo)
        {
            if (mTvPage)
            {
                mTvPage.text = strPageInfo;
            }
        }

        /// <summary>
        /// Returns null when the filter panel is missing or the prefab fails to load.
        /// </summary>
        public GameObject SpawnCategoryNodeRoot()
        {
            GameObject  deootObj = null;
            if (mTfCategoryPanel)
            {
                deootObj = ResFactory.LoadThirdPluginsRes("PublicResourcesPlugin/CategoryNodeRoot");
                if (deootObj)
                {
                    deootObj.transform.SetParent(mTfCategoryPanel);
                    deootObj.transform.localPosition = Vector3.zero;
                    deootObj.transform.localScale = Vector3.one;
                }
            }
            return deootObj;
        }

        public Transform GetTfCategroyNodePanel()
        {
            return mTfCategoryPanel;
        }

        public void SetEmptyTip(bool active)
        {
            if (mEmptyTip == null)
            {
                return;
            }
            mEmptyTip.SetActive(active);
        }

        private void FilterClick()
        {
            if (mTfCategoryPanel)
            {
                mTfCategoryPanel.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Uses the same reparent-then-destroy pattern as ClearResContent, so the filter panel
        /// reports no children at once; InitData calls this before syncing rebuilds the nodes.
        /// </summary>
        private void ClearClassifyPanel()
        {
            if (mTfCategoryPanel != null && mTfCategoryPanel.childCount > 0)
            {
                int childCount = mTfCategoryPanel.childCount;
                for (int i = 0; i < childCount; i++)
                {
                    Transform child = mTfCategoryPanel.GetChild(0);
                    if (child)
                    {
                        child.SetParent(mGoGCPool.transform);
                        GameObject.Destroy(child.gameObject);
                    }
                }
            }
        }

        private void SearchClick()
        {
            if (mIpfSearch)
            {
                frontCategoryPresenter.SearchBook(mIpfSearch.text);
            }
        }

        private void SearchInput(string searchContent)
        {
            frontCategoryPresenter.SearchBook(searchContent);
        }

        /// <summary>
        /// Any change, including to an empty string, shows the clear button; only ClearClick hides
        /// it.
        /// </summary>
        private void OnInput(string input)
        {
            if(input!=null)
            {
                mBtnClear.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// The button is hidden after the text is reset because setting the text can raise
        /// onValueChanged, and OnInput would show the button again. The search then runs with the
        /// cleared field.
        /// </summary>
        private void ClearClick()
        {
            mIpfSearch.text = null;
            mBtnClear.gameObject.SetActive(false);
            frontCategoryPresenter.SearchBook(mIpfSearch.text);
        }

        private void MyBookstackClick()
        {
            frontCategoryPresenter.OpenMyWorkPanel();
        }

        private void OnBtnPageUpClick()
        {
            frontCategoryPresenter.OnPageUpRequest();
        }

        private void OnBtnPageDownClick()
        {
            frontCategoryPresenter.OnPageDownRequest();
        }

        /// <summary>
        /// Destroys children in place. Destroy is deferred, so childCount stays fixed during the
        /// loop and every index stays valid, but the nodes remain under the panel until the frame
        /// ends.
        /// </summary>
        public void ClearCategoryNode()
        {
            if (mTfCategoryPanel && mTfCategoryPanel.childCount > 0)
            {
                for(int i = 0; i < mTfCategoryPanel.childCount; i++)
                {
                    GameObject.Destroy(mTfCategoryPanel.GetChild(i).gameObject);
                }
            }
        }
        #endregion
        /// <summary>
        /// Closing this window also closes DlgPersonCenter, which OnBtnPersonCenter may have
        /// opened.
        /// </summary>
        public override void OnExit()
        {
            base.OnExit();
            FrameworkUIManager.GetInstance().CloseWnd<DlgPersonCenter>();
        }

        public override void Update()
        {
            base.Update();
            AutoFit();
        }

        /// <summary>
        /// Outside a band of plus or minus degree around 1920, the panel takes scale canvas width
        /// over 1920, capped at one: a 1600-wide canvas gives 0.833, and a 2400-wide one stays at
        /// 1. Inside the band, for example at 1915, the scale is reset to one, and the early return
        /// skips the write when it already is one.
        /// </summary>
        private void AutoFit()
        {
            if(mBookDisplayPanel == null || mBookCanvas == null)
            {
                return;
            }
            var canvaWidth = mBookCanvas.rect.width;
            if (canvaWidth - 1920f >= degree || canvaWidth - 1920f <= -degree)
            {
                var rate = canvaWidth / 1920f;
                if(rate >= 1)
                {
                    mBookDisplayPanel.transform.localScale = Vector3.one;
                    return;
                }
                mBookDisplayPanel.transform.localScale = new Vector3(rate, rate, 1f);
            }
            else
            {
                if (mBookDisplayPanel.transform.localScale == Vector3.one)
                {
                    return;
                }
                mBookDisplayPanel.transform.localScale = Vector3.one;
            }
        }

        private void InitThirdPlugin()
        {
            InitResfactory();
            InitResClassify();
        }

        /// <summary>
        /// ResFactory is set up only when the file exists, is non-empty and parses into a
        /// HostInfoBean; the JSON is normalised through LitJson before JsonUtility reads it. A
        /// missing file skips setup, and any exception is logged instead of thrown, so InitData
        /// goes on.
        /// </summary>
        private void InitResfactory()
        {
            string config = string.Empty;
            try
            {
                string path = Application.streamingAssetsPath + RESFACTROY;
                if (File.Exists(path))
                {
                    StreamReader streamReader = new StreamReader(path);
                    config = streamReader.ReadToEnd();
                    streamReader.Close();
                }
                if (!string.IsNullOrEmpty(config))
                {
                    var hostInfo = JsonUtility.FromJson<Bean.HostInfoBean>(FrameworkCore.Serialize.LitJson.JsonMapper.ToObject(config).ToJson());
                    if (hostInfo != null)
                    {
                        var streamAssetsPath = Application.streamingAssetsPath + "/";
                        ResFactory.Instance.Init(streamAssetsPath, false, "ResManagerCache", 0);
                    }
                }
            }
            catch (Exception ex)
            {
                Debug.LogError(ex);
            }
        }

        /// <summary>
        /// Success arrives as a bool. On success the collect service is made sure of and the
        /// language is applied; on failure only an error is logged.
        /// </summary>
        private void InitResClassify()
        {
            ResClassifyComponent.Instance.Init((info) =>
            {
                if (info)
                {
                    // Like InitApiSerice, this adds the service only when no such component
                    // is already there, so a repeated init does not leave a second copy.
                    var serverObj = ResClassifyComponent.Instance.GetServerObj();
                    if (serverObj.GetComponent<CollectApiService>() == null)
                    {
                        serverObj.AddComponent<CollectApiService>();
                    }
                    ResInfoConfig.Instance.SetLanguage(LocalizationManager.CurrentLanguageCode);
                }
                else
                {
                    Debug.LogError("ResClassifyComponent init fail");
                }
            });
        }
    }
}
