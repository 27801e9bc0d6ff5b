/*
 * Flood-fills the terrain outward from a chosen block to find the connected region that water
 * would cover, then turns that region into an AreaWater and registers it with AreaWaterManager.
 * CanCreateAreaWater checks that a hit lands in a groove and not inside an existing water.
 * TryGenerateAreaWater and TryUpdateAreaWater both run SearchingArea, which picks a voxel or
 * height-map breadth-first search to fill _area and the _bound_* extents. GenerateAreaWater then
 * copies those results into the AreaWater. The search fields are reused by every call, so a result
 * is only valid until the next search. Either search sets exceedMaxArea and empties the region
 * once it visits more cells than a fraction of the terrain footprint allows.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using VoxelTerrainCore.Ceto;
namespace VoxelTerrainCore {
    public class AreaWaterHelper {
        /// <summary>
        /// Cells reached by the last search, including barrier cells that were visited but not
        /// expanded; cleared at the start of each search and on failure.
        /// </summary>
        private readonly HashSet<Vector3i> _area = new HashSet<Vector3i>();
        /// <summary>
        /// Copied into ConnectArea by GenerateAreaWater only when it is non-empty.
        /// </summary>
        private readonly List<Vector3i> _connected = new List<Vector3i>();
        /// <summary>
        /// Breadth-first frontier shared by both searches.
        /// </summary>
        private readonly Queue<Vector3i> _going = new Queue<Vector3i>();
        /// <summary>
        /// Each _bound_* holds (min, max) along one axis in x and y; GenerateAreaWater turns them
        /// into the corners, size and center of the region.
        /// </summary>
        private Vector2 _bound_x = Vector2.zero;
        private Vector2 _bound_y = Vector2.zero;
        private Vector2 _bound_z = Vector2.zero;

        /// <summary>
        /// Together with dz, the eight horizontal neighbours in ring order, starting at (0,-1) and
        /// turning through (1,-1), (1,0) and so on; used by the voxel search.
        /// </summary>
        private static readonly int[] dx = { 0, 1, 1, 1, 0, -1, -1, -1 };
        private static readonly int[] dz = { -1, -1, 0, 1, 1, 1, 0, -1 };
        /// <summary>
        /// Four side neighbours used by the height-map search, which never moves diagonally.
        /// </summary>
        private static readonly Vector3i[] neightborOffset = { Vector3i.left, Vector3i.right, Vector3i.forward, Vector3i.back};

        /// <summary>
        /// Written by the searches and read by the Try methods straight after SearchingArea
        /// returns.
        /// </summary>
        private bool exceedMaxArea;

        /// <summary>
        /// The methods in this class return only SUCCESS, EXCEED_MAX_AREA and EMPTY.
        /// </summary>
        public enum GenerateAreaWaterResult
        {
            SUCCESS,
            EXCEED_MAX_AREA,
            EMPTY,
            MERGE
        }

        /// <summary>
        /// blockPos is filled by CheckIsGroove through ref. Every registered water's area set is
        /// scanned, so a block already covered by any water is refused.
        /// </summary>
        public bool CanCreateAreaWater(TerrainMap terrain, Vector3 hitPos, ref Vector3i blockPos)
        {
            if (!terrain.CheckIsGroove(hitPos, ref blockPos))
            {
                return false;
            }

            foreach (var area in AreaWaterManager._Instance._AreaWaters.Values)
            {
                if (area._area.Contains(blockPos))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// GenerateAreaWater fills areaWater from this search before the water object is created
        /// for it. The object is added to _AreaWaters under its GameObject only when that
        /// dictionary exists.
        /// </summary>
        public GenerateAreaWaterResult TryGenerateAreaWater(TerrainMap terrain, Vector3i blockPos, float maxAreaPercent, AreaWater areaWater)
        {
            SearchingArea(terrain, blockPos, maxAreaPercent);
            if (exceedMaxArea)
            {
                Debug.Log("重新覆盖区域水失败");
                return GenerateAreaWaterResult.EXCEED_MAX_AREA;
            }
            else if (_area.Count > 0)
            {
                GenerateAreaWater(terrain.GetUnit(), areaWater);
                areaWater._createPos = blockPos;
                terrain.InitCetoWaterManager();
                GameObject gameObject = CetoWaterMannager.Instance.CreateACetoWater(areaWater, blockPos);
                if (AreaWaterManager._Instance._AreaWaters != null)
                {
                    AreaWaterManager._Instance._AreaWaters.Add(gameObject, areaWater);
                }
                return GenerateAreaWaterResult.SUCCESS;
            }
            return GenerateAreaWaterResult.EMPTY;
        }

        /// <summary>
        /// Keeps the existing GameObject and rebuilds its meshes for the new region. An entry is
        /// re-registered only if the GameObject is already a key, and Remove followed by Add
        /// replaces its value.
        /// </summary>
        public GenerateAreaWaterResult TryUpdateAreaWater(TerrainMap terrain, Vector3i blockPos, float maxAreaPercent, GameObject gameObject, AreaWater areaWater)
        {
            SearchingArea(terrain, blockPos, maxAreaPercent);
            if (exceedMaxArea)
            {
                Debug.Log("重新覆盖区域水失败");
                return GenerateAreaWaterResult.EXCEED_MAX_AREA;
            }
            else if(_area.Count > 0)
            {
                ProjectedGrid projectedGrid = areaWater._obj.GetComponent<ProjectedGrid>();
                // The helper's own _area set is passed here and is cleared by the next search;
                // GenerateAreaWater below gives areaWater its own copy.
                projectedGrid.UpdateWaterMeshes(_area); 
                GenerateAreaWater(terrain.GetUnit(), areaWater);
                if (AreaWaterManager._Instance._AreaWaters.ContainsKey(gameObject))
                {
                    AreaWaterManager._Instance._AreaWaters.Remove(gameObject);
                    AreaWaterManager._Instance._AreaWaters.Add(gameObject, areaWater);
                }
                return GenerateAreaWaterResult.SUCCESS;
            }
            return GenerateAreaWaterResult.EMPTY;
        }

        /// <summary>
        /// Any terrainType other than Voxel_Terrain is cast to HeightMapTerrain, and that cast
        /// throws if the object is some other kind of terrain.
        /// </summary>
        void SearchingArea(TerrainMap terrain, Vector3i blockPos, float maxAreaPercent)
        {
            exceedMaxArea = false;

            if (terrain.terrainType == TerrainType.Voxel_Terrain)
            {
                SearchingAreaVoxel((VoxelTerrain)terrain, blockPos, maxAreaPercent);
            }
            else
            {
                SearchingAreaHeightMap((HeightMapTerrain)terrain, blockPos, maxAreaPercent);
            }
        }

        void SearchingAreaVoxel(VoxelTerrain terrain, Vector3i blockPos, float maxAreaPercent)
        {
            float startTime = Time.realtimeSinceStartup;
            //需要搜索的area的边界
            int terrainmaxx = terrain.MinBX, terrainmaxxE = terrain.MaxBX - 2;
            int terrainmaxz = terrain.MinBZ, terrainmaxzE = terrain.MaxBZ - 2;
            int terrynminy = terrain.MinBY, terrynmaxy = blockPos.y;
            //判断圆格的邻居是否为空
            Vector3i center = new Vector3i(0,0,0);
            Vector3 centerRealPos = Vector3.zero;
            float centerValue = 0;
            bool centerIsValid = false;
            //判断水面起点和终点的水位线高度,以免水面因为地形高低不平不平到空中
            Vector3i neigbor = new Vector3i(0, 0, 0);
            //判断水面大小，最大水面由maxAreaPercent决定
            int maxArea = (int)(maxAreaPercent * (terrainmaxxE - terrainmaxx + 1) * (terrainmaxzE - terrainmaxz + 1));
            // No chunk cached yet: starting at chunk (0, 0, 0) would match that chunk before it has a flag grid.
            Vector3i cacheChunkPos = new Vector3i(int.MinValue, int.MinValue, int.MinValue);
            //确定水面最大最小边界，为寻找水面中心点使用
            _bound_x.x = terrainmaxxE;
            _bound_x.y = terrainmaxx;
            _bound_z.x = terrainmaxzE;
            _bound_z.y = terrainmaxz;
            _bound_y.x = terrynminy;
            _bound_y.y = terrynmaxy;
            //变量
            _area.Clear();
            _going.Clear();
            _connected.Clear();
            AreaWaterManager._Instance.ResetCollectedList();
            _going.Enqueue(blockPos);
            int searchCount = 0;
            center = blockPos;
            // Water height of the start block; higher cells with negative iso values block the
            // spread.
            Vector3 waterLevel = AreaWaterManager._Instance.TryGetCurrentRealPos(center);
            int cachePosX = 0;
            int cachePosY = 0;
            int cachePosZ = 0;
            while (_going.Count != 0)
            {
                searchCount++;
                centerIsValid = false;
                center = _going.Dequeue();
                // A cell joins _area as soon as it is dequeued, even if the test below then
                // refuses to expand from it.
                _area.Add(center);
                AreaWaterManager._Instance.GetChunkBorder(center, out cachePosX, out cachePosY, out cachePosZ);

                AreaWaterManager._Instance.TryGetIsoValue(center, out centerValue, out centerIsValid);
                if (centerIsValid)
                {
                    centerRealPos = AreaWaterManager._Instance.TryGetCurrentRealPos(center);
                }

                // A cell stops the spread when its iso value is negative, it is not the start
                // block, and its real position is above the water level or cannot be read. Any
                // other cell, the start block included, expands to its neighbours. Example: iso
                // -0.2 with a real y 1 unit above the water stops; iso 0.3 always expands.
                if (!(centerValue < 0 && (centerIsValid && (centerRealPos.y - waterLevel.y > 0) || !centerIsValid) && center != blockPos))
                {
                    // Only cells at least one block inside the range expand, so every neighbour
                    // stays in range and ColloectNeibur needs no bounds check.
                    if(center.x - 1 >= terrainmaxx && center.x + 1 <= terrainmaxxE && center.z - 1 >= terrainmaxz && center.z+1 <= terrainmaxzE)
                    {
                        for (int i = 0; i < 8; i++)
                        {                     
                            int _x = dx[i], _z = dz[i];
                            #region 确定最大最小边界，为之后的寻找中心点使用
                            // Bounds grow only from expanded cells, so barrier cells at the rim do
                            // not widen the region.
                            if (center.x < _bound_x.x)
                            {
                                _bound_x.x = center.x;
                            }
                            if (center.x > _bound_x.y)
                            {
                                _bound_x.y = center.x;
                            }
                            if (center.z < _bound_z.x)
                            {
                                _bound_z.x = center.z;
                            }
                            if (center.z > _bound_z.y)
                            {
                                _bound_z.y = center.z;
                            }
                            #endregion
                            // Neighbours keep the centre's y, so the voxel search stays on one
                            // horizontal layer.
                            neigbor = center + new Vector3i(_x, 0, _z);
                            ColloectNeibur(neigbor, ref cacheChunkPos, AreaWaterManager._Instance._collectedBlocks, _going);
                        }
                    }
                }

                if (_going.Count > 0)
                {
                    // The limit is checked only while the frontier still holds cells. With a limit
                    // of 2112, the 2113th dequeue fails if more cells are waiting, but a region
                    // whose queue empties at that point succeeds.
                    if (searchCount > maxArea)
                    {
                        Debug.Log("水面已经超过了可创建的最大面积");
                        exceedMaxArea = true;
                        // The partial region is discarded so neither Try method can build water
                        // from it.
                        _area.Clear();
                        _going.Clear();
                        AreaWaterManager._Instance.ResetCollectedList();

                        break;
                    }
                }

            }
            Debug.Log("平面已遍历：" + searchCount + "耗时： " + (Time.realtimeSinceStartup - startTime));
        }
          

        /// <summary>
        /// Visited flags live in one bool grid per chunk, indexed by the block's local position.
        /// cacheCPos remembers the last chunk touched, so runs of neighbours in the same chunk skip
        /// the dictionary ContainsKey lookup. A grid made for a new chunk starts with the current
        /// block already marked.
        /// </summary>
        void ColloectNeibur(Vector3i nextPos, ref Vector3i cacheCPos, Dictionary<Vector3i, bool[,,]> dic, Queue<Vector3i> query) {

            Vector3i chunkPos = VoxelMap.BlockPosToChunkPos(nextPos);
            Vector3i blockPos = VoxelMap.BlockPosToLocalBlockPos(nextPos);
            if(cacheCPos != chunkPos)
            {
                if (!dic.ContainsKey(chunkPos))
                {
                    bool[,,] isSearch = new bool[VoxelMap.BlockNumPerAxisInAChunk, VoxelMap.BlockNumPerAxisInAChunk, VoxelMap.BlockNumPerAxisInAChunk];
                    isSearch[blockPos.x, blockPos.y, blockPos.z] = true;
                    dic.Add(chunkPos, isSearch);
                    query.Enqueue(nextPos);
                }
                else
                {
                    if (dic[chunkPos][blockPos.x, blockPos.y, blockPos.z] == false)
                    {
                        dic[chunkPos][blockPos.x, blockPos.y, blockPos.z] = true;
                        query.Enqueue(nextPos);
                    }
                }
                cacheCPos = chunkPos;
            }
            else
            {
                // cacheCPos is only set once its chunk has a grid, so the grid exists here.
                if(dic[cacheCPos][blockPos.x, blockPos.y, blockPos.z] == false)
                {
                    dic[cacheCPos][blockPos.x, blockPos.y, blockPos.z] = true;
                    query.Enqueue(nextPos);
                }
            }
        }


        /// <summary>
        /// Searches height-map columns four-way on a flat plane at the start point's height,
        /// rounded up. A column joins the region when it is in range, not yet visited, and its
        /// terrain height is no higher than that plane.
        /// </summary>
        void SearchingAreaHeightMap(HeightMapTerrain terrain, Vector3i blockPos, float maxAreaPercent)
        {

            float startTime = Time.realtimeSinceStartup;
            Vector3 center = VoxelMap.BlockPosToWorldPos(blockPos);

            int boundX = (int)terrain.HMData.MinPos.x;
            // boundY holds the maximum x, and boundZE the maximum z.
            int boundY = (int)terrain.HMData.MaxPos.x;
            int boundZ = (int)terrain.HMData.MinPos.z;
            int boundZE = (int)terrain.HMData.MaxPos.z;
            int boundYmin = (int)terrain.HMData.MinPos.y;
            int boundYmax = Mathf.CeilToInt(center.y);
            Vector3i curPos = new Vector3i(0, 0, 0);
            int heightMapsizex = boundY - boundX + 1;
            int heightMapsizez = boundZE - boundZ + 1;
            // Example: x from 0 to 127 and z from 0 to 127 give 16384 columns, so maxAreaPercent
            // 0.25 allows 4096 dequeues.
            int areaMax = heightMapsizex * heightMapsizez;

            //确定水面最大最小边界，为寻找水面中心点使用
            _bound_x.x = boundX;
            _bound_x.y = boundY;
            _bound_z.x = boundZ;
            _bound_z.y = boundZE;
            _bound_y.x = boundYmin;
            _bound_y.y = boundYmax;

            //登记已经搜索过的区域
            _area.Clear();
            _going.Clear();
            AreaWaterManager._Instance.ResetCollectedList();


            int searchCount = 0;
            curPos.x = (int)center.x;
            curPos.y = (int)boundYmax;
            curPos.z = (int)center.z;
            _going.Enqueue(curPos);


            int maxArea = (int)(maxAreaPercent * areaMax);


            bool[,] arrayAlreadySearch = new bool[heightMapsizex, heightMapsizez];

            Vector3i cachePosHeightMap = Vector3i.zero;
            cachePosHeightMap.x = curPos.x - boundX;
            cachePosHeightMap.z = curPos.z - boundZ;
            // Marks the start column as visited; the return value is not needed for it.
            CheckIsAlreadySearch(cachePosHeightMap, arrayAlreadySearch, heightMapsizex);
            while (_going.Count != 0)
            {

                searchCount++;
                curPos = _going.Dequeue();
                _area.Add(curPos);
                //寻找邻居
                for (var i = 0; i < neightborOffset.Length; i++)
                {

                    Vector3i neigbor = curPos + neightborOffset[i];
                    if (neigbor.x < boundX || neigbor.x > boundY || neigbor.z < boundZ || neigbor.z > boundZE)
                    {
                        continue;
                    }

                    Vector3 neigborHeightMapPos = Vector3.zero;
                    neigborHeightMapPos.x = neigbor.x;
                    neigborHeightMapPos.z = neigbor.z;
                    // The terrain height is read back through ref. nei is built from the vector
                    // after this call, so any change it makes to x or z moves the visited index
                    // too.
                    terrain.CalculateVertices(ref neigborHeightMapPos);
                    float neibheight = neigborHeightMapPos.y;
       
                    // Every queued cell lies on the water plane, so all cells of one region share
                    // a single y.
                    neigbor.y = boundYmax;
                    Vector3i nei = Vector3i.zero;
                    nei.x = (int)(neigborHeightMapPos.x - boundX);
                    nei.z = (int)(neigborHeightMapPos.z - boundZ);
                    // The column is marked before the height test, so a column that is too high is
                    // rejected once and never tested again from another side.
                    if (CheckIsAlreadySearch(nei, arrayAlreadySearch, heightMapsizex))
                    {
                        continue;
                    }

                    // A column exactly level with the water is still included.
                    if (neibheight > boundYmax)
                    {
                        continue;
                    }
                    _going.Enqueue(neigbor);
                }

                if (_going.Count > 0)
                {
                    if (searchCount > maxArea)
                    {
                        Debug.Log("水面已经超过了可创建的最大面积");
                        exceedMaxArea = true;
                        _area.Clear();
                        _going.Clear();
                        AreaWaterManager._Instance.ResetCollectedList();

                        break;
                    }
                }
            }
            // A region that is too thin is emptied while exceedMaxArea stays false, so the Try
            // methods report EMPTY.
            if (!CheckIsAreaLegality())
            {
                Debug.Log("该区域无法创建足够大的区域水面片");
                _area.Clear();
                _going.Clear();
                AreaWaterManager._Instance.ResetCollectedList();
            }
            Debug.Log("平面已遍历：" + searchCount + "耗时： " + (Time.realtimeSinceStartup - startTime));
        }


        /// <summary>
        /// Spans are max minus min, so a region three columns wide gives 2 and passes, while two
        /// columns give 1 and fail. An empty _area leaves the spans negative and returns false.
        /// </summary>
        bool CheckIsAreaLegality()
        {
            float minx = 2.1474836e+09f, minz = 2.1474836e+09f, maxx = -2.1474836e+09f, maxz = -2.1474836e+09f;
            foreach (var pos in _area)
            {
                if (pos.x < minx)
                {
                    minx = pos.x;
                }
                if (pos.x > maxx)
                {
                    maxx = pos.x;
                }
                if (pos.z < minz)
                {
                    minz = pos.z;
                }
                if (pos.z > maxz)
                {
                    maxz = pos.z;
                }
            }
            float w = maxx - minx;
            float h = maxz - minz;
            return w >= 2 && h >= 2;
        }

        //确认是否已经搜索过该网格
        bool CheckIsAlreadySearch(Vector3i heightMapPos, bool[,] arrayAlreadySearch, int heightmapSize)
        {
            if (heightMapPos.x < 0 || heightMapPos.z < 0 || heightMapPos.x >= heightmapSize || heightMapPos.z >= heightmapSize)
            {
                return true;
            }
            if (arrayAlreadySearch[heightMapPos.x, heightMapPos.z])
            {
                return true;
            }
            arrayAlreadySearch[heightMapPos.x, heightMapPos.z] = true;
            return false;
        }

        /// <summary>
        /// Builds the eight corners of the box given by _bound_*, with y spanning the floor to the
        /// water level. Example: _bound_y.y 12 with unit 0.5 gives a _waterLevel of 6. The size is
        /// max minus min per axis, and the center is the integer midpoint, so x from 3 to 8 gives a
        /// center of 5. _area and _connected are copied into new sets so later searches leave
        /// areaWater unchanged. InitPool runs last, once every field is set.
        /// </summary>
        public void GenerateAreaWater(float unit, AreaWater areaWater)
        {
            Vector3i[] corners =
                        {
                new Vector3i((int) _bound_x.x, (int) _bound_y.x, (int) _bound_z.x),
                new Vector3i((int) _bound_x.y, (int) _bound_y.x, (int) _bound_z.x),
                new Vector3i((int) _bound_x.y, (int) _bound_y.x, (int) _bound_z.y),
                new Vector3i((int) _bound_x.x, (int) _bound_y.x, (int) _bound_z.y),
                new Vector3i((int) _bound_x.x, (int) _bound_y.y, (int) _bound_z.x),
                new Vector3i((int) _bound_x.y, (int) _bound_y.y, (int) _bound_z.x),
                new Vector3i((int) _bound_x.y, (int) _bound_y.y, (int) _bound_z.y),
                new Vector3i((int) _bound_x.x, (int) _bound_y.y, (int) _bound_z.y),
            };
            areaWater._waterLevel = _bound_y.y * unit;
            areaWater._aabb = new HashSet<Vector3i>(corners);
            areaWater._area = new HashSet<Vector3i>(_area);
            if (_connected.Count != 0)
            {
                areaWater.ConnectArea = new HashSet<Vector3i>(_connected);
            }
            //设置大小、中心点
            areaWater._size = new Vector3i((int)_bound_x.y - (int)_bound_x.x, (int)_bound_y.y - (int)_bound_y.x, (int)_bound_z.y - (int)_bound_z.x);
            areaWater._center = new Vector3i(((int)_bound_x.y + (int)_bound_x.x) / 2, ((int)_bound_y.y + (int)_bound_y.x) / 2, ((int)_bound_z.y + (int)_bound_z.x) / 2);

            //初始化对象池
            areaWater.InitPool();

        }

    }
}
