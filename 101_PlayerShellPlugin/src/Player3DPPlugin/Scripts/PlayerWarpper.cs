/*
 * Drives the player scene for several content kinds: 3DP frameworks, panoramas, local asset
 * bundles and scenes, animals, voxel terrain and HD avatar characters. The constructor finds the
 * main canvas scaler, the main camera and the base light. InitContinue must run next: it registers
 * the title-bar and warning-bar events, builds the loaders and the table that maps each
 * WarpperIndex to its factory, and creates the bars and the SceneControl node. Each Play method
 * resets the scene through SceneCreateNew and yields its factory's Init and then Play. In the Play
 * callback it places the loaded object and wires camera and control panels into the shared
 * OperateControlMain. StopPlayNode resets the scene and stops every factory.
 */
using PlayerShellCommon.EasyTouchBundle;
using PlayerShellPlugin.Scripts.Widget;
using PlayerShellPlugin.Scripts.Widget.ModelUIs;
using UnityEngine;
using UnityEngine.UI;
using EventDispatcher = PlayerShellCommon.EventDispatcher;
using HDAvatarEditer;
using PlayerShellPlugin.Scripts.Widget.Tips;
using System.Collections;
using System;
using PlayerShellCommon.Utils;
using System.Collections.Generic;
using NDPluginsKit.TomatoModule;
using PlayerShellPlugin.Scripts.Widget.TitleBar;
using PlayerShellCommon.OperateControl;
using PlayerShellPlugin;
using PlayerShellPlugin.Common.Log;
using PlayerShellPlugin.Scripts.Widget.PanoramaUIs;
using PlayerShellPlugin.Common;
using PlayerShellPlugin.Scripts._3DPWarpper.Warppers;
using Player3DPPlugin.Scripts.InitFactory;
using PlayerShellPlugin.Scripts.Widget.Warningbar;
using PlayerShellCommon.Data;
using UnityEngine.XR;

namespace Player3DPPlugin.Scripts
{
    public class PlayerWarpper
    {
        /// <summary>
        /// Created in InitContinue and handed to the panorama control panel and the model control
        /// panel.
        /// </summary>
        private AssetBundleLoader _assetLoader;
        /// <summary>
        /// Found by object name in the constructor; Play callbacks move it, and the camera controls
        /// they create are bound to it.
        /// </summary>
        private Camera _mainCamera;
        /// <summary>
        /// Transform of the SceneControl node made in CreateWarpperNodes; AddSceneControl puts a
        /// CameraSceneControl on it, and StopPlayNode destroys the one it finds there.
        /// </summary>
        private Transform _sceneControl;
        /// <summary>
        /// The BaseLight object, or null when none exists; every use goes through ?., and it is lit
        /// only for plays that call SceneCreateNew(true).
        /// </summary>
        private GameObject _light;
        /// <summary>
        /// Receives the camera, model or panorama controls from Play callbacks and forwards
        /// OperateControlAi commands to them.
        /// </summary>
        private OperateControlMain _operateControlMain;
        private TitleBarControl _titleBarControl;

        private CanvasScaler _mainCanvasScaler;
        /// <summary>
        /// The same instance goes to both the 3DP framework factory and the character factory, so
        /// they share one readiness flag.
        /// </summary>
        private IInitFactory _characterInit;
        /// <summary>
        /// Shared by the 3DP framework factory and the voxel terrain factory, for the same reason
        /// as _characterInit.
        /// </summary>
        private IInitFactory _terrainInit;
        private WarningBarControl _warningControl;
        /// <summary>
        /// One factory per content kind, filled in InitContinue; the Play methods index it
        /// directly, so InitContinue must have completed first.
        /// </summary>
        private Dictionary<WarpperIndex, IWarpperFactory> _playerWarpper;

        public PlayerWarpper()
        {
            // Looks up the object tagged MainCanvas; if it or its CanvasScaler is missing,
            // construction fails here before any other setup.
            _mainCanvasScaler = GameObject.FindGameObjectWithTag("MainCanvas").GetComponent<CanvasScaler>();
            PlayerLogger.LogWarning($"_mainCanvasScaler-->{_mainCanvasScaler}");
            // Scales the UI against the current window size; SceneCreateNew applies it again
            // before each play.
            _mainCanvasScaler.referenceResolution = new Vector2(GlobalValues.GetWindowScreenWidth(), GlobalValues.GetWindowScreenHeight());
            // 找到相机节点
            _mainCamera = FindeMainCamera();
            PlayerLogger.LogWarning($"CreateWarpperNodes-->{_mainCamera}");
            _light = GameObject.Find("BaseLight");
            // The light starts off; only plays that pass true to SceneCreateNew switch it back on.
            _light?.SetActive(false);
        }
        
        private Camera FindeMainCamera()
        {
            // Looks the camera up by the exact name "Main Camera", not by the MainCamera tag that
            // Camera.main uses; it throws if no object has that name.
            return GameObject.Find("Main Camera").GetComponent<Camera>();
        }

        /// <summary>
        /// Second setup stage, needed before any Play method, OperateControlAi or StopPlayNode. An
        /// exception is only logged by its message, so a failure partway leaves the later fields
        /// null.
        /// </summary>
        public void InitContinue()
        {
            try
            {
                // Listeners are added before the title and warning bars exist, which is why both
                // handlers check those controls for null.
                RegisterEvent();
                _assetLoader = new AssetBundleLoader();
                _operateControlMain = new OperateControlMain();
                _characterInit = new CharacterInit();
                _terrainInit = new TerrainInit();
                // The 3DP framework factory receives both init objects, while the terrain and
                // character factories each receive only the one they depend on.
                var playerwarpperDictionary = new Dictionary<PlayerWarpper.WarpperIndex, IWarpperFactory>()
                {
                    {WarpperIndex._3Dpframework,new ThreeDpFrameworkWarpper(_characterInit,_terrainInit) },
                    {WarpperIndex._panorama,new PanoramaWarpper() },
                    {WarpperIndex._localAssetbundle,new LocalAssetBundleWarpper() },
                    {WarpperIndex._localScene,new LocalSceneWarpper() },
                    {WarpperIndex._animal,new AnimalWarpper() },
                    {WarpperIndex._Terrain,new VoxelTerrainWarpper(_terrainInit) },
                    {WarpperIndex._character,new CharacterWarpper(_characterInit) },
                };
                _playerWarpper=playerwarpperDictionary;
                CreateWarpperNodes();
            }
            catch (Exception e)
            {
                PlayerLogger.LogError("PlayerWrapper::" + e.Message);
            }
        }
        private void RegisterEvent()
        {
            EventDispatcher.EventDispatcher.AddEventListener(MessageField.ShowTitleBar, ShowTitleBar);
            EventDispatcher.EventDispatcher.AddEventListener<bool>(MessageField.ShowWarningBar, ShowWarningBar);
        }

        private void RemoveEvent()
        {
            EventDispatcher.EventDispatcher.RemoveEventListener(MessageField.ShowTitleBar, ShowTitleBar);
            EventDispatcher.EventDispatcher.RemoveEventListener<bool>(MessageField.ShowWarningBar, ShowWarningBar);
        }

        private void CreateWarpperNodes()
        {
            // Closing from the title bar only raises CloseCurrentPlay; other code has to handle
            // that event and stop the play.
            _titleBarControl = new TitleBarControl(() =>
            {
                EventDispatcher.EventDispatcher.TriggerEvent(MessageField.CloseCurrentPlay); } );
            _warningControl = new WarningBarControl();
            _sceneControl = new GameObject("SceneControl").transform;
            // Normal devices get touch input and a running title bar, and OpenVr starts the XR
            // coroutine; any other device, such as ThreeGlasses, gets neither.
            if (GlobalValues.CurrentConfigInfo.devices == VR_DEVICE.Normal)
            {
                var touch = new GameObject("Easytouch");
                touch.AddComponent<EasyTouch>();
                _titleBarControl.StartControl();
            }
            if (GlobalValues.CurrentConfigInfo.devices == VR_DEVICE.OpenVr)
            {
                SingletonCoroutine.Instance.StartCoroutine(OpenVR());
            }
        }
        IEnumerator OpenVR()
        {
            // Renders eye textures at 1.4 times their default resolution.
            XRSettings.eyeTextureResolutionScale = 1.4f;
            var devices = XRSettings.supportedDevices;

            // Loads the first supported device named OpenVR and skips empty entries and "None";
            // when no such entry exists, nothing is loaded.
            foreach (var d in devices)
            {
                if (string.IsNullOrEmpty(d) || d == "None")
                {
                    continue;
                }

                if (d == "OpenVR")
                {
                    XRSettings.LoadDeviceByName(d);
                    break;
                }
            }

            // LoadDeviceByName takes effect on the next frame, so XR is enabled one frame later.
            yield return null;

            XRSettings.enabled = true;
        }


        #region 初始化 创建State
        /// <summary>
        /// Resets the shared scene state at the start of each play: canvas resolution, light and
        /// title bar. Errors are logged and not rethrown, so the play still goes on.
        /// </summary>
        private void SceneCreateNew(bool isOpenLight = false)
        {
            try
            {
                _mainCanvasScaler.referenceResolution = new Vector2(GlobalValues.GetWindowScreenWidth(), GlobalValues.GetWindowScreenHeight());
                _light?.SetActive(isOpenLight);
                HideTitleBar();
            }
            catch (Exception e)
            {
                PlayerLogger.LogError("PlayerWrapper :: SceneCreateNew::" + e.Message);
            }
        }
        /// <summary>
        /// Clears IsEnterPlay, which ShowTitleBar computes again, and then hides the bar.
        /// </summary>
        private void HideTitleBar()
        {
            _titleBarControl.IsEnterPlay = false;
            _titleBarControl?.HideTitleBar();
        }

        #endregion

        #region 3DP场景
        /// <summary>
        /// Keys for _playerWarpper; the values count up from 0 in the order they are declared.
        /// </summary>
        enum WarpperIndex
        {
            _3Dpframework=0,
            _panorama, 
            _localAssetbundle, 
            _localScene, 
            _animal,
            _Terrain,
            _character

        }
        /// <summary>
        /// The light is on, and Play starts only after Init's coroutine ends, so the avatar and
        /// terrain modules are ready first. No callback is passed, so this method places nothing.
        /// </summary>
        public IEnumerator Play3DpFramework(string guid)
        {
            SceneCreateNew(true);

            yield return _playerWarpper[WarpperIndex._3Dpframework].Init();
            yield return _playerWarpper[WarpperIndex._3Dpframework].Play(guid, null);
        }

        public IEnumerator PlayPanorama()
        {
            SceneCreateNew(false);  //关灯 要不然天空盒会变暗
            yield return _playerWarpper[WarpperIndex._panorama].Init();
            // The callback receives the panorama root. It builds the control panel and, on Normal
            // devices, a camera control, and registers both with OperateControlMain.
            yield return _playerWarpper[WarpperIndex._panorama].Play("", (go) =>
            {
                var panControl = InitPanoramaControlPanel(_assetLoader, go);
                if (GlobalValues.CurrentConfigInfo.devices == VR_DEVICE.Normal)
                {
                    var panoramaCameraControl = go.AddComponent<PanoramaCameraControl>();
                    if (_mainCamera == null)
                    {
                        PlayerLogger.LogError("_mainCamera == null");
                    }
                    panoramaCameraControl.Init(_mainCamera?.transform);
                    _operateControlMain.InitControlMain(panoramaCameraControl, null, panControl);
                }
                var panelRect = panControl.gameObject.GetComponent<RectTransform>();
                var panCanvasScaler = panControl.gameObject.GetComponent<CanvasScaler>();
                panCanvasScaler.referenceResolution = new Vector2(GlobalValues.GetWindowScreenWidth(), GlobalValues.GetWindowScreenHeight());
                // Both the shell panel's scaler and the scaler on the PlayerUIRoot(Clone) child of
                // the played object get the window resolution; that child has to exist under the
                // object.
                var mUiRoot = go.transform.Find("PlayerUIRoot(Clone)");
                panelRect = mUiRoot.GetComponent<RectTransform>();
                panCanvasScaler = mUiRoot.GetComponent<CanvasScaler>();
                panCanvasScaler.referenceResolution = new Vector2(GlobalValues.GetWindowScreenWidth(), GlobalValues.GetWindowScreenHeight());

                // Blanks the first caption line when it exists.
                var line1 = mUiRoot.Find("UIProjectee/Caption/Line1");
                if (line1 != null)
                {
                    var txt = line1.GetComponent<UnityEngine.UI.Text>();
                    txt.text = "";
                }
                // A PLANE layout shown in the editor window, unless it is a video list, puts the
                // UI root behind other canvases with sortingOrder -1 and stops its projection
                // image from receiving raycasts.
                if (GlobalValues.CurrentMediaInfo.medialayouttype == MEDIA_LAYOUT_TYPE.PLANE && GlobalValues.CurrentWindowInfo.playerWindowState == PlayerWindowState.EditorWindow && !(GlobalValues.CurrentMediaInfo.mediatype == MEDIA_TYPE.VIDEO_LIST))
                {
                    var canvasView = mUiRoot.GetComponent<Canvas>();
                    canvasView.sortingOrder = -1;
                    var rawIamgeView = mUiRoot.Find("UIProjectee");
                    if (rawIamgeView != null)
                    {
                        var rawIamge = rawIamgeView.GetComponent<UnityEngine.UI.RawImage>();
                        rawIamge.raycastTarget = false;
                    }
                }

            } );

        }
        /// <summary>
        /// Activates the PanoramaCanvas under SceneRoot and adds a new PanoramaUIControl to it on
        /// every call.
        /// </summary>
        private PanoramaUIControl InitPanoramaControlPanel(AssetBundleLoader load, GameObject go)
        {
            var shellPanel = GameObject.Find("SceneRoot");
            var panoramaControlPanel = shellPanel.transform.Find("PanoramaCanvas").gameObject;
            panoramaControlPanel.SetActive(true);
            var panPanelControl = panoramaControlPanel.AddComponent<PanoramaUIControl>();
            panPanelControl.InitControl(load, go);
            return panPanelControl;
        }
        public IEnumerator PlayLocalAssetBundle(string localPath)
        {
            SceneCreateNew();
            PlayerLogger.Log("PlayLocalAssetBundle Init Begin");
            yield return _playerWarpper[WarpperIndex._localAssetbundle].Init();
            PlayerLogger.Log("PlayLocalAssetBundle Init End");
            yield return _playerWarpper[WarpperIndex._localAssetbundle].Play(localPath, (go) =>
            {
                var gTrans = go.transform;
                InitShowTarget(gTrans);
                // The literal "MODEL" is the same value as VrFormat.ModelFiled.
                InitModelControlPanel(gTrans, "MODEL");
                PlayerLogger.Log("PlayLocalAssetBundle Play End");
            });
        }

        /// <summary>
        /// Works in local space, so the object ends up at its parent's origin at unit scale, turned
        /// 180 degrees about Y, wherever the factory parented it.
        /// </summary>
        private void InitShowTarget(Transform iObjTrans)
        {
            //居中
            iObjTrans.localRotation = Quaternion.Euler(0, 180, 0);
            iObjTrans.localPosition = Vector3.zero;
            iObjTrans.localScale = Vector3.one;
        }

        /// <summary>
        /// The panel is deactivated before ModelControlPanel is added and activated again after
        /// InitShow, so Unity calls the component's Awake and OnEnable only once it has its loader,
        /// target, format tag and canvas rect.
        /// </summary>
        private void InitModelControlPanel(Transform target, string format)
        {
            var modeCanvas = GameObject.Find("modelcanvas").transform;
            var panelCanvasRect = modeCanvas.GetComponent<RectTransform>();
            var panelCanvasScaler = modeCanvas.GetComponent<CanvasScaler>();
            panelCanvasScaler.referenceResolution = new Vector2(GlobalValues.GetWindowScreenWidth(), GlobalValues.GetWindowScreenHeight());
            var mControlpanel = modeCanvas.Find("modelControlpanel");
            mControlpanel.gameObject.SetActive(false);          
            var mControlPanel = mControlpanel.gameObject.AddComponent<ModelControlPanel>();
            mControlPanel.InitShow(_assetLoader, target, format, panelCanvasRect);
            mControlPanel.gameObject.SetActive(true);
            // On Normal devices, a CameraViewEasyTouch is bound to the main camera and the target
            // and is registered with OperateControlMain together with the panel.
            if (GlobalValues.CurrentConfigInfo.devices == VR_DEVICE.Normal)
            {
                var camCtrl = mControlPanel.gameObject.AddComponent<CameraViewEasyTouch>();
                camCtrl.Init(_mainCamera.transform, target);
                _operateControlMain.InitControlMain(camCtrl, mControlPanel, null);
            }          

        }


        public IEnumerator PlayLocalScene(string localPath)
        {
            SceneCreateNew();
            yield return _playerWarpper[WarpperIndex._localScene].Init();
            yield return _playerWarpper[WarpperIndex._localScene].Play(localPath, (go) =>
            {
                AddSceneControl();
                
                var trans = _mainCamera.transform;
                // Puts the camera on the transform the scene supplied; when the callback gets
                // null, the camera goes to its local origin with unit scale and no rotation.
                if (go != null)
                {
                    trans.position = go.transform.position;
                    trans.localScale = go.transform.localScale;
                    trans.rotation = go.transform.rotation;

                }
                else
                {
                    trans.localPosition = new Vector3(0, 0, 0);
                    trans.localScale = Vector3.one;
                    trans.localRotation = Quaternion.identity;
                }
            });

        }
        /// <summary>
        /// Binds a CameraSceneControl on the SceneControl node to the main camera; local scenes and
        /// terrain both use it.
        /// </summary>
        private void AddSceneControl()
        {
            CameraSceneControl sceneControl = _sceneControl.gameObject.AddComponent<CameraSceneControl>();
            sceneControl.Init(_mainCamera);
        }
        #endregion

        #region HDAvatar角色

        public IEnumerator PlayCharacterByGuid(string guid)
        {
            SceneCreateNew(true);
            yield return _playerWarpper[WarpperIndex._character].Init();
            yield return _playerWarpper[WarpperIndex._character].Play(guid, (go) =>
            {
                var gTrans = go.transform;
                InitShowTarget(gTrans);
                InitCharacterAnimationState(gTrans);
                // Characters open the model panel with the ROLE_CONFIG_FILE format tag instead of
                // MODEL.
                InitModelControlPanel(gTrans, VrFormat.RoleConfigFileFiled);
            });
        }
        /// <summary>
        /// Only checks the object: when it has no Character component, an error tip is raised and
        /// nothing else is changed.
        /// </summary>
        private void InitCharacterAnimationState(Transform target)
        {
            var hdCharacter = target.GetComponent<Character>();
            if (hdCharacter == null)
            {
                EventDispatcher.EventDispatcher.TriggerEvent(MessageField.ShowTips, "角色转换错误", TipsControl.TipsLevel.Error);
            }
        }

        #endregion

        #region 动物模型
        public IEnumerator PlayAnimalByGuid(string guid)
        {

            SceneCreateNew();
            yield return _playerWarpper[WarpperIndex._animal].Init();
            // The callback only captures the object; setup runs after Play has finished and is
            // skipped when no object came back.
            GameObject gObj = null;
            yield return _playerWarpper[WarpperIndex._animal].Play(guid, (go) =>
            {                
                gObj = go;

            });          
            if (gObj != null)
            {
                var iObjTrans = gObj.transform;
                InitShowTarget(iObjTrans);
                //动物模型控制面板
                InitModelControlPanel(iObjTrans, VrFormat.AnimalConfigFileFiled);
            }
        }

        #endregion

        #region Terrain地形

        public IEnumerator PlayVoxelTerrain(string guid)
        {
            SceneCreateNew(true);
            yield return _playerWarpper[WarpperIndex._Terrain].Init();
            yield return _playerWarpper[WarpperIndex._Terrain].Play(guid, (go) =>
            {
                Vector3 iHighPosition = Vector3.zero;
                // Any failure, including one from AddSceneControl, is logged, and the camera keeps
                // whatever position it had reached.
                try
                {
                    AddSceneControl();
                    // The highest terrain point is moved onto the vertical axis and the camera is
                    // placed 1.6 above it. For example, a maximum of (12, 30, -5) becomes (0, 30,
                    // 0), so the camera goes to (0, 31.6, 0). If no maximum is found, the camera
                    // goes to (0, 1.6, 0).
                    if (VoxelTerrainCore.TerrainMgr.Instance.TryGetMaxHeight(ref iHighPosition))
                    {
                        iHighPosition.x = 0; 
                        iHighPosition.z = 0;
                        _mainCamera.transform.position = iHighPosition + Vector3.up * 1.6f;
                    }
                    _mainCamera.transform.position = iHighPosition + Vector3.up * 1.6f;
                }
                catch (Exception e)
                {
                    PlayerLogger.LogError(e.Message);
                }
            });

        }

        #endregion

        #region 状态控制机
        /// <summary>
        /// Forwards the operation to the controls that the last Play callback registered.
        /// </summary>
        public void OperateControlAi(OperaType type, string data)
        {
            _operateControlMain.OperatorMain(type, data);
        }
        #endregion

        /// <summary>
        /// Tears down the current play. It stops every coroutine on SingletonCoroutine, including
        /// an OpenVR setup that has not finished, and hides the title bar. It clears the skybox,
        /// turns the light off, resets the camera and removes the scene camera control. It calls
        /// Stop on every factory, not only the one that played.
        /// </summary>
        public void StopPlayNode()
        {
            SingletonCoroutine.Instance.StopAllCoroutines();
            HideTitleBar();
            RenderSettings.skybox = null;
            _light?.SetActive(false);
            // Uses Camera.main, which finds the camera by tag, rather than _mainCamera, which was
            // found by name; the two are the same object only when "Main Camera" carries the
            // MainCamera tag.
            Camera.main.transform.localPosition = Vector3.zero;
            Camera.main.transform.localScale = Vector3.one;
            Camera.main.transform.localRotation = Quaternion.identity;
            var sceneControl = _sceneControl.gameObject.GetComponent<CameraSceneControl>();
            if (sceneControl != null)
            {
                UnityEngine.Object.DestroyImmediate(sceneControl);
            }
            foreach (var item in _playerWarpper.Values)
            {
                item.Stop();
            }


        }

        #region Notifileton事件

        /// <summary>
        /// Sets the title from the current media and then sets IsEnterPlay: true only in the editor
        /// window, and forced to false on VRSTORE. An editor window on VRSTORE therefore gives
        /// false.
        /// </summary>
        private void ShowTitleBar()
        {
            
            if (_titleBarControl != null)
            {
                _titleBarControl.SetTitle(GlobalValues.CurrentMediaInfo.title);
                _titleBarControl.IsEnterPlay = GlobalValues.CurrentWindowInfo.playerWindowState == PlayerWindowState.EditorWindow;
                _titleBarControl.IsEnterPlay = GlobalValues.CurrentConfigInfo.platform == PlatformType.VRSTORE ? false : _titleBarControl.IsEnterPlay;
                _titleBarControl.ShowTitleBar();
            }
        }

        /// <summary>
        /// Both branches use ?. because the event can arrive before CreateWarpperNodes has created
        /// the control.
        /// </summary>
        private void ShowWarningBar(bool isShow)
        {
            if (isShow)
            {
                _warningControl?.ShowWarningBar();
            }
            else
            {
                _warningControl?.HideWarningBar();
            }
        }
        #endregion
    }
}
