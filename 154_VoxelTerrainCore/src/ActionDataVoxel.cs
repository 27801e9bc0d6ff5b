/*
 * Applies one recorded terrain edit to a voxel terrain. Do casts the map to VoxelTerrain and picks
 * a routine by the action type: dig, build, paint, flatten, surface, erosion, press, pull, or
 * decoration placement. Most sculpting routines run twice over the brush volume. The first run
 * only fills dictChunkBlockCache with the chunks it touches. The second, which sits between the
 * recorder's before and after calls that receive that chunk list, changes isovalues, materials and
 * blend factors. Afterwards the voxel map is rebuilt and the cache is cleared so the next edit
 * starts empty; depending on the type, decorations, roads and the ConnectedArea block list are
 * then refreshed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using VoxelTerrainCore.Script.Road;

namespace VoxelTerrainCore
{
    /// <summary>
    /// store data for edit
    /// </summary>
    public class ActionDataVoxel : ActionDataBase
    {
        /// <summary>
        /// Builds a new list from the cache keys on every read. The list handed to the recorder is
        /// therefore a separate copy that the later dictChunkBlockCache.Clear() does not empty.
        /// Each chunk appears at most once because dictionary keys are unique.
        /// </summary>
        internal List<Vector3i> AffectedChunkPosSet
        {
            get => new List<Vector3i>(dictChunkBlockCache.Keys);
        }

        /// <summary>
        /// Maps a chunk position to the block positions visited in it. Entries are appended without
        /// deduplication, so a second pass that calls AddAffectedChunk again repeats them. The
        /// cube, flatten, surface and erosion routines store local block positions. The sphere dig
        /// and press collect passes store world block positions, which their apply passes turn into
        /// local ones with BlockPosToLocalBlockPos; any change to what is stored must keep that
        /// pairing.
        /// </summary>
        internal Dictionary<Vector3i, List<Vector3i>> dictChunkBlockCache = new Dictionary<Vector3i, List<Vector3i>>();

        /// <summary>
        /// Plain brush edit; every argument goes to the base constructor unchanged.
        /// </summary>
        public ActionDataVoxel(IActionRecorder actionRecorder, Vector3i position, Vector3 size, int nTextureIndex, ActionDataType type,
            BrushShape brush) :
          base(actionRecorder, position, size, nTextureIndex, type, brush)
        {

        }

        /// <summary>
        /// Overload that also forwards isovalueToAdd, the amount used by the additive dig/build
        /// branches, flatten, surface edges, erosion and the press blend steps.
        /// </summary>
        public ActionDataVoxel(IActionRecorder actionRecorder, Vector3i position, Vector3 size, int nTextureIndex, ActionDataType type,
            BrushShape brush, float isovalueToAdd) :
          base(actionRecorder, position, size, nTextureIndex, type, brush, isovalueToAdd)
        {

        }

        /// <summary>
        /// Overload for placing decorations from explicit place infos inside a bound, identified by
        /// a template guid.
        /// </summary>
        public ActionDataVoxel(IActionRecorder actionRecorder, DecorationPlaceInfo[] placeInfos, int nTextureIndex, ActionDataType type,
    BrushShape brush, Bounds bound, string templateGuid) :
          base(actionRecorder, placeInfos, nTextureIndex, type, brush, bound, templateGuid)
        {

        }

        /// <summary>
        /// Overload for random decoration placement around a brush position within a bound.
        /// </summary>
        public ActionDataVoxel(IActionRecorder actionRecorder, Vector3i position, Vector3 size, int nTextureIndex, ActionDataType type,
            BrushShape brush, RandomDecorationPlaceInfo rPlaceInfo, Bounds bound) :
          base(actionRecorder, position, size, nTextureIndex, type, brush, rPlaceInfo, bound)
        {

        }

        #region public functions
        /// <summary>
        /// Dispatches on type. For most sculpting types ConnectedArea's block list is replaced with
        /// GetEffectBlock(). That list is computed from position, size, brush and hit normal rather
        /// than from the cache, so it is still valid after the routines have cleared the cache.
        /// </summary>
        public override void Do(TerrainMap terrainMap)
        {
            // The cast runs for every type, including the decoration ones; a map that is not a
            // VoxelTerrain throws InvalidCastException before any case runs.
            VoxelTerrain voxelTerrain = (VoxelTerrain)terrainMap;
            switch (this.type)
            {
                // Dig and Build share DoDigBuild and differ only in the dig flag. Paint passes
                // affectIsovalue=false, so only material and blend factor change and ConnectedArea
                // is not updated.
                case ActionDataType.Dig:
                    DoDigBuild(voxelTerrain, true,true);
                    ConnectedArea._Instance._currentBlocks = GetEffectBlock();
                    RoadManager.GetInstance().UpdateRoad();
                    break;
                case ActionDataType.Build:
                    DoDigBuild(voxelTerrain, false,true);
                    RoadManager.GetInstance().UpdateRoad();
                    ConnectedArea._Instance._currentBlocks = GetEffectBlock();
                    break;
                case ActionDataType.Paint:
                    DoDigBuild(voxelTerrain, false,false);
                    RoadManager.GetInstance().UpdateRoad();
                    break;
                case ActionDataType.Horizontal:
                    DoFlattenBuild(terrainMap);
                    RoadManager.GetInstance().UpdateRoad();
                    ConnectedArea._Instance._currentBlocks = GetEffectBlock();
                    break;
                case ActionDataType.Surface:
                    DoSurfaceBuild(voxelTerrain);
                    RoadManager.GetInstance().UpdateRoad();
                    ConnectedArea._Instance._currentBlocks = GetEffectBlock();
                    break;
                // Decorate and Clear only touch decorations; no voxel data, recorder calls, roads
                // or ConnectedArea are involved here.
                case ActionDataType.Decorate:
                    PlaceDecorates(terrainMap);
                    break;
                case ActionDataType.Clear:
                    ClearDecorates(terrainMap);
                    break;
                // Erosion always uses the sphere routine, whatever the brush shape, and does not
                // update roads.
                case ActionDataType.Erosion:
                    DoErosionBuild(voxelTerrain);
                    ConnectedArea._Instance._currentBlocks = GetEffectBlock();
                    break;
                // The two combined types handle decorations first and then paint through
                // DoDigBuild with affectIsovalue=false. Neither updates roads or ConnectedArea.
                case ActionDataType.PaintAndDecorate:
                    PlaceRandomDecorates(terrainMap);
                    DoDigBuild(voxelTerrain, false,false);
                    break;
                case ActionDataType.PaintAndClearDecorate:
                    ClearRandomDecorations(terrainMap);
                    DoDigBuild(voxelTerrain, false,false);
                    break;
                // Press passes dig=true and Pull passes dig=false into the same routine. The third
                // argument is true for both, so their isovalue branch always runs.
                case ActionDataType.Press:
                    DoPressOrPullBuild(voxelTerrain, true,true);
                    ConnectedArea._Instance._currentBlocks = GetEffectBlock();
                    RoadManager.GetInstance().UpdateRoad();
                    break;
                case ActionDataType.Pull:
                    DoPressOrPullBuild(voxelTerrain, false,true);
                    ConnectedArea._Instance._currentBlocks = GetEffectBlock();
                    RoadManager.GetInstance().UpdateRoad();
                    break;
                // The remaining types have no case body here and leave the terrain unchanged.
                case ActionDataType.Flatten:
                    break;
                case ActionDataType.Slope:
                    break;
                case ActionDataType.DirLight:
                    break;
                case ActionDataType.PointLight:
                    break;
                case ActionDataType.SpotLight:
                    break;
                case ActionDataType.Roughen:
                    break;
                case ActionDataType.AreaWater:
                    break;
            }
        }

        #region DigBuild
        /// <summary>
        /// Runs the chosen brush twice. The first pass only fills dictChunkBlockCache, so the
        /// recorder receives the chunk list before any block changes. The second pass edits blocks
        /// and is followed by the after call with the same list. A brush other than Cube or Sphere
        /// matches neither branch, so the recorder gets two empty lists and nothing is edited.
        /// </summary>
        private void DoDigBuild(VoxelTerrain voxelTerrain, bool dig, bool affectIsovalue)
        {
            //collect the affected chunks, the drag is not use
            if(this.brush == BrushShape.Cube)
            {
                DigBuilFuncForCube(voxelTerrain, dig, affectIsovalue, true);
            }
            else if(this.brush == BrushShape.Sphere)
            {
                DigBuilFuncForSphere(voxelTerrain, dig, affectIsovalue, true);
            }
            actionRecorder.AddDragActionBefore(AffectedChunkPosSet);

            //handle the blocks to update data
            if (this.brush == BrushShape.Cube)
            {
                DigBuilFuncForCube(voxelTerrain, dig, affectIsovalue, false);
            }
            else if (this.brush == BrushShape.Sphere)
            {
                DigBuilFuncForSphere(voxelTerrain, dig, affectIsovalue, false);
            }

            actionRecorder.AddDragActionAfter(AffectedChunkPosSet);
            // The first argument is true only when this action's type is Paint.
            voxelTerrain.UpdateVoxelMap((this.type == ActionDataType.Paint), false);

            // Clearing is required. The sphere apply pass iterates whatever the cache holds, so
            // leftovers from this edit would be replayed on the next one.
            dictChunkBlockCache.Clear();
            // Decorations are processed only after the map has been rebuilt with the new values.
            dealEffctDecoration(voxelTerrain);
        }

        /// <summary>
        /// Walks an axis-aligned cube of side 2*nRange+1 blocks centred on position and adds every
        /// in-map block to the cache in both passes. Mathf.RoundToInt rounds halves to even. With
        /// BlockSize 1, a size.x of 5 gives 2.5, so nRange 2 and a 5-block side; a size.x of 3
        /// gives 1.5, which also rounds to 2.
        /// </summary>
        private void DigBuilFuncForCube(VoxelTerrain voxelTerrain, bool dig, bool affectIsovalue, bool onlyGetAffectedChunk)
        {
            Vector3i start = Vector3i.zero;
            Vector3i end = Vector3i.zero;
            int nRange = Mathf.RoundToInt((this.size.x / 2.0f) / VoxelMap.BlockSize);
            start = this.position - new Vector3i(nRange, nRange, nRange);
            end = this.position + new Vector3i(nRange, nRange, nRange);

            Vector3i worldMin = new Vector3i(0, 0, 0);
            Vector3i worldMax = new Vector3i(0, 0, 0);
            voxelTerrain.GetTerrainExtension(ref worldMin, ref worldMax);
            // x is outermost, z next and y innermost, each counting down. Within a column a block
            // is therefore handled before the one beneath it, and the penetration check below
            // reads that lower block before this pass has changed it.
            for (int x = end.x; x >= start.x; x--)
            {
                for (int z = end.z; z >= start.z; z--)
                {
                    for (int y = end.y; y >= start.y; y--)
                    {
                        Vector3i pos = new Vector3i(x, y, z);
                        //world blockPos to chunkPos
                        Vector3i chunkPos = VoxelMap.BlockPosToChunkPos(pos);
                        //local chunk block pos
                        Vector3i localBlockPos = VoxelMap.BlockPosToLocalBlockPos(pos);
                        // Blocks whose chunk lies outside the terrain's chunk x/z range, or whose
                        // block y lies outside worldMin.y..worldMax.y, are skipped before they are
                        // cached. x and z are tested per chunk, y per block.
                        if (CheckMapSizeLimit(voxelTerrain, chunkPos, y, worldMin, worldMax))
                        {
                            continue;
                        }
                        // Caching happens in both passes and before the lock test, so a locked
                        // block still marks its chunk as affected and the recorder covers it.
                        AddAffectedChunk(chunkPos, localBlockPos);

                        if (!onlyGetAffectedChunk)
                        {
                            // Any lock bounds that contains the block excludes it from editing.
                            // The list is fetched again for every block, and the loop checks all
                            // bounds even after a match.
                            List<Bounds> lockBoundsList = AreaLockBoundsData.GetInatance.GetLockAreaBounds();
                            bool bContaint = false;
                            for (int i = 0; i < lockBoundsList.Count; i++)
                            {
                                if (IsInBounds(pos, lockBoundsList[i]))
                                {
                                    bContaint = true;
                                }
                            }
                            if (bContaint) continue;

                            int nTexture = this.m_nTextureIndex;
                            // With IsHoldTextrue set, the block keeps the texture already stored
                            // at its position instead of the brush texture.
                            if (TerrainMgr.Instance.IsHoldTextrue)
                            {
                                nTexture = voxelTerrain.GetTexIdex(chunkPos, localBlockPos);
                            }

                            // Isovalues change only strictly inside the x and z range; the outer
                            // ring of columns keeps its value. Example: with start.x 8 and end.x
                            // 12, only x 9 to 11 are edited, and the same applies to z.
                            if (affectIsovalue && x > start.x && x < end.x && z > start.z && z < end.z)
                            {
                                bool bTop = (y == end.y);
                                // Non-additive mode overwrites the value with 1 for dig or -1 for
                                // build. At the terrain's minimum x or z, or in the cube's top
                                // layer (y == end.y), the value is clamped to at least 0. Build
                                // therefore writes 0 there instead of -1, while dig still writes
                                // 1.
                                if (!this.addIso)
                                {
                                    float v = dig ? 1 : -1;
                                    if (x == worldMin.x || z == worldMin.z || bTop)
                                    {
                                        v = Mathf.Max(0.0f, v);
                                    }
                                    //similer to building kind of
                                    voxelTerrain.SetBlockIsoValue(chunkPos, localBlockPos, v, nTexture);
                                }
                                else
                                {
                                    // With DigBrushNoPenetra on, a dig at or below the brush
                                    // centre (levelBetween >= 0) skips any block whose neighbour
                                    // one below has an isovalue of 0 or more. Blocks above the
                                    // centre are never skipped by this test.
                                    if (BrushData.Instance.DigBrushNoPenetra)
                                    {
                                        int levelBetween = this.position.y - pos.y;
                                        if (dig && levelBetween >= 0)
                                        {
                                            Vector3i downPos = new Vector3i(pos.x, pos.y - 1, pos.z);
                                            Vector3i downChunkPos = VoxelMap.BlockPosToChunkPos(downPos);
                                            Vector3i downLocalBlockPos = VoxelMap.BlockPosToLocalBlockPos(downPos);

                                            if (voxelTerrain.GetBlockIsoValue(downChunkPos, downLocalBlockPos) >= 0)
                                            {
                                                continue;
                                            }
                                        }
                                    }

                                    //liner to dig
                                    if (x == worldMin.x || z == worldMin.z)
                                    {
                                        float nNewIsovalue = Mathf.Max(0.0f, voxelTerrain.GetBlockIsoValue(chunkPos, localBlockPos) + (dig ? isovalueToAdd : -isovalueToAdd));
                                        voxelTerrain.SetBlockIsoValue(chunkPos, localBlockPos, nNewIsovalue, nTexture);
                                    }
                                    else
                                    {
                                        voxelTerrain.AddBlockIsoValue(chunkPos, localBlockPos, (dig ? isovalueToAdd : -isovalueToAdd), nTexture);
                                    }
                                }
                            }
                            // Paint is not limited to the interior ring. Every covered, unlocked
                            // block gets the texture set.
                            if (!affectIsovalue)
                            {

                                Vector3 mindis = pos - this.position;
                                mindis.x = Mathf.Abs(mindis.x);
                                mindis.y = Mathf.Abs(mindis.y);
                                mindis.z = Mathf.Abs(mindis.z);
                                float xStrength = (size.x - mindis.x) / size.x;
                                float yStrength = (size.y - mindis.y) / size.y;
                                float zStrength = (size.z - mindis.z) / size.z;

                                float nStrength = Mathf.Max(xStrength, Mathf.Max(yStrength, zStrength));
                                voxelTerrain.SetBlockMaterialMat(chunkPos, localBlockPos, nTexture,  true);

                                // The blend factor added is a fixed 0.5 for every block, whatever
                                // its distance from the centre.
                                voxelTerrain.AddBlockBlendFactor(chunkPos, localBlockPos, nTexture, 0.5f);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sphere version of the dig/build/paint brush. It uses the same two-pass scheme as the
        /// cube, but the collect and apply halves do different work.
        /// </summary>
        private void DigBuilFuncForSphere(VoxelTerrain voxelTerrain, bool dig, bool affectIsovalue, bool onlyGetAffectedChunk)
        {
            int nRange = Mathf.RoundToInt((this.size.x / 2.0f) / VoxelMap.BlockSize);
            nRange = Mathf.FloorToInt(nRange);
            int nRangeSq = nRange * nRange;

            Vector3i worldMin = new Vector3i(0, 0, 0);
            Vector3i worldMax = new Vector3i(0, 0, 0);

            voxelTerrain.GetTerrainExtension(ref worldMin, ref worldMax);
            // The collect pass scans the bounding cube and keeps blocks with a squared distance of
            // at most nRange*nRange (9 for nRange 3). Out-of-map and locked blocks are dropped
            // before caching, so the apply pass, which edits only cached blocks, never touches
            // them.
            if (onlyGetAffectedChunk)
            {

                Vector3i start = Vector3i.zero;
                Vector3i end = Vector3i.zero;
                start = this.position - nRange * Vector3i.one;
                end = this.position + nRange * Vector3i.one;

                for (int x = end.x; x >= start.x; x--)
                {
                    for (int y = end.y; y >= start.y; y--)
                    {
                        for (int z = end.z; z >= start.z; z--)
                        {
                            Vector3i selPos = new Vector3i(x, y, z);
                            if (this.position.DistanceSquared(selPos) <= nRangeSq)
                            {
                                Vector3i chunkPos = VoxelMap.BlockPosToChunkPos(selPos);
                                if (CheckMapSizeLimit(voxelTerrain, chunkPos, y, worldMin, worldMax))
                                {
                                    continue;
                                }
                                List<Bounds> lockBoundsList = AreaLockBoundsData.GetInatance.GetLockAreaBounds();
                                bool bContaint = false;
                                for (int i = 0; i < lockBoundsList.Count; i++)
                                {
                                    if (IsInBounds(selPos, lockBoundsList[i]))
                                    {
                                        bContaint = true;
                                    }
                                }
                                if (bContaint) continue;
                                // World block positions are cached here, unlike the cube routine;
                                // the apply pass relies on that when it converts them to local
                                // positions.
                                AddAffectedChunk(chunkPos, selPos);
                            }
                        }
                    }
                }
            }
            else
            {
                // The apply pass returns at once if the collect pass found no block, or if it did
                // not run first on this instance.
                if (this.dictChunkBlockCache.Count == 0)
                    return;
                //add cache to find outer block we can dig
                Vector3i chunkPos = Vector3i.zero;
                Vector3i localBlockPos = Vector3i.zero;

                int nTexture = this.m_nTextureIndex;
                // Iterates per chunk group. Penetration checks may therefore read a lower block
                // that another group has already edited, since dictionary order is not a top-down
                // order.
                foreach (var group in this.dictChunkBlockCache)
                {
                    foreach (var pos in group.Value)
                    {
                        chunkPos = group.Key;
                        localBlockPos = VoxelMap.BlockPosToLocalBlockPos(pos);
                        float distance = this.position.Distance(pos);

                        // The texture variable is shared across iterations. With IsHoldTextrue
                        // each block reads its own stored texture; otherwise it stays the brush
                        // texture.
                        if (TerrainMgr.Instance.IsHoldTextrue)
                        {
                            nTexture = voxelTerrain.GetTexIdex(group.Key, localBlockPos);
                        }

                        if (affectIsovalue)
                        {
                            // Non-additive overwrite as in the cube routine (1 for dig, -1 for
                            // build), clamped to at least 0 at the minimum x or z edge. This
                            // routine has no top-layer clamp.
                            if (!this.addIso)
                            {
                                //similer to building kind of
                                float v = dig ? 1 : -1;
                                if (pos.x == worldMin.x || pos.z == worldMin.z)
                                {
                                    v = Mathf.Max(0.0f, v);
                                }
                                voxelTerrain.SetBlockIsoValue(chunkPos, localBlockPos, v, nTexture);
                            }
                            else
                            {
                                // The additive delta tapers linearly from full strength at the
                                // centre to zero at distance nRange. Example: isovalueToAdd 0.4,
                                // nRange 4 and distance 1 give 0.4 * 0.75 = 0.3 for dig, or -0.3
                                // for build.
                                float isoValue = dig ? isovalueToAdd : -isovalueToAdd;
                                isoValue *= 1.0f - (distance / nRange);

                                // Same optional penetration guard as the cube routine: digging at
                                // or below the centre skips a block whose lower neighbour is
                                // already at 0 or more.
                                if (BrushData.Instance.DigBrushNoPenetra)
                                {
                                    int levelBetween = this.position.y - pos.y;
                                    if (dig && levelBetween >= 0)
                                    {
                                        Vector3i downPos = new Vector3i(pos.x, pos.y - 1, pos.z);
                                        Vector3i downChunkPos = VoxelMap.BlockPosToChunkPos(downPos);
                                        Vector3i downLocalBlockPos = VoxelMap.BlockPosToLocalBlockPos(downPos);

                                        if (voxelTerrain.GetBlockIsoValue(downChunkPos, downLocalBlockPos) >= 0)
                                        {
                                            continue;
                                        }
                                    }
                                }

                                //liner to dig
                                if (pos.x == worldMin.x || pos.z == worldMin.z)
                                {
                                    float nNewIsovalue = Mathf.Max(0.0f, voxelTerrain.GetBlockIsoValue(chunkPos, localBlockPos) + isoValue);
                                    voxelTerrain.SetBlockIsoValue(chunkPos, localBlockPos, nNewIsovalue, nTexture);
                                }
                                else
                                {
                                    voxelTerrain.AddBlockIsoValue(chunkPos, localBlockPos, isoValue, nTexture);
                                }
                            }
                        }
                        // Sphere paint tapers the blend too, as (1 - distance/nRange) * 0.5: 0.5
                        // at the centre and 0.25 at half the radius.
                        if (!affectIsovalue)
                        {
                            voxelTerrain.SetBlockMaterialMat(chunkPos, localBlockPos, nTexture, true);
                            voxelTerrain.AddBlockBlendFactor(chunkPos, localBlockPos, nTexture, (1.0f - (distance / nRange)) * 0.5f);
                        }
                    }
                }
            }
        }
        #endregion


        #region FlattenBuild

        /// <summary>
        /// Same collect, record, apply, rebuild, clear and decoration sequence as DoDigBuild, for
        /// the Horizontal type. Unlike DoDigBuild, both brush shapes go through one method.
        /// </summary>
        private void DoFlattenBuild(TerrainMap terrainMap)
        {
            VoxelTerrain voxelTerrain = (VoxelTerrain)terrainMap;
            FlattenBuild(voxelTerrain, true);
            actionRecorder.AddDragActionBefore(AffectedChunkPosSet);
            FlattenBuild(voxelTerrain, false);
            actionRecorder.AddDragActionAfter(AffectedChunkPosSet);
            voxelTerrain.UpdateVoxelMap(false, false);

            dictChunkBlockCache.Clear();
            dealEffctDecoration(terrainMap);
        }

        /// <summary>
        /// Pushes each covered block by isovalueToAdd: positive above a target height, negative at
        /// or below it. The cube box comes from GetEffectRange, whose Horizontal case is used
        /// because only Horizontal reaches this method. The sphere box is ±nRange with a distance
        /// filter.
        /// </summary>
        private void FlattenBuild(VoxelTerrain voxelTerrain, bool onlyGetAffectedChunk)
        {
            Vector3i start = Vector3i.zero;
            Vector3i end = Vector3i.zero;
            int nRange = Mathf.RoundToInt((this.size.x / 2.0f) / VoxelMap.BlockSize);
            int nRangeSq = nRange * nRange;
            if (this.brush == BrushShape.Cube)
            {
                this.GetEffectRange(out start, out end);
            }
            else if (BrushShape.Sphere == this.brush)
            {
                start = this.position - nRange * Vector3i.one;
                end = this.position + nRange * Vector3i.one;
            }

            Vector3i worldMin = new Vector3i(0, 0, 0);
            Vector3i worldMax = new Vector3i(0, 0, 0);
            voxelTerrain.GetTerrainExtension(ref worldMin, ref worldMax);

            // Target height is the block containing the first raycast hit, raised by 2 *
            // (int)m_brushHeight blocks. The cast truncates, so an m_brushHeight of 1.7 counts as
            // 1. Example: hit block y 10 with m_brushHeight 1.7 gives firstpos.y 12.
            Vector3i firstpos = VoxelMap.WorldPosToBlockPosFloor(m_firstRaycastHit.point) + Vector3i.up * 2 * (int)m_brushHeight;
            for (int x = start.x; x <= end.x; x++)
            {
                for (int y = start.y; y <= end.y; y++)
                {
                    for (int z = start.z; z <= end.z; z++)
                    {
                        Vector3i pos = new Vector3i(x, y, z);
                        // Sphere brushes drop corners of the box beyond nRange; cube brushes keep
                        // the whole box.
                        if (this.brush == BrushShape.Sphere &&
                            this.position.DistanceSquared(pos) > nRangeSq)
                        {
                            continue;
                        }
                        Vector3i chunkPos = VoxelMap.BlockPosToChunkPos(pos);
                        //local chunk block pos
                        Vector3i localBlockPos = VoxelMap.BlockPosToLocalBlockPos(pos);
                        if (CheckMapSizeLimit(voxelTerrain, chunkPos, y, worldMin, worldMax))
                        {
                            continue;
                        }
                        // As in the cube dig, caching comes before the lock test and happens in
                        // both passes.
                        AddAffectedChunk(chunkPos, localBlockPos);
                        if (!onlyGetAffectedChunk)
                        {
                            List<Bounds> lockBoundsList = AreaLockBoundsData.GetInatance.GetLockAreaBounds();
                            bool bContaint = false;
                            for (int i = 0; i < lockBoundsList.Count; i++)
                            {
                                if (IsInBounds(pos, lockBoundsList[i]))
                                {
                                    bContaint = true;
                                }
                            }
                            if (bContaint) continue;
                            // Only the strict interior of the x and z range is edited; the outer
                            // ring is cached for recording but left unchanged.
                            if (x > start.x && x < end.x && z > start.z && z < end.z)
                            {
                                float distance = this.position.Distance(pos);
                                // The sign is chosen by height. Example with firstpos.y 12: y 13
                                // gets +isovalueToAdd, while y 12 and below get -isovalueToAdd.
                                float nNewIsovalue = (pos.y > firstpos.y) ? isovalueToAdd : -isovalueToAdd;
                                // Sphere brushes taper the step with distance. Example: nRange 4
                                // and distance 2 halve it.
                                if (BrushShape.Sphere == this.brush)
                                {
                                    nNewIsovalue *= 1 - distance / nRange;
                                }

                                // At the minimum x or z edge the block is set to isovalueToAdd
                                // itself, with no sign choice or taper. Elsewhere both remaining
                                // branches add the already signed value.
                                if (x == worldMin.x || z == worldMin.z)
                                {
                                    voxelTerrain.SetBlockIsoValue(chunkPos, localBlockPos, isovalueToAdd, this.m_nTextureIndex);
                                }
                                else if (pos.y > firstpos.y)
                                {
                                    voxelTerrain.AddBlockIsoValue(chunkPos, localBlockPos, nNewIsovalue, this.m_nTextureIndex);
                                }
                                else if (pos.y <= firstpos.y)
                                {
                                    voxelTerrain.AddBlockIsoValue(chunkPos, localBlockPos, nNewIsovalue, this.m_nTextureIndex);
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region SurfaceBuild

        /// <summary>
        /// Same two-pass sequence as DoDigBuild for the Surface type, with its own cube and sphere
        /// routines. Other brush shapes edit nothing.
        /// </summary>
        private void DoSurfaceBuild(VoxelTerrain voxelTerrain)
        {
            if (this.brush == BrushShape.Cube)
            {
                SurfaceBuildForCube(voxelTerrain, true);
            }
            else if (this.brush == BrushShape.Sphere)
            {
                SurfaceBuildForSpere(voxelTerrain, true);
            }

            actionRecorder.AddDragActionBefore(AffectedChunkPosSet);
            if (this.brush == BrushShape.Cube)
            {
                SurfaceBuildForCube(voxelTerrain, false);
            }
            else if (this.brush == BrushShape.Sphere)
            {
                SurfaceBuildForSpere(voxelTerrain, false);
            }

            actionRecorder.AddDragActionAfter(AffectedChunkPosSet);
            voxelTerrain.UpdateVoxelMap(false, false);
            dictChunkBlockCache.Clear();
            dealEffctDecoration(voxelTerrain);
        }

        /// <summary>
        /// nHitTestDist is isovalueToAdd divided by the frame time, e.g. 0.05 / 0.02 = 2.5.
        /// Time.deltaTime stays the same within one frame, so both passes of one call build the
        /// same block list.
        /// </summary>
        private void SurfaceBuildForCube(VoxelTerrain voxelTerrain, bool onlyGetAffectedChunk)
        {
            float nHitTestDist = this.isovalueToAdd / Time.deltaTime;
            Vector3i worldMin = Vector3i.zero;
            Vector3i worldMax = Vector3i.zero;
            voxelTerrain.GetTerrainExtension(ref worldMin, ref worldMax);
            List<Vector3i> posList = new List<Vector3i>();
            // When position is exactly the block of the first hit, the box is taken from
            // GetEffectBlockForSurface, which extends upward from position. Otherwise
            // GetEffectBlock's Surface case is used, which spans sizey both below and above.
            if(this.position == VoxelMap.WorldPosToBlockPosFloor(m_firstRaycastHit.point))
            {
                posList = GetEffectBlockForSurface(nHitTestDist);
            }
            else
            {
                posList = GetEffectBlock(nHitTestDist);
            }
            foreach (var pos in posList)
            {
                Vector3i chunkPos = VoxelMap.BlockPosToChunkPos(pos);
                //local chunk block pos
                Vector3i localBlockPos = VoxelMap.BlockPosToLocalBlockPos(pos);
                // Here the map-limit test comes before caching, so out-of-map blocks are neither
                // cached nor edited.
                if (CheckMapSizeLimit(voxelTerrain, chunkPos, pos.y, worldMin, worldMax))
                {
                    continue;
                }
                AddAffectedChunk(chunkPos, localBlockPos);
                if (!onlyGetAffectedChunk)
                {
                    List<Bounds> lockBoundsList = AreaLockBoundsData.GetInatance.GetLockAreaBounds();
                    bool bContaint = false;
                    for (int i = 0; i < lockBoundsList.Count; i++)
                    {
                        if (IsInBounds(pos, lockBoundsList[i]))
                        {
                            bContaint = true;
                        }
                    }
                    if (bContaint) continue;

                    // At the minimum x or z edge the block is set to isovalueToAdd without any
                    // distance test.
                    if (pos.x == worldMin.x || pos.z == worldMin.z)
                    {
                        voxelTerrain.SetBlockIsoValue(chunkPos, localBlockPos, isovalueToAdd, this.m_nTextureIndex);
                    }
                    else
                    {
                        float angle = Vector3.Angle(Vector3.up, this.m_firstRaycastHit.normal);

                        // The value from GetDistance falls into three bands: 0.25 or more writes
                        // 1, -0.25 or less writes -1, and values in between are divided by half a
                        // block. With BlockSize 0.5, a result of 0.1 becomes 0.4, and the ramp
                        // meets ±1 at the band limits. A result of exactly 0 matches no band and
                        // leaves the block unchanged.
                        float srDist = GetDistance(VoxelMap.BlockPosToWorldPos(pos), nHitTestDist);
                        if (srDist >= 0.25f)
                        {
                            voxelTerrain.SetBlockIsoValue(chunkPos, localBlockPos, 1, this.m_nTextureIndex);
                            continue;
                        }
                        if (srDist > -0.25f && srDist < 0.25f && srDist != 0)
                        {
                            float newIsoValue = srDist / (VoxelMap.BlockSize / 2);
                            voxelTerrain.SetBlockIsoValue(chunkPos, localBlockPos, newIsoValue, this.m_nTextureIndex);
                            continue;
                        }
                        if (srDist <= -0.25f)
                        {
                            voxelTerrain.SetBlockIsoValue(chunkPos, localBlockPos, -1, this.m_nTextureIndex);
                            continue;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sphere form of the surface brush. Its radius comes from GetRealRangeForSphere rather
        /// than from size alone, and blocks beyond that radius are skipped.
        /// </summary>
        private void SurfaceBuildForSpere(VoxelTerrain voxelTerrain, bool onlyGetAffectedChunk)
        {
            float nHitTestDist = this.isovalueToAdd / Time.deltaTime;
            Vector3i worldMin = new Vector3i(0, 0, 0);
            Vector3i worldMax = new Vector3i(0, 0, 0);
            voxelTerrain.GetTerrainExtension(ref worldMin, ref worldMax);

            Vector3i start = Vector3i.zero;
            Vector3i end = Vector3i.zero;
            int nRange = Mathf.RoundToInt((this.size.x / 2.0f) / VoxelMap.BlockSize);
            int nRealRange = GetRealRangeForSphere(nRange, nHitTestDist);
            int nRealRangeSq = nRealRange * nRealRange;
            start = this.position - nRealRange * Vector3i.one;
            end = this.position + nRealRange * Vector3i.one;
            for (int x = start.x; x <= end.x; x++)
            {
                for (int z = start.z; z <= end.z; z++)
                {
                    for (int y = start.y; y <= end.y; y++)
                    {
                        Vector3i pos = new Vector3i(x, y, z);
                        if(this.position.DistanceSquared(pos) > nRealRangeSq)
                        {
                            continue;
                        }
                        Vector3i chunkPos = VoxelMap.BlockPosToChunkPos(pos);
                        //local chunk block pos
                        Vector3i localBlockPos = VoxelMap.BlockPosToLocalBlockPos(pos);
                        if (CheckMapSizeLimit(voxelTerrain, chunkPos, y, worldMin, worldMax))
                        {
                            continue;
                        }
                        AddAffectedChunk(chunkPos, localBlockPos);
                        if (!onlyGetAffectedChunk)
                        {
                            List<Bounds> lockBoundsList = AreaLockBoundsData.GetInatance.GetLockAreaBounds();
                            bool bContaint = false;
                            for (int i = 0; i < lockBoundsList.Count; i++)
                            {
                                if (IsInBounds(pos, lockBoundsList[i]))
                                {
                                    bContaint = true;
                                }
                            }
                            if (bContaint) continue;

                            // As with flattening, only the strict x/z interior is edited. Boundary
                            // columns are cached but keep their values.
                            if (x > start.x && x < end.x && z > start.z && z < end.z)
                            {
                                if (x == worldMin.x || z == worldMin.z)
                                {
                                    voxelTerrain.SetBlockIsoValue(chunkPos, localBlockPos, isovalueToAdd, this.m_nTextureIndex);
                                }
                                else
                                {
                                    float angle = Vector3.Angle(Vector3.up, this.m_firstRaycastHit.normal);

                                    // Uses the same three-band mapping from the GetDistance result
                                    // to an isovalue as the cube routine.
                                    float srDist = GetDistance(VoxelMap.BlockPosToWorldPos(pos), nHitTestDist);
                                    if (srDist >= 0.25f)
                                    {
                                        voxelTerrain.SetBlockIsoValue(chunkPos, localBlockPos, 1, this.m_nTextureIndex);
                                        continue;
                                    }
                                    if (srDist > -0.25f && srDist < 0.25f && srDist != 0)
                                    {
                                        float newIsoValue =  srDist / (VoxelMap.BlockSize / 2);
                                        voxelTerrain.SetBlockIsoValue(chunkPos, localBlockPos, newIsoValue, this.m_nTextureIndex);
                                        continue;
                                    }
                                    if (srDist <= -0.25f)
                                    {
                                        voxelTerrain.SetBlockIsoValue(chunkPos, localBlockPos, -1, this.m_nTextureIndex);
                                        continue;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        #endregion

        #region Erosion

        /// <summary>
        /// Erosion always uses the sphere routine. The flag true means collect only; false means
        /// apply.
        /// </summary>
        private void DoErosionBuild(VoxelTerrain voxelTerrain)
        {
            DigEronsionForSphere(voxelTerrain, true);
            actionRecorder.AddDragActionBefore(AffectedChunkPosSet);
            DigEronsionForSphere(voxelTerrain, false);

            actionRecorder.AddDragActionAfter(AffectedChunkPosSet);
            voxelTerrain.UpdateVoxelMap(false, false);

            dictChunkBlockCache.Clear();
            dealEffctDecoration(voxelTerrain);
        }

        /// <summary>
        /// For each block in the sphere, casts a ray straight down onto the terrain or water layers
        /// and edits the block at the hit point instead of the sampled block. The red and green
        /// channels of texture, sampled at the block's horizontal place in the brush box, choose
        /// between lowering and raising. Both passes raycast, so their cached blocks match only if
        /// the colliders are the same between the two calls.
        /// </summary>
        private void DigEronsionForSphere(VoxelTerrain voxelTerrain, bool isCollectBlock)
        {
            int nRange = Mathf.RoundToInt((size.x / 2.0f) / VoxelMap.BlockSize);
            int nRangeSq = nRange * nRange;
            Vector3i start = position - nRange * Vector3i.one;
            Vector3i end = position + nRange * Vector3i.one;
            Vector3i newSize = new Vector3i(Mathf.Abs(end.x - start.x), Mathf.Abs(end.y - start.y), Mathf.Abs(end.z - start.z));

            Vector3i worldMin = new Vector3i(0, 0, 0);
            Vector3i worldMax = new Vector3i(0, 0, 0);
            voxelTerrain.GetTerrainExtension(ref worldMin, ref worldMax);
            List<Vector3i> dictTestPos = new List<Vector3i>();
            // The outer variable named z walks the x range and the inner one named x walks the z
            // range. pos is built as (z, y, x), so the first component is still the x coordinate.
            for (int z = start.x; z <= end.x; z++)
            {
                for (int y = start.y; y <= end.y; y++)
                {
                    for (int x = start.z; x <= end.z; x++)
                    {

                        Vector3i pos = new Vector3i(z, y, x);
                        // The lock test applies to the sampled sphere block before the ray is
                        // cast, not to the block found at the hit point.
                        List<Bounds> lockBoundsList = AreaLockBoundsData.GetInatance.GetLockAreaBounds();
                        bool bContaint = false;
                        for (int i = 0; i < lockBoundsList.Count; i++)
                        {
                            if (IsInBounds(pos, lockBoundsList[i]))
                            {
                                bContaint = true;
                            }
                        }
                        if (bContaint) continue;
                        if (this.position.DistanceSquared(pos) <= nRangeSq)
                        {
                            //block world pos
                            Vector3 worldTestPos = VoxelMap.BlockPosToWorldPos(pos);

                            Ray ray = new Ray(worldTestPos, Vector3.down);
                            RaycastHit hit;
                            // The ray length nRange / 2 is integer division. nRange 5 gives 2
                            // world units, and nRange 1 gives 0.
                            if (Physics.Raycast(ray.origin, ray.direction, out hit, nRange / 2, LayerManager.Instance.GetMask(TerrainLayer.VoxelTerrain_Map, TerrainLayer.VoxelTerrain_Water)))
                            {
                                //block World pos
                                pos = VoxelMap.WorldPosToBlockPosFloor(hit.point);
                                // A hit block already taken in this pass is moved up by one. Only
                                // one shift is tried, so later hits on the same block all land on
                                // the block above it.
                                if (dictTestPos.Contains(pos))
                                {
                                    pos = pos + Vector3i.up;
                                }
                                dictTestPos.Add(pos);
                                Vector3i chunkPos = VoxelMap.BlockPosToChunkPos(pos);
                                //local chunk block pos
                                Vector3i localBlockPos = VoxelMap.BlockPosToLocalBlockPos(pos);

                                float xRatio = 1 / VoxelMap.BlockSize / VoxelMap.ChunkSizeX;
                                float zRatio = 1 / VoxelMap.BlockSize / VoxelMap.ChunkSizeZ;

                                float distance = this.position.DistanceSquared(pos);
                                // The block is cached before the map-limit test, so the collect
                                // pass records chunks of out-of-map hits too. In the collect pass
                                // the iteration ends here without editing.
                                AddAffectedChunk(chunkPos, localBlockPos);
                                if (CheckMapSizeLimit(voxelTerrain, chunkPos, pos.y, worldMin, worldMax) || isCollectBlock)
                                {
                                    continue;
                                }

                                // The hit block's position across the brush box is normalised to
                                // 0..1 on x and z. Example: nRange 4 gives newSize.x 8, so a block
                                // 6 to the right of start.x maps to 0.75.
                                float xStrength = (float)(Mathf.Abs(pos.x - start.x)) / newSize.x;
                                float zStrength = (float)(Mathf.Abs(pos.z - start.z)) / newSize.z;

                                //texture must can read
                                int x2 = (int)Mathf.Round(texture.width * xStrength);
                                int y2 = (int)Mathf.Round(texture.height * zStrength);
                                Color c = texture.GetPixel(x2, y2);

                                // At the minimum x or z edge the hit block is set to isovalueToAdd
                                // regardless of the pixel.
                                if (pos.x == worldMin.x || pos.z == worldMin.z)
                                {
                                    voxelTerrain.SetBlockIsoValue(chunkPos, localBlockPos, isovalueToAdd, this.m_nTextureIndex);
                                }
                                else
                                {
                                    // A red value strictly between 0 and 1 subtracts isovalueToAdd
                                    // if the vertical gap to the centre is below r * size.x * 1.2,
                                    // e.g. under 2.4 for r 0.5 and size.x 4. When red is in that
                                    // range, the green test is never reached even if the gap is
                                    // too large.
                                    if (c.r > 0 && c.r < 1)
                                    {
                                        if (Mathf.Abs(this.position.y - pos.y) < c.r * this.size.x * 1.2f)
                                        {
                                            voxelTerrain.AddBlockIsoValue(chunkPos, localBlockPos, -isovalueToAdd, this.m_nTextureIndex);
                                        }
                                    }
                                    else if (c.g > 0 && c.g < 1 && Mathf.Abs(this.position.y - pos.y) < c.g * this.size.x * 1.2f)
                                    {
                                        voxelTerrain.AddBlockIsoValue(chunkPos, localBlockPos, isovalueToAdd, this.m_nTextureIndex);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        #endregion

        #region PressBuild

        /// <summary>
        /// Both brush shapes go through PressFuncForSphere, so a cube brush presses a spherical
        /// volume. Unlike the other sculpting routines, this one does not refresh decorations after
        /// the rebuild.
        /// </summary>
        private void DoPressOrPullBuild(VoxelTerrain voxelTerrain, bool dig, bool affectIsovalue)
        {
            if(BrushShape.Cube == this.brush)
            {
                PressFuncForSphere(voxelTerrain, dig, affectIsovalue, true);       
            }
            else if(this.brush== BrushShape.Sphere)
            {
                PressFuncForSphere(voxelTerrain, dig, affectIsovalue, true);
            }
            actionRecorder.AddDragActionBefore(AffectedChunkPosSet);
            if (BrushShape.Cube == this.brush)
            {
                PressFuncForSphere(voxelTerrain, dig, affectIsovalue, false);
            }
            else if (this.brush == BrushShape.Sphere)
            {
                PressFuncForSphere(voxelTerrain, dig, affectIsovalue, false);
            }
            actionRecorder.AddDragActionAfter(AffectedChunkPosSet);
            // For the Press and Pull calls made by Do, the first argument is false.
            voxelTerrain.UpdateVoxelMap((this.type == ActionDataType.Paint), false);

            dictChunkBlockCache.Clear();
        }

        /// <summary>
        /// Moves texture with the isovalue change. Press (dig true) takes the texture found above
        /// each block, and Pull takes the one found below. Pressing also copies that texture down
        /// into the block beneath when a block rises above zero. The collect half is identical to
        /// the sphere dig.
        /// </summary>
        private void PressFuncForSphere(VoxelTerrain voxelTerrain, bool dig, bool affectIsovalue, bool onlyGetAffectedChunk)
        {
            int nRange = Mathf.RoundToInt((this.size.x / 2.0f) / VoxelMap.BlockSize);
            nRange = Mathf.FloorToInt(nRange);
            int nRangeSq = nRange * nRange;

            Vector3i worldMin = new Vector3i(0, 0, 0);
            Vector3i worldMax = new Vector3i(0, 0, 0);

            voxelTerrain.GetTerrainExtension(ref worldMin, ref worldMax);
            if (onlyGetAffectedChunk)
            {

                Vector3i start = Vector3i.zero;
                Vector3i end = Vector3i.zero;
                start = this.position - nRange * Vector3i.one;
                end = this.position + nRange * Vector3i.one;

                for (int x = end.x; x >= start.x; x--)
                {
                    for (int y = end.y; y >= start.y; y--)
                    {
                        for (int z = end.z; z >= start.z; z--)
                        {
                            Vector3i selPos = new Vector3i(x, y, z);
                            if (this.position.DistanceSquared(selPos) <= nRangeSq)
                            {
                                Vector3i chunkPos = VoxelMap.BlockPosToChunkPos(selPos);
                                if (CheckMapSizeLimit(voxelTerrain, chunkPos, y, worldMin, worldMax))
                                {
                                    continue;
                                }
                                List<Bounds> lockBoundsList = AreaLockBoundsData.GetInatance.GetLockAreaBounds();
                                bool bContaint = false;
                                for (int i = 0; i < lockBoundsList.Count; i++)
                                {
                                    if (IsInBounds(selPos, lockBoundsList[i]))
                                    {
                                        bContaint = true;
                                    }
                                }
                                if (bContaint) continue;
                                AddAffectedChunk(chunkPos, selPos);
                            }
                        }
                    }
                }
            }
            else
            {
                if (this.dictChunkBlockCache.Count == 0)
                    return;
                //add cache to find outer block we can dig
                Vector3i chunkPos = Vector3i.zero;
                Vector3i localBlockPos = Vector3i.zero;
                List<Vector3i> ignorePosList = new List<Vector3i>();

                foreach (var group in this.dictChunkBlockCache)
                {
                    foreach (var pos in group.Value)
                    {
                        chunkPos = group.Key;
                        localBlockPos = VoxelMap.BlockPosToLocalBlockPos(pos);
                        // The block's stored texture is the default. GetDownTexid and GetUpTexid
                        // replace it only when they find a matching neighbour within two blocks.
                        int nTexture = voxelTerrain.GetTexIdex(chunkPos, localBlockPos);

                        if (!ignorePosList.Contains(pos))
                        {
                            if (!dig)
                            {

                                nTexture = GetDownTexid(voxelTerrain, pos, nTexture);

                            }
                            else
                            {
                                nTexture = GetUpTexid(voxelTerrain, pos, nTexture);


                            }

                            // levelBetween starts as the block's height below the brush centre.
                            // For Pull in additive mode it is redefined below.
                            float distance = this.position.Distance(pos);
                            int levelBetween = this.position.y - pos.y;




                            if (affectIsovalue)
                            {
                                if (!this.addIso)
                                {
                                    //similer to building kind of
                                    float v = dig ? 1 : -1;
                                    if (pos.x == worldMin.x || pos.z == worldMin.z)
                                    {
                                        v = Mathf.Max(0.0f, v);
                                    }

                                    voxelTerrain.SetBlockIsoValue(chunkPos, localBlockPos, v, nTexture);
                                }
                                else
                                {
                                    float isoValue = dig ? isovalueToAdd : -isovalueToAdd;

                                    // Same linear taper as the sphere dig. Example: isovalueToAdd
                                    // 0.4, nRange 4 and distance 2 give ±0.2.
                                    isoValue *= 1.0f - (distance / nRange);

                                    // When a press step would leave the block above zero, the
                                    // block beneath keeps its isovalue but is retagged with the
                                    // carried texture. Its old texture gets an AddBlockBlendFactor
                                    // call with 0, then its material becomes nTexture and
                                    // nTexture's blend is raised by isovalueToAdd.
                                    if (voxelTerrain.GetBlockIsoValue(chunkPos, localBlockPos) + isoValue > 0 && dig)
                                    {
                                        Vector3i downPos = new Vector3i(pos.x, pos.y - 1, pos.z);
                                        Vector3i downChunkPos = VoxelMap.BlockPosToChunkPos(downPos);
                                        Vector3i downLocalBlockPos = VoxelMap.BlockPosToLocalBlockPos(downPos);
                                        float nDonwIsoValue = voxelTerrain.GetBlockIsoValue(downChunkPos, downLocalBlockPos);
                                        int nDownTexture = voxelTerrain.GetTexIdex(downChunkPos, downLocalBlockPos);
                                        float nBlendFactor = voxelTerrain.GetBlockBendFactorStrength(downChunkPos, downLocalBlockPos, nDownTexture);
                                        voxelTerrain.AddBlockBlendFactor(downChunkPos, downLocalBlockPos, nDownTexture, 0f);
                                        voxelTerrain.SetBlockIsoValue(downChunkPos, downLocalBlockPos, nDonwIsoValue, nTexture);
                                        voxelTerrain.SetBlockMaterialMat(downChunkPos, downLocalBlockPos, nTexture, true);

                                        voxelTerrain.AddBlockBlendFactor(downChunkPos, downLocalBlockPos, nTexture, isovalueToAdd);
                                    }
                                    else if (!dig)
                                    {
                                        // For Pull, levelBetween becomes the height above the
                                        // bottom of the brush box. Example: position.y 10, nRange
                                        // 4 and pos.y 8 give 8 - 6 = 2.
                                        Vector3i worldMinPos = this.position - nRange * Vector3i.one;
                                        levelBetween = pos.y - worldMinPos.y;
                                    }

                                    // Press has no DigBrushNoPenetra switch. At or below the
                                    // centre, a block whose lower neighbour is at 0 or more is
                                    // always skipped, and the continue also skips the material
                                    // step below.
                                    if (dig && levelBetween >= 0)
                                    {
                                        Vector3i downPos = new Vector3i(pos.x, pos.y - 1, pos.z);
                                        Vector3i downChunkPos = VoxelMap.BlockPosToChunkPos(downPos);
                                        Vector3i downLocalBlockPos = VoxelMap.BlockPosToLocalBlockPos(downPos);

                                        if (voxelTerrain.GetBlockIsoValue(downChunkPos, downLocalBlockPos) >= 0)
                                        {
                                            continue;
                                        }
                                    }

                                    //liner to dig
                                    if (pos.x == worldMin.x || pos.z == worldMin.z)
                                    {
                                        float nNewIsovalue = Mathf.Max(0.0f, voxelTerrain.GetBlockIsoValue(chunkPos, localBlockPos) + isoValue);
                                        voxelTerrain.SetBlockIsoValue(chunkPos, localBlockPos, nNewIsovalue, nTexture);
                                    }
                                    else
                                    {
                                        voxelTerrain.AddBlockIsoValue(chunkPos, localBlockPos, isoValue, nTexture);
                                    }
                                }
                            }
                            // Material and blend are applied to every block not skipped above,
                            // whatever branch set the isovalue. Press tapers the blend by
                            // distance, as (1 - distance/nRange) * 0.5.
                            if (dig)
                            {
                                voxelTerrain.SetBlockMaterialMat(chunkPos, localBlockPos, nTexture, true);
                                voxelTerrain.AddBlockBlendFactor(chunkPos, localBlockPos, nTexture, (1.0f - (distance / nRange)) * 0.5f);
                            }
                            else
                            {
                                voxelTerrain.SetBlockMaterialMat(chunkPos, localBlockPos, nTexture, true);
                                // The Pull blend shrinks with levelBetween over a span of 1.5 *
                                // nRange and is floored at 0. Example: nRange 4 gives a span of 6,
                                // so levelBetween 2 yields (1 - 1/3) * isovalueToAdd, and 6 or
                                // more yields 0. In non-additive mode levelBetween is still
                                // position.y - pos.y here.
                                float v = Mathf.Max(0f, (1.0f - levelBetween / (nRange * 1.5f)) * isovalueToAdd);//再添加一个高度影响
                                voxelTerrain.AddBlockBlendFactor(chunkPos, localBlockPos, nTexture, v);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the texture of the first of the two blocks directly below pos whose isovalue is
        /// 0 or less, checking one below before two below. If neither qualifies, nCurTexid is
        /// returned unchanged.
        /// </summary>
        int GetDownTexid(VoxelTerrain voxelTerrain, Vector3i pos, int nCurTexid)
        {
            Vector3i downPos = new Vector3i(pos.x, pos.y - 1, pos.z);
            Vector3i downChunkPos = VoxelMap.BlockPosToChunkPos(downPos);
            Vector3i downLocalBlockPos = VoxelMap.BlockPosToLocalBlockPos(downPos);
            float nDonwIsoValue = voxelTerrain.GetBlockIsoValue(downChunkPos, downLocalBlockPos);
            int nTexture = nCurTexid;
            if (nDonwIsoValue <= 0)
            {
                nTexture = voxelTerrain.GetTexIdex(downChunkPos, downLocalBlockPos);
            }
            else
            {

                //找到第三层，只找两层
                Vector3i downDownpos = new Vector3i(pos.x, pos.y - 2, pos.z);
                downChunkPos = VoxelMap.BlockPosToChunkPos(downDownpos);
                downLocalBlockPos = VoxelMap.BlockPosToLocalBlockPos(downDownpos);
                if (voxelTerrain.GetBlockIsoValue(downChunkPos, downLocalBlockPos) <= 0)
                {
                    nTexture = voxelTerrain.GetTexIdex(downChunkPos, downLocalBlockPos);
                }

            }
            return nTexture;

        }
        /// <summary>
        /// Mirror of GetDownTexid looking upward: the variables named down hold the blocks one and
        /// two above pos. The test here is strictly below 0, and nCurTexid is returned when neither
        /// qualifies.
        /// </summary>
        int GetUpTexid(VoxelTerrain voxelTerrain, Vector3i pos, int nCurTexid)
        {
            Vector3i downPos = new Vector3i(pos.x, pos.y + 1, pos.z);
            Vector3i downChunkPos = VoxelMap.BlockPosToChunkPos(downPos);
            Vector3i downLocalBlockPos = VoxelMap.BlockPosToLocalBlockPos(downPos);
            float nDonwIsoValue = voxelTerrain.GetBlockIsoValue(downChunkPos, downLocalBlockPos);
            int nTexture = nCurTexid;
            if (nDonwIsoValue < 0)
            {
                nTexture = voxelTerrain.GetTexIdex(downChunkPos, downLocalBlockPos);
            }
            else
            {


                Vector3i downDownpos = new Vector3i(pos.x, pos.y + 2, pos.z);
                downChunkPos = VoxelMap.BlockPosToChunkPos(downDownpos);
                downLocalBlockPos = VoxelMap.BlockPosToLocalBlockPos(downDownpos);
                if (voxelTerrain.GetBlockIsoValue(downChunkPos, downLocalBlockPos) < 0)
                {
                    nTexture = voxelTerrain.GetTexIdex(downChunkPos, downLocalBlockPos);
                }

            }
            return nTexture;

        }
        #endregion
        #region commonFunc

        /// <summary>
        /// Returns true when the block must be skipped: its chunk x or z lies outside the terrain's
        /// Min/Max chunk range, or its block y lies outside worldMin.y..worldMax.y. x and z are
        /// checked per chunk, so a chunk only partly inside the world passes whole.
        /// </summary>
        bool CheckMapSizeLimit(VoxelTerrain voxelTerrain, Vector3i cPos, int blockPosY, Vector3i worldMin, Vector3i worldMax)
        {
            if (cPos.x < voxelTerrain.MinCX
                || cPos.x > voxelTerrain.MaxCX
                || cPos.z < voxelTerrain.MinCZ
                || cPos.z > voxelTerrain.MaxCZ)
            {
                return true;
            }
            if (blockPosY < worldMin.y
                || blockPosY > worldMax.y)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Creates the chunk's list on first use and always appends, so repeated calls for one
        /// block add duplicate entries. The block position is stored as given, local or world, by
        /// whichever caller passes it.
        /// </summary>
        void AddAffectedChunk(Vector3i chunkPos, Vector3i blockPos)
        {
            if (!dictChunkBlockCache.ContainsKey(chunkPos))
            {
                dictChunkBlockCache[chunkPos] = new List<Vector3i>();
            }
            dictChunkBlockCache[chunkPos].Add(blockPos);
        }

        /// <summary>
        /// returns the blocks covered by the brush, rotated to the hit normal
        /// </summary>
        /// <param name="surfaceStrength"></param>
        /// <returns></returns>
        private List<Vector3i> GetEffectBlock(float surfaceStrength = 0)
        {
            Vector3 start = Vector3.zero;
            Vector3 end = Vector3.zero;
            // The brush volume is built with "up" as its axis and then turned so that up maps onto
            // the hit surface normal.
            Quaternion brush2Normal = Quaternion.FromToRotation(Vector3.up, m_firstRaycastHit.normal);
            List<Vector3i> dictPos = new List<Vector3i>();
            // Cube boxes are in block units and depend on type. Build and Paint start at position
            // and grow upward. Dig hangs below position. Horizontal and Erosion span ±sizey around
            // it. Surface uses the widened range from GetRealRangeForCube. Any other type is
            // centred on position.
            if (this.brush == BrushShape.Cube)
            {
                float halfx = 0.5f * (this.size.x / VoxelMap.BlockSize);
                float halfz = 0.5f * (this.size.z / VoxelMap.BlockSize);
                float halfy = 0.5f * (this.size.z / VoxelMap.BlockSize);

                float sizex = this.size.x / VoxelMap.BlockSize;
                float sizez = this.size.z / VoxelMap.BlockSize;
                float sizey = this.size.y / VoxelMap.BlockSize;

                if ((this.type == ActionDataType.Build) || (this.type == ActionDataType.Paint))
                {
                    start = (Vector3)this.position - new Vector3(halfx, 0, halfz);
                    end = start + new Vector3(sizex, sizey, sizez);
                }
                else if (type == ActionDataType.Dig)
                {
                    start = (Vector3)this.position - new Vector3(halfx, sizey, halfz);
                    end = start + new Vector3(sizex, sizey, sizez);
                }
                else if (type == ActionDataType.Horizontal || type == ActionDataType.Erosion)
                {
                    start = (Vector3)this.position - new Vector3(halfx, sizey, halfz);
                    end = (Vector3)this.position + new Vector3(halfx, sizey, halfz);
                }
                else if (type == ActionDataType.Surface)
                {
                    int nRange = GetRealRangeForCube((int)halfx, surfaceStrength);
                    start = (Vector3)this.position - new Vector3(nRange, sizey, nRange);
                    end = (Vector3)this.position + new Vector3(nRange, sizey, nRange);
                }
                else
                {
                    start = (Vector3)this.position - new Vector3(halfx, halfy, halfz);
                    end = start + new Vector3(sizex, sizey, sizez);
                }
                // Samples step by 1 from a possibly fractional start. Example: BlockSize 1 and
                // size.x 3 give halfx 1.5, so x runs position.x-1.5, -0.5, 0.5 and 1.5, which is
                // four samples.
                for (float x = start.x; x <= end.x; x++)
                {
                    for (float y = start.y; y <= end.y; y++)
                    {
                        for (float z = start.z; z <= end.z; z++)
                        {
                            Vector3 posVec3 = new Vector3(x, y, z);
                            // Each sample is rotated about position and then turned into a block
                            // position. Samples that land on the same block are all kept, so the
                            // list can contain duplicates.
                            posVec3 = brush2Normal * (posVec3 - (Vector3)position) + (Vector3)position;
                            dictPos.Add(Vector3ToVector3i(posVec3));
                        }
                    }
                }
            }
            else if (this.brush == BrushShape.Sphere)
            {
                // Sphere samples outside radius 0.5 * size.x / BlockSize are dropped before
                // rotation.
                float fRangeType = 0.5f * size.x / VoxelMap.BlockSize;
                start = (Vector3)this.position - fRangeType * Vector3.one;
                end = (Vector3)this.position + fRangeType * Vector3.one;

                for (float x = start.x; x <= end.x; x++)
                {
                    for (float y = start.y; y <= end.y; y++)
                    {
                        for (float z = start.z; z <= end.z; z++)
                        {
                            Vector3 posVec3 = new Vector3(x, y, z);
                            if (Vector3.Distance(posVec3, (Vector3)this.position) > fRangeType)
                            {
                                continue;
                            }
                            posVec3 = brush2Normal * (posVec3 - (Vector3)position) + (Vector3)position;
                            dictPos.Add(Vector3ToVector3i(posVec3));
                        }
                    }
                }
            }
            return dictPos;
        }

        /// <summary>
        /// Integer counterpart of GetEffectBlock's boxes, with halves and sizes rounded by
        /// Mathf.RoundToInt and no rotation. In this class it is called only from FlattenBuild with
        /// a Cube brush. The Sphere case extends the full rounded diameter plus 2 on each side.
        /// </summary>
        private void GetEffectRange(out Vector3i start, out Vector3i end)
        {
            start = Vector3i.zero;
            end = Vector3i.zero;
            if (BrushShape.Cube == this.brush)
            {
                int halfx = Mathf.RoundToInt(0.5f * (this.size.x / VoxelMap.BlockSize));
                int halfz = Mathf.RoundToInt(0.5f * (this.size.z / VoxelMap.BlockSize));
                int halfy = Mathf.RoundToInt(0.5f * (this.size.z / VoxelMap.BlockSize));

                int sizex = Mathf.RoundToInt(this.size.x / VoxelMap.BlockSize);
                int sizez = Mathf.RoundToInt(this.size.z / VoxelMap.BlockSize);
                int sizey = Mathf.RoundToInt(this.size.y / VoxelMap.BlockSize);

                if ((this.type == ActionDataType.Build) || (this.type == ActionDataType.Paint))
                {
                    start = this.position - new Vector3i(halfx, 0, halfz);
                    end = start + new Vector3i(sizex, sizey, sizez);
                    return;
                }
                if (type == ActionDataType.Dig)
                {
                    start = this.position - new Vector3i(halfx, sizey, halfz);
                    end = start + new Vector3i(sizex, sizey, sizez);
                    return;
                }
                if (type == ActionDataType.Surface || type == ActionDataType.Erosion)
                {
                    start = this.position - new Vector3i(halfx, sizey, halfz);
                    end = this.position + new Vector3i(halfx, sizey, halfz);
                    return;
                }
                if (type == ActionDataType.Horizontal)
                {
                    start = this.position - new Vector3i(halfx, halfy, halfz);
                    end = this.position + new Vector3i(halfx, halfy, halfz);
                    return;
                }
                start = this.position - new Vector3i(halfx, halfy, halfz);
                end = start + new Vector3i(sizex, sizey, sizez);
                return;
            }
            if (BrushShape.Sphere == this.brush)
            {
                int nRangeType = Mathf.RoundToInt(size.x / VoxelMap.BlockSize) + 2;
                start = this.position - nRangeType * Vector3i.one;
                end = this.position + nRangeType * Vector3i.one;
            }
        }

        /// <summary>
        /// Cube surface box used when the brush sits on the first hit block. It spans ±nRange from
        /// GetRealRangeForCube on x and z and runs from position.y up to sizey above, rotated to
        /// the hit normal like GetEffectBlock.
        /// </summary>
        private List<Vector3i> GetEffectBlockForSurface(float surfaceStrength)
        {
            Vector3 start = Vector3.zero;
            Vector3 end = Vector3.zero;
            Quaternion brush2Normal = Quaternion.FromToRotation(Vector3.up, m_firstRaycastHit.normal);
            List<Vector3i> dictPos = new List<Vector3i>();
            float halfx = 0.5f * (this.size.x / VoxelMap.BlockSize);
            float halfz = 0.5f * (this.size.z / VoxelMap.BlockSize);
            float halfy = 0.5f * (this.size.z / VoxelMap.BlockSize);

            float sizex = this.size.x / VoxelMap.BlockSize;
            float sizez = this.size.z / VoxelMap.BlockSize;
            float sizey = this.size.y / VoxelMap.BlockSize;
            int nRange = GetRealRangeForCube((int)halfx, surfaceStrength);
            start = (Vector3)this.position - new Vector3(nRange, 0, nRange);
            end = (Vector3)this.position + new Vector3(nRange, sizey, nRange);
            for (float x = start.x; x <= end.x; x++)
            {
                for (float y = start.y; y <= end.y; y++)
                {
                    for (float z = start.z; z <= end.z; z++)
                    {
                        Vector3 posVec3 = new Vector3(x, y, z);
                        posVec3 = brush2Normal * (posVec3 - (Vector3)position) + (Vector3)position;
                        dictPos.Add(Vector3ToVector3i(posVec3));
                    }
                }
            }
            return dictPos;
        }

        #endregion
        #endregion
    }
}
