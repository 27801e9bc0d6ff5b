/*
 * Stores a square grid of terrain heights indexed [x, z], a normal for every grid point, two RGBA
 * control-map textures that hold per-point blend weights for a short list of texture ids, and a
 * lazily filled grid of HeightMapArea chunks. The constructor loads the heights and computes
 * normals, binds the control maps to the material, takes a snapshot for precision changes, sizes
 * the chunk grid and passes heights, normals and material to the HeightMapMeshCreator singleton.
 * SetHeightMapValue edits one point in place, queues it for ReCalculateNormal, may repaint
 * textures and flags the surrounding chunks as edited. Pixel writes reach the GPU only when
 * RefreshControlMap calls Apply. The coordinate helpers clamp world positions to the minPos–maxPos
 * box and divide by the precision, which is world units per grid step, to get grid or chunk
 * indices.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


namespace VoxelTerrainCore
{
    public class HeightMapData
    {
        /// <summary>
        /// Heights in world units, indexed [x, z]. The grid is assumed square: only dimension 0 is
        /// read for its size.
        /// </summary>
        private float[,] m_szHeightMap;                                                       //高度信息
        /// <summary>
        /// Same shape as the height grid. InitHeightMapNormal fills all of it, and
        /// ReCalculateNormal rewrites only the points queued in m_needReCalculateNormal.
        /// </summary>
        private Vector3[,] m_szNormals;                                                       //法线信息
        private int m_heightMapLength;                                                        //高度图的长度(边长)
        /// <summary>
        /// The chunk grid is m_areaLength by m_areaLength. Entries stay null until GetCreateArea
        /// builds them, so every reader checks for null.
        /// </summary>
        private HeightMapArea[,] m_szHighMapArea;                                             //按照边长分区的高度图
        private int m_areaLength;                                                             //高度图分区的长度(边长)
        /// <summary>
        /// Passed by ref to MaterialMgr, which may assign it. The control maps are bound to it as
        /// _ControlMapTxt0 and _ControlMapTxt1.
        /// </summary>
        private Material m_mat;                                                               //渲染用Mat
        /// <summary>
        /// Handed to each HeightMapArea when GetCreateArea creates it.
        /// </summary>
        private Transform m_transParent;                                                      //父对象     

        /// <summary>
        /// Limits how many texture slots the list may use: 4 on Android, 8 elsewhere. With 4, only
        /// the first control map's channels are given out or chosen for eviction.
        /// </summary>
        public static int Max_TextureNum
        {
            get
            {
                if (Application.platform == RuntimePlatform.Android)                         //适配android
                {
                    return 4;
                }
                return 8;
            }
        }
        /// <summary>
        /// Slot s of m_textureList is stored in texture s / 4, channel s % 4 (r, g, b, a). For
        /// example, slot 6 is texture 1, channel b.
        /// </summary>
        private Texture2D[] m_contorlMapArray = new Texture2D[Total_ControlMap];             //控制图
        /// <summary>
        /// One running total per slot of that channel's weight over every pixel. GetMinFactorIndex
        /// reads it to pick the slot to evict. InitControlMap adds to it without zeroing it first;
        /// only ClearControlValue resets it.
        /// </summary>
        private float[] m_lstSumFactor = new float[Total_ControlMap * 4];                    //贴图混合总和
        /// <summary>
        /// Maps a slot index to a texture id. A texture's position in this list decides which
        /// control-map channel holds its weight.
        /// </summary>
        private List<int> m_textureList = new List<int>();                                   //贴图列表
        /// <summary>
        /// Each entry is a height band [minHeight, maxHeight) with a texture id. When
        /// SetHeightMapValue moves a point into a band, that texture is painted there at full
        /// weight.
        /// </summary>
        private List<TextureLockInfo> m_lstTextureLockInfo = new List<TextureLockInfo>();    //绑定贴图数据
        public float BlendUpperLimit = 1;                                                    //混合系数上限

        /// <summary>
        /// Key is a grid point (x, z) and value is the texture id that ComputeBlendTexureId last
        /// chose there. SetHeightMapValue re-applies it after a height edit. SetBlendPoint can
        /// replace the whole dictionary.
        /// </summary>
        private Dictionary<Vector2i, int> dicBlendTexture = new Dictionary<Vector2i, int>();   //绘制高度时候,过度到指定贴图的位置.   1m误差
        /// <summary>
        /// Vector2i.x holds grid x and Vector2i.y holds grid z. Being a set, it keeps each point
        /// once however often it is edited.
        /// </summary>
        private HashSet<Vector2i> m_needReCalculateNormal = new HashSet<Vector2i>();            //那些范围需要重新计算法线


        /// <summary>
        /// Two control maps give 2 × 4 = 8 weight channels. The static value is set before any
        /// instance exists, so the arrays above are sized 2 and 8.
        /// </summary>
        private static int Total_ControlMap = 2;

        public List<int> TextureList { get { return m_textureList; } }
        public LodType LowestLodType { get { return m_lowestLodType; } }
        public int HeightMapLength { get { return m_heightMapLength; } }
        public Vector3 MinPos { get { return m_minPos; } }
        public Vector3 MaxPos { get { return m_maxPos; } }
        public int AreaLength { get { return m_areaLength; } }
        /// <summary>
        /// Returns the precision recorded at the last snapshot, which ChangePrecision treats as the
        /// finest precision it may return to.
        /// </summary>
        public int TerrainMaxPrecison { get { return m_bakeupPrecison; } }
        /// <summary>
        /// The setter only stores the value. Normals, chunks and the mesh creator keep using the
        /// old spacing until something re-initialises them.
        /// </summary>
        public int TerrainPrecision
        {
            get
            {
                return m_terrainPrecision;
            }
            set
            {
                m_terrainPrecision = value;
            }
        }

        /// <summary>
        /// The default is one world unit per grid step.
        /// </summary>
        public static readonly int DefaultPrecision = 1;
        /// <summary>
        /// Level n means precision 2^n. Level 0 (precision 1) is the finest grid and level 3
        /// (precision 8) the coarsest, so the "Max" level has the smaller number.
        /// </summary>
        public static readonly int MaxPrecisionLevel = 0;
        public static readonly int MinPrecisionLevel = 3;
        /// <summary>
        /// InitHeightMap overwrites this from the grid width.
        /// </summary>
        private LodType m_lowestLodType = LodType.Lod4;                       //Lod精度
        /// <summary>
        /// The world position of grid point [0, 0]. Its y is also the floor that SetHeightMapValue
        /// clamps heights to.
        /// </summary>
        private Vector3 m_minPos = Vector3.zero;                              //区域原点(三个点按照高,宽,深来解析 0,0,0)
        private Vector3 m_maxPos = Vector3.zero;
        /// <summary>
        /// The share of the total weight that each slot had when BakeUpHeightMapData ran. The
        /// values add up to 1 unless every total is 0.
        /// </summary>
        float[] m_bakeupFactorWeight = new float[Total_ControlMap * 4];      // 预混合权重
        /// <summary>
        /// Each chunk spans 33 points, which is 32 cells per edge. Neighbouring chunks share their
        /// edge row and column of points.
        /// </summary>
        private static readonly int OneAreaPointCount = 33;                  //默认每个区块有多少个点
        private int m_bakeupPrecison = 1;                                    // 用来记录最大精度的
        private int m_terrainPrecision = 1;                                  // 当前精度

        /// <summary>
        /// The snapshot holds references to the live arrays and textures, not copies.
        /// </summary>
        float[,] m_bakeupSZHeightMap;
        Texture2D m_bakeupControlMap1;
        Texture2D m_bakeupControlMap2;

        /// <summary>
        /// The order matters. Origin and precision are set first because InitHeightMapNormal reads
        /// them. The snapshot comes after InitControlMap because it reads the control maps and the
        /// weight totals. Chunk count example: a 129-point grid gives ceil(128 / 32) = 4, so 4 × 4
        /// chunks; 130 points gives ceil(129 / 32) = 5.
        /// </summary>
        public HeightMapData(Transform transParent, float[,] heightMap,
            Texture2D controlMapTex1, Texture2D controlMapTex2, List<int> lstTextureId, Vector3 minPos, Vector3 maxPos,
             int precision)
        {
            m_transParent = transParent;
            m_minPos = minPos;
            m_maxPos = maxPos;
            m_heightMapLength = heightMap.GetLength(0); //正方形
            m_terrainPrecision = precision;

            //初始化高度信息
            InitHeightMap(minPos, maxPos, heightMap);

            //初始化控制图
            InitControlMap(controlMapTex1, controlMapTex2, m_heightMapLength, lstTextureId, minPos.x, minPos.z, ref m_mat);

            #region  预混合处理
            BakeUpHeightMapData();
            #endregion

            //分块 
            m_areaLength = Mathf.CeilToInt((float)(m_heightMapLength - 1) / (float)(OneAreaPointCount - 1));      //向上取整
            m_szHighMapArea = new HeightMapArea[m_areaLength, m_areaLength];
            // Must run after the normals and the material exist, because it receives them.
            HeightMapMeshCreator.GetInstance().Init(m_szHeightMap, m_szNormals, m_mat, m_minPos.x, m_minPos.y, m_minPos.z, m_terrainPrecision);
        } 


        /// <summary>
        /// Halves the precision until it is 1 or less and counts the steps, giving floor(log2). For
        /// example, 8 gives 3 and 1 gives 0; 6 goes 6→3→1 and gives 2. Any value of 1 or less gives
        /// 0.
        /// </summary>
        public static int PrecisonToPrecisionLevel(int precision)
        {
            int iPrecisionLevel = 0;
            while (precision > 1)
            {
                precision /= 2;
                iPrecisionLevel++;
            }
            return iPrecisionLevel;
        }

        public static int PrecisionLevelToPrecison(int precisionLevel)
        {
            // The inverse for whole levels: 0→1, 1→2, 2→4, 3→8.
            return (int)Math.Pow(2, precisionLevel);
        }


        /// <summary>
        /// Resamples the snapshot onto a grid whose spacing is 2^level, rebuilds heights, normals
        /// and control maps, drops all chunks and re-initialises the mesh creator. It returns false
        /// for a level outside 0–3 or for a spacing finer than the snapshot's.
        /// </summary>
        public bool ChangePrecision(int level)
        {
            if (level < MaxPrecisionLevel || level > MinPrecisionLevel)
            {
              Debug.Log( "精度值超出可设置范围");
                return false;
            }

            //转换精度
            int pre = PrecisionLevelToPrecison(level);
            if (m_bakeupPrecison > pre)
            {
                Debug.Log("修改的精度必须小于初始精度");
                return false;
            }

            // The snapshot is retaken only while the terrain is still at the snapshot precision.
            // Once it is coarser, the older and finer snapshot is kept, so repeated changes always
            // sample the finest data.
            if (m_bakeupPrecison == m_terrainPrecision)
            {
                BakeUpHeightMapData();
            }
            int oldPre = m_bakeupPrecison;

            //判断现在精度与原始精度关系

            float len = m_maxPos.x - m_minPos.x;

            // oldCount is the point count of the new grid, and destChange is the point count of
            // the snapshot. Example: an extent of 128 with snapshot precision 1 and level 2 (pre =
            // 4) gives oldCount = 33 and destChange = 129.
            int oldCount = Mathf.CeilToInt(len / pre) + 1;
            int destChange = Mathf.CeilToInt(len / oldPre) + 1;
            float[,] newHeightMap = new float[oldCount, oldCount];
            Texture2D newControlMap1 = new Texture2D(oldCount, oldCount, TextureFormat.ARGB32, false, false);
            Texture2D newControlMap2 = new Texture2D(oldCount, oldCount, TextureFormat.ARGB32, false, false);

            // This is the number of snapshot points per new point; it is 4 in the example above.
            // New point [i, j] takes snapshot point [floor(4i), floor(4j)], so i = 32 reads index
            // 128.
            float changeTime = (float)pre / (float)m_bakeupPrecison;
            for (int i = 0; i < oldCount; i++)
            {
                for (int j = 0; j < oldCount; j++)
                {
                    int srcX = Mathf.FloorToInt(i * changeTime);
                    int srcZ = Mathf.FloorToInt(j * changeTime);
                    //越界处理
                    srcX = srcX < destChange ? srcX : destChange - 1;
                    // The clamp covers extents that are not a multiple of pre. Example: an extent
                    // of 130 with pre 4 gives 34 new points, and i = 33 would read 132, so it is
                    // clamped to 130.
                    srcZ = srcZ < destChange ? srcZ : destChange - 1;
                    //数据赋值
                    newHeightMap[i, j] = m_bakeupSZHeightMap[srcX, srcZ];


                    Color c1 = m_bakeupControlMap1.GetPixel(srcX, srcZ);
                    Color c2 = m_bakeupControlMap2.GetPixel(srcX, srcZ);
                    newControlMap1.SetPixel(i, j, c1);
                    newControlMap2.SetPixel(i, j, c2);

                }
            }
            // SetPixel only changes the CPU copy; Apply uploads it before the textures are bound.
            newControlMap1.Apply();
            newControlMap2.Apply();

            //替换旧有的高度图,与 控制图
            m_heightMapLength = newHeightMap.GetLength(0);
            // Both the length and the precision must be updated before the two Init calls below:
            // the control-map pass loops over m_heightMapLength, and the normals are spaced by
            // m_terrainPrecision.
            m_terrainPrecision = pre;
            InitHeightMap(m_minPos, m_maxPos, newHeightMap);
            // A copy is needed because InitControlMap clears m_textureList before adding the ids
            // it is given; passing the list itself would empty it.
            List<int> lst = new List<int>();
            lst.AddRange(m_textureList);
            InitControlMap(newControlMap1, newControlMap2, m_heightMapLength, lst, m_minPos.x, m_minPos.z, ref m_mat);

            //旧地形块信息释放
            for (int i = 0; i < m_areaLength; i++)
            {
                // The old chunks are released here. After the array is rebuilt below,
                // GetCreateArea creates new chunks lazily at the new size.
                for (int j = 0; j < m_areaLength; j++)
                {
                    HeightMapArea area = m_szHighMapArea[i, j];
                    if (area != null)
                    {
                        area.ClearArea();
                    }
                }
            }

            //分块
            m_areaLength = Mathf.CeilToInt((float)(m_heightMapLength - 1) / (float)(OneAreaPointCount - 1));      //向上取整
            m_szHighMapArea = new HeightMapArea[m_areaLength, m_areaLength];
            HeightMapMeshCreator.GetInstance().Init(m_szHeightMap, m_szNormals, m_mat, m_minPos.x, m_minPos.y, m_minPos.z, m_terrainPrecision);

            return true;
        }

        /// <summary>
        /// 预混合处理  因为是copy 所以浅层复制直接够用
        /// </summary>
        void BakeUpHeightMapData()
        {
            // The snapshot shares the live arrays and textures. SetHeightMapValue writes into that
            // same height array, so edits made at the snapshot precision also show in the
            // snapshot. ChangePrecision assigns new arrays, after which the snapshot keeps the old
            // ones.
            m_bakeupSZHeightMap = m_szHeightMap;
            m_bakeupControlMap1 = m_contorlMapArray[0];
            m_bakeupControlMap2 = m_contorlMapArray[1];
            m_bakeupPrecison = m_terrainPrecision;

            //计算各贴图权重占比
            float sumFactor = 0;
            foreach (float factor in m_lstSumFactor)
            {
                sumFactor += factor;
            }

            for (int i = 0; i < m_lstSumFactor.Count(); i++)
            {
                // Each weight is the slot total divided by the total of all slots. If every total
                // is 0, this is 0/0 and each weight becomes NaN.
                m_bakeupFactorWeight[i] = m_lstSumFactor[i] / sumFactor;
            }
        }

        /// <summary>
        /// 按照所给的数据进行初始化
        /// 区域的位置信息由外部传入,这样可以使用同一份数据在中不同的位置初始化出不同的地形块
        /// </summary>
        private void InitHeightMap(Vector3 minPos, Vector3 maxPos, float[,] heightMap)
        {
            // The normals are rebuilt from this array before the LOD level is chosen.
            m_szHeightMap = heightMap;
            //法线
            InitHeightMapNormal();

            // Each width band gives one LOD level: more than 32 points gives Lod4, 17–32 gives
            // Lod3, 9–16 gives Lod2, 5–8 gives Lod1, and 4 or fewer gives Lod0.
            int width = heightMap.GetLength(0);                         // 高度图 高和宽 都一样
            if (width > 32)
            {
                m_lowestLodType = LodType.Lod4;                         //加载Lod数组的精度最高等级
                return;
            }

            if (width > 16 && width <= 32)
            {
                m_lowestLodType = LodType.Lod3;
                return;
            }

            if (width > 8 && width <= 16)
            {
                m_lowestLodType = LodType.Lod2;
                return;
            }

            if (width > 4 && width <= 8)
            {
                m_lowestLodType = LodType.Lod1;
                return;
            }

            //大小为 3 *3 无法生成mesh 简单判断下  不到最底层
            m_lowestLodType = LodType.Lod0;
        }

        /// <summary>
        /// 初始化全部点的法线信息
        /// 8个方向
        /// </summary>
        private void InitHeightMapNormal()
        {
            // Each point's normal is the sum of the normals of up to six triangles around it. The
            // triangles use the left, lower-left, lower, right, upper-right and upper neighbours,
            // which matches a grid split along the (-1,-1)/(+1,+1) diagonal. The cross products
            // are not normalised before summing, so larger triangles count more.
            if (m_szHeightMap == null)
            {
                Debug.Log("法线初始化需要在高度图数据初始化之后");
                return;
            }

            int length = m_szHeightMap.GetLength(0);
            m_szNormals = new Vector3[length, length];
            for (int j = 0; j < length; j++)
            {
                for (int k = 0; k < length; k++)
                {
                    // World x and z come from index × precision + origin, so the normals follow
                    // the real grid spacing.
                    float vertexX = j * m_terrainPrecision + m_minPos.x;
                    float vertexZ = k * m_terrainPrecision + m_minPos.z;
                    float vertexY = m_szHeightMap[j, k];
                    Vector3 curPoint = new Vector3(vertexX, vertexY, vertexZ);
                    Vector3 newNormal = new Vector3(0, 0, 0);
                    int x = 0;
                    int y = 0;

                    Vector3 p1;
                    Vector3 p2;
                    Vector3 v1;
                    Vector3 n; //平面的法线

                    // Edge points take only the triangles whose neighbours exist. The two
                    // conditions that are alike here are the two triangles that share the
                    // lower-left diagonal.
                    if (j - 1 >= 0 && k - 1 >= 0)
                    {
                        x = j - 1;
                        y = k;
                        p1.x = x * m_terrainPrecision + m_minPos.x;
                        p1.z = y * m_terrainPrecision + m_minPos.z;
                        p1.y = m_szHeightMap[x, y];

                        x = j - 1;
                        y = k - 1;
                        p2.x = x * m_terrainPrecision + m_minPos.x;
                        p2.z = y * m_terrainPrecision + m_minPos.z;
                        p2.y = m_szHeightMap[x, y];

                        v1 = p1 - curPoint;
                        // Cross(p2 − cur, p1 − cur) points upward on flat ground. For example,
                        // relative points p1 = (−1, 0, 0) and p2 = (−1, 0, −1) give (0, 1, 0).
                        n = Vector3.Cross(p2 - curPoint, v1);
                        newNormal += n;
                    }

                    if (j - 1 >= 0 && k - 1 >= 0)
                    {
                        x = j - 1;
                        y = k - 1;
                        p1.x = x * m_terrainPrecision + m_minPos.x;
                        p1.z = y * m_terrainPrecision + m_minPos.z;
                        p1.y = m_szHeightMap[x, y];

                        x = j;
                        y = k - 1;
                        p2.x = x * m_terrainPrecision + m_minPos.x;
                        p2.z = y * m_terrainPrecision + m_minPos.z;
                        p2.y = m_szHeightMap[x, y];

                        v1 = p1 - curPoint;
                        n = Vector3.Cross(p2 - curPoint, v1);
                        newNormal += n;
                    }

                    if (k - 1 >= 0 && j + 1 < length)
                    {
                        x = j;
                        y = k - 1;
                        p1.x = x * m_terrainPrecision + m_minPos.x;
                        p1.z = y * m_terrainPrecision + m_minPos.z;
                        p1.y = m_szHeightMap[x, y];

                        x = j + 1;
                        y = k;
                        p2.x = x * m_terrainPrecision + m_minPos.x;
                        p2.z = y * m_terrainPrecision + m_minPos.z;
                        p2.y = m_szHeightMap[x, y];

                        v1 = p1 - curPoint;
                        n = Vector3.Cross(p2 - curPoint, v1);
                        newNormal += n;
                    }

                    if (k + 1 < length && j + 1 < length)
                    {
                        x = j + 1;
                        y = k;
                        p1.x = x * m_terrainPrecision + m_minPos.x;
                        p1.z = y * m_terrainPrecision + m_minPos.z;
                        p1.y = m_szHeightMap[x, y];

                        x = j + 1;
                        y = k + 1;
                        p2.x = x * m_terrainPrecision + m_minPos.x;
                        p2.z = y * m_terrainPrecision + m_minPos.z;
                        p2.y = m_szHeightMap[x, y];

                        v1 = p1 - curPoint;
                        n = Vector3.Cross(p2 - curPoint, v1);
                        newNormal += n;
                    }

                    if (k + 1 < length && j + 1 < length)
                    {
                        x = j + 1;
                        y = k + 1;
                        p1.x = x * m_terrainPrecision + m_minPos.x;
                        p1.z = y * m_terrainPrecision + m_minPos.z;
                        p1.y = m_szHeightMap[x, y];

                        x = j;
                        y = k + 1;
                        p2.x = x * m_terrainPrecision + m_minPos.x;
                        p2.z = y * m_terrainPrecision + m_minPos.z;
                        p2.y = m_szHeightMap[x, y];

                        v1 = p1 - curPoint;
                        n = Vector3.Cross(p2 - curPoint, v1);
                        newNormal += n;
                    }

                    if (k + 1 < length && j - 1 >= 0)
                    {
                        x = j;
                        y = k + 1;
                        p1.x = x * m_terrainPrecision + m_minPos.x;
                        p1.z = y * m_terrainPrecision + m_minPos.z;
                        p1.y = m_szHeightMap[x, y];

                        x = j - 1;
                        y = k;
                        p2.x = x * m_terrainPrecision + m_minPos.x;
                        p2.z = y * m_terrainPrecision + m_minPos.z;
                        p2.y = m_szHeightMap[x, y];

                        v1 = p1 - curPoint;
                        n = Vector3.Cross(p2 - curPoint, v1);
                        newNormal += n;
                    }

                    // A point with no complete triangle, such as the single point of a 1 × 1 grid,
                    // has a zero sum and gets straight up.
                    if (newNormal == Vector3.zero)
                    {
                        newNormal = Vector3.up;
                    }
                    else
                    {
                        newNormal.Normalize();
                    }
                    //赋值
                    m_szNormals[j, k] = newNormal;
                }
            }
        }


        /// <summary>
        /// Turns a grayscale texture into heights by mapping red 0..1 onto minPosY..maxPosY. For
        /// example, with a range of 0–100, r = 0.5 gives 50.
        /// </summary>
        private float[,] HeightMapTextureToData(Texture2D heightMapTexture, float minPosY, float maxPosY)
        {
            float deltaValue = maxPosY - minPosY;
            int width = heightMapTexture.width;
            int height = heightMapTexture.height;

            float[,] heightMap = new float[width, height];  //默认width 与 height一样
            for (int i = 0; i < width; i++)
            {
                for (int j = 0; j < height; j++)
                {
                    Color c = heightMapTexture.GetPixel(i, j);   //  r,g,b 是一样的        
                    float value = c.r * deltaValue + minPosY;
                    heightMap[i, j] = value;
                }
            }

            return heightMap;
        }



        /// <summary>
        /// 初始化控制图并统计纹理混合权重
        /// </summary>
        private void InitControlMap(Texture2D controlMapTex1, Texture2D controlMapTex2, int textureWidth, List<int> lstTextureId, float minPosX, float minPosZ, ref Material mat)
        {
            // The previous texture list is replaced completely.
            m_contorlMapArray[0] = controlMapTex1;
            m_contorlMapArray[1] = controlMapTex2;

            //当前使用的8张贴图
            m_textureList.Clear();
            m_textureList.AddRange(lstTextureId);

            //更新材质贴图属性
            MaterialMgr.Instance.UpdateHeightMapMeterial(m_textureList, ref mat);

            // The textures are bound after MaterialMgr has updated the material, so they land on
            // whatever material it left in mat.
            for (int i = 0; i < m_contorlMapArray.Length; i++)
            {
                Texture2D controlMapTex = m_contorlMapArray[i];
                mat.SetTexture("_ControlMapTxt" + i, controlMapTex);
            }

            // This reads textureWidth² pixels from each control map. The textures must be at least
            // that size and readable from script for GetPixel to work.
            for (int i = 0; i < textureWidth; i++)
            {
                for (int j = 0; j < textureWidth; j++)
                {
                    //统计控制图各通道的权重总和
                    for (int k = 0; k < m_contorlMapArray.Length; k++)
                    {
                        Color c = m_contorlMapArray[k].GetPixel(i, j);
                        m_lstSumFactor[k * 4] += c.r;
                        m_lstSumFactor[k * 4 + 1] += c.g;
                        m_lstSumFactor[k * 4 + 2] += c.b;
                        m_lstSumFactor[k * 4 + 3] += c.a;
                    }
                }
            }
        }

        /// <summary>
        /// Destroys both control-map textures, so the object cannot paint again until new ones are
        /// assigned. Chunks that were created are cleared, but the chunk array is kept.
        /// </summary>
        public void Clear()
        {
            //删除图
            for (int i = 0; i < m_contorlMapArray.Length; i++)
            {
                UnityEngine.Object.Destroy(m_contorlMapArray[i]);
            }

            for (int i = 0; i < m_areaLength; i++)
            {
                for (int j = 0; j < m_areaLength; j++)
                {
                    HeightMapArea area = m_szHighMapArea[i, j];
                    if (area != null)
                    {
                        area.ClearArea();
                    }
                }
            }
        }

        /// <summary>
        /// 转换世界坐标到高度图坐标 (相对高度图)...取整模式
        /// </summary>
        /// <param name="pos"></param>
        /// <returns></returns>
        public Vector3i TransWorldPosToHeightMapCoordinate(Vector3i pos)
        {
            // The relative offset is truncated to an int and then integer-divided by the
            // precision. For example, origin 0, precision 4 and x = 10 give 2. Negative offsets
            // round toward zero, nothing is clamped, and y is left at 0.
            Vector3i p = new Vector3i();
            p.x = (int)(pos.x - m_minPos.x) / (m_terrainPrecision);
            p.z = (int)(pos.z - m_minPos.z) / (m_terrainPrecision);
            return p;
        }


        /// <summary>
        /// 转换坐标系  高度图坐标系→世界坐标系
        /// </summary>
        /// <param name="heightMapData"> 是高度图坐标系下,点的坐标值,获取高度图数据的坐标</param>
        public Vector3 TransHeightMapDataToWorldPos(Vector3 heightMapData)
        {
          // Only the origin is added; there is no scaling by precision. The input must therefore
          // already be in world units relative to minPos, not grid indices.
          Vector3  result = Vector3.zero;
            result.x = heightMapData.x + m_minPos.x;
            result.y = heightMapData.y;
            result.z = heightMapData.z + m_minPos.z;
            return result; // 坐标值就是高度图值 去获取高度图坐标, 没有gameObj 世界坐标
        }
        #region 坐标转换关系



        /// <summary>
        /// 将 世界坐标 转换到 区块坐标
        /// 1）  确定所在的区块, 右区块原点坐标
        /// </summary>
        public Vector3i TransViewPosToAreaCoordinate(Vector3 viewPos)
        {
            // The position is clamped into the terrain box first, so a point outside the terrain
            // maps to the nearest edge chunk.
            Vector3 posWorld = TransViewPosInRange(viewPos);
            return CalculateAreaPos(posWorld);
        }


        /// <summary>
        /// This overload clamps to the box first; the Vector3i overload does not.
        /// </summary>
        public Vector3i TransWorldPosToHeightMapCoordinate(Vector3 viewPos)
        {
            Vector3 posWorld = TransViewPosInRange(viewPos);
            return CalculateHeightMapPos(posWorld);
        }

        /// <summary>
        /// Only x and z are clamped; y passes through. For example, with minPos.x 0 and maxPos.x
        /// 128, x = −5 becomes 0 and x = 200 becomes 128.
        /// </summary>
        public Vector3 TransViewPosInRange(Vector3 posWorld)
        {
            Vector3 posCorrect = new Vector3();
            //x 没有越界
            if (posWorld.x < m_minPos.x)
            {
                posCorrect.x = m_minPos.x;
            }
            else if (posWorld.x > m_maxPos.x)
            {
                posCorrect.x = m_maxPos.x;
            }
            else
            {
                posCorrect.x = posWorld.x;
            }

            //z 也没有越界
            if (posWorld.z < m_minPos.z)
            {
                posCorrect.z = m_minPos.z;
            }
            else if (posWorld.z > m_maxPos.z)
            {
                posCorrect.z = m_maxPos.z;
            }
            else
            {
                posCorrect.z = posWorld.z;
            }

            posCorrect.y = posWorld.y;

            return posCorrect;
        }


        private Vector3i CalculateAreaPos(Vector3 viewPos)
        {
            Vector3i pos = new Vector3i();
            // A chunk covers 32 cells × precision in world units. With precision 2 and an offset
            // of 100, 100 / 32 / 2 = 1.56, which truncates to chunk 1. A clamped position exactly
            // at maxPos can give m_areaLength itself; for example, an extent of 128 at precision 1
            // gives 4. GetBounds and GetCreateArea range-check their indices.
            pos.x = (int)((viewPos.x - m_minPos.x) / (OneAreaPointCount - 1) / (m_terrainPrecision)); //高度的列索引 / 每一个区块的大小   向下取整(计算过了)
            pos.z = (int)((viewPos.z - m_minPos.z) / (OneAreaPointCount - 1) / (m_terrainPrecision)); //宽度的行索引

            return pos;
        }


        /// <summary>
        /// 层级转换
        /// </summary>
        /// <param name="worldPos"></param>
        /// <returns></returns>
        private Vector3i CalculateHeightMapPos(Vector3 worldPos)
        {
            // The result matches the Vector3i overload of TransWorldPosToHeightMapCoordinate: the
            // offset is truncated, then integer-divided by the precision.
            Vector3i pos = new Vector3i();
            pos.x = (int)(worldPos.x - m_minPos.x) / m_terrainPrecision;
            pos.z = (int)(worldPos.z - m_minPos.z) / m_terrainPrecision;

            return pos;
        }
        #endregion


        #region 数据层面的逻辑


        /// <summary>
        /// 获取区块相对中心点需要加载的范围
        /// 1）区域中心点为当前视角进入的区域
        /// 2）返回需要加载的区域范围
        /// </summary>
        /// <param name="areaViewPos">区域坐标系下的区域坐标</param>
        /// <param name="range">可视范围</param>
        public BoundsI GetBounds(Vector3i areaViewPos, int range)
        {
            // range is counted in grid points and divided down to chunks with integer division.
            // For example, range 160 gives 160 / 32 = 5, then 5 / 2 = 2, so chunks centre ± 2
            // load. Any range under 64 loads only the centre chunk.
            BoundsI bound = new BoundsI();
            int areaRange = range / (OneAreaPointCount - 1) / 2;  //获取区域范围( -1 次数 2)
            //两个区块 加载 五个区块
            bound.min.x = Mathf.Max(areaViewPos.x - areaRange, 0);
            // The bounds are clamped to valid chunk indices. If the centre lies far outside the
            // grid, min can end up larger than max, and the bounds then cover no chunks.
            bound.max.x = Mathf.Min(areaViewPos.x + areaRange, m_areaLength - 1);
            bound.min.z = Mathf.Max(areaViewPos.z - areaRange, 0);
            bound.max.z = Mathf.Min(areaViewPos.z + areaRange, m_areaLength - 1);
            return bound;

        }

        /// <summary>
        /// 根据索引获取(或构建)区块
        /// </summary>
        public HeightMapArea GetCreateArea(int i, int j)
        {
            // Out-of-range indices give null. Otherwise the chunk is created on first request and
            // cached, so later calls return the same instance.
            if (i < 0 || j < 0 || i >= m_areaLength || j >= m_areaLength)  //下标范围确定不变
            {
                return null;
            }

            if (m_szHighMapArea[i, j] == null)
            {
                m_szHighMapArea[i, j] = new HeightMapArea(this, m_transParent, i, j, OneAreaPointCount);
            }

            return m_szHighMapArea[i, j];
        }

        public float GetAreaHeightValue(int i, int j)
        {
            if (i < 0 || j < 0 || i >= m_areaLength || j >= m_areaLength)
            {
                return 9999;
            }

            // Returns the height at the chunk's first corner point [i × 32, j × 32]. An index
            // outside the chunk grid returns 9999 instead of a height.
            return m_szHeightMap[i * (OneAreaPointCount - 1), j * (OneAreaPointCount - 1)];
        }


        /// <summary>
        /// 高度图范围检测
        /// </summary>
        /// <param name="x"></param>
        /// <param name="z"></param>
        public bool CheckHeightMapInRange(int x, int z)
        {
            // Valid grid indices are 0 to m_heightMapLength − 1 on both axes.
            if (x < 0 || z < 0 || x >= m_heightMapLength || z >= m_heightMapLength)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Swaps the id in place at its first slot, so the weights already painted in that channel
        /// now belong to the new texture. The control maps are not touched. The material sees the
        /// change at the next RefreshControlMap.
        /// </summary>
        public bool ReplaceControlValue(int oldTextureId, int newTextureid)
        {
            if (!m_textureList.Contains(oldTextureId))
            {
                return false;
            }

            int index = m_textureList.IndexOf(oldTextureId);
            m_textureList[index] = newTextureid;
            return true;
        }

        /// <summary>
        /// 获取权重最低贴图的索引
        /// </summary>
        /// <returns></returns>
        int GetMinFactorIndex()
        {
            // Returns the slot with the smallest running weight total, scanning only the first
            // Max_TextureNum slots. On a tie, the lower slot wins. SetControlValue calls this only
            // when the list already holds Max_TextureNum ids.
            int minIndex = 0;
            float minValue = m_lstSumFactor[0];
            for (int i = 1; i < Max_TextureNum; i++)
            {
                if (m_lstSumFactor[i] < minValue)
                {
                    minIndex = i;
                    minValue = m_lstSumFactor[i];
                }
            }

            return minIndex;
        }

        /// <summary>
        /// 混合纹理当中找贴图对应的权重  最多可以混合2张贴图
        /// </summary>
        /// <param name="heightMapPosX"></param>
        /// <param name="heightMapPosZ"></param>
        /// <param name="texId"></param>
        /// <returns></returns>
        float GetBlendFactorByTexId(int heightMapPosX, int heightMapPosZ, int texId)
        {
            // Checks the surface texture and then the side-face texture of texId's blend data.
            // Each one present in m_textureList overwrites the result with its channel weight at
            // the point, and the loop stops early once a weight exceeds 0.4. Example: surface 0.3
            // and side 0.2 returns 0.2. If there is no blend data, or neither texture has a slot,
            // the result is 0.
            float factor = 0;
            if (!CheckHeightMapInRange(heightMapPosX, heightMapPosZ))
            {
                return 0;
            }

            List<int> lstTexId = new List<int>();
            BlendTextureData data = new BlendTextureData();
            if (MaterialMgr.Instance.GetBlendDataByTextureID(texId, ref data))
            {
                lstTexId.Add(data.dataSurface.nTextureIndex);
                lstTexId.Add(data.dataSideface.nTextureIndex);
            }

            for (int i = 0; i < lstTexId.Count; i++)
            {
                texId = lstTexId[i];
                int index = m_textureList.IndexOf(texId);
                if (index <= 8 && index >= 0)
                {
                    // The slot is split into a control-map index and a channel index, in the same
                    // way as everywhere else in the class.
                    int indexOffSetByInt = index % 4;
                    int meshControlMapIndex = index / 4;

                    Color c = GetControlMapValue(heightMapPosX, heightMapPosZ, meshControlMapIndex);

                    if (indexOffSetByInt == 0)
                    {
                        factor = c.r;
                    }
                    else if (indexOffSetByInt == 1)
                    {
                        factor = c.g;
                    }
                    else if (indexOffSetByInt == 2)
                    {
                        factor = c.b;
                    }
                    else if (indexOffSetByInt == 3)
                    {
                        factor = c.a;
                    }

                    if (factor > 0.4f)
                    {
                        break;
                    }
                }
            }

            return factor;
        }

        /// <summary>
        /// Zeroes the weight totals, every pixel of both control maps inside the grid, and the
        /// texture list. Call RefreshControlMap afterwards to upload the result.
        /// </summary>
        public void ClearControlValue()
        {
            for (int i = 0; i < m_lstSumFactor.Length; i++)
            {
                m_lstSumFactor[i] = 0;
            }

            for (int i = 0; i < m_contorlMapArray.Length; i++)
            {
                for (int j = 0; j < m_heightMapLength; j++)
                {
                    for (int k = 0; k < m_heightMapLength; k++)
                    {
                        Color c = m_contorlMapArray[i].GetPixel(j, k);
                        c.r = 0;
                        c.g = 0;
                        c.b = 0;
                        c.a = 0;
                        m_contorlMapArray[i].SetPixel(j, k, c);
                    }
                }
            }
            m_textureList.Clear();
        }


        /// <summary>
        /// Each entry of lstTextureIndex is used both as a texture id and as an index into
        /// lstBlendFactor, whose byte is scaled to 0..1; for example, 128 becomes 0.502. Only the
        /// first Max_TextureNum entries are read, and ids not below lstBlendFactor.Count are
        /// skipped. Only the chosen channel is written; the other channels are not rescaled. The
        /// method always returns true.
        /// </summary>
        public bool SetControlValue(int x, int z, List<int> lstTextureIndex, List<byte> lstBlendFactor)
        {
            for (int i = 0; i < lstTextureIndex.Count; i++)
            {
                if (i >= Max_TextureNum)
                {
                    break;
                }

                int textureId = lstTextureIndex[i];
                if (textureId < lstBlendFactor.Count)
                {
                    float value = lstBlendFactor[textureId] / 255.0f;

                    // A new id takes a free slot if there is one. Otherwise it takes the slot with
                    // the lowest total, and the weights already painted in that slot's channel now
                    // count for the new id.
                    if (!m_textureList.Contains(textureId))
                    {
                        if (m_textureList.Count >= Max_TextureNum)
                        {
                            int minIndex = GetMinFactorIndex();
                            m_textureList[minIndex] = textureId;
                        }
                        else
                        {
                            m_textureList.Add(textureId);
                        }
                    }
                    int index = m_textureList.IndexOf(textureId);
                    int indexOffSetByInt = index % 4;
                    int meshControlMapIndex = index / 4;

                    Color c = m_contorlMapArray[meshControlMapIndex].GetPixel(x, z);
                    if (indexOffSetByInt == 0)
                    {
                        c.r = value;
                        // Here the total grows by the full new value rather than by the change
                        // from the old one.
                        m_lstSumFactor[meshControlMapIndex * 4] += value;
                    }
                    else if (indexOffSetByInt == 1)
                    {
                        c.g = value;
                        m_lstSumFactor[meshControlMapIndex * 4 + 1] += value;
                    }
                    else if (indexOffSetByInt == 2)
                    {
                        c.b = value;
                        m_lstSumFactor[meshControlMapIndex * 4 + 2] += value;
                    }
                    else if (indexOffSetByInt == 3)
                    {
                        c.a = value;
                        m_lstSumFactor[meshControlMapIndex * 4 + 3] += value;
                    }
                    m_contorlMapArray[meshControlMapIndex].SetPixel(x, z, c);
                }
            }
            return true;
        }

        /// <summary>
        /// Paints one texture at weight value (0..1) and rescales every other channel at that
        /// pixel. If the texture has blend data, the texture actually used is chosen from the
        /// point's current normal, and that choice is stored in dicBlendTexture. The method returns
        /// false only for a value outside 0..1.
        /// </summary>
        public bool SetControlValue(int x, int z, int textureId, float value)
        {
            if (value < 0 || value > 1)
            {
                Debug.Log("value is rang in 0 - 1");
                return false;
            }

            BlendTextureData bData = new BlendTextureData();
            //替换纹理
            if (MaterialMgr.Instance.GetBlendDataByTextureID(textureId, ref bData))
            {
                // The normal is read from the current heights. When SetHeightMapValue calls this,
                // it does so before writing the new height.
                Vector3 normal = GetCurrentNormal(x, z);
                textureId = MaterialMgr.Instance.ComputeBlendTexureId(normal, bData);

                Vector2i index = new Vector2i(x, z);
                if (dicBlendTexture.ContainsKey(index))
                {
                    dicBlendTexture[index] = textureId;
                }
                else
                {
                    dicBlendTexture.Add(index, textureId);
                }
            }

            //若包含该纹理
            if (!m_textureList.Contains(textureId)) //如果不包含
            {
                // This follows the same slot-taking rule as the list overload: a free slot if
                // there is one, otherwise the lowest-total slot is given to the new id.
                if (m_textureList.Count >= Max_TextureNum) //如果已经达到最大数量, 那么将权重销量最低, 对其进行替换
                {
                    int minIndex = GetMinFactorIndex();
                    m_textureList[minIndex] = textureId;
                }
                else //还有位置,配置,不需要替换
                {
                    m_textureList.Add(textureId);  //记录当前权重正在使用的textureId
                }
            }

            //通过索引获取
            int textureSlot = m_textureList.IndexOf(textureId); //和我们权重信息就是对应上的, 一个是混合纹理信息列表,一个是混合权重信息列表,是按照这个索引来的
            int indexOffSetByInt = textureSlot % 4; //余数 每一个控制图负责 4 张贴图 第二个控制图 也是负责4张贴图,  先填1号贴图没填满,再填2号贴图
            int meshControlMapIndex = textureSlot / 4; //商 获取当前权重使用的下标

            //更新全部贴图权重
            float remainValue = 1 - value; //还剩下的量
            // The other channels are scaled by remainValue / (1 − oldValue), which assumes the
            // pixel's channels sum to 1. Example: target r = 0.5, g = 0.3, b = 0.2, and value 0.8.
            // Then remain = 0.2 and sumOld = 0.5, so g becomes 0.12 and b becomes 0.08, for a
            // total of 1.0.
            float sumOldTotalValue = 1;    //一开始给整体图的总量

            Color oldColor = m_contorlMapArray[meshControlMapIndex].GetPixel(x, z); //获取贴图原始颜色  每一个贴图信息都是用颜色信息保存的
            float oldValue = 0;  //颜色的值
            if (indexOffSetByInt == 0) //判断应该取 图 rgba 的那一个值
            {
                oldValue = oldColor.r;
            }
            else if (indexOffSetByInt == 1)
            {
                oldValue = oldColor.g;
            }
            else if (indexOffSetByInt == 2)
            {
                oldValue = oldColor.b;
            }
            else if (indexOffSetByInt == 3)
            {
                oldValue = oldColor.a;
            }

            // If the target already held all the weight (old = 1), sumOld becomes 0 and every
            // other channel is set to 0 instead of being divided by zero. The same happens when
            // value is 1.
            sumOldTotalValue -= oldValue; //总量修正 减去原始信息

            // All channels of both maps are rewritten, including channels with no slot in use.
            // Each total changes by new − old, so m_lstSumFactor keeps matching the pixel data.
            for (int i = 0; i < m_contorlMapArray.Length; i++) //2
            {
                Color c = m_contorlMapArray[i].GetPixel(x, z); //权重图贴图像素一个像素一个像素设置, 当前位置
                float factorValue = 0; //新增的权重
                float preFactorValue = 0; //原始的权重
                    preFactorValue = c.r;  //当前的值初始化
                    if (meshControlMapIndex == i && indexOffSetByInt == 0)//如果但前的控制图位置正好是现在绘制算法使用的下标位置
                    {
                        factorValue = value; 
                    }
                    else  //其他权重信息
                    {

                        factorValue = (remainValue == 0 || sumOldTotalValue == 0) ? 0 : (c.r / sumOldTotalValue * remainValue); //不是的话加权
                    }

                    c.r = factorValue;  //新混合权重值
                    m_lstSumFactor[i * 4] += factorValue - preFactorValue; //全部信息一共有 多少个 权重值, (当前位置的, 和这一次记录的, 新的权重值)

                preFactorValue = c.g;
                
                    if (meshControlMapIndex == i && indexOffSetByInt == 1)
                    {
                        factorValue = value;
                    }
                    else
                    {

                        factorValue = (remainValue == 0 || sumOldTotalValue == 0) ? 0 : (c.g / sumOldTotalValue * remainValue);
                    }

                    c.g = factorValue;
                    m_lstSumFactor[i * 4 + 1] += factorValue - preFactorValue;
         
                preFactorValue = c.b;
               
                    if (meshControlMapIndex == i && indexOffSetByInt == 2)
                    {
                        factorValue = value;
                    }
                    else
                    {

                        factorValue = (remainValue == 0 || sumOldTotalValue == 0) ? 0 : (c.b / sumOldTotalValue * remainValue);
                    }

                    c.b = factorValue;
                    m_lstSumFactor[i * 4 + 2] += factorValue - preFactorValue;
      
                    preFactorValue = c.a;
                   
                    if (meshControlMapIndex == i && indexOffSetByInt == 3)
                    {
                        factorValue = value;
                    }
                    else
                    {
                        factorValue = (remainValue == 0 || sumOldTotalValue == 0) ? 0 : c.a / sumOldTotalValue * remainValue;
                    }
                    c.a = factorValue;
                    m_lstSumFactor[i * 4 + 3] += factorValue - preFactorValue;
                    m_contorlMapArray[i].SetPixel(x, z, c);

                
            }
            return true;
        }

        /// <summary>
        /// Call this after a batch of SetControlValue, ClearControlValue or SetControlMapValue
        /// calls. It uploads the pixels, pushes the current texture list into the material and
        /// rebinds both control maps.
        /// </summary>
        public void RefreshControlMap()
        {
            for (int i = 0; i < m_contorlMapArray.Length; i++)
            {
                m_contorlMapArray[i].Apply();
            }
            //更新材质贴图属性
            MaterialMgr.Instance.UpdateHeightMapMeterial(m_textureList, ref m_mat);

            for (int i = 0; i < m_contorlMapArray.Length; i++)
            {
                Texture2D controlMapTex = m_contorlMapArray[i];
                m_mat.SetTexture("_ControlMapTxt" + i, controlMapTex);
            }
        }

        /// <summary>
        /// Only the slot mapping changes. The weights stay in their channels, so each channel's
        /// weight now applies to whichever id sits at that position.
        /// </summary>
        public void SetTextureIdList(List<int> lstTextureId)
        {
            m_textureList.Clear();
            m_textureList.AddRange(lstTextureId);
        }

        /// <summary>
        /// index picks control map 0 or 1. Its r, g, b and a hold slots 4 × index to 4 × index + 3.
        /// </summary>
        public Color GetControlMapValue(int x, int z, int index)
        {
            if (index >= m_contorlMapArray.Length)
            {
                Debug.Log("参数错误");
            }

            return m_contorlMapArray[index].GetPixel(x, z);
        }

        /// <summary>
        /// An invalid index is logged and ignored. Writes made here do not update the weight totals
        /// and stay on the CPU until Apply runs.
        /// </summary>
        public void SetControlMapValue(int x, int z, int index, Color color)
        {
            if (index >= m_contorlMapArray.Length)
            {
                Debug.Log("参数错误");
                return;
            }

            m_contorlMapArray[index].SetPixel(x, z, color);
        }

        /// <summary>
        /// 获取高度图数据 
        /// </summary>
        /// <param name="x"></param>
        /// <param name="z"></param>
        /// <returns></returns>
        public float GetHeightMapValue(int x, int z)
        {
            // Each coordinate is clamped to 0..length − 1, so any int reads an edge value rather
            // than failing. For example, with length 129, −3 reads index 0 and 200 reads index
            // 128.
            x = (x > 0 ? x : 0);
            x = (x < m_heightMapLength - 1 ? x : m_heightMapLength - 1);

            z = (z > 0 ? z : 0);
            z = (z < m_heightMapLength - 1 ? z : m_heightMapLength - 1);
            return m_szHeightMap[x, z];
        }



        /// <summary>
        /// 计算点的法线信息
        /// 8个方向
        /// </summary>
        public void ReCalculateNormal()
        {
            // Uses the same six-triangle fan and edge rules as InitHeightMapNormal, but only for
            // the points queued by SetHeightMapValue. The queue is emptied at the end.
            foreach (var item in m_needReCalculateNormal)
            {
                int j = item.x;
                int k = item.y;


                float vertexX = j * m_terrainPrecision + m_minPos.x;
                float vertexZ = k * m_terrainPrecision + m_minPos.z;
                float vertexY = m_szHeightMap[j, k];
                Vector3 curPoint = new Vector3(vertexX, vertexY, vertexZ);
                Vector3 newNormal = new Vector3(0, 0, 0);
                int x = 0;
                int y = 0;

                Vector3 p1;
                Vector3 p2;
                Vector3 v1;
                Vector3 n; //平面的法线

                if (j - 1 >= 0 && k - 1 >= 0)
                {
                    x = j - 1;
                    y = k;
                    p1.x = x * m_terrainPrecision + m_minPos.x;
                    p1.z = y * m_terrainPrecision + m_minPos.z;
                    p1.y = m_szHeightMap[x, y];

                    x = j - 1;
                    y = k - 1;
                    p2.x = x * m_terrainPrecision + m_minPos.x;
                    p2.z = y * m_terrainPrecision + m_minPos.z;
                    p2.y = m_szHeightMap[x, y];

                    v1 = p1 - curPoint;
                    n = Vector3.Cross(p2 - curPoint, v1);
                    newNormal += n;
                }

                if (j - 1 >= 0 && k - 1 >= 0)
                {
                    x = j - 1;
                    y = k - 1;
                    p1.x = x * m_terrainPrecision + m_minPos.x;
                    p1.z = y * m_terrainPrecision + m_minPos.z;
                    p1.y = m_szHeightMap[x, y];

                    x = j;
                    y = k - 1;
                    p2.x = x * m_terrainPrecision + m_minPos.x;
                    p2.z = y * m_terrainPrecision + m_minPos.z;
                    p2.y = m_szHeightMap[x, y];

                    v1 = p1 - curPoint;
                    n = Vector3.Cross(p2 - curPoint, v1);
                    newNormal += n;
                }

                if (k - 1 >= 0 && j + 1 < m_heightMapLength)
                {
                    x = j;
                    y = k - 1;
                    p1.x = x * m_terrainPrecision + m_minPos.x;
                    p1.z = y * m_terrainPrecision + m_minPos.z;
                    p1.y = m_szHeightMap[x, y];

                    x = j + 1;
                    y = k;
                    p2.x = x * m_terrainPrecision + m_minPos.x;
                    p2.z = y * m_terrainPrecision + m_minPos.z;
                    p2.y = m_szHeightMap[x, y];

                    v1 = p1 - curPoint;
                    n = Vector3.Cross(p2 - curPoint, v1);
                    newNormal += n;
                }

                if (k + 1 < m_heightMapLength && j + 1 < m_heightMapLength)
                {
                    x = j + 1;
                    y = k;
                    p1.x = x * m_terrainPrecision + m_minPos.x;
                    p1.z = y * m_terrainPrecision + m_minPos.z;
                    p1.y = m_szHeightMap[x, y];

                    x = j + 1;
                    y = k + 1;
                    p2.x = x * m_terrainPrecision + m_minPos.x;
                    p2.z = y * m_terrainPrecision + m_minPos.z;
                    p2.y = m_szHeightMap[x, y];

                    v1 = p1 - curPoint;
                    n = Vector3.Cross(p2 - curPoint, v1);
                    newNormal += n;
                }

                if (k + 1 < m_heightMapLength && j + 1 < m_heightMapLength)
                {
                    x = j + 1;
                    y = k + 1;
                    p1.x = x * m_terrainPrecision + m_minPos.x;
                    p1.z = y * m_terrainPrecision + m_minPos.z;
                    p1.y = m_szHeightMap[x, y];

                    x = j;
                    y = k + 1;
                    p2.x = x * m_terrainPrecision + m_minPos.x;
                    p2.z = y * m_terrainPrecision + m_minPos.z;
                    p2.y = m_szHeightMap[x, y];

                    v1 = p1 - curPoint;
                    n = Vector3.Cross(p2 - curPoint, v1);
                    newNormal += n;
                }

                if (k + 1 < m_heightMapLength && j - 1 >= 0)
                {
                    x = j;
                    y = k + 1;
                    p1.x = x * m_terrainPrecision + m_minPos.x;
                    p1.z = y * m_terrainPrecision + m_minPos.z;
                    p1.y = m_szHeightMap[x, y];

                    x = j - 1;
                    y = k;
                    p2.x = x * m_terrainPrecision + m_minPos.x;
                    p2.z = y * m_terrainPrecision + m_minPos.z;
                    p2.y = m_szHeightMap[x, y];

                    v1 = p1 - curPoint;
                    n = Vector3.Cross(p2 - curPoint, v1);
                    newNormal += n;
                }

                if (newNormal == Vector3.zero)
                {
                    newNormal = Vector3.up;
                }
                else
                {
                    newNormal.Normalize();
                }
                //赋值
                m_szNormals[j, k] = newNormal;
            }

            m_needReCalculateNormal.Clear();

        }


        /// <summary>
        /// 设置高度图数据
        /// </summary>
        /// <param name="x"></param>
        /// <param name="z"></param>
        /// <param name="value"></param>
        public bool SetHeightMapValue(int x, int z, float value, bool isKeepTexture = false)
        {
            // x and z must be valid grid indices (see CheckHeightMapInRange). Heights below
            // minPos.y are raised to it. The method always returns true.
            if (value < m_minPos.y)
            {
                value = m_minPos.y;
            }

            // If a blend texture was recorded here and still weighs more than 0.1, it is painted
            // again at that weight. SetControlValue then chooses between surface and side texture
            // from the normal, before the new height is written.
            Vector2i pos = new Vector2i(x, z);
            if (dicBlendTexture.ContainsKey(pos))
            {
                int textureId = dicBlendTexture[pos];
                float tmpBlendFactor = GetBlendFactorByTexId(x, z, textureId);

                //防止混合下雪材质重叠  
                if (tmpBlendFactor > 0.1f)
                {
                    SetControlValue(x, z, textureId, tmpBlendFactor);
                }
            }

            // The height is written in place and the point is queued. The normal changes only at
            // the next ReCalculateNormal call.
            m_szHeightMap[x, z] = value;
            if (!m_needReCalculateNormal.Contains(pos))  //收集信息
            {
                m_needReCalculateNormal.Add(pos);
            }

            // Every lock band that contains the new height is painted at weight 1. Each
            // full-weight paint zeroes the other channels, so when bands overlap, the last
            // matching band in the list wins.
            if (!isKeepTexture)
            {
                for (int i = 0; i < m_lstTextureLockInfo.Count; i++)
                {
                    TextureLockInfo info = m_lstTextureLockInfo[i];
                    if (value >= info.minHeight && value < info.maxHeight)  //在雪纹理, 冰纹理, 之类的, 分割线
                    {
                        SetControlValue(x, z, info.id, 1.0f);   //这里涉及到混合权重值 的 替换, 纯替换掉, 原先有的, 然后改变, 该点 到 普通纹理的比例
                        
                    }
                }
            }

            // Marks the chunks around the point as edited.
            RefreshEffectArea(x, z);
            return true;
        }


        //avoid flicker effect
        public bool CheckTexIdFactor(Vector3i heightMapPos, int texIndex, float lowerFactor)
        {
            // texIndex is treated as a slot index, not a texture id: slot / 4 picks the map and
            // slot % 4 the channel. For example, slot 5 is map 1, channel g. It returns whether
            // that weight is at least lowerFactor; a negative slot returns false.
            int textureId = texIndex;
            if (textureId >= 0)
            {
                float curValue = 0;

                uint meshControlMapIndex = (uint)textureId / 4;
                uint currentTextureRemainInt = (uint)textureId % 4;

                Color c = m_contorlMapArray[meshControlMapIndex].GetPixel((int)heightMapPos.x, (int)heightMapPos.z);
                if (currentTextureRemainInt == 0) //正好
                {
                    curValue = c.r;
                }

                if (currentTextureRemainInt == 1)
                {
                    curValue = c.g;
                }

                if (currentTextureRemainInt == 2)
                {
                    curValue = c.b;
                }

                if (currentTextureRemainInt == 3)
                {
                    curValue = c.a;
                }

                if (curValue >= lowerFactor)
                {
                    return true;
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// 获取当前位置权重最大的贴图
        /// </summary>
        /// <param name="heightMapPos"></param>
        /// <param name="textureId"></param>
        /// <returns></returns>
        public bool GetMaxTextureIndex(Vector3i heightMapPos, ref int textureId)
        {
            // Returns the id in the slot with the strictly greatest weight at the point, so on a
            // tie the earlier slot wins. If every weight is 0, slot 0 is reported and the result
            // is still true. Out-of-range points return false and leave textureId unchanged.
            if (CheckHeightMapInRange(heightMapPos.x, heightMapPos.z))
            {
                float maxValue = 0f;
                int maxIndex = 0;  //当前控制图中最大权重值的索引

                //寻找最大权重值
                for (int i = 0; i < m_contorlMapArray.Length; i++)  //控制图, 数组里面存放了 2 张贴图, 每一张贴图上 都 记录了 4 个权重信息
                {
                    Color c = m_contorlMapArray[i].GetPixel(heightMapPos.x, heightMapPos.z);
                    //贪心获取最大权重值
                    if (c.r > maxValue)
                    {
                        maxValue = c.r;
                        maxIndex = i * 4;
                    }

                    if (c.g > maxValue)
                    {
                        maxValue = c.g;
                        maxIndex = i * 4 + 1;
                    }

                    if (c.b > maxValue)
                    {
                        maxValue = c.b;
                        maxIndex = i * 4 + 2;
                    }
                    //a
                    if (c.a > maxValue)
                    {
                        maxValue = c.a;
                        maxIndex = i * 4 + 3;
                    }
                }
                //使用贴图列表中权重值最大的贴图, 记录的 索引
                textureId = m_textureList[maxIndex]; //权重索引, 记录当前混合权重信息点 到 使用了哪一张 混合权重信息贴图
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns up to eight neighbours in grid units (x = i, y = height, z = j), not world
        /// positions. A corner point has 3 neighbours and an edge point has 5.
        /// </summary>
        public List<Vector3> GetNeighborPoint(int x, int z)
        {
            List<Vector3> retList = new List<Vector3>();

            for (int i = x - 1; i <= x + 1; i++)
            {
                for (int j = z - 1; j <= z + 1; j++)
                {
                    if (i >= 0 && j >= 0 && i < m_heightMapLength && j < m_heightMapLength)
                    {
                        if (i != x || j != z)
                        {
                            retList.Add(new Vector3(i, m_szHeightMap[i, j], j));
                        }
                    }
                }
            }
            return retList;
        }


        //本身带有法线信息的
        public void AddTextureRange(List<TextureLockInfo> lstTextureLockInfo)
        {
            // All lock bands are stored. Their ids are added to free slots in order, and the
            // method returns at the first new id once the list holds Max_TextureNum entries, so
            // later ids are not added.
            m_lstTextureLockInfo.AddRange(lstTextureLockInfo);
            for (int i = 0; i < lstTextureLockInfo.Count; i++)
            {
                TextureLockInfo textureLockInfo = lstTextureLockInfo[i];

                if (!m_textureList.Contains(textureLockInfo.id))
                {
                    if (m_textureList.Count >= Max_TextureNum)
                    {
                        return;
                    }
                    m_textureList.Add(textureLockInfo.id);
                }
            }
        }

        /// <summary>
        /// The caller's dictionary becomes the live one, so later SetControlValue calls write their
        /// choices into it.
        /// </summary>
        public void SetBlendPoint(Dictionary<Vector2i, int> dicBlendTexture)
        {
            this.dicBlendTexture = dicBlendTexture;
        }


        /// <summary>
        /// Flattens the grid with x varying fastest: index = j × xLength + i. For example, with
        /// xLength 129, point (2, 1) lands at 131. When isCheckLevel is set and level is below
        /// minPos.y, every entry becomes level − 10 regardless of its height. A missing or empty
        /// grid returns null.
        /// </summary>
        public float[] GetHeightMapDataToLinearArray(bool isCheckLevel, float level)
        {
            if (m_szHeightMap == null || m_szHeightMap.Length == 0)
            {
                return null;
            }

            int xLength = m_szHeightMap.GetLength(0);
            int yLength = m_szHeightMap.GetLength(1);
            float[] retData = new float[xLength * yLength];

            for (int j = 0; j < yLength; j++)
            {
                for (int i = 0; i < xLength; i ++)
                {
                    float heightValue = m_szHeightMap[i, j];
                    if (isCheckLevel && level < m_minPos.y)
                    {
                        heightValue = level - 10.0f;  //这里小于最低点就为10 ? 给地下
                    }
                    retData[j * xLength + i] = heightValue;
                }
            }

            return retData;
        }

        /// <summary>
        /// Hands out references, not copies. The list, arrays, textures and dictionary in info are
        /// the live objects, so later edits show through info.
        /// </summary>
        internal void ExportData(ref HeightMapInfo info)
        {
            info.lstTextureId = m_textureList;
            info.minPos = m_minPos;
            info.maxPos = m_maxPos;
            info.precision = m_terrainPrecision;
            info.heightMap = m_szHeightMap;
            info.controlMapTextureCount = m_contorlMapArray.Length;
            info.lstControlMapTexture = m_contorlMapArray;
            info.lstTextureLockInfo = m_lstTextureLockInfo;
            info.dicBlendTexture = dicBlendTexture;
        }



        /// <summary>
        /// 计算当前点的法线   从当前点 计算附近的点的 法线, 
        /// </summary>
        /// <param name="heightMapPosX"></param>
        /// <param name="heightMapPosZ"></param>
        public Vector3 GetCurrentNormal(int heightMapPosX, int heightMapPosZ)
        {
            // An out-of-range index logs an error and returns Vector3.zero rather than a unit
            // normal. The normal uses the same six-triangle fan as InitHeightMapNormal.
            // SetControlValue uses it to choose blend textures, and
            // CalculateVerticesAndNormalInHeightMap uses it for the ground normal.
            if (heightMapPosX < 0 || heightMapPosZ < 0 || heightMapPosX >= m_heightMapLength || heightMapPosZ >= m_heightMapLength)
            {
                Debug.LogError("错误:高度图索引越限");
                return Vector3.zero;
            }

            int tmpDistance = 1;
            Vector3 newNormal = new Vector3(0, 0, 0);

            int j = heightMapPosX;
            int k = heightMapPosZ;

            // Unlike the other normal routines, positions here use a grid spacing of 1; the Y
            // component of the summed normal is scaled by m_terrainPrecision to match the real spacing.
            float vertexX = j + m_minPos.x;  //数组的下标 + 坐标的起始点
            float vertexZ = k + m_minPos.z;
            float vertexY = m_szHeightMap[j, k];
            Vector3 curPoint = new Vector3(vertexX, vertexY, vertexZ);
            int x = 0;
            int y = 0;

            Vector3 p1;
            Vector3 p2;
            Vector3 v1;
            Vector3 normal;    //平面的法线

            if (j - tmpDistance >= 0 && k - tmpDistance >= 0)
            {
                x = j - tmpDistance;
                y = k;
                p1.x = x + m_minPos.x;
                p1.z = y + m_minPos.z;
                p1.y = m_szHeightMap[x, y];

                x = j - tmpDistance;
                y = k - tmpDistance;
                p2.x = x + m_minPos.x;
                p2.z = y + m_minPos.z;
                p2.y = m_szHeightMap[x, y];

                v1 = p1 - curPoint;
                normal = Vector3.Cross(p2 - curPoint, v1);
                newNormal += normal;
            }

            if (j - tmpDistance >= 0 && k - tmpDistance >= 0)
            {
                x = j - tmpDistance;
                y = k - tmpDistance;
                p1.x = x + m_minPos.x;
                p1.z = y + m_minPos.z;
                p1.y = m_szHeightMap[x, y];

                x = j;
                y = k - tmpDistance;
                p2.x = x + m_minPos.x;
                p2.z = y + m_minPos.z;
                p2.y = m_szHeightMap[x, y];

                v1 = p1 - curPoint;
                normal = Vector3.Cross(p2 - curPoint, v1);
                newNormal += normal;
            }

            if (k - tmpDistance >= 0 && j + tmpDistance < m_heightMapLength)
            {
                x = j;
                y = k - tmpDistance;
                p1.x = x + m_minPos.x;
                p1.z = y + m_minPos.z;
                p1.y = m_szHeightMap[x, y];

                x = j + tmpDistance;
                y = k;
                p2.x = x + m_minPos.x;
                p2.z = y + m_minPos.z;
                p2.y = m_szHeightMap[x, y];

                v1 = p1 - curPoint;
                normal = Vector3.Cross(p2 - curPoint, v1);
                newNormal += normal;
            }

            if (k + tmpDistance < m_heightMapLength && j + tmpDistance < m_heightMapLength)
            {
                x = j + tmpDistance;
                y = k;
                p1.x = x + m_minPos.x;
                p1.z = y + m_minPos.z;
                p1.y = m_szHeightMap[x, y];

                x = j + tmpDistance;
                y = k + tmpDistance;
                p2.x = x + m_minPos.x;
                p2.z = y + m_minPos.z;
                p2.y = m_szHeightMap[x, y];

                v1 = p1 - curPoint;
                normal = Vector3.Cross(p2 - curPoint, v1);
                newNormal += normal;
            }

            if (k + tmpDistance < m_heightMapLength && j + tmpDistance < m_heightMapLength)
            {
                x = j + tmpDistance;
                y = k + tmpDistance;
                p1.x = x + m_minPos.x;
                p1.z = y + m_minPos.z;
                p1.y = m_szHeightMap[x, y];

                x = j;
                y = k + tmpDistance;
                p2.x = x + m_minPos.x;
                p2.z = y + m_minPos.z;
                p2.y = m_szHeightMap[x, y];

                v1 = p1 - curPoint;
                normal = Vector3.Cross(p2 - curPoint, v1);
                newNormal += normal;
            }

            if (k + tmpDistance < m_heightMapLength && j - tmpDistance >= 0)
            {
                x = j;
                y = k + tmpDistance;
                p1.x = x + m_minPos.x;
                p1.z = y + m_minPos.z;
                p1.y = m_szHeightMap[x, y];

                x = j - tmpDistance;
                y = k;
                p2.x = x + m_minPos.x;
                p2.z = y + m_minPos.z;
                p2.y = m_szHeightMap[x, y];

                v1 = p1 - curPoint;
                normal = Vector3.Cross(p2 - curPoint, v1);
                newNormal += normal;
            }

            if (newNormal == Vector3.zero)
            {
                newNormal = Vector3.up;
            }
            else
            {
                // Worked example: heights rising 2 per grid step in x give a summed normal in the
                // direction (−2, 1, 0) at unit spacing. With precision 2 this becomes (−2, 2, 0),
                // which is a 45° slope, the same as 2 units of rise over 2 world units.
                newNormal.y *= m_terrainPrecision;
                newNormal.Normalize();
            }

            return newNormal;
        }



        /// <summary>
        /// 刷新影响的区域
        /// </summary>
        private void RefreshEffectArea(int posX, int posZ)
        {
            // The point's chunk is pos / 32. A point on a chunk border, such as x = 64, is also
            // the last column of chunk 1, so the neighbouring chunks are flagged as well.
            int areaOffSet = (OneAreaPointCount - 1); //区域格子数  33 - 1

            // If either index is at or past the chunk count, nothing is marked. The chunk grid is
            // square, so GetLength(0) serves for both axes.
            int areaIndexX = posX / areaOffSet;
            int areaIndexZ = posZ / areaOffSet;
            if (areaIndexX >= m_szHighMapArea.GetLength(0) ||
            areaIndexZ >= m_szHighMapArea.GetLength(0))
            {
                return;
            }
            MarkAreaEdited(areaIndexX, areaIndexZ);

            if (areaIndexX - 1 >= 0 && areaIndexZ - 1 >= 0)
            {
                MarkAreaEdited(areaIndexX - 1, areaIndexZ - 1);
            }

            if (areaIndexX - 1 >= 0)
            {
                MarkAreaEdited(areaIndexX - 1, areaIndexZ);
            }

            if (areaIndexZ - 1 >= 0)
            {
                MarkAreaEdited(areaIndexX, areaIndexZ - 1);
            }

            if (areaIndexX - 1 >= 0 && areaIndexZ + 1 < m_szHighMapArea.GetLength(0))
            {
                MarkAreaEdited(areaIndexX - 1, areaIndexZ + 1);
            }

            if (areaIndexZ + 1 < m_szHighMapArea.GetLength(0))
            {
                MarkAreaEdited(areaIndexX, areaIndexZ + 1);
            }

            if (areaIndexX + 1 < m_szHighMapArea.GetLength(0) && areaIndexZ + 1 < m_szHighMapArea.GetLength(0))
            {
                MarkAreaEdited(areaIndexX + 1, areaIndexZ + 1);
            }

            if (areaIndexX + 1 < m_szHighMapArea.GetLength(0))
            {
                MarkAreaEdited(areaIndexX + 1, areaIndexZ);
            }

            if (areaIndexX + 1 < m_szHighMapArea.GetLength(0) && areaIndexZ - 1 >= 0)
            {
                MarkAreaEdited(areaIndexX + 1, areaIndexZ - 1);
            }
        }

        private void MarkAreaEdited(int i, int j)
        {
            // Chunks that were never created are skipped, so only chunks that exist receive the
            // edited flag.
            HeightMapArea area = m_szHighMapArea[i, j];
            if (area != null)
            {
                area.m_isEdited = true;
            }
        }



        /// <summary>
        /// 计算 角色在 当前坐标系下的点的 Y 高度 用来让角色 可以踩在地面上行走, 是插值算出来的高度
        /// </summary>
        /// <param name="worldpos"></param>
        /// <param name="worldPosInTerrain"></param>
        /// <param name="normal"></param>
        public void CalculateVerticesAndNormalInHeightMap(Vector3 worldpos, ref Vector3 worldPosInTerrain, ref Vector3 normal)    //  世界坐标, 输出物体所在的地面上的 高度 和 地面的法线
        {

            // Finds the height and normal on the terrain triangle under a world position, using
            // the mesh's split of each cell along the (x, z)→(x+1, z+1) diagonal. Example:
            // precision 2 and world x = 7 give grid x 3.5. The floor corner and the ceiling corner
            // are two of the triangle's vertices.
            worldPosInTerrain = TransViewPosInRange(worldpos);  //数据越界检测

            float fPosX = (worldPosInTerrain.x - m_minPos.x) / m_terrainPrecision; //转换到当前精度下的高度图坐标
            float fPosZ = (worldPosInTerrain.z - m_minPos.z) / m_terrainPrecision;

            int x = Mathf.FloorToInt(fPosX); //向下取整
            int z = Mathf.FloorToInt(fPosZ);

            float heightMin = GetHeightMapValue(x, z);
            Vector3 pMin = new Vector3(x * m_terrainPrecision + m_minPos.x, heightMin, z * m_terrainPrecision + m_minPos.z);

            int x1 = Mathf.CeilToInt(fPosX); // 向上取整 
            int z1 = Mathf.CeilToInt(fPosZ);

            float heightMax = GetHeightMapValue(x1, z1);
            Vector3 pMax = new Vector3(x1 * m_terrainPrecision + m_minPos.x, heightMax, z1 * m_terrainPrecision + m_minPos.z);

            int x2 = 0;
            int z2 = 0;
            float height2 = 0;
            Vector3 p2 = Vector3.zero;

            // The names are swapped: changeY holds the x fraction and changeX the z fraction. A
            // ratio above 1 means the point lies on the upper-z side of the diagonal. Example:
            // fractions x 0.25 and z 0.75 give a ratio of 3, so the third vertex is (floor x, ceil
            // z).
            float changeY = fPosX - x;
            float changeX = fPosZ - z;
            float tmpValue = 2.0f;
            if (changeY != 0)
            {
                tmpValue = changeX / changeY;
            }

            // When the x fraction is 0, the preset 2.0 selects (floor x, ceil z). On a grid line,
            // this makes the third vertex coincide with a corner.
            if (tmpValue > 1)  //斜率
            {
                x2 = Mathf.FloorToInt(fPosX);
                z2 = Mathf.CeilToInt(fPosZ);
            }
            else
            {
                x2 = Mathf.CeilToInt(fPosX);
                z2 = Mathf.FloorToInt(fPosZ);
            }

            height2 = GetHeightMapValue(x2, z2);
            p2 = new Vector3(x2 * m_terrainPrecision + m_minPos.x, height2, z2 * m_terrainPrecision + m_minPos.z);


            // Coinciding vertices occur when the point lies on a grid line. If both fractions are
            // 0, all three vertices coincide and the stored height is used directly. If only one
            // is 0, the floor and ceiling corners still differ, and the height is interpolated
            // linearly between them by horizontal distance.
            if (pMin == pMax || pMax == p2 || pMin == p2)
            {
                if (pMin == pMax && pMax == p2 && pMin == p2) //完美重合
                {
                    worldPosInTerrain.y = heightMin;
                    
                }
                else if (pMin != pMax) //构成roof
                {
                    float deltaLen2 = (float)Math.Sqrt(Math.Pow(pMax.x - pMin.x, 2) + Math.Pow(pMax.z - pMin.z, 2));
                    float curLen2 = (float)Math.Sqrt(Math.Pow(worldPosInTerrain.x - pMin.x, 2) + Math.Pow(worldPosInTerrain.z - pMin.z, 2));
                    float deltaY2 = p2.y - pMin.y;
                    float height = (curLen2 * deltaY2) / deltaLen2;
                    worldPosInTerrain.y = pMin.y + height;
                }
                else if (pMax != p2) //构成roof
                {
                    float deltaLen3 = (float)Math.Sqrt(Math.Pow(p2.x - pMax.x, 2) + Math.Pow(p2.z - pMax.z, 2));
                    float curLen3 = (float)Math.Sqrt(Math.Pow(worldPosInTerrain.x - pMax.x, 2) + Math.Pow(worldPosInTerrain.z - pMax.z, 2));
                    float deltaY3 = p2.y - pMin.y;
                    float height = (curLen3 * deltaY3) / deltaLen3;
                    worldPosInTerrain.y = pMax.y + height;
                }
                else if (pMin != p2) //构成roof
                {
                    float deltaLen1 = (float)Math.Sqrt(Math.Pow(p2.x - pMin.x, 2) + Math.Pow(p2.z - pMin.z, 2));
                    float curLen1 = (float)Math.Sqrt(Math.Pow(worldPosInTerrain.x - pMin.x, 2) + Math.Pow(worldPosInTerrain.z - pMin.z, 2));
                    float deltaY1 = p2.y - pMin.y;
                    float height = (curLen1 * deltaY1) / deltaLen1;
                    worldPosInTerrain.y = pMin.y + height;
                }

                // In these line cases, the normal comes from the grid point at the floor corner,
                // not from a plane.
                normal = GetCurrentNormal(x, z);


                return;
            }

            //构成平面
            Plane p = tmpValue > 1 ? new Plane(pMin, p2, pMax) : new Plane(pMin, pMax, p2);

            //计算当前点
            Vector3 newP = new Vector3(worldPosInTerrain.x, 1000.0f, worldPosInTerrain.z);
            // The vertex order of each plane gives an upward normal. The ray starts at y = 1000
            // and points down, so the height is 1000 minus the hit distance. If Raycast reports no
            // hit, y keeps the input y.
            Ray r = new Ray(newP, Vector3.down);
            float dis = 0;
            if (p.Raycast(r, out dis)) //与上述平面相交
            {
                worldPosInTerrain.y = 1000 - dis;
            }

            // On a triangle, the returned normal is the flat face normal, not an interpolated
            // vertex normal.
            normal = p.normal;
        }
        #endregion
    }
}
