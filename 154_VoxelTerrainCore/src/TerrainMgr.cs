/*
 * Keeps one shared manager that builds or reuses a single terrain GameObject from a prefab and
 * then hands map loading to the TerrainMap singleton. Data comes either from the download service
 * reached through AssetBundleLoader, asynchronously, or from local files, synchronously. A
 * `.config` source is parsed first to choose voxel or height-map terrain, while a raw map file is
 * always loaded as voxel terrain. The camera, the collider flag and the current terrain object are
 * fields shared by the load, create and destroy paths. Init must run before any download-based
 * load, and destroying with destroySelf resets the singleton.
 */
using System;
using System.Collections.Generic;
using ResTransfer;
using UnityEngine;
using VoxelTerrainCore.Ceto;
using Object = UnityEngine.Object;

namespace VoxelTerrainCore
{
    public class TerrainMgr
    {
        private static TerrainMgr _instance;

        /// <summary>
        /// Built lazily on first access. OnTerrainDestroy sets `_instance` back to null during a
        /// full teardown, so the next access builds a new manager with a fresh ProjectResLoader,
        /// and Init has to be called again.
        /// </summary>
        public static TerrainMgr Instance => _instance ?? (_instance = new TerrainMgr());
        public bool IsHoldTextrue = false;
        /// <summary>
        /// Starts as a ProjectResLoader and is only replaced when Init receives a non-null loader.
        /// CreateTerrainMap uses it to load terrain prefabs by name, and a full teardown calls its
        /// Destroy.
        /// </summary>
        public IResLoader ResLoader
        {
            get;
            private set;
        }

        private TerrainMgr()
        {
            ResLoader = new ProjectResLoader();
        }

        public void LoadEditModeTerrain(string resourceId , Camera camera , Action<float> loadProgress, Action<bool, GameObject> loadFinished)
        {
            Load(RuntimeMode.Edit, resourceId, camera, loadProgress, loadFinished);
        }

        public void LoadPlayModeTerrain(string resourceId , Camera camera, Action<float> loadProgress, Action<bool, GameObject> loadFinished)
        {
            Load(RuntimeMode.Play, resourceId, camera, loadProgress, loadFinished);
        }
        
        /// <summary>
        /// Progress is reported in fixed steps: 0.05 after the camera is set, 0.1 once the resource
        /// detail arrives, 0.15 once the file arrives, then 0.2 for config files or 0.3 for raw
        /// files. After that, TerrainMap reports progress through the same callback.
        /// </summary>
        public void Load(RuntimeMode runtimeMode , string resourceId , Camera camera , Action<float> loadProgress, Action<bool, GameObject> loadFinished)
        {
            // Runs first so the camera is stored before CreateTerrainMap passes it on. If the
            // camera is null, only an error is logged and any earlier camera stays in use.
            InitCamera(camera);
            
            loadProgress?.Invoke(0.05f);
            
            AssetBundleLoader.Instance.GetDownLoadResource().GetResDetail(resourceId, (resourceInfoData) =>
            {
                loadProgress?.Invoke( 0.1f);
                
                // The file extension taken from the resource detail's config field decides the
                // branch. For example, a name ending in `.config` goes to the config path, and
                // anything else is downloaded as a raw map file.
                string configName = StringUtils.GetTerrainFileExtension(new ResourceData(resourceInfoData).config);
                
                if (configName.EndsWith(".config"))
                {
                    //先加载配置文件
                    AssetBundleLoader.Instance.GetDownLoadResource().LoadTerrainConfigFileFromNDR(resourceId, (configString) =>
                    {
                        loadProgress?.Invoke(0.15f);
                        // A missing config string ends the load with (false, null) before any
                        // terrain object is created or reused.
                        if (configString == null)      
                        {
                            loadFinished?.Invoke(false, null);
                            return;
                        }
                        
                        ConfigFileData configData = LoadConfigFile(configString);
                        if (configData != null)
                        {
                            TerrainType TTYpe;
                            // Any terrain type other than type_voxel is treated as height-map
                            // terrain.
                            if (configData.m_terrainType == ConfigFileData.type_voxel)
                            {
                                TTYpe = TerrainType.Voxel_Terrain;
                            }
                            else
                            {
                                TTYpe = TerrainType.HeightMap_Terrain;
                            }
                            // This can return the existing terrain object if its type already
                            // matches, so a second load of the same type reuses it instead of
                            // instantiating again.
                            GameObject terrainObject = RealInitResources(TTYpe , runtimeMode);
                            
                            loadProgress?.Invoke(0.2f);
                            // The progress callback is handed to TerrainMap so that it can report
                            // the stages after 0.2.
                            TerrainMap.GetInstance().LoadProgress = loadProgress;
                            TerrainMap.GetInstance().LoadConfigAndNDRMapData(configData, runtimeMode, (success) =>
                            {
                                // The terrain object is reported even when success is false,
                                // because it was created before the data load began.
                                loadFinished?.Invoke(success , terrainObject);
                            });
                        }
                        else
                        {
                            loadFinished?.Invoke(false, null);
                        }
                    });
                }
                else
                {
                    //加载原始地形文件
                    AssetBundleLoader.Instance.GetDownLoadResource().LoadTerrainFileFromNDR(resourceId, (streamFileMap, strDownFileName) =>
                    {
                        loadProgress?.Invoke(0.15f);
                        
                        // Raw map files are always treated as voxel terrain.
                        GameObject terrainObject = RealInitResources(TerrainType.Voxel_Terrain, runtimeMode);
                        
                        loadProgress?.Invoke(0.3f);
                        TerrainMap.GetInstance().LoadProgress = loadProgress;
                        // Unlike the config path, this map load runs synchronously inside the
                        // download callback, and loadFinished fires right after it.
                        bool success = TerrainMap.GetInstance().LoadMapFile(streamFileMap, strDownFileName, runtimeMode); 
                        loadFinished?.Invoke(success, terrainObject);
                    });
                }
                
            } );
        }

        public delegate void OnTerrainMapCreate();

        /// <summary>
        /// Only one callback is held, so each call to SetOnTerrainMapCreateCallBack replaces the
        /// previous one. It fires only when a new terrain object is instantiated, not when one is
        /// reused.
        /// </summary>
        private OnTerrainMapCreate _onTerrainMapCreate;

        public void SetOnTerrainMapCreateCallBack(OnTerrainMapCreate cb)
        {
            _onTerrainMapCreate = cb;
        }

        public void Init(IResLoader resLoader = null)
        {
            // Passing null keeps the current loader. The download and local resource providers set
            // next are the ones that Load and LoadNDRTerrain fetch from AssetBundleLoader.
            if(resLoader != null) ResLoader = resLoader;
            AssetBundleLoader.Instance.SetDownLoadResource(new DownLoadResourceFromNDR());
            AssetBundleLoader.Instance.SetLoadLocalResource(new LoadLocalResource());
            MaterialMgr.CreateInstance();
            TextureManager.Instance.Init();
            DecorationTemplateMgr.CreateInstance();
        }

        private Camera _MainCamera;
        private UnderWaterPostEffect _UnderWaterPostEffect;

        public void InitCamera(Camera mainCamera)
        {
            if (mainCamera == null)
            {
                Debug.LogError("mainCamera is null !");
                return;
            }
            _MainCamera = mainCamera;

            // On Android no underwater effect is added. Elsewhere an existing component is reused
            // and left unrecorded.
            if (Application.platform != RuntimePlatform.Android)
            {
                var underWaterEffect = mainCamera.GetComponent<UnderWaterPostEffect>();
                if (underWaterEffect == null)
                {
                    underWaterEffect = mainCamera.gameObject.AddComponent<UnderWaterPostEffect>();
                    // Only a component added here is stored, so ExitCamera removes only what this
                    // manager attached.
                    _UnderWaterPostEffect = underWaterEffect;
                }
            }
        }

        public GameObject RealInitResources(TerrainType ty , RuntimeMode runtimeMode)
        {
            // May return null if the prefab fails to load. After creating or reusing the terrain,
            // the light manager's editor mode is switched on for Edit mode and off for Play mode.
            GameObject gameObject = CreateTerrainMap(ty);
            LightManager.Instance.SetEidtorMode(runtimeMode == RuntimeMode.Edit);
            return gameObject;
        }

        /// <summary>
        /// Holds the single terrain object that creation reuses, that DestroyTerrain and
        /// TryGetHeight act on, and that local Load returns.
        /// </summary>
        private GameObject latestTerrainObject = null;

        /// <summary>
        /// 地形物体在删除后复用
        /// </summary>
        private GameObject CreateTerrainMap(TerrainType ty)
        {
            // The existing object is reused when the requested type equals the type the TerrainMap
            // singleton reports. Otherwise it is destroyed immediately, not at frame end, before
            // the new prefab is loaded.
            if (latestTerrainObject != null)
            {
                if (ty == TerrainMap.GetInstance().terrainType)
                {
                    return latestTerrainObject;
                }
                GameObject.DestroyImmediate(latestTerrainObject);
                latestTerrainObject = null;
            }
            string strName = "";
            // The terrain type picks the prefab name: voxel terrain uses TerrainMap and height-map
            // terrain uses TerrainHeightMap.
            if (ty == TerrainType.Voxel_Terrain)
            {
                strName = "TerrainMap";
            }
            else
            {
                strName = "TerrainHeightMap";
            }
            GameObject tempTerrainMapPrefeb = ResLoader.LoadPrefab(strName);
            if (tempTerrainMapPrefeb == null)
            {
                Debug.LogError("Resources Load TerrainMap is Fail !!!");
                return null;
            }
            latestTerrainObject = GameObject.Instantiate(tempTerrainMapPrefeb);

            // When no camera was stored, for example when terrain is created without Load,
            // Camera.main is used instead.
            if (_MainCamera == null)
            {
                InitCamera(Camera.main);
            }

            // The stored collider flag and camera are pushed to the TerrainMap singleton so the
            // new terrain picks up the manager's current settings.
            TerrainMap tm = TerrainMap.GetInstance();
            tm.IsUseAllCollider = IsUseAllCollider;
            tm.SetMainCamera(_MainCamera);

            // The object survives scene loads and goes away only through DestroyTerrain or a
            // switch to a different terrain type.
            Object.DontDestroyOnLoad(latestTerrainObject);
            // The creation callback runs only on this fresh-instantiation path, because reuse
            // returns earlier.
            _onTerrainMapCreate?.Invoke();
            return latestTerrainObject;
        }

        /// <summary>
        /// 创建简易单体地形 用于投影版本编辑
        /// </summary>
        public TerrainMap CreateSimpleTerrainMap(TerraSetInfo terraInfo)
        {
            GameObject newTerrain = null;
            // Like the other create methods, this always builds terrain in Edit mode.
            if (terraInfo.terrainType == TerrainType.Voxel_Terrain)
            {
                newTerrain = RealInitResources(TerrainType.Voxel_Terrain, RuntimeMode.Edit);
            }
            else
            {
                newTerrain = RealInitResources(TerrainType.HeightMap_Terrain , RuntimeMode.Edit);
            }
            TerrainMap curComponent = newTerrain.GetComponent<TerrainMap>();
            // TerraSize is passed as x, z, y in that order, each truncated to int. For example,
            // (128.7, 32, 64) becomes 128, 64, 32.
            curComponent.CreateTerraMapByFillMap((int)terraInfo.TerraSize.x, (int)terraInfo.TerraSize.z , (int)terraInfo.TerraSize.y, terraInfo.m_lFillAreaList, terraInfo.uTerraTextureID);
            return curComponent;
        }


        public TerrainMap CreateTerrain(TerraSetInfo terraInfo)
        {
            // Voxel terrain goes to CreateVoxelTerrain, and every other type goes to
            // CreateHeightMapTerrain.
            if (terraInfo.terrainType == TerrainType.Voxel_Terrain)
            {
                return CreateVoxelTerrain(terraInfo);
            }
            return CreateHeightMapTerrain(terraInfo);
        }

        public TerrainMap CreateVoxelTerrain(TerraSetInfo terraInfo)
        {
            GameObject newTerrainMap1 = RealInitResources(TerrainType.Voxel_Terrain, RuntimeMode.Edit);
            MaterialMgr.Instance.ApplyTextureByID(terraInfo.uTerraTextureID);

            VoxelTerrain curTerrainMap = newTerrainMap1.GetComponent<VoxelTerrain>();
            // The map is built with the update suppressed and then updated once. Its size uses
            // TerraSize x and y, not z.
            curTerrainMap.CreateVoxelMapNoUpdate((int)terraInfo.TerraSize.x, (int)terraInfo.TerraSize.y, 0.5f, 8, -4);
            curTerrainMap.UpdateVoxelMap(false, false);

            return curTerrainMap;
        }

        public TerrainMap CreateHeightMapTerrain(TerraSetInfo terraInfo)
        {
            GameObject terrain = RealInitResources(TerrainType.HeightMap_Terrain, RuntimeMode.Edit);
            HeightMapTerrain ter = terrain.GetComponent<HeightMapTerrain>();
            MaterialMgr.Instance.ApplyTextureByID(terraInfo.uTerraTextureID);

            // The texture is applied before the index is looked up, and the resulting index is
            // handed to the height map as its starting texture.
            int ApplyIndex = MaterialMgr.Instance.GetTextureIndexByTextureID(terraInfo.uTerraTextureID);
            ter.CreateHeightMap((int)terraInfo.TerraSize.x, (int)terraInfo.TerraSize.y, ApplyIndex);
            return ter;
        }

        public void DestroyTerrain(Action onTerrainDestroyAction,  bool destroySelf)
        {
            // With no terrain object, nothing happens, and onTerrainDestroyAction is never called.
            if (latestTerrainObject != null)
            {
                this.destroySelf = destroySelf;
                TerrainMap tm = latestTerrainObject.GetComponent<TerrainMap>();
                // Multicast delegates run in subscription order, so the caller's action runs
                // before the manager's own cleanup. Object.Destroy is deferred, so both run later,
                // when TerrainMap raises PostDestroyed.
                tm.PostDestroyed += onTerrainDestroyAction;
                tm.PostDestroyed += OnTerrainDestroy;
                Object.Destroy(latestTerrainObject);
            }
        }

        /// <summary>
        /// Carries the flag from DestroyTerrain or Destory to OnTerrainDestroy, and is reset once
        /// the teardown has run.
        /// </summary>
        private bool destroySelf = false;

        internal void OnTerrainDestroy()
        {
            // The reference is cleared in every case, so HasTerrain becomes false and the next
            // create instantiates a new object.
            latestTerrainObject = null;

            if (destroySelf)
            {
                // A full teardown removes the underwater effect, drops the material and texture
                // managers, releases the resource loader and then forgets the singleton.
                ExitCamera();
                MaterialMgr.DestroyInstance();
                TextureManager.DestroyInstance();
                ResLoader.Destroy();
                
                //实例销毁
                destroySelf = false;
                _instance = null;
            }


        }

        private void ExitCamera()
        {
            if (_UnderWaterPostEffect != null)
            {
                Object.DestroyImmediate(_UnderWaterPostEffect);
            }
        }

        /// <summary>
        /// Everything here is synchronous, so the callback has already run by the time the method
        /// returns. The returned object is whatever latestTerrainObject holds, which can be an
        /// older terrain when config parsing fails.
        /// </summary>
        public GameObject Load(string strFilePath, string strRootPath, RuntimeMode runtimeMode, Action<bool> onFinishedCallback)
        {
            TerrainType TTYpe = TerrainType.Voxel_Terrain;
            if (strFilePath.EndsWith(".config"))
            {
                ConfigFileData configData = LoadConfigFile(strFilePath, strRootPath);
                if (configData != null)
                {
                    if (configData.m_terrainType == ConfigFileData.type_voxel)
                    {
                        TTYpe = TerrainType.Voxel_Terrain;
                    }
                    else
                    {
                        TTYpe = TerrainType.HeightMap_Terrain;
                    }
                    RealInitResources(TTYpe , runtimeMode);
                    bool success = TerrainMap.GetInstance().LoadConfigAndLocalMapData(configData, runtimeMode);
                    onFinishedCallback(success);
                }
                else
                {
                    onFinishedCallback(false);
                }
            }
            else
            {
                RealInitResources(TerrainType.Voxel_Terrain, runtimeMode);
                bool success = TerrainMap.GetInstance().LoadMapFile(strFilePath, runtimeMode);
                onFinishedCallback(success);
            }

            return latestTerrainObject;
        }

        public void LoadNDRTerrain(string resourceId,  string strFileName, RuntimeMode runtimeMode, Action<bool, GameObject> onFinishedCallback)
        {
            // Mirrors the two branches of Load, but the branch is chosen from the caller's file
            // name. Nothing sets the camera or reports progress.
            if (strFileName.ToString().EndsWith(".config"))
            {
                //先加载配置文件
                AssetBundleLoader.Instance.GetDownLoadResource().LoadTerrainConfigFileFromNDR(resourceId, (configString) =>
                {
                    if (configString == null)
                    {
                        onFinishedCallback(false, null);
                        return;
                    }
                    ConfigFileData configData = LoadConfigFile(configString);
                    if (configData != null)
                    {
                        TerrainType TTYpe;
                        if (configData.m_terrainType == ConfigFileData.type_voxel)
                        {
                            TTYpe = TerrainType.Voxel_Terrain;
                        }
                        else
                        {
                            TTYpe = TerrainType.HeightMap_Terrain;
                        }
                        GameObject terrainObject = RealInitResources(TTYpe , runtimeMode);
                        TerrainMap.GetInstance().LoadConfigAndNDRMapData(configData, runtimeMode, (success) =>
                        {
                            onFinishedCallback.Invoke(success , terrainObject);
                        });
                    }
                    else
                    {
                        onFinishedCallback(false, null);
                    }
                });
            }
            else
            {
                //加载原始地形文件
                AssetBundleLoader.Instance.GetDownLoadResource().LoadTerrainFileFromNDR(resourceId, (streamFileMap, strDownFileName) =>
                {
                    GameObject gameObject = RealInitResources(TerrainType.Voxel_Terrain, runtimeMode);
                    // The raw map file is loaded under the caller's strFileName rather than the
                    // downloaded name passed to the callback.
                    bool success = TerrainMap.GetInstance().LoadMapFile(streamFileMap, strFileName, runtimeMode); 
                    onFinishedCallback(success, gameObject);

                });
            }
        }

        /// <summary>
        /// This overload reads a config file from a path under a root folder, while the private
        /// overload parses a config string that is already in memory.
        /// </summary>
        public ConfigFileData LoadConfigFile(string strFilePath, string strRootPath)
        {
            ConfigSerializer configSerializer = new ConfigSerializer();
            return configSerializer.UnSerializeConfig(strFilePath, strRootPath);
        }

        private ConfigFileData LoadConfigFile(string jsonString)
        {
            ConfigSerializer configSerializer = new ConfigSerializer();
            return configSerializer.UnSerializeConfig(jsonString);
        }

        public void SaveToFile(string fileFolder, string configFolder , string strFileName , Action<List<string>> onFinishedCallback)
        {
            // The root is the parent of Application.dataPath. For example, "C:/Proj/Assets"
            // becomes "C:/Proj".
            string strRootPath = Application.dataPath;
            int nIndex = strRootPath.LastIndexOf("/");
            strRootPath = strRootPath.Substring(0, nIndex);

            // Brush data is saved before the map, under the same base file name.
            BrushData.Instance.SaveBrushData(strFileName);

            TerrainMap.GetInstance().SaveToFile(fileFolder + strFileName , configFolder + strFileName, strRootPath);
            
            // The callback receives the map path and the config path, in that order, each with the
            // extension ConfigSerializer defines.
            onFinishedCallback?.Invoke( new List<string>(){ fileFolder + strFileName + ConfigSerializer.m_strMapFileExtension, configFolder + strFileName + ConfigSerializer.m_strConfigFileExtension });
        }

        public bool TryGetHeight(Vector2 xz, out float height)
        {
            // With no terrain object, the result is false and the height is NaN.
            if (latestTerrainObject == null)
            {
                height = float.NaN;
                return false;
            }
            return latestTerrainObject.GetComponent<TerrainMap>().TryGetHeight(xz, out height);
        }

        //判断是否使用本地资源包
        public bool IsUseLocalResource()
        {
            // Returns true when any of the three local-resource checks on the TerrainMap singleton
            // holds.
            bool flag = false;
            TerrainMap tm = TerrainMap.GetInstance();
            if (tm.IsHasUseLocalTexture())
            {
                flag = true;
            }
            if (tm.IsHasUseLocalDecoration())
            {
                flag = true;
            }
            if (tm.isHasUseLocalVRView())
            {
                flag = true;
            }
            return flag;
        }

        /// <summary>
        /// Stored so that terrain created later receives the flag in CreateTerrainMap, while
        /// SetUseAllCollider also pushes it to the current TerrainMap.
        /// </summary>
        public bool IsUseAllCollider = false;
        public void SetUseAllCollider(bool flag)
        {
            IsUseAllCollider = flag;
            TerrainMap tm = TerrainMap.GetInstance();
            tm.SetUseAllCollider(flag);
        }
        /// <summary>The most textures a terrain's material may hold (0: no limit set).</summary>
        public int MaxTexture { get; set; }

        /// <summary>A terrain object is loaded or made.</summary>
        public bool HasTerrain() { return latestTerrainObject != null; }

        /// <summary>As Init; the bundle and preload flags are kept for the loaders that ask.</summary>
        public void Init(bool isLoaderFromAssetBundle, bool preLoader)
        {
            IsLoaderFromAssetBundle = isLoaderFromAssetBundle;
            IsPreLoader = preLoader;
            // The flags are set before the parameterless Init runs, so they are already in place
            // while it installs the loaders.
            Init();
        }
        public bool IsLoaderFromAssetBundle { get; private set; }
        public bool IsPreLoader { get; private set; }

        /// <summary>Tears the manager down as a terrain destroyed with destroySelf does (the next Instance is a fresh one).</summary>
        public void Destory()
        {
            destroySelf = true;
            // This runs the teardown directly. The terrain GameObject is not destroyed here; only
            // the reference to it is dropped.
            OnTerrainDestroy();
        }
    }
}
