/*
 * Applies terrain brush strokes (dig, build, flatten, surface-fit, erosion and texture painting)
 * to a height-map terrain and records each stroke's before and after state for undo and redo. Do
 * dispatches on the action type. Each shape handler runs twice: once with isChange false to
 * capture the affected cells into the four m_effect lists, which are then handed to
 * AddDragActionBefore, and once with isChange true to write new heights or control values, process
 * them and capture the cells again for AddDragActionAfter. Height strokes then refit decorations
 * inside a bound sized from realsize, and most of them publish the touched vertex positions to
 * ConnectedArea.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

namespace VoxelTerrainCore
{
    /// <summary>
    /// 高度图、ControlMap 的操作数据记录
    /// </summary>
    public class ActionDataHeightMap : ActionDataBase
    {
        /// <summary>
        /// Half-extent of the last stroke's affected region, set by each height handler and read by
        /// dealEffctDecoration to size the decoration search bound; the paint handlers leave it
        /// unchanged.
        /// </summary>
        protected Vector3 realsize;

        /// <summary>
        /// Captured height-map cells, with x and z as grid coordinates; null after ClearCache until
        /// a handler runs.
        /// </summary>
        private List<Vector3> m_effectHeightMap;        // 受影响的HeightMap数据，可以取出Y写入undo和redo
        /// <summary>
        /// Control-map colours captured for the same region by the same getter call that fills
        /// m_effectHeightMap.
        /// </summary>
        private List<Color> m_effectControlMap1;
        private List<Color> m_effectControlMap2;
        /// <summary>
        /// Texture ids captured alongside the control colours; all four lists are replaced
        /// together, so they always come from one getter call.
        /// </summary>
        private List<int> m_effectTextureId;

        /// <summary>
        /// Passed straight to the action recorder, so the recorder receives this list object itself
        /// rather than a snapshot taken here.
        /// </summary>
        public List<Vector3> EffectHeightMap
        {
            get
            {
                return m_effectHeightMap;
            }
        }

        public List<Color> EffectControlMap1
        {
            get
            {
                return m_effectControlMap1;
            }
        }

        public List<Color> EffectControlMap2
        {
            get
            {
                return m_effectControlMap2;
            }
        }

        public List<int> EffectTextureId
        {
            get
            {
                return m_effectTextureId;
            }
        }

        /// <summary>
        /// Each constructor only forwards its arguments to ActionDataBase; this class adds no state
        /// at construction time.
        /// </summary>
        public ActionDataHeightMap(IActionRecorder actionRecorder, Vector3i position, Vector3 size, int nTextureIndex, ActionDataType type, BrushShape brush) :
            base(actionRecorder, position, size, nTextureIndex, type, brush)
        {
        }
        public ActionDataHeightMap(IActionRecorder actionRecorder, Vector3i position, Vector3 size, int nTextureIndex, ActionDataType type, BrushShape brush, float isovalueToAdd) :
            base(actionRecorder, position, size, nTextureIndex, type, brush, isovalueToAdd)
        {
        }

        /// <summary>
        /// Overload carrying decoration placement data, used by the Decorate action.
        /// </summary>
        public ActionDataHeightMap(IActionRecorder actionRecorder, DecorationPlaceInfo[] placeInfos, int nTextureIndex, ActionDataType type, BrushShape brush, Bounds bound, string templateGuid) :
            base(actionRecorder, placeInfos, nTextureIndex, type, brush, bound, templateGuid)
        {
        }

        /// <summary>
        /// Overload carrying random decoration data, used by the PaintAndDecorate action.
        /// </summary>
        public ActionDataHeightMap(IActionRecorder actionRecorder, Vector3i position, Vector3 size, int nTextureIndex, ActionDataType type, BrushShape brush, RandomDecorationPlaceInfo rPlaceInfo, Bounds bound) :
             base(actionRecorder, position, size, nTextureIndex, type, brush, rPlaceInfo, bound)
        {
        }

        /// <summary>
        /// 清空缓存，如果由重做会避免第一帧绘制时缓存数据的残留问题
        /// </summary>
        private void ClearCache()
        {
            // Runs at the start of each Do, so a stroke never starts from the lists left by an
            // earlier run of this object.
            m_effectControlMap1 = null;
            m_effectControlMap2 = null;
            m_effectTextureId = null;
            m_effectHeightMap = null;
        }

        /// <summary>
        /// 返回笔刷涉及到的顶点WorldPos列表（注意不是BasePos，而是每个顶点的WorldPos）
        /// </summary>
        private List<Vector3i> GetEffectPos(HeightMapTerrain heightMapTerrain)
        {
            // Result holds precision × precision entries per captured cell, e.g. 10 cells at
            // precision 2 give 40 positions.
            List<Vector3i> resList = new List<Vector3i>();

            // Precision is truncated to an int; it scales grid steps to world units and sets how
            // many vertices each cell expands into.
            int precision = (int)(heightMapTerrain.GetCurPrecison());

            float hmPosX = heightMapTerrain.HMData.MinPos.x;
            float hmPosZ = heightMapTerrain.HMData.MinPos.z;

            // Integer halving, so precision 2 gives offsets -1 and 0 while precision 3 gives -1, 0
            // and 1, centring the sample block on the cell.
            int halfPrecision = (int)(precision / 2);
            float startPosX = -halfPrecision;
            float startPosZ = -halfPrecision;

            // Reads m_effectHeightMap, so this must run after a handler has filled it; Do calls it
            // only after a height-changing action.
            for (int j = 0; j < m_effectHeightMap.Count; j++)
            {
                Vector3 hmItem = m_effectHeightMap[j];

                Vector3 realHmItem = Vector3.zero;
                // Converts the grid coordinate to world space: grid x 5 at precision 2 with
                // MinPos.x 100 gives 110.
                realHmItem.x = hmItem.x * precision + hmPosX;
                realHmItem.z = hmItem.z * precision + hmPosZ;

                for (int i = 0; i < precision; i++)
                {
                    for (int k = 0; k < precision; k++)                    // 高度图左下角相对于体素地形中心位置的偏移量
                    {
                        Vector3 cPoint = Vector3.zero;
                        cPoint.x = i + startPosX + realHmItem.x;
                        cPoint.z = k + startPosZ + realHmItem.z;

                        // CalculateVertices adjusts the point in place through ref before it is
                        // converted to an integer position.
                        heightMapTerrain.CalculateVertices(ref cPoint);

                        Vector3i cPos = new Vector3i(cPoint);
                        resList.Add(cPos);
                    }
                }
            }
            return resList;
        }

        public override void Do(TerrainMap terrainMap)
        {
            // Clearing first means a handler that fails to capture leaves null, not the previous
            // stroke's data.
            ClearCache();

            // The cast throws if the terrain map is not a HeightMapTerrain, so every case here
            // depends on it.
            HeightMapTerrain heightMapTerrain = (HeightMapTerrain)terrainMap;

            switch (type)
            {
                // Dig and Build share one routine; the flag selects lowering or raising.
                case ActionDataType.Dig:
                    DoDigBuild(terrainMap, true);
                    // Publishes the vertex positions touched by this stroke for connectivity
                    // processing; the Paint and decoration cases do not change heights and skip
                    // this.
                    ConnectedArea._Instance._currentBlocks = GetEffectPos(heightMapTerrain);
                    break;
                case ActionDataType.Build:
                    DoDigBuild(terrainMap, false);
                    ConnectedArea._Instance._currentBlocks = GetEffectPos(heightMapTerrain);
                    break;
                case ActionDataType.Paint:
                    DoPaint(heightMapTerrain);
                    break;
                case ActionDataType.Horizontal:
                    DoFlattenBuild(terrainMap);
                    ConnectedArea._Instance._currentBlocks = GetEffectPos(heightMapTerrain);
                    break;
                case ActionDataType.Surface:
                    DoSurfaceBuild(terrainMap);
                    ConnectedArea._Instance._currentBlocks = GetEffectPos(heightMapTerrain);
                    break;
                case ActionDataType.Decorate:
                    PlaceDecorates(terrainMap);
                    break;
                case ActionDataType.Erosion:
                    DoErosionBuild(terrainMap);
                    ConnectedArea._Instance._currentBlocks = GetEffectPos(heightMapTerrain);
                    break;
                // Paint runs before the random decorations are placed, so placement happens on the
                // freshly painted region.
                case ActionDataType.PaintAndDecorate:
                    DoPaint(heightMapTerrain);
                    PlaceRandomDecorates(terrainMap);
                    break;
                // Only clears decorations; unlike PaintAndDecorate, no paint is applied here.
                case ActionDataType.PaintAndClearDecorate:
                    ClearRandomDecorations(terrainMap);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Same capture, record, apply, record sequence as the other height strokes, but with the
        /// brush texture as the shape.
        /// </summary>
        private void DoErosionBuild(TerrainMap terrainMap)
        {
            HeightMapTerrain heightMapTerrain = (HeightMapTerrain)terrainMap;

            // First pass with isChange false only fills the m_effect lists; they become the undo
            // state.
            DigEronsionForSphere(heightMapTerrain, false);
            actionRecorder.AddDragActionBefore(EffectHeightMap, EffectControlMap1, EffectControlMap2, EffectTextureId);

            // Second pass edits heights and refreshes the lists, which become the redo state.
            DigEronsionForSphere(heightMapTerrain, true);
            actionRecorder.AddDragActionAfter(EffectHeightMap, EffectControlMap1, EffectControlMap2, EffectTextureId);

            dealEffctDecoration(terrainMap);
        }
        /// <summary>
        /// Raises or lowers each cell by the brush texture: red adds isovalueToAdd × red and green
        /// subtracts isovalueToAdd × green.
        /// </summary>
        private void DigEronsionForSphere(HeightMapTerrain heightMapTerrain, bool isChange)
        {
            Vector3i centerHeightValue = new Vector3i();
            // Block coordinates are halved and truncated to reach height-map grid coordinates,
            // e.g. position (101, 40, 57) becomes (50, 20, 28); every handler here does the same.
            centerHeightValue.x = (int)(position.x * 0.5f);
            centerHeightValue.y = (int)(position.y * 0.5f);
            centerHeightValue.z = (int)(position.z * 0.5f);

            // Truncating size.x gives the radius, unlike the other handlers which round it up with
            // CeilToInt.
            int radius = (int)(size.x);
            realsize = size;

            Vector3i effectedMinPos = Vector3i.zero;

            List<Vector3> allHeightMap = new List<Vector3>();
            List<Color> allControl1 = new List<Color>();
            List<Color> allControl2 = new List<Color>();
            List<int> lstTempId = new List<int>();
            // Fills all four lists and effectedMinPos by ref; later steps measure offsets from
            // effectedMinPos as the brush centre.
            heightMapTerrain.GetControlMapForSphere(centerHeightValue, radius, ref allHeightMap, ref effectedMinPos, ref allControl1, ref allControl2, ref lstTempId);
            m_effectHeightMap = allHeightMap;
            m_effectControlMap1 = allControl1;
            m_effectControlMap2 = allControl2;
            m_effectTextureId = lstTempId;

            heightMapTerrain.GetHeightValue((int)(effectedMinPos.x), (int)(effectedMinPos.z));
            // minX is the centre minus the radius, so a cell's offset from it spans 0 to 2 ×
            // radius across the brush: centre x 50 with size.x 4 gives minX 46, and cell x 48 maps
            // to 2 / 8 = 0.25.
            int minX = (int)(effectedMinPos.x - size.x);
            int minZ = (int)(effectedMinPos.z - size.z);

            // Capture-only pass: the texture is not sampled and the terrain is untouched.
            if (!isChange)
            {
                return;
            }
            for (int i = 0; i < allHeightMap.Count; i++)
            {
                Vector3 pos = allHeightMap[i];
                // Maps the cell onto the stamp texture as a fraction of the diameter. Only the part
                // of [0,1] that the cell offset reaches is used.
                float fPercentX = (pos.x - minX) / 1f / (radius * 2);
                float fPercentY = (pos.z - minZ) / 1f / (radius * 2);

                // Percent times texture size, rounded, picks the pixel; 0.25 on a 64-pixel texture
                // selects column 16.
                int nX = (int)(Mathf.Round(texture.width * fPercentX));
                int nY = (int)(Mathf.Round(texture.height * fPercentY));

                Color c = texture.GetPixel(nX, nY);

                // Only values strictly between 0 and 1 act; a channel of exactly 0 or exactly 1
                // leaves the height unchanged.
                if (c.r > 0 && c.r < 1)
                {
                    pos.y = pos.y + isovalueToAdd * c.r;
                }
                if (c.g > 0 && c.g < 1)
                {
                    pos.y = pos.y - isovalueToAdd * c.g;
                }

                // The false argument defers processing to ProcessImmediately; the cached entry is
                // updated only when the write is accepted.
                bool res = heightMapTerrain.SetHeightMapValue((int)pos.x, (int)pos.z, pos.y, false);
                if (res)
                {
                    allHeightMap[i] = pos;
                }
            }

            // 处理flag，一定要生效
            heightMapTerrain.ProcessImmediately(true);

            // 更新缓存数据
            heightMapTerrain.GetControlMapForSphere(centerHeightValue, radius, ref allHeightMap, ref effectedMinPos, ref allControl1, ref allControl2, ref lstTempId);
            m_effectHeightMap = allHeightMap;
            m_effectControlMap1 = allControl1;
            m_effectControlMap2 = allControl2;
            m_effectTextureId = lstTempId;
        }
        /// <summary>
        /// Fits the region to the plane through the first raycast hit, with a Gaussian blend into
        /// the surrounding terrain; the shape handler is chosen the same way on both passes.
        /// </summary>
        private void DoSurfaceBuild(TerrainMap terrainMap)
        {
            HeightMapTerrain heightMapTerrain = (HeightMapTerrain)terrainMap;
            // Brush shapes other than Cube and Sphere run neither handler, so the recorder
            // receives whatever the lists hold after ClearCache.
            if (brush == BrushShape.Cube)
            {
                DoSurfaceBuildForCube(heightMapTerrain, false);
            }
            else if (brush == BrushShape.Sphere)
            {
                DoSurfaceBuildForSphere(heightMapTerrain, false);
            }
            actionRecorder.AddDragActionBefore(EffectHeightMap, EffectControlMap1, EffectControlMap2, EffectTextureId);

            if (brush == BrushShape.Cube)
            {
                DoSurfaceBuildForCube(heightMapTerrain, true);
            }
            else if (brush == BrushShape.Sphere)
            {
                DoSurfaceBuildForSphere(heightMapTerrain, true);
            }
            actionRecorder.AddDragActionAfter(EffectHeightMap, EffectControlMap1, EffectControlMap2, EffectTextureId);
            dealEffctDecoration(terrainMap);
        }

        /// <summary>
        /// Square version of the surface fit: cells within radius are moved to the hit plane, cells
        /// in the outer band of 8 are blended toward the plane height at the nearest square edge.
        /// </summary>
        private void DoSurfaceBuildForCube(HeightMapTerrain heightMapTerrain, bool isChange)
        {
            Vector3i centerHeightValue = new Vector3i();
            centerHeightValue.x = (int)(position.x * 0.5f);
            centerHeightValue.y = (int)(position.y * 0.5f);
            centerHeightValue.z = (int)(position.z * 0.5f);

            // The capture area extends 8 cells past the brush, e.g. size.x 3.2 gives radius 4 and
            // a captured half-width of 12.
            int radius = Mathf.CeilToInt(size.x);
            int nSampleCount = 8;
            int nEffectRadius = radius + nSampleCount;

            realsize.x = nEffectRadius;
            realsize.y = nEffectRadius;
            realsize.z = nEffectRadius;

            Vector3i effectedMinPos = Vector3i.zero;

            List<Vector3> allHeightMap = new List<Vector3>();
            List<Color> allControl1 = new List<Color>();
            List<Color> allControl2 = new List<Color>();
            List<int> lstTempId = new List<int>();
            heightMapTerrain.GetControlMapForCube(centerHeightValue, nEffectRadius, ref allHeightMap, ref effectedMinPos, ref allControl1, ref allControl2, ref lstTempId);
            m_effectHeightMap = allHeightMap;
            m_effectControlMap1 = allControl1;
            m_effectControlMap2 = allControl2;
            m_effectTextureId = lstTempId;
            if (!isChange)
            {
                return;
            }

            // Lowest height in the captured area; it serves as the floor that blended heights
            // never go below.
            float fMinHeight = 9999;
            for (int i = 0; i < allHeightMap.Count; i++)
            {
                Vector3 pos = allHeightMap[i];
                if (fMinHeight > pos.y)
                {
                    fMinHeight = pos.y;
                }
            }

            // Peak of the falloff curve, about 0.943, used to normalise other falloff values to 1
            // at the brush edge.
            float midFalloff = GaussFalloff(0, nSampleCount);

            for (int i = 0; i < allHeightMap.Count; i++)
            {
                Vector3 pos = allHeightMap[i];
                Vector3 curWorldPos = heightMapTerrain.TransHeightMapDataToWorldPos(pos);

                int xDis = (int)Math.Abs(effectedMinPos.x - pos.x);
                int zDis = (int)Math.Abs(effectedMinPos.z - pos.z);
                // Strict comparison, so cells exactly on the edge (distance equal to radius on
                // both axes or one) are treated as interior.
                if (xDis > radius || zDis > radius)
                {
                    Vector3 targetPos = Vector3.zero;
                    float fTempdis = 0;
                    // Side band: distance is measured straight out from the nearest edge, and the
                    // target is the edge cell in the same row or column.
                    if (xDis >= radius && zDis < radius)
                    {
                        fTempdis = Math.Abs(xDis - radius);
                        targetPos.z = pos.z;
                        if (pos.x > effectedMinPos.x)
                        {
                            targetPos.x = effectedMinPos.x + radius;
                        }
                        else
                        {
                            targetPos.x = effectedMinPos.x - radius;
                        }
                    }
                    else if (xDis < radius && zDis >= radius)
                    {
                        fTempdis = Math.Abs(zDis - radius);
                        targetPos.x = pos.x;
                        if (pos.z > effectedMinPos.z)
                        {
                            targetPos.z = effectedMinPos.z + radius;
                        }
                        else
                        {
                            targetPos.z = effectedMinPos.z - radius;
                        }
                    }
                    else
                    {
                        // Corner band: distance is Euclidean from the corner, e.g. xDis 6 and zDis
                        // 7 with radius 4 give sqrt(4 + 9) ≈ 3.6.
                        fTempdis = Mathf.Sqrt((xDis - radius) * (xDis - radius) + (zDis - radius) * (zDis - radius));
                        if (pos.x > effectedMinPos.x && pos.z > effectedMinPos.z)
                        {
                            targetPos.x = effectedMinPos.x + radius;
                            targetPos.z = effectedMinPos.z + radius;
                        }
                        else if (pos.x < effectedMinPos.x && pos.z < effectedMinPos.z)
                        {
                            targetPos.x = effectedMinPos.x - radius;
                            targetPos.z = effectedMinPos.z - radius;
                        }
                        else if (pos.x < effectedMinPos.x && pos.z > effectedMinPos.z)
                        {
                            targetPos.x = effectedMinPos.x - radius;
                            targetPos.z = effectedMinPos.z + radius;
                        }
                        else if (pos.x > effectedMinPos.x && pos.z < effectedMinPos.z)
                        {
                            targetPos.x = effectedMinPos.x + radius;
                            targetPos.z = effectedMinPos.z - radius;
                        }
                        else
                        {
                            // Reached only when a corner cell shares a row or column with the
                            // centre; such a cell is logged and not written.
                            Debug.Log("条件有误");
                            continue;
                        }
                    }

                    // Targets outside the height map are skipped, leaving that cell unchanged and
                    // its cached entry as captured.
                    if (!heightMapTerrain.CheckHeightMapInRange((int)targetPos.x, (int)targetPos.z))
                    {
                        continue;
                    }
                    targetPos.y = heightMapTerrain.GetHeightValue((int)targetPos.x, (int)targetPos.z);
                    Vector3 targetWorldPos = heightMapTerrain.TransHeightMapDataToWorldPos(targetPos);
                    float curHeightInSurface = GetHeightInSurface(curWorldPos, m_firstRaycastHit.point, m_firstRaycastHit.normal);
                    float targetHeightInSurface = GetHeightInSurface(targetWorldPos, m_firstRaycastHit.point, m_firstRaycastHit.normal);
                    float fTempFalloff = GaussFalloff(fTempdis, nSampleCount);
                    // Scales the target's plane height down toward the floor by the normalised
                    // falloff; at distance 0 the ratio is 1 so the result equals the edge target's
                    // plane height.
                    float fTargetHeight = fMinHeight + fTempFalloff / midFalloff * (targetHeightInSurface - fMinHeight);
                    if (curHeightInSurface < fTargetHeight) // 小于就取小的去填充，避免“杖子效应”
                    {
                        fTargetHeight = curHeightInSurface;
                    }

                    // Heights are only raised here, never lowered, and a target below the floor
                    // pins the cell to the floor.
                    if (pos.y < fTargetHeight)
                    {
                        pos.y = fTargetHeight;
                    }
                    if (fTargetHeight < fMinHeight)
                    {
                        pos.y = fMinHeight;
                    }
                }
                else
                {
                    // Interior cells snap to the hit plane, but only when that plane height is not
                    // below the area's minimum.
                    float curHeightInSurface = GetHeightInSurface(curWorldPos, m_firstRaycastHit.point, m_firstRaycastHit.normal);
                    if (curHeightInSurface >= fMinHeight)
                    {
                        pos.y = curHeightInSurface;
                    }
                }
                bool res = heightMapTerrain.SetHeightMapValue((int)pos.x, (int)pos.z, pos.y, false);

                if (res)
                {
                    allHeightMap[i] = pos;
                }
            }

            // 处理flag，一定要生效
            heightMapTerrain.ProcessImmediately(true);

            // 更新缓存数据
            heightMapTerrain.GetControlMapForCube(centerHeightValue, nEffectRadius, ref allHeightMap, ref effectedMinPos, ref allControl1, ref allControl2, ref lstTempId);
            m_effectHeightMap = allHeightMap;
            m_effectControlMap1 = allControl1;
            m_effectControlMap2 = allControl2;
            m_effectTextureId = lstTempId;
        }

        /// <summary>
        /// Removes the component of (point − hit) along the normal and returns the resulting y;
        /// with normal (0,1,0), hit y 5 and point y 8, the projection is (0,3,0) and the result is
        /// 5, the plane height.
        /// </summary>
        private float GetHeightInSurface(Vector3 heightMapData, Vector3 hitPoint, Vector3 normal)  // 取法向量方向的高度
        {
            Vector3 nHitPointDir = heightMapData - hitPoint;
            Vector3 nHitPoint2 = Vector3.Project(nHitPointDir, normal); // 取与交点的屏幕空间法向量方向平行的方向
            return heightMapData.y - nHitPoint2.y;
        }

        /// <summary>
        /// Round version of the surface fit: cells within radius go to the hit plane, cells in the
        /// ring beyond are blended toward the plane height at the rim point on the same ray from
        /// the centre.
        /// </summary>
        private void DoSurfaceBuildForSphere(HeightMapTerrain heightMapTerrain, bool isChange)
        {
            Vector3i centerHeightValue = new Vector3i();
            centerHeightValue.x = (int)(position.x * 0.5f);
            centerHeightValue.y = (int)(position.y * 0.5f);
            centerHeightValue.z = (int)(position.z * 0.5f);

            int radius = Mathf.CeilToInt(size.x);
            int nSampleCount = 8;
            int nEffectRadius = radius + nSampleCount;

            realsize.x = nEffectRadius;
            realsize.y = nEffectRadius;
            realsize.z = nEffectRadius;

            Vector3i effectedMinPos = Vector3i.zero;

            List<Vector3> allHeightMap = new List<Vector3>();
            List<Color> allControl1 = new List<Color>();
            List<Color> allControl2 = new List<Color>();
            List<int> lstTempId = new List<int>();
            heightMapTerrain.GetControlMapForSphere(centerHeightValue, nEffectRadius, ref allHeightMap, ref effectedMinPos, ref allControl1, ref allControl2, ref lstTempId);
            m_effectHeightMap = allHeightMap;
            m_effectControlMap1 = allControl1;
            m_effectControlMap2 = allControl2;
            m_effectTextureId = lstTempId;
            if (!isChange)
            {
                return;
            }

            float fMinHeight = 9999;
            for (int i = 0; i < allHeightMap.Count; i++)
            {
                Vector3 pos = allHeightMap[i];
                if (fMinHeight > pos.y)
                {
                    fMinHeight = pos.y;
                }
            }

            float midFalloff = GaussFalloff(0, nSampleCount);

            for (int i = 0; i < allHeightMap.Count; i++)
            {
                Vector3 pos = allHeightMap[i];
                Vector3 curWorldPos = heightMapTerrain.TransHeightMapDataToWorldPos(pos);

                int xDis = (int)Math.Abs(effectedMinPos.x - pos.x);
                int zDis = (int)Math.Abs(effectedMinPos.z - pos.z);

                // Distance from the brush centre; fFalloffRadius is how far past the rim the cell
                // lies.
                float fSphereRadius = Mathf.Sqrt(xDis * xDis + zDis * zDis);
                float fFalloffRadius = fSphereRadius - radius;
                if (fFalloffRadius <= 0)
                {
                    float curHeightInSurface = GetHeightInSurface(curWorldPos, m_firstRaycastHit.point, m_firstRaycastHit.normal);
                    if (curHeightInSurface >= fMinHeight)
                    {
                        pos.y = curHeightInSurface;
                    }
                }
                else
                {
                    Vector3 targetPos = Vector3.zero;
                    // Scales the offset back onto the rim: centre (100,100), radius 4 and cell
                    // (106,100) give distance 6, factor 0.667 and target x 104.
                    float fFalloff = radius / fSphereRadius;
                    targetPos.x = effectedMinPos.x + (pos.x - effectedMinPos.x) * fFalloff;
                    targetPos.z = effectedMinPos.z + (pos.z - effectedMinPos.z) * fFalloff;
                    if (!heightMapTerrain.CheckHeightMapInRange((int)targetPos.x, (int)targetPos.z))
                    {
                        continue;
                    }
                    targetPos.y = heightMapTerrain.GetHeightValue((int)targetPos.x, (int)targetPos.z);
                    Vector3 targetWorldPos = heightMapTerrain.TransHeightMapDataToWorldPos(targetPos);
                    float curHeightInSurface = GetHeightInSurface(curWorldPos, m_firstRaycastHit.point, m_firstRaycastHit.normal);
                    float targetHeightInSurface = GetHeightInSurface(targetWorldPos, m_firstRaycastHit.point, m_firstRaycastHit.normal);
                    // Evaluated one step further out than the cell's ring distance, so even the
                    // first ring cell gets less than full weight.
                    float fTempFalloff = GaussFalloff(fFalloffRadius + 1, nSampleCount);
                    // Cells more than 7 beyond the rim are skipped, so the blend never reaches the
                    // outermost captured ring.
                    if (fTempFalloff > midFalloff || fFalloffRadius > nSampleCount - 1)
                    {
                        continue;
                    }
                    // Same floor-based blend as the cube version; with floor 10, plane height 20
                    // and ratio 0.35 the target is 13.5.
                    float fTargetHeight = fMinHeight + fTempFalloff / midFalloff * (targetHeightInSurface - fMinHeight);
                    if (curHeightInSurface < fTargetHeight) // 小于就取小的去填充，避免“杖子效应”
                    {
                        fTargetHeight = curHeightInSurface;
                    }

                    if (pos.y < fTargetHeight)
                    {
                        pos.y = fTargetHeight;
                    }
                    if (fTargetHeight < fMinHeight)
                    {
                        pos.y = fMinHeight;
                    }
                }
                bool res = heightMapTerrain.SetHeightMapValue((int)pos.x, (int)pos.z, pos.y, false);

                if (res)
                {
                    allHeightMap[i] = pos;
                }
            }

            // 处理flag，一定要生效
            heightMapTerrain.ProcessImmediately(true);

            // 更新缓存数据
            heightMapTerrain.GetControlMapForSphere(centerHeightValue, nEffectRadius, ref allHeightMap, ref effectedMinPos, ref allControl1, ref allControl2, ref lstTempId);
            m_effectHeightMap = allHeightMap;
            m_effectControlMap1 = allControl1;
            m_effectControlMap2 = allControl2;
            m_effectTextureId = lstTempId;
        }
        /// <summary>
        /// Levels the brush area toward the terrain height at the centre, easing the border into
        /// the surroundings; uses the same two-pass record pattern.
        /// </summary>
        private void DoFlattenBuild(TerrainMap terrainMap)
        {
            HeightMapTerrain heightMapTerrain = (HeightMapTerrain)terrainMap;
            if (brush == BrushShape.Cube)
            {
                DoFlattenBuildForCube(heightMapTerrain, false);
            }
            else if (brush == BrushShape.Sphere)
            {
                DoFlattenBuildForSphere(heightMapTerrain, false);
            }
            actionRecorder.AddDragActionBefore(EffectHeightMap, EffectControlMap1, EffectControlMap2, EffectTextureId);

            if (brush == BrushShape.Cube)
            {
                DoFlattenBuildForCube(heightMapTerrain, true);
            }
            else if (brush == BrushShape.Sphere)
            {
                DoFlattenBuildForSphere(heightMapTerrain, true);
            }
            actionRecorder.AddDragActionAfter(EffectHeightMap, EffectControlMap1, EffectControlMap2, EffectTextureId);

            dealEffctDecoration(terrainMap);
        }

        /// <summary>
        /// Square flatten: interior cells step toward the centre height by at most fSoftStep per
        /// run, and border cells are only raised toward a falloff target.
        /// </summary>
        private void DoFlattenBuildForCube(HeightMapTerrain heightMapTerrain, bool isChange)
        {
            Vector3i centerHeightValue = new Vector3i();
            Vector3 hitPoint = m_firstRaycastHit.point;
            centerHeightValue.x = (int)(position.x * 0.5f);
            // The y of the centre comes from the raycast hit rather than from the stroke position.
            centerHeightValue.y = (int)(hitPoint.y);
            centerHeightValue.z = (int)(position.z * 0.5f);

            int radius = Mathf.CeilToInt(size.x);
            int nOutRadius = 8;
            int nEffectRadius = radius + nOutRadius;

            // Maximum height change per run, so flattening converges over repeated strokes rather
            // than in one step.
            float fSoftStep = isovalueToAdd * 2;

            realsize.x = nEffectRadius;
            realsize.y = nEffectRadius;
            realsize.z = nEffectRadius;

            Vector3i effectedMinPos = Vector3i.zero;

            List<Vector3> allHeightMap = new List<Vector3>();
            List<Color> allControl1 = new List<Color>();
            List<Color> allControl2 = new List<Color>();
            List<int> lstTempId = new List<int>();
            heightMapTerrain.GetControlMapForCube(centerHeightValue, nEffectRadius, ref allHeightMap, ref effectedMinPos, ref allControl1, ref allControl2, ref lstTempId);
            m_effectHeightMap = allHeightMap;
            m_effectControlMap1 = allControl1;
            m_effectControlMap2 = allControl2;
            m_effectTextureId = lstTempId;
            if (!isChange)
            {
                return;
            }

            // The flatten level is the current height at effectedMinPos, read before any cell is
            // changed.
            float fCenterHeight = heightMapTerrain.GetHeightValue(effectedMinPos.x, effectedMinPos.z);
            // Starting at 200 means the floor is at most 200 even if every captured cell lies
            // higher.
            float fMinHeight = 200;

            for (int i = 0; i < allHeightMap.Count; i++)
            {
                Vector3 pos = allHeightMap[i];
                if (fMinHeight > pos.y)
                {
                    fMinHeight = pos.y;
                }
            }
            float nMaxFalloff = GaussFalloff(0, nOutRadius);

            for (int i = 0; i < allHeightMap.Count; i++)
            {
                Vector3 pos = allHeightMap[i];

                int xDis = (int)Math.Abs(effectedMinPos.x - pos.x);
                int zDis = (int)Math.Abs(effectedMinPos.z - pos.z);
                // Unlike the surface fit, an edge cell with distance equal to radius counts as
                // border here.
                if (xDis >= radius || zDis >= radius)
                {
                    float tempDis = 0;
                    if (xDis >= radius && zDis < radius)
                    {
                        tempDis = Math.Abs(xDis - radius);
                    }
                    else if (xDis < radius && zDis >= radius)
                    {
                        tempDis = Math.Abs(zDis - radius);
                    }
                    else if (xDis >= radius && zDis >= radius)
                    {
                        tempDis = Mathf.Sqrt((xDis - radius) * (xDis - radius) + (zDis - radius) * (zDis - radius));
                    }
                    float nTempFalloff = GaussFalloff(tempDis, nOutRadius);
                    // Blends from the floor at the outer limit up to the centre height at the
                    // brush edge; floor 10, centre 20 and 4 cells out (normalised falloff about
                    // 0.35) give about 13.5.
                    float fTargetHeight = fMinHeight + nTempFalloff / nMaxFalloff * (fCenterHeight - fMinHeight);
                    // Only raises cells below target and within 7 cells of the edge, and never
                    // past the target.
                    if (pos.y < fTargetHeight && tempDis < nOutRadius - 1)
                    {
                        pos.y += fSoftStep;
                        if (pos.y > fTargetHeight)
                        {
                            pos.y = fTargetHeight;
                        }
                    }
                }
                else
                {
                    // Moves toward the centre height from either side and clamps at it: with step
                    // 1, a cell at 23 becomes 22, and one at 20.4 stops at 20 instead of 19.4.
                    if (pos.y > fCenterHeight)
                    {
                        pos.y -= fSoftStep;
                        if (pos.y < fCenterHeight)
                        {
                            pos.y = fCenterHeight;
                        }
                    }
                    else if (pos.y < fCenterHeight)
                    {
                        pos.y += fSoftStep;
                        if (pos.y > fCenterHeight)
                        {
                            pos.y = fCenterHeight;
                        }
                    }
                }

                bool res = heightMapTerrain.SetHeightMapValue((int)pos.x, (int)pos.z, pos.y, false);
                if (res)
                {
                    allHeightMap[i] = pos;
                }
            }

            // 处理flag，一定要生效
            heightMapTerrain.ProcessImmediately(true);

            // 更新缓存数据
            heightMapTerrain.GetControlMapForCube(centerHeightValue, nEffectRadius, ref allHeightMap, ref effectedMinPos, ref allControl1, ref allControl2, ref lstTempId);
            m_effectHeightMap = allHeightMap;
            m_effectControlMap1 = allControl1;
            m_effectControlMap2 = allControl2;
            m_effectTextureId = lstTempId;
        }

        /// <summary>
        /// Round flatten: same rules as the square one, with the border distance taken as Euclidean
        /// distance past the rim.
        /// </summary>
        private void DoFlattenBuildForSphere(HeightMapTerrain heightMapTerrain, bool isChange)
        {
            Vector3i centerHeightValue = new Vector3i();
            Vector3 hitPoint = m_firstRaycastHit.point;
            centerHeightValue.x = (int)(position.x * 0.5f);
            centerHeightValue.y = (int)(hitPoint.y);
            centerHeightValue.z = (int)(position.z * 0.5f);

            int radius = Mathf.CeilToInt(size.x);
            int nOutRadius = 8;
            int nEffectRadius = radius + nOutRadius;

            float fSoftStep = isovalueToAdd * 2;

            realsize.x = nEffectRadius;
            realsize.y = nEffectRadius;
            realsize.z = nEffectRadius;

            Vector3i effectedMinPos = Vector3i.zero;

            List<Vector3> allHeightMap = new List<Vector3>();
            List<Color> allControl1 = new List<Color>();
            List<Color> allControl2 = new List<Color>();
            List<int> lstTempId = new List<int>();
            heightMapTerrain.GetControlMapForSphere(centerHeightValue, nEffectRadius, ref allHeightMap, ref effectedMinPos, ref allControl1, ref allControl2, ref lstTempId);
            m_effectHeightMap = allHeightMap;
            m_effectControlMap1 = allControl1;
            m_effectControlMap2 = allControl2;
            m_effectTextureId = lstTempId;
            if (!isChange)
            {
                return;
            }

            float fCenterHeight = heightMapTerrain.GetHeightValue(effectedMinPos.x, effectedMinPos.z);
            float fMinHeight = 200;

            for (int i = 0; i < allHeightMap.Count; i++)
            {
                Vector3 pos = allHeightMap[i];
                if (fMinHeight > pos.y)
                {
                    fMinHeight = pos.y;
                }
            }
            float nMaxFalloff = GaussFalloff(0, nOutRadius);

            for (int i = 0; i < allHeightMap.Count; i++)
            {
                Vector3 pos = allHeightMap[i];

                int xDis = (int)Math.Abs(effectedMinPos.x - pos.x);
                int zDis = (int)Math.Abs(effectedMinPos.z - pos.z);

                float fSphereRadius = Mathf.Sqrt(xDis * xDis + zDis * zDis);
                float fFalloffRadius = fSphereRadius - radius;
                if (fFalloffRadius <= 0)
                {
                    if (pos.y > fCenterHeight)
                    {
                        pos.y -= fSoftStep;
                        if (pos.y < fCenterHeight)
                        {
                            pos.y = fCenterHeight;
                        }
                    }
                    else if (pos.y < fCenterHeight)
                    {
                        pos.y += fSoftStep;
                        if (pos.y > fCenterHeight)
                        {
                            pos.y = fCenterHeight;
                        }
                    }
                }
                else
                {
                    float fTargetHeight = 0;
                    // Unlike the round surface fit, the falloff is taken at the ring distance
                    // itself, without the extra step.
                    float nTempFalloff = GaussFalloff(fFalloffRadius, nOutRadius);
                    fTargetHeight = fMinHeight + nTempFalloff / nMaxFalloff * (fCenterHeight - fMinHeight);
                    // Border cells are only raised, by at most fSoftStep, and only within 7 cells
                    // of the rim.
                    if (pos.y < fTargetHeight && fFalloffRadius < nOutRadius - 1)
                    {
                        pos.y += fSoftStep;
                        if (pos.y > fTargetHeight)
                        {
                            pos.y = fTargetHeight;
                        }
                    }
                }

                bool res = heightMapTerrain.SetHeightMapValue((int)pos.x, (int)pos.z, pos.y, false);
                if (res)
                {
                    allHeightMap[i] = pos;
                }
            }

            // 处理flag，一定要生效
            heightMapTerrain.ProcessImmediately(true);

            // 更新缓存数据
            heightMapTerrain.GetControlMapForSphere(centerHeightValue, nEffectRadius, ref allHeightMap, ref effectedMinPos, ref allControl1, ref allControl2, ref lstTempId);
            m_effectHeightMap = allHeightMap;
            m_effectControlMap1 = allControl1;
            m_effectControlMap2 = allControl2;
            m_effectTextureId = lstTempId;
        }
        #region 多态实现

        /// <summary>
        /// 让effect范围内的装饰物适应effect产生的变化
        /// </summary>
        /// <param name="terrainMap"></param>
        protected override void dealEffctDecoration(TerrainMap terrainMap)
        {
            // Centres the search bound on the stroke position in world space; the half-extent
            // scale makes the bound 1.5 × realsize in grid units, converted to world units by
            // precision.
            Vector3 worldPos = VoxelMap.BlockPosToWorldPos(position);
            Bounds effectBound = new Bounds(worldPos, realsize * 1.5f * terrainMap.GetCurPrecison());

            // Decorations are collected by XZ overlap only, so height differences do not exclude
            // them.
            DecorationObject[] effectedDecSimple = TerrainMap.GetInstance().GetInsideXZ(effectBound);
            List<DecorationObject> effectedDecs = new List<DecorationObject>();
            foreach (DecorationObject decObj in effectedDecSimple)
            {
                effectedDecs.Add(decObj);
            }

            // Records every decoration in the bound before they are moved, so undo can restore
            // them.
            actionRecorder.AddDragActionEffectedDecObjs(effectedDecs);

            //适应effect范围，让 装饰物上抛/下沉/横向移动/删除
            List<DecorationObject> moveDecs = new List<DecorationObject>();
            // The update moves surviving decorations to fit the new terrain and returns those to
            // remove; moved ones come back through moveDecs.
            List<DecorationObject> deleteDecs = TerrainMap.GetInstance().UpdateDecorationPos(effectedDecs, ref moveDecs);
            if (deleteDecs.Count > 0)
            {
                //存储 需要删除的装饰物
                actionRecorder.AddDeleteDecorationDragActionArea(deleteDecs);
            }

            //存储 可能移动的装饰物
            actionRecorder.AddDragActionEffectedDecObjs(moveDecs);

        }

        /// <summary>
        /// Shared by Dig and Build; capture, record, apply, record, then refit decorations.
        /// </summary>
        private void DoDigBuild(TerrainMap terrainMap, bool dig)
        {
            HeightMapTerrain heightMapTerrain = (HeightMapTerrain)terrainMap;
            if (brush == BrushShape.Cube)
            {
                DigBuilFuncForCube(heightMapTerrain, dig, false);
            }
            else if (brush == BrushShape.Sphere)
            {
                DigBuilFuncForSphere(heightMapTerrain, dig, false);
            }
            actionRecorder.AddDragActionBefore(EffectHeightMap, EffectControlMap1, EffectControlMap2, EffectTextureId);

            if (brush == BrushShape.Cube)
            {
                DigBuilFuncForCube(heightMapTerrain, dig, true);
            }
            else if (brush == BrushShape.Sphere)
            {
                DigBuilFuncForSphere(heightMapTerrain, dig, true);
            }
            actionRecorder.AddDragActionAfter(EffectHeightMap, EffectControlMap1, EffectControlMap2, EffectTextureId);

            dealEffctDecoration(terrainMap);
        }

        /// <summary>
        /// 第一帧不处理，只记录作用范围
        /// </summary>
        private void DigBuilFuncForCube(HeightMapTerrain heightMapTerrain, bool isDig, bool isChange)
        {
            bool isLockKeepSurface = BrushData.Instance.IsLockSurface;

            Vector3i centerHeightValue = new Vector3i();
            centerHeightValue.x = (int)(position.x * 0.5f);
            centerHeightValue.y = (int)(position.y * 0.5f);
            centerHeightValue.z = (int)(position.z * 0.5f);

            // Rounded up, so size 3.2 gives radius 4; unlike the flatten and surface handlers, no
            // extra band is captured.
            int radius = Mathf.CeilToInt(size.x);            // 外接正方体半径

            realsize = size;

            Vector3i effectedMinPos = Vector3i.zero;

            List<Vector3> allHeightMap = new List<Vector3>();
            List<Color> allControl1 = new List<Color>();
            List<Color> allControl2 = new List<Color>();

            List<int> lstTempId = new List<int>();

            heightMapTerrain.GetControlMapForCube(centerHeightValue, radius, ref allHeightMap, ref effectedMinPos, ref allControl1, ref allControl2, ref lstTempId);

            m_effectHeightMap = allHeightMap;
            m_effectControlMap1 = allControl1;
            m_effectControlMap2 = allControl2;
            m_effectTextureId = lstTempId;
            if (!isChange)
            {
                return;
            }

            // With isovalueToAdd 0.5, each cell drops (dig) or rises (build) by 1 per run.
            float fDepth = isovalueToAdd * 2;
            for (int i = 0; i < allHeightMap.Count; i++)
            {
                Vector3 pos = allHeightMap[i];
                if (isDig)
                {
                    pos.y -= fDepth;
                }
                else
                {
                    pos.y += fDepth;
                }

                bool res = heightMapTerrain.SetHeightMapValue((int)pos.x, (int)pos.z, pos.y, false);
                if (res)
                {
                    allHeightMap[i] = pos;
                }
            }
            // 处理flag，一定要生效
            heightMapTerrain.ProcessImmediately(true);

            // 更新缓存数据
            heightMapTerrain.GetControlMapForCube(centerHeightValue, radius, ref allHeightMap, ref effectedMinPos, ref allControl1, ref allControl2, ref lstTempId);

            m_effectHeightMap = allHeightMap;
            m_effectControlMap1 = allControl1;
            m_effectControlMap2 = allControl2;
            m_effectTextureId = lstTempId;
        }

        /// <summary>
        /// 第一帧不处理，只记录作用范围
        /// </summary>
        public void DigBuilFuncForSphere(HeightMapTerrain heightMapTerrain, bool isDig, bool isChange)
        {
            bool isLockKeepSurface = BrushData.Instance.IsLockSurface;

            Vector3i centerHeightValue = new Vector3i();
            centerHeightValue.x = (int)(position.x * 0.5f);
            centerHeightValue.y = (int)(position.y * 0.5f);
            centerHeightValue.z = (int)(position.z * 0.5f);

            int radius = Mathf.CeilToInt(size.x);            // 外接正方体半径
            // With Falloff 0 the falloff radius equals the brush radius, so realsize matches the
            // captured area.
            int Falloff = 0;

            int effectedRadius = radius + Falloff;
            float fDepth = isovalueToAdd * 2;

            realsize.x = effectedRadius;
            realsize.y = effectedRadius;
            realsize.z = effectedRadius;

            Vector3i effectedMinPos = Vector3i.zero;

            List<Vector3> allHeightMap = new List<Vector3>();
            List<Color> allControl1 = new List<Color>();
            List<Color> allControl2 = new List<Color>();

            List<int> lstTempId = new List<int>();

            heightMapTerrain.GetControlMapForSphere(centerHeightValue, radius, ref allHeightMap, ref effectedMinPos, ref allControl1, ref allControl2, ref lstTempId);

            m_effectHeightMap = allHeightMap;
            m_effectControlMap1 = allControl1;
            m_effectControlMap2 = allControl2;
            m_effectTextureId = lstTempId;
            if (!isChange)
            {
                return;
            }

            for (int i = 0; i < allHeightMap.Count; i++)
            {
                Vector3 pos = allHeightMap[i];

                // 计算笔刷强度
                int xDis = (int)(effectedMinPos.x - pos.x);
                int zDis = (int)(effectedMinPos.z - pos.z);

                float fdis = Mathf.Sqrt(xDis * xDis + zDis * zDis);

                // Peak change is 0.943 × fDepth at the centre; with radius 4 and fDepth 2 a cell 2
                // away moves about 0.67, and a cell on the rim about 0.005.
                float fAdd = GaussFalloff(fdis, effectedRadius) * fDepth;
                if (isDig)
                {
                    pos.y -= fAdd;
                }
                else
                {
                    pos.y += fAdd;
                }

                bool res = heightMapTerrain.SetHeightMapValue((int)pos.x, (int)pos.z, pos.y, false);
                if (res)
                {
                    allHeightMap[i] = pos;
                }
            }
            // 处理flag，一定要生效
            heightMapTerrain.ProcessImmediately(true);

            // 更新缓存数据
            heightMapTerrain.GetControlMapForSphere(centerHeightValue, radius, ref allHeightMap, ref effectedMinPos, ref allControl1, ref allControl2, ref lstTempId);

            m_effectHeightMap = allHeightMap;
            m_effectControlMap1 = allControl1;
            m_effectControlMap2 = allControl2;
            m_effectTextureId = lstTempId;
        }

        /// <summary>
        /// Computes 360 raised to −(distance/radius)^2.5 − 0.01; the exponent is negative for any
        /// distance, giving about 0.943 at distance 0 and about 0.0026 at distance equal to radius.
        /// </summary>
        private float GaussFalloff(float distance, float inRadius)
        {
            float fvalue = Mathf.Pow(360, -Mathf.Pow(distance / inRadius, 2.5f) - 0.01f);        // 避免数值溢出
            return Mathf.Clamp01(fvalue);
        }

        /// <summary>
        /// Paint changes only control data, so unlike the height strokes it neither refits
        /// decorations nor publishes vertex positions.
        /// </summary>
        private void DoPaint(HeightMapTerrain heightMapTerrain)
        {
            if (brush == BrushShape.Cube)
            {
                PaintFuncForCube(heightMapTerrain, false);
            }
            else if (brush == BrushShape.Sphere)
            {
                PaintFuncForSphere(heightMapTerrain, false);
            }
            actionRecorder.AddDragActionBefore(EffectHeightMap, EffectControlMap1, EffectControlMap2, EffectTextureId);

            if (brush == BrushShape.Cube)
            {
                PaintFuncForCube(heightMapTerrain, true);
            }
            else if (brush == BrushShape.Sphere)
            {
                PaintFuncForSphere(heightMapTerrain, true);
            }
            actionRecorder.AddDragActionAfter(EffectHeightMap, EffectControlMap1, EffectControlMap2, EffectTextureId);
        }

        /// <summary>
        /// 绘制笔刷涉及到的顶点的贴图数据
        /// </summary>
        /// <param name="textureId">要涂刷的贴图序号</param>
        /// <param name="strong">要涂刷的贴图强度</param>
        private void RePaintControlData(HeightMapTerrain heightMapTerrain, int textureId, float strong, List<Vector3> lstHeightMap)
        {
            // Writes one control value per captured cell; cells repeated in the list are simply
            // written again.
            for (int i = 0; i < lstHeightMap.Count; i++)
            {
                Vector3 pos = lstHeightMap[i];
                heightMapTerrain.SetControlValue((int)pos.x, (int)pos.z, textureId, strong);
            }
        }

        /// <summary>
        /// 第一帧不处理，只记录作用范围
        /// </summary>
        public void PaintFuncForCube(HeightMapTerrain heightMapTerrain, bool isChange)
        {
            Vector3i centerHeightValue = new Vector3i();
            centerHeightValue.x = (int)(position.x * 0.5f);
            centerHeightValue.y = (int)(position.y * 0.5f);
            centerHeightValue.z = (int)(position.z * 0.5f);

            int radius = (int)(Mathf.CeilToInt(size.x));            // 外接正方体半径

            Vector3i effectedMinPos = Vector3i.zero;

            List<Vector3> allHeightMap = new List<Vector3>();
            List<Color> allControl1 = new List<Color>();
            List<Color> allControl2 = new List<Color>();

            List<int> lstTempId = new List<int>();

            heightMapTerrain.GetControlMapForCube(centerHeightValue, radius, ref allHeightMap, ref effectedMinPos, ref allControl1, ref allControl2, ref lstTempId);
            m_effectHeightMap = allHeightMap;
            m_effectControlMap1 = allControl1;
            m_effectControlMap2 = allControl2;
            m_effectTextureId = lstTempId;

            if (!isChange)
            {
                return;
            }
            float nMaxStrong = heightMapTerrain.GetBlendUpperLimit();
            // Uses m_effectHeightMap, which the capture just above set to the same list as
            // allHeightMap.
            RePaintControlData(heightMapTerrain, m_nTextureIndex, nMaxStrong, m_effectHeightMap);

            // 处理flag，一定要生效
            heightMapTerrain.ProcessImmediately(true);

            // 更新缓存数据
            heightMapTerrain.GetControlMapForCube(centerHeightValue, radius, ref allHeightMap, ref effectedMinPos, ref allControl1, ref allControl2, ref lstTempId);
            m_effectHeightMap = allHeightMap;
            m_effectControlMap1 = allControl1;
            m_effectControlMap2 = allControl2;
            m_effectTextureId = lstTempId;
        }

        /// <summary>
        /// 第一帧不处理，只记录作用范围
        /// </summary>
        public void PaintFuncForSphere(HeightMapTerrain heightMapTerrain, bool isChange)
        {
            Vector3i centerHeightValue = new Vector3i();
            centerHeightValue.x = (int)(position.x * 0.5f);
            centerHeightValue.y = (int)(position.y * 0.5f);
            centerHeightValue.z = (int)(position.z * 0.5f);

            int radius = (int)(Mathf.CeilToInt(size.x));            // 外接正方体半径

            Vector3i effectedMinPos = Vector3i.zero;

            List<Vector3> allHeightMap = new List<Vector3>();
            List<Color> allControl1 = new List<Color>();
            List<Color> allControl2 = new List<Color>();

            List<int> lstTempId = new List<int>();

            heightMapTerrain.GetControlMapForSphere(centerHeightValue, radius, ref allHeightMap, ref effectedMinPos, ref allControl1, ref allControl2, ref lstTempId);

            m_effectHeightMap = allHeightMap;
            m_effectControlMap1 = allControl1;
            m_effectControlMap2 = allControl2;
            m_effectTextureId = lstTempId;

            if (!isChange)
            {
                return;
            }

            // Full strength over the whole captured circle; the edge is not softened.
            float nMaxStrong = heightMapTerrain.GetBlendUpperLimit();
            RePaintControlData(heightMapTerrain, m_nTextureIndex, nMaxStrong, m_effectHeightMap);

            // 处理flag，一定要生效
            heightMapTerrain.ProcessImmediately(true);

            // 更新缓存数据
            heightMapTerrain.GetControlMapForSphere(centerHeightValue, radius, ref allHeightMap, ref effectedMinPos, ref allControl1, ref allControl2, ref lstTempId);

            m_effectHeightMap = allHeightMap;
            m_effectControlMap1 = allControl1;
            m_effectControlMap2 = allControl2;
            m_effectTextureId = lstTempId;
        }

        #endregion
    }
}
