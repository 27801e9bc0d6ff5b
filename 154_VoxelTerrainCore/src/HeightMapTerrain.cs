/*
 * Runs a height-map terrain: a HeightMapData grid of heights plus two control textures and a
 * texture id list, shown as square areas around a view centre. Data arrives through
 * CreateHeightMap, CreateHeightMapAndFillData, ChangeFromHeightMap or LoadMapFile, which reaches
 * LoadFileData either directly or through a caller-supplied callback; InitHeightMapData builds the
 * data only once until Clear resets it. While initialised, Update re-sorts the areas each frame
 * into near, mid and far levels, clears the outer ring and rebuilds areas whose neighbour levels
 * changed. Height edits queue grid points that Update later pushes to the shore mask. Most query
 * and edit methods forward to HeightMapData and so need it to exist first.
 */
using ICSharpCode.SharpZipLib.Zip;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace VoxelTerrainCore
{
    /// <summary>
    /// 高度地图地形对象
    /// </summary>
    public class HeightMapTerrain : TerrainMap
    {
        //下面可调试参数，实际值SermapSize * Grid
        //效果图以最外圈到中间圈为2048     中间圈到外圈为512     外圈到中心点为64

        //获取无物体需要加载的范围
        public static int NoAreaSizeByBlock = 2176;
        //获取远物体需要加载的范围
        public static int FarAreaSizeByBlock = 2048;
        //获取中物体需要加载的范围
        public static int MidAreaSizeByBlock = 512;
        //获取近物体需要加载的范围
        public static int NearAreaSizeByBlock = 64;

        /// <summary>
        /// Null until InitHeightMapData runs, and set back to null by Clear; most forwarding
        /// methods below use it without a null check, so they need an initialised terrain.
        /// </summary>
        private HeightMapData m_heightMapData; //高度地图数据
        /// <summary>
        /// Set only by InitHeightMapData and reset only by Clear; it blocks a second initialisation
        /// and gates the per-frame area processing.
        /// </summary>
        private bool m_isInit; //是否初始化
        /// <summary>
        /// Child transform made in Init and handed to the HeightMapData constructor, so height-map
        /// objects hang under this terrain's own object.
        /// </summary>
        private Transform heightMapParent;
        /// <summary>
        /// Raised by UpdateShoreDataAll and consumed once by Update, which then rebuilds the whole
        /// shore mask, but only while the ocean is shown and a shore mask exists.
        /// </summary>
        private bool isUpdateShoreDataAll;

        /// <summary>
        /// Gates the decoration manager's per-frame update and the decoration refresh after the
        /// older ChangeFromHeightMap overload.
        /// </summary>
        public bool _isShowDecorations = true;
        /// <summary>
        /// Grid points (x, 0, z) whose heights were changed by SetHeightMapValue; being a set, a
        /// point edited many times is sent once; Update drains it.
        /// </summary>
        private HashSet<Vector3i> _needUpdateShorePoint = new HashSet<Vector3i>();

        // 下一级数据的列表
        struct AreaPanel
        {
            /// <summary>
            /// Area coordinates on the x and z axes.
            /// </summary>
            public int x;
            public int z;
        }

        private Queue<AreaPanel> m_needShowNear = new Queue<AreaPanel>();
        private Queue<AreaPanel> m_needShowMid = new Queue<AreaPanel>();
        private Queue<AreaPanel> m_needShowFar = new Queue<AreaPanel>();

        private Queue<AreaPanel> m_needClearCache = new Queue<AreaPanel>();

        /// <summary>
        /// 高度图数据
        /// </summary>
        public HeightMapData HMData { get { return m_heightMapData; } }

        #region 生命周期

        // Use this for initialization
        private void Awake()
        {
            // Runs Init at component creation, so the container transform exists before any data
            // can be created under it.
            Init();
        }

        private void OnDestroy()
        {
            // Releases the data before PostDestroyed listeners are told, so they see an already
            // cleared terrain.
            Clear();

            // The delegate is null when nobody subscribed.
            if (PostDestroyed != null)
            {
                PostDestroyed();
            }
        }

        #endregion 生命周期

        #region MapInterface

        /// <summary>
        /// 初始化
        /// </summary>
        protected override void Init()
        {
            // Assigned before the base initialisation, so the terrain type is already in place
            // while it runs.
            m_terrainType = TerrainType.HeightMap_Terrain;

            base.Init();
            // Container for height-map objects; SetParent with worldPositionStays false keeps it
            // at the local origin of this terrain.
            GameObject heightMapParentObj = new GameObject("HeightMapTerrain");
            heightMapParentObj.transform.SetParent(transform, false);
            heightMapParent = heightMapParentObj.transform;
        }

        /// <summary>
        /// 清理场景中高度图
        /// </summary>
        public override void Clear()
        {
            // Base state goes first, then the local queues, then the height data.
            base.Clear();
            m_needShowNear.Clear();
            m_needShowMid.Clear();
            m_needShowFar.Clear();
            m_needClearCache.Clear();

            // The null check lets Clear run before any data exists and run twice, as happens when
            // LoadMapFile clears and OnDestroy clears again.
            if (m_heightMapData != null)
            {
                m_heightMapData.Clear();
                m_heightMapData = null;
            }
            // Resetting the flag lets the next InitHeightMapData build fresh data instead of
            // logging "already init".
            m_isInit = false;
        }

        /// <summary>
        /// 加载一个自动海岸遮罩图，闭合海岸线作为输入数据
        /// 在高度图编辑器中没有分割出来
        /// </summary>
        protected override void LoadAutoShoreMask(OceanInfo oceanInfo)
        {
        }

        /// <summary>
        /// 根据世界坐标位置判断是否选中物体，已经射线射击点构建三角形拟合射线与高度图交点
        /// </summary>
        public override Vector3? GetFireTarget_ByDecorationPos(Vector3 pos)
        {
            // Snaps the world position to its height-map grid sample and takes that sample's
            // stored height; x and z stay as given, so the height is not interpolated between
            // samples.
            Vector3i check_pos = TransWorldPosToHeightMapCoordinate(pos);

            pos.y = GetHeightValue(check_pos.x, check_pos.z);

            return pos;
        }

        /// <summary>
        /// 获取地形图总的纹理数量，这个纹理数量和编辑器上纹理槽可能会不一致
        /// </summary>
        /// <returns></returns>
        public override int GetCountAllTexId()
        {
            // With no data loaded the count is 0 instead of a null dereference.
            if (m_heightMapData != null)
            {
                return m_heightMapData.TextureList.Count;
            }
            return 0;
        }

        /// <summary>
        //更新地形中需要显示的块
        /// </summary>
        private void Update()
        {
            // The view position follows the main camera even before data is loaded, since this
            // runs ahead of the init check.
            if (_MainCamera != null)
            {
                ViewPos = _MainCamera.transform.position;
            }
            if (!m_isInit)
            {
                return;
            }
            // Re-evaluates all areas each frame; ProcessImmediately picks its own centre from
            // CalculateNearAreaCenterPositionDelegate or TerrainCenterPos.
            ProcessMatrix(TerrainCenterPos);
            if (_isShowDecorations)
            {
                if (_decorationObjectMgr != null)
                {
                    _decorationObjectMgr._Update();
                }
            }

            // Shore work happens only with the ocean shown and a shore mask present; queued points
            // keep accumulating otherwise.
            if (_IsShowOcean && _autoShoreMask != null)
            {
                float curTime = Time.realtimeSinceStartup;
                // A pending full rebuild wins over point updates; UpdateShoreDataAll already
                // emptied the point set when it raised the flag.
                if (isUpdateShoreDataAll)
                {
                    _autoShoreMask.UpdateDataAll();
                    isUpdateShoreDataAll = false;
                }
                else if (_needUpdateShorePoint.Count > 0)
                {
                    // The points are copied into a list before the set is cleared, so the mask
                    // receives a list that the Clear below does not empty.
                    List<Vector3i> lstNeedUpdatePoint = new List<Vector3i>(_needUpdateShorePoint);
                    _autoShoreMask.UpdateData(lstNeedUpdatePoint);
                    _needUpdateShorePoint.Clear();
                }
            }

            // Water keywords are set each frame only while area waters exist; without depth render
            // texture support the edge-blend shader path is switched off.
            if (AreaWaterManager._Instance._AreaWaters.Count != 0)
            {
                if (!SystemInfo.SupportsRenderTextureFormat(RenderTextureFormat.Depth))
                {
                    Shader.EnableKeyword("WATER_EDGEBLEND_OFF");
                    Shader.DisableKeyword("WATER_EDGEBLEND_ON");
                }
                else
                {
                    Shader.EnableKeyword("WATER_EDGEBLEND_ON");
                    Shader.DisableKeyword("WATER_EDGEBLEND_OFF");
                    if (Camera.main)
                    {
                        // Turns on the depth texture of the main camera, if one exists, so the
                        // edge-blend path has scene depth to read.
                        Camera.main.depthTextureMode |= DepthTextureMode.Depth;
                    }
                }
                AreaWaterManager._Instance.Update();
            }
        }

        #endregion MapInterface

        #region 初始化（创建及填充数据）

        /// <summary>
        /// 创建高度图并且填充高度图数据让，高度图数据决定一切
        /// </summary>
        public void CreateHeightMapAndFillData(float terrainSize,
                                               float[,] heightMap,
                                              Texture2D controlMap1,
                                              Texture2D controlMap2,
                                              Vector3 minPos,
                                              Vector3 maxPos,
                                               List<int> lstTextureId, int precision)
        {
            // The map's world size is a cube of terrainSize on all three axes.
            _mapWorldSize = new Vector3(terrainSize, terrainSize, terrainSize);
            // The decoration manager is sized to the terrain before the height data is built.
            _decorationObjectMgr.Init(terrainSize, Vector3.zero);

            // Ignored with a log message when data already exists, though _mapWorldSize and the
            // decoration manager were already reset above.
            InitHeightMapData(heightMap, controlMap1, controlMap2, minPos, maxPos, lstTextureId, precision);
        }

        /// <summary>
        /// 自己创建一张高度图
        /// </summary>
        public void CreateHeightMap(int mapXZSize, int mapHeightSize, int defaultTextureId)
        {
            SetMapRunTimeMode(RuntimeMode.Edit); //强制转换为编辑模式要不fog效果有问题
            // Centres the map on the origin using integer division; mapXZSize 512 gives min (-256,
            // 0, -256) and max (256, h, 256), while 513 also gives -256..256 because C# division
            // truncates toward zero.
            Vector3 minPos = new Vector3(-mapXZSize / 2, 0, -mapXZSize / 2);
            Vector3 maxPos = new Vector3(mapXZSize / 2, mapHeightSize, mapXZSize / 2);
            // One more sample than the side length, because samples are grid corners: 512 units
            // need 513 samples per side.
            int size = mapXZSize + 1;

            // The y extent is fixed at 256 whatever mapHeightSize is.
            _mapWorldSize = new Vector3(mapXZSize, 256, mapXZSize);

            // Every sample sits at mapHeightSize, the top of the min/max range, giving a flat
            // plateau.
            float[,] heightMap = new float[size, size];
            for (int z = 0; z < size; z++)
            {
                for (int x = 0; x < size; x++)
                {
                    heightMap[x, z] = mapHeightSize;
                }
            }

            // Half-float linear texture (the last constructor argument) with red set to 1
            // everywhere, so only the first channel of the first control map carries weight.
            Texture2D controlMapTex1 = new Texture2D(size, size, TextureFormat.RGBAHalf, false, true);
            for (int i = 0; i < size; i++)
            {
                for (int j = 0; j < size; j++)
                {
                    controlMapTex1.SetPixel(i, j, new Color(1, 0, 0, 0));
                }
            }
            // Apply uploads the SetPixel changes; without it the texture would keep its initial
            // contents on the GPU.
            controlMapTex1.Apply();

            // The second control map is all zero, so none of its channels contribute.
            Texture2D controlMapTex2 = new Texture2D(size, size, TextureFormat.RGBAHalf, false, true);
            for (int i = 0; i < size; i++)
            {
                for (int j = 0; j < size; j++)
                {
                    controlMapTex2.SetPixel(i, j, new Color(0, 0, 0, 0));
                }
            }
            controlMapTex2.Apply();

            List<int> lstTextureId = new List<int>();
            // One texture id in the list, matching the single weighted channel set above.
            lstTextureId.Add(defaultTextureId);
            // Ignored with a log message if data already exists, so CreateHeightMap only takes
            // effect after Clear or on a fresh terrain.
            InitHeightMapData(heightMap, controlMapTex1, controlMapTex2, minPos, maxPos, lstTextureId, HeightMapData.DefaultPrecision);

            _decorationObjectMgr.Init(mapXZSize, Vector3.zero);
            // Builds the visible areas right away instead of waiting for the next Update.
            ProcessImmediately();
        }

        public void LoadMapData()
        {
        }

        /// <summary>
        /// 初试化高度图数据
        /// </summary>
        private void InitHeightMapData(float[,] heightMapData, Texture2D controlMapTex1,
                                          Texture2D controlMapTex2, Vector3 minPos,
                                          Vector3 maxPos, List<int> lstTextureId, int precison)
        {
            // Guard against re-creation: the existing data stays until Clear resets m_isInit.
            if (m_isInit == true)
            {
                Debug.Log("HeightMapData is already init");
                return;
            }
            // The precision is passed through unchanged; both create paths give the data the
            // parent transform made in Init.
            m_heightMapData = new HeightMapData(heightMapParent, heightMapData, controlMapTex1, controlMapTex2, lstTextureId, minPos, maxPos, precison);
            m_isInit = true;
        }

        #endregion 初始化（创建及填充数据）

        #region 更改一系列最大范围的接口

        /// <summary>
        /// When HeightMapData rejects the new precision nothing is refreshed and false is returned;
        /// otherwise areas are rebuilt with a control-map refresh and decorations are moved to the
        /// new surface.
        /// </summary>
        public override bool ChangePrecision(int precison)
        {
            if (m_heightMapData.ChangePrecision(precison) == false)
            {
                return false;
            }
            ProcessImmediately(true);

            //刷新地形，把物体也刷新一下，对齐
            UpdateAllDecorationPos();

            return true;
        }

        #endregion 更改一系列最大范围的接口

        #region 数据处理

        /// <summary>
        /// 立即更新高度地形
        /// </summary>
        public void ProcessImmediately(bool isRefreshControlmap = false, bool isAllUpdate = false)
        {
            // Normals are recalculated on every call, which through Update means every frame.
            m_heightMapData.ReCalculateNormal();
            // The delegate, when set, overrides TerrainCenterPos as the centre of the near area.
            Vector3 viewPos = CalculateNearAreaCenterPositionDelegate != null ? CalculateNearAreaCenterPositionDelegate() : TerrainCenterPos;

            if (m_isInit == false)
            {
                Debug.LogError("HeightMapTerrain is not init");
                return;
            }

            // All four bounds share this one centre, in area coordinates.
            Vector3i nearCenterPos = HMData.TransViewPosToAreaCoordinate(viewPos);
            // The sizes grow 64, 512, 2048, 2176 by default, so the tests below run from the
            // innermost box outward and the first match wins.
            BoundsI nearBounds = HMData.GetBounds(nearCenterPos, NearAreaSizeByBlock);
            BoundsI midBounds = HMData.GetBounds(nearCenterPos, MidAreaSizeByBlock);
            BoundsI farBounds = HMData.GetBounds(nearCenterPos, FarAreaSizeByBlock);
            BoundsI noBounds = HMData.GetBounds(nearCenterPos, NoAreaSizeByBlock);

            // First pass: every area inside the widest box gets a level; GetCreateArea yields null
            // where there is no area, and such positions are skipped.
            for (int x = noBounds.min.x; x <= noBounds.max.x; x++)
            {
                for (int z = noBounds.min.z; z <= noBounds.max.z; z++)
                {
                    HeightMapArea area = HMData.GetCreateArea(x, z);
                    if (area != null)
                    {
                        float height = HMData.GetAreaHeightValue(x, z);
                        // Vertical distance of the view above the area's height, passed with the
                        // level; negative when the view is below the area.
                        float offset = viewPos.y - height;
                        if (x >= nearBounds.min.x && x <= nearBounds.max.x &&
                            z >= nearBounds.min.z && z <= nearBounds.max.z)
                        {
                            // All three levels request Lod0; they differ only in area type.
                            area.SetPreLodType(HeightMapArea.AreaType.NearArea, LodType.Lod0, offset);
                        }
                        else if (x >= midBounds.min.x && x <= midBounds.max.x &&
                                 z >= midBounds.min.z && z <= midBounds.max.z)
                        {
                            area.SetPreLodType(HeightMapArea.AreaType.MidArea, LodType.Lod0, offset);
                        }
                        else if (x >= farBounds.min.x && x <= farBounds.max.x &&
                                 z >= farBounds.min.z && z <= farBounds.max.z)
                        {
                            area.SetPreLodType(HeightMapArea.AreaType.FarArea, LodType.Lod0, offset);
                        }
                        else
                        {
                            // The ring between the far box and the widest box is cleared, so areas
                            // left behind by a moving view are released; areas past the widest box
                            // are not touched in this pass.
                            area.ClearArea();
                        }
                    }
                }
            }

            //最后需要刷整个地形
            for (int x = farBounds.min.x; x <= farBounds.max.x; x++)
            {
                for (int z = farBounds.min.z; z <= farBounds.max.z; z++)
                {
                    HeightMapArea area = HMData.GetCreateArea(x, z);
                    if (area != null)
                    {
                        // Each edge defaults to the area's own level, so a missing neighbour at
                        // the map edge counts as matching.
                        LodType northLod = area.GetPreLodType();
                        LodType southLod = area.GetPreLodType();
                        LodType westLod = area.GetPreLodType();
                        LodType eastLod = area.GetPreLodType();

                        // North is z + 1, south z - 1, west x - 1, east x + 1.
                        HeightMapArea areaNorth = HMData.GetCreateArea(x, z + 1);
                        if (areaNorth != null)
                        {
                            northLod = areaNorth.GetPreLodType();
                        }

                        HeightMapArea areaSouth = HMData.GetCreateArea(x, z - 1);
                        if (areaSouth != null)
                        {
                            southLod = areaSouth.GetPreLodType();
                        }

                        HeightMapArea areaWest = HMData.GetCreateArea(x - 1, z);
                        if (areaWest != null)
                        {
                            westLod = areaWest.GetPreLodType();
                        }

                        HeightMapArea areaEast = HMData.GetCreateArea(x + 1, z);
                        if (areaEast != null)
                        {
                            eastLod = areaEast.GetPreLodType();
                        }

                        // An area is rebuilt only when its edge levels changed (which keeps the
                        // per-frame call cheap when the view stays still) or when all are asked for.
                        if (isAllUpdate || area.CheckIsNeedUpdate(northLod, southLod, westLod, eastLod))
                        {
                            area.SetBoundLodType(northLod, southLod, westLod, eastLod);
                            // Builds the area with the current collider setting; SetUseAllCollider
                            // forces this path for every area in range.
                            area.ShowArea(IsUseAllCollider);
                        }
                    }
                }
            }

            // The control map is refreshed only on request, since it is not needed for a plain
            // view update.
            if (isRefreshControlmap)
            {
                RefreshControlMap();
            }
        }

        /// <summary>
        /// 处理数据
        /// </summary>
        public void ProcessMatrix(Vector3 viewPos)
        {
            // Logs and returns on an uninitialised terrain; Update never reaches this call in that
            // state.
            if (m_isInit == false)
            {
                Debug.LogError("HeightMapTerrain is not init");
                return;
            }

            ProcessImmediately();
        }

        public override int GetMaxCY()
        {
            // The float top of the map is truncated to an int.
            return (int)m_heightMapData.MaxPos.y;
        }

        public int GetHeightMapLength()
        {
            return m_heightMapData.HeightMapLength;
        }

        //更新水域海岸遮罩图数据，每次修改地形高度后都需要重算高，这个操作太慢了要注意时间复杂度
        /// <summary>
        /// 重新做海岸投射（遮罩数据）
        /// </summary>
        public void UpdateShoreDataAll()
        {
            // Pending points are dropped because the full rebuild covers them; Update performs it
            // on its next pass.
            _needUpdateShorePoint.Clear();
            isUpdateShoreDataAll = true;
        }

        // 对每个点作单次高度修改会执行此方法的话，很卡
        public bool SetHeightMapValue(int x, int z, float heightValue, bool isKeepTexture = false)
        {
            // Only a write the data accepts queues the point for the shore mask; y is fixed at 0
            // so points compare by x and z alone.
            bool ret = m_heightMapData.SetHeightMapValue(x, z, heightValue, isKeepTexture);
            if (ret == true)
            {
                //修改指定点会影响此点周边的点的数据，那周边的点也需要重算
                Vector3i p = new Vector3i(x, 0, z);
                if (!_needUpdateShorePoint.Contains(p))
                {
                    _needUpdateShorePoint.Add(p);
                }
            }
            return ret;
        }

        /// <summary>
        /// 获取某点周边的八个点的高度数据
        /// </summary>
        public List<Vector3> GetNeighborPoint(int x, int z)
        {
            return m_heightMapData.GetNeighborPoint(x, z);
        }

        /// <summary>
        /// 获取当前鼠标指向的位置及周边的方块数据
        /// </summary>
        public void GetHeightMapDataForCube(Vector3i centerPos, int size, ref Vector3i heightMapCenterPos, ref List<Vector3> heightMapData)
        {
            // The list is emptied first, so callers can reuse one list across calls.
            heightMapData.Clear();
            // From here all positions are height-map grid coordinates, not world units.
            heightMapCenterPos = m_heightMapData.TransWorldPosToHeightMapCoordinate(centerPos);

            // Each offset (x, z) in 0..size-1 is mirrored into four quadrants; quadrants with a
            // zero offset on a flipped axis are skipped, so axis points are not added twice. With
            // size 2 this yields offsets -1..1 on both axes, 9 samples, a square of side 2*size-1.
            for (int x = 0; x < size; x++)
            {
                for (int z = 0; z < size; z++)
                {
                    for (int index = 0; index < 4; index++)
                    {
                        int tempX = 0;
                        int tempZ = 0;
                        if (index == 0)
                        {
                            tempX = heightMapCenterPos.x - x;
                            tempZ = heightMapCenterPos.z - z;
                        }
                        else if (index == 1)
                        {
                            if (x == 0)
                            {
                                continue;
                            }
                            tempX = heightMapCenterPos.x + x;
                            tempZ = heightMapCenterPos.z - z;
                        }
                        else if (index == 2)
                        {
                            if (z == 0)
                            {
                                continue;
                            }
                            tempX = heightMapCenterPos.x - x;
                            tempZ = heightMapCenterPos.z + z;
                        }
                        else if (index == 3)
                        {
                            if (x == 0 || z == 0)
                            {
                                continue;
                            }
                            tempX = heightMapCenterPos.x + x;
                            tempZ = heightMapCenterPos.z + z;
                        }
                        else
                        {
                            Debug.LogError("参数错误");
                            break;
                        }

                        // Samples outside the grid are dropped, so near map edges the list is
                        // shorter than (2*size-1) squared.
                        if (m_heightMapData.CheckHeightMapInRange(tempX, tempZ))
                        {
                            // Each entry holds grid x, stored height and grid z.
                            heightMapData.Add(new Vector3(tempX, m_heightMapData.GetHeightMapValue(tempX, tempZ), tempZ));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 获取某方块区域内的控制纹理数据
        /// </summary>
        public void GetControlMapForCube(Vector3i centerPos, int size, ref List<Vector3> lstHeightMapData, ref Vector3i heightMapCenterPos, ref List<Color> lstControlMap1, ref List<Color> lstControlMap2, ref List<int> lstTextureId)
        {
            // All output lists are cleared, and the current texture id list is copied in so
            // callers know which textures the control colours refer to.
            lstHeightMapData.Clear();
            lstControlMap1.Clear();
            lstControlMap2.Clear();
            lstTextureId.Clear();
            lstTextureId.AddRange(m_heightMapData.TextureList);
            heightMapCenterPos = m_heightMapData.TransWorldPosToHeightMapCoordinate(centerPos);
            // Same quadrant walk as GetHeightMapDataForCube; the three sample lists stay parallel,
            // one entry per in-range sample.
            for (int x = 0; x < size; x++)
            {
                for (int z = 0; z < size; z++)
                {
                    for (int index = 0; index < 4; index++)
                    {
                        int tempX = 0;
                        int tempZ = 0;

                        if (index == 0)
                        {
                            tempX = heightMapCenterPos.x - x;
                            tempZ = heightMapCenterPos.z - z;
                        }
                        else if (index == 1)
                        {
                            if (x == 0)
                            {
                                continue;
                            }
                            tempX = heightMapCenterPos.x + x;
                            tempZ = heightMapCenterPos.z - z;
                        }
                        else if (index == 2)
                        {
                            if (z == 0)
                            {
                                continue;
                            }
                            tempX = heightMapCenterPos.x - x;
                            tempZ = heightMapCenterPos.z + z;
                        }
                        else if (index == 3)
                        {
                            if (x == 0 || z == 0)
                            {
                                continue;
                            }
                            tempX = heightMapCenterPos.x + x;
                            tempZ = heightMapCenterPos.z + z;
                        }
                        else
                        {
                            Debug.LogError("参数错误");
                            break;
                        }

                        if (m_heightMapData.CheckHeightMapInRange(tempX, tempZ))
                        {
                            lstHeightMapData.Add(new Vector3(tempX, m_heightMapData.GetHeightMapValue(tempX, tempZ), tempZ));
                            // Layer 0 reads the first control map and layer 1 the second.
                            lstControlMap1.Add(m_heightMapData.GetControlMapValue(tempX, tempZ, 0));
                            lstControlMap2.Add(m_heightMapData.GetControlMapValue(tempX, tempZ, 1));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 根据区块集合获取控制纹理
        /// </summary>
        public void GetControlMaps(List<HashSet<Vector3i>> areas, ref List<Vector3> lstHeightMapData, ref List<Color> lstControlMap1, ref List<Color> lstControlMap2, ref List<int> lstTextureId)
        {
            // Output lists are cleared and the texture ids copied, as in the cube variant.
            lstHeightMapData.Clear();
            lstControlMap1.Clear();
            lstControlMap2.Clear();
            lstTextureId.Clear();
            lstTextureId.AddRange(m_heightMapData.TextureList);

            // Sets are walked in order and their points appended independently, so a position
            // present in two sets appears twice in the output.
            for (int i = 0; i < areas.Count; i++)
            {
                foreach (Vector3i worldPos in areas[i])
                {
                    // World positions become grid coordinates before the lookups.
                    Vector3i coor = TransWorldPosToHeightMapCoordinate(worldPos);
                    int tempX = coor.x;
                    int tempZ = coor.z;
                    lstHeightMapData.Add(new Vector3(tempX, m_heightMapData.GetHeightMapValue(tempX, tempZ), tempZ));
                    lstControlMap1.Add(m_heightMapData.GetControlMapValue(tempX, tempZ, 0));
                    lstControlMap2.Add(m_heightMapData.GetControlMapValue(tempX, tempZ, 1));
                }
            }
        }

        /// <summary>
        /// 获取某方块区域内的控制纹理数据
        /// </summary>
        public void GetControlMapForSphere(Vector3i centerPos, int size, ref List<Vector3> lstHeightMapData, ref Vector3i heightMapCenterPos, ref List<Color> lstControlMap1, ref List<Color> lstControlMap2, ref List<int> lstTextureId)
        {
            // Same as GetControlMapForCube plus a distance filter on the offset.
            lstHeightMapData.Clear();
            lstControlMap1.Clear();
            lstControlMap2.Clear();
            lstTextureId.Clear();
            lstTextureId.AddRange(m_heightMapData.TextureList);
            heightMapCenterPos = m_heightMapData.TransWorldPosToHeightMapCoordinate(centerPos);
            for (int x = 0; x < size; x++)
            {
                for (int z = 0; z < size; z++)
                {
                    for (int index = 0; index < 4; index++)
                    {
                        // Offsets only reach size-1 while the radius is size, so corners drop out
                        // only from size 4: (3,3) is about 4.24 and is dropped, (3,2) about 3.61
                        // is kept; with size 3 the largest offset (2,2) is about 2.83 and nothing
                        // is dropped.
                        if (Mathf.Sqrt(x * x + z * z) <= size)
                        {
                            int tempX = 0;
                            int tempZ = 0;

                            if (index == 0)
                            {
                                tempX = heightMapCenterPos.x - x;
                                tempZ = heightMapCenterPos.z - z;
                            }
                            else if (index == 1)
                            {
                                if (x == 0)
                                {
                                    continue;
                                }
                                tempX = heightMapCenterPos.x + x;
                                tempZ = heightMapCenterPos.z - z;
                            }
                            else if (index == 2)
                            {
                                if (z == 0)
                                {
                                    continue;
                                }
                                tempX = heightMapCenterPos.x - x;
                                tempZ = heightMapCenterPos.z + z;
                            }
                            else if (index == 3)
                            {
                                if (x == 0 || z == 0)
                                {
                                    continue;
                                }
                                tempX = heightMapCenterPos.x + x;
                                tempZ = heightMapCenterPos.z + z;
                            }
                            else
                            {
                                Debug.LogError("参数错误");
                                break;
                            }

                            // Out-of-grid samples are skipped, keeping the three lists aligned.
                            if (m_heightMapData.CheckHeightMapInRange(tempX, tempZ))
                            {
                                lstHeightMapData.Add(new Vector3(tempX, m_heightMapData.GetHeightMapValue(tempX, tempZ), tempZ));
                                lstControlMap1.Add(m_heightMapData.GetControlMapValue(tempX, tempZ, 0));
                                lstControlMap2.Add(m_heightMapData.GetControlMapValue(tempX, tempZ, 1));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 获取高度图数据
        /// </summary>
        /// <param name="centerPos">中心点</param>
        /// <param name="size">长度</param>
        /// <param name="heightMapCenterPos">中心点高度图坐标</param>
        /// <param name="heightMapData">高度图数据</param>
        public void GetHeightMapDataForSphere(Vector3i centerPos, int size, ref Vector3i heightMapCenterPos, ref List<Vector3> heightMapData)
        {
            // Heights only, using the same quadrant walk and distance filter as
            // GetControlMapForSphere.
            heightMapData.Clear();
            heightMapCenterPos = m_heightMapData.TransWorldPosToHeightMapCoordinate(centerPos);

            for (int x = 0; x < size; x++)
            {
                for (int z = 0; z < size; z++)
                {
                    for (int index = 0; index < 4; index++)
                    {
                        if (Mathf.Sqrt(x * x + z * z) <= size)
                        {
                            int tempX = 0;
                            int tempZ = 0;
                            if (index == 0)
                            {
                                tempX = heightMapCenterPos.x - x;
                                tempZ = heightMapCenterPos.z - z;
                            }
                            else if (index == 1)
                            {
                                if (x == 0)
                                {
                                    continue;
                                }
                                tempX = heightMapCenterPos.x + x;
                                tempZ = heightMapCenterPos.z - z;
                            }
                            else if (index == 2)
                            {
                                if (z == 0)
                                {
                                    continue;
                                }
                                tempX = heightMapCenterPos.x - x;
                                tempZ = heightMapCenterPos.z + z;
                            }
                            else if (index == 3)
                            {
                                if (x == 0 || z == 0)
                                {
                                    continue;
                                }
                                tempX = heightMapCenterPos.x + x;
                                tempZ = heightMapCenterPos.z + z;
                            }
                            else
                            {
                                Debug.LogError("参数错误");
                                break;
                            }

                            if (m_heightMapData.CheckHeightMapInRange(tempX, tempZ))
                            {
                                // Entries are grid x, height, grid z, like the cube variant.
                                heightMapData.Add(new Vector3(tempX, m_heightMapData.GetHeightMapValue(tempX, tempZ), tempZ));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 设置地形控制器参数数据，提供贴图绘制功能
        /// </summary>
        public void SetPartControlMapData(List<Vector3> lstHeightMapData, List<Color> lstControlMap1, List<Color> lstControlMap2, List<int> lstTextureId)
        {
            // All three sample lists must have equal counts; on mismatch nothing is written and
            // only a log message is emitted.
            if (lstHeightMapData.Count == lstControlMap1.Count && lstControlMap1.Count == lstControlMap2.Count)
            {
                // The texture id list is replaced before any colour is written, so the colours are
                // read against the new ids.
                m_heightMapData.SetTextureIdList(lstTextureId);
                int count = lstHeightMapData.Count;
                for (int i = 0; i < count; i++)
                {
                    // Grid positions come back as floats and are truncated to ints.
                    int tempX = (int)lstHeightMapData[i].x;
                    int tempZ = (int)lstHeightMapData[i].z;
                    Color controlColor1 = lstControlMap1[i];
                    Color controlColor2 = lstControlMap2[i];
                    m_heightMapData.SetControlMapValue(tempX, tempZ, 0, controlColor1);  //0位控制值1   4个地形贴图为一组纹理
                    m_heightMapData.SetControlMapValue(tempX, tempZ, 1, controlColor2);
                }
                // One refresh after all points, rather than one per point.
                m_heightMapData.RefreshControlMap();
            }
            else
            {
                Debug.Log("数据有误");
            }
        }

        /// <summary>
        /// 清理控制参数数据
        /// </summary>
        public void ClearControlValue()
        {
            // Does nothing when no data is loaded.
            if (m_heightMapData != null)
                m_heightMapData.ClearControlValue();
        }

        /// <summary>
        /// 设置控制参数
        /// </summary>
        public bool SetControlValue(int x, int z, int textureId, float value)
        {
            // Returns false when no data is loaded.
            if (m_heightMapData == null)
                return false;

            return m_heightMapData.SetControlValue(x, z, textureId, value);
        }

        /// <summary>
        /// 刷新控制参数
        /// </summary>
        private void RefreshControlMap()
        {
            // Does nothing when no data is loaded; reached from ProcessImmediately(true).
            if (m_heightMapData != null)
            {
                m_heightMapData.RefreshControlMap();
            }
        }

        /// <summary>
        /// 增加纹理
        /// </summary>
        public void AddTextureRange(List<TextureLockInfo> lstTextureLockInfo)
        {
            if (m_heightMapData != null)
            {
                // Height ranges bound to texture ids; used after loading and by
                // CreateTerraMapByFillMap.
                m_heightMapData.AddTextureRange(lstTextureLockInfo);
            }
        }

        /// <summary>
        /// 重算混合参数
        /// </summary>
        /// <param name="dicBlendTexture">混合数量信息</param>
        public void SetBlendPoint(Dictionary<Vector2i, int> dicBlendTexture)
        {
            if (m_heightMapData != null)
            {
                // Keyed by 2D grid position with an int count, per its parameter description.
                m_heightMapData.SetBlendPoint(dicBlendTexture);
            }
        }

        /// <summary>
        /// 获取地形材质集合
        /// </summary>
        /// <returns></returns>
        public override List<int> GetAllTexList()
        {
            // Dereferences the data directly, so it needs an initialised terrain.
            return m_heightMapData.TextureList;
        }

        /// <summary>
        /// 获取混合数量上限
        /// </summary>
        public override float GetBlendUpperLimit()
        {
            return m_heightMapData.BlendUpperLimit;
        }

        /// <summary>
        /// 设置混合数量上限
        /// </summary>
        /// <param name="upperLimit"></param>
        public override void SetBlendUpperLimit(float upperLimit)
        {
            // Stored on the data object, so the value is lost when Clear drops the data.
            m_heightMapData.BlendUpperLimit = upperLimit;
        }

        /// <summary>
        /// 获取高度图数据
        /// </summary>
        public float GetHeightValue(int x, int z)
        {
            // Takes grid coordinates, not world units; use TransWorldPosToHeightMapCoordinate
            // first.
            return m_heightMapData.GetHeightMapValue(x, z);
        }

        /// <summary>
        /// 从高度数据中转换成世界坐标位置
        /// </summary>
        public Vector3 TransHeightMapDataToWorldPos(Vector3 heightMapData)
        {
            // The inverse direction of TransWorldPosToHeightMapCoordinate: grid x, height, grid z
            // in, world position out.
            return m_heightMapData.TransHeightMapDataToWorldPos(heightMapData);
        }

        /// <summary>
        /// 世界坐标点转换高度坐标
        /// </summary>
        public Vector3i TransWorldPosToHeightMapCoordinate(Vector3 worldpos)
        {
            return m_heightMapData.TransWorldPosToHeightMapCoordinate(worldpos);
        }

        /// <summary>
        /// 检查是否在合法数据范围内
        /// </summary>
        public bool CheckHeightMapInRange(int x, int z)
        {
            // Used by the cube and sphere gathers to drop out-of-grid samples.
            return m_heightMapData.CheckHeightMapInRange(x, z);
        }

        /// <summary>
        /// 获取高度图中得最大纹理下标
        /// </summary>
        public bool GetMaxTextureIndex(Vector3i heightMapPos, ref int textureId)
        {
            // Forwards to the data; the method's result and the ref id come from HeightMapData.
            return m_heightMapData.GetMaxTextureIndex(heightMapPos, ref textureId);
        }

        /// <summary>
        /// 检查混合参数是否复合下边界
        /// </summary>
        public bool CheckTexIdFactor(Vector3i heightMapPos, int texIndex, float lowerFactor)
        {
            // Forwards the grid position, texture index and lower bound to the data.
            return m_heightMapData.CheckTexIdFactor(heightMapPos, texIndex, lowerFactor);
        }

        /// <summary>
        /// 获取高度图数据为一维数组
        /// </summary>
        public float[] GetHeightMapDataToLinearArray(bool isCheckLevel, float level)
        {
            // The flag and level are passed through unchanged.
            return m_heightMapData.GetHeightMapDataToLinearArray(isCheckLevel, level);
        }

        #endregion 数据处理

        /// <summary>
        /// 从流读取文件数据
        /// </summary>
        internal void LoadFileData(HeightMapFileData fileData, RuntimeMode mode, OceanConfig oceanConfig = null, List<AreaWaterConfig> listAreaConfig = null)
        {
            #region 加载数据

            //加载材质
            List<TextureInfo> lstTextureInfo = textureLoader.LoadMaterialInfo(fileData.normalData.materialInfo);
            // Textures are applied first; progress is reported at 0.5, 0.6, 0.7 and 0.8,
            // continuing from LoadMapFile's 0.35 to 0.45.
            MaterialMgr.Instance.ApplyTextureInfoListByMultiLoad(lstTextureInfo);
            if (LoadProgress != null)
            {
                LoadProgress(0.5f);
            }

            //加载高度数据
            LoadHeightMapInfo(fileData.normalData.heightMapInfo);

            // The height data now exists, so decorations loaded next have a surface.
            if (LoadProgress != null)
            {
                LoadProgress(0.6f);
            }

            //加载装饰物
            LoadDecorations(fileData.normalData.decoInfo);

            if (LoadProgress != null)
            {
                LoadProgress(0.7f);
            }

            //引擎所需要的数据
            LoadLightInfo(fileData.normalData.lightInfo);

            //加载距离模糊数据
            if (fileData.normalData.vrViewInfo != null)
            {
                // Distance-view data is optional in the file and applied only when present.
                DistanceViewManager._Instance.LoadVRView(fileData.normalData.vrViewInfo);
            }

            //加载道路信息
            LoadRoad(fileData.normalData.roadInfo);

            //加载海洋
            LoadOceanInfo(fileData.normalData.oceanInfo, oceanConfig);
            // Ocean and caustics share the same optional ocean config.
            LoadCausticsInfo(fileData.normalData.causticsInfo, oceanConfig);

            //加一个管理类---水域管理器
            if (PlatformUtils.IsPC())
            {
                // Area water and the underwater listener are set up only on PC.
                LoadAreaWaterInfo(fileData.normalData.areaWaterInfo, listAreaConfig);
                AddUnderWaterListener();
            }

            if (LoadProgress != null)
            {
                LoadProgress(0.8f);
            }

            #endregion 加载数据
            // Builds the initial visible areas once everything is loaded.
            ProcessImmediately();
        }

        /// <summary>
        /// 加载高度图
        /// </summary>
        private void LoadHeightMapInfo(HeightMapInfo info)
        {
            // The info must hold at least two control textures; the float precision is truncated
            // to an int.
            CreateHeightMapAndFillData(info.terrainSize, info.heightMap, info.lstControlMapTexture[0], info.lstControlMapTexture[1],
               info.minPos, info.maxPos, info.lstTextureId, (int)info.precision);

            // Texture height ranges and blend points are applied after the data exists, since both
            // do nothing without it.
            AddTextureRange(info.lstTextureLockInfo);
            SetBlendPoint(info.dicBlendTexture);
        }

        /// <summary>
        /// 导出数据
        /// </summary>
        internal void ExportData(ref HeightMapInfo info)
        {
            // The terrain size comes from the world size set at creation; the rest is filled in by
            // the data.
            info.terrainSize = _mapWorldSize.x;
            m_heightMapData.ExportData(ref info);
        }

        /// <summary>
        /// 外部调用的方法
        /// </summary>
        internal override bool LoadMapFile(Stream stream, string extension,
            RuntimeMode mode,
            Action<Action> onMeshCreated = null,
            OceanConfig oceanConfig = null, List<AreaWaterConfig> listAreaConfig = null)
        {
            if (LoadProgress != null)
            {
                LoadProgress(0.35f);
            }
            // Progress 0.35 is reported before parsing and 0.4 after it.
            HeightMapSerializer serializer = new HeightMapSerializer();

            HeightMapFileData fileData = serializer.UnSerialize(stream, extension);

            if (LoadProgress != null)
            {
                LoadProgress(0.4f);
            }

            // A failed parse returns false before Clear, so the current terrain stays as it was.
            if (fileData == null)
            {
                return false;
            }

            // Mode is set and old content cleared before any new data is created.
            SetMapRunTimeMode(mode);
            Clear();

            if (LoadProgress != null)
            {
                LoadProgress(0.45f);
            }
            //解析数据阶段位于非主线程,调用本身的方法触发创建3D资源,等同于直接调用了LoadFileData方法

            if (onMeshCreated == null)
            {
                // With no callback, loading and the final progress report happen right here.
                LoadFileData(fileData, mode, oceanConfig, listAreaConfig);
                if (LoadProgress != null)
                {
                    LoadProgress(1);
                }
            }
            else
            {
                // Otherwise the callback receives an action that performs the load; the method
                // returns true as soon as parsing succeeded, even if that action runs later.
                onMeshCreated(() =>
                {
                    LoadFileData(fileData, mode, oceanConfig, listAreaConfig);
                    if (LoadProgress != null)
                    {
                        LoadProgress(1);
                    }
                });
            }
            return true;
        }

        /// <summary>
        /// 保存到文件
        /// </summary>
        internal override void SaveToFile(string strMapFileName, string strConfigFileName, string strRootPath)
        {
            // Writing is left entirely to the serializer.
            HeightMapSerializer serializer = new HeightMapSerializer();
            serializer.Serialize(strMapFileName, strConfigFileName, strRootPath);
        }

        /// <summary>
        /// 设置config对应的地图
        /// </summary>
        public override void SetConfigFileMapFileGuid(string strConfigFile, string strMapFileGuid, string strRootPath)
        {
            // The config is read back, then written again with the new map guid.
            HeightMapSerializer serializer = new HeightMapSerializer();
            ConfigFileData configFileData = serializer.UnSerializeConfig(strConfigFile, strRootPath);

            // An unreadable config is only logged; nothing is written.
            if (configFileData == null)
            {
                Debug.LogError("SetConfigFileMapFileGuid is failed! path = " + strConfigFile);
                return;
            }

            serializer.SerializeConfigFile(strConfigFile, configFileData, strMapFileGuid, strRootPath);
        }

        //开挖的判断方式可能要改，目前无法判断是否是悬空的洞，所以目前所有挖开后能看到地表的位置都作为开挖处理，实际上这些算“孔洞”，所以开挖必须得制作windows版的高度图编辑器
        /// <summary>
        /// 只进行了XY轸方向的判断
        /// </summary>
        public override bool CheckIsGroove(Vector3 hitPos, ref Vector3i current)
        {
            ///x Z轴
            Vector3 localPos = new Vector3(current.x * 0.5f, current.y * 0.5f, current.z * 0.5f);
            // Grid indices are halved into a local position before the surface normal is sampled
            // there.
            Vector3 dirHighToLow = CalculateNormalInHeightMap(localPos);
            // A normal within GrooveAngle of straight up or straight down means flat ground, not a
            // groove; a steeper slope returns true.
            if (Vector3.Angle(dirHighToLow, Vector3.up) < GrooveAngle
               || Vector3.Angle(dirHighToLow, Vector3.up * -1) < GrooveAngle)  //地形法线和y轴的反方向
            {
                return false;
            }

            return true;
        }

        public override bool IsOutOfXZRange(Vector3i pos)
        {
            // The bounds are inclusive: a point exactly on MinPos or MaxPos counts as inside.
            if (pos.x < m_heightMapData.MinPos.x || pos.x > m_heightMapData.MaxPos.x ||
                pos.z < m_heightMapData.MinPos.z || pos.z > m_heightMapData.MaxPos.z)
            {
                return true;
            }

            return false;
        }

        public override float GetUnit()
        {
            // Returns the class-wide default precision, not the terrain's current one;
            // GetCurPrecison gives that.
            return HeightMapData.DefaultPrecision;
        }

        public override float GetCurPrecison()
        {
            return m_heightMapData.TerrainPrecision;
        }

        public int GetCurPrecisonLevel()
        {
            // Current precision expressed as a level through HeightMapData's conversion.
            return HeightMapData.PrecisonToPrecisionLevel(m_heightMapData.TerrainPrecision);
        }

        public int GetMaxPrecisonLevel()
        {
            // The maximum precision converted the same way as the current one.
            return HeightMapData.PrecisonToPrecisionLevel(m_heightMapData.TerrainMaxPrecison);
        }

        public int GetMinPrecisonLevel()
        {
            return HeightMapData.MinPrecisionLevel;
        }

        public override bool CalculateVertices(ref Vector3 Vertices)
        {
            // The incoming point is replaced by the surface vertex computed for it, and the method
            // always reports success.
            Vertices = CalculateVerticesInHeightMap(Vertices);
            return true;
        }

        public override bool GetTextureIdByWorldPos(Vector3 worldPos, ref int texId)
        {
            // World position is snapped to the grid before the dominant texture lookup; true is
            // returned whatever that lookup did.
            Vector3i pos = TransWorldPosToHeightMapCoordinate(worldPos);
            GetMaxTextureIndex(pos, ref texId);
            return true;
        }

        public override void ChangeFromHeightMap(AutoCreateTerrain.AutoCreatedTerrainData autoCreatedTerrainData, bool resetUnusedBlocks = false, ChangeFromHeightMapFinsih FinsihCallBack = null)
        {
            //解除数据限制
            bool backNoLimit = bNoLimit;
            // Limits are lifted while the generator writes every sample, then the saved value is
            // put back after the loop.
            bNoLimit = true;

            // Full vertical span; generated heights in 0..1 are scaled into it.
            float terrainHeight = m_heightMapData.MaxPos.y - m_heightMapData.MinPos.y;
            //高度图数据
            float heightMapCount = m_heightMapData.HeightMapLength - 1;
            // Blocks between two samples, rounded up; for instance precision 4 over block size 1
            // gives 4, and the margin below is then 0.25.
            int numBlockNumPerPrecisionCount = Mathf.CeilToInt(m_heightMapData.TerrainPrecision / VoxelMap.BlockSize); //高度图数据之间方块的个数
            float treeProbabilityMargin = 1.0f / numBlockNumPerPrecisionCount;//各个植被放置点之间的间距

            // Normaliser for sub-sample planting positions; with 129 samples and margin 0.25 it is
            // 128.75, and the farthest interior sub-sample 127.75 maps just under 1. Old control
            // weights are cleared first so the new ones start from zero.
            float maxIndicesCount = m_heightMapData.HeightMapLength - treeProbabilityMargin;//为划分树区域用
            //先清除之前绘制的地形，再绘制新的地形
            ClearControlValue();

            //先根据高度设置纹理信息
            //高度图的数量信息
            List<int> texIndex = autoCreatedTerrainData.GetTextureIndexWeightHeightToLow();
            // Falls back to texture index 0 so every sample gets at least one index for its
            // weights.
            if (texIndex.Count == 0)
            {
                texIndex.Add(0);
            }
            for (int x = 0; x < m_heightMapData.HeightMapLength; x++)
            {
                for (int z = 0; z < m_heightMapData.HeightMapLength; z++)
                {
                    float value = x / heightMapCount;
                    float value_z = z / heightMapCount;
                    float height_01 = autoCreatedTerrainData.GetHeight(value, value_z);
                    // Clamping keeps every height between MinPos.y and MaxPos.y.
                    height_01 = Mathf.Clamp(height_01, 0, 1);
                    float height = m_heightMapData.MinPos.y + terrainHeight * height_01;
                    // Goes through this class's SetHeightMapValue, so each accepted write also
                    // queues a shore point.
                    SetHeightMapValue(x, z, height);
                    List<byte> factors = autoCreatedTerrainData.GetBlendFactorList(value, value_z);
                    // Without generated factors a single 255 gives full weight to the first
                    // texture index.
                    if (factors != null && factors.Count > 0)
                    {
                        m_heightMapData.SetControlValue(x, z, texIndex, factors);
                    }
                    else
                    {
                        factors = new List<byte>();
                        factors.Add(255);
                        m_heightMapData.SetControlValue(x, z, texIndex, factors);
                    }

                    //每次循环都5个数据白搭了---不行，比如在枚举绿草的时候发现，落在了结尾的那一部分，枚举到下一块种树了
                    //但是这样步进处理的话，我下面65个部分都需要处理
                    if (x > 0 && z > 0 && x < m_heightMapData.HeightMapLength - 1 && z < m_heightMapData.HeightMapLength - 1)
                    {
                        // Each interior sample tests numBlockNumPerPrecisionCount squared
                        // sub-points; the sub-point only decides whether GetPlant returns a plant,
                        // while the placement below starts from the sample position.
                        for (int h = 0; h < numBlockNumPerPrecisionCount; h++)
                        {
                            for (int k = 0; k < numBlockNumPerPrecisionCount; k++)
                            {
                                //一个数据生成5个植被数据
                                float valueX = (x + h * treeProbabilityMargin) / maxIndicesCount;
                                float valueZ = (z + k * treeProbabilityMargin) / maxIndicesCount;
                                AutoCreateTerrain.Plant plant = autoCreatedTerrainData.GetPlant(valueX, valueZ);
                                if (plant != null)
                                {
                                    // Jitter of up to half a unit each way on x and z breaks the
                                    // grid pattern.
                                    float randomValue1 = UnityEngine.Random.Range(-0.5f, 0.5f);
                                    float randomValue2 = UnityEngine.Random.Range(-0.5f, 0.5f);
                                    DecorationPlaceInfo decoInfo = new DecorationPlaceInfo();
                                    Vector3 decorationPos = TransHeightMapDataToWorldPos(new Vector3(x, height, z));
                                    //添加偏移量
                                    decorationPos.x = decorationPos.x + randomValue1;
                                    decorationPos.z = decorationPos.z + randomValue2;
                                    // Pulls the jittered position back into the terrain's range.
                                    decorationPos = m_heightMapData.TransViewPosInRange(decorationPos);
                                    decoInfo.Position = decorationPos;
                                    float scaleValue = plant.GetScale();
                                    decoInfo.Scale = new Vector3(scaleValue, scaleValue, scaleValue);
                                    // Random.value is in 0..1, so the yaw spans -360..360 degrees.
                                    float rotateAngle = UnityEngine.Random.value * 360 * 2 - 360;
                                    Quaternion angle = Quaternion.identity;
                                    angle.eulerAngles = new Vector3(0, rotateAngle, 0);
                                    if (plant.ParallelToHitNormal)
                                    {
                                        // Tilts the plant from world up to the generated normal,
                                        // then applies the random yaw; the raycast then points
                                        // into the slope.
                                        Vector3 normal = autoCreatedTerrainData.GetNormal(value, value_z);
                                        decoInfo.Rotate = Quaternion.FromToRotation(Vector3.up, normal) * angle;
                                        decoInfo.RaycastDirection = -normal;
                                    }
                                    else
                                    {
                                        decoInfo.Rotate = angle;
                                        decoInfo.RaycastDirection = -Vector3.up;
                                    }

                                    AddDecorationByAutoCreate(decoInfo, plant.Guid, plant.DecorationGameObject, false, true);
                                }
                            }
                        }
                    }
                }
            }

            //解除数据限制
            bNoLimit = backNoLimit;

            // Rebuilds areas and refreshes the control map after all heights and weights are
            // written.
            ProcessImmediately(true);

            //刷新植被
            if (_isShowDecorations)
            {
                if (_decorationObjectMgr != null)
                {
                    // Decorations are refreshed with true passed, straight after generation.
                    _decorationObjectMgr._Update(true);
                }
            }

            //回调上层地图刷新完毕
            if (FinsihCallBack != null)
            {
                // Signals the caller once the terrain and decorations are refreshed.
                FinsihCallBack();
            }
        }

        /// <summary>
        /// 使用AutoCreateHeightMapTerrainData生成地形
        /// </summary>
        /// <param name="autoCreatedTerrainData"></param>
        public void ChangeFromHeightMap(AutoCreatedTerrainDataNew.AutoCreateHeightMapTerrainData autoCreatedTerrainData)
        {
            //解除数据限制
            bool backNoLimit = bNoLimit;
            // Limits are lifted for the generation and restored before the final refresh.
            bNoLimit = true;

            //地形y最大值256
            int size = AutoCreatedTerrainDataNew.AutoCreateHeightMapTerrainData.TERRAIN_SIZE;//获取地图大小
            // Sample count per side comes from the generator's height map, separately from the
            // TERRAIN_SIZE constant used as world size.
            int heightMapSize = autoCreatedTerrainData.heightMap.Width();//高度图宽度
            int textSize = AutoCreatedTerrainDataNew.AutoCreateHeightMapTerrainData.TERRAIN_HEIGHT;//地形最大高度

            //地图大小以原点作为中心，生成树木是也这样计算，CreateHeightMapAndFillData函数还会乘以1.28
            Vector3 minPos = new Vector3(-heightMapSize / 2, 0, -heightMapSize / 2);
            Vector3 maxPos = new Vector3(heightMapSize / 2, textSize, heightMapSize / 2);
            // Starts as all zeros and is handed to CreateHeightMapAndFillData before the loop
            // below writes into it.
            float[,] heightMap = new float[heightMapSize, heightMapSize];//高度数据信息
            //纹理信息
            Texture2D controlMapTex1 = autoCreatedTerrainData.controlMap1;
            Texture2D controlMapTex2 = autoCreatedTerrainData.controlMap2;
            List<int> textureIdList = autoCreatedTerrainData.textureIndexList;
            // Control maps and texture ids come straight from the generator; precision is the
            // class default.
            CreateHeightMapAndFillData(size, heightMap, controlMapTex1, controlMapTex2, minPos, maxPos, textureIdList, HeightMapData.DefaultPrecision);

            float maxHeight = textSize;
            //按照高度图数据生成地形
            for (int x = 0; x < heightMapSize; x++)
            {
                for (int z = 0; z < heightMapSize; z++)
                {
                    //高度数据
                    float heightValue = autoCreatedTerrainData.GetHeight(x, z);
                    // Clamped to 0..1, then scaled from MinPos.y by the height constant.
                    heightValue = Mathf.Clamp(heightValue, 0, 1);
                    float height = m_heightMapData.MinPos.y + maxHeight * heightValue;
                    // Writes into the array created above rather than through SetHeightMapValue,
                    // so no shore points are queued here.
                    heightMap[x, z] = height;

                    //生成植被对象
                    AutoCreatedTerrainDataNew.Plant plant = autoCreatedTerrainData.GetPlant(x, z);
                    if (plant != null)
                    {
                        DecorationPlaceInfo decoInfo = new DecorationPlaceInfo();
                        float randomX = UnityEngine.Random.Range(-0.5f, 0.5f);
                        float randomZ = UnityEngine.Random.Range(-0.5f, 0.5f);
                        // Each sample with a plant gets one decoration, jittered by up to half a
                        // unit on x and z and then pulled back into range.
                        Vector3 decorationPos = TransHeightMapDataToWorldPos(new Vector3(x, height, z));
                        //添加偏移量
                        decorationPos.x = decorationPos.x + randomX;
                        decorationPos.z = decorationPos.z + randomZ;
                        decorationPos = m_heightMapData.TransViewPosInRange(decorationPos);
                        decoInfo.Position = decorationPos;
                        // Uniform scale chosen randomly between the vegetation's min and max
                        // scale.
                        float scaleValue = UnityEngine.Mathf.Lerp(plant.Vegetation.MinScale, plant.Vegetation.MaxScale, UnityEngine.Random.value);
                        decoInfo.Scale = new Vector3(scaleValue, scaleValue, scaleValue);
                        float rotateAngle = UnityEngine.Random.value * 360 * 2 - 360;
                        Quaternion angle = Quaternion.identity;
                        angle.eulerAngles = new Vector3(0, rotateAngle, 0);
                        if (plant.Vegetation.ParallelToHitNormal)
                        {
                            // Surface-aligned plants take the generator's normal at this sample.
                            Vector3 normal = autoCreatedTerrainData.GetNormal(x, z);
                            decoInfo.Rotate = Quaternion.FromToRotation(Vector3.up, normal) * angle;
                            decoInfo.RaycastDirection = -normal;
                        }
                        else
                        {
                            decoInfo.Rotate = angle;
                            decoInfo.RaycastDirection = -Vector3.up;
                        }

                        AddDecorationByAutoCreate(decoInfo, plant.DecorationGuid, plant.DecorationGameObject, false, true);
                    }
                }
            }

            //解除数据限制
            bNoLimit = backNoLimit;

            // Rebuilds all areas and refreshes the control map; unlike the other overload, no
            // decoration refresh or callback follows.
            ProcessImmediately(true);
        }

        public override bool TryGetHeight(Vector2 xz, out float height)
        {
            // Missing data is reported as NaN and false instead of an exception.
            if (m_heightMapData == null)
            {
                height = float.NaN;
                return false;
            }

            // The Vector2's y holds world z; bounds are inclusive, as in IsOutOfXZRange.
            if (xz.x < m_heightMapData.MinPos.x || xz.x > m_heightMapData.MaxPos.x ||
                xz.y < m_heightMapData.MinPos.z || xz.y > m_heightMapData.MaxPos.z)
            {
                height = float.NaN;
                return false;
            }

            // Snaps to the nearest grid sample through the world-to-grid conversion; no
            // interpolation.
            Vector3i coor = TransWorldPosToHeightMapCoordinate(new Vector3(xz.x, 0, xz.y));
            height = GetHeightValue(coor.x, coor.z);
            return true;
        }

        /// <summary>
        /// 通过填充地图的方式制作地形数据
        /// </summary>
        /// <param name="longSize">地图长度</param>
        /// <param name="wideSize">地图宽度</param>
        /// <param name="heightSize">地图高度</param>
        /// <param name="m_list">填充信息信息</param>
        ///  <param name="uTerraTextureID">地形材质的ID</param>
        public override void CreateTerraMapByFillMap(int longSize, int wideSize, int heightSize, List<FillAreaInfo> m_list, uint uTerraTextureID)
        {
            int matIndex = 0;
            float topMatBottomLine = 0;
            List<TextureLockInfo> lstTextureLockInfo = new List<TextureLockInfo>();

            // Each entry's band begins where the previous one ended, in percent of heightSize:
            // with heightSize 200 and ends of 30 and 100, bands are 0..60 and 60..200.
            for (int i = 0; i < m_list.Count; i++)
            {
                uint texId = m_list[i].uTexId;
                //应用材质
                MaterialMgr.Instance.ApplyTextureByID(texId);
                // The texture is applied before its index is looked up, and the index is what the
                // lock info stores.
                int texIndex = MaterialMgr.Instance.GetTextureIndexByTextureID(texId);
                float percentStart = 0f;
                if (i > 0)
                {
                    percentStart = m_list[i - 1].nEndPercent;
                }
                float heightStart = heightSize * percentStart / 100f;
                float heightEnd = heightSize * m_list[i].nEndPercent / 100f;
                TextureLockInfo tlInfo = new TextureLockInfo();
                tlInfo.id = texIndex;
                tlInfo.minHeight = heightStart;
                tlInfo.maxHeight = heightEnd;
                lstTextureLockInfo.Add(tlInfo);

                // Keeps the texture whose band reaches highest; the flat map below sits at
                // heightSize, so that texture covers it.
                if (topMatBottomLine < heightEnd)
                {
                    matIndex = texIndex;
                    topMatBottomLine = heightEnd;
                }
            }

            // Builds a flat map of wideSize at heightSize, then attaches the height bands.
            CreateHeightMap(wideSize, heightSize, matIndex);
            AddTextureRange(lstTextureLockInfo);
        }

        /// <summary>
        /// 高度图制作的地形ChunkSize规定为64/128/256
        /// </summary>
        /// <returns></returns>
        public override Vector3i GetAutoCreateDataSize()
        {
            //m_heightMapData.HeightMapLength 以TerrainPrecision得到的点数,为构建地形网格，比如512/4，四个顶点构建
            int x = GetHeightMapLength();
            // Sample count per side and the truncated top height.
            int y = GetMaxCY();//m_heightMapData.MaxPos的y值
            //构建一切操作都是基于VoxelMap.BlockSize基础上的，比如创建物体的SetVoxel,所以地图大小的时候要重新乘以一个合理的数量
            return new Vector3i(x, y, x) * Mathf.CeilToInt(GetUnit() / VoxelMap.BlockSize);//地形占用方块数量int带下，单位为BlockSize
        }

        public override Vector3 TransPosInTerrain(Vector3 worldPos)
        {
            // Clamps a world position into the terrain range using the data's own bounds.
            return m_heightMapData.TransViewPosInRange(worldPos);
        }

        public int GetTerrainPrecision()
        {
            return m_heightMapData.TerrainPrecision;
        }

        /// <summary>
        /// 计算世界对象的y值
        /// </summary>
        private Vector3 CalculateVerticesInHeightMap(Vector3 worldpos)
        {
            // Only the vertex is kept; the normal computed alongside it is discarded.
            Vector3 vertices = Vector3.zero;
            Vector3 normal = Vector3.zero;
            m_heightMapData.CalculateVerticesAndNormalInHeightMap(worldpos, ref vertices, ref normal);
            return vertices;
        }

        /// <summary>
        /// 获取法线
        /// </summary>
        /// <param name="worldpos"></param>
        /// <returns></returns>
        private Vector3 CalculateNormalInHeightMap(Vector3 worldpos)
        {
            Vector3 Vertices = Vector3.zero;
            Vector3 normal = Vector3.zero;
            // Same computation as CalculateVerticesInHeightMap, but only the normal is returned.
            m_heightMapData.CalculateVerticesAndNormalInHeightMap(worldpos, ref Vertices, ref normal);
            return normal;
        }

        /// <summary>
        /// 将世界坐标映射成uv坐标，偏移值直接取整
        /// </summary>
        /// <param name="worldPos"></param>
        /// <returns></returns>
        public override Vector2 TryGetUVInHeightMap(Vector3 worldPos)
        {
            Vector2 uv = Vector2.zero;

            // The position is clamped into the terrain first, so u and v stay in 0..1.
            worldPos = TransPosInTerrain(worldPos);
            // Offsets from the minimum corner are truncated to ints: with MinPos.x -256 and
            // MaxPos.x 256, world x 10.7 gives 266 and u = 266 / 512, about 0.52.
            int  x = (int)(worldPos.x - m_heightMapData.MinPos.x);
            int z = (int)(worldPos.z - m_heightMapData.MinPos.z);
            uv.x = x / (m_heightMapData.MaxPos.x - m_heightMapData.MinPos.x);
            uv.y = z / (m_heightMapData.MaxPos.z - m_heightMapData.MinPos.z);

            return uv;
        }

        internal override void SetUseAllCollider(bool flag)
        {
            IsUseAllCollider = flag;
            // Every area in range is rebuilt, so all pick up the new collider setting right away.
            ProcessImmediately(false, true);
        }
    }
}
