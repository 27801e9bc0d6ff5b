/*
 * Drives a Unity login screen. It finds its UI parts by name under its own transform and builds
 * the area, language and login-method choices from LoginSetting. It signs the user in by password,
 * by stored token, as a guest, or through third-party pages shown in a CEF view on desktop or an
 * Android web view. The login and register callbacks mostly just set status and error fields, and
 * Update polls those fields each frame to turn them into a LoginComplete call, an automatic login
 * after registration, or a toast. Init supplies the finish callback and the canvas used to size
 * the web panel, so it has to be called before a web-based method opens a page. On success,
 * remembered credentials are saved for account-password methods and a LoginData is handed to that
 * callback.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.NetworkInformation;
using CEF;
using HTTPClient;
using JetBrains.Annotations;
using Localization.Loc;
using LitJson;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UIModule;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using AuthorizationModule;
using Debug = UnityEngine.Debug;
using System.Collections.Specialized;
using TJC.Json;
using UnityEngine.Events;

namespace LoginModule
{
    /// <summary>
    /// Awake builds the whole page, Start records original sizes, Update runs the status polling
    /// and web resizing, and OnApplicationQuit shuts the CEF plugin down.
    /// </summary>
    public class LoginBehaviour : MonoBehaviour
    {
        /// <summary>
        /// Number of method toggles shown in the main row. With 7 methods in the area, BuildMethods
        /// puts indices 0–4 in the main row and 5–6 in the inner group opened by the More button.
        /// </summary>
        private readonly int ACCOUNT_METHOD_LIMIT = 5;

        /// <summary>
        /// Pixel size the third-party page renders at. OnLoginMethodChange overwrites both values
        /// with per-service settings, and Update and InitThirdPanel scale them into canvas units by
        /// the canvas-to-screen ratio.
        /// </summary>
        private int _perfectWidth = 400;
        private int _perfectHeight = 480;

        /// <summary>
        /// Device key that ties remembered credentials to this machine. It is the device identifier
        /// on Android and the first active Ethernet adapter's address elsewhere, and it is empty
        /// when no such adapter is up.
        /// </summary>
        private string _mac = "";

        /// <summary>
        /// _account holds the name of the last login or registration attempt and is what
        /// LoginComplete saves. _pwd is set only when a registration succeeds, so that Update can
        /// fill the password for the automatic login that follows.
        /// </summary>
        private string _account = string.Empty;
        private string _pwd = string.Empty;
        /// <summary>
        /// Remembered token values restored from RememberSetting. OnLoginClick uses them instead of
        /// the typed password while _isLoginByRemember is set, and every path that turns
        /// remembering off clears all three together.
        /// </summary>
        private string _macKey = string.Empty;
        private string _accessTokens = string.Empty;
        private string _timeSpan = string.Empty;

        /// <summary>
        /// Language picked in the dropdown but not yet applied; OnLanguageChangeOk reads these
        /// after the confirm dialog's OK.
        /// </summary>
        private string _tempLanguageCode = string.Empty;
        private string _tempLanguageName = string.Empty;

        /// <summary>
        /// Error codes written by callbacks and consumed by Update, which copies and blanks each
        /// one before showing it, so each code is shown once. A login error also clears remembered
        /// credentials; mobile and email errors only raise a toast.
        /// </summary>
        private string _LoginErrorCode = string.Empty;
        private string _MobileErrorCode = string.Empty;
        private string _EmailErrorCode = string.Empty;

        #region 公共变量

        /// <summary>
        /// Extra Text copies made by SetLawText when the law text is longer than one component can
        /// show; ClearTempText destroys them before the next rebuild.
        /// </summary>
        public List<Text> lisTempText = new List<Text>();

        /// <summary> 控件 </summary> 
        private RectTransform _tBackGround;
        /// <summary>
        /// Title logos, one per account type; _accountLogoDic maps account type names to these so
        /// OnLoginMethodChange can show only the selected one.
        /// </summary>
        private Transform _tAllLogos;
        private Transform _tLannerexLogo;
        private Transform _t101PPTLogo;
        private Transform _t101LMSLogo;
        private Transform _tWjtLogo;
        private Transform _tFrtLogo;
        private Transform _tHwtLogo;
        private Transform _tNDLogo;
        private Button _btnBack;

        private Transform _tUserLoginPanel;
        private Transform _tNormalLoginPanel;

        /// <summary>
        /// Custom dropdowns whose value-change event passes the pointer data; the handlers read the
        /// clicked option's Text to learn the choice.
        /// </summary>
        private UIDropDown _dpAreaSelect;
        private UIDropDown _dpLanguageSelect;

        private InputField _inputLoginUserName;
        private Text _texLoginUserPlaceholder;
        private InputField _inputLoginPassword;
        private Toggle _toggleRememberPwd;
        private Button _btnForgetPassword;
        private Button _btnLogin;

        private Transform _tRegisterTipGroup;
        private Button _btnOpenRegister;

        private Transform _tLoginMethodGroup;
        /// <summary>
        /// Toggle templates, one per login method. CreateLoginMethod clones them into the method
        /// rows, and in this code only the clones get listeners.
        /// </summary>
        private Toggle _toggleLannerexType;
        private Toggle _toggleNdType;
        private Toggle _toggle101PPTType;
        private Toggle _toggleWjtType;
        private Toggle _toggleFrtType;
        private Toggle _toggleHwtType;
        private Toggle _toggleEdmodoType;
        private Toggle _toggleQQType;
        private Toggle _toggleWeixinType;
        private Toggle _toggleWeiboType;
        private Toggle _toggleFacebookType;
        private Toggle _toggleGoogleType;
        private Toggle _toggleTwitterType;

        private Button _btnMoreLoginMethod;
        /// <summary>
        /// Inner group for methods beyond ACCOUNT_METHOD_LIMIT, shown and hidden by the More
        /// button.
        /// </summary>
        private Transform _tExterallaTorMethods;

        /// <summary>
        /// Panel around the embedded page. InitThirdPanel enlarges it and the background, and
        /// OnLoginMethodChange restores both from the sizes saved in Start.
        /// </summary>
        private RectTransform _tThirdLoginPanel;
        private RectTransform _tWebRect;
        private RectTransform _tUniWebRect;

        private Transform _tRegister;
        private Toggle _toggleMobileRegister;
        private Toggle _toggleEmailRegister;
        private Transform _tMobileRegister;
        private Transform _tEmailRegister;
        private Transform _tBirthday;
        private Dropdown _dpMonth;
        private Dropdown _dpDay;
        private Dropdown _dpYear;
        private Dropdown _dpCountryCode;

        private InputField _inputMobile;
        private InputField _inputMobileVerify;
        private Button _btnMobileVerify;
        private InputField _inputMPwd;
        private InputField _inputMRePwd;

        private InputField _inputEmail;
        private InputField _inputEPwd;
        private InputField _inputERePwd;
        private Transform _tEmailVerify;
        private RawImage _imgEmailVerify;
        private InputField _inputEmailVerify;

        private Button _btnSendRegister;
        private Button _btnLaw;
        private Button _btnPrivacy;

        private Transform _tLanguageConfirm;
        private Button _btnLanguageCancel;
        private Button _btnLanguageOk;
        private Button _btnLanguageConfirmClose;

        private Button _btnBackToLogin;

        private Transform _tThirdLoading;
        private Button _btnThirdLoginBack;

        private Transform _tLoginErrorGroup;
        private Transform _tPasswordErrorGroup;
        private Transform _tBirthdayErrorGroup;

        private Transform _tMobileTelErrorTipsGroup;
        private Transform _tMobileVerificationErrorTipsGroup;
        private Transform _tMobilePwdErrorTipsGroup;
        private Transform _tMobileRePwdErrorTipsGroup;

        private Transform _tEmailMailErrorTipsGroup;
        private Transform _tEmailPwdErrorTipsGroup;
        private Transform _tEmailRePwdErrorTipsGroup;
        private Transform _tEmailVerificationErrorTipsGroup;

        private Text _verifyWordText;
        private Text _verifyTimeText;

        private Transform _tProtocalPopupWndGroup;
        private Button _btnProtocalClose;

        private Transform _tToastPanel;
        private Text _textToastErrorTips;
        private Text _textLaw;

        /// <summary>
        /// Desktop web component, added to the WebView rect in InitView. The Android view is added
        /// fresh in OpenUniWeb and destroyed by HideWeb(true).
        /// </summary>
        private PelmeTia _webView;
        private UniWebView _uniWebView;

        /// <summary>
        /// Area logo sprites keyed by logo name and loaded once in Awake. A missing resource is
        /// stored as null, and the code skips it when setting the dropdown logo.
        /// </summary>
        private readonly Dictionary<string, Sprite> _areaLogos = new Dictionary<string, Sprite>();
        /// <summary>
        /// Maps each localised area caption back to the area's internal name, so OnAreaValueChange
        /// can resolve a clicked option. If two areas localise to the same text, the first mapping
        /// is kept.
        /// </summary>
        private readonly Dictionary<string, string> _areaNameDic = new Dictionary<string, string>();

        /// <summary>
        /// Account type name to toggle template, and to title logo. The keys must match the
        /// LoginMethod names from settings; a method with no template gets no toggle.
        /// </summary>
        private readonly Dictionary<string, Toggle> _accountToggleDic = new Dictionary<string, Toggle>();
        private readonly Dictionary<string, Transform> _accountLogoDic = new Dictionary<string, Transform>();


        /// <summary>
        /// Canvas rect from Init. Its size divided by the Screen size converts the wanted pixel
        /// size of a page into canvas units.
        /// </summary>
        private RectTransform _canvasRect;
        /// <summary>
        /// Canvas size the web rect was last laid out for; Update resizes the web view only when
        /// the canvas size differs from this.
        /// </summary>
        private int _preCanvasWidth;
        private int _preCanvasHeight;

        /// <summary> 第三方单位显示面板的大小 </summary>
        private float _thirdPanelOriWidth;
        /// <summary>
        /// Original panel and background sizes, recorded in Start so that switching back to an
        /// account-password method can undo InitThirdPanel's enlargement.
        /// </summary>
        private float _thirdPanelOriHeight;
        private float _backGroundOriWidth;
        private float _backGroundOriHeight;

        /// <summary>
        /// Set in Start once the original sizes are known. Until then OnLoginMethodChange skips
        /// restoring the sizes, which would otherwise write zeros.
        /// </summary>
        private bool _isInitFinish;

        /// <summary>
        /// True while a third-party page has not been shown since its last (re)load. The first
        /// finished page or JS event then reveals the view and hides the spinner.
        /// </summary>
        private bool _isFirstOpenThird;

        /// <summary>
        /// Stops GetFacebookCode from restarting the OAuth dialog more than once during a run of
        /// ignored Facebook pages.
        /// </summary>
        private bool _isFacebookIgnore = false;

        //0 未初始化  1已经隐藏  2 已显示
        private int _webViewStatus = 0;

        /// <summary>
        /// Token URL handed from the web callbacks to Update, which blanks it and calls
        /// GetEdmodoToken on the main loop.
        /// </summary>
        private string _edmodoToken;
        /// <summary>
        /// Authorisation code taken from the Facebook redirect. Once it is set, GetFacebookCode
        /// ignores further pages until a new Facebook choice blanks it.
        /// </summary>
        private string _facebookCode;

        /// <summary>
        /// Set when GetEdmodoToken starts a login, so later token messages from the page are
        /// ignored. Only a failed user lookup resets it.
        /// </summary>
        private bool _isGetTokenToLogin = false;

        /// <summary>
        /// Callback from Init that receives the final LoginData.
        /// </summary>
        private Action<LoginData> _loginFinishAction;

        /// <summary>
        /// Name of the selected login method. It decides how web responses are handled, which
        /// remembered entry applies, and what LoginComplete saves and reports.
        /// </summary>
        private string _curAccountTypeName;

        /// <summary>
        /// Account suffix of the current method without '@'. It is sent as the organisation with
        /// every login, SMS and register call.
        /// </summary>
        private string _curOrgName;

        /// <summary>
        /// Birthday picker. It exists only while the current area opens birthday registration; the
        /// register checks read it, and Update takes the date from it after a successful
        /// registration.
        /// </summary>
        private DateDropdown _dateDropdown;


        /// <summary>
        /// Seconds left before another SMS code can be requested. Update sets it to 61 so the
        /// countdown shows 60 down to 0.
        /// </summary>
        private int _verifyTime;
        /// <summary>
        /// Raised by the SMS callback so that Update starts the countdown on the main loop.
        /// </summary>
        private bool _isNeedRefreshVerifyCode;

        /// <summary> 是否正在登录 </summary>
        private bool _isLogining;

        /// <summary> 是否记住密码登录 </summary>  
        private bool _isLoginByRemember;

        /// <summary> 登录状态 </summary>
        private LoginStatus _loginStatus;

        /// <summary> 登录用户信息 </summary>
        private UcUser _loginUcUser;

        /// <summary> 生日 </summary>
        private DateTime _birthday = DateTime.MinValue;


        /// <summary>
        /// Remaining seconds of the toast. All running ShowToastError coroutines share it, so
        /// setting it to 4 for a new error also prolongs a toast still on screen.
        /// </summary>
        private int _toastTime;

        /// <summary> 是否点击了返回键，终止第三方登录 </summary>
        private bool _stopThirdLogin;

        /// <summary>
        /// Guest credentials from InitGuestAccount. LoginComplete compares _account to
        /// _guestAccount to skip saving and to report the org as Guest.
        /// </summary>
        private string _guestAccount;
        private string _guestPwd;
        private string _guestOrgName;

        /// <summary> 超过12000个字符返回的话，在下拉中不会返回内容，故设立12000分割条件 </summary>
        private const int _splitCharsCount = 12000;

        /// <summary>
        /// Set when the login follows a registration; LoginComplete then uploads a default avatar
        /// before reporting.
        /// </summary>
        private bool _isFromRegister = false;

        #endregion

        #region 公共方法
        /// <summary>
        /// Initialisation order matters. Views come first because every later step uses the found
        /// components, and logos are loaded before the area options that show them. The area
        /// options come last because RefreshPageByArea builds the method toggles and restores the
        /// remembered user.
        /// </summary>
        private void Awake()
        {
            _isInitFinish = false;
            _birthday = DateTime.MinValue;
            // Hooks AreaChange into LoginSetting so that an area switch made elsewhere refreshes
            // this page as well.
            LoginSetting.GetInstance().AreaChangeAction = AreaChange;
            // The device key must be known before BuildAreaOptions, whose SetRemember and
            // OnLoginMethodChange compare remembered entries against it.
            _mac = Application.platform == RuntimePlatform.Android ? GetDeviceID() : GetMacByNetworkInterface();
            WebPluginMgr.external_dependency_node = true;
            InitView();
            LoadAreaLogos();
            SetCurrentLanguage();
            BuildAreaOptions();
            InitListener();
            // CEF is started on every platform except Android, which uses the Android web view
            // instead.
            if (Application.platform != RuntimePlatform.Android)
            {
                InitializeCef();
            }
        }

        /// <summary>
        /// 外部初始化
        /// </summary>
        /// <param name="loginFinishAction"></param>
        /// <param name="mainCanvas"></param>
        public void Init([NotNull] Action<LoginData> loginFinishAction, Transform mainCanvas)
        {
            // The web panel is sized from this canvas, the Android view attaches to its Canvas,
            // and LoginComplete reports through the stored callback, so this must run before those
            // paths are used.
            _loginFinishAction = loginFinishAction;
            _canvasRect = mainCanvas.GetComponent<RectTransform>();
            _mainCanvas = mainCanvas;
        }
        /// <summary>
        /// 初始化View
        /// </summary>
        private void InitView()
        {
            // Each component is found by name with a depth-first search under this object, so the
            // names must be unique in the prefab; a name that is not found leaves its field null.
            _tBackGround = GetComponentItem<RectTransform>("Background");
            _tAllLogos = GetComponentItem<Transform>("TitleGroup");
            _tLannerexLogo = GetComponentItem<Transform>("Title_Lannerex");
            _t101PPTLogo = GetComponentItem<Transform>("Title_101");
            _t101LMSLogo = GetComponentItem<Transform>("Title_101LMS");
            _tWjtLogo = GetComponentItem<Transform>("Title_Wjt");
            _tFrtLogo = GetComponentItem<Transform>("Title_Furuantong");
            _tHwtLogo = GetComponentItem<Transform>("Title_Hwt");
            _tNDLogo = GetComponentItem<Transform>("Title_ND");
            _btnBack = GetComponentItem<Button>("");

            _tUserLoginPanel = GetComponentItem<Transform>("UserPwdGroup");
            _tNormalLoginPanel = GetComponentItem<Transform>("LoginGroup");

            _dpAreaSelect = GetComponentItem<UIDropDown>("AreaDropDown");
            _dpLanguageSelect = GetComponentItem<UIDropDown>("LanguageDropDown");

            _inputLoginUserName = GetComponentItem<InputField>("L_UsernameInputField");
            _texLoginUserPlaceholder = GetComponentItem<Text>("L_UserPlaceholder");
            _inputLoginPassword = GetComponentItem<InputField>("L_PasswordInputField");
            _toggleRememberPwd = GetComponentItem<Toggle>("L_RememberPwdToggle");
            _btnForgetPassword = GetComponentItem<Button>("L_ForgetPwdBtn");
            _btnLogin = GetComponentItem<Button>("L_LoginBtn");

            _tRegisterTipGroup = GetComponentItem<Transform>("RegisterTipTransform");
            _btnOpenRegister = GetComponentItem<Button>("L_RegisterBtn");

            _tLoginMethodGroup = GetComponentItem<Transform>("ThirdLoginGroup");
            _toggleLannerexType = GetComponentItem<Toggle>("Temp_LannerexToggle");
            _toggleNdType = GetComponentItem<Toggle>("Temp_NDToggle");
            _toggle101PPTType = GetComponentItem<Toggle>("Temp_101PPTToggle");
            _toggleWjtType = GetComponentItem<Toggle>("Temp_WangjiaotongToggle");
            _toggleFrtType = GetComponentItem<Toggle>("Temp_FuruantongToggle");
            _toggleHwtType = GetComponentItem<Toggle>("Temp_HaowentiToggle");
            _toggleEdmodoType = GetComponentItem<Toggle>("Temp_EdmodoToggle");
            _toggleQQType = GetComponentItem<Toggle>("Temp_QQToggle");
            _toggleWeixinType = GetComponentItem<Toggle>("Temp_WeChatToggle");
            _toggleWeiboType = GetComponentItem<Toggle>("Temp_WeiboToggle");
            _toggleFacebookType = GetComponentItem<Toggle>("Temp_FacebookToggle");
            _toggleGoogleType = GetComponentItem<Toggle>("Temp_GoogleToggle");
            _toggleTwitterType = GetComponentItem<Toggle>("Temp_TwitterToggle");
            _btnMoreLoginMethod = GetComponentItem<Button>("MoreButton");
            _tExterallaTorMethods = GetComponentItem<Transform>("InnerThirdLoginGroup");

            _tThirdLoginPanel = GetComponentItem<RectTransform>("ThirdLoginPanel");
            _tThirdLoading = GetComponentItem<Transform>("ThirdLoadingGroup");
            _tWebRect = GetComponentItem<RectTransform>("WebView");
            if (_tWebRect != null)
            {
                // The desktop web component is added whenever the WebView object exists, on
                // Android too, and it renders in linear color space.
                _webView = _tWebRect.gameObject.AddComponent<PelmeTia>();
                _webView.SetColorSpace(ColorSpace.Linear);
            }
            _tUniWebRect = GetComponentItem<RectTransform>("UniWebView");

            _tRegister = GetComponentItem<Transform>("RegisterGroup");
            _toggleMobileRegister = GetComponentItem<Toggle>("MobileToggle");
            _toggleEmailRegister = GetComponentItem<Toggle>("MailToggle");
            _tMobileRegister = GetComponentItem<Transform>("MobileGroup");
            _tEmailRegister = GetComponentItem<Transform>("MailGroup");
            _tBirthday = GetComponentItem<Transform>("BirthdayGroup");

            _dpMonth = GetComponentItem<Dropdown>("Mobi_MonthDropdown");
            _dpDay = GetComponentItem<Dropdown>("Mobi_DayDropdown");
            _dpYear = GetComponentItem<Dropdown>("Mobi_YearDropdown");

            _dpCountryCode = GetComponentItem<Dropdown>("Mobi_AreaDropdown");
            _inputMobile = GetComponentItem<InputField>("Mobi_TelInputField");
            _inputMobileVerify = GetComponentItem<InputField>("Mobi_VerificationCodeInputField");
            _btnMobileVerify = GetComponentItem<Button>("Mobi_GetVerificationBtn");
            _inputMPwd = GetComponentItem<InputField>("Mobi_PasswordInputField");
            _inputMRePwd = GetComponentItem<InputField>("Mobi_ReEnterPasswordInputField");

            _inputEmail = GetComponentItem<InputField>("Mail_MailInputField");
            _inputEPwd = GetComponentItem<InputField>("Mail_PasswordInputField");
            _inputERePwd = GetComponentItem<InputField>("Mail_ReEnterPasswordInputField");
            _tEmailVerify = GetComponentItem<Transform>("Mail_VerificationGroup");
            _imgEmailVerify = GetComponentItem<RawImage>("Mail_VerificationImg");
            _inputEmailVerify = GetComponentItem<InputField>("Mail_VerificationInputField");

            _btnSendRegister = GetComponentItem<Button>("RegisterBtn");
            _btnLaw = GetComponentItem<Button>("LawBtn");
            _btnPrivacy = GetComponentItem<Button>("PrivateBtn");

            _tLanguageConfirm = GetComponentItem<Transform>("OKCancelGroup");
            _btnLanguageCancel = GetComponentItem<Button>("CancelBtn");
            _btnLanguageOk = GetComponentItem<Button>("OKBtn");
            _btnLanguageConfirmClose = GetComponentItem<Button>("CloseBtn");

            _btnBackToLogin = GetComponentItem<Button>("BackToLoginBtn");
            _btnThirdLoginBack = GetComponentItem<Button>("ThirdLoginBackButton");

            _tLoginErrorGroup = GetComponentItem<Transform>("L_LoginErrorGroup");
            _tPasswordErrorGroup = GetComponentItem<Transform>("L_PasswordErrorGroup");
            _tBirthdayErrorGroup = GetComponentItem<Transform>("BirthdayErrorGroup");

            _tMobileTelErrorTipsGroup = GetComponentItem<Transform>("Mobi_TelErrorTipsGroup");
            _tMobileVerificationErrorTipsGroup = GetComponentItem<Transform>("Mobi_VerificationErrorTipsGroup");
            _tMobilePwdErrorTipsGroup = GetComponentItem<Transform>("Mobi_PwdErrorTipsGroup");
            _tMobileRePwdErrorTipsGroup = GetComponentItem<Transform>("Mobi_RePwdErrorTipsGroup");

            _tEmailMailErrorTipsGroup = GetComponentItem<Transform>("Mail_MailErrorTipsGroup");
            _tEmailPwdErrorTipsGroup = GetComponentItem<Transform>("Mail_PwdErrorTipsGroup");
            _tEmailRePwdErrorTipsGroup = GetComponentItem<Transform>("Mail_RePwdErrorTipsGroup");
            _tEmailVerificationErrorTipsGroup = GetComponentItem<Transform>("Mail_VerificationErrorTipsGroup");

            _verifyWordText = GetComponentItem<Text>("VerifyCodeWordText");
            _verifyTimeText = GetComponentItem<Text>("VerifyCodeTimeText");

            _tProtocalPopupWndGroup = GetComponentItem<Transform>("PopupWndGroup");
            _btnProtocalClose = GetComponentItem<Button>("Pop_BackToLoginBtn");

            _tToastPanel = GetComponentItem<Transform>("ToastGroup");
            _textToastErrorTips = GetComponentItem<Text>("ErrorContentText");
            _textLaw = GetComponentItem<Text>("ContentText");

            //存下所有显示login logo的组件  
            _accountLogoDic.Add("Lannerex", _tLannerexLogo);
            _accountLogoDic.Add("Acccount101PPT", _t101PPTLogo);
            _accountLogoDic.Add("Acccount101Lms", _t101LMSLogo);
            _accountLogoDic.Add("Wjt", _tWjtLogo);
            _accountLogoDic.Add("Frt", _tFrtLogo);
            _accountLogoDic.Add("Hwt", _tHwtLogo);
            _accountLogoDic.Add("Acccount99U", _tNDLogo);
            //存储所有组件　
            _accountToggleDic.Add("Lannerex", _toggleLannerexType);
            _accountToggleDic.Add("Acccount99U", _toggleNdType);
            _accountToggleDic.Add("Acccount101PPT", _toggle101PPTType);
            _accountToggleDic.Add("Wjt", _toggleWjtType);
            _accountToggleDic.Add("Frt", _toggleFrtType);
            _accountToggleDic.Add("Hwt", _toggleHwtType);
            _accountToggleDic.Add("Edmodo", _toggleEdmodoType);
            _accountToggleDic.Add("QQ", _toggleQQType);
            _accountToggleDic.Add("Weixin", _toggleWeixinType);
            _accountToggleDic.Add("Weibo", _toggleWeiboType);
            _accountToggleDic.Add("Facebook", _toggleFacebookType);
            _accountToggleDic.Add("Google", _toggleGoogleType);
            _accountToggleDic.Add("Twitter", _toggleTwitterType);
        }

        /// <summary>
        /// 初始化界面监听
        /// </summary>
        private void InitListener()
        {
            // Each listener is added only when its component was found. The language dropdown's
            // extendDelegate at the end is set without that check.
            if (_dpAreaSelect) _dpAreaSelect.OnValueChange.AddListener(OnAreaValueChange);
            if (_dpLanguageSelect) _dpLanguageSelect.OnValueChange.AddListener(OnLanguageValueChange);
            if (_btnMoreLoginMethod) _btnMoreLoginMethod.onClick.AddListener(OnOpenMoreMethod);

            if (_btnLanguageOk) _btnLanguageOk.onClick.AddListener(OnLanguageChangeOk);
            if (_btnLanguageCancel) _btnLanguageCancel.onClick.AddListener(OnLanguageConfirmClose);
            if (_btnLanguageConfirmClose) _btnLanguageConfirmClose.onClick.AddListener(OnLanguageConfirmClose);


            if (_btnLogin) _btnLogin.onClick.AddListener(OnLoginClick);
            if (_btnSendRegister) _btnSendRegister.onClick.AddListener(SendRegister);
            if (_btnOpenRegister) _btnOpenRegister.onClick.AddListener(OpenRegister);
            if (_btnBackToLogin) _btnBackToLogin.onClick.AddListener(ReturnLoginPage);

            if (_btnForgetPassword) _btnForgetPassword.onClick.AddListener(OnForgetPassWord);

            if (_btnThirdLoginBack) _btnThirdLoginBack.onClick.AddListener(OnCloseThirdPage);

            // The protocol and privacy buttons open the area's URLs in the system browser; the
            // popup's close button only hides the popup.
            if (_btnLaw) _btnLaw.onClick.AddListener((() => { OpenLaw(); }));
            if (_btnPrivacy) _btnPrivacy.onClick.AddListener((() => { OpenPrivacy(); }));
            if (_btnProtocalClose)
                _btnProtocalClose.onClick.AddListener((() => { _tProtocalPopupWndGroup.gameObject.SetActive(false); }));

            // Each register toggle acts only when it turns on, so switching between mobile and
            // email runs the matching Change method once.
            if (_toggleMobileRegister)
                _toggleMobileRegister.onValueChanged.AddListener(delegate (bool isOn)
                {
                    if (isOn)
                    {
                        ChangeToMobileRegister();
                    }
                });
            if (_toggleEmailRegister)
                _toggleEmailRegister.onValueChanged.AddListener(delegate (bool isOn)
                {
                    if (isOn)
                    {
                        ChangeToEmailRegister();
                    }
                });

            if (_btnMobileVerify) _btnMobileVerify.onClick.AddListener(SendMobileSmses);

            #region 监听输入框输出变化，隐藏错误提示
            // End-of-edit handlers hide the related error tip or set it by the current text. The
            // user-name handler also looks up remembered credentials, and the password handler
            // turns token login off.
            if (_inputLoginUserName)
                _inputLoginUserName.onEndEdit.AddListener((str) => OnLoginUserNameChange(str));

            if (_inputLoginPassword)
                _inputLoginPassword.onEndEdit.AddListener((str) => OnLoginPasswordChange(str));

            if (_inputMobile) _inputMobile.onEndEdit.AddListener((str) => ValidMobile(str));
            if (_inputMobile) _inputMobile.onEndEdit.AddListener((str) => ValidMobile(str));
            if (_inputMobileVerify) _inputMobileVerify.onEndEdit.AddListener((str) => ValidMobileVerifyCode(str));
            if (_inputMPwd) _inputMPwd.onEndEdit.AddListener((str) => ValidMobilePwd(str));
            if (_inputMRePwd) _inputMRePwd.onEndEdit.AddListener((str) => ValidMobileRePwd(str));

            if (_inputEmail) _inputEmail.onEndEdit.AddListener((str) => ValidEmail(str));
            if (_inputEPwd) _inputEPwd.onEndEdit.AddListener((str) => ValidEmailPwd(str));
            if (_inputERePwd) _inputERePwd.onEndEdit.AddListener((str) => ValidEmailRePwd(str));
            if (_inputEmailVerify) _inputEmailVerify.onEndEdit.AddListener((str) => ValidEmailVerifyCode(str));
            #endregion

            // The dropdown calls this for its extra list; LoadOtherLanguage toggles the full
            // language list in and out.
            _dpLanguageSelect.extendDelegate = LoadOtherLanguage;
        }

        /// <summary>
        /// 记录第三方面板和背景的原始大小
        /// </summary>
        private void Start()
        {
            // Sizes are recorded only when the background exists. Without it _isInitFinish stays
            // false and OnLoginMethodChange never restores the sizes.
            if (_tBackGround != null)
            {
                _thirdPanelOriWidth = _tThirdLoginPanel.sizeDelta.x;
                _thirdPanelOriHeight = _tThirdLoginPanel.sizeDelta.y;
                _backGroundOriWidth = _tBackGround.sizeDelta.x;
                _backGroundOriHeight = _tBackGround.sizeDelta.y;
                _isInitFinish = true;
            }
        }

        /// <summary>
        /// Update中监听login状态
        /// </summary>
        private void Update()
        {

            // Handles at most one of these per frame, in this order: success, register success,
            // login error, mobile error, email error, countdown start. The web resize and the
            // Edmodo token check run only in frames where none of those fired.
            if (_loginStatus == LoginStatus.Success)
            {
                // The state moves to Over before LoginComplete, so the next frame cannot report
                // the same login twice.
                _loginStatus = LoginStatus.Over;
                LoginComplete();
                return;
            }

            if (_loginStatus == LoginStatus.RegisterSuccess)
            {
                _loginStatus = LoginStatus.Over;
                // A successful registration logs in at once. The registered account and password
                // go into the login fields, and OnLoginClick runs with token login turned off so
                // the password path is used.
                _inputLoginUserName.text = _account;
                _inputLoginPassword.text = _pwd;

                // The birthday is read here, after registration succeeded, so that LoginComplete
                // can pass it on in UcUserInfo.
                if (LoginSetting.GetInstance().CurrentArea.OpenBirthdayRegister && _dateDropdown != null)
                {
                    _birthday = _dateDropdown.GetDate();
                }
                _isFromRegister = true;
                _isLoginByRemember = false;
                ReturnLoginPage();
                OnLoginClick();
                return;
            }

            if (!string.IsNullOrEmpty(_LoginErrorCode))
            {
                // The error is copied and blanked before handling, so it is shown once even if a
                // callback writes a new one later.
                var errorCode = _LoginErrorCode;
                _LoginErrorCode = "";

                HideLoading();
                // WxAppResponse hides the user panel for the app-based WeChat flow, so on Android
                // the panel is shown again here.
                if (Application.platform == RuntimePlatform.Android && _curAccountTypeName == "Weixin")
                {
                    this._tUserLoginPanel.gameObject.SetActive(true);
                }

                _toastTime = 4;
                ClearWebView();
                StartCoroutine(ShowToastError(errorCode));
                // Any login error also forgets the remembered entry for the typed name and current
                // method, so its token is not offered again.
                ClearRemember();
                return;
            }

            if (!string.IsNullOrEmpty(_MobileErrorCode))
            {
                var errorCode = _MobileErrorCode;
                _MobileErrorCode = "";

                _toastTime = 4;
                StartCoroutine(ShowToastError(errorCode));
                return;
            }

            if (!string.IsNullOrEmpty(_EmailErrorCode))
            {
                var errorCode = _EmailErrorCode;
                // The email register code "NormalFalse" is shown with the mail-limit message
                // instead of its own text.
                if (errorCode == "NormalFalse")
                {
                    errorCode = "Login_MailLimit";
                }
                _EmailErrorCode = "";
                _toastTime = 4;
                StartCoroutine(ShowToastError(errorCode));
                return;
            }

            if (_isNeedRefreshVerifyCode)
            {
                _isNeedRefreshVerifyCode = false;
                _btnMobileVerify.interactable = false;
                _verifyWordText.gameObject.SetActive(false);
                _verifyTimeText.gameObject.SetActive(true);
                // 61 because WaitVerifyCodeEnabel decrements before showing: it displays 60 first
                // and 0 last, then re-enables the button.
                _verifyTime = 61;
                StartCoroutine(WaitVerifyCodeEnabel());
                return;
            }
            if (_tThirdLoginPanel.gameObject.activeInHierarchy)
            {
                if (_tWebRect == null || _canvasRect == null)
                {
                    return;
                }
                int width = (int)_canvasRect.sizeDelta.x;
                int height = (int)_canvasRect.sizeDelta.y;
                // The web view is re-laid out only when the canvas size changed. Example: perfect
                // 400×480 with a 1920×1080 canvas on a 1280×720 screen gives a 600×720 rect, while
                // the page still renders at 400×480.
                if (_preCanvasWidth != width || _preCanvasHeight != height)
                {
                    _preCanvasWidth = width;
                    _preCanvasHeight = height;

                    float webWidth = _perfectWidth * _canvasRect.sizeDelta.x / Screen.width;
                    float webHeight = _perfectHeight * _canvasRect.sizeDelta.y / Screen.height;
                    _tWebRect.sizeDelta = new Vector2(webWidth, webHeight);

                    _webView.ChangeRenderSize(_perfectWidth, _perfectHeight);
                }
            }
            // Token URLs arrive from the web callbacks and are handled here, so the login starts
            // from the main loop.
            if (!string.IsNullOrEmpty(_edmodoToken))
            {
                var edmodoToken = _edmodoToken;
                _edmodoToken = "";
                GetEdmodoToken(edmodoToken);
            }
        }
        /// <summary>
        /// 加载每个组织的logo
        /// </summary>
        private void LoadAreaLogos()
        {
            // Load runs once for every area entry, but a logo name shared by several areas is
            // stored only once.
            List<string> logoNames = LoginSetting.GetInstance().LoginAreas.Select(o => o.LogoName).ToList();

            foreach (string logoName in logoNames)
            {
                Sprite sprite = Resources.Load<Sprite>(logoName);
                if (!_areaLogos.ContainsKey(logoName))
                {
                    _areaLogos.Add(logoName, sprite);
                }
            }
        }


        /// <summary> 根据 语言文件夹名称  读取txt文本转字符串给显示背景数字仓库协议的组件 </summary>
        private void ReadText()
        {
            // The path is streamingAssets/LoginModule/Law/<area name>/<language code>/Law.txt. If
            // the file is missing the method returns before clearing, so the previous area's or
            // language's text stays.
            string filePath = string.Format("{0}/{1}/Law/{2}/{3}/Law.txt", Application.streamingAssetsPath, "LoginModule", LoginSetting.GetInstance().CurrentArea.Name, LocalizationConfig.LanguageCode);

            if (!File.Exists(filePath))
            {
                return;
            }

            ClearTempText();

            // ReadAllLines drops the line breaks; RemoveString joins the lines back with CRLF so
            // that SetLawText can split on them.
            string[] text = File.ReadAllLines(filePath);

            SetLawText(RemoveString(text));

        }

        /// <summary> 去掉字符串数组中的前空白行的第一个 </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        private string RemoveString(string[] s)
        {
            // Drops the first line and puts a CRLF entry in its place, so the joined text starts
            // with two line breaks. Example: lines title, a, b become CRLF CRLF a CRLF b. An empty
            // array makes RemoveAt throw.
            List<string> list = new List<string>(s);

            list.RemoveAt(0);

            list.Insert(0, "\r\n");

            return string.Join("\r\n", list.ToArray());
        }

        /// <summary>
        /// 设置文件文本
        /// </summary>
        /// <param name="lawInfo"></param>
        private void SetLawText(string lawInfo)
        {
            // Text longer than _splitCharsCount is spread over Text copies placed before _textLaw
            // under the same parent. Each chunk is the next 12000 characters cut back to their
            // last CRLF, and the final remainder stays in _textLaw, which is moved to last place.
            // Example: with 25000 characters, two copies of just under 12000 are made, provided
            // each window holds a line break.
            string remainingText = lawInfo;

            int count = remainingText.Length;

            // Number of 12000-character chunks, rounded up: 12000 gives 1 and 12001 gives 2. With
            // a single chunk, no copies are made.
            int countTemp = count % _splitCharsCount == 0 ? count / _splitCharsCount : count / _splitCharsCount + 1;

            if (countTemp <= 1)
            {
                _textLaw.text = remainingText;
                return;
            }

            Transform parent = _textLaw.transform.parent;

            if (parent == null)
            {
                return;
            }

            int index = 1;
            while (remainingText.Length > _splitCharsCount)
            {
                string sub = remainingText.Substring(0, _splitCharsCount);

                string lineStr = "\r\n";

                int lineBreakIndex = sub.LastIndexOf(lineStr);

                // A window with no line break, or one only at index 0, stops the splitting. All
                // remaining text then goes into _textLaw, even when it is longer than the limit.
                if (lineBreakIndex <= 0)
                {
                    break;
                }

                sub = sub.Remove(lineBreakIndex);

                // Removes the chunk together with the line break it was cut at, so the next window
                // starts on the next line.
                remainingText = remainingText.Remove(0, lineBreakIndex + lineStr.Length);

                Text tempText = Instantiate(_textLaw);

                tempText.transform.SetParent(parent);
                tempText.transform.localPosition = Vector3.zero;
                tempText.transform.localScale = _textLaw.transform.localScale;
                tempText.name = string.Format("{0}_{1}", _textLaw.name, index);
                tempText.text = sub;

                lisTempText.Add(tempText);

                index++;
            }
            _textLaw.text = remainingText;

            // The original component gets the highest index, so the copies and it are numbered in
            // reading order.
            _textLaw.name = _textLaw.name + string.Format("_{0}", index);
            _textLaw.transform.SetAsLastSibling();

            // Forces the layout now, so the parent's size includes the new copies in this same
            // frame.
            LayoutRebuilder.ForceRebuildLayoutImmediate(parent.GetComponent<RectTransform>());
        }

        /// <summary>
        /// 清除相关的临时文本
        /// </summary>
        private void ClearTempText()
        {
            // DestroyImmediate is used so that the old copies are gone before SetLawText creates
            // new ones in the same frame.
            foreach (var text in lisTempText)
            {
                DestroyImmediate(text.gameObject);
            }

            lisTempText.Clear();

            _textLaw.text = "";
        }

        /// <summary>
        /// 初始化CEF插件
        /// </summary>
        private void InitializeCef()
        {
            // The main window is found from the current process id and passed to the plugin's Init
            // along with the CEF folder and the player folder under streaming assets.
            IntPtr mainWindowHandle = Win32Helper.FindWindowHandle((uint)System.Diagnostics.Process.GetCurrentProcess().Id);

            var cefDir = Application.streamingAssetsPath + "/SymeVanPlugin" + "/CefWebKit/";

            var playerDir = cefDir + "/CoursePlayer";
            // Stored in a static field so that the static thread method TClearCache can read it;
            // it must be set before ClearCache starts that thread.
            _webViewCachePath = playerDir + "/Cache";

            // Old cookie files are deleted as the plugin starts, so an earlier third-party session
            // is not picked up.
            ClearCache();

            WebPluginMgr.UninitializeSelf_On_ApplicationQuit = true;

            WebPluginMgr.external_dependency_node = true;

            WebPluginMgr.Init(mainWindowHandle, cefDir, playerDir);
        }

        /// <summary>
        /// 清空webview缓存
        /// </summary>
        private void ClearCache()
        {
            // The deletion runs on a background thread so it does not block Awake; as a background
            // thread, it does not keep the process alive on exit.
            Thread th = new Thread(TClearCache);
            th.IsBackground = true;
            th.Start();
        }

        /// <summary>
        /// 清空缓存线程
        /// </summary>
        private static void TClearCache()
        {
            try
            {
                // Only the Cookies database and its journal are removed. Errors such as a locked
                // file are logged and otherwise ignored.
                string cookieFile1 = _webViewCachePath + "/Cookies";
                string cookieFile2 = _webViewCachePath + "/Cookies-journal";
                if (File.Exists(cookieFile1))
                {
                    File.Delete(cookieFile1);
                }
                if (File.Exists(cookieFile2))
                {
                    File.Delete(cookieFile2);
                }
            }
            catch (Exception e)
            {
                Debug.LogError("ClearCache error : " + e);
            }
        }

        /// <summary>
        /// 根据客户端分区，生成组织
        /// </summary>
        private void BuildAreaOptions()
        {
            // When no area is current, the first configured area is used. Settings need at least
            // one area, because the final RefreshPageByArea call reads CurrentArea.Name.
            if (LoginSetting.GetInstance().CurrentArea == null && LoginSetting.GetInstance().LoginAreas.Count > 0)
            {
                LoginSetting.GetInstance().CurrentArea = LoginSetting.GetInstance().LoginAreas[0];
            }
            _dpAreaSelect.ClearOptions();
            // The dropdown is filled only when all areas are open. Otherwise it is disabled along
            // with its hover and event scripts, and it shows the current area alone.
            if (LoginSetting.GetInstance().IsOpenAllArea)
            {
                foreach (var area in LoginSetting.GetInstance().LoginAreas)
                {
                    string areaname = LocalizationManager.Get("LoginModule", area.Name);

                    if (!_areaNameDic.ContainsKey(areaname))
                    {
                        _areaNameDic.Add(areaname, area.Name);
                    }

                    Sprite logoSprite = null;
                    if (_areaLogos.ContainsKey(area.LogoName))
                    {
                        logoSprite = _areaLogos[area.LogoName];
                    }

                    _dpAreaSelect.AddOption(areaname, logoSprite);
                }
            }
            else
            {
                _dpAreaSelect.interactable = false;

                BtnHoverActiveBg tmp = _dpAreaSelect.GetComponent<BtnHoverActiveBg>();

                if (tmp)
                {
                    tmp.enabled = false;
                }

                EventTrigger te = _dpAreaSelect.GetComponent<EventTrigger>();

                if (te)
                {
                    te.enabled = false;
                }
            }

            LoginArea loginArea = LoginSetting.GetInstance().CurrentArea;

            if (loginArea != null)
            {
                var showtext = LocalizationManager.Get("LoginModule", loginArea.Name);

                _dpAreaSelect.m_CaptionText.text = showtext;

                // If the localised caption is empty, the first option's name is used instead. With
                // no options at all the method returns here, before InstantiateOption and
                // RefreshPageByArea run.
                if (_dpAreaSelect.m_CaptionText.text == string.Empty)
                {
                    if (_dpAreaSelect.listOption.Count <= 0) return;
                    _dpAreaSelect.m_CaptionText.text = _dpAreaSelect.listOption[0].Name;
                }

                if (_areaLogos.ContainsKey(loginArea.LogoName))
                {
                    var sprite = _areaLogos[loginArea.LogoName];
                    if (sprite != null)
                    {
                        _dpAreaSelect.m_Logo.sprite = sprite;
                    }
                }

                // m_CurrentSelect mirrors the caption, which is the localised name and not the
                // internal area name.
                _dpAreaSelect.m_CurrentSelect = _dpAreaSelect.m_CaptionText.text;
            }
            _dpAreaSelect.InstantiateOption();

            // Rebuilds languages, methods, remembered user, country codes and law text for the
            // current area.
            RefreshPageByArea(LoginSetting.GetInstance().CurrentArea.Name);
        }

        /// <summary>
        /// 设置语言显示
        /// </summary>
        private void SetCurrentLanguage()
        {
            // Shows the display name for the saved language code. An empty name falls back to the
            // first option; with no options the caption stays empty.
            var showText = LanguageTypeConfig.GetInstance().GetLanguageName(LocalizationConfig.LanguageCode);

            _dpLanguageSelect.m_CaptionText.text = showText;

            if (_dpLanguageSelect.m_CaptionText.text == string.Empty)
            {
                if (_dpLanguageSelect.listOption.Count <= 0) return;

                _dpLanguageSelect.m_CaptionText.text = _dpLanguageSelect.listOption[0].Name;
            }

            _dpLanguageSelect.m_CurrentSelect = _dpLanguageSelect.m_CaptionText.text;
        }


        /// <summary> 构建界面语言 </summary>
        private void BuildLanguageOptions()
        {
            // The main list holds only the area's priority languages; LoadOtherLanguage adds the
            // full list on demand.
            var loginArea = LoginSetting.GetInstance().CurrentArea;
            _dpLanguageSelect.ClearOptions();
            var languages = PriorityLanguageManager.Instance.GetItemsByArea(loginArea.Name);
            for (var i = 0; i < languages.Count; i++)
            {
                var language = languages[i];
                _dpLanguageSelect.AddOption(language);
            }
        }

        private void LoadOtherLanguage()
        {
            // Works as a toggle. If extra options are present, they are cleared and the main list
            // is rebuilt; otherwise every language is added as an extra option.
            if (_dpLanguageSelect.listInsertOption.Count > 0)
            {
                _dpLanguageSelect.ClearContent();

                _dpLanguageSelect.ClearListOptions();

                _dpLanguageSelect.InstantiateOption();

                return;
            }

            List<string> lanaguage = PriorityLanguageManager.Instance.GetAllItems();

            foreach (string str in lanaguage)
            {
                _dpLanguageSelect.AddInsertOption(str, null, true);
            }

            _dpLanguageSelect.InstantiateInsertOption();
        }
        /// <summary>
        /// 构建具体第三方的logo
        /// </summary>
        private void BuildMethods()
        {
            // An area with no methods leaves the previous toggles in place.
            var area = LoginSetting.GetInstance().CurrentArea;
            if (area == null || area.Methods == null || area.Methods.Count == 0) return;

            // Old clones are removed back to front so the child indices stay valid. The More
            // button lives in the same row and is kept.
            for (int i = _tLoginMethodGroup.childCount - 1; i >= 0; i--)
            {
                Transform child = _tLoginMethodGroup.GetChild(i);
                if (child == null) continue;
                if (child.gameObject == null) continue;
                string value = child.name;
                if (value == "MoreButton") continue;
                DestroyImmediate(child.gameObject);
            }

            for (int i = _tExterallaTorMethods.childCount - 1; i >= 0; i--)
            {
                Transform child = _tExterallaTorMethods.GetChild(i);
                if (child == null) continue;
                if (child.gameObject == null) continue;
                DestroyImmediate(child.gameObject);
            }

            // When SetRemember chose no remembered method, the area's first method becomes
            // current.
            if (string.IsNullOrEmpty(_curAccountTypeName))
            {
                _curAccountTypeName = area.Methods[0].Name;
            }

            // Example with 7 methods and a limit of 5: indices 0–4 go to the main row, 5–6 go to
            // the inner group, and the More button is moved after the clones.
            if (area.Methods.Count > ACCOUNT_METHOD_LIMIT)
            {
                CreateLoginMethod(0, ACCOUNT_METHOD_LIMIT, _tLoginMethodGroup);
                CreateLoginMethod(ACCOUNT_METHOD_LIMIT, area.Methods.Count, _tExterallaTorMethods);
                _btnMoreLoginMethod.gameObject.SetActive(true);
                _btnMoreLoginMethod.transform.SetAsLastSibling();
            }
            else
            {
                CreateLoginMethod(0, area.Methods.Count, _tLoginMethodGroup);
                _btnMoreLoginMethod.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// 根据第三方模板复制logo同时添加事件绑定
        /// </summary>
        /// <param name="begin"></param>
        /// <param name="end"></param>
        /// <param name="parent"></param>
        private void CreateLoginMethod(int begin, int end, Transform parent)
        {
            // Clones the template for each method index in [begin, end), with end exclusive. The
            // listener is added before isOn is set, so a clone for the current method that starts
            // off switches on here and runs OnLoginMethodChange, which lays out the page for that
            // method.
            var area = LoginSetting.GetInstance().CurrentArea;
            for (int i = begin; i < end; i++)
            {
                // The name is declared inside the loop body, so each listener captures its own
                // method name.
                string accountTypeName = area.Methods[i].Name;
                if (_accountToggleDic.ContainsKey(accountTypeName))
                {
                    Toggle newToggle = Instantiate(_accountToggleDic[accountTypeName]);
                    newToggle.name = accountTypeName;
                    newToggle.onValueChanged.AddListener(delegate (bool isOn)
                    {
                        OnLoginMethodChange(isOn, accountTypeName);
                    });
                    newToggle.isOn = (accountTypeName == _curAccountTypeName);
                    newToggle.transform.SetParent(parent);
                    newToggle.transform.localPosition = Vector3.zero;
                    newToggle.transform.localScale = Vector3.one;
                    newToggle.gameObject.SetActive(true);
                }
            }
        }



        /// <summary>
        /// 当分区变化的时候
        /// </summary>
        /// <param name="data"></param>
        private void OnAreaValueChange(PointerEventData data)
        {
            // Reads the clicked option's Text under the pointer and maps it back through
            // _areaNameDic. Choosing the area that is already current does nothing.
            if (null == data.pointerEnter.gameObject)
            {
                return;
            }

            Text text = data.pointerEnter.gameObject.GetComponentInChildren<Text>();

            if (null == text)
            {
                return;
            }

            _dpAreaSelect.Hide();

            if (_areaNameDic.ContainsKey(text.text))
            {
                string areaName = _areaNameDic[text.text];

                if (LoginSetting.GetInstance().CurrentArea != null && LoginSetting.GetInstance().CurrentArea.Name == areaName)
                {
                    return;
                }
                // The session is cleared before switching, so a session from the old area does not
                // carry over.
                UcManager.Instance.ClearSession();
                AreaChange(areaName);
            }

        }
        /// <summary>
        /// 分区变化后刷新界面
        /// </summary>
        /// <param name="areaName"></param>
        private void AreaChange(string areaName)
        {
            // Refreshes the page first, then updates the caption and logo from the area that is
            // now current.
            RefreshPageByArea(areaName);
            var showtext = LocalizationManager.Get("LoginModule", areaName);

            _dpAreaSelect.m_CaptionText.text = showtext;

            if (_dpAreaSelect.m_Logo != null)
            {
                var loginArea = LoginSetting.GetInstance().CurrentArea;
                if (loginArea != null && _areaLogos.ContainsKey(loginArea.LogoName))
                {
                    var sprite = _areaLogos[loginArea.LogoName];
                    if (sprite != null)
                    {
                        _dpAreaSelect.m_Logo.sprite = sprite;
                    }
                }
            }

            _dpAreaSelect.m_CurrentSelect = showtext;
        }
        /// <summary>
        /// 刷新界面所有元素
        /// </summary>
        private void RefreshPageByArea(string areaName)
        {
            // The area is switched first because every later step reads CurrentArea. SetRemember
            // must run before BuildMethods so that the remembered method, not the first one, gets
            // selected.
            LoginSetting.GetInstance().AreaChange(areaName);
            BuildLanguageOptions();
            UcManager.Instance.SetUcHost(HostSetting.Instance.UcHost);
            SetRemember();
            var area = LoginSetting.GetInstance().CurrentArea;
            if (area != null)
            {
                if (area.OpenBirthdayRegister)
                {
                    // The picker is made once and kept while birthday registration stays on, with
                    // years starting at 1920 and today selected. Leaving such an area drops it and
                    // resets the birthday, so returning to one builds a new picker.
                    if (_dateDropdown == null)
                    {
                        _dateDropdown = new DateDropdown();
                        _birthday = DateTime.MinValue;
                        _dateDropdown.Init(1920, _dpYear, _dpMonth, _dpDay, delegate
                        {
                            if (_tBirthdayErrorGroup != null)
                            {
                                _tBirthdayErrorGroup.gameObject.SetActive(false);
                            }
                        });
                        _dateDropdown.SetDateChecked(DateTime.Now);
                    }
                    _tBirthday.gameObject.SetActive(true);
                }
                else
                {
                    _dateDropdown = null;
                    _birthday = DateTime.MinValue;
                    _tBirthday.gameObject.SetActive(false);
                }

            }

            BuildMethods();

            // Country codes are rebuilt from settings on each refresh. SendMobileSmses and
            // SendRegister send the caption text of the chosen code.
            _dpCountryCode.ClearOptions();
            List<Dropdown.OptionData> optionDatas = new List<Dropdown.OptionData>();

            foreach (string countryCode in LoginSetting.GetInstance().CountryCodes)
            {
                Dropdown.OptionData optionData = new Dropdown.OptionData();
                optionData.text = countryCode;
                optionDatas.Add(optionData);
            }
            _dpCountryCode.AddOptions(optionDatas);
            // Also leaves the register page, so an area switch always lands on the login form.
            ReturnLoginPage();

            ReadText();
        }
        /// <summary>
        /// 语言项变化
        /// </summary>
        /// <param name="data"></param>
        private void OnLanguageValueChange(PointerEventData data)
        {
            // Choosing the active language only closes the list. A language among the area's
            // priority languages is applied at once; any other is held in the temp fields until
            // the confirm dialog's OK.
            if (null == data.pointerEnter.gameObject)
            {
                return;
            }

            Text text = data.pointerEnter.gameObject.GetComponentInChildren<Text>();
            if (null == text)
            {
                return;
            }

            var tmpLanguageCode = LanguageTypeConfig.GetInstance().GetLanguageCode(text.text);
            if (LocalizationConfig.LanguageCode == tmpLanguageCode)
            {
                _dpLanguageSelect.Hide();
                return;
            }
            _tempLanguageCode = tmpLanguageCode;
            _tempLanguageName = text.text;
            _dpLanguageSelect.Hide();

            LoginArea area = LoginSetting.GetInstance().CurrentArea;
            List<string> languages = PriorityLanguageManager.Instance.GetItemsByArea(area.Name);

            bool isFind = false;
            for (var i = 0; i < languages.Count; i++)
            {
                var language = languages[i];
                // Display names are compared, since the priority list holds names and not codes.
                if (language == _tempLanguageName)
                {
                    isFind = true;
                    break;
                }
            }

            if (!isFind)
            {
                ShowLanguageChangeConfirm();
            }
            else
            {
                LocalizationConfig.LanguageCode = _tempLanguageCode;
                LocalizationManager.SetLanguageByCode(LocalizationConfig.LanguageCode);
                ChangeWeixinTip();

                _dpLanguageSelect.m_CaptionText.text = _tempLanguageName;
                _dpLanguageSelect.m_CurrentSelect = _tempLanguageName;

                ReadText();
            }
            // Runs in both branches. While confirmation is pending, the placeholder is read again
            // in the language that is still active.
            SetAccountPlaceHolder(_curAccountTypeName);
        }


        /// <summary>
        /// 第三方方式变化要做的事情
        /// </summary>
        /// <param name="isOn"></param>
        /// <param name="accountTypeName"></param>
        private void OnLoginMethodChange(bool isOn, string accountTypeName)
        {
            // Acts only for the toggle turning on. Four methods return before _curAccountTypeName
            // changes, so the previous method stays current for them. WeChat, Facebook and Edmodo
            // open a web page and return; every other method shows the account-password form and
            // restores any remembered entry.
            if (!isOn) return;
            // Clears the stop flag raised by the back button, so responses for the new choice are
            // handled. ClearWebView then drops the previous page's response listeners.
            _stopThirdLogin = false;
            ClearWebView();

            LoginSetting loginSetting = LoginSetting.GetInstance();

            #region 第三方登录暂时未实现
            if (accountTypeName == "QQ")
            {
                return;
            }

            if (accountTypeName == "Weibo")
            {
                return;
            }

            if (accountTypeName == "Google")
            {
                return;
            }

            if (accountTypeName == "Twitter")
            {
                return;
            }
            #endregion

            _curAccountTypeName = accountTypeName;
            if (accountTypeName == "Weixin")
            {
                // On Android the login is requested from a Java class; on other platforms the
                // QR-code authorisation page opens in the CEF view.
                if (Application.platform == RuntimePlatform.Android)
                {
                    AndroidJavaClass wxModule = new AndroidJavaClass("com.nd.ebook.wxapi.WxModule");
                    wxModule.CallStatic("ReqLogin");
                }
                else
                {
                    _perfectWidth = loginSetting.WeixinPerfectWidth;
                    _perfectHeight = loginSetting.WeixinPerfectHeight;
                    // The redirect is URL-encoded so it stays one query value; the state value is
                    // fixed.
                    string url =
                        $"https://open.weixin.qq.com/connect/qrconnect?appid={loginSetting.WeixinAppId}&redirect_uri={HttpUtility.UrlEncode(loginSetting.WeixinRedirect)}&response_type=code&scope=snsapi_login&state=lannerex#wechat_redirect";
                    OpenCefWeb(url, _perfectWidth, _perfectHeight);
                }
                return;
            }

            if (accountTypeName == "Facebook")
            {
                // The code is blanked so that GetFacebookCode will accept a new one.
                _facebookCode = "";

                _perfectWidth = loginSetting.FacebookPerfectWidth;
                _perfectHeight = loginSetting.FacebookPerfectHeight;
                string url =
                    $"https://www.facebook.com/v3.3/dialog/oauth?client_id={loginSetting.FacebookAppId}&redirect_uri={HttpUtility.UrlEncode(loginSetting.FacebookRedirect)}&state=lannerex";
                if (Application.platform == RuntimePlatform.Android)
                {
                    OpenUniWeb(url, _perfectWidth, _perfectHeight);
                }
                else
                {
                    OpenCefWeb(url, _perfectWidth, _perfectHeight);
                }

                return;
            }

            if (accountTypeName == "Edmodo")
            {
                _perfectWidth = loginSetting.EdmodoPerfectWidth;
                _perfectHeight = loginSetting.EdmodoPerfectHeight;
                // The start URL depends on the area type: "China" uses one redirect setting and
                // every other type uses the other.
                string url =
                    (loginSetting.CurrentArea.AreaType == "China")
                        ? loginSetting.AsiaEdmodoRedirect
                        : loginSetting.AwscaEdmodoRedirect;

                if (Application.platform == RuntimePlatform.Android)
                {
                    OpenUniWeb(url, _perfectWidth, _perfectHeight);
                }
                else
                {
                    OpenCefWeb(url, _perfectWidth, _perfectHeight);
                }
                return;
            }

            _tThirdLoginPanel.gameObject.SetActive(false);
            HideWeb(true);
            HideLoading();
            // Restores the sizes InitThirdPanel enlarged, but only after Start has recorded them.
            if (_isInitFinish)
            {
                _tBackGround.sizeDelta = new Vector2(_backGroundOriWidth, _backGroundOriHeight);
                _tThirdLoginPanel.sizeDelta = new Vector2(_thirdPanelOriWidth, _thirdPanelOriHeight);
            }
            _tAllLogos.gameObject.SetActive(true);
            _tUserLoginPanel.gameObject.SetActive(true);
            // Only methods that have a title logo switch the logo; for any other method the last
            // shown logo stays.
            if (_accountLogoDic.ContainsKey(accountTypeName))
            {
                foreach (string name in _accountLogoDic.Keys)
                {
                    _accountLogoDic[name].gameObject.SetActive(name == accountTypeName);
                }
            }
            SetAccountPlaceHolder(accountTypeName);
            LoginArea area = LoginSetting.GetInstance().CurrentArea;
            if (area == null) return;
            var method = area.Methods.Find(o => o.Name == _curAccountTypeName);
            if (method == null) return;
            // The register tip appears only for the single method name checked here, and only when
            // that method allows registering. Forgot-password follows the method's own flag.
            var editValid = method.EnableRegister && method.Name == "Lannerex";
            _tRegisterTipGroup.gameObject.SetActive(editValid);
            _btnForgetPassword.gameObject.SetActive(method.EnableForgotPsw);

            // The org is refreshed for the method, so login and register send its suffix.
            _curOrgName = GetOrgName(_curAccountTypeName);
            // The name field is cleared first, so a method without a remembered entry starts
            // empty.
            _inputLoginUserName.text = string.Empty;

            UserRemeber userremeber = RememberSetting.GetInstance().GetUserRemeber();
            if (userremeber == null || userremeber.Items == null || userremeber.Items.Count == 0)
            {
                return;
            }
            bool isRemember = false;
            string areaType = LoginSetting.GetInstance().CurrentArea == null ? "" : LoginSetting.GetInstance().CurrentArea.AreaType;
            string rememberUser = "";
            foreach (UserRemeber.Item item in userremeber.Items)
            {
                // The first entry for this method, device key and area type wins. The org suffix
                // is stripped from the shown name, so user@org shows as user when the suffix is
                // org. A remembered entry puts its token into the password field, and OnLoginClick
                // then logs in by token.
                if (item.AccountType == _curAccountTypeName && item.Mac == _mac && item.AreaType == areaType)
                {
                    rememberUser = item.Account;
                    if (!string.IsNullOrEmpty(_curOrgName))
                    {
                        rememberUser = rememberUser.Replace("@" + _curOrgName, "");
                    }
                    _inputLoginPassword.text = item.IsRemember ? item.Tokens : string.Empty;
                    _timeSpan = item.TimeSpan;
                    _accessTokens = item.IsRemember ? item.Tokens : string.Empty;
                    _macKey = item.MacKey;
                    _isLoginByRemember = item.IsRemember;
                    isRemember = item.IsRemember;
                    _toggleRememberPwd.isOn = item.IsRemember;
                    break;
                }
            }
            _inputLoginUserName.text = rememberUser;
            // No match, or a match that is not remembered or has no token, resets all token state
            // so the next login uses the typed password.
            if (!isRemember || string.IsNullOrEmpty(_accessTokens))
            {
                _inputLoginPassword.text = string.Empty;
                _accessTokens = string.Empty;
                _macKey = string.Empty;
                _timeSpan = string.Empty;
                _isLoginByRemember = false;
                _toggleRememberPwd.isOn = false;
            }

        }

        /// <summary>
        /// 输入框未填入值显示的输入提示
        /// </summary>
        private void SetAccountPlaceHolder(string accountTypeName)
        {
            // Every method gets the generic prompt except the one named in the second case, which
            // asks for a mobile number or mail.
            var text = LocalizationManager.Get("LoginModule", "Login_EnterAccount");
            switch (accountTypeName)
            {
                case "Acccount99U":
                    text = LocalizationManager.Get("LoginModule", "Login_EnterAccount");
                    break;
                case "Lannerex":
                    text = LocalizationManager.Get("LoginModule", "Login_EnterMobileAndMail");
                    break;
            }
            if (_texLoginUserPlaceholder != null)
            {
                _texLoginUserPlaceholder.text = text;
            }
        }

        /// <summary>
        /// 打开第三方web更多选项时隐藏或显示超过限制范围的logo
        /// </summary>
        private void OnOpenMoreMethod()
        {
            // Shows or hides the inner group of extra methods, based on whether it is visible now.
            if (_tExterallaTorMethods.gameObject.activeInHierarchy)
            {
                _tExterallaTorMethods.gameObject.SetActive(false);
            }
            else
            {
                _tExterallaTorMethods.gameObject.SetActive(true);
            }
        }

        /// <summary> cef-web插件打开对应链接 </summary>
        /// <param name="url"> 打开链接 </param>
        /// <param name="perfectWidth"> 显示宽度 </param>
        /// <param name="perfectHeight"> 显示高度 </param>
        private void OpenCefWeb(string url, int perfectWidth, int perfectHeight)
        {
            //Web窗体显示范围控制
            if (_tWebRect == null || _canvasRect == null || _tThirdLoginPanel == null)
            {
                return;
            }

            // Nothing opens without the web rect, a canvas from Init, or the panel. Otherwise the
            // panel is sized, the page loads at the wanted pixel size, and listeners are added for
            // URL responses and copy-data messages.
            _isFacebookIgnore = false;

            InitThirdPanel(perfectWidth, perfectHeight);
            // Listeners are added on every call; ClearWebView, which runs on each new method
            // choice, removes the URL-response ones.
            _webView.OpenUrl(url, perfectWidth, perfectHeight);
            //获取访问的链接
            _webView.OnUrlResponse.AddListener(delegate (UrlResponse response)
            {
                // After the back button, any late response only clears cookies and marks the next
                // page as not yet shown.
                if (_stopThirdLogin)
                {
                    _webView.ClearCookies();
                    _isFirstOpenThird = true;
                    return;
                }
                //如果CEF调用到ShowPopup，需要将弹出链接用系统浏览器打开
                if (response != null && response.data != null && response.action == ResponseAct.popup)
                {
                    // A popup request carries JSON whose eventData is opened in the system
                    // browser; malformed data is ignored.
                    try
                    {
                        var jsonData = JsonMapper.ToObject((string)response.data);
                        if (jsonData != null && jsonData.ContainsKey("eventData"))
                        {
                            Application.OpenURL(jsonData["eventData"].AsString);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
                // Responses are routed by the current method. The url passed on is the start URL,
                // so the handlers can reload it.
                if (_curAccountTypeName == "Edmodo")
                {
                    EdmodoResponse(url, response);
                    return;
                }

                if (_curAccountTypeName == "Weixin")
                {
                    WeixinResponse(url, response);
                    return;
                }

                if (_curAccountTypeName == "Facebook")
                {
                    FacebookResponse(url, response);
                    return;
                }

            });
            _webView.OnReceiveCopyData.AddListener(delegate (int i, string message)
            {
                // A copy-data message holding both passToken and access_token is reduced to four
                // token fields and stored in _edmodoToken as a URL query value, which Update hands
                // to GetEdmodoToken. Nothing is done once a token login has started.
                if (!string.IsNullOrEmpty(message) && message.Contains("passToken") && message.Contains("access_token"))
                {
                    if (!_isGetTokenToLogin)
                    {
                        var jsonData = JsonMapper.ToObject(message);
                        if (jsonData != null && jsonData.ContainsKey("eventData"))
                        {
                            var eventData = jsonData["eventData"].AsString;
                            if (!string.IsNullOrEmpty(eventData))
                            {
                                var jsonObj = JsonMapper.ToObject(eventData);
                                if (jsonObj != null && jsonObj.ContainsKey("request"))
                                {
                                    var request = jsonObj["request"];
                                    if (request != null)
                                    {
                                        var access_token = request.ContainsKey("access_token") ? request["access_token"].AsString : "";
                                        var mac_key = request.ContainsKey("mac_key") ? request["mac_key"].AsString : "";
                                        var server_time = request.ContainsKey("server_time") ? request["server_time"].AsString : "";
                                        var user_id = request.ContainsKey("user_id") ? request["user_id"].AsString : "";
                                        var jsonDataN = LitJson.JsonData.CreateEmptyObj();
                                        var requestData = LitJson.JsonData.CreateEmptyObj();
                                        requestData.Add("access_token", access_token);
                                        requestData.Add("mac_key", mac_key);
                                        requestData.Add("server_time", server_time);
                                        requestData.Add("user_id", user_id);
                                        jsonDataN.Add("request", requestData);
                                        _edmodoToken = "http://token-bridge.example?lannerex-token=" + jsonDataN.ToJson();
                                    }
                                }
                            }
                        }
                    }
                }
            });
        }


        /// <summary> uniWeb插件打开对应链接 </summary>
        /// <param name="url"> 打开链接 </param>
        /// <param name="perfectWidth"> 显示宽度 </param>
        /// <param name="perfectHeight"> 显示高度 </param>
        private void OpenUniWeb(string url, int perfectWidth, int perfectHeight)
        {
            // Any previous Android view is stopped and destroyed, then a new component is added,
            // sized through InitThirdPanel, and shown. InitThirdPanel sets _isFirstOpenThird back
            // to true, so the first finished page reveals the view.
            if (_uniWebView != null)
            {
                HideWeb(true);
            }
            _uniWebView = _tUniWebRect.gameObject.AddComponent<UniWebView>();
            _uniWebView.MainCanvas = _mainCanvas.GetComponent<Canvas>();
            _isFirstOpenThird = false;
            InitThirdPanel(perfectWidth, perfectHeight);
            ClearWebView();
            // The view follows the rect's position and size; the orientation handler applies the
            // rect again after a rotation.
            _uniWebView.ReferenceRectTransform = _tUniWebRect;
            _isFacebookIgnore = false;
            _uniWebView.Load(url);
            _uniWebView.Show();
            _uniWebView.OnOreintationChanged +=
            delegate (UniWebView view, ScreenOrientation orientation)
            {
                _uniWebView.ReferenceRectTransform = _tUniWebRect;
            };

            #region 开始页面
            // At each page start, a window.invoke function is injected that turns the page's token
            // JSON into a navigation carrying the four token fields. That navigation is caught
            // here by its token query, decoded, and stored for Update.
            _uniWebView.OnPageStarted += delegate (UniWebView view, string returnUrl)
            {
                if (_curAccountTypeName == "Edmodo")
                {
                    _uniWebView.AddJavaScript(
                    "function addWindowInvokeStart(){ window.invoke = function(data){ var jd = JSON.parse(data);var njd = {};njd.request = {};njd.request.access_token = jd.request.access_token;njd.request.mac_key = jd.request.mac_key;njd.request.server_time = jd.request.server_time;njd.request.user_id = jd.request.user_id;window.location.href='http://token-bridge.example?lannerex-token=' + JSON.stringify(njd);}}");
                    _uniWebView.EvaluateJavaScript("addWindowInvokeStart();");
                    if (!string.IsNullOrEmpty(returnUrl) && returnUrl.Contains("?lannerex-token="))
                    {
                        if (!_isGetTokenToLogin)
                        {
                            returnUrl = HttpUtility.UrlDecode(returnUrl);
                            _edmodoToken = returnUrl;
                        }
                    }
                }
                if (_curAccountTypeName == "Facebook")
                {
                    GetFacebookCode(returnUrl);
                }
            };
            #endregion

            #region 结束页面
            // Page finish repeats the injection and reveals the view on the first finished page.
            // It shows the spinner on the Edmodo callback page, and on an access-denied page it
            // reloads the start URL with cookies cleared.
            _uniWebView.OnPageFinished +=
            delegate (UniWebView view, int statusCode, string returnUrl)
            {

                if (_isFirstOpenThird)
                {
                    if (_curAccountTypeName == "Edmodo" || _curAccountTypeName == "Facebook")
                    {
                        ShowWeb();
                        HideLoading();
                        _isFirstOpenThird = false;
                    }
                }
                if (_curAccountTypeName == "Edmodo")
                {
                    _uniWebView.AddJavaScript(
                    "function addWindowInvokeFinish(){ window.invoke = function(data){ var jd = JSON.parse(data);var njd = {};njd.request = {};njd.request.access_token = jd.request.access_token;njd.request.mac_key = jd.request.mac_key;njd.request.server_time = jd.request.server_time;njd.request.user_id = jd.request.user_id;window.location.href='http://token-bridge.example?lannerex-token=' + JSON.stringify(njd);}}");
                    _uniWebView.EvaluateJavaScript("addWindowInvokeFinish();");

                    if (!string.IsNullOrEmpty(returnUrl) && returnUrl.Contains("/cb.html?type=EDMODO&code="))
                    {
                        HideWeb(false);
                        ShowLoading();
                    }
                    if (!string.IsNullOrEmpty(returnUrl) && returnUrl.ToLower().Contains("error=access_denied"))
                    {
                        _isFirstOpenThird = true;
                        ClearWebView();
                        HideWeb(false);
                        ShowLoading();
                        _uniWebView.Load(url);
                        return;
                    }

                }
                if (_curAccountTypeName == "Facebook")
                {
                    GetFacebookCode(returnUrl);
                }
            };
            #endregion

            #region 跳转
            // Returning false keeps the view open when it asks to close.
            _uniWebView.OnShouldClose += (view) =>
            {
                return false;
            };
            #endregion

            _uniWebView.OnKeyCodeReceived += (view, keyCode) =>
            {
                // Key code 4 is the Android back key; here it triggers a reload of _webView
                // instead of closing anything.
                if (keyCode == 4)
                {
                    _webView.Reload();
                }
            };
        }

        /// <summary> facebook第三方登录回调信息 </summary>
        /// <param name="url"> 地址 </param>
        /// <param name="response"> json回调 </param>
        private void FacebookResponse(string url, UrlResponse response)
        {
            // Takes eventData from the CEF response JSON and passes it to GetFacebookCode when it
            // looks like a URL; parse errors are swallowed.
            if (response != null && response.data != null)
            {
                try
                {
                    string responseData = response.data.ToString();
                    if (!string.IsNullOrEmpty(responseData) && responseData.Contains("eventData"))
                    {
                        var data = JsonMapper.ToObject(responseData);
                        if (data != null && data.ContainsKey("eventData"))
                        {
                            var eventData = data["eventData"].AsString;
                            if (!string.IsNullOrEmpty(eventData) && IsValidUrl(eventData))
                            {
                                GetFacebookCode(eventData);
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary> 获取facebook授权用户信息 </summary>
        /// <param name="returnUrl"> 返回链接 </param>
        private void GetFacebookCode(string returnUrl)
        {
            // Handles one page URL. It is ignored once a code is held, and the login page is
            // simply shown. A known landing page restarts the OAuth dialog with cookies cleared;
            // any other URL is searched for a code query value, and a code starts the token
            // exchange.
            if (!string.IsNullOrEmpty(_facebookCode))
            {
                return;
            }

            // The URL has to be absolute, because later steps build a Uri from it.
            if (returnUrl.Contains("login.php"))
            {
                ShowWeb();
                HideLoading();
                return;
            }

            // Only the first ignored page in a run triggers a restart. On desktop the flag is
            // cleared right after ChangeUrl; on Android OpenUniWeb clears it.
            if (IsFacebookIgnoreUrl(returnUrl))
            {
                if (_isFacebookIgnore)
                {
                    return;
                }
                _isFacebookIgnore = true;

                LoginSetting loginSetting = LoginSetting.GetInstance();
                string url =
                    $"https://www.facebook.com/v3.3/dialog/oauth?client_id={loginSetting.FacebookAppId}&redirect_uri={HttpUtility.UrlEncode(loginSetting.FacebookRedirect)}&state=lannerex";

                if (Application.platform == RuntimePlatform.Android)
                {
                    ClearWebView();
                }
                else
                {
                    _webView.ClearCookies();
                }
                _isFirstOpenThird = true;
                HideWeb(false);
                ShowLoading();
                if (Application.platform == RuntimePlatform.Android)
                {
                    if (_uniWebView != null)
                    {
                        _facebookCode = "";
                        _perfectWidth = loginSetting.FacebookPerfectWidth;
                        _perfectHeight = loginSetting.FacebookPerfectHeight;
                        string url2 =
                            $"https://www.facebook.com/v3.3/dialog/oauth?client_id={loginSetting.FacebookAppId}&redirect_uri={HttpUtility.UrlEncode(loginSetting.FacebookRedirect)}&state=lannerex";
                        OpenUniWeb(url2, _perfectWidth, _perfectHeight);
                    }
                }
                else
                {
                    _webView.ChangeUrl(url, false);
                    _isFacebookIgnore = false;
                }
                return;
            }

            // Example: a redirect ending in ?code=abc&state=x gives the code abc.
            NameValueCollection nameValueCollection = UriUtil.GetQueryString(new Uri(returnUrl).Query, Encoding.UTF8);
            _facebookCode = nameValueCollection["code"];
            if (!string.IsNullOrEmpty(_facebookCode))
            {
                HideWeb(true);
                ShowLoading();
                _curAccountTypeName = "Facebook";
                _curOrgName = GetOrgName(_curAccountTypeName);
                // The result callback only sets fields; Update then reports success or shows the
                // error on the main loop.
                StartCoroutine(GetFacebookToken(_facebookCode, delegate (InnerLoginResult result)
                    {
                        if (result.Status == LoginStatus.Success && string.IsNullOrEmpty(result.ErrorMsg))
                        {
                            _isLogining = false;
                            _loginStatus = LoginStatus.Success;
                            _loginUcUser = result.UserInfo;
                            _curAccountTypeName = "Facebook";
                            _curOrgName = GetOrgName(_curAccountTypeName);
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(result.ErrorMsg))
                            {
                                _LoginErrorCode = result.ErrorMsg;
                                _loginUcUser = null;
                                Debug.LogError("Login error : " + result.ErrorMsg);
                            }
                        }
                    }
                ));
            }
        }

        private IEnumerator GetFacebookToken(string code, Action<InnerLoginResult> delLoginResult)
        {
            LoginSetting loginSetting = LoginSetting.GetInstance();

            string url =
                $"https://graph.facebook.com/v3.3/oauth/access_token?client_id={loginSetting.FacebookAppId}&redirect_uri={HttpUtility.UrlEncode(loginSetting.FacebookRedirect)}&client_secret={loginSetting.FacebookSecret}&code={code}";

            var www = new WWW(url);
            yield return www;
            if (!string.IsNullOrEmpty(www.error) || string.IsNullOrEmpty(www.text))
            {
                Debug.LogError("GetFacebookToken error :" + www.error ?? "");
                delLoginResult(new InnerLoginResult(www.error));
                yield break;
            }
            var data = LitJson.JsonMapper.ToObject(www.text);
            if (data.ContainsKey("access_token"))
            {
                StartCoroutine(GetFacebookUser(data["access_token"].AsString, delLoginResult));
            }
            else
            {
                delLoginResult(new InnerLoginResult(www.text));
            }
        }

        /// <summary>
        /// Reads the user's id with the token, then passes the id, app id, provider name, token and
        /// org to UcManager.ThirdLogin. A null user or an error string becomes a failed
        /// InnerLoginResult.
        /// </summary>
        private IEnumerator GetFacebookUser(string accessToken, Action<InnerLoginResult> delLoginResult)
        {
            string url = $"https://graph.facebook.com/me?access_token={accessToken}";
            var www = new WWW(url);
            yield return www;
            if (!string.IsNullOrEmpty(www.error) || string.IsNullOrEmpty(www.text))
            {
                Debug.LogError("GetFacebookUser error :" + www.error ?? "");
                delLoginResult(new InnerLoginResult(www.error));
                yield break;
            }
            var data = LitJson.JsonMapper.ToObject(www.text);
            if (data.ContainsKey("id"))
            {
                LoginSetting loginSetting = LoginSetting.GetInstance();
                UcManager.Instance.ThirdLogin((data["id"].AsString), loginSetting.FacebookAppId,
                    "facebook", accessToken, _curOrgName,
                    delegate (UcUser ucUser, string error)
                    {
                        if (ucUser == null || !string.IsNullOrEmpty(error))
                        {
                            delLoginResult(new InnerLoginResult(error));
                            return;
                        }
                        delLoginResult(new InnerLoginResult(ucUser));
                    }
                );
            }
            else
            {
                delLoginResult(new InnerLoginResult(www.text));
            }
        }

        /// <summary> 微信第三方登录反馈信息 </summary>
        /// <param name="url"> 地址 </param>
        /// <param name="response"> json反馈 </param>
        private void WeixinResponse(string url, UrlResponse response)
        {
            // Any response with eventData reveals the page. When eventData is a URL with a code
            // query value, the page is hidden, the spinner shown, and WeixinMgr logs in with that
            // code and the method's org; parse errors are swallowed.
            if (response != null && response.data != null)
            {
                try
                {
                    string responseData = response.data.ToString();
                    if (!string.IsNullOrEmpty(responseData) && responseData.Contains("eventData"))
                    {
                        ShowWeb();
                        HideLoading();
                        var data = JsonMapper.ToObject(responseData);
                        if (data != null && data.ContainsKey("eventData"))
                        {
                            string eventData = data["eventData"].AsString;
                            if (!string.IsNullOrEmpty(eventData) && IsValidUrl(eventData))
                            {
                                NameValueCollection nameValueCollection =
                                    UriUtil.GetQueryString(new Uri(eventData).Query, Encoding.UTF8);
                                string code = nameValueCollection["code"];
                                if (!string.IsNullOrEmpty(code))
                                {
                                    HideWeb(true);
                                    ShowLoading();
                                    _curAccountTypeName = "Weixin";
                                    _curOrgName = GetOrgName(_curAccountTypeName);
                                    WeixinMgr.Instance.Login(code, _curOrgName,
                                        delegate (InnerLoginResult result)
                                        {
                                            if (result.Status == LoginStatus.Success && string.IsNullOrEmpty(result.ErrorMsg))
                                            {
                                                _isLogining = false;
                                                _loginStatus = LoginStatus.Success;
                                                _loginUcUser = result.UserInfo;
                                                _curAccountTypeName = "Weixin";
                                                _curOrgName = GetOrgName(_curAccountTypeName);
                                            }
                                            else
                                            {
                                                if (!string.IsNullOrEmpty(result.ErrorMsg))
                                                {
                                                    _LoginErrorCode = result.ErrorMsg;
                                                    _loginUcUser = null;
                                                    Debug.LogError("Login error : " + result.ErrorMsg);
                                                }
                                            }
                                        }
                                    );
                                }
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary> edmodo 第三方登录反馈信息 </summary>
        /// <param name="url"> 地址 </param>
        /// <param name="response"> json反馈 </param>
        private void EdmodoResponse(string url, UrlResponse response)
        {
            // Reaching the callback page hides the view and shows the spinner. The first JS event
            // reveals the page, and an access-denied event clears cookies and reloads the start
            // URL.
            if (response != null && response.data != null)
            {
                string responseData = response.data.ToString();
                if (!string.IsNullOrEmpty(responseData) && responseData.Contains("/cb.html?type=EDMODO&code="))
                {
                    HideWeb(false);
                    ShowLoading();
                }
                if (response.result && response.data != null && response.action == ResponseAct.JSEvent)
                {
                    if (_isFirstOpenThird)
                    {
                        ShowWeb();
                        HideLoading();
                        _isFirstOpenThird = false;
                    }
                    if (response.data != null)
                    {
                        var str = "";
                        try
                        {
                            // The data is cast, not converted, so a non-string payload ends the
                            // handling.
                            str = (string)response.data;
                        }
                        catch (Exception)
                        {
                            return;
                        }
                        if (!string.IsNullOrEmpty(str))
                        {
                            var jsonData = JsonMapper.ToObject(str);
                            if (jsonData != null && jsonData.ContainsKey("eventData"))
                            {
                                string eventData = jsonData["eventData"].AsString;
                                if (!string.IsNullOrEmpty(eventData) && eventData.ToLower().Contains("error=access_denied"))
                                {
                                    _webView.ClearCookies();
                                    _isFirstOpenThird = true;
                                    HideWeb(true);
                                    ShowLoading();
                                    _webView.ChangeUrl(url, false);
                                    return;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary> 获取edmodo授权用户信息 </summary>
        /// <param name="edmodoToken"></param>
        private void GetEdmodoToken(string edmodoToken)
        {
            // Runs only when the query value mentions request. It parses the token JSON from the
            // URL query, builds a UcMacToken from its four fields, installs it in UcManager and
            // fetches the user; success and error are left for Update.
            var uri = new Uri(edmodoToken);
            NameValueCollection nameValueCollection = GetQueryString(uri.Query);
            var lannerexToken = nameValueCollection["lannerex-token"];
            if (lannerexToken != null && lannerexToken.Contains("request"))
            {
                _isGetTokenToLogin = true;
                HideWeb(true);
                ShowLoading();
                lannerexToken = HttpUtility.UrlDecode(lannerexToken);
                var jsonObj = JObject.Parse(lannerexToken);
                if (jsonObj != null)
                {
                    if (jsonObj.TryGetValue("request", out JToken jtoken))
                    {
                        string tokenKey = GetValueByKey(jtoken, "access_token");
                        string tokenSecretkey = GetValueByKey(jtoken, "mac_key");
                        string server_time = GetValueByKey(jtoken, "server_time");
                        string user_id = GetValueByKey(jtoken, "user_id");

                        // Inserts a plus sign four characters from the end, so a trailing " 0800"
                        // becomes " +0800" before parsing with the fixed pattern and invariant
                        // culture. A string shorter than four characters makes Insert throw.
                        var time = server_time.Insert(server_time.Length - 5 + 1, "+");
                        var pattern = "yyyy-MM-ddTHH:mm:ss.fff zzz";
                        // ParseExact throws on any other layout, and nothing here catches it.
                        var dateTime = DateTime.ParseExact(time, pattern, CultureInfo.InvariantCulture);

                        UcMacToken ucMacToken = new UcMacToken();
                        ucMacToken.UserId = user_id;
                        ucMacToken.AccessToken = tokenKey;
                        ucMacToken.MacKey = tokenSecretkey;
                        ucMacToken.ServerTime = dateTime;

                        UcManager.Instance.SetUcMacToken(ucMacToken);
                        UcManager.Instance.GetUser(delegate (UcUser ucUser, string errorCode)
                        {
                            if (!string.IsNullOrEmpty(errorCode))
                            {
                                _LoginErrorCode = errorCode;
                                _loginUcUser = null;
                                _isGetTokenToLogin = false;
                                Debug.LogError("Login error : " + errorCode);
                                return;
                            }
                            _isLogining = false;
                            _loginStatus = LoginStatus.Success;
                            _loginUcUser = ucUser;
                            _curAccountTypeName = "Edmodo";
                            _curOrgName = GetOrgName(_curAccountTypeName);
                        });
                    }
                }
            }
        }

        /// <summary> 隐藏web界面 </summary>
        private void HideWeb(bool isStop = false)
        {
            // Android hides the rect, and with isStop it also stops, cleans, hides and destroys
            // the view. Desktop keeps the page running and only makes its RawImage transparent,
            // moving the state to 1.
            if (Application.platform == RuntimePlatform.Android)
            {
                _tUniWebRect.gameObject.SetActive(false);
                if (_uniWebView != null && isStop)
                {
                    try
                    {
                        _uniWebView.Stop();
                        _uniWebView.CleanCache();
                        _uniWebView.Hide();
                        DestroyImmediate(_uniWebView);
                        _uniWebView = null;
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            else
            {
                RawImage rawImg = _webView.GetComponent<RawImage>();
                if (rawImg)
                {
                    _webViewStatus = 1;
                    rawImg.color = new Color(rawImg.color.r, rawImg.color.g, rawImg.color.b, 0f);
                }
            }
        }

        /// <summary> 显示web界面 </summary>
        private void ShowWeb()
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                _tUniWebRect.gameObject.SetActive(true);
            }
            else
            {
                // The desktop view is shown only from state 1, so a call before any HideWeb, or a
                // second call, does nothing.
                if (_webViewStatus == 1)
                {
                    RawImage rawImg = _webView.GetComponent<RawImage>();
                    if (rawImg)
                    {
                        _webViewStatus = 2;
                        rawImg.color = new Color(rawImg.color.r, rawImg.color.g, rawImg.color.b, 1f);
                    }
                }
            }
        }

        /// <summary> 显示登录加载动画 </summary>
        public void ShowLoading()
        {
            _tThirdLoading.gameObject.SetActive(true);
        }

        /// <summary> 隐藏登录加载动画 </summary>
        public void HideLoading()
        {
            _tThirdLoading.gameObject.SetActive(false);
        }

        /// <summary>
        /// 显示语言变换的确认框
        /// </summary>
        private void ShowLanguageChangeConfirm()
        {
            _tLanguageConfirm.gameObject.SetActive(true);
        }

        /// <summary>
        /// 语言改变的监听
        /// </summary>
        private void OnLanguageChangeOk()
        {
            // Applies the language held since OnLanguageValueChange. It saves the code, reloads
            // localisation, updates the Android WeChat tip and the caption, and reloads the law
            // text for the new language.
            LocalizationConfig.LanguageCode = _tempLanguageCode;

            LocalizationManager.SetLanguageByCode(LocalizationConfig.LanguageCode);

            ChangeWeixinTip();

            _dpLanguageSelect.m_CaptionText.text = _tempLanguageName;
            _dpLanguageSelect.m_CurrentSelect = _tempLanguageName;

            ReadText();

            OnLanguageConfirmClose();
        }
        /// <summary>
        /// 语言改变确认取消监听
        /// </summary>
        private void OnLanguageConfirmClose()
        {
            _tLanguageConfirm.gameObject.SetActive(false);
        }

        /// <summary>
        /// 普通登录的监听
        /// </summary>
        private void OnLoginClick()
        {
            // The flag blocks repeated clicks until a callback or a failed check resets it. An
            // empty name or password shows its tip and focuses the field. With a remembered token
            // the login goes by token; otherwise it uses name, password and the method's org.
            if (_isLogining)
            {
                return;
            }
            _tLoginErrorGroup.gameObject.SetActive(false);

            _isLogining = true;

            _account = _inputLoginUserName.text;
            if (string.IsNullOrEmpty(_account))
            {
                _isLogining = false;
                _tLoginErrorGroup.gameObject.SetActive(true);
                //激活输入框
                _inputLoginUserName.ActivateInputField();
                return;
            }
            if (string.IsNullOrEmpty(_inputLoginPassword.text))
            {
                _isLogining = false;
                _tPasswordErrorGroup.gameObject.SetActive(true);
                //激活输入框
                _inputLoginPassword.ActivateInputField();
                return;
            }

            if (_isLoginByRemember)
            {
                TimeSpan spanData = new TimeSpan();
                // The stored span must parse as a TimeSpan. An empty or bad value is treated as an
                // expired token, which Update shows and which clears the remembered entry.
                if (!TimeSpan.TryParse(_timeSpan, out spanData))
                {
                    //token超时了，强制用户登录
                    _isLogining = false;
                    _loginStatus = LoginStatus.Failed;
                    _LoginErrorCode = "UC/AUTH_TOKEN_EXPIRED";
                    _loginUcUser = null;
                    return;
                }
                // Network time starts from local now plus the stored span before the token request
                // is made.
                NetworkTime.Init(DateTime.Now.Add(spanData));
                UcManager.Instance.LoginByToken(_macKey, _accessTokens,
                    delegate (UcUser ucUser, string errorMsg)
                    {
                        _isLogining = false;
                        if (!string.IsNullOrEmpty(errorMsg))
                        {
                            _loginStatus = LoginStatus.Failed;
                            _LoginErrorCode = errorMsg;
                            _loginUcUser = null;
                            Debug.LogError("Login error : " + errorMsg);
                            return;
                        }
                        _loginStatus = LoginStatus.Success;
                        _loginUcUser = ucUser;
                    });
            }
            else
            {
                // The fourth argument is false for this login and true for the guest login.
                UcManager.Instance.Login(_inputLoginUserName.text, _inputLoginPassword.text, _curOrgName, false,
                    delegate (UcUser ucUser, string errorMsg)
                    {
                        _isLogining = false;
                        if (!string.IsNullOrEmpty(errorMsg))
                        {
                            _loginStatus = LoginStatus.Failed;
                            _LoginErrorCode = errorMsg;
                            _loginUcUser = null;
                            Debug.LogError("Login error : " + errorMsg);
                            return;
                        }
                        _loginStatus = LoginStatus.Success;
                        _loginUcUser = ucUser;
                    });
            }
        }

        /// <summary>
        /// 游客账户
        /// </summary>
        /// <param name="account"></param>
        /// <param name="pwd"></param>
        /// <param name="orgName"></param>
        public void InitGuestAccount(string account, string pwd, string orgName)
        {
            // Must be called before OnGuestLoginClick; empty values make that click show the same
            // tips as an empty form.
            _guestAccount = account;
            _guestPwd = pwd;
            _guestOrgName = orgName;
        }


        /// <summary>
        ///  以游客登录的方式登录
        /// </summary>
        public void OnGuestLoginClick()
        {
            // Uses the same guard and checks as OnLoginClick but with the guest credentials, and
            // sets the current org to the guest org. The error tips and focus go to the visible
            // fields even though those fields are not used.
            if (_isLogining)
            {
                return;
            }
            _tLoginErrorGroup.gameObject.SetActive(false);

            _isLogining = true;

            _account = _guestAccount;
            if (string.IsNullOrEmpty(_guestAccount))
            {
                _isLogining = false;
                _tLoginErrorGroup.gameObject.SetActive(true);
                //激活输入框
                _inputLoginUserName.ActivateInputField();
                return;
            }
            if (string.IsNullOrEmpty(_guestPwd))
            {
                _isLogining = false;
                _tPasswordErrorGroup.gameObject.SetActive(true);
                //激活输入框
                _inputLoginPassword.ActivateInputField();
                return;
            }

            _curOrgName = _guestOrgName;

            UcManager.Instance.Login(_guestAccount, _guestPwd, _guestOrgName, true,
                delegate (UcUser ucUser, string errorMsg)
                {
                    _isLogining = false;
                    if (!string.IsNullOrEmpty(errorMsg))
                    {
                        _loginStatus = LoginStatus.Failed;
                        _LoginErrorCode = errorMsg;
                        _loginUcUser = null;
                        Debug.LogError("Login error : " + errorMsg);
                        return;
                    }
                    _loginStatus = LoginStatus.Success;
                    _loginUcUser = ucUser;
                });
        }


        /// <summary>
        /// 返回登陆界面监听
        /// </summary>
        private void ReturnLoginPage()
        {
            // Shows the login form and hides the register page. It runs after a registration
            // succeeds and on every area refresh.
            _tNormalLoginPanel.gameObject.SetActive(true);
            _tRegister.gameObject.SetActive(false);
        }

        /// <summary>
        /// 打开注册界面监听
        /// </summary>
        private void OpenRegister()
        {
            _tNormalLoginPanel.gameObject.SetActive(false);
            _tRegister.gameObject.SetActive(true);
        }

        /// <summary>
        /// 切换到手机号注册监听
        /// </summary>
        private void ChangeToMobileRegister()
        {
            // Swaps the active and inactive labels on both toggles; a label missing from the
            // prefab is skipped.
            Transform label = _toggleMobileRegister.transform.Find("Label");
            if (label != null)
            {
                label.gameObject.SetActive(true);
            }
            Transform inActiveLabel = _toggleMobileRegister.transform.Find("Label-inActive");
            if (inActiveLabel != null)
            {
                inActiveLabel.gameObject.SetActive(false);
            }

            Transform emailLabel = _toggleEmailRegister.transform.Find("Label");
            if (emailLabel != null)
            {
                emailLabel.gameObject.SetActive(false);
            }
            Transform emailInActiveLabel = _toggleEmailRegister.transform.Find("Label-inActive");
            if (emailInActiveLabel != null)
            {
                emailInActiveLabel.gameObject.SetActive(true);
            }

            _tMobileRegister.gameObject.SetActive(true);
            _tEmailRegister.gameObject.SetActive(false);
        }
        /// <summary>
        /// 切换到邮箱注册监听
        /// </summary>
        private void ChangeToEmailRegister()
        {
            Transform label = _toggleMobileRegister.transform.Find("Label");
            if (label != null)
            {
                label.gameObject.SetActive(false);
            }
            Transform inActiveLabel = _toggleMobileRegister.transform.Find("Label-inActive");
            if (inActiveLabel != null)
            {
                inActiveLabel.gameObject.SetActive(true);
            }


            Transform emailLabel = _toggleEmailRegister.transform.Find("Label");
            if (emailLabel != null)
            {
                emailLabel.gameObject.SetActive(true);
            }
            Transform emailInActiveLabel = _toggleEmailRegister.transform.Find("Label-inActive");
            if (emailInActiveLabel != null)
            {
                emailInActiveLabel.gameObject.SetActive(false);
            }

            _tMobileRegister.gameObject.SetActive(false);
            _tEmailRegister.gameObject.SetActive(true);
        }

        /// <summary>
        /// 发送手机号码请求验证码
        /// </summary>
        private void SendMobileSmses()
        {
            // Sends only when the number is digits only, the current method allows registration,
            // and a country code is chosen; each failed check returns silently. The callback sets
            // fields for Update: either an error code for a toast or the countdown flag.
            string mobile = _inputMobile.text;
            if (string.IsNullOrEmpty(mobile))
            {
                return;
            }
            if (!IsValidMobile(mobile))
            {
                return;
            }

            if (AccountType.EnableRegisterAccounts == null || AccountType.EnableRegisterAccounts.Count == 0 || !AccountType.EnableRegisterAccounts.Contains(_curAccountTypeName))
            {
                return;
            }
            string countryCode = _dpCountryCode.captionText.text;
            if (string.IsNullOrEmpty(countryCode))
            {
                return;
            }

            UcManager.Instance.MobileSmses(mobile, _curOrgName, countryCode,
                delegate (UcMacToken token, string errorCode)
                {
                    if (!string.IsNullOrEmpty(errorCode))
                    {
                        Debug.LogError("MobileSmses :" + errorCode);
                        _MobileErrorCode = errorCode;
                        return;
                    }
                    _isNeedRefreshVerifyCode = true;
                });
        }
        /// <summary>
        /// 验证码重新获取倒计时
        /// </summary>
        /// <returns></returns>
        private IEnumerator WaitVerifyCodeEnabel()
        {
            // Decrements before showing, so starting from 61 it displays 60, 59, … 0, one per
            // second. The button is re-enabled after the last wait, 61 seconds in all.
            while (_verifyTime > 0)
            {
                _verifyTime--;
                _verifyTimeText.text = _verifyTime.ToString();
                yield return new WaitForSeconds(1);
            }
            _btnMobileVerify.interactable = true;
            _verifyWordText.gameObject.SetActive(true);
            _verifyTimeText.gameObject.SetActive(false);
        }
        /// <summary>
        /// 显示错误弹窗
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        private IEnumerator ShowToastError(string code)
        {
            // Shows the localised text for the code and waits while _toastTime counts down by one
            // each second; at 4 that is about four seconds.
            _textToastErrorTips.text = LocalizationManager.Get("LoginModule", code);
            _tToastPanel.gameObject.SetActive(true);
            if (_textToastErrorTips.transform.parent != null)
            {
                LayoutRebuilder.ForceRebuildLayoutImmediate(_textToastErrorTips.transform.parent.GetComponent<RectTransform>());
            }
            while (_toastTime > 0)
            {
                _toastTime--;
                yield return new WaitForSeconds(1);
            }
            _textToastErrorTips.text = "";
            _tToastPanel.gameObject.SetActive(false);
        }
        /// <summary>
        /// 发送注册请求监听
        /// </summary>
        private void SendRegister()
        {
            // The mobile toggle picks the path, and each path validates first. Success sets
            // RegisterSuccess and keeps the password for Update's automatic login; an error goes
            // to the mobile or email error field.
            if (_toggleMobileRegister.isOn)
            {
                if (IsMobileDataValid())
                {
                    string countryCode = _dpCountryCode.captionText.text;
                    string verifyPwd = _inputMobileVerify.text;
                    _account = _inputMobile.text;
                    UcManager.Instance.RegisterByMobile(_account, _inputMPwd.text, verifyPwd,
                        _curOrgName, countryCode,
                        delegate (UcMacToken ucUser, string errorCode)
                        {
                            if (!string.IsNullOrEmpty(errorCode))
                            {
                                _MobileErrorCode = errorCode;
                                return;
                            }
                            _loginStatus = LoginStatus.RegisterSuccess;
                            _pwd = _inputMPwd.text;
                        });
                }
            }
            else
            {
                if (IsEmailDataValid())
                {
                    string validateCode = "";
                    // A verification code is sent only when the image group is visible; otherwise
                    // an empty code is sent.
                    if (_tEmailVerify.gameObject.activeInHierarchy)
                    {
                        validateCode = _inputEmailVerify.text;
                    }
                    _account = _inputEmail.text;
                    UcManager.Instance.RegisterByEmail(_account, _inputEPwd.text,
                        _curOrgName, _mac, validateCode,
                        delegate (UcMacToken token, string errorMsg)
                        {
                            if (!string.IsNullOrEmpty(errorMsg))
                            {

                                _EmailErrorCode = errorMsg;
                                return;
                            }
                            _loginStatus = LoginStatus.RegisterSuccess;
                            _pwd = _inputEPwd.text;
                        });
                }
            }
        }

        /// <summary>
        /// 刷新验证码
        /// </summary>
        private void RefreshEmailVerifyCode()
        {
            // Requests a verification image and shows it; once the group is visible, SendRegister
            // includes the typed code.
            UcManager.Instance.RequestVerifyCode(delegate (Texture2D img)
            {
                _tEmailVerify.gameObject.SetActive(true);
                _imgEmailVerify.texture = img;
            });
        }


        #region 判断注册信息格式问题

        /// <summary>
        /// 验证输入框是否都填写
        /// </summary>
        /// <returns></returns>
        private bool IsMobileDataValid()
        {
            // Checks in order and stops at the first failure, showing its tip: number present and
            // digits only; the method allows registration (no tip); country code present (shows
            // the verification tip); code present; password of 6 to 12 characters; repeat equal;
            // and birthday complete when the area requires it. Passing hides all tips.
            string mobile = _inputMobile.text;

            if (string.IsNullOrEmpty(mobile))
            {
                _tMobileTelErrorTipsGroup.gameObject.SetActive(true);
                return false;
            }
            if (!IsValidMobile(mobile))
            {
                _tMobileTelErrorTipsGroup.gameObject.SetActive(true);
                return false;
            }
            if (AccountType.EnableRegisterAccounts == null || AccountType.EnableRegisterAccounts.Count == 0 || !AccountType.EnableRegisterAccounts.Contains(_curAccountTypeName))
            {
                return false;
            }
            if (string.IsNullOrEmpty(_dpCountryCode.captionText.text))
            {
                _tMobileVerificationErrorTipsGroup.gameObject.SetActive(true);
                return false;
            }

            if (string.IsNullOrEmpty(_inputMobileVerify.text))
            {
                _tMobileVerificationErrorTipsGroup.gameObject.SetActive(true);
                return false;
            }
            string pwd = _inputMPwd.text;
            if (string.IsNullOrEmpty(pwd) || pwd.Length < 6 || pwd.Length > 12)
            {
                _tMobilePwdErrorTipsGroup.gameObject.SetActive(true);
                return false;
            }
            string repwd = _inputMRePwd.text;
            if (pwd != repwd)
            {
                _tMobileRePwdErrorTipsGroup.gameObject.SetActive(true);
                return false;
            }
            if (LoginSetting.GetInstance().CurrentArea.OpenBirthdayRegister)
            {
                // A zero year, month or day counts as not picked. _dateDropdown exists here
                // because RefreshPageByArea builds it whenever the area opens birthday
                // registration.
                if (_dateDropdown.GetYear() == 0 || _dateDropdown.GetMonth() == 0 || _dateDropdown.GetDay() == 0)
                {
                    _tBirthdayErrorGroup.gameObject.SetActive(true);
                    return false;
                }
            }

            HideErrorTip();
            return true;
        }

        /// <summary>
        /// 验证邮箱输入框是否都已填写
        /// </summary>
        /// <returns></returns>
        private bool IsEmailDataValid()
        {
            // Same order as the mobile check, minus the country and verification code; the image
            // code is not checked here.
            string email = _inputEmail.text;
            if (string.IsNullOrEmpty(email))
            {
                _tEmailMailErrorTipsGroup.gameObject.SetActive(true);
                return false;
            }
            if (!IsValidEmail(email))
            {
                _tEmailMailErrorTipsGroup.gameObject.SetActive(true);
                return false;
            }
            if (AccountType.EnableRegisterAccounts == null || AccountType.EnableRegisterAccounts.Count == 0 || !AccountType.EnableRegisterAccounts.Contains(_curAccountTypeName))
            {
                return false;
            }

            string pwd = _inputEPwd.text;
            if (string.IsNullOrEmpty(pwd) || pwd.Length < 6 || pwd.Length > 12)
            {
                _tEmailPwdErrorTipsGroup.gameObject.SetActive(true);
                return false;
            }
            string repwd = _inputERePwd.text;
            if (pwd != repwd)
            {
                _tEmailRePwdErrorTipsGroup.gameObject.SetActive(true);
                return false;
            }
            if (LoginSetting.GetInstance().CurrentArea.OpenBirthdayRegister)
            {
                if (_dateDropdown.GetYear() == 0 || _dateDropdown.GetMonth() == 0 || _dateDropdown.GetDay() == 0)
                {
                    _tBirthdayErrorGroup.gameObject.SetActive(true);
                    return false;
                }
            }
            HideErrorTip();
            return true;
        }

        /// <summary>
        /// 隐藏界面上所有错误提示
        /// </summary>
        private void HideErrorTip()
        {
            // Also clears and hides the toast, so a passing validation removes a toast that is
            // still on screen.
            _tLoginErrorGroup.gameObject.SetActive(false);
            _tPasswordErrorGroup.gameObject.SetActive(false);
            _tBirthdayErrorGroup.gameObject.SetActive(false);

            _tMobileTelErrorTipsGroup.gameObject.SetActive(false);
            _tMobileVerificationErrorTipsGroup.gameObject.SetActive(false);
            _tMobilePwdErrorTipsGroup.gameObject.SetActive(false);
            _tMobileRePwdErrorTipsGroup.gameObject.SetActive(false);

            _tEmailMailErrorTipsGroup.gameObject.SetActive(false);
            _tEmailPwdErrorTipsGroup.gameObject.SetActive(false);
            _tEmailRePwdErrorTipsGroup.gameObject.SetActive(false);
            _tEmailVerificationErrorTipsGroup.gameObject.SetActive(false);

            _textToastErrorTips.text = "";
            _tToastPanel.gameObject.SetActive(false);
        }
        /// <summary>
        /// 重置界面上所有注册相关的元素
        /// </summary>
        private void ResetRegisterPage()
        {
            // Hides every tip and empties every mobile and email register field.
            HideErrorTip();
            _inputMobile.text = "";
            _inputMobileVerify.text = "";
            _inputMPwd.text = "";
            _inputMRePwd.text = "";

            _inputEmail.text = "";
            _inputEPwd.text = "";
            _inputERePwd.text = "";
            _inputEmailVerify.text = "";
        }
        /// <summary>
        /// 判断登录输入框变化
        /// </summary>
        /// <param name="account"></param>
        private void OnLoginUserNameChange(string account)
        {
            // Looks for a remembered entry whose account equals the typed text exactly and whose
            // method, device key and area type match. Every match overwrites the token fields, so
            // the last one wins. With no match or no token, token state is cleared and the
            // password must be typed.
            _tLoginErrorGroup.gameObject.SetActive(false);

            var ishave = false;

            UserRemeber userremeber = RememberSetting.GetInstance().GetUserRemeber();

            if (userremeber == null || userremeber.Items == null || userremeber.Items.Count == 0)
            {
                return;
            }

            string areaType = LoginSetting.GetInstance().CurrentArea == null ? "" : LoginSetting.GetInstance().CurrentArea.AreaType;

            foreach (UserRemeber.Item item in userremeber.Items)
            {
                if (item.IsRemember && item.Account == account && item.AccountType == _curAccountTypeName && item.Mac == _mac && item.AreaType == areaType && !string.IsNullOrEmpty(item.Tokens))
                {
                    _inputLoginPassword.text = item.Tokens;
                    _accessTokens = item.Tokens;
                    _macKey = item.MacKey;
                    _timeSpan = item.TimeSpan;
                    _isLoginByRemember = true;
                    ishave = true;
                    _toggleRememberPwd.isOn = true;
                }
            }

            if (!ishave || string.IsNullOrEmpty(_accessTokens))
            {
                _inputLoginPassword.text = string.Empty;
                _accessTokens = string.Empty;
                _macKey = string.Empty;
                _timeSpan = string.Empty;
                _isLoginByRemember = false;
            }
        }

        /// <summary>
        /// 输入密码的更变隐藏错误提示
        /// </summary>
        /// <param name="pwd"></param>
        private void OnLoginPasswordChange(string pwd)
        {
            // Ending an edit of the password, even without a change, switches the next login to
            // the typed-password path.
            _isLoginByRemember = false;
            _tPasswordErrorGroup.gameObject.SetActive(false);
        }
        /// <summary>
        /// 构建账户密码信息
        /// </summary>
        private void SetRemember()
        {
            // Resets the current method, then takes the method of the first remembered entry for
            // this device and area type that the area offers. BuildMethods then selects that
            // method instead of the first one.
            LoginArea loginArea = LoginSetting.GetInstance().CurrentArea;
            if (loginArea == null)
            {
                return;
            }
            UserRemeber userremeber = RememberSetting.GetInstance().GetUserRemeber();
            string areaType = LoginSetting.GetInstance().CurrentArea.AreaType;
            //隐藏非本机账户信息
            _curAccountTypeName = "";
            if (userremeber != null && userremeber.Items != null && userremeber.Items.Count > 0)
            {
                for (int i = 0; i < userremeber.Items.Count; i++)
                {
                    UserRemeber.Item rememberItem = userremeber.Items[i];
                    if (rememberItem.IsRemember && rememberItem.Mac == _mac && rememberItem.AreaType == areaType && loginArea.Methods.Any(o => o.Name == rememberItem.AccountType))
                    {
                        _curAccountTypeName = rememberItem.AccountType;
                        _isLoginByRemember = true;
                        _toggleRememberPwd.isOn = true;
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// 清除账户密码信息
        /// </summary>
        private void ClearRemember()
        {
            // Removes the remembered entry for the typed name and current method and clears token
            // state; Update calls it after every login error.
            string userName = _inputLoginUserName.text;
            RememberSetting.GetInstance().RemoveItem(userName, _curAccountTypeName);
            _inputLoginPassword.text = string.Empty;
            _accessTokens = string.Empty;
            _macKey = string.Empty;
            _timeSpan = string.Empty;
            _isLoginByRemember = false;
        }


        /// <summary>
        /// 登录完成
        /// </summary>
        private void LoginComplete()
        {
            // Token credentials are saved only for non-guest logins whose method is none of the
            // seven web-based names listed, together with the state of the remember toggle.
            // CurrentArea must be set. After a registration a default avatar is uploaded first,
            // and the data is reported whether or not the upload succeeds.
            ClearWebView();
            UcMacToken ucMacToken = UcManager.Instance.GetMacToken();
            if (_account != _guestAccount && _curAccountTypeName != "Edmodo" && _curAccountTypeName != "QQ"
                && _curAccountTypeName != "Weixin" && _curAccountTypeName != "Weibo" && _curAccountTypeName != "Facebook" && _curAccountTypeName != "Google"
                && _curAccountTypeName != "Twitter")
            {
                RememberSetting.GetInstance().SaveItem(_account, ucMacToken.MacKey, ucMacToken.AccessToken,
                    _toggleRememberPwd.isOn, _curAccountTypeName, ucMacToken.ServerTime);
            }

            LoginArea loginArea = LoginSetting.GetInstance().CurrentArea;
            LoginData loginData = new LoginData();
            loginData.IsFromRegister = _isFromRegister;
            loginData.LanguageType = LocalizationConfig.LanguageCode;
            loginData.AccountType = _curAccountTypeName;
            loginData.AreaType = loginArea.AreaType;
            loginData.AreaName = loginArea.Name;
            // Guest logins report the org as Guest; all others report the current method's org.
            loginData.OrgName = _account != _guestAccount ? _curOrgName : "Guest";
            loginData.AgeLimit = loginArea.AgeLimit;
            loginData.UserInfo = new UcUserInfo(UcManager.Instance.GetMacToken(), _loginUcUser, _birthday);

            if (_isFromRegister)
            {
                string defaultPath = Application.streamingAssetsPath + "/LoginModule/DefaultLogo.png";
                StartCoroutine(LoadTexture(defaultPath, delegate (Texture2D texture2D, string e)
                {
                    if (string.IsNullOrEmpty(e))
                    {
                        byte[] bytes = texture2D.EncodeToPNG();
                        AvatarUpload.Instance().Upload(loginData.UserInfo.UserId, bytes, delegate (string error, string avatarPath)
                        {
                            if (!string.IsNullOrEmpty(error))
                            {
                                Debug.LogError("AvatarUpload.Instance().Upload error :" + error);
                            }
                            ReturnLoginDataToClient(loginData);
                        });
                    }
                    else
                    {
                        Debug.LogError(defaultPath + " is not exist");
                        ReturnLoginDataToClient(loginData);
                    }
                }));
            }
            else
            {
                ReturnLoginDataToClient(loginData);
            }
        }

        /// <summary> 加载指定路径图片 </summary>
        /// <param name="path"></param>
        /// <param name="callback"></param>
        private IEnumerator LoadTexture(string path, Action<Texture2D, string> callback)
        {
            if (Application.platform != RuntimePlatform.Android)
            {
                path = "file://" + path;
            }
            var www = new WWW(path);
            yield return www;
            if (string.IsNullOrEmpty(www.error))
            {
                Texture2D texture2D = new Texture2D(www.texture.width, www.texture.height);
                texture2D.LoadImage(www.bytes);
                callback(texture2D, "");
            }
            else
            {
                callback(null, www.error);
            }
        }

        /// <summary>
        /// 登录完成返回登录信息给客户端
        /// </summary>
        /// <param name="loginData"></param>
        private void ReturnLoginDataToClient(LoginData loginData)
        {
            // Clears the web view once more before invoking the callback; with no callback set,
            // the result is dropped.
            ClearWebView();
            if (_loginFinishAction != null)
            {
                _loginFinishAction(loginData);
            }
        }

        /// <summary>
        /// 关闭第三方页面监听
        /// </summary>
        private void OnCloseThirdPage()
        {
            // Handles the web panel's back button. It destroys or hides the view, restores the
            // form, and raises _stopThirdLogin so late CEF responses only clear cookies. If the
            // first toggle in the main row was off, turning it on runs OnLoginMethodChange, which
            // resets the flag and lays out that method.
            HideWeb(true);
            HideLoading();
            _tAllLogos.gameObject.SetActive(true);
            _tUserLoginPanel.gameObject.SetActive(true);
            _tThirdLoginPanel.gameObject.SetActive(false);
            _stopThirdLogin = true;

            Toggle[] toggles = _tLoginMethodGroup.GetComponentsInChildren<Toggle>();
            if (toggles.Length > 0)
            {
                toggles[0].isOn = true;
            }
        }

        /// <summary>
        /// 初始化第三方面板显示大小
        /// </summary>
        /// <param name="perfectWidth"></param>
        /// <param name="perfectHeight"></param>
        private void InitThirdPanel(int perfectWidth, int perfectHeight)
        {
            // Hides the logo and form, shows the panel, records the canvas size for Update, and
            // sizes the web rect, with fixed margins for the background and panel. Example: a
            // 600×720 web rect gives a 700×910 background and a 700×760 panel. Typed and
            // remembered credentials are cleared so nothing from the form carries over.
            _tAllLogos.gameObject.SetActive(false);
            _tUserLoginPanel.gameObject.SetActive(false);
            _tThirdLoginPanel.gameObject.SetActive(true);
            _isFirstOpenThird = true;
            _preCanvasWidth = (int)_canvasRect.sizeDelta.x;
            _preCanvasHeight = (int)_canvasRect.sizeDelta.y;

            float width = perfectWidth * _canvasRect.sizeDelta.x / Screen.width;
            float height = perfectHeight * _canvasRect.sizeDelta.y / Screen.height;
            if (Application.platform == RuntimePlatform.Android)
            {
                _tUniWebRect.sizeDelta = new Vector2(width, height);
            }
            else
            {
                _tWebRect.sizeDelta = new Vector2(width, height);
            }
            _tBackGround.sizeDelta = new Vector2(width + 100, height + 190);
            _tThirdLoginPanel.sizeDelta = new Vector2(width + 100, height + 40);
            HideWeb(false);
            ShowLoading();
            _inputLoginUserName.text = string.Empty;
            _inputLoginPassword.text = string.Empty;
            _accessTokens = string.Empty;
            _macKey = string.Empty;
            _timeSpan = string.Empty;
            _isLoginByRemember = false;
            _toggleRememberPwd.isOn = false;
        }

        /// <summary>
        /// 输入框错误判定
        /// </summary>
        /// <param name="text"></param>
        private void ValidMobile(string text)
        {
            // An empty field fails as well, because the digit pattern needs at least one digit.
            _tMobileTelErrorTipsGroup.gameObject.SetActive(!IsValidMobile(text));
        }

        private void ValidMobileVerifyCode(string text)
        {
            _tMobileVerificationErrorTipsGroup.gameObject.SetActive(string.IsNullOrEmpty(text));
        }

        private void ValidMobilePwd(string text)
        {
            // 6 to 12 characters inclusive: 5 and 13 fail, 6 and 12 pass, the same rule
            // IsMobileDataValid applies.
            bool isValid = !string.IsNullOrEmpty(text) && text.Length >= 6 && text.Length <= 12;
            _tMobilePwdErrorTipsGroup.gameObject.SetActive(!isValid);
        }

        private void ValidMobileRePwd(string text)
        {
            string pwd = _inputMPwd.text;
            // Compared against the current first password, so editing the first field later does
            // not refresh this tip.
            _tMobileRePwdErrorTipsGroup.gameObject.SetActive(text != pwd);
        }
        private void ValidEmail(string text)
        {
            _tEmailMailErrorTipsGroup.gameObject.SetActive(!IsValidEmail(text));
        }
        private void ValidEmailVerifyCode(string text)
        {
            _tEmailVerificationErrorTipsGroup.gameObject.SetActive(string.IsNullOrEmpty(text));
        }
        private void ValidEmailPwd(string text)
        {
            bool isValid = !string.IsNullOrEmpty(text) && text.Length >= 6 && text.Length <= 12;
            _tEmailPwdErrorTipsGroup.gameObject.SetActive(!isValid);
        }

        private void ValidEmailRePwd(string text)
        {
            string pwd = _inputEPwd.text;
            _tEmailRePwdErrorTipsGroup.gameObject.SetActive(text != pwd);
        }

        /// <summary>
        /// 获取组件
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key"></param>
        /// <param name="t"></param>
        /// <returns></returns>
        private T GetComponentItem<T>(string key, Transform t = null) where T : Component
        {
            // Tries Find on the direct path first, then recurses into each child in order, so the
            // first match in depth-first order wins. A name match without the component returns
            // null without searching further, and no match at all returns null.
            if (t == null)
            {
                t = transform;
            }
            Transform transformTemp = t.Find(key);
            if (transformTemp != null)
            {
                return transformTemp.GetComponent<T>();
            }

            for (int i = 0; i < t.childCount; i++)
            {
                T comp = GetComponentItem<T>(key, t.GetChild(i));
                if (comp != null)
                {
                    return comp;
                }
            }

            return null;
        }


        /// <summary>
        /// 根据typeName获取组织
        /// </summary>
        /// <param name="typeName"></param>
        /// <returns></returns>
        private LoginMethod GetLoginMethod(string typeName)
        {
            // Returns the first method of the current area with that name, or null when there is
            // no area, no method list, or no match.
            LoginArea loginArea = LoginSetting.GetInstance().CurrentArea;
            if (loginArea != null && loginArea.Methods != null)
            {
                return loginArea.Methods.Find(o => o.Name == typeName);
            }
            return null;
        }

        private void OnForgetPassWord()
        {
            // Opens the recovery URL from settings for the current method in the system browser.
            Application.OpenURL(LoginSetting.GetInstance().RetrievePasswordUrl(_curAccountTypeName));
        }

        private void OpenLaw()
        {
            LoginArea loginArea = LoginSetting.GetInstance().CurrentArea;
            if (loginArea != null) Application.OpenURL(loginArea.LawUrl);
        }

        private void OpenPrivacy()
        {
            LoginArea loginArea = LoginSetting.GetInstance().CurrentArea;
            if (loginArea != null) Application.OpenURL(loginArea.PrivacyUrl);
        }

        private void ClearWebView()
        {
            #region 清除cookie
            // On desktop it clears cookies, drops the URL-response listeners and closes the page.
            // On Android it clears cookies and cache but keeps the view. Plugin exceptions are
            // swallowed either way.
            if (Application.platform != RuntimePlatform.Android)
            {
                if (_webView != null)
                {
                    try
                    {
                        _webView.ClearCookies();
                        _webView.OnUrlResponse.RemoveAllListeners();
                        _webView.Close();
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            else
            {
                if (_uniWebView != null)
                {
                    try
                    {
                        UniWebView.ClearCookies();
                        _uniWebView.CleanCache();
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// 根据类型名获取组织名
        /// </summary>
        /// <param name="typeName"></param>
        /// <returns></returns>
        private string GetOrgName(string typeName)
        {
            // Example: the suffix @org gives org; no method or an empty suffix gives an empty
            // string.
            LoginMethod method = GetLoginMethod(typeName);
            string orgName = string.Empty;
            if (method != null && !string.IsNullOrEmpty(method.AccountSuffix))
            {
                orgName = method.AccountSuffix;
                if (orgName.Contains("@"))
                {
                    orgName = orgName.Replace("@", "");
                }
            }
            return orgName;
        }

        /// <summary>
        /// 获取物理地址
        /// </summary>
        /// <returns></returns>
        private string GetMacByNetworkInterface()
        {
            // Returns the first Ethernet adapter that is up, in the order the system lists them,
            // as hex digits without separators. A machine with no such adapter gets an empty
            // string.
            List<string> listMac = new List<string>();
            NetworkInterface[] infs = NetworkInterface.GetAllNetworkInterfaces();
            string localMacAddress = string.Empty;
            foreach (NetworkInterface info in infs)
            {
                listMac.Add(info.GetPhysicalAddress().ToString());

                if (info.NetworkInterfaceType == NetworkInterfaceType.Ethernet &&
                    info.OperationalStatus == OperationalStatus.Up)
                {
                    localMacAddress = info.GetPhysicalAddress().ToString();
                    break;
                }
            }
            return localMacAddress;
        }

        public string GetDeviceID()
        {
            try
            {
                // Unity's device identifier, used as the device key on Android.
                return SystemInfo.deviceUniqueIdentifier;
            }
            catch (Exception)
            {
                return SystemInfo.deviceUniqueIdentifier;
            }
        }

        /// <summary>
        /// 播放器微信登录的响应
        /// </summary>
        /// <param name="resp"></param>
        public void WxAppResponse(string resp)
        {
            // Takes a JSON string. If it holds a non-empty code, the form is hidden, the spinner
            // is shown, and WeixinMgr logs in with the WeChat org; bad JSON ends silently. As with
            // the other logins, the result is left for Update.
            if (!string.IsNullOrEmpty(resp) && resp.Contains("code"))
            {
                string code = "";
                try
                {
                    var data = JsonMapper.ToObject(resp);
                    if (data.ContainsKey("code"))
                    {
                        code = data["code"].AsString;
                    }
                }
                catch (Exception)
                {
                    return;
                }
                if (!string.IsNullOrEmpty(code))
                {
                    _tAllLogos.gameObject.SetActive(false);
                    _tUserLoginPanel.gameObject.SetActive(false);
                    ShowLoading();
                    _curAccountTypeName = "Weixin";
                    _curOrgName = GetOrgName(_curAccountTypeName);
                    WeixinMgr.Instance.Login(code, _curOrgName,
                        delegate (InnerLoginResult result)
                        {
                            if (result.Status == LoginStatus.Success && string.IsNullOrEmpty(result.ErrorMsg))
                            {
                                _isLogining = false;
                                _loginStatus = LoginStatus.Success;
                                _loginUcUser = result.UserInfo;
                                _curAccountTypeName = "Weixin";
                                _curOrgName = GetOrgName(_curAccountTypeName);
                            }
                            else
                            {
                                if (!string.IsNullOrEmpty(result.ErrorMsg))
                                {
                                    _LoginErrorCode = result.ErrorMsg;
                                    _loginUcUser = null;
                                    Debug.LogError("Login error : " + result.ErrorMsg);
                                }
                            }
                        }
                    );
                }
            }
        }

        /// <summary> 验证输入框是否为邮箱格式 </summary>
        private bool IsValidEmail(string input)
        {
            string strPattern = "^\\S+@\\S+\\.\\S+$";
            return Regex.IsMatch(input, strPattern);
        }

        /// <summary> 验证输入框为手机号格式 </summary>
        private bool IsValidMobile(string input)
        {
            // Digits only, at least one: 13800 passes, +86 and an empty string fail.
            string strPattern = "^\\d+$";
            Regex reg = new Regex(strPattern);
            return reg.IsMatch(input);
        }

        /// <summary> 获取指定参数值 </summary>
        private string GetValueByKey(JToken jToken, string key)
        {
            // Converts the token to an object and returns the named value as text.
            var jobj = jToken.ToObject<JObject>();
            if (jobj != null)
            {
                return jobj.GetValue(key).ToString();
            }
            return "";
        }

        #region 工具方法
        /// <summary>
        /// 获取QueryString
        /// </summary>
        /// <param name="queryString"></param>
        /// <returns></returns>
        private NameValueCollection GetQueryString(string queryString)
        {
            // Removes every '?', then splits the rest on '&'. The first '=' in each pair separates
            // the key from the value, and both are URL-decoded as UTF-8. Keys are
            // case-insensitive, a repeated key keeps the last value, and a pair without '=' stores
            // an empty value. Example: ?a=1&B=2 gives a→1 and b→2.
            Encoding encoder = Encoding.UTF8;
            bool urlDecodeFlag = true;
            queryString = queryString.Replace("?", "");

            NameValueCollection queryStrings = new NameValueCollection(StringComparer.OrdinalIgnoreCase);
            if (!string.IsNullOrEmpty(queryString))
            {
                int count = queryString.Length;
                for (int i = 0; i < count; i++)
                {
                    int startIndex = i;
                    int index = -1;
                    while (i < count)
                    {
                        char item = queryString[i];
                        if (item == '=')
                        {
                            if (index < 0)
                            {
                                index = i;
                            }
                        }
                        else if (item == '&')
                        {
                            break;
                        }
                        i++;
                    }
                    string key = null;
                    string value = null;
                    if (index >= 0)
                    {
                        key = queryString.Substring(startIndex, index - startIndex);
                        value = queryString.Substring(index + 1, (i - index) - 1);
                    }
                    else
                    {
                        key = queryString.Substring(startIndex, i - startIndex);
                    }
                    if (!string.IsNullOrEmpty(key))
                    {
                        if (urlDecodeFlag)
                        {
                            queryStrings[MyUrlDeCode(key, encoder)] = MyUrlDeCode(value, encoder);
                        }
                        else
                        {
                            queryStrings[key] = value;
                        }

                        // A trailing '&' blanks the last pair's value: for x=1& the loop stops on
                        // the '&' at the last index, so x ends up empty.
                        if ((i == (count - 1)) && (queryString[i] == '&'))
                        {
                            queryStrings[key] = string.Empty;
                        }
                    }
                }
            }
            return queryStrings;
        }

        /// <summary>
        /// 更改微信提示文字
        /// </summary>
        private void ChangeWeixinTip()
        {
            // Passes the localised no-app tip to the Java class; any exception is swallowed, so
            // the language change still completes.
            try
            {
                AndroidJavaClass plugin = new AndroidJavaClass("com.nd.ebook.wxapi.WxModule");
                string text = LocalizationManager.Get("LoginModule", "Login_NoWeixinApp");
                plugin.CallStatic("SetWinxinTip", text);
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Url解码
        /// </summary>
        /// <param name="str"></param>
        /// <param name="encoding"></param>
        /// <returns></returns>
        private static string MyUrlDeCode(string str, Encoding encoding)
        {
            // Empty or null input gives an empty string. With no encoding it guesses: if decoding
            // and re-encoding the upper-cased text as UTF-8 gives it back, UTF-8 is used,
            // otherwise gb2312. GetQueryString always passes UTF-8, so the guess is not used
            // there.
            if (string.IsNullOrEmpty(str))
            {
                return "";
            }
            if (encoding == null)
            {
                Encoding utF = Encoding.UTF8;
                string s = HttpUtility.UrlEncode(HttpUtility.UrlDecode(str.ToUpper(), utF), utF).ToUpper();
                if (str == s)
                {
                    encoding = Encoding.UTF8;
                }
                else
                {
                    encoding = Encoding.GetEncoding("gb2312");
                }
            }
            return HttpUtility.UrlDecode(str, encoding);
        }

        /// <summary>
        /// 判断是否为URL
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        private bool IsValidUrl(string url)
        {
            // The pattern is not anchored, so it may match anywhere in the text. It needs http,
            // https or ftp with ://, then either a dotted host ending in 2 to 6 letters or four
            // dotted numbers.
            if (string.IsNullOrEmpty(url))
            {
                return false;
            }
            return Regex.IsMatch(url, @"((http|ftp|https)://)(([a-zA-Z0-9\._-]+\.[a-zA-Z]{2,6})|([0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}))(:[0-9]{1,4})*(/[a-zA-Z0-9\&%_\./-~-]*)?");
        }

        /// <summary>
        /// 是否Facebook忽略链接
        /// </summary>
        /// <param name="returnUrl"></param>
        /// <returns></returns>
        private bool IsFacebookIgnoreUrl(string returnUrl)
        {
            // Treated as ignored: any URL with stype=lo, the site root with or without its slash,
            // two account-confirmation pages, any home.php query, a login page with a next
            // parameter, and any access-denied error. GetFacebookCode restarts the dialog on
            // these.
            return returnUrl.Contains("stype=lo") || returnUrl == "https://www.facebook.com/"
                                                  || returnUrl == "https://www.facebook.com"
                                                  || returnUrl == "https://m.facebook.com/gettingstarted/?confirmed_account&_rdr"
                                                  || returnUrl == "https://m.facebook.com/home.php?confirmed_account"
                                                  || returnUrl.Contains("/home.php?")
                                                  || returnUrl.Contains("/login.php?next=")
                                                  || returnUrl.Contains("error=access_denied");
        }

        /// <summary>
        /// Static because TClearCache is static and reads it on its own thread; InitializeCef sets
        /// it first.
        /// </summary>
        private static string _webViewCachePath;
        #endregion

        #region 应用生命周期方法

        private static readonly AndroidJavaClass plugin = null;

        /// <summary>
        /// Canvas transform from Init; OpenUniWeb gives its Canvas to the Android view.
        /// </summary>
        private Transform _mainCanvas;

        /// <summary>
        /// Clears the web view before shutting the CEF plugin down.
        /// </summary>
        private void OnApplicationQuit()
        {
            ClearWebView();
            WebPluginMgr.UnInit();
        }


        #endregion
        #endregion
        #endregion

    }

}
