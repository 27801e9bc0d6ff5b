/*
 * Hosts the player inside a parent application and steers playback from messages that the parent
 * sends to its window. On PPT101 and VRSTORE, Initialize runs Start, which registers event
 * handlers, installs a hook on this thread's window procedure and picks a player coroutine from
 * the media type and format. Incoming WM_COPYDATA messages are read in the hook. Playback controls
 * act at once, while other commands wait in copyDataMsg and run one at a time from the per-frame
 * ExceuteCache. Commands run only while _canReadCache is open, and the gate is reopened by
 * ContinueCompileCache, CloseCurrentPlay or an Operation command.
 */
using System;
using System.Runtime.InteropServices;
using PlayerShellPlugin.Common;
using PlayerShellPlugin.Common.Log;
using PlayerShellPlugin.Scripts.Products._101PPT;
using PlayerShellPlugin.Scripts.Widget;
using PlayerShellPlugin.Scripts.Widget.GuidPanel;
using PlayerShellPlugin.Scripts.Widget.LoadingPanel;
using PlayerShellPlugin.Scripts.Widget.Tips;
using PlayerShellPlugin.Win32DllImport;
using PlayerShellCommon.Data;
using PlayerShellCommon.EventDispatcher;
using PlayerShellCommon.Utils;
using UnityEngine;
using Player3DPPlugin.Scripts;
using Tomato.Modularity;
using NDPluginsKit.UISystem;
using Player.UniRx;
using ResTransfer;

namespace PlayerShellPlugin
{
    [Module(ModuleName = "PlayerShellPlugin", OnDemand = true)]
    public class Launcher : IModule
    {
        /// <summary>
        /// Runs every kind of playback; Change and close commands stop its current node before
        /// anything else happens.
        /// </summary>
        private Player3DPPlugin.Scripts.PlayerWarpper _playerWarpper = null;
        /// <summary>
        /// While true, both hook callbacks pass every message down the chain without reading it.
        /// </summary>
        private bool _isQuite = false;
        /// <summary>
        /// Hook handle returned by SetWindowsHookEx for the WM_CALLWNDPROC hook; it must be passed
        /// to CallNextHookEx and UnhookWindowsHookEx.
        /// </summary>
        private int _idHook = 0;
        private bool _isHooking = false;
        private int _mouseHook = 0;
        private bool _isMouseHooking = false;
        private PPT101Helper _ppthelper = null;


        /// <summary>
        /// Pins the hook delegate so the garbage collector cannot reclaim it while native code
        /// still holds its function pointer.
        /// </summary>
        private GCHandle _gcHandle;
         private GCHandle _mouseHandle;
        private TipsControl _tipsControl = null;
        private GuidPanelControl _guidPanelControl = null;

        //loading
        private LoadingPanel _loading = null;

        /// <summary>
        /// Latest pending command that is not a playback control, kept as raw JSON; it is reset to
        /// an empty string once it has run or when playback is closed.
        /// </summary>
        private string copyDataMsg;

        //缓存
        private bool _canReadCache = false;
        /// <summary>
        /// Set when a new command differs from the pending one, so a repeat of the same text while
        /// it is still pending is dropped.
        /// </summary>
        private bool _isChange = false;

        public Launcher()
        {
            // Starts closed, so no cached command runs until a ContinueCompileCache event, a close
            // or an Operation opens the gate; a Close message that arrives while it is closed ends
            // the process.
            _canReadCache = false;
            // A failure here is only logged, and construction goes on with null panels; the
            // loading methods check for null, while the tips and guide panels are called without a
            // check.
            try
            {
                _tipsControl = new TipsControl();
                _guidPanelControl = new GuidPanelControl();
                InitLoadingPanel();
            }catch(Exception e)
            {
                PlayerLogger.LogError("Launcher::"+e.Message);
            }
            
            _playerWarpper = new PlayerWarpper();
            // Only these two platforms get the helper and the subscriptions, so on any other
            // platform _ppthelper stays null and every _ppthelper?. call does nothing.
            if (GlobalValues.CurrentConfigInfo.platform == PlatformType.PPT101 || GlobalValues.CurrentConfigInfo.platform == PlatformType.VRSTORE)
            {
                _ppthelper = new PPT101Helper();
                // Checks the command cache once per frame, so a command queued by the hook runs on
                // the main loop rather than inside the hook callback.
                Observable.EveryUpdate().Subscribe(ExceuteCache);
                Observable.EveryFixedUpdate().Subscribe(l =>
                {
                    if (Input.GetMouseButtonDown(0))
                    {
                        GlobalValues.SetActive();
                    }
                });
                // When the application quits, playback is stopped; the process is then killed, but
                // only outside the editor.
                Observable.OnceApplicationQuit().Subscribe(unit =>
                {
                    _playerWarpper?.StopPlayNode();
                    //屏蔽编辑器中的关闭
                    if (!Application.isEditor)
                    {
                        KillPlayer();
                    }
                });
            }
        }

        /// <summary>
        /// Diagnostic only: logs whether the foreground, active and focus windows equal the
        /// player's own handle, then logs the work-area rectangle.
        /// </summary>
        private void PrintCurrentInfo()
        {
            PlayerLogger.LogWarning("runInBackground:" + Application.runInBackground);
            PlayerLogger.LogWarning("isActive1:" + ((IntPtr)WindowDll.GetForegroundWindow() == GlobalValues.CurrentWindowHwnd) + "    " + WindowDll.GetForegroundWindow() + "    " + GlobalValues.CurrentWindowHwnd);
            PlayerLogger.LogWarning("isActive2:" + ((IntPtr)WindowDll.GetActiveWindow() == GlobalValues.CurrentWindowHwnd) + "    " + WindowDll.GetActiveWindow() + "    " + GlobalValues.CurrentWindowHwnd);
            PlayerLogger.LogWarning("isActive3:" + ((IntPtr)WindowDll.GetFocus() == GlobalValues.CurrentWindowHwnd) + "    " + WindowDll.GetFocus() + "    " + GlobalValues.CurrentWindowHwnd);
            var rect = WindowDll.GetWin32WorkRect();
            PlayerLogger.LogWarning("position:" + rect.x + ",    " + rect.y + ",    " + rect.Width + ",    " + rect.Height);
        }
        /// *********** IModule开始 ***********
        public void Initialize(object parameter)
        {

            PlayerLogger.LogWarning("*************PlayerShell Launcher**************");
            // Backslashes become forward slashes, so a path such as C:\cloud becomes C:/cloud
            // before the cache folder name is appended.
            var ndcloud = GlobalValues.CurrentMediaInfo.ndcloud.Replace("\\", "/");
            GarreLor.ResFactory.Instance.ResetCachePath(ndcloud + "/ResCacheEx/");
            // Shows the loading panel at 10% before playback starts; Start moves it to 20%.
            ActiveLoading();
            ShowLoading(0.1f, "");
            // Only VRSTORE and PPT101 start playback; PPT101 first switches the service hosts,
            // because Start begins resource loading that uses them.
            if (GlobalValues.CurrentConfigInfo.platform == PlatformType.VRSTORE)
            {
                Start();
            }
            else if (GlobalValues.CurrentConfigInfo.platform == PlatformType.PPT101)
            {
                ResetHost();
                Start();
            }
            // Sent on every platform; on those without a helper it is skipped.
            _ppthelper?.PlayerIsReady();
        }

        /// <summary>
        /// Values follow declaration order, from Edu = 0 through AwsCA = 4, and ResetHost relies on
        /// this order when it casts the area number.
        /// </summary>
        private enum HostEnv
        {
            Edu,
            Beta,
            Pre,
            Aws,
            AwsCA,
        }

        /// <summary>
        /// Reads the area number from the media's ext block; when ext is null, the hosts keep their
        /// current values.
        /// </summary>
        private void ResetHost()
        {
            if(GlobalValues.CurrentMediaInfo.ext == null)
            {
                return;
            }
            var areaIndex = GlobalValues.CurrentMediaInfo.ext.area;
            PlayerLogger.Log("areaIndex--->"+areaIndex + "    "+ (HostEnv)areaIndex);
            // For example, area 4 casts to AwsCA and sets the hosts in both the transfer component
            // and the resource factory, so both point to the same region; values outside 0 to 4
            // match no case and change nothing.
            switch((HostEnv)areaIndex)
            {
                case HostEnv.AwsCA:
                    PlayerLogger.Log("设置到AWSCA");
                    ResTransferCompontent.Instance.SetNDRHost("http://esp-lifecycle.awsca.example");
                    ResTransferCompontent.Instance.SetCSHost("http://cs-awsca.example");
                    ResTransferCompontent.Instance.SetUCHost("https://uc-awsca.example/v0.93");
                    GarreLor.ResFactory.Instance.SetCsHost("http://cs-awsca.example");
                    GarreLor.ResFactory.Instance.SetNDRHost("http://esp-lifecycle.awsca.example");
                    break;
                case HostEnv.Aws:
                    break;
            }
        }

        /// <summary>
        /// The handlers must be registered before playback begins, because the coroutines raise
        /// UpdateLoading, HideLoading and ShowTips events while they run.
        /// </summary>
        private void Start()
        {
            RegisterEvent();
            _playerWarpper.InitContinue();
            ShowLoading(0.2f, "");
            Playering();
        }
        /// <summary>
        /// The hook is installed even when there is no media yet, so an empty player can still
        /// receive its first Change command.
        /// </summary>
        private void Playering()
        {
            if (GlobalValues.CurrentConfigInfo.platform == PlatformType.PPT101 || GlobalValues.CurrentConfigInfo.platform == PlatformType.VRSTORE)
            {
                InitHook();
            }

            if (GlobalValues.CurrentMediaInfo == null || GlobalValues.CurrentMediaInfo.IsNull())
            {
                return;
            }
            PlayByMediaType();
        }

        /// <summary>
        /// Picture, video, KTV and video-list media all go to the panorama player; 3DP media are
        /// dispatched again by format, and any other media type starts nothing.
        /// </summary>
        private void PlayByMediaType()
        {
            switch (GlobalValues.CurrentMediaInfo.mediatype)
            {
                case MEDIA_TYPE._3DP:
                    Play3Dp();
                    break;
                case MEDIA_TYPE.PICTURE:
                case MEDIA_TYPE.VIDEO:
                case MEDIA_TYPE.KTV:
                case MEDIA_TYPE.VIDEO_LIST:
                    SingletonMonoBehaviour<SingletonCoroutine>.Instance.StartCoroutine(_playerWarpper.PlayPanorama());
                    break;
            }
        }

        /// <summary>
        /// Dispatches on the format string with exact, case-sensitive matches. Asset-bundle formats
        /// load from the path, while config, framework and voxel formats load by guid.
        /// </summary>
        private void Play3Dp()
        {
            switch (GlobalValues.CurrentMediaInfo.format)
            {
                case "MODEL":
                case "SKELETAL_MODEL_ROLE":
                case "SKELETAL_MODEL_ANIMAL":
                case "SKELETAL_MODEL":
                case "SKELETAL_MODEL_PROP":
                case "EFFECT":
                    SingletonMonoBehaviour<SingletonCoroutine>.Instance.StartCoroutine(_playerWarpper.PlayLocalAssetBundle(GlobalValues.CurrentMediaInfo.path));
                    break;
                case "ANIMAL_CONFIG_FILE":
                    SingletonMonoBehaviour<SingletonCoroutine>.Instance.StartCoroutine(_playerWarpper.PlayAnimalByGuid(GlobalValues.CurrentMediaInfo.guid));
                    break;
                case "EARTH_SURFACE":
                    SingletonMonoBehaviour<SingletonCoroutine>.Instance.StartCoroutine(_playerWarpper.PlayLocalScene(GlobalValues.CurrentMediaInfo.path));
                    break;
                case "ROLE_CONFIG_FILE":
                    SingletonMonoBehaviour<SingletonCoroutine>.Instance.StartCoroutine(_playerWarpper.PlayCharacterByGuid(GlobalValues.CurrentMediaInfo.guid));
                    break;
                case "EBOOK_PAGE":
                case "KNOWLEDGE_CARD_CELL":
                case "KNOWLEDGE_CARD_TEMPLATE":
                case "_3DP":
                case "LANNEREX_MATERIAL":
                    SingletonMonoBehaviour<SingletonCoroutine>.Instance.StartCoroutine(_playerWarpper.Play3DpFramework(GlobalValues.CurrentMediaInfo.guid));
                    break;
                case "Panorama":
                case "MOVIE":
                case "TEXTURE_IMAGE":
                case "MOVIE_360":
                case "TEXTURE_360":
                    SingletonMonoBehaviour<SingletonCoroutine>.Instance.StartCoroutine(_playerWarpper.PlayPanorama());
                    break;
                case "VOXEL":
                    SingletonMonoBehaviour<SingletonCoroutine>.Instance.StartCoroutine(_playerWarpper.PlayVoxelTerrain(GlobalValues.CurrentMediaInfo.guid));
                    break;
                // An unknown format loads nothing, so the loading panel is hidden and the title
                // bar is shown here, and an error tip names the format.
                default:
                    EventDispatcher.TriggerEvent(MessageField.HideLoading);
                    EventDispatcher.TriggerEvent(MessageField.ShowTitleBar);
                    PlayerLogger.LogError("unknow format:" + GlobalValues.CurrentMediaInfo.format);
                    EventDispatcher.TriggerEvent<string, TipsControl.TipsLevel>(MessageField.ShowTips, "不支持格式:" + GlobalValues.CurrentMediaInfo.format, TipsControl.TipsLevel.Error);
                    break;
            }
        }

        /// <summary>
        /// The hook needs a native thread id and is not installed in the editor, so copy-data
        /// commands only work in a built player.
        /// </summary>
        private void InitHook()
        {
            if (Application.isEditor)
            {
                return;
            }
            ulong threadId = WindowDll.GetCurrentThreadId();
            PlayerLogger.LogWarning("InitHook threadId:" + threadId);
            InitCopyDataHook(threadId);
        }

        /// <summary>
        /// The callback reads each message sent to this thread's windows. It handles only a
        /// WM_COPYDATA whose DwData equals PPT101Helper.CopyDataId, and it passes every message,
        /// handled or not, to the next hook.
        /// </summary>
        private void InitCopyDataHook(ulong threadId)
        {
            WindowDll.HookProc callBack = new WindowDll.HookProc((code, wParam, lParam) =>
            {
                if (_isQuite)
                {
                    return WindowDll.CallNextHookEx(_idHook, code, wParam, lParam);
                }
                try
                {
                    if (code == (int)CD_HookType.HC_ACTION)
                    {
                        // For a WH_CALLWNDPROC hook, lParam points to the message details, and the
                        // copy-data payload sits one level deeper, in cwp.lparam.
                        var cwp = (CWPSTRUCT)Marshal.PtrToStructure(lParam, typeof(CWPSTRUCT));
                        if (cwp.message == WindowDll.WM_COPYDATA)
                        {
                            var cds = (COPYDATASTRUCT)Marshal.PtrToStructure(cwp.lparam, typeof(COPYDATASTRUCT));
                            var data = (int)cds.DwData;
                            if (data == PPT101Helper.CopyDataId)
                            {
                                var message = GetMessageFromCopyData((int)cds.CbData, cds.LpData);
                                ParseReceiveHook(message);
                            }
                        }
                    }
                    return WindowDll.CallNextHookEx(_idHook, code, wParam, lParam);
                }
                catch (Exception e)
                {
                    // An exception in the parse is logged and returns 0 without calling the next
                    // hook.
                    PlayerLogger.LogWarning("HookCallBack error " + e.Message + "," + e + ",code:" + code);
                    return 0;
                }

            });


            // A handle greater than zero means the hook is installed, and only then is the
            // delegate pinned.
            _idHook = (int)WindowDll.SetWindowsHookEx(WindowDll.WH_CALLWNDPROC, callBack, IntPtr.Zero, threadId);
            if (_idHook > 0)
            {
                _isHooking = true;
                _gcHandle = GCHandle.Alloc(callBack);

            }
            else
            {
                _isHooking = false;
                WindowDll.UnhookWindowsHookEx(_idHook);
            }
        }



        /// <summary>
        /// Copies exactly cbData bytes and decodes them as UTF-8. For example, cbData 5 with the
        /// bytes for "hello" gives "hello", and cbData 0 gives an empty string. A negative count
        /// throws, and inside the hook that exception is caught.
        /// </summary>
        public static string GetMessageFromCopyData(int cbData, IntPtr lpData)
        {
            byte[] char_array = new byte[cbData];
            Marshal.Copy(lpData, char_array, 0, cbData);
            return System.Text.Encoding.UTF8.GetString(char_array);
        }

        /// <summary>
        /// Runs inside the hook callback. It first brings the window forward and keeps the
        /// application running in the background.
        /// </summary>
        private void ParseReceiveHook(string message)
        {
            // Close, ChangeValue, Play and Pause are handled at once and never cached, so playback
            // controls still work while a cached command is waiting for the gate.
            var transit = JsonUtility.FromJson<CopyDataTransit>(message);
            Application.runInBackground = true;
            GlobalValues.ActiveWindow();
            //暂停或播放使用copydata
            PlayerLogger.LogWarning("ParseReceiveHook begin");
            PrintCurrentInfo();
            PlayerLogger.LogWarning("ParseReceiveHook end");
            //关闭播放器
            if (transit.code == CopyDataCode.Close)
            {
                PlayerLogger.LogWarning("transit.code->" + transit.code);
                //只有缓存完成后才执行此消息
                if (!_canReadCache)
                {
                    KillPlayer();
                }
                else
                {
                    EventDispatcher.TriggerEvent(MessageField.CloseCurrentPlay);
                }
                return;
            }
            //播放进度
            if (transit.code == CopyDataCode.ChangeValue)
            {
                PlayerLogger.LogWarning("transit.code->" + transit.code);
                // transit.data is a string, so Convert.ToSingle reads it as a number and
                // Convert.ToBoolean expects "True" or "False"; other text throws, and the hook's
                // catch logs it.
                EventDispatcher.TriggerEvent(MessageField.PanoramaChangeValueIn, Convert.ToSingle(transit.data));
                return;
            }
            //开始播放
            if (transit.code == CopyDataCode.Play)
            {
                PlayerLogger.LogWarning("transit.code->" + transit.code);
                EventDispatcher.TriggerEvent(MessageField.PanoramaPlayIn, Convert.ToBoolean(transit.data));
                return;
            }
            //暂停播放
            if (transit.code == CopyDataCode.Pause)
            {
                PlayerLogger.LogWarning("transit.code->" + transit.code);
                EventDispatcher.TriggerEvent(MessageField.PanoramaPauseIn, Convert.ToBoolean(transit.data));
                return;
            }
            // Any other code, such as Change or Operation, only replaces the pending message;
            // several different commands that arrive before the next frame keep only the last one.
            if (copyDataMsg != message)
            {
                copyDataMsg = message;
                _isChange = true;
            }
        }

        /// <summary>
        /// Both flags are cleared before the command runs, so each command runs once and the next
        /// one waits until the gate is opened again.
        /// </summary>
        private void ExceuteCache(long value)
        {
            if (!_canReadCache || !_isChange)
            {
                return;
            }
            _isChange = false;
            _canReadCache = false;
            PlayerLogger.LogWarning("ExceuteCache==>" + copyDataMsg);
            ExecuteCopyData(copyDataMsg);
            // Clearing the message lets a later command with the same text count as a change.
            copyDataMsg = "";
        }

        private void ExecuteCopyData(string mes)
        {
            // Close needs no work here, because ParseReceiveHook handles it before it can be
            // cached.
            CopyDataInfo copyDataInfo = GetCopyDataInfo(mes);
            switch (copyDataInfo.code)
            {
                case CopyDataCode.Close:
                    break;
                case CopyDataCode.Change:
                    Application.runInBackground = true;
                    _playerWarpper.StopPlayNode();
                    ActiveLoading();
                    ShowLoading(0.1f, "");
                    // Media and window info are replaced as a whole, so a Change whose transit
                    // lacks mediainfo or windowinfo sets that value to null.
                    GlobalValues.CurrentMediaInfo = copyDataInfo.mediainfo;
                    GlobalValues.CurrentWindowInfo = copyDataInfo.windowinfo;
                    if (_ppthelper != null)
                    {
                        _ppthelper.PlayerWindowStateChange();
                    }

                    // With no media, nothing plays, and the gate stays closed until another event
                    // opens it.
                    if (GlobalValues.CurrentMediaInfo == null || GlobalValues.CurrentMediaInfo.IsNull())
                    {
                        return;
                    }
                    PlayByMediaType();
                    break;
                case CopyDataCode.Operation:
                    _playerWarpper.OperateControlAi(copyDataInfo.aiinfo.operatetype, copyDataInfo.aiinfo.data);
                    // An operation loads nothing, so no load's end lets the next command in: it does so itself.
                    _canReadCache = true;
                    break;
            }
        }

        /// <summary>
        /// mediainfo, windowinfo and aiinfo arrive as nested JSON strings and are parsed only when
        /// present; absent parts stay null on the result.
        /// </summary>
        private static CopyDataInfo GetCopyDataInfo(string message)
        {
            var transit = JsonUtility.FromJson<CopyDataTransit>(message);
            CopyDataInfo info = new CopyDataInfo();
            info.code = transit.code;
            if (!string.IsNullOrEmpty(transit.mediainfo))
            {
                info.mediainfo = JsonUtility.FromJson<MediaInfo>(transit.mediainfo);
            }
            if (!string.IsNullOrEmpty(transit.windowinfo))
            {
                info.windowinfo = JsonUtility.FromJson<WindowInfo>(transit.windowinfo);
            }
            if (!string.IsNullOrEmpty(transit.aiinfo))
            {
                info.aiinfo = JsonUtility.FromJson<AiInfo>(transit.aiinfo);
            }
            return info;
        }

        private void UnLoadCopyDataHook()
        {
            if (_isHooking)
            {
                _isHooking = false;
                WindowDll.UnhookWindowsHookEx(_idHook);
                _gcHandle.Free();
            }

            if (_isMouseHooking)
            {
                _isMouseHooking = false;
                WindowDll.UnhookWindowsHookEx(_mouseHook);
                _mouseHandle.Free();
            }
        }

        private void InitMouseHook(ulong threadId)
        {
            WindowDll.HookProc callBack = new WindowDll.HookProc((code, wParam, lParam) =>
            {
                if (_isQuite)
                {
                    return WindowDll.CallNextHookEx(_idHook, code, wParam, lParam);
                }
                if (code == (int)CD_HookType.HC_ACTION && GlobalValues.CurrentWindowHwnd != IntPtr.Zero)
                {
                    var mStruct = (MOUSEHOOKSTRUCT)Marshal.PtrToStructure(lParam, typeof(MOUSEHOOKSTRUCT));
                    var mouseEvent = (int)wParam;
                    if (mouseEvent == WindowDll.WM_MOUSEWHEEL)
                    {
                        PlayerLogger.LogWarning("mousewhell +" + Time.realtimeSinceStartup);
                        return 1;
                    }
                }
                return WindowDll.CallNextHookEx(_idHook, code, wParam, lParam);
            });


            _mouseHook = (int)WindowDll.SetWindowsHookEx(WindowDll.WH_MOUSE, callBack, IntPtr.Zero, threadId);
            if (_mouseHook > 0)
            {
                _isMouseHooking = true;
                _mouseHandle = GCHandle.Alloc(callBack);
            }
            else
            {
                _isMouseHooking = false;
                WindowDll.UnhookWindowsHookEx(_mouseHook);
            }
        }


        /// *********** IModule结束 ***********
        private void RegisterEvent()
        {
            // Each handler registered here has a matching removal in RemoveEvent with the same
            // type arguments, since a listener is looked up by its exact signature.
            EventDispatcher.AddEventListener(MessageField.KTVLIST, OnKtvList);
            //提示弹窗
            EventDispatcher.AddEventListener<string, TipsControl.TipsLevel>(MessageField.ShowTips, ShowTips);
            //显示动作
            EventDispatcher.AddEventListener<string>(MessageField.ShowGuids, ShowGuids);

            //loading框
            EventDispatcher.AddEventListener<float, string>(MessageField.UpdateLoading, ShowLoading);
            EventDispatcher.AddEventListener(MessageField.HideLoading, HideLoading);
            //关闭
            EventDispatcher.AddEventListener(MessageField.CloseCurrentPlay, CloseCurrentPlay);
            // Raised when a load has finished; it opens the gate so the next cached command can
            // run.
            EventDispatcher.AddEventListener(MessageField.ContinueCompileCache, ContinueCompileCache);

            // The Out events carry playback state back from the player to the host through the
            // helper; the In events raised by ParseReceiveHook go the other way.
            EventDispatcher.AddEventListener<float>(MessageField.PanoramaChangeValueOut, PanoramaChangeValueOut);
            EventDispatcher.AddEventListener<bool>(MessageField.PanoramaPlayOut, PanoramaPlayOut);
            EventDispatcher.AddEventListener<bool>(MessageField.PanoramaPauseOut, PanoramaPauseOut);
        }

        private void RemoveEvent()
        {
            EventDispatcher.RemoveEventListener(MessageField.KTVLIST, OnKtvList);
            EventDispatcher.RemoveEventListener<string, TipsControl.TipsLevel>(MessageField.ShowTips, ShowTips);
            EventDispatcher.RemoveEventListener<string>(MessageField.ShowGuids, ShowGuids);
            //loading框
            EventDispatcher.RemoveEventListener<float, string>(MessageField.UpdateLoading, ShowLoading);
            EventDispatcher.RemoveEventListener(MessageField.HideLoading, HideLoading);
            EventDispatcher.RemoveEventListener(MessageField.CloseCurrentPlay, CloseCurrentPlay);

            EventDispatcher.RemoveEventListener(MessageField.ContinueCompileCache, ContinueCompileCache);
            EventDispatcher.RemoveEventListener<float>(MessageField.PanoramaChangeValueOut, PanoramaChangeValueOut);
            EventDispatcher.RemoveEventListener<bool>(MessageField.PanoramaPlayOut, PanoramaPlayOut);
            EventDispatcher.RemoveEventListener<bool>(MessageField.PanoramaPauseOut, PanoramaPauseOut);
        }

        private void OnKtvList()
        {
            _ppthelper?.KtvList();
        }

        private void ShowTips(string msg, TipsControl.TipsLevel level)
        {
            _tipsControl.ShowTips(msg, level);
        }

        //引导
        private void ShowGuids(string format)
        {
            // Guide panels appear only on PPT101; on other platforms the event is ignored.
            if (GlobalValues.CurrentConfigInfo.platform == PlatformType.PPT101)
            {
                _guidPanelControl.ShowGuidPanel(format);
            }
        }

        /// <summary>
        /// Opens the loading window hidden; if the UI manager does not return a LoadingPanel,
        /// _loading stays null and all the loading methods do nothing.
        /// </summary>
        private void InitLoadingPanel()
        {
            _loading = FrameworkUIManager.GetInstance().OpenWnd<LoadingPanel>(false) as LoadingPanel;
            if (_loading != null)
            {
                _loading.Show(false);
            }
        }

        private void ShowLoading(float percent, string msg)
        {

            if (_loading != null)
            {
                _loading.SetProcess(percent);
                _loading.SetTips(msg);
            }
        }

        private void HideLoading()
        {
            if (_loading != null)
            {
                _loading.Show(false);
            }
        }

        /// <summary>
        /// The scale is set from the window width before showing, so the panel fits the current
        /// window size.
        /// </summary>
        private void ActiveLoading()
        {
            if (_loading != null)
            {
                _loading.SetScaleFactor(GlobalValues.GetWindowScreenWidth());
                _loading.Show(true);
            }
        }
        /// <summary>
        /// Three outcomes. Under OpenVr, or in full-window-after-start or inset windows outside the
        /// editor, the process ends. Otherwise the player stays alive, clears the pending command,
        /// opens the gate and stops playback. In the editor, those window states fall through to
        /// this keep-alive path.
        /// </summary>
        private void CloseCurrentPlay()
        {
            if (GlobalValues.CurrentConfigInfo.devices == VR_DEVICE.OpenVr)
            {
                //openvr模式点击关闭则关闭进程
                KillPlayer();
                return;
            }
            if (GlobalValues.CurrentWindowInfo.playerWindowState == PlayerWindowState.FullWindowAfterStart ||
                GlobalValues.CurrentWindowInfo.playerWindowState == PlayerWindowState.InsetWindow
                )
            {
                if (!Application.isEditor)
                {
                    KillPlayer();
                    return;
                }
            }
            copyDataMsg = "";
            _canReadCache = true;
            _playerWarpper.StopPlayNode();
            if (!Application.isEditor)
            {
                _ppthelper?.CloseWindow();
                WindowDll.FreeMemory();
                // Background running is turned off 200 ms later, so it stays on while the stop and
                // the window close take effect.
                Observable.Timer(TimeSpan.FromMilliseconds(200))
                    .Subscribe(l =>
                    {
                        Application.runInBackground = false;
                    });
            }
            return;
        }
        private void ContinueCompileCache()
        {
            _canReadCache = true;
        }
        //操作播放
        private void PanoramaChangeValueOut(float value)
        {
            _ppthelper?.ChangeValue(value);
        }

        private void PanoramaPlayOut(bool b)
        {
            _ppthelper?.Play(b);
        }

        private void PanoramaPauseOut(bool b)
        {
            _ppthelper?.Pause(b);
        }

        /// <summary>
        /// The log is flushed and the resource cache closed first, because nothing runs once the
        /// process has killed itself.
        /// </summary>
        public static void KillPlayer()
        {
            PlayerLogger.OnApplicationQuit();
            GarreLor.ResFactory.Instance.CloseCache();
            WindowDll.KillProcessMySelf();
        }

    }
}
