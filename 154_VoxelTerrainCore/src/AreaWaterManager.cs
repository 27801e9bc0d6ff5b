/*
 * Tracks the water volumes placed in the voxel world and works out which one the camera is under.
 * Creation takes the Android path, storing each water's mobile component in _MobileWaters, or the
 * other-platform path, storing its AreaWater in _AreaWaters; Update follows the same split. On
 * Android it feeds the lowest water above the camera to the caustics effect. Elsewhere it records
 * enter and leave changes in stateChanged and applies them on the next Update through
 * CameraInSomeAreaWater, which moves CetoWaterMannager's active waterInstance. Chunk helpers share
 * currentChunk, so GetChunkBorder must run before TryGetCurrentRealPos or TryGetIsoValue.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using VoxelTerrainCore.Water;
using VoxelTerrainCore.Ceto;

namespace VoxelTerrainCore
{
    /// <summary>
    /// 区域水管理器：
    /// _instance
    /// DelAllAreaWater()
    /// CreateAreaWaterByData(ref AreaWater data)
    /// CreateAreaWaterByFileData(WaterInfo info, bool _IsNeedReBindScript=false)
    /// CreateGridMesh(Vector3i center, Vector3i pos, out Vector3[] vertecie)
    /// SavePicture(int width, int height, Color[] colors, string path)
    /// Update()
    /// CheckInWater()
    /// CullingWaters(ref RaycastHit[] waterHits)
    /// CameraInSomeAreaWater()
    /// GetAreaWaterByObj(GameObject hitObj)
    /// GetObjByCreatPos(Vector3i creatPos)
    /// AddUnderOceanPos(Vector3i pos, AreaWater areaWater)
    /// RemoveUnderOceanPos(Vector3i pos)
    /// GetUnderOceanPos()
    /// GetUnderOceanWaterParam(Vector3i pos)
    /// 数据字段：_AreaWaters, _MobileWaters, UponWater, InToWater, cPos, locPos, underOceanPos, underOceanWaterParam, _border, _collectedChunks, _collectedBlocks
    /// </summary>
    /// <summary>
    /// 区域水管理器
    /// </summary>
    public class AreaWaterManager
    {
        /// <summary>
        /// Backing field for the lazily created instance returned by _Instance.
        /// </summary>
        private static AreaWaterManager _instance;

        public GameObject UponSomeWater;

        /// <summary>
        /// GameObject of the area water the camera is inside, set by Update; CameraInSomeAreaWater
        /// reads it to choose between the entering and leaving paths.
        /// </summary>
        public GameObject IntoSomeWater;

        /// <summary>
        /// Result of CheckInWater for the current Update, or null when no area water contains the
        /// camera.
        /// </summary>
        public AreaWater IntoAreaWater;

        /// <summary>
        /// Area water found on the previous Update, compared with IntoAreaWater so that staying in
        /// one water does not raise stateChanged again.
        /// </summary>
        public AreaWater LastAreaWater;

        public bool _IsEditMode;

        public bool _IsInWater;

        public bool _IsNeedReBindScript;  // 是否需要重新绑定

        #region 变量

        /// <summary>
        /// CreateComplete is the only value this class raises, always with the AreaWater and false
        /// as arguments.
        /// </summary>
        public enum CallBackType 
        {
            OverflowSurface,
            OverflowVolume,
            ShowLoading,
            EndLoading,
            UpdateLoading,
            CreateComplete,
        }

        public delegate void CameraIntoAreaWaterHandler(AreaWater areaWater);

        public delegate void CameraOutAreaWaterHandler();

        public delegate void CreateAreaWaterCallBackHandler(CallBackType text, params object[] objs);

        public delegate void UpdateAreaWaterHeightHandler(float height);

        /// <summary>
        /// Area waters created on non-Android platforms, keyed by their water GameObject.
        /// CullingWaters and CameraInSomeAreaWater index it directly, so any object they look up
        /// must be a key.
        /// </summary>
        public Dictionary<GameObject, AreaWater> _AreaWaters =
            new Dictionary<GameObject, AreaWater>();

        /// <summary>
        /// Waters created on Android, keyed by GameObject, read only by the Android branch of
        /// Update.
        /// </summary>
        public Dictionary<GameObject, MobileWaterComponent> _MobileWaters =
           new Dictionary<GameObject, MobileWaterComponent>();

        public List<GameObject> UponWater = new List<GameObject>();

        public List<GameObject> InToWater = new List<GameObject>();

        /// <summary>
        /// Chunk position computed by the latest GetChunkBorder call.
        /// </summary>
        private Vector3i cPos = new Vector3i(0, 0, 0);

        private Vector3i locPos = new Vector3i(0, 0, 0);

        /// <summary>
        /// Positions registered by AddUnderOceanPos; kept in step with underOceanWaterParam by the
        /// add and remove methods.
        /// </summary>
        private List<Vector3i> underOceanPos = new List<Vector3i>();

        private Dictionary<Vector3i, AreaWaterParam> underOceanWaterParam = new Dictionary<Vector3i, AreaWaterParam>();

        public bool control;

        public bool isIntoSomeWater;

        /// <summary>
        /// Set by Update when the camera's water changes and consumed on the next Update. While no
        /// area water contains the camera it is set again on every Update, so CameraInSomeAreaWater
        /// then runs on each Update.
        /// </summary>
        public bool stateChanged;

        public CameraIntoAreaWaterHandler _CameraIntoAreaWaterEvent;

        public CameraOutAreaWaterHandler _CameraOutAreaWaterEvent;

        public Action<AreaWater> _ReBindHighlightingEvent;

        public UpdateAreaWaterHeightHandler _UpdateAreaWaterHeightEvent;

        public CreateAreaWaterCallBackHandler _CreateAreaWaterCallBackEvent;

        /// <summary>
        /// Texture reused by SavePicture; it is created with the size from the first call only.
        /// </summary>
        private Texture2D image;

        /// <summary>
        /// Water GameObject the camera was last inside. When it is set, the leaving path and the
        /// switch to another water raise _ReBindHighlightingEvent for it.
        /// </summary>
        private GameObject lastIntoWater;       

        /// <summary>
        /// 初始化边界集合
        /// </summary>
        private HashSet<Vector3i> _border =
            new HashSet<Vector3i>();

        /// <summary>
        /// 收集到的Chunk
        /// </summary>
        private Dictionary<Vector3i, Chunk> _collectedChunks =
            new Dictionary<Vector3i, Chunk>();

        /// <summary>
        /// 收集到的Chunk
        /// </summary>
        public Dictionary<Vector3i, bool[,,]> _collectedBlocks =
            new Dictionary<Vector3i, bool[,,]>();

        /// <summary>
        /// Chunk found by the latest GetChunkBorder call. TryGetCurrentRealPos and TryGetIsoValue
        /// fall back to defaults while it is null.
        /// </summary>
        private Chunk currentChunk;

        /// <summary>
        /// 重置收集到的数据
        /// </summary>
        public void ResetCollectedList()
        {
            // Clears only the caches, so currentChunk keeps pointing at the last chunk looked up.
            _collectedChunks.Clear();
            _collectedBlocks.Clear();
        }

        /// <summary>
        /// 获得当前玩家位置所在的Chunk,并返回边界坐标
        /// </summary>
        /// <param name="currentBlock"></param>
        /// <param name="xMax"></param>
        /// <param name="yMax"></param>
        /// <param name="zMax"></param>
        public void GetChunkBorder(Vector3i currentBlock, out int xMax, out int yMax, out int zMax)
        {
            // Each chunk position is looked up in the terrain once; whatever GetChunkEx returns,
            // null included, is cached and reused until ResetCollectedList.
            cPos = VoxelMap.BlockPosToChunkPos(currentBlock);
            if (!_collectedChunks.TryGetValue(cPos, out currentChunk))
            {
                currentChunk = TerrainMap.GetInstance<VoxelTerrain>().GetChunkEx(cPos);
                _collectedChunks.Add(cPos, currentChunk);
            }
            // The outputs are the chunk's first block index on each axis. With N blocks per axis,
            // chunk (2,0,-1) gives (2N, 0, -N).
            xMax = cPos.x * VoxelMap.BlockNumPerAxisInAChunk;
            yMax = cPos.y * VoxelMap.BlockNumPerAxisInAChunk;
            zMax = cPos.z * VoxelMap.BlockNumPerAxisInAChunk;
        }

        /// <summary>
        /// 判断当前Chunk是否存在
        /// 存在，则根据Block位置，将坐标转换成真实的3D坐标
        /// </summary>
        /// <param name="currentBlock"></param>
        /// <returns></returns>
        public Vector3 TryGetCurrentRealPos(Vector3i blockPos)
        {
            // Without a chunk, the position is the block index scaled by BlockSize, with no
            // per-chunk adjustment.
            if (currentChunk != null)
            {
                return currentChunk.TryGetRealPos(blockPos);
            }
            return blockPos * VoxelMap.BlockSize; ;
        }

        /// <summary>
        /// 当前Chunk判断是否等于空，不等于继续判断是否包含字典中，设置isoValue和isVert参数，不等于继续设置isoValue>0，false
        /// </summary>
        /// <param name="blockPos"></param>
        /// <param name="isoValue"></param>
        /// <param name="isVert"></param>
        public void TryGetIsoValue(Vector3i blockPos, out float isoValue, out bool isVert)
        {
            // Without a chunk, the block is reported with isoValue 1 and isVert false.
            if (currentChunk != null)
            {
                currentChunk.TryGetIsoValue(blockPos, out isoValue, out isVert);
                return;
            }
            isoValue = 1;
            isVert = false;
        }

        #endregion

        #region 方法

        public static AreaWaterManager _Instance
        {
            get
            {
                // Created on first access, with a log line, and then reused for the life of the
                // process.
                if (_instance == null)
                {
                    Debug.Log("重新实例化AreaWaterManager");
                    _instance = new AreaWaterManager();
                }
                return _instance;
            }
        }

        /// <summary>
        /// 删除所有的区域水对象
        /// </summary>
        public void DelAllAreaWater()
        {
            // Destroys every registered water object and empties both maps. Only the camera enter,
            // camera leave and height events are cleared; the creation callback and highlighting
            // event stay bound.
            if (_AreaWaters != null && _AreaWaters.Count > 0)
            {
                foreach (var item in _AreaWaters)
                {
                    UnityEngine.Object.Destroy(item.Key);
                }
            }
            _AreaWaters.Clear();

            if (_MobileWaters != null && _MobileWaters.Count > 0)
            {
                foreach (var item in _MobileWaters)
                {
                    UnityEngine.Object.Destroy(item.Key);
                }
            }
            _MobileWaters.Clear();

            _CameraIntoAreaWaterEvent = null;
            _CameraOutAreaWaterEvent = null;
            _UpdateAreaWaterHeightEvent = null;
        }

        /// <summary>
        /// 创建区域水
        /// </summary>
        /// <param name="data">区域水数据</param>
        /// <returns></returns>
        public void CreateAreaWaterByData(ref AreaWater data)
        {
            // A water that already has an object only rebuilds its ProjectedGrid meshes from
            // _area; it is not registered again and no callback is raised.
            if (data._obj != null)
            {
                data._obj.GetComponent<ProjectedGrid>().UpdateWaterMeshes(data._area);
                return;
            }
            AreaWater areaWater = data;

            Vector3i createPos = areaWater._createPos;

            // The object returned by the Ceto manager becomes the key under which the water is
            // stored.
            var obj = CetoWaterMannager.Instance.CreateACetoWater(areaWater, createPos);

            if (_AreaWaters != null)
            {
                // Dictionary.Add throws if this object is already registered.
                _AreaWaters.Add(obj, areaWater);
            }
            
            if (_CreateAreaWaterCallBackEvent != null)
            {
                Debug.Log("历史操作回调");
                _CreateAreaWaterCallBackEvent(CallBackType.CreateComplete, areaWater, false);
            }
        }

        /// <summary>
        /// 根据文件数据创建区域水
        /// </summary>
        /// <param name="info"></param>
        public void CreateAreaWaterByFileData(WaterInfo info, bool _IsNeedReBindScript = false)
        {
            AreaWater areaWater = new AreaWater(info);

            Vector3i createPos = info.createPos;
            // The Ceto manager is initialised before either platform path creates its water.
            TerrainMap.GetInstance().InitCetoWaterManager();
            GameObject waterObj;
            WaterSystem waterSystem = new WaterSystem();
            // Android waters go to _MobileWaters and also enable the sky reflection probe and
            // caustics effect. Other platforms store the AreaWater in _AreaWaters, which is what
            // CheckInWater and CullingWaters read.
            if (Application.platform == RuntimePlatform.Android)
            {
                TerrainMap.GetInstance().EnableSkyReflectionProbe();
                Debug.LogWarning("Mobile_AreaWater");
                waterObj = waterSystem.CreateWater("Mobile_AreaWater", areaWater, createPos);

                MobileWaterComponent mobileWater = waterObj.GetComponent<MobileWaterComponent>();

                mobileWater.InitWithMobileWaterInfo(info);

                TerrainMap.GetInstance().AddCausticsImageEffect();
                _MobileWaters.Add(waterObj, mobileWater);
                if (_CreateAreaWaterCallBackEvent != null)
                {
                    _CreateAreaWaterCallBackEvent(CallBackType.CreateComplete, areaWater, false);
                }
            }
            else
            {
                Debug.LogWarning("PC_AreaWater");
                waterObj = waterSystem.CreateWater("PC_AreaWater", areaWater, createPos);

                areaWater.InitWithWaterInfo(info);

                if (_AreaWaters != null)
                {
                    _AreaWaters.Add(waterObj, areaWater);
                }

                if (_CreateAreaWaterCallBackEvent != null)
                {
                    _CreateAreaWaterCallBackEvent(CallBackType.CreateComplete,areaWater,false);
                }
            }
            // Stored after creation, so the flag from the most recent call wins.
            this._IsNeedReBindScript = _IsNeedReBindScript;
        }


        /// <summary>
        /// 创建网格划分
        /// </summary>
        /// <param name="center"></param>
        /// <param name="pos"></param>
        /// <param name="vertecie"></param>
        private void CreateGridMesh(Vector3i center, Vector3i pos, out Vector3[] vertecie)
        {
            // Builds a 0.5-unit square at height pos.y centred on pos scaled by BlockSize, made
            // relative to center. Corners go x-/z-, x-/z+, x+/z-, x+/z+, so indices 1 and 2 are
            // diagonal. With pos equal to center the corners are (-0.25,0,-0.25), (-0.25,0,0.25),
            // (0.25,0,-0.25), (0.25,0,0.25).
            vertecie = new Vector3[4];
            //按逆时针依次设置,第一个点
            vertecie[0] = new Vector3(
                pos.x * VoxelMap.BlockSize - 0.25f,
                pos.y * VoxelMap.BlockSize,
                pos.z * VoxelMap.BlockSize - 0.25f
            ) - center * VoxelMap.BlockSize;
            //第二个点
            vertecie[1] = new Vector3(
                pos.x * VoxelMap.BlockSize - 0.25f,
                pos.y * VoxelMap.BlockSize,
                pos.z * VoxelMap.BlockSize + 0.25f
            ) - center * VoxelMap.BlockSize;
            //第三个点
            vertecie[2] = new Vector3(
                pos.x * VoxelMap.BlockSize + 0.25f,
                pos.y * VoxelMap.BlockSize,
                pos.z * VoxelMap.BlockSize - 0.25f
            ) - center * VoxelMap.BlockSize;
            //第四个点
            vertecie[3] = new Vector3(
                pos.x * VoxelMap.BlockSize + 0.25f,
                pos.y * VoxelMap.BlockSize,
                pos.z * VoxelMap.BlockSize + 0.25f
            ) - center * VoxelMap.BlockSize;
        }

        /// <summary>
        /// 保存图片
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="colors"></param>
        private void SavePicture(int width, int height, Color[] colors, string path)
        {
            // Because the texture is made only once, colors must match the width and height of the
            // first call.
            if (image == null)
            {
                image = new Texture2D(width, height, TextureFormat.RGBA32, false);
            }
            image.SetPixels(colors);
            image.Apply();

            // path is appended straight onto streamingAssetsPath, so it has to begin with a path
            // separator.
            if (File.Exists(Application.streamingAssetsPath + path))
            {
                File.Delete(Application.streamingAssetsPath + path);
            }

            byte[] buffer = image.EncodeToPNG();
            File.WriteAllBytes(Application.streamingAssetsPath + path, buffer);
        }

        #endregion

        public void Update()
        {
            // Android picks, from the waters that contain ViewPos and whose level is above it, the
            // one with the lowest level, and passes its level and fog to the caustics effect. The
            // final argument is false for an area water and true for the ocean fallback.
            if (Application.platform == RuntimePlatform.Android)
            {
                MobileWaterComponent currentWater = null;

                List<MobileWaterComponent> inWaterComponents = new List<MobileWaterComponent>();

                foreach (var item in _MobileWaters)
                {
                    if (item.Value.Level > TerrainMap.GetInstance().ViewPos.y && item.Value.IsInWater(TerrainMap.GetInstance().ViewPos))
                    {
                        inWaterComponents.Add(item.Value);
                    }
                }

                if (inWaterComponents.Count > 0)
                {
                    inWaterComponents.Sort((a, b) =>
                    {
                        // Orders by level with the difference cast to int, lowest level first.
                        return (int)(a.Level - b.Level);
                    });

                    currentWater = inWaterComponents[0];
                }

                if (currentWater != null)
                {
                    TerrainMap.GetInstance()._CausticsImageEffect.SetParams(currentWater.Level,currentWater.FogColor,currentWater.FogEnd,false);
                    return;
                }
                else if (TerrainMap.GetInstance()._IsShowOcean)
                {
                    OceanToolkit.OceanGrid cur = TerrainMap.GetInstance()._OceanSystemGrid;
                    TerrainMap.GetInstance()._CausticsImageEffect.SetParams(cur.Level, cur.FogColor, cur.FogEnd,true);
                }
            }
            else
            {
                // Applies the change found on the previous Update before checking again, so the
                // Ceto water switch lags detection by one Update.
                if (stateChanged)
                {
                    CameraInSomeAreaWater();
                    stateChanged = false;
                }

                //判断当前区域水状态
                IntoAreaWater = CheckInWater();

                // The underwater post effect follows the current water's isWaterPostEffect flag;
                // it is left unchanged while the camera is in no area water.
                if (IntoAreaWater != null && TerrainMap.GetInstance().MainCamera.GetComponent<UnderWaterPostEffect>() != null)
                {
                    TerrainMap.GetInstance().MainCamera.GetComponent<UnderWaterPostEffect>().enabled = IntoAreaWater.isWaterPostEffect;
                }

                // A change is flagged only when the water differs from the previous Update's
                // water; being in no water always flags one.
                if (IntoAreaWater != null && LastAreaWater != IntoAreaWater)
                {
                    IntoSomeWater = IntoAreaWater._obj;
                    LastAreaWater = IntoAreaWater;
                    stateChanged = true;
                }
                else if (IntoAreaWater == null)
                {
                    stateChanged = true;
                    LastAreaWater = null;
                    IntoSomeWater = null;
                }

                //IsShowSea
                if (IntoAreaWater != null && CetoWaterMannager.Instance.oceanInstance != null && TerrainMap.GetInstance().ViewPos.y < CetoWaterMannager.Instance.oceanInstance.level)
                {
                    // When the camera is also below the ocean level, the area water is dropped
                    // again, so the next Update runs the leaving path even though CheckInWater
                    // found a water.
                    stateChanged = true;
                    LastAreaWater = null;
                    IntoSomeWater = null;
                }
            }
        }

        /// <summary>
        /// 检测是否处于水面之下
        /// </summary>
        private AreaWater CheckInWater()
        {
            // Same selection as the Android branch but over _AreaWaters and _waterLevel: among the
            // waters that contain ViewPos and lie above it, the one with the lowest level wins.
            List<AreaWater> inWaterComponents = new List<AreaWater>();

            foreach (var item in _AreaWaters)
            {
                if (item.Value._waterLevel > TerrainMap.GetInstance().ViewPos.y && item.Value.IsInWater(TerrainMap.GetInstance().ViewPos))
                {
                    inWaterComponents.Add(item.Value);
                }
            }
            if (inWaterComponents.Count > 0)
            {
                inWaterComponents.Sort((a, b) => {
                    return (int)(a._waterLevel - b._waterLevel);
                });
                return inWaterComponents[0];
            }
            return null;
        }

        /// <summary>
        /// 剔除水无效的射线数据
        /// </summary>
        /// <param name="waterHits"></param>
        public void CullingWaters(ref RaycastHit[] waterHits)
        {
            // Keeps at most one hit per parent water object. Only the first hit on each parent is
            // tested, so if it lies outside that water, later hits on the same parent are dropped
            // too. Every hit needs a parent whose GameObject is a key of _AreaWaters, or the
            // indexer throws.
            HashSet<RaycastHit> hits = new HashSet<RaycastHit>();
            HashSet<GameObject> gos = new HashSet<GameObject>();
            for (int i = 0; i < waterHits.Length; i++)
            {
                if (!gos.Contains(waterHits[i].transform.parent.gameObject))
                {
                    gos.Add(waterHits[i].transform.parent.gameObject);
                   
                    AreaWater cur = _AreaWaters[waterHits[i].transform.parent.gameObject];

                    if (!hits.Contains(waterHits[i]) && cur.IsInWater(waterHits[i].point))
                    {
                        hits.Add(waterHits[i]);
                    }
                }
            }
            waterHits = hits.ToArray();
        }

        /// <summary>
        /// 相机处于某个区域水之下
        /// </summary>
        private void CameraInSomeAreaWater()
        {
            // Leaving path: marks every area water as out of water and hands the active Ceto
            // instance back to the ocean, or clears it if there is none.
            if (IntoSomeWater == null)
            {
                foreach (var item in _AreaWaters)
                {
                    item.Value.SetOutOfWater();
                    if (_ReBindHighlightingEvent != null && lastIntoWater != null)
                    {
                        _ReBindHighlightingEvent(item.Value);
                    }
                }

                if (CetoWaterMannager.Instance.waterInstance != null && CetoWaterMannager.Instance.waterInstance != CetoWaterMannager.Instance.oceanInstance)
                {
                    if (_ReBindHighlightingEvent != null && lastIntoWater != null) {
                        // lastIntoWater must still be a key of _AreaWaters for this lookup to
                        // succeed.
                        _ReBindHighlightingEvent(_AreaWaters[lastIntoWater]);
                    }
                    if(CetoWaterMannager.Instance.oceanInstance != null )
                    {
                        CetoWaterMannager.Instance.waterInstance = CetoWaterMannager.Instance.oceanInstance;
                    }else{
                        CetoWaterMannager.Instance.waterInstance = null;
                    }
                    
                }
                lastIntoWater = null;
            }
            else if (IntoSomeWater != null)
            {
                // Entering path: if the active instance lies below the new water's Ocean level, it
                // is switched to above-only mode first. The new water's Ocean then becomes the
                // active instance.
                if (CetoWaterMannager.Instance.waterInstance != null && CetoWaterMannager.Instance.waterInstance.level < _AreaWaters[IntoSomeWater]._obj.GetComponent<Ocean>().level)
                {
                    (CetoWaterMannager.Instance.waterInstance.Grid as ProjectedGrid).IsUnderWater = false;
                    (CetoWaterMannager.Instance.waterInstance.UnderWater as UnderWater).underwaterMode = UNDERWATER_MODE.ABOVE_ONLY;
                    if (_ReBindHighlightingEvent != null && lastIntoWater != null) {
                        _ReBindHighlightingEvent(_AreaWaters[lastIntoWater]);
                    }
                }
                CetoWaterMannager.Instance.waterInstance = _AreaWaters[IntoSomeWater]._obj.GetComponent<Ocean>();
                lastIntoWater = IntoSomeWater;
            }
        }

        /// <summary>
        /// 根据物体查询区域水数据
        /// </summary>
        /// <param name="hitObj"></param>
        /// <returns></returns>
        public AreaWater GetAreaWaterByObj(GameObject hitObj)
        {
            // Returns null for an unregistered object. A null hitObj makes ContainsKey throw when
            // the map is non-empty.
            if (_AreaWaters != null && _AreaWaters.Count > 0 && _AreaWaters.ContainsKey(hitObj))
            {
                return _AreaWaters[hitObj];
            }
            return null;
        }

        /// <summary>
        /// Scans only _AreaWaters and returns the first water created at creatPos, so Android
        /// waters are never found.
        /// </summary>
        public GameObject GetObjByCreatPos(Vector3i creatPos)
        {
            if (_AreaWaters != null)
            {
                foreach (var item in _AreaWaters.Values)
                {
                    if (item._createPos == creatPos)
                    {
                        return item._obj;
                    }
                }
            }
            return null;
        }

        #region Chunk获取到的方块是否处于未掩埋下

        /// <summary>
        /// 添加下OceanPost
        /// </summary>
        /// <param name="pos"></param>
        public void AddUnderOceanPos(Vector3i pos,AreaWater areaWater)
        {
            // The position is added to the list before the map. A duplicate pos makes the map's
            // Add throw, leaving the list with an extra entry.
            underOceanPos.Add(pos);
            underOceanWaterParam.Add(pos, areaWater.GetAreaWaterParam());
        }
        /// <summary>
        /// 移除Ocean
        /// </summary>
        /// <param name="pos"></param>
        public void RemoveUnderOceanPos(Vector3i pos)
        {
            // Removes only the first matching entry from the list.
            if (underOceanPos.Contains(pos))
            {
                underOceanPos.Remove(pos);
            }
            if (underOceanWaterParam.ContainsKey(pos))
            {
                underOceanWaterParam.Remove(pos);
            }
        }
        /// <summary>
        /// 返回全部UnderOcean
        /// </summary>
        /// <returns></returns>
        public List<Vector3i> GetUnderOceanPos()
        {
            // Returns the live list, so changes made by callers alter this manager's state.
            return underOceanPos;
        }

        public AreaWaterParam GetUnderOceanWaterParam(Vector3i pos)
        {
            // Null when the position was never added or has been removed.
            if (underOceanWaterParam.ContainsKey(pos))
            {
                return underOceanWaterParam[pos];
            }
            return null;
        }

        #endregion
    }
}
