/*
 * Gives an editor one object through which it drives a single terrain held by singletons
 * (TerrainMgr, TerrainMap, MaterialMgr, TextureManager and the decoration and water managers). It
 * covers creating, loading, saving and destroying the terrain, placing decorations, area water and
 * ocean settings, sculpt and paint brushes, and building terrain from a biome plus a height map.
 * Most methods forward to those singletons. The instance keeps only three pieces of state: the
 * recorder handed to every brush, an area-water helper, and a cache of decoration templates that
 * LoadDecoration must fill before any AddDecoration or scatter call can place a template. Loading
 * or building a terrain first destroys any current one and continues inside the destroy callback,
 * and long work runs as coroutines or reports through Action callbacks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Web;
using UnityEngine;
using GPUInstancer;
using VoxelTerrainCore;
using VoxelTerrainCore.AutoCreateTerrain;
using VoxelTerrainCore.Ceto;
using VoxTerrainLogic;
using TerrainEditPlugin.AutoCreateTerrain;
using TerrainCommon;


// 154 and 155 both hold a BrushHelper; the brushes called here are 155's
using BrushHelper = VoxTerrainLogic.BrushHelper;

namespace TerrainEditPlugin
{
    /// <summary>
    /// Methods are instance members, but apart from the three fields below, every call reads or
    /// writes global singleton state. Two instances therefore act on the same terrain while keeping
    /// separate decoration caches.
    /// </summary>
    public class TerrainEdit
    {
        /// <summary>
        /// Handed to every brush call and brush data object built below; nothing in this class ever
        /// reassigns it.
        /// </summary>
        private IActionRecorder actionRecorder = new DummyActionRecorder();
        /// <summary>
        /// Shared by the area-water check, both creation paths and the water-height query.
        /// </summary>
        private readonly AreaWaterHelper areaWaterHelper = new AreaWaterHelper();

        /// <summary>
        /// Private, so instances come only from CreateInstance, CreateLoadUnityPackageInstance or
        /// CreateInstanceAsync, and each of these runs Init before handing the instance out.
        /// </summary>
        private TerrainEdit()
        {
        }

        #region init
        /// <summary>
        /// Synchronous factory. Initialize(null) leads to Init(true), so assets load from asset
        /// bundles and preloading is off.
        /// </summary>
        public static TerrainEdit CreateInstance()
        {
            TerrainEdit terrainEdit = new TerrainEdit();
            terrainEdit.Initialize(null);
            return terrainEdit;
        }

        /// <summary>
        /// A non-null parameter must be a boxed bool, or the cast throws InvalidCastException; its
        /// value becomes the preLoader flag. The download coroutine host is created before
        /// TerrainMgr is initialised, so loads started during init have a host to run on.
        /// </summary>
        public void Initialize(object parameter)
        {
            ModuleUtils.CreateDownloadResourceCoroutineInstance();
            if (parameter != null)
            {
                bool preLoader = (bool)parameter;
                Init(true, preLoader);
                return;
            }

            Init(true);
        }

        /// <summary>
        /// Mirrors Initialize but passes false as Init's first argument, which selects the
        /// non-asset-bundle load path.
        /// </summary>
        public void LoadUnityPackageInitialize(object parameter)
        {
            ModuleUtils.CreateDownloadResourceCoroutineInstance();
            if (parameter != null)
            {
                bool preLoader = (bool)parameter;
                Init(false, preLoader);
                return;
            }

            Init(false);
        }

        /// <summary>
        /// Factory for the path that does not load from asset bundles; preloading stays off because
        /// the parameter is null.
        /// </summary>
        public static TerrainEdit CreateLoadUnityPackageInstance()
        {
            TerrainEdit terrainEdit = new TerrainEdit();
            terrainEdit.LoadUnityPackageInitialize(null);
            return terrainEdit;
        }

        /// <summary>
        /// The only place where TerrainMgr.Init is called. Every factory and initializer ends here,
        /// differing only in the two flags.
        /// </summary>
        private void Init(bool isLoaderFromAssetBundle, bool preLoader = false)
        {
            TerrainMgr.Instance.Init(isLoaderFromAssetBundle, preLoader);
            return;
        }

        /// <summary>
        /// Coroutine factory. It yields until the end of the frame after creating the download
        /// host, then initialises with asset-bundle loading and preloading both on. callback is
        /// invoked directly, so it must not be null.
        /// </summary>
        public static IEnumerator CreateInstanceAsync(Action<TerrainEdit> callback)
        {
            ModuleUtils.CreateDownloadResourceCoroutineInstance();
            yield return new WaitForEndOfFrame();

            TerrainEdit terrainEdit = new TerrainEdit();
            terrainEdit.Init(true, true);
            callback(terrainEdit);
        }
        #endregion

        #region destroy

        /// <summary>
        /// When a terrain exists, manager teardown is moved into the terrain-destroy callback, so
        /// the manager is only torn down after the terrain is gone. With no terrain, teardown
        /// happens at once.
        /// </summary>
        public void Destroy()
        {
            if (HasTerrain())
            {
                DestroyTerrain(TerrainMap.GetInstance(), () =>
                {
                    TerrainMgr.Instance.Destory();
                });
                return;
            }
            TerrainMgr.Instance.Destory();
        }
		


        #endregion
        
        #region LayerName

        public void SetLayerName(TerrainLayer terrainLayer, string layerName)
        {
            LayerManager.Instance.SetLayerName(terrainLayer, layerName);
        }

        /// <summary>
        /// Pairs are applied in list order, so a later pair for the same layer overwrites an
        /// earlier one. A null list throws.
        /// </summary>
        public void SetLayerNames(List<KeyValuePair<TerrainLayer, string>> terrainLayerNamePairs)
        {
            foreach (var pair in terrainLayerNamePairs)
            {
                LayerManager.Instance.SetLayerName(pair.Key, pair.Value);
            }
        }

        #endregion
        
        #region SetLODParams

        /// <summary>
        /// These are static fields on HeightMapTerrain, so the values are shared by every
        /// height-map terrain rather than set per instance.
        /// </summary>
        public void SetTerrainLODParams(int nearAreaSize = 64, int middleAreaSize = 512, int farAreaSize = 2048, int clipAreaSize = 2176)
        {
            HeightMapTerrain.NearAreaSizeByBlock = nearAreaSize;
            HeightMapTerrain.MidAreaSizeByBlock = middleAreaSize;
            HeightMapTerrain.FarAreaSizeByBlock = farAreaSize;
            HeightMapTerrain.NoAreaSizeByBlock = clipAreaSize;
        }

        #endregion

        #region CreateTerrain & DestroyTerrain
        public bool HasTerrain()
        {
            return TerrainMgr.Instance.HasTerrain();
        }

        /// <summary>
        /// Uses Camera.main, which is null when no camera is tagged MainCamera.
        /// </summary>
        public TerrainMap CreateTerrain(TerrainType terrainType, int terrainSize, int terrainHeight, uint textureId)
        {
            return CreateTerrain(terrainType, terrainSize, terrainHeight, textureId, Camera.main);
        }

        /// <summary>
        /// Stores the delegate on the given terrain; a later call replaces the earlier delegate.
        /// </summary>
        public void SetCalculateNearAreaCenterPositionDelegate(TerrainMap terrain, Func<Vector3> calculateNearAreaCenterPositionDelegate)
        {
            terrain.CalculateNearAreaCenterPositionDelegate = calculateNearAreaCenterPositionDelegate;
        }

        /// <summary>
        /// The camera is registered with the manager before creation. The size is square:
        /// terrainSize is used for both X and Z and terrainHeight for Y, so (1024, 256) becomes
        /// (1024, 256, 1024).
        /// </summary>
        public TerrainMap CreateTerrain(TerrainType terrainType, int terrainSize, int terrainHeight, uint textureId, Camera camera)
        {
            TerrainMgr.Instance.InitCamera(camera);

            TerraSetInfo terraSetInfo = new TerraSetInfo()
            {
                terrainType = terrainType,
                TerraSize = new Vector3(terrainSize, terrainHeight, terrainSize),
                uTerraTextureID = textureId,
            };

            return TerrainMgr.Instance.CreateTerrain(terraSetInfo);
        }

        /// <summary>
        /// Forwards to the manager, which destroys its current terrain. postDestroyed may run later
        /// than this call returns, which is why the auto-create coroutines wait on a flag it sets.
        /// </summary>
        public void DestroyTerrain(TerrainMap terrain, Action postDestroyed)
        {
            TerrainMgr.Instance.DestroyTerrain(postDestroyed, false);
        }
        #endregion

        #region Terrain

        /// <summary>
        /// Wraps callback in a DefaultLoadTerrainEvent that turns the loader's (success,
        /// GameObject) into a TerrainMap. Any existing terrain is destroyed first, and loading
        /// starts from the destroy callback. callback is invoked without a null check.
        /// </summary>
        public void LoadTerrain(string resourceId, Camera camera, Action<TerrainMap> callback)
        {
            Action<bool, GameObject> loadTerrainCallback = (bool success, GameObject gameObject) =>
            {
                TerrainMap terrainMap = null;
                if (success)
                {
                    // GetComponent returns null when the loaded object has no TerrainMap, so
                    // callback can receive null even when success is true.
                    terrainMap = gameObject.GetComponent<TerrainMap>();
                }
                callback(terrainMap);
            };
            DefaultLoadTerrainEvent loadTerrainEvent = new DefaultLoadTerrainEvent(loadTerrainCallback);

            if (HasTerrain())
            {
                DestroyTerrain(TerrainMap.GetInstance(), () =>
                {
                    TerrainMgr.Instance.LoadEditModeTerrain(resourceId, camera, loadTerrainEvent);
                });
                return;
            }

            TerrainMgr.Instance.LoadEditModeTerrain(resourceId, camera, loadTerrainEvent);
        }

        /// <summary>
        /// Same destroy-then-load order as the overload above, but the caller provides the load
        /// event and handles the raw result.
        /// </summary>
        public void LoadTerrain(string resourceId, Camera camera, LoadTerrainEvent loadTerrainEvent)
        {
            if (HasTerrain())
            {
                DestroyTerrain(TerrainMap.GetInstance(), () =>
                {
                    TerrainMgr.Instance.LoadEditModeTerrain(resourceId, camera, loadTerrainEvent);
                });
                return;
            }

            TerrainMgr.Instance.LoadEditModeTerrain(resourceId, camera, loadTerrainEvent);
        }

        #endregion

        #region LoadMaterial
        /// <summary>
        /// Passes an empty string as the second argument. The callback gets validity plus the id;
        /// on failure the id is still passed on and may be the invalid id. callback is optional.
        /// </summary>
        public void LoadTexture(string resourceId, Action<bool, uint> callback)
        {
            TextureManager.Instance.AddTextureByJsonGuidOrReleative(resourceId, "", (uint textureId)=>
            {
                callback?.Invoke(TextureManager.Instance.IsValidID(textureId), textureId);
            });
            return;
        }
        #endregion

        #region Decoration

        public void SetDecorationsDynamicallyDisplay(TerrainMap terrain, bool enabled)
        {
            terrain.OnEnableDecorationView(enabled);
        }

        public void SetDecorationViewLength(TerrainMap terrain, int viewLength)
        {
            terrain.ViewLength = viewLength;
        }

        /// <summary>
        /// Key is the JSON resource id; the value pairs the template GameObject with its
        /// asset-bundle resource id. Only LoadDecoration's callback adds entries, and nothing in
        /// this class removes them.
        /// </summary>
        private Dictionary<string, KeyValuePair<GameObject, string>> loadedDecorations = new Dictionary<string, KeyValuePair<GameObject, string>>();

        /// <summary>
        /// Ids already cached report success immediately and are not loaded again. Otherwise the
        /// load is asynchronous and reports false, with nothing cached, when either the template or
        /// the bundle id comes back null.
        /// </summary>
        public void LoadDecoration(string resourceId, Action<bool> callback)
        {
            if (loadedDecorations.ContainsKey(resourceId))
            {
                callback?.Invoke(true);
                return;
            }

            DecorationTemplateMgr.GetInstance().AddTemplateByJsonResourceId(resourceId, (GameObject gameObject, String assetBundleResourceId) =>
            {
                if (gameObject != null && assetBundleResourceId != null)
                {
                    // The recheck keeps the first stored pair when two loads for the same id were
                    // started before either finished.
                    if (!loadedDecorations.ContainsKey(resourceId))
                    {
                        loadedDecorations[resourceId] = new KeyValuePair<GameObject, string>(gameObject, assetBundleResourceId);
                    }

                    callback?.Invoke(true);
                }
                else
                {
                    callback?.Invoke(false);
                }
            }
            );

        }

        /// <summary>
        /// Returns null when the id was never cached by LoadDecoration or when the terrain returns
        /// no DecorationObject; otherwise it returns the placed GameObject.
        /// </summary>
        public GameObject AddDecoration(TerrainMap terrain, string jsonResourceId, DecorationPlaceInfo decorationPlaceInfo)
        {
            if (!loadedDecorations.ContainsKey(jsonResourceId))
            {
                return null;
            }
            var decorationTempleGameObject = loadedDecorations[jsonResourceId].Key;
            var decorationTemplateAssetBundleResourceId = loadedDecorations[jsonResourceId].Value;

            DecorationObject decorationObject = terrain.AddDecorationNoLimit(decorationPlaceInfo, decorationTemplateAssetBundleResourceId, decorationTempleGameObject);
            return decorationObject == null ? null : decorationObject.Object;
        }

        /// <summary>
        /// Builds a DecorationPlaceInfo from the parameter: the position as given, a uniform random
        /// scale, a random yaw, and a raycast direction from PlaceInfoHelper. It returns null under
        /// the same conditions as the overload above.
        /// </summary>
        public GameObject AddDecoration(TerrainMap terrain, string jsonResourceId, DecorationPlaceParam param)
        {
            if (!loadedDecorations.ContainsKey(jsonResourceId))
            {
                return null;
            }

            Vector3 pos = param.position;
            var decorationTempleGameObject = loadedDecorations[jsonResourceId].Key;
            var decorationTemplateAssetBundleResourceId = loadedDecorations[jsonResourceId].Value;

            //随机设置初始缩放值
            Vector3 scale = UnityEngine.Vector3.one;
            // The float Random.Range includes both ends. One value is used for all three axes, so
            // proportions are kept; scaleMin 0.8 and scaleMax 1.2 yield, for example, (1.05, 1.05,
            // 1.05).
            float randomScale = UnityEngine.Random.Range(param.scaleMin, param.scaleMax);
            scale = new Vector3(randomScale, randomScale, randomScale);

            //随机设置0-360之间的旋转
            Quaternion rot = Quaternion.identity;
            // Only the Y euler angle is randomised; X and Z stay zero.
            float randomRot = UnityEngine.Random.Range(-360f, 360f);
            rot.eulerAngles = new Vector3(0, randomRot, 0);

            if (param.placeDir == PlaceDirection.ParallelToHitNormal)
                rot = Quaternion.FromToRotation(Vector3.up, Vector3.up) * rot;
            DecorationPlaceInfo decorationPlaceInfo = new DecorationPlaceInfo()
            {
                Position = pos,
                RaycastDirection = PlaceInfoHelper.GetDirection(pos, param.placeDir),
                Rotate = rot,
                Scale = scale
            };

            DecorationObject decorationObject = terrain.AddDecorationNoLimit(decorationPlaceInfo, decorationTemplateAssetBundleResourceId, decorationTempleGameObject);
            return decorationObject == null ? null : decorationObject.Object;
        }

        /// <summary>
        /// The result is index-aligned with the input: each pair adds exactly one entry, which is
        /// null when the id is not cached or placement fails, so callers match results to requests
        /// by position.
        /// </summary>
        public List<GameObject> AddDecorations(TerrainMap terrain, List<KeyValuePair<string, DecorationPlaceInfo>> jsonResourceId2DecorationPlaceInfoList)
        {
            List<GameObject> resultGameObjects = new List<GameObject>();
            foreach (var pair in jsonResourceId2DecorationPlaceInfoList)
            {
                string jsonResourceId = pair.Key;
                if (!loadedDecorations.ContainsKey(jsonResourceId))
                {
                    resultGameObjects.Add(null);
                    continue;
                }

                DecorationPlaceInfo decorationPlaceInfo = pair.Value;
                var decorationTempleGameObject = loadedDecorations[jsonResourceId].Key;
                var decorationTemplateAssetBundleResourceId = loadedDecorations[jsonResourceId].Value;
                DecorationObject decorationObject = terrain.AddDecorationNoLimit(decorationPlaceInfo, decorationTemplateAssetBundleResourceId, decorationTempleGameObject);
                if (decorationObject == null)
                {
                    resultGameObjects.Add(null);
                    continue;
                }
                else
                {
                    resultGameObjects.Add(decorationObject.Object);
                }
            }
            return resultGameObjects;
        }

        /// <summary>
        /// Same index alignment as the overload above. Each pair gets its own random scale and yaw,
        /// drawn as in the single-item AddDecoration.
        /// </summary>
        public List<GameObject> AddDecorations(TerrainMap terrain, List<KeyValuePair<string, DecorationPlaceParam>> jsonResourceId2DecorationPlaceInfoList)
        {
            List<GameObject> resultGameObjects = new List<GameObject>();
            foreach (var pair in jsonResourceId2DecorationPlaceInfoList)
            {
                string jsonResourceId = pair.Key;
                if (!loadedDecorations.ContainsKey(jsonResourceId))
                {
                    resultGameObjects.Add(null);
                    continue;
                }

                Vector3 pos = pair.Value.position;

                var decorationTempleGameObject = loadedDecorations[jsonResourceId].Key;
                var decorationTemplateAssetBundleResourceId = loadedDecorations[jsonResourceId].Value;

                //随机设置初始缩放值
                Vector3 scale = UnityEngine.Vector3.one;
                float randomScale = UnityEngine.Random.Range(pair.Value.scaleMin, pair.Value.scaleMax);
                scale = new Vector3(randomScale, randomScale, randomScale);

                //随机设置0-360之间的旋转
                Quaternion rot = Quaternion.identity;
                float randomRot = UnityEngine.Random.Range(-360f, 360f);
                rot.eulerAngles = new Vector3(0, randomRot, 0);

                if (pair.Value.placeDir == PlaceDirection.ParallelToHitNormal)
                    rot = Quaternion.FromToRotation(Vector3.up, Vector3.up) * rot;
                DecorationPlaceInfo decorationPlaceInfo = new DecorationPlaceInfo()
                {
                    Position = pos,
                    RaycastDirection = PlaceInfoHelper.GetDirection(pos, pair.Value.placeDir),
                    Rotate = rot,
                    Scale = scale
                };

                DecorationObject decorationObject = terrain.AddDecorationNoLimit(decorationPlaceInfo, decorationTemplateAssetBundleResourceId, decorationTempleGameObject);
                if (decorationObject == null)
                {
                    resultGameObjects.Add(null);
                    continue;
                }
                else
                {
                    resultGameObjects.Add(decorationObject.Object);
                }
            }
            return resultGameObjects;
        }


        /// <summary>
        /// Returns whatever the terrain reports for the removal.
        /// </summary>
        public bool RemoveDecoration(TerrainMap terrain, GameObject gameObject)
        {
            return terrain.RemoveDecoration(gameObject);
        }

        /// <summary>
        /// Scatters randomly chosen cached decorations over a disc centred on position with radius
        /// size.x / 2. Voxel terrains throw immediately. The returned list holds only placements
        /// that succeeded, so unlike AddDecorations it is not aligned with any request and can be
        /// shorter than the attempt count.
        /// </summary>
        public List<GameObject> PlaceMultiPleDecoration(TerrainMap terrain, Vector3 position, Vector3 size, List<string> jsonReosurceIds, float density
            , DecorationDirectionAndScale param)
        {
            if (terrain.terrainType == TerrainType.Voxel_Terrain)
            {
                throw new Exception();
            }
            List<GameObject> resultList = new List<GameObject>();
            // Nothing is cached, or no ids were given: an empty list is returned before any
            // sampling.
            if (loadedDecorations.Count == 0 || jsonReosurceIds == null || jsonReosurceIds.Count == 0)
            {
                return resultList;
            }

            // Only ids already in the cache are candidates. With none, the method returns empty
            // before computing the attempt count.
            var all = jsonReosurceIds.FindAll(jsonResourceId => { return loadedDecorations.ContainsKey(jsonResourceId); });
            int jsonReosurceIdSize = all.Count;
            if (jsonReosurceIdSize == 0)
            {
                return resultList;
            }

            float r = size.x / 2;
            // Number of attempts is the disc area times the density, rounded. size.x = 20 and
            // density = 0.1 give r = 10 and π·100·0.1 ≈ 31.4, so 31 attempts are made.
            int addDecCount = (int)Math.Round(Math.PI * r * r * density);
            for (int i = 0; i < addDecCount; ++i)
            {
                float length = UnityEngine.Random.Range(0, r);
                float angle = UnityEngine.Random.Range(0, 360);
                float worldposx = (float)(length * Math.Cos(angle) + position.x);
                float worldposz = (float)(length * Math.Sin(angle) + position.z);
                float height = 0;
                // A sample where the terrain has no height is skipped without retrying, and it
                // still uses up one of the attempts.
                if (!terrain.TryGetHeight(new Vector2(worldposx, worldposz), out height))
                {
                    continue;
                }
                Vector3 pos = new Vector3(worldposx, height, worldposz);

                // The int overload of Random.Range excludes the maximum, so the index always falls
                // in [0, count - 1].
                int randomIndex = UnityEngine.Random.Range(0, jsonReosurceIdSize);
                string jsonResourceId = all[randomIndex];

                var decorationTempleGameObject = loadedDecorations[jsonResourceId].Key;
                var decorationTemplateAssetBundleResourceId = loadedDecorations[jsonResourceId].Value;

                //随机设置初始缩放值
                Vector3 scale = UnityEngine.Vector3.one;
                float randomScale = UnityEngine.Random.Range(param.scaleMin, param.scaleMax);
                scale = new Vector3(randomScale, randomScale, randomScale);

                //随机设置0-360之间的旋转
                Quaternion rot = Quaternion.identity;
                float randomRot = UnityEngine.Random.Range(-360f, 360f);
                rot.eulerAngles = new Vector3(0, randomRot, 0);

                if (param.placeDir == PlaceDirection.ParallelToHitNormal)
                    rot = Quaternion.FromToRotation(Vector3.up, Vector3.up) * rot;
                DecorationPlaceInfo decorationPlaceInfo = new DecorationPlaceInfo()
                {
                    Position = pos,
                    RaycastDirection = PlaceInfoHelper.GetDirection(position, param.placeDir),
                    Rotate = rot,
                    Scale = scale
                };

                DecorationObject decorationObject = terrain.AddDecorationNoLimit(decorationPlaceInfo, decorationTemplateAssetBundleResourceId, decorationTempleGameObject);
                if (decorationObject == null)
                {
                    continue;
                }
                resultList.Add(decorationObject.Object);
            }

            return resultList;
        }

        /// <summary>
        /// Bounds takes a full size, not half-extents, so the box spans position ± size / 2 on each
        /// axis. Each decoration inside is added to the result and then removed from the terrain; a
        /// null or empty query gives an empty list.
        /// </summary>
        public List<GameObject> RemoveDecorations(TerrainMap terrain, Vector3 position, Vector3 size)
        {
            List<GameObject> resultList = new List<GameObject>();

            Bounds bounds = new Bounds(position, size);
            DecorationObject[] decarationArray = terrain.GetInside(bounds);

            if (decarationArray != null && decarationArray.Length > 0)
            {
                for (int i = 0; i < decarationArray.Length; ++i)
                {
                    resultList.Add(decarationArray[i].Object);

                    //这里需移除
                    terrain.RemoveDecoration(decarationArray[i].Object);
                }
            }

            return resultList;
        }

        #endregion

        #region Ocean

        public void ShowOcean(TerrainMap terrain, Cubemap cubMap = null)
        {
            terrain.ShowOcean(cubMap);
        }

        public void HideOcean(TerrainMap terrain)
        {
            terrain.HideOcean();
        }

        /// <summary>
        /// Returns null while the ocean is hidden. Otherwise it reads the level from the global
        /// Ceto water manager rather than from the terrain.
        /// </summary>
        public float? GetOceanLevel(TerrainMap terrain)
        {
            if (terrain._IsShowOcean)
            {
                return CetoWaterMannager.Instance.oceanInstance.level;
            }
            return null;
        }

        #endregion

        #region AreaWater
        /// <summary>
        /// The world position is floored to a block coordinate. The helper receives it by ref and
        /// may change it; this method only returns the answer.
        /// </summary>
        public bool CanCreateAreaWater(TerrainMap terrain, Vector3 worldPosition)
        {
            Vector3i blockPos = VoxelMap.WorldPosToBlockPosFloor(worldPosition);
            return areaWaterHelper.CanCreateAreaWater(terrain, worldPosition, ref blockPos);
        }
        /// <summary>
        /// The block position after the check is the one handed to generation, so the check must
        /// run first. Any result other than SUCCESS returns false with gameObject null. On success
        /// AreaWaterEditor is added only when it is missing, so repeated calls never stack it.
        /// </summary>
        public bool TryCreateAreaWater(TerrainMap terrain, Vector3 worldPosition, out GameObject gameObject)
        {
            gameObject = null;

            Vector3i blockPos = VoxelMap.WorldPosToBlockPosFloor(worldPosition);
            if (!areaWaterHelper.CanCreateAreaWater(terrain, worldPosition, ref blockPos))
            {
                return false;
            }

            AreaWater areaWater = new AreaWater();
            AreaWaterHelper.GenerateAreaWaterResult result = areaWaterHelper.TryGenerateAreaWater(terrain, blockPos, 1.0f, areaWater);
            if (result == AreaWaterHelper.GenerateAreaWaterResult.SUCCESS)
            {
                if (areaWater._obj.GetComponent<AreaWaterEditor>() == null)
                {
                    areaWater._obj.AddComponent<AreaWaterEditor>();
                }
                gameObject = areaWater._obj;
                return true;
            }

            return false;
        }
        /// <summary>
        /// Same steps and return rules as TryCreateAreaWater, except that the helper step is the
        /// helper's TryCreateAreaWater method.
        /// </summary>
        public bool TryGenerateAreaWater(TerrainMap terrain, Vector3 worldPosition, out GameObject gameObject)
        {
            {
                gameObject = null;

                Vector3i blockPos = VoxelMap.WorldPosToBlockPosFloor(worldPosition);
                if (!areaWaterHelper.CanCreateAreaWater(terrain, worldPosition, ref blockPos))
                {
                    return false;
                }

                AreaWater areaWater = new AreaWater();
                AreaWaterHelper.GenerateAreaWaterResult result = areaWaterHelper.TryCreateAreaWater(terrain, blockPos, 1.0f, areaWater);
                if (result == AreaWaterHelper.GenerateAreaWaterResult.SUCCESS)
                {
                    if (areaWater._obj.GetComponent<AreaWaterEditor>() == null)
                    {
                        areaWater._obj.AddComponent<AreaWaterEditor>();
                    }
                    gameObject = areaWater._obj;
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Removes only objects registered in the manager's _AreaWaters. Null objects, unregistered
        /// objects or a null dictionary return false with nothing touched. The object leaves
        /// UponWater and InToWater first, then the dictionary. Unity defers the actual destruction
        /// until the end of the current frame.
        /// </summary>
        public bool RemoveAreaWater(TerrainMap terrain, GameObject gameObject)
        {
            if (gameObject != null
                && AreaWaterManager._Instance._AreaWaters != null
                && AreaWaterManager._Instance._AreaWaters.ContainsKey(gameObject))
            {
                if (AreaWaterManager._Instance.UponWater.Contains(gameObject))
                {
                    AreaWaterManager._Instance.UponWater.Remove(gameObject);
                }

                if (AreaWaterManager._Instance.InToWater.Contains(gameObject))
                {
                    AreaWaterManager._Instance.InToWater.Remove(gameObject);
                }

                AreaWaterManager._Instance._AreaWaters.Remove(gameObject);
                GameObject.Destroy(gameObject);

                return true;
            }

            return false;
        }
        #endregion

        #region Brush

        #region BrushBasic_TerrainLevel
        /// <summary>
        /// The overload is chosen by the static type of terrain, so a caller holding only a
        /// TerrainMap must cast it to VoxelTerrain or HeightMapTerrain first.
        /// </summary>
        public void DoBuildBrush(VoxelTerrain terrain, BrushShape brushShape, Vector3 position, Vector3 size, float isoValueDelta)
        {
            DoVoxelBuildBrush(terrain, brushShape, position, size, isoValueDelta);
        }
        public void DoBuildBrush(HeightMapTerrain terrain, BrushShape brushShape, Vector3 position, Vector3 size, float isoValueDelta)
        {
            DoHeightBuildBrush(terrain, brushShape, position, size, isoValueDelta);
        }

        public void DoDigBrush(VoxelTerrain terrain, BrushShape brushShape, Vector3 position, Vector3 size, float isoValueDelta)
        {
            DoVoxelDigBrush(terrain, brushShape, position, size, isoValueDelta);
        }
        public void DoDigBrush(HeightMapTerrain terrain, BrushShape brushShape, Vector3 position, Vector3 size, float isoValueDelta)
        {
            DoHeightDigBrush(terrain, brushShape, position, size, isoValueDelta);
        }
        #endregion

        #region BrushPaint
        /// <summary>
        /// Returns silently when the texture id cannot be mapped to a material slot. The terrain's
        /// blend upper limit is swapped for the caller's value only for the duration of this stroke
        /// and restored right after. The brush centre is the floored block position.
        /// </summary>
        public void DoPaintBrush(VoxelTerrain terrain, BrushShape brushShape, Vector3 position, Vector3 size, uint textureId, float blendUpperLimit)
        {
            int textureIndex;
            if (!GetTextureIndexByTextureId(textureId, out textureIndex))
            {
                return;
            }

            float oldBlendUpperLimit = terrain.GetBlendUpperLimit();
            terrain.SetBlendUpperLimit(blendUpperLimit);

            Vector3i brushCenter = VoxelMap.WorldPosToBlockPosFloor(position);
            VoxelTerrainMaterialBrushImpl impl = new VoxelTerrainMaterialBrushImpl(brushCenter, size, brushShape);
            impl.DoBrush(terrain, actionRecorder, textureIndex, true);

            terrain.SetBlendUpperLimit(oldBlendUpperLimit);
        }

        /// <summary>
        /// Height-map version of the paint brush, with the same slot lookup and the same temporary
        /// blend-limit swap.
        /// </summary>
        public void DoPaintBrush(HeightMapTerrain terrain, BrushShape brushShape, Vector3 position, Vector3 size, uint textureId, float blendUpperLimit)
        {
            int textureIndex;
            if (!GetTextureIndexByTextureId(textureId, out textureIndex))
            {
                return;
            }

            float oldBlendUpperLimit = terrain.GetBlendUpperLimit();
            terrain.SetBlendUpperLimit(blendUpperLimit);

            Vector3i brushCenter = VoxelMap.WorldPosToBlockPosFloor(position);
            HeightMapTerrainMaterialBrushImpl impl = new HeightMapTerrainMaterialBrushImpl(brushCenter, size, brushShape);
            impl.DoBrush(terrain, actionRecorder, textureIndex);

            terrain.SetBlendUpperLimit(oldBlendUpperLimit);
        }

        /// <summary>
        /// Maps a global texture id to its material slot index. Invalid ids fail. Textures not yet
        /// loaded are applied first so they receive a slot, and a slot index of -1 afterwards also
        /// fails. On every false return textureIndex is left at -1.
        /// </summary>
        private bool GetTextureIndexByTextureId(uint textureId, out int textureIndex)
        {
            textureIndex = -1;

            if (!MaterialMgr.Instance.IsValidID(textureId))
            {
                return false;
            }

            if (!MaterialMgr.Instance.IsTextureLoaded(textureId))
            {
                MaterialMgr.Instance.ApplyTextureByID(textureId);
            }

            textureIndex = MaterialMgr.Instance.GetTextureIndexByTextureID(textureId);
            if (textureIndex == -1)
            {
                return false;
            }

            return true;
        }
        #endregion

        #region BasicBrush

        /// <summary>
        /// Shared input for every voxel brush. Position is floored to block coordinates, the
        /// texture index is fixed at 0, and the instance's recorder is attached.
        /// </summary>
        private VoxTerrainLogic.BrushVoxelData GetVoxNormalBrushData(VoxelTerrain terrain, BrushShape brushShape, Vector3 position, Vector3 size, float isoValueDelta)
        {
            Vector3i posFloor = VoxelMap.WorldPosToBlockPosFloor(position);

            VoxTerrainLogic.BrushVoxelData data = new VoxTerrainLogic.BrushVoxelData()
            {
                terrain = terrain,
                v3iPosFloor = posFloor,
                brushShape = brushShape,
                size = size,
                isoValueDelta = isoValueDelta,
                nTextureIndex = 0,
                actionRecorder = actionRecorder,
            };

            return data;
        }

        /// <summary>
        /// Height-map counterpart of GetVoxNormalBrushData with the same floored position, texture
        /// index 0 and recorder.
        /// </summary>
        private VoxTerrainLogic.BrushHeightMapData GetHeightNormalBrushData(HeightMapTerrain terrain, BrushShape brushShape, Vector3 position, Vector3 size, float isoValueDelta)
        {
            Vector3i posFloor = VoxelMap.WorldPosToBlockPosFloor(position);

            VoxTerrainLogic.BrushHeightMapData data = new VoxTerrainLogic.BrushHeightMapData()
            {
                terrain = terrain,
                v3iPosFloor = posFloor,
                brushShape = brushShape,
                size = size,
                isoValueDelta = isoValueDelta,
                nTextureIndex = 0,
                actionRecorder = actionRecorder,
            };
            return data;
        }

        /// <summary>
        /// The voxel version also passes the unfloored world position, while the height-map version
        /// relies only on the floored position inside the data.
        /// </summary>
        public void DoHorizontalBrush(VoxelTerrain terrain, BrushShape brushShape, Vector3 position, Vector3 size, float isoValueDelta, float brushHeight)
        {
            VoxTerrainLogic.BrushVoxelData data = GetVoxNormalBrushData(terrain, brushShape, position, size, isoValueDelta);
            BrushHelper.DoHorizontalBrush(data, position, brushHeight: brushHeight);
        }
        public void DoHorizontalBrush(HeightMapTerrain terrain, BrushShape brushShape, Vector3 position, Vector3 size, float isoValueDelta, float brushHeight)
        {
            VoxTerrainLogic.BrushHeightMapData data = GetHeightNormalBrushData(terrain, brushShape, position, size, isoValueDelta);
            BrushHelper.DoHorizontalBrush(data, brushHeight: brushHeight);
        }

        public void DoSurfaceBrush(VoxelTerrain terrain, BrushShape brushShape, Vector3 position, Vector3 size, Vector3 normal, float isoValueDelta, float brushHeight)
        {
            VoxTerrainLogic.BrushVoxelData data = GetVoxNormalBrushData(terrain, brushShape, position, size, isoValueDelta);
            BrushHelper.DoSurfaceBrush(data, position, normal, brushHeight: brushHeight);
        }
        /// <summary>
        /// The height-map surface brush takes no isoValueDelta; 0 is stored in the data instead.
        /// </summary>
        public void DoSurfaceBrush(HeightMapTerrain terrain, BrushShape brushShape, Vector3 position, Vector3 size, Vector3 normal, float brushHeight)
        {
            VoxTerrainLogic.BrushHeightMapData data = GetHeightNormalBrushData(terrain, brushShape, position, size, 0);
            BrushHelper.DoSurfaceBrush(data, position, normal, brushHeight: brushHeight);
        }

        /// <summary>
        /// The shape is always Sphere whatever the caller wants. An erosion texture is fetched from
        /// BrushHelper on every call and passed with the surface normal.
        /// </summary>
        public void DoErosionBrush(VoxelTerrain terrain, Vector3 position, Vector3 size, float isoValueDelta, Vector3 normal)
        {
            BrushVoxelData data = GetVoxNormalBrushData(terrain, BrushShape.Sphere, position, size, isoValueDelta);
            BrushHelper.DoErosionBrush(data, normal, BrushHelper.GetRandomErosionTexture());
        }
        public void DoErosionBrush(HeightMapTerrain terrain, Vector3 position, Vector3 size, float isoValueDelta)
        {
            BrushHeightMapData data = GetHeightNormalBrushData(terrain, BrushShape.Sphere, position, size, isoValueDelta);
            BrushHelper.DoErosionBrush(data, BrushHelper.GetRandomErosionTexture());
        }

        /// <summary>
        /// Reached only through the public DoBuildBrush overload for voxel terrains.
        /// </summary>
        private void DoVoxelBuildBrush(VoxelTerrain terrain, BrushShape brushShape, Vector3 position, Vector3 size, float isoValueDelta)
        {
            BrushVoxelData data = GetVoxNormalBrushData(terrain, brushShape, position, size, isoValueDelta);
            BrushHelper.DoBuildBrush(data);
        }

        private void DoVoxelDigBrush(VoxelTerrain terrain, BrushShape brushShape, Vector3 position, Vector3 size, float isoValueDelta)
        {
            BrushVoxelData data = GetVoxNormalBrushData(terrain, brushShape, position, size, isoValueDelta);
            BrushHelper.DoDigBrush(data);
        }


        /// <summary>
        /// Reached only through the public DoBuildBrush overload for height-map terrains; the dig
        /// helpers below follow the same pattern.
        /// </summary>
        private void DoHeightBuildBrush(HeightMapTerrain terrain, BrushShape brushShape, Vector3 position, Vector3 size, float isoValueDelta)
        {
            BrushHeightMapData data = GetHeightNormalBrushData(terrain, brushShape, position, size, isoValueDelta);
            BrushHelper.DoBuildBrush(data);
        }

        private void DoHeightDigBrush(HeightMapTerrain terrain, BrushShape brushShape, Vector3 position, Vector3 size, float isoValueDelta)
        {
            BrushHeightMapData data = GetHeightNormalBrushData(terrain, brushShape, position, size, isoValueDelta);
            BrushHelper.DoDigBrush(data);
        }

        public void DoSmoothBrush(VoxelTerrain terrain, BrushShape brushShape, Vector3 position, Vector3 size, float isoValueDelta)
        {
            BrushVoxelData data = GetVoxNormalBrushData(terrain, brushShape, position, size, isoValueDelta);
            BrushHelper.DoSmoothBrush(data, position);
        }

        /// <summary>
        /// raise is stored in the isoValueDelta slot of the brush data.
        /// </summary>
        public void DoSmoothBrush(HeightMapTerrain terrain, BrushShape brushShape, Vector3 position, Vector3 size, float raise)
        {
            BrushHeightMapData data = GetHeightNormalBrushData(terrain, brushShape, position, size, raise);
            BrushHelper.DoSmoothBrush(data);
        }

        /// <summary>
        /// Always a sphere brush; unlike the height-map version, no texture is passed.
        /// </summary>
        public void DoRoughenBrush(VoxelTerrain terrain, Vector3 position, Vector3 size, float isoValueDelta)
        {
            BrushVoxelData data = GetVoxNormalBrushData(terrain, BrushShape.Sphere, position, size, isoValueDelta);
            BrushHelper.DoRoughenBrush(data);
        }

        /// <summary>
        /// A roughen texture is fetched from BrushHelper on each call and passed along with the
        /// sphere brush data.
        /// </summary>
        public void DoRoughenBrush(HeightMapTerrain terrain, Vector3 position, Vector3 size, float raise)
        {
            Texture2D texture = BrushHelper.GetRoughenTexture();

            BrushHeightMapData data = GetHeightNormalBrushData(terrain, BrushShape.Sphere, position, size, raise);
            BrushHelper.DoRoughenBrush(data, texture);
        }

        /// <summary>
        /// Sphere brush that passes the surface normal and the world position on to BrushHelper.
        /// </summary>
        private void DoRigidityBrush(VoxelTerrain terrain, Vector3 position, Vector3 size, Vector3 normal, float isoValueDelta)
        {
            BrushVoxelData data = GetVoxNormalBrushData(terrain, BrushShape.Sphere, position, size, isoValueDelta);
            BrushHelper.DoRigidityBrush(data, normal, position);
        }

        private void DoRigidityBrush(HeightMapTerrain terrain, Vector3 position, Vector3 size, float raise)
        {
            BrushHeightMapData data = GetHeightNormalBrushData(terrain, BrushShape.Sphere, position, size, raise);
            BrushHelper.DoRigidityBrush(data);
        }
        #endregion

        #endregion

        #region AutoCreateTerrain

        /// <summary>
        /// Overload without progress reporting.
        /// </summary>
        public IEnumerator AutoCreateTerrain(TerrainMap terrain, string biomeResourceId, string heightMapResourceId, float realSize, Action<bool> callback)
        {
            yield return AutoCreateTerrain(terrain, biomeResourceId, heightMapResourceId, realSize, callback, null);
        }

        /// <summary>
        /// Downloads the biome and the height map, waits on a flag set by their callback, and calls
        /// callback(false) when either is null. Otherwise it runs the shared generation coroutine.
        /// The wait ends only when LoadBiomeAndHeightMap calls back.
        /// </summary>
        public IEnumerator AutoCreateTerrain(TerrainMap terrain, string biomeResourceId, string heightMapResourceId, float realSize, Action<bool> callback, Action<float> progressCallback)
        {
            Biome biome = null;
            HeightMap heightMap = null;
            bool loadFinished = false;

            LoadBiomeAndHeightMap(biomeResourceId, heightMapResourceId, realSize, (Biome biome0, HeightMap heightMap0) =>
            {
                biome = biome0;
                heightMap = heightMap0;
                loadFinished = true;
            });
            yield return new WaitUntil(() => {
                return loadFinished;
            });

            if (biome == null || heightMap == null)
            {
                callback?.Invoke(false);
                yield break;
            }
            yield return AutoCreateTerrain(terrain, biome, heightMap, callback, progressCallback);
        }

        /// <summary>
        /// Overload without progress reporting.
        /// </summary>
        public IEnumerator AutoCreateTerrainWithFile(TerrainMap terrain, string biomeFilePath, string heightMapFilePath, float realSize, Action<bool> callback)
        {
            yield return AutoCreateTerrainWithFile(terrain, biomeFilePath, heightMapFilePath, realSize, callback, null);
        }

        /// <summary>
        /// Parses the biome file synchronously and uses only the first biome. A null path or an
        /// empty biome list calls callback(false). Note that the biome file is parsed before the
        /// height-map path is checked.
        /// </summary>
        public IEnumerator AutoCreateTerrainWithFile(TerrainMap terrain, string biomeFilePath, string heightMapFilePath, float realSize, Action<bool> callback, Action<float> progressCallback)
        {
            if (biomeFilePath == null)
            {
                callback?.Invoke(false);
                yield break;
            }
            List<Biome> biomeList = AutoCreateTerrainParams.CreateWithFile(biomeFilePath).Biomes;
            if (biomeList == null || biomeList.Count == 0)
            {
                callback?.Invoke(false);
                yield break;
            }

            if (heightMapFilePath == null)
            {
                callback?.Invoke(false);
                yield break;
            }

            Biome biome = biomeList[0];

            FileInfo fileInfo = new FileInfo(heightMapFilePath);

            // Seeded at opposite extremes so ImportR16 can narrow them through ref. The height
            // map's size is (realSize, max - min, realSize) with min as its base: elevations from
            // 120 to 520 and realSize 1024 give (1024, 400, 1024) with base 120.
            float minElevation = float.MaxValue;
            float maxElevation = float.MinValue;
            HeightMap heightMap = new ElevationMatrixHeightMap(HeightMapUtils.ImportR16(fileInfo, ref minElevation, ref maxElevation, 128f),
                new Vector3(realSize, maxElevation - minElevation, realSize), minElevation);
            yield return AutoCreateTerrain(terrain, biome, heightMap, callback, progressCallback);
        }

        public IEnumerator AutoCreateTerrain(TerrainMap terrain, Biome biome, HeightMap heightMap, Action<bool> callback)
        {
            yield return AutoCreateTerrain(terrain, biome, heightMap, callback, null);
        }

        /// <summary>
        /// Phase one starts every texture and decoration load at once. Each completion raises count
        /// and reports progress within [0, 0.5]: with 3 textures and 5 decorations total is 8, and
        /// the third completion reports 0.5·3/8 = 0.1875. Phase two builds the terrain data and
        /// applies it. Every load must call back exactly once, even on failure, or count never
        /// equals total and the wait never ends.
        /// </summary>
        public IEnumerator AutoCreateTerrain(TerrainMap terrain, Biome biome, HeightMap heightMap, Action<bool> callback, Action<float> progressCallback)
        {
            if (biome == null || heightMap == null)
            {
                callback?.Invoke(false);
                yield break;
            }

            // When both lists are empty total is 0; no callback runs, so there is no division by
            // zero, and the wait below passes at once.
            int total = biome.TextureParamsList.Count + biome.DecorationParamsList.Count;
            int count = 0;

            foreach (TextureParams textureParams in biome.TextureParamsList)
            {
                // An invalid id leaves TextureIndex unchanged but still counts toward progress. A
                // valid texture without a slot is applied first, so the index stored on the params
                // is a real slot.
                DownloadHelper.AddTexture(textureParams, (uint textureId) =>
                {
                    if (textureId != TextureManager.Instance.GetInvalidID())
                    {
                        if (MaterialMgr.Instance.GetTextureIndexByTextureID(textureId) == -1)
                        {
                            MaterialMgr.Instance.ApplyTextureByID(textureId);
                        }
                        textureParams.TextureIndex = MaterialMgr.Instance.GetTextureIndexByTextureID(textureId);
                    }
                    progressCallback?.Invoke(0.5f * (++count) / total);
                });
            }

            foreach (DecorationParams decorationParams in biome.DecorationParamsList)
            {
                // GPU decorations finish in two async stages, the download and then GPUInstancer's
                // load, and progress counts only after the second. The Plant is fetched before the
                // download, so the callbacks fill in that same object.
                if (decorationParams.isGPU)
                {
                    Plant plant = decorationParams.GetPlant();
                    DownloadHelper.AddGPUDec(decorationParams.JsonGuid, (GameObject decorationGameObject, string decorationGuid) =>
                    {
                        GPUInstancerDecManager.GetInstance().LoadGPUInstanceDec(decorationParams.JsonGuid, success =>
                        {
                            plant.Guid = decorationGuid;
                            plant.jsonGuid = decorationParams.JsonGuid;
                            plant.DecorationGameObject = decorationGameObject;
                            progressCallback?.Invoke(0.5f * (++count) / total);
                        });
                    });
                }
                else
                {
                    // Non-GPU decorations finish after the download alone and set only the guid
                    // and the template on the Plant.
                    Plant plant = decorationParams.GetPlant();
                    DownloadHelper.AddDecoration(decorationParams.JsonGuid, (GameObject decorationGameObject, string decorationGuid) =>
                    {
                        plant.Guid = decorationGuid;
                        plant.DecorationGameObject = decorationGameObject;
                        progressCallback?.Invoke(0.5f * (++count) / total);
                    });
                }
            }

            yield return new WaitUntil(() => {
                return count == total;
            });
            // Reports exactly 0.5 even when total is 0, so the midpoint is always reached before
            // phase two.
            progressCallback?.Invoke(0.5f);

            // Everything from here on runs synchronously in this frame, since no further yields
            // follow; the data is sized by the terrain's auto-create data size.
            AutoCreatedTerrainData autoCreatedTerrainData = new AutoCreatedTerrainData(heightMap, terrain.GetAutoCreateDataSize(), 0);
            autoCreatedTerrainData.SetBiome(biome);

            autoCreatedTerrainData.RefineHeightMap();
            progressCallback?.Invoke(0.55f);

            autoCreatedTerrainData.InitWeightDictAndVegetationFlagMatrix(64.0f, 64.0f);
            progressCallback?.Invoke(0.59f);

            // The fixed marks 0.55, 0.59 and 1 are reported after each step finishes, not while it
            // runs.
            terrain.ChangeFromHeightMap(autoCreatedTerrainData, false, null);
            progressCallback?.Invoke(1f);

            callback?.Invoke(true);
        }

        /// <summary>
        /// Loads the biome first. A null biome ends the chain with (null, null) without requesting
        /// the height map. A null height map is still reported together with the biome, so callers
        /// must check both.
        /// </summary>
        private void LoadBiomeAndHeightMap(string biomeResourceId, string heightMapResourceId, float realSize, Action<Biome, HeightMap> callback)
        {
            LoadBiome(biomeResourceId, (Biome biome) =>
            {
                if (biome == null)
                {
                    callback?.Invoke(null, null);
                    return;
                }

                LoadHeightMap(heightMapResourceId, realSize, (HeightMap heightMap) =>
                {
                    callback?.Invoke(biome, heightMap);
                });
            });
        }

        /// <summary>
        /// AssetBundleLoader downloads the resource to a local file; the callback receives the
        /// parsed first biome, or null when no path or no biomes come back.
        /// </summary>
        public void LoadBiome(string biomeResourceId, Action<Biome> callback)
        {
            AssetBundleLoader.Instance.GetDownLoadResource().LoadClimaticZoneFromNDR(biomeResourceId, (string biomeFilePath) =>
            {
                callback?.Invoke(LoadBiomeFromFile(biomeFilePath));
            });
        }

        /// <summary>
        /// Only the first biome in the file is returned. A null path or an empty list gives null.
        /// </summary>
        public Biome LoadBiomeFromFile(string biomeFilePath)
        {
            if (biomeFilePath == null)
            {
                return null;
            }
            List<Biome> biomeList = AutoCreateTerrainParams.CreateWithFile(biomeFilePath).Biomes;
            if (biomeList == null || biomeList.Count == 0)
            {
                return null;
            }
            return biomeList[0];
        }

        /// <summary>
        /// Downloads to a local file, then imports it synchronously in the download callback using
        /// realSize for the horizontal extent.
        /// </summary>
        public void LoadHeightMap(string heightMapResourceId, float realSize, Action<HeightMap> callback)
        {
            AssetBundleLoader.Instance.GetDownLoadResource().LoadHeightMapFromNDR(heightMapResourceId, (string heightMapFilePath) =>
            {
                callback?.Invoke(LoadHeightMapFromFile(heightMapFilePath, realSize));
            });
        }

        /// <summary>
        /// Same import as in AutoCreateTerrainWithFile: the vertical size is the elevation range
        /// found in the file and the base is the minimum elevation.
        /// </summary>
        public HeightMap LoadHeightMapFromFile(string heightMapFilePath, float realSize)
        {
            if (heightMapFilePath == null)
            {
                return null;
            }
            FileInfo fileInfo = new FileInfo(heightMapFilePath);
            float minElevation = float.MaxValue;
            float maxElevation = float.MinValue;
            return new ElevationMatrixHeightMap(HeightMapUtils.ImportR16(fileInfo, ref minElevation, ref maxElevation, 128f),
                new Vector3(realSize, maxElevation - minElevation, realSize), minElevation);
        }
        #endregion

        #region GetHeightMapFromBingMap
        public IEnumerator GetLatLongByLocation(string bingKey, string location, Action<bool, Vector2> callback)
        {
            yield return BingMapHelper.GetLatLongByLocation(bingKey, location, callback);
        }

        /// <summary>
        /// The components are swapped: latlong.y becomes X and latlong.x becomes Y of the centre
        /// handed to the elevation request. callback receives null when the returned matrix has
        /// zero rows or zero columns.
        /// </summary>
        public IEnumerator LoadHeightMapFromBingMap(string bingKey, Vector2 latlong, float zoomLevel, Vector3 realMapSize, Action<HeightMap> callback)
        {
            Vector2 eleVegCenter = new Vector2(latlong.y, latlong.x);
            yield return BingMapHelper.StartGetElevationHeightMap(bingKey, eleVegCenter, zoomLevel, realMapSize, null, delegate (Vector3 realSize, float[,] elevationData, float minElevation)
            {
                if (elevationData.GetLength(0) <= 0 || elevationData.GetLength(1) <= 0)
                {
                    callback?.Invoke(null);
                    return;
                }

                ElevationMatrixHeightMap elevationMatrixHeightMap = new ElevationMatrixHeightMap(elevationData, realSize, minElevation);
                callback?.Invoke(elevationMatrixHeightMap);
            });
        }
        #endregion

        #region AutoCreateTerrainWithLocation
        /// <summary>
        /// Uses Camera.main with a default zoom of 11 and a map size of 6400.
        /// </summary>
        [Obsolete("随时可能删除。")]
        public IEnumerator AutoCreateTerrainWithLocation(TerrainType terrainType, int terrainSize, int terrainHeight, string textureResourceId, string biomeFilePath,
            string bingKey, string location, Action<bool, TerrainMap> callback, Action<float> progressCallback, float zoomLevel = 11, float realMapSize = 6400f)
        {
            yield return AutoCreateTerrainWithLocation(terrainType, terrainSize, terrainHeight, textureResourceId, biomeFilePath,
            bingKey, location, callback, progressCallback, zoomLevel, realMapSize, Camera.main);
        }

        /// <summary>
        /// Runs in order: parse the biome file and take the first biome, check location, geocode
        /// it, fetch elevation with realMapSize on all three axes, load the texture, destroy any
        /// current terrain, wait one frame, create the terrain, then generate. Any early failure
        /// calls callback(false, null) and stops.
        /// </summary>
        [Obsolete("随时可能删除。")]
        public IEnumerator AutoCreateTerrainWithLocation(TerrainType terrainType, int terrainSize, int terrainHeight, string textureResourceId, string biomeFilePath,
            string bingKey, string location, Action<bool, TerrainMap> callback, Action<float> progressCallback, float zoomLevel, float realMapSize, Camera camera)
        {

            if (biomeFilePath == null)
            {
                callback?.Invoke(false, null);
                yield break;
            }
            List<Biome> biomeList = AutoCreateTerrainParams.CreateWithFile(biomeFilePath).Biomes;
            if (biomeList == null || biomeList.Count == 0)
            {
                callback?.Invoke(false, null);
                yield break;
            }
            Biome biome = biomeList[0];

            if (string.IsNullOrEmpty(location))
            {
                callback?.Invoke(false, null);
                yield break;
            }

            bool done = false;
            // Left null unless the geocode succeeds, so after the wait null marks failure even
            // though done is true.
            Vector2? latlong = null;
            yield return GetLatLongByLocation(bingKey, location, (bool success0, Vector2 latlong0) =>
            {
                if (success0)
                {
                    latlong = latlong0;
                }
                done = true;
            });
            yield return new WaitUntil(() => {
                return done;
            });
            if (latlong == null)
            {
                callback?.Invoke(false, null);
                yield break;
            }
            // Reset so the height-map wait below cannot pass on the geocode's flag.
            done = false;

            HeightMap heightMap = null;
            yield return LoadHeightMapFromBingMap(bingKey, latlong.Value, zoomLevel, Vector3.one * realMapSize, (HeightMap heightMap0) =>
            {
                if (heightMap0 != null)
                {
                    heightMap = heightMap0;
                }
                done = true;
            });
            yield return new WaitUntil(() => {
                return done;
            });
            if (heightMap == null)
            {
                callback?.Invoke(false, null);
                yield break;
            }

            // Null means still loading. A failed load is turned into id 0 so the wait ends and the
            // terrain is still created, with texture id 0.
            uint? textureId = null;
            LoadTexture(textureResourceId, (bool success, uint tempTextureId) =>
            {
                if (success)
                {
                    textureId = tempTextureId;
                }
                else
                {
                    textureId = 0;
                }
            });
            yield return new WaitUntil(() => {
                return textureId != null;
            });

            if (HasTerrain())
            {
                // DestroyTerrain may run the callback before it returns; the flag is then already
                // true and the wait is skipped.
                bool terrainDestroyed = false;
                DestroyTerrain(TerrainMap.GetInstance(), () =>
                {
                    terrainDestroyed = true;
                });
                if (!terrainDestroyed)
                {
                    yield return new WaitUntil(() => {
                        return terrainDestroyed;
                    });
                }
            }

            yield return null;
            TerrainMap terrain = CreateTerrain(terrainType, terrainSize, terrainHeight, textureId.Value, camera);

            // Reports the new terrain together with the generation result, so the terrain is
            // passed even when generation fails.
            yield return AutoCreateTerrain(terrain, biome, heightMap, (bool success) =>
            {
                callback?.Invoke(success, terrain);
            }, progressCallback);
        }
        #endregion

        #region AutoCreateTerrainWithFile
        /// <summary>
        /// Uses Camera.main as the camera.
        /// </summary>
        [Obsolete("随时可能删除。")]
        public IEnumerator AutoCreateTerrainWithFile(TerrainType terrainType, int terrainSize, int terrainHeight, string textureResourceId,
            string biomeFilePath, string heightMapFilePath, Action<bool, TerrainMap> callback, Action<float> progressCallback)
        {
            yield return AutoCreateTerrainWithFile(terrainType, terrainSize, terrainHeight, textureResourceId,
            biomeFilePath, heightMapFilePath, callback, progressCallback, Camera.main);
        }

        /// <summary>
        /// terrainSize is passed as realSize, so the height map's horizontal extent equals the
        /// created terrain's width. callback is invoked without a null check, unlike the
        /// location-based variant.
        /// </summary>
        [Obsolete("随时可能删除。")]
        public IEnumerator AutoCreateTerrainWithFile(TerrainType terrainType, int terrainSize, int terrainHeight, string textureResourceId,
            string biomeFilePath, string heightMapFilePath, Action<bool, TerrainMap> callback, Action<float> progressCallback, Camera camera)
        {
            if (biomeFilePath == null || heightMapFilePath == null)
            {
                callback(false, null);
                yield break;
            }

            uint? textureId = null;
            LoadTexture(textureResourceId, (bool success, uint tempTextureId) =>
            {
                if (success)
                {
                    textureId = tempTextureId;
                }
                else
                {
                    textureId = 0;
                }
            });
            yield return new WaitUntil(() => {
                return textureId != null;
            });

            if (HasTerrain())
            {
                bool terrainDestroyed = false;
                DestroyTerrain(TerrainMap.GetInstance(), () =>
                {
                    terrainDestroyed = true;
                });
                if (!terrainDestroyed)
                {
                    yield return new WaitUntil(() => {
                        return terrainDestroyed;
                    });
                }
            }

            yield return null;
            TerrainMap terrain = CreateTerrain(terrainType, terrainSize, terrainHeight, textureId.Value, camera);

            yield return AutoCreateTerrainWithFile(terrain, biomeFilePath, heightMapFilePath, terrainSize, (bool success) =>
            {
                callback(success, terrain);
            }, progressCallback);
        }
        #endregion

        #region Other
        public void SetGrooveAngle(TerrainMap terrain, int angle)
        {
            terrain.GrooveAngle = angle;
        }

        /// <summary>
        /// Writes a field on the global AreaWaterController, so the limit applies to every terrain.
        /// </summary>
        public void SetAreaWaterLimit(TerrainMap terrain, float percent)
        {
            AreaWaterController._Instance._maxAreaPercent = percent;
        }

        public void SetDirLight(TerrainMap terrainMap, Light dirLight)
        {
            terrainMap.UpdateDirLight(dirLight);
        }
        #endregion

        #region ReplaceMaterialsAndDecorations

        public void ReplaceTextures(TerrainMap terrain, List<KeyValuePair<string, string>> jsonResourceIdPairList, Action<bool[]> callback)
        {
            Replace(terrain, jsonResourceIdPairList, callback, ReplaceTexture);
        }

        public void ReplaceTexture(TerrainMap terrain, string oldJsonResourceId, string newJsonResourceId, Action<bool> callback)
        {
            terrain.ReplaceTexture(oldJsonResourceId, newJsonResourceId, callback);
        }

        public void ReplaceDecorations(TerrainMap terrain, List<KeyValuePair<string, string>> jsonResourceIdPairList, Action<bool[]> callback)
        {
            Replace(terrain, jsonResourceIdPairList, callback, ReplaceDecoration);
        }

        public void ReplaceDecoration(TerrainMap terrain, string oldJsonResourceId, string newJsonResourceId, Action<bool> callback)
        {
            terrain.ReplaceDecoration(oldJsonResourceId, newJsonResourceId, callback);
        }

        public void ReplaceDecorationsMaterials(TerrainMap terrain, List<KeyValuePair<string, string>> jsonResourceIdPairList, Action<bool[]> callback)
        {
            Replace(terrain, jsonResourceIdPairList, callback, ReplaceDecorationMaterials);
        }

        public void ReplaceDecorationMaterials(TerrainMap terrain, string oldJsonResourceId, string newJsonResourceId, Action<bool> callback)
        {
            terrain.ReplaceDecorationMaterials(oldJsonResourceId, newJsonResourceId, callback);
        }

        /// <summary>
        /// Calls replacer once per pair and collects the results by input index. callback fires
        /// once, after the last reply. A null or empty list gives an empty array immediately.
        /// callback is invoked without a null check, and a replacer that never replies means
        /// callback never fires.
        /// </summary>
        private void Replace(TerrainMap terrain, List<KeyValuePair<string, string>> jsonResourceIdPairList, 
            Action<bool[]> callback, Action<TerrainMap, string, string, Action<bool>> replacer)
        {
            if (jsonResourceIdPairList == null || jsonResourceIdPairList.Count == 0)
            {
                callback(new bool[0]);
                return;
            }

            int total = jsonResourceIdPairList.Count;
            bool[] result = new bool[total];
            int count = 0;
            for (int i = 0; i < total; ++i)
            {
                // A fresh copy per iteration; a lambda capturing the for-loop variable i would
                // share one variable and see its final value.
                int j = i;
                var pair = jsonResourceIdPairList[i];
                replacer(terrain, pair.Key, pair.Value, (bool success) => 
                {
                    result[j] = success;
                    // Replies can come in any order; whichever arrives last completes the array
                    // and triggers callback. If every reply is synchronous, callback runs before
                    // Replace returns.
                    if (++count == total)
                    {
                        callback(result);
                    }
                });
            }
        }
        #endregion

        #region Collider
        /// <summary>
        /// With a terrain present the change goes through the manager's SetUseAllCollider; without
        /// one only the manager's flag is stored.
        /// </summary>
        public void SetAllColliderEnabled(bool enabled)
        {
            if (HasTerrain())
            {
                TerrainMgr.Instance.SetUseAllCollider(enabled);
                return;
            }

            TerrainMgr.Instance.IsUseAllCollider = enabled;
        }
        
        /// <summary>
        /// Sets the manager's flag and the given terrain together.
        /// </summary>
        public void SetAllColliderEnabled(TerrainMap terrain, bool enabled)
        {
            TerrainMgr.Instance.IsUseAllCollider = enabled;
            terrain.SetUseAllCollider(enabled);
        }
        #endregion

        #region Save&Load

        /// <summary>
        /// Both files share one prefix: for directory "maps" and name "island" the outputs are
        /// "maps/island.assetbundle.config" and "maps/island.NewVoxelTerra".
        /// </summary>
        private static readonly string TERRAIN_CONFIG_FILE_EXTENSION = ".assetbundle.config";
        private static readonly string TERRAIN_DATA_FILE_EXTENSION = ".NewVoxelTerra";

        /// <summary>
        /// Refuses when the terrain is null or destroyed (a destroyed Unity object converts to
        /// false), when the directory is missing, or when either output file already exists, so
        /// existing files are never overwritten. result holds the error text, or the config path on
        /// success. The save itself is called on TerrainMap.GetInstance().
        /// </summary>
        public bool SaveTerrain(TerrainMap terrain, string dirPath, string filenameWithoutExtension, out string result)
        {
            if (!terrain)
            {
                result = "TerrainMap is not exists.";
                return false;
            }

            DirectoryInfo dir = new DirectoryInfo(dirPath);
            if (!dir.Exists)
            {
                result = dirPath + " is not exists.";
                return false;
            }
            string prefixFilePath = Path.Combine(dir.FullName, filenameWithoutExtension);

            string terrainConfigFilePath = prefixFilePath + TERRAIN_CONFIG_FILE_EXTENSION;
            if (File.Exists(terrainConfigFilePath))
            {
                result = terrainConfigFilePath + " is exists.";
                return false;
            }

            string terrainDataFilePath = Path.Combine(dir.FullName, filenameWithoutExtension + TERRAIN_DATA_FILE_EXTENSION);
            if (File.Exists(terrainDataFilePath))
            {
                result = terrainDataFilePath + " is exists.";
                return false;
            }

            TerrainMap.GetInstance().SaveToFile(terrainDataFilePath, prefixFilePath, dirPath);

            result = terrainConfigFilePath;

            return true;
        }

        /// <summary>
        /// A missing config file logs an error and reports (false, null). The config file's own
        /// directory is passed as the load folder, and loading runs in Edit mode. On success
        /// callback receives the singleton TerrainMap.
        /// </summary>
        public void LoadLocalTerrain(string configFilePath, Action<bool, TerrainMap> callback)
        {
            FileInfo configFile = new FileInfo(configFilePath);
            if (!configFile.Exists)
            {
                Debug.LogErrorFormat("{0} is not exists.", configFilePath);
                callback?.Invoke(false, null);
                return;
            }

            string configFileFolder = configFile.Directory.FullName;

            TerrainMgr.Instance.Load(configFilePath, configFileFolder, RuntimeMode.Edit, (bool bSuccess) =>
            {
                if (bSuccess)
                {
                    callback?.Invoke(bSuccess, TerrainMap.GetInstance());
                }
                else
                {
                    callback?.Invoke(bSuccess, null);
                }
            });
        }

        #endregion

        #region Region

        /// <summary>
        /// Same box query as RemoveDecorations, but the decorations stay on the terrain.
        /// </summary>
        public List<GameObject> GetRegionDecorations(TerrainMap terrain, Vector3 position, Vector3 size)
        {
            List<GameObject> resultList = new List<GameObject>();

            Bounds bounds = new Bounds(position, size);
            DecorationObject[] decarationArray = terrain.GetInside(bounds);

            if (decarationArray != null && decarationArray.Length > 0)
            {
                for (int i = 0; i < decarationArray.Length; ++i)
                {
                    resultList.Add(decarationArray[i].Object);
                }
            }

            return resultList;
        }


        /// <summary>
        /// Queries the global AreaWaterManager with a box centred on position with full size, so
        /// all registered area waters count regardless of the terrain passed.
        /// </summary>
        public List<GameObject> GetRegionAreaWaters(TerrainMap terrain, Vector3 position, Vector3 size)
        {
            List<GameObject> resultList = new List<GameObject>();

            Bounds bounds = new Bounds(position, size);
            List<AreaWater> areaWaters = AreaWaterManager._Instance.GetInside(ref bounds);

            foreach (AreaWater water in areaWaters)
            {
                resultList.Add(water._obj);
            }

            return resultList;
        }
        #endregion

        #region Water

        #region AreaWater_Level
        /// <summary>
        /// The area-water wrappers below share one rule: a null terrain logs a warning and returns
        /// false; otherwise the terrain's result is returned.
        /// </summary>
        public bool InitAreaWaterRefectionLayerMask(TerrainMap terrain, HashSet<TerrainLayer> _waterLayers)
        {
            if (terrain == null)
            {
                Debug.LogWarning("传入的地形实例不存在");
                return false;
            }

            return terrain.InitAreaWaterRefectionLayerMask(_waterLayers);
        }

        public bool SetAreaWaterReflectionLayerMask(TerrainMap terrain, HashSet<TerrainLayer> _waterLayers)
        {
            if (terrain == null)
            {
                Debug.LogWarning("传入的地形实例不存在");
                return false;
            }

            return terrain.SetAreaWaterReflectionLayerMask(_waterLayers);
        }

        public bool InitAreaWaterDisplacements(TerrainMap terrain, bool disableDisplacement)
        {
            if (terrain == null)
            {
                Debug.LogWarning("传入的地形实例不存在");
                return false;
            }

            return terrain.InitAreaWaterDisplacements(disableDisplacement);
        }

        public bool InitAreaWaterFourierSize(TerrainMap terrain, FOURIER_SIZE fourierSize)
        {
            if (terrain == null)
            {
                Debug.LogWarning("传入的地形实例不存在");
                return false;
            }

            return terrain.InitAreaWaterFourierSize(fourierSize);
        }

        /// <summary>
        /// The terrain call returns nothing, so success here only means the terrain was not null.
        /// </summary>
        public bool InitAreaWaterNumberOfGrids(TerrainMap terrain, int numberOfGrid)
        {
            if (terrain == null)
            {
                Debug.LogWarning("地形实例不存在");
                return false;
            }
            terrain.InitAreaWaterNumberOfGrids(numberOfGrid);
            return true;
        }
        public bool SetAreaWaterNumberOfGrids(TerrainMap terrain, int numberOfGrid)
        {
            if (terrain == null)
            {
                Debug.LogWarning("地形实例不存在");
                return false;
            }
            return terrain.SetAreaWaterNumberOfGrids(numberOfGrid);
        }

        public bool SetAreaWaterDisplacements(TerrainMap terrain, bool disableDisplacement)
        {
            if (terrain == null)
            {
                Debug.LogWarning("地形实例不存在");
                return false;
            }

            return terrain.SetWaterDisplacements(disableDisplacement);
        }

        /// <summary>
        /// Checks the terrain argument, then applies the value to TerrainMap.GetInstance().
        /// </summary>
        public bool SetAreaWaterFourierSize(TerrainMap terrain, FOURIER_SIZE fourierSize)
        {
            if (terrain == null)
            {
                Debug.LogWarning("地形实例不存在");
                return false;
            }

            return TerrainMap.GetInstance().SetAreaWaterFourierSize(fourierSize);
        }
        #endregion


        #region Ocean_Level

        /// <summary>
        /// Null terrain logs a warning and returns false; otherwise the terrain's result is
        /// returned.
        /// </summary>
        public bool InitOceanRefectionLayerMask(TerrainMap terrain, HashSet<TerrainLayer> _oceanLayers)
        {

            if (terrain == null)
            {
                Debug.LogWarning("地形实例不存在");
                return false;
            }

            return terrain.InitOceanRefectionLayerMask(_oceanLayers);
        }

        /// <summary>
        /// Takes no terrain; it checks HasTerrain and acts on the singleton. The Set* ocean methods
        /// below follow the same pattern but log errors instead of warnings.
        /// </summary>
        public bool SetOceanRefectionLayerMask(HashSet<TerrainLayer> _oceanLayers)
        {
            if (!HasTerrain())
            {
                Debug.LogWarning("地形实例不存在");
                return false;
            }

            return TerrainMap.GetInstance().SetOceanRefectionLayerMask(_oceanLayers);
        }

        public bool InitOceanDisplacements(TerrainMap terrain, bool disableDisplacement)
        {
            if (terrain == null)
            {
                Debug.LogError("地形实例不存在");
                return false;
            }

            return terrain.InitOceanDisplacements(disableDisplacement);
        }

        public bool InitOceanFourierSize(TerrainMap terrain, FOURIER_SIZE fourierSize)
        {
            if (terrain == null)
            {
                Debug.LogError("地形实例不存在");
                return false;
            }

            return terrain.InitOceanFourierSize(fourierSize);
        }

        /// <summary>
        /// Forwards the count to the terrain's InitOceanNumberOfGrids.
        /// </summary>
        public bool InitOceanNumberOfGuid(TerrainMap terrain, int numberOfGuid)
        {
            if (terrain == null)
            {
                Debug.LogError("地形实例不存在");
                return false;
            }

            return terrain.InitOceanNumberOfGrids(numberOfGuid);
        }

        public bool SetOceanNumberOfGuid(int numberOfGuid)
        {
            if (!HasTerrain())
            {
                Debug.LogError("地形还未创建");
                return false;
            }

            return TerrainMap.GetInstance().SetOceanNumberOfGuid(numberOfGuid);
        }

        public bool SetOceanDisplacements(bool disableDisplacement)
        {

            if (!HasTerrain())
            {
                Debug.LogError("地形还未创建");
                return false;
            }

            return TerrainMap.GetInstance().SetOceanDisplacements(disableDisplacement);
        }

        public bool SetOceanFourierSize(FOURIER_SIZE fourierSize)
        {
            if (!HasTerrain())
            {
                Debug.LogError("地形还未创建");
                return false;
            }

            return TerrainMap.GetInstance().SetOceanFourierSize(fourierSize);
        }
        #endregion
        #endregion
        #region Material
        /// <summary>
        /// Builds one entry per decoration guid on the singleton terrain, holding its instance
        /// count and template name. Every guid is expected to have a template in
        /// DecorationTemplateMgr, since the template's name is read without a null check.
        /// </summary>
        public List<DecorationTotalParam> GetAllDecorationTotal()
        {
            List<DecorationTotalParam> result = new List<DecorationTotalParam>();
            Dictionary<string, List<DecorationObject>> DecDic = TerrainMap.GetInstance().GetAllDecortions();
            foreach (KeyValuePair<string, List<DecorationObject>> item in DecDic)
            {
                DecorationTotalParam param = new DecorationTotalParam();
                var decList = item.Value;
                param.decGuid = item.Key;
                param.decTotal = decList.Count;
                GameObject dectemplate = DecorationTemplateMgr.GetInstance().GetTemplate(param.decGuid);
                param.decName = dectemplate.name;
                result.Add(param);
            }
            return result;

        }

        /// <summary>
        /// Forwards to the singleton. The scale bounds default to 1, which gives every placed
        /// instance scale 1.
        /// </summary>
        public bool ChangeDecoraionTotal(string decGuid, int total, float fMaxScale = 1f, float fMinScale = 1f)
        {
            return TerrainMap.GetInstance().ChangeDecoraionTotal(decGuid, total, fMaxScale, fMinScale);
        }



        /// <summary>
        /// Stored on the manager; this method does not touch any existing terrain.
        /// </summary>
        public void SetMaxTexture(int maxTexture)
        {
            TerrainMgr.Instance.MaxTexture = maxTexture;
        }






        #endregion

        #region 对外提供地形高度获取及地形Water海拔获取。

        /// <summary>
        /// Only X and Z are used; height is whatever the terrain writes, and the return value says
        /// whether it found one.
        /// </summary>
        public bool GetTerrainHeight(TerrainMap terrain, float posX, float posZ, out float height)
        {
            return terrain.TryGetHeight(new Vector2(posX, posZ), out height);
        }


        /// <summary>
        /// Returns the higher of the area-water and ocean surfaces. NaN means nothing found yet.
        /// The (int) casts truncate toward zero, so (3.9, -2.7) samples area water at (3, -2). The
        /// ocean is considered only while it is shown, and false is returned only when neither
        /// gives a height.
        /// </summary>
        public bool GetWaterHeight(TerrainMap terrain, float posX, float posZ, out float height)
        {
            height = float.NaN;
            areaWaterHelper.GetAreaWaterHeight(terrain, (int)posX, (int)posZ, 1.0f, ref height);

            if (terrain._IsShowOcean)
            {
                if (float.IsNaN(height) || CetoWaterMannager.Instance.oceanInstance.level > height)
                {
                    height = CetoWaterMannager.Instance.oceanInstance.level;
                }
            }

            if (!float.IsNaN(height))
            {
                return true;
            }
            return false;

        }
		
        /// <summary>
        /// Forwards the brush footprint to the height-map terrain and returns its vertex list.
        /// </summary>
        public List<Vector3> GetHeightMapTerrainVertices(HeightMapTerrain terrain, BrushShape brushShape, Vector3 position, Vector3 size)
        {
            return terrain.GetVertices(brushShape, position, size);
        }


        /// <summary>
        /// 获取在某个位置上的纹理
        /// </summary>
        public List<TextureInfoStruct> GetTextureUseInTerrain(TerrainMap terrain, Vector3 worldPosition)
        {
            // Returns null when the terrain has no height at this X/Z (the height itself is not
            // used) or when MaterialMgr returns no infos. Slot indices under the position are
            // mapped to TextureInfo, then each id's name comes from the TextureManager database.
            float height;
            if (!terrain.TryGetHeight(new Vector2(worldPosition.x, worldPosition.z), out height))
            {
                return null;
            }

            List<int> textureIdList = new List<int>();
            int topLayer = 0;
            terrain.GetTextureIdListByWorldPos(worldPosition, ref textureIdList, ref topLayer);
            List<TextureInfo> textureInfos = MaterialMgr.Instance.GetTextureInfoListByIndexList(textureIdList);
            if (textureInfos != null)
            {
                List<TextureInfoStruct> result = new List<TextureInfoStruct>();
                foreach (var textureInfo in textureInfos)
                {
                    TextureInfoStruct textureInfoStruct = new TextureInfoStruct();
                    textureInfoStruct.uid = textureInfo.uTextureID;
                    TextureDataBase dataBase = TextureManager.Instance.GetTextureDataBase(textureInfo.uTextureID);
                    textureInfoStruct.name = dataBase.strName;
                    result.Add(textureInfoStruct);
                }
                return result;
            }
            return null;

        }
		
		/// <summary>
		/// Null terrain logs a warning and returns false; otherwise the terrain's result is
		/// returned.
		/// </summary>
		public bool SetOceanLevel(TerrainMap terrain, float level) {
			if (terrain == null)
            {
                Debug.LogWarning("TerrainModule Warring : terrrain is null");
                return false;
            }
			return terrain.SetOceanLevel(level);
		}
		
		/// <summary>
		/// Same null check; the area-water object, anchor point and area percent go to the terrain
		/// unchanged.
		/// </summary>
		public bool SetAreaWaterLevel(TerrainMap terrain, GameObject areaWaterObj, Vector3 waterAnchorPoint, float maxAreaPercent) {
			if (terrain == null)
            {
                Debug.LogWarning("TerrainModule Warring : terrrain is null");
                return false;
            }
			return terrain.SetAreaWaterLevel(areaWaterObj, waterAnchorPoint, maxAreaPercent);
		}
        #endregion
    }
}
